/*
 * Concrete geometry classes that stream their own data after the two-value header written by
 * Geometry.Encode. Nested geometries are written either with their own Encode or with
 * SaveToStream, which also stores a null child as tag 0. They are read back through
 * CreateFromStream, which reads the child's type tag to choose its class. Lists go out as an int
 * count followed by the items, and decoding clears or replaces each list first, so reusing an
 * object never appends to old content. Each Decode must read exactly what its Encode wrote, in the
 * same order, or all later data shifts.
 */
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Geometry
{
    /// <summary>
    /// Circle given by its centre and radius; type tag 4. A circle is always closed.
    /// </summary>
    public class NDAPI_Circle : NDAPI_Curve
    {
        /// <summary>
        /// The centre is written by its own Encode but read back through CreateFromStream, so its
        /// stream form must begin with its type tag. A tag of another geometry class makes the cast
        /// in Decode throw InvalidCastException.
        /// </summary>
        public NDAPI_Point Center = new NDAPI_Point();
        public double Radius;

        public NDAPI_Circle() : base(GeometryType.Circle)
        {
        }

        /// <summary>
        /// The setter discards its value, so a circle reports closed whatever a caller assigns.
        /// </summary>
        public override bool IsClosed
        {
            get => true;
            set { }
        }

        public override bool HasUndifinedZ => Center.HasUndifinedZ;

        /// <summary>
        /// Sums the two header values, the centre point's own size and the radius, which is the
        /// order Encode writes them in.
        /// </summary>
        public override int StreamSize => DataSize.SizeOf(m_type) + DataSize.SizeOf(m_spatialAttributeTypeId) + Center.StreamSize + DataSize.SizeOf(Radius);

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            Center.Encode(stream);
            stream.Write(Radius);
        }

        public override void Decode(BinaryStream stream)
        {
            // Reads only the spatial attribute id, because the circle's own tag was already read
            // to choose this class.
            base.Decode(stream);
            Center = (NDAPI_Point)CreateFromStream(stream);
            stream.Read(out Radius);
        }
    }

    /// <summary>
    /// Surface bounded by an outer curve with optional inner curves (holes); type tag 7.
    /// </summary>
    public class NDAPI_BoundedSurface : NDAPI_Surface
    {
        public NDAPI_Curve OuterBoundary;
        public List<NDAPI_Curve> InnerBoundaries = new List<NDAPI_Curve>();

        public NDAPI_BoundedSurface() : base((uint)GeometryType.BoundedSurface)
        {
        }

        /// <summary>
        /// Returns true as soon as the outer boundary or any hole has an undefined Z. A null outer
        /// boundary is skipped, and with no boundaries at all the result is false.
        /// </summary>
        public override bool HasUndifinedZ
        {
            get
            {
                if (OuterBoundary != null && OuterBoundary.HasUndifinedZ) { return true; }
                foreach (var c in InnerBoundaries)
                {
                    if (c.HasUndifinedZ) { return true; }
                }
                return false;
            }
        }

        public override int StreamSize => DataSize.SizeOf(m_type) + DataSize.SizeOf(m_spatialAttributeTypeId) + Texture.CalcStreamSize(Texture) + DataSize.SizeOf((Geometry)OuterBoundary) + DataSize.SizeOf(InnerBoundaries);

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // SaveToStream lets a missing outer boundary be stored as tag 0, which
            // CreateFromStream reads back as null. Inner boundaries are written with Encode
            // directly, so each entry must be non-null.
            SaveToStream(stream, OuterBoundary);
            stream.Write(InnerBoundaries.Count);
            foreach (var c in InnerBoundaries)
            {
                c.Encode(stream);
            }
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            OuterBoundary = (NDAPI_Curve)CreateFromStream(stream);
            stream.Read(out int count);
            // Clearing the list, rather than replacing it, keeps the same list instance, so
            // holders of a reference see the decoded holes.
            InnerBoundaries.Clear();
            for (int i = 0; i < count; i++)
            {
                // Each hole is decoded by its own tag, so holes of different curve classes can be
                // mixed. A tag for a non-curve class makes the cast throw.
                InnerBoundaries.Add((NDAPI_Curve)CreateFromStream(stream));
            }
        }
    }

    /// <summary>
    /// Solid made by sweeping a closed profile along a path; type tag 13. The shell sections
    /// split the profile into ranges of vertices that form separate shells.
    /// </summary>
    public class NDAPI_ExtrusionSolid : NDAPI_Solid
    {
        /// <summary>
        /// One shell: the profile vertices FromVertex..ToVertex swept over the path vertices
        /// FromPathVertex..ToPathVertex, oriented by the reference directions at RefLocation.
        /// </summary>
        public class ShellSection : IStreaming
        {
            /// <summary>
            /// Vertex indices are uint and path indices are int, and Encode writes each with its
            /// own type's overload. Decode must read the same types in the same order.
            /// </summary>
            public uint FromVertex;
            public uint ToVertex;
            public int FromPathVertex;
            public int ToPathVertex;
            public List<double> RefDirections = new List<double>();
            public NDAPI_Point RefLocation = new NDAPI_Point();

            public void Encode(BinaryStream stream)
            {
                stream.Write(FromVertex);
                stream.Write(ToVertex);
                stream.Write(FromPathVertex);
                stream.Write(ToPathVertex);
                // RefDirections is streamed as a count followed by each double in list order.
                stream.Write(RefDirections.Count);
                foreach (var d in RefDirections)
                {
                    stream.Write(d);
                }
                // SaveToStream writes tag 0 when RefLocation is null.
                SaveToStream(stream, RefLocation);
            }

            public void Decode(BinaryStream stream)
            {
                stream.Read(out FromVertex);
                stream.Read(out ToVertex);
                stream.Read(out FromPathVertex);
                stream.Read(out ToPathVertex);
                stream.Read(out int count);
                RefDirections.Clear();
                for (int i = 0; i < count; i++)
                {
                    stream.Read(out double d);
                    RefDirections.Add(d);
                }
                // The as cast turns tag 0, an unknown tag or a geometry of another class into null
                // instead of throwing. A geometry of another class is still fully decoded first,
                // so the stream position stays correct for the next shell.
                RefLocation = CreateFromStream(stream) as NDAPI_Point;
            }
        }

        public NDAPI_Curve Profile;
        public NDAPI_Curve Path;
        public List<ShellSection> Shells = new List<ShellSection>();

        public NDAPI_ExtrusionSolid() : base((uint)GeometryType.ExtrusionSolid)
        {
        }

        /// <summary>
        /// Only the path is checked; the profile's Z is not considered, and a null path gives
        /// false.
        /// </summary>
        public override bool HasUndifinedZ => Path != null && Path.HasUndifinedZ;

        public override int StreamSize => DataSize.SizeOf(m_type) + DataSize.SizeOf(m_spatialAttributeTypeId) + DataSize.SizeOf((Geometry)Profile) + DataSize.SizeOf((Geometry)Path) + DataSize.SizeOf(Shells);

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // Profile and Path go through SaveToStream, so either may be null. Decode reads them
            // back in the same order, profile first.
            SaveToStream(stream, Profile);
            SaveToStream(stream, Path);
            stream.Write(Shells.Count);
            foreach (var s in Shells)
            {
                s.Encode(stream);
            }
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            Profile = (NDAPI_Curve)CreateFromStream(stream);
            Path = (NDAPI_Curve)CreateFromStream(stream);
            stream.Read(out int count);
            Shells.Clear();
            for (int i = 0; i < count; i++)
            {
                // Shells carry no type tag, so each one is built directly as a ShellSection rather
                // than through CreateFromStream.
                var s = new ShellSection();
                s.Decode(stream);
                Shells.Add(s);
            }
        }
    }

    /// <summary>
    /// Solid bounded by a closed set of faces; type tag 14.
    /// </summary>
    public class NDAPI_BoundedSolid : NDAPI_Solid
    {
        public List<NDAPI_Surface> Faces = new List<NDAPI_Surface>();

        public NDAPI_BoundedSolid() : base((uint)GeometryType.BoundedSolid)
        {
        }

        public override bool HasUndifinedZ
        {
            get
            {
                // Any face with an undefined Z makes the whole solid report one, and an empty face
                // list gives false.
                foreach (var f in Faces)
                {
                    if (f.HasUndifinedZ) { return true; }
                }
                return false;
            }
        }

        public override int StreamSize => DataSize.SizeOf(m_type) + DataSize.SizeOf(m_spatialAttributeTypeId) + DataSize.SizeOf(Faces);

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(Faces.Count);
            foreach (var f in Faces)
            {
                // Faces are written with Encode, so every entry must be non-null. Decode rebuilds
                // each face through CreateFromStream and casts it to a surface.
                f.Encode(stream);
            }
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            stream.Read(out int count);
            Faces.Clear();
            for (int i = 0; i < count; i++)
            {
                Faces.Add((NDAPI_Surface)CreateFromStream(stream));
            }
        }
    }

    /// <summary>
    /// Text placed at a position with a rotation (degrees) and a text height; type tag 10.
    /// </summary>
    public class NDAPI_Annotation : Geometry
    {
        public string Text = string.Empty;
        public NDAPI_Point Position = new NDAPI_Point();
        public double Rotation;
        /// <summary>
        /// Starts at 1 rather than 0 for a newly built annotation; Decode overwrites it with the
        /// streamed value.
        /// </summary>
        public double Height = 1;

        public NDAPI_Annotation() : base((uint)GeometryType.Annotation)
        {
        }

        public override bool HasUndifinedZ => Position.HasUndifinedZ;

        public override int StreamSize => DataSize.SizeOf(m_type) + DataSize.SizeOf(m_spatialAttributeTypeId) + DataSize.SizeOf(Text) + Position.StreamSize + DataSize.SizeOf(Rotation) + DataSize.SizeOf(Height);

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(Text);
            Position.Encode(stream);
            stream.Write(Rotation);
            stream.Write(Height);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            // The fields are passed straight to Read as out arguments and overwritten in stream
            // order: text, position, rotation, height.
            stream.Read(out Text);
            Position = (NDAPI_Point)CreateFromStream(stream);
            stream.Read(out Rotation);
            stream.Read(out Height);
        }
    }

    /// <summary>
    /// Point object with an orientation (degrees); type tag 11.
    /// </summary>
    public class NDAPI_DesignPoint : Geometry
    {
        public NDAPI_Point Position = new NDAPI_Point();
        public double Rotation;

        public NDAPI_DesignPoint() : base((uint)GeometryType.DesignPoint)
        {
        }

        public override bool HasUndifinedZ => Position.HasUndifinedZ;

        public override int StreamSize => DataSize.SizeOf(m_type) + DataSize.SizeOf(m_spatialAttributeTypeId) + Position.StreamSize + DataSize.SizeOf(Rotation);

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            Position.Encode(stream);
            stream.Write(Rotation);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            Position = (NDAPI_Point)CreateFromStream(stream);
            stream.Read(out Rotation);
        }
    }

    /// <summary>
    /// Curve given by horizontal elements and vertical PI elements, with the curve computed from
    /// them; type tag 12. The parts are written by the protected helpers so subclasses can add
    /// their own parts in between.
    /// </summary>
    public class NDAPI_DesignCurve : NDAPI_Curve
    {
        /// <summary>
        /// Both segment lists start null. Encode writes a null list as a count of 0, and Decode
        /// always creates new lists, so after a round trip a null list comes back empty.
        /// </summary>
        public List<HorizontalAlignmentElement> HorizontalSegments;

        public List<VerticalAlignmentPIElement> VerticalSegments;

        public NDAPI_Polyline ComputedCurve;

        public NDAPI_DesignCurve() : base(GeometryType.DesignCurve)
        {
        }

        protected NDAPI_DesignCurve(GeometryType type) : base(type)
        {
        }

        /// <summary>
        /// Only the computed curve decides this; the element lists are not inspected, and without a
        /// computed curve the answer is false.
        /// </summary>
        public override bool HasUndifinedZ => ComputedCurve != null && ComputedCurve.HasUndifinedZ;

        public override bool IsClosed
        {
            get { return (ComputedCurve != null) && ComputedCurve.IsClosed; }
            // Without a computed curve, an assignment is dropped and IsClosed keeps reading false.
            set { if (ComputedCurve != null) { ComputedCurve.IsClosed = value; } }
        }

        public override int StreamSize => DataSize.SizeOf(m_type) + DataSize.SizeOf(m_spatialAttributeTypeId) + DataSize.SizeOf(ComputedCurve);

        public override void Encode(BinaryStream stream)
        {
            // The order header, horizontal elements, vertical PI elements, computed curve is the
            // stream format, and Decode mirrors it step by step.
            EncodeBasedGeometry(stream);
            EncodeHorizontalElements(stream);
            EncodeVerticalPIElements(stream);
            SaveToStream(stream, ComputedCurve);
        }

        public override void Decode(BinaryStream stream)
        {
            DecodeBasedGeometry(stream);
            DecodeHorizontalElements(stream);
            DecodeVerticalPIElements(stream);
            // The computed curve is read by its tag: tag 0 gives null, and a class other than a
            // polyline makes the cast throw.
            ComputedCurve = (NDAPI_Polyline)CreateFromStream(stream);
        }

        /// <summary>
        /// Calls Geometry.Encode and not this class's override. In a subclass, base.Encode would
        /// reach DesignCurve.Encode and write the whole curve, so this helper lets a subclass write
        /// only the header and then its own parts.
        /// </summary>
        protected void EncodeBasedGeometry(BinaryStream stream)
        {
            base.Encode(stream);
        }

        /// <summary>
        /// Reads only the spatial attribute id, since the type tag was already consumed to choose
        /// the class.
        /// </summary>
        protected void DecodeBasedGeometry(BinaryStream stream)
        {
            base.Decode(stream);
        }

        protected void EncodeHorizontalElements(BinaryStream stream)
        {
            int num = HorizontalSegments != null ? HorizontalSegments.Count : 0;
            stream.Write(num);
            for (int i = 0; i < num; ++i)
            {
                HorizontalSegments[i].Encode(stream);
            }
        }

        protected void DecodeHorizontalElements(BinaryStream stream)
        {
            stream.Read(out int num);
            // The streamed count is also used as the list's initial capacity, so a negative count
            // makes the List constructor throw ArgumentOutOfRangeException.
            HorizontalSegments = new List<HorizontalAlignmentElement>(num);
            for (int i = 0; i < num; ++i)
            {
                var element = new HorizontalAlignmentElement();
                element.Decode(stream);
                HorizontalSegments.Add(element);
            }
        }

        protected void EncodeVerticalPIElements(BinaryStream stream)
        {
            int num = VerticalSegments != null ? VerticalSegments.Count : 0;
            stream.Write(num);
            for (int i = 0; i < num; ++i)
            {
                VerticalSegments[i].Encode(stream);
            }
        }

        protected void DecodeVerticalPIElements(BinaryStream stream)
        {
            stream.Read(out int num);
            VerticalSegments = new List<VerticalAlignmentPIElement>(num);
            for (int i = 0; i < num; ++i)
            {
                var element = new VerticalAlignmentPIElement();
                element.Decode(stream);
                VerticalSegments.Add(element);
            }
        }
    }

    /// <summary>
    /// Several geometries, each with its own attributes, sent as one feature.
    /// </summary>
    public class NDAPI_CompositeGeometryWithAttributes : IStreaming
    {
        public List<GeometryWithAttributesBase> Geometries { get; set; } = new List<GeometryWithAttributesBase>();

        public void Encode(BinaryStream stream)
        {
            // Writes a count and then each part with its own Encode, so every entry must be
            // non-null.
            stream.Write(Geometries.Count);
            foreach (var g in Geometries)
            {
                g.Encode(stream);
            }
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out int count);
            Geometries.Clear();
            for (int i = 0; i < count; i++)
            {
                // Each part is rebuilt by the factory in the order it was written, and the list
                // was cleared above, so parts from earlier content are not kept.
                Geometries.Add(NDAPI_GeometryWithAttributesTFactory.CreateFromStream(stream));
            }
        }
    }
}
