/*
 * Defines the geometry classes that the service writes to and reads from its binary stream:
 * points, curves, multi-geometries, surfaces and parametric solids. Each overridden Encode calls
 * the base Encode and then writes the class's own fields in a fixed order. The matching Decode
 * calls the base Decode and reads the same fields in the same order, so the two methods must
 * always change together. Nested geometries are read back through Geometry.CreateFromStream, which
 * chooses the concrete class; these include boundaries, points, control points, trimming curves
 * and multi-geometry members. StreamSize totals byte counts through DataSize, and HasUndifinedZ
 * reports whether any held point has a Z equal to UNDEFINED_COORDINATE.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Commands;
using Cyvovo.Novapoint.Service.Reader;
using Cyvovo.Novapoint.Service.Streaming;
 
 namespace Cyvovo.Novapoint.Service.Geometry 
{
        /// <summary>
        /// Holds a row count, a column count, a spacing, a lower-left corner, a direction as an X/Y
        /// pair and a flat list of float values, plus an optional NDAPI_BoundedSurface boundary.
        /// </summary>
        public class NDAPI_GridSurface : NDAPI_Surface
    {
        /// <summary>
        /// Neither count is compared with m_gridValues.Count; Encode and Decode write and read the
        /// counts and the value list independently.
        /// </summary>
        protected int m_numberOfColumns;
        protected int m_numberOfRows;
        /// <summary>
        /// Defaults to 1, so a new grid has unit spacing until it is set.
        /// </summary>
        protected double m_gridSize = 1;
        /// <summary>
        /// Starts with all three coordinates at UNDEFINED_COORDINATE. Only X and Y are written or
        /// read, so Z is never carried through the stream.
        /// </summary>
        protected NDAPI_Point m_lowleftCorner = new NDAPI_Point();
        /// <summary>
        /// Defaults to X = 1 and Y = 0, with Z undefined from the two-argument constructor. As with
        /// the corner, only X and Y are streamed.
        /// </summary>
        protected NDAPI_Point m_directionVerter = new NDAPI_Point(1, 0);
        /// <summary>
        /// GridValues returns this live list, so callers fill it in place rather than assigning a
        /// new one.
        /// </summary>
        protected List<float> m_gridValues = new List<float>();
        protected NDAPI_BoundedSurface m_boundary;
 
        public NDAPI_GridSurface() : base((uint)GeometryType.GridSurface)
        {
        }
 
        public int NumberOfColumns
        {
            get => m_numberOfColumns;
            set => m_numberOfColumns = value;
        }
        public int NumberOfRows
        {
            get => m_numberOfRows;
            set => m_numberOfRows = value;
        }
        public double GridSize
        {
            get => m_gridSize;
            set => m_gridSize = value;
        }
        /// <summary>
        /// The property is read-only, but it returns the point object itself, so callers change the
        /// corner by setting its fields.
        /// </summary>
        public NDAPI_Point LowleftCorner => m_lowleftCorner;
 
        public NDAPI_Point DirectionVerter => m_directionVerter;
 
        public List<float> GridValues => m_gridValues;
 
        /// <summary>
        /// Reports false whatever the corner or grid values hold.
        /// </summary>
        public override bool HasUndifinedZ => false;
 
        public NDAPI_BoundedSurface Boundary
        {
            get { return m_boundary; }
            set { m_boundary = value; }
        }
        public override int StreamSize
        {
            get
            {
                var hasBoundary = m_boundary != null;
                // The boundary is measured through the Geometry overload of DataSize, and only
                // when it is present, matching the flag that Encode writes.
                int size = DataSize.SizeOf(m_type) + DataSize.SizeOf(m_spatialAttributeTypeId) + DataSize.SizeOf(hasBoundary);
                if (hasBoundary) { size += DataSize.SizeOf((Geometry)m_boundary); }
                // SizeOf(m_lowleftCorner.X) * 4 covers the four doubles that Encode writes: corner
                // X and Y, then direction X and Y.
                size += DataSize.SizeOf(m_numberOfColumns) + DataSize.SizeOf(m_numberOfRows) + DataSize.SizeOf(m_gridSize) + DataSize.SizeOf(m_lowleftCorner.X) * 4 + DataSize.SizeOf(m_gridValues);
                return size;
            }
        }
        /// <summary>
        /// Stream order: base fields (the texture, for surfaces), the boundary flag, the optional
        /// boundary, then columns, rows, grid size, corner X/Y and direction X/Y. The values come
        /// last as a count followed by floats.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
 
            bool boundaryExist = m_boundary != null;
            // The flag tells Decode whether a nested boundary geometry follows.
            stream.Write(boundaryExist);
            if (m_boundary != null)
            {
                m_boundary.Encode(stream);
            }
            stream.Write(m_numberOfColumns);
            stream.Write(m_numberOfRows);
            stream.Write(m_gridSize);
            stream.Write(m_lowleftCorner.X);
            stream.Write(m_lowleftCorner.Y);
            stream.Write(m_directionVerter.X);
            stream.Write(m_directionVerter.Y);
 
            // The count goes before the floats so Decode knows how many to read back.
            stream.Write(m_gridValues.Count);
            foreach (var val in m_gridValues)
            {
                stream.Write(val);
            }
        }
 
        /// <summary>
        /// Reads in exactly the Encode order. The corner and direction objects are filled in place
        /// rather than replaced.
        /// </summary>
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            bool exist;
            stream.Read(out exist);
            // When the flag is false, m_boundary is not reset, so a reused instance keeps whatever
            // boundary it had.
            if (exist)
            {
                // The cast throws InvalidCastException if the nested geometry is not an
                // NDAPI_BoundedSurface.
                m_boundary = (NDAPI_BoundedSurface)CreateFromStream(stream);
            }
            stream.Read(out m_numberOfColumns);
            stream.Read(out m_numberOfRows);
            stream.Read(out m_gridSize);// m_gridSize
            stream.Read(out m_lowleftCorner.X);// m_lowleftCorner.X
            stream.Read(out m_lowleftCorner.Y);// m_lowleftCorner.Y
            stream.Read(out m_directionVerter.X);// m_directionVerter.X
            stream.Read(out m_directionVerter.Y);// m_directionVerter.Y
 
            stream.Read(out int numberOfValues);
            // Cleared first so that decoding into a reused instance replaces the values instead of
            // appending to them.
            m_gridValues.Clear();
            for (int i = 0; i < numberOfValues; i++)
            {
                stream.Read(out float val);
                m_gridValues.Add(val);
            }
        }
    }
 
    /// <summary>
    /// Ordered points plus a closed flag. Each point is written with its own Encode and read back
    /// through Geometry.CreateFromStream.
    /// </summary>
    public class NDAPI_LineString : NDAPI_Curve
    {
        public bool m_isClosed;
 
        public List<NDAPI_Point> Points = new List<NDAPI_Point>();
        public NDAPI_LineString() : base((uint)GeometryType.LineString)
        {
        }
 
        public override bool IsClosed
        {
            get => m_isClosed;
            set => m_isClosed = value;
        }
        /// <summary>
        /// Stops at the first point whose Z equals UNDEFINED_COORDINATE; an empty list gives false.
        /// </summary>
        public override bool HasUndifinedZ
        {
            get
            {
                foreach (var p in Points)
                {
                    if (UNDEFINED_COORDINATE == p.Z)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        public override int StreamSize
        {
            get
            {
               return DataSize.SizeOf(Points) + DataSize.SizeOf(m_isClosed);
            }
        }
         /// <summary>
         /// Writes the point count, then each point, and the closed flag last.
         /// </summary>
         public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            int noPoints = Points.Count;
            stream.Write(noPoints);
            foreach (var p in Points)
            {
                p.Encode(stream);
            }
            stream.Write(m_isClosed);
        }
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            int noPoints = 0;
            stream.Read(out noPoints);
            Points.Clear();
            for (int i = 0; i < noPoints; i++)
            {
                // The as operator yields null if the decoded geometry is not an NDAPI_Point, and
                // that null is still added to Points.
                NDAPI_Point p = Geometry.CreateFromStream(stream) as NDAPI_Point;
                Points.Add(p);
            }
            stream.Read(out m_isClosed);
        }
    }
    /// <summary>
    /// AddGeometry keeps only NDAPI_Curve members and drops others without an error.
    /// </summary>
    public class NDAPI_MultiCurve : NDAPI_MultiGeometry
    {
        public NDAPI_MultiCurve() : base(GeometryType.MultiCurve)
        {
        }
        public override void AddGeometry(Geometry geom)
        {
            if (geom is NDAPI_Curve)
            {
                base.AddGeometry(geom);
            }
        }
    }
    /// <summary>
    /// Holds any mix of geometries in m_geoms. Subclasses narrow the accepted types only by
    /// overriding AddGeometry.
    /// </summary>
    public class NDAPI_MultiGeometry : Geometry
    {
        protected List<Geometry> m_geoms = new List<Geometry>();
 
        /// <summary>
        /// Lets subclasses pass their own type code while sharing the list and the stream logic.
        /// </summary>
        protected NDAPI_MultiGeometry(GeometryType type) : base((uint) type)
        {
        }
        public NDAPI_MultiGeometry() : base((uint)GeometryType.MultiGeometry)
        {
        }
        /// <summary>
        /// Returns the live list; adding through it bypasses any AddGeometry filter.
        /// </summary>
        public List<Geometry> Geometries => m_geoms;
 
        /// <summary>
        /// An index outside the list throws ArgumentOutOfRangeException, as List indexing does.
        /// </summary>
        public Geometry this[int i] => m_geoms[i];
 
        public virtual void AddGeometry(Geometry geom)
        {           
            m_geoms.Add(geom);
        }
        /// <summary>
        /// True as soon as one member reports an undefined Z. Nested multi-geometries answer
        /// through their own override, so the check recurses.
        /// </summary>
        public override bool HasUndifinedZ
        {
            get
            {
                foreach (var g in m_geoms)
                {
                    if (g.HasUndifinedZ) { return true; }
                }
                return false;
            }
        }
        public override int StreamSize => DataSize.SizeOf(m_type) + DataSize.SizeOf(m_spatialAttributeTypeId) + DataSize.SizeOf(m_geoms);
 
        /// <summary>
        /// Writes the member count followed by each member's full encoding.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_geoms.Count);
 
            foreach (var geometry in m_geoms)
            {
                geometry.Encode(stream);
            }
        }
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            m_geoms.Clear();
            int noGeoms = 0;
            stream.Read(out noGeoms);
            for (int i = 0; i < noGeoms; i++)
            {
                // Members go straight into m_geoms instead of through AddGeometry, so subclass
                // type filters are not applied to decoded members.
                Geometry geom = Geometry.CreateFromStream(stream);
                m_geoms.Add(geom);
            }
        }
 
    }
    /// <summary>
    /// AddGeometry keeps only NDAPI_Point members; others are ignored.
    /// </summary>
    public class NDAPI_MultiPoint : NDAPI_MultiGeometry
    {
        public NDAPI_MultiPoint() : base(GeometryType.MultiPoint)
        {
        }
        public override void AddGeometry(Geometry geom)
        {
            if (geom is NDAPI_Point)
            {
                base.AddGeometry(geom);
            }
        }
    }
    /// <summary>
    /// AddGeometry keeps only NDAPI_Surface members; others are ignored.
    /// </summary>
    public class NDAPI_MultiSurface : NDAPI_MultiGeometry
    {
        public NDAPI_MultiSurface() : base(GeometryType.MultiSurface)
        {
        }
        public override void AddGeometry(Geometry geom)
        {
            if (geom is NDAPI_Surface)
            {
                base.AddGeometry(geom);
            }
        }
    }
    /// <summary>
    /// Weights, knots and control points are plain lists with Order defaulting to 1. Nothing here
    /// checks that their lengths agree with one another.
    /// </summary>
    public class NDAPI_NurbsCurve : NDAPI_Curve
    {
        public List<double> Weights { get; set; } = new List<double>();
 
        public List<double> Knots { get; set; } = new List<double>();
 
        public List<NDAPI_Point> ControlPoints { get; set; } = new List<NDAPI_Point>();
 
        public int Order { get; set; } = 1;
 
        public NDAPI_NurbsCurve() : base((uint)GeometryType.NurbsCurve)
        {
        }
 
        public override bool IsClosed { get; set; }
 
        public override bool HasUndifinedZ
        {
            get
            {
                foreach (var p in ControlPoints)
                {
                    if (UNDEFINED_COORDINATE == p.Z)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
 
        public override int StreamSize
        {
            get
            {
                return DataSize.SizeOf(Weights) + DataSize.SizeOf(Knots) + DataSize.SizeOf(ControlPoints) + DataSize.SizeOf(Order) + DataSize.SizeOf(IsClosed);
            }
        }
        /// <summary>
        /// Stream order: a count and the values for weights, the same for knots, a count and the
        /// control points, then Order and IsClosed.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            int noWeights = Weights.Count;
            stream.Write(noWeights);
            foreach (var weight in Weights)
            {
                stream.Write(weight);
            }
            int noKnots = Knots.Count;
            stream.Write(noKnots);
            foreach (var knot in Knots)
            {
                stream.Write(knot);
            }
            int noControlpoints = ControlPoints.Count;
            stream.Write(noControlpoints);
            foreach (var controlpoint in ControlPoints)
            {
                controlpoint.Encode(stream);
            }
            stream.Write(Order);
            stream.Write(IsClosed);
        }
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            stream.Read(out int noWeights);
            Weights.Clear();
            for (int i = 0; i < noWeights; i++)
            {
                double weight = 0;
                stream.Read(out weight);
                Weights.Add(weight);
            }
            stream.Read(out int noKnots);
            Knots.Clear();
            for (int i = 0; i < noKnots; i++)
            {
                double knot = 0;
                stream.Read(out knot);
                Knots.Add(knot);
            }
            stream.Read(out int noControlpoints);
            ControlPoints.Clear();
            for (int i = 0; i < noControlpoints; i++)
            {
                // A decoded geometry that is not an NDAPI_Point is stored as null by the as cast.
                NDAPI_Point p = Geometry.CreateFromStream(stream) as NDAPI_Point;
                ControlPoints.Add(p);
            }
            // Read into locals first, because a property cannot be passed as an out argument.
            stream.Read(out int order);
            Order = order;
            stream.Read(out bool isClosed);
            IsClosed = isClosed;
        }
    }
    /// <summary>
    /// Streams weights, U and V knots, a flat control-point list, the two orders and the two
    /// control-point counts. It also streams trimming boundaries made of directed curves and an
    /// optional NDAPI_BoundedSurface.
    /// </summary>
    public class NDAPI_NurbsSurface : NDAPI_Surface
    {
        public List<double> Weights { get; set; } = new List<double>();
 
        public List<double> KnotsU { get; set; } = new List<double>();
 
        public List<double> KnotsV { get; set; } = new List<double>();
        public List<NDAPI_Point> ControlPoints { get; set; } = new List<NDAPI_Point>();
 
        public int OrderU { get; set; } = 1;
 
        public int OrderV { get; set; } = 1;
 
        /// <summary>
        /// The two counts are streamed alongside ControlPoints, but nothing here checks their
        /// product against ControlPoints.Count.
        /// </summary>
        public int NumControlPointsU { get; set; } = 1;
 
        public int NumControlPointsV { get; set; } = 1;
 
        public List<NDAPI_NurbsTrimmingBoundary> TrimmingBoundaries { get; set; } = new List<NDAPI_NurbsTrimmingBoundary>();
 
        protected NDAPI_BoundedSurface m_boundary;
        public NDAPI_NurbsSurface() : base((uint)GeometryType.NurbsSurface)
        {
        }
 
        /// <summary>
        /// One trimming curve with a direction marker. Encode writes the curve and then the
        /// direction as a uint.
        /// </summary>
        public class NDAPI_NurbsTrimmingCurve : IStreaming
        {
            public NDAPI_Curve Curve { get; set; }
 
            public enum DirectionEnum : uint
            {
                RIGHT_T = 1,
                LEFT_T = 2
            }
            public DirectionEnum Direction { get; set; }
 
            public void Encode(BinaryStream stream)
            {
                // Curve must be set before Encode; a null Curve throws NullReferenceException.
                Curve.Encode(stream);
                stream.Write((uint)Direction);
            }
            public void Decode(BinaryStream stream)
            {
                // The cast throws InvalidCastException if the nested geometry is not an
                // NDAPI_Curve.
                Curve = (NDAPI_Curve)Geometry.CreateFromStream(stream);
                stream.Read(out uint direction);
                // The enum cast does not validate, so a value other than 1 or 2 is kept as an
                // unnamed DirectionEnum value.
                Direction = (DirectionEnum)direction;
            }
        }
 
        /// <summary>
        /// Has no stream methods of its own; NDAPI_NurbsSurface writes its curve count and curves.
        /// </summary>
        public class NDAPI_NurbsTrimmingBoundary
        {
            public List<NDAPI_NurbsTrimmingCurve> Curves { get; set; } = new List<NDAPI_NurbsTrimmingCurve>();
        }
 
        public NDAPI_BoundedSurface Boundary
        {
            get { return m_boundary; }
            set { m_boundary = value; }
        }
        public override bool HasUndifinedZ
        {
            get
            {
                foreach (var p in ControlPoints)
                {
                    if (UNDEFINED_COORDINATE == p.Z)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        public override int StreamSize
        {
            get
            {
                return DataSize.SizeOf(Weights) + DataSize.SizeOf(KnotsU) + DataSize.SizeOf(KnotsV) + DataSize.SizeOf(ControlPoints) + DataSize.SizeOf(OrderU) + DataSize.SizeOf(OrderV) + DataSize.SizeOf(NumControlPointsU) + DataSize.SizeOf(NumControlPointsV);
            }
        }
 
        /// <summary>
        /// Each list is count-prefixed: weights, KnotsU, KnotsV, control points. Then come OrderU,
        /// OrderV, NumControlPointsU, NumControlPointsV, the trimming boundaries, and finally the
        /// boundary flag with the optional boundary. Unlike NDAPI_GridSurface, the boundary comes
        /// last here.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            int noWeights = Weights.Count;
            stream.Write(noWeights);
            foreach (var weight in Weights)
            {
                stream.Write(weight);
            }
            int noKnotsU = KnotsU.Count;
            stream.Write(noKnotsU);
            foreach (var knot in KnotsU)
            {
                stream.Write(knot);
            }
            int noKnotsV = KnotsV.Count;
            stream.Write(noKnotsV);
            foreach (var knot in KnotsV)
            {
                stream.Write(knot);
            }
            int noControlpoints = ControlPoints.Count;
            stream.Write(noControlpoints);
            foreach (var controlpoint in ControlPoints)
            {
                controlpoint.Encode(stream);
            }
            stream.Write(OrderU);
            stream.Write(OrderV);
            stream.Write(NumControlPointsU);
            stream.Write(NumControlPointsV);
            // Each trimming boundary is only a curve count followed by its curves, with no other
            // framing.
            int noTrimmingBoundaries = TrimmingBoundaries.Count;
            stream.Write(noTrimmingBoundaries);
            foreach (var trimmingboundary in TrimmingBoundaries)
            {
                int noTrimmingCurves = trimmingboundary.Curves.Count;
                stream.Write(noTrimmingCurves);
                foreach (var trimmingcurve in trimmingboundary.Curves)
                {
                    trimmingcurve.Encode(stream);
                }
            }
            bool boundaryExist = m_boundary != null;
            stream.Write(boundaryExist);
            if (m_boundary != null)
            {
                m_boundary.Encode(stream);
            }
        }
 
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            stream.Read(out int noWeights);
            Weights.Clear();
            for (int i = 0; i < noWeights; i++)
            {
                double weight = 0;
                stream.Read(out weight);
                Weights.Add(weight);
            }
            stream.Read(out int noKnotsU);
            KnotsU.Clear();
            for (int i = 0; i < noKnotsU; i++)
            {
                double knot = 0;
                stream.Read(out knot);
                KnotsU.Add(knot);
            }
            stream.Read(out int noKnotsV);
            KnotsV.Clear();
            for (int i = 0; i < noKnotsV; i++)
            {
                double knot = 0;
                stream.Read(out knot);
                KnotsV.Add(knot);
            }
            stream.Read(out int noControlpoints);
            ControlPoints.Clear();
            for (int i = 0; i < noControlpoints; i++)
            {
                NDAPI_Point p = Geometry.CreateFromStream(stream) as NDAPI_Point;
                ControlPoints.Add(p);
            }
            stream.Read(out int orderU);
            OrderU = orderU;
            stream.Read(out int orderV);
            OrderV = orderV;
            stream.Read(out int numControlPointsU);
            NumControlPointsU = numControlPointsU;
            stream.Read(out int numControlPointsV);
            NumControlPointsV = numControlPointsV;
 
            stream.Read(out int noTrimmingBoundaries);
            TrimmingBoundaries.Clear();
            for (int i = 0; i < noTrimmingBoundaries; i++)
            {
                // A fresh boundary is created per iteration, so the Clear on its new list has
                // nothing to remove.
                NDAPI_NurbsTrimmingBoundary trimmingBoundary = new NDAPI_NurbsTrimmingBoundary();
                stream.Read(out int noTrimmingCurves);
                trimmingBoundary.Curves.Clear();
                for (int j = 0; j < noTrimmingCurves; j++)
                {
                    NDAPI_NurbsTrimmingCurve curve = new NDAPI_NurbsTrimmingCurve();
                    curve.Decode(stream);
                    trimmingBoundary.Curves.Add(curve);
                }
                TrimmingBoundaries.Add(trimmingBoundary);
            }
            // Read last to match Encode. When the flag is false, the previous m_boundary is kept.
            stream.Read(out bool exist);
            if (exist)
            {
                m_boundary = (NDAPI_BoundedSurface)CreateFromStream(stream);
            }
        }
    }
    /// <summary>
    /// Carries an inner and an outer ExtrusionInfo, written in that order after the base fields.
    /// </summary>
    public class NDAPI_ParametricExtrusionSolid : NDAPI_Solid
    {
        /// <summary>
        /// Both sections are created here so a new solid can be encoded, or decoded into, directly.
        /// Decode fills these objects in place.
        /// </summary>
        public NDAPI_ParametricExtrusionSolid() : base((uint)GeometryType.ParametricExtrusionSolid)
        {
            InnerSection = new ExtrusionInfo();
            OuterSection = new ExtrusionInfo();
        }
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            InnerSection.Encode(stream);
            OuterSection.Encode(stream);
        }
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            InnerSection.Decode(stream);
            OuterSection.Decode(stream);
        }
        public override bool HasUndifinedZ => false;
        public override int StreamSize => DataSize.SizeOf(InnerSection) + DataSize.SizeOf(OuterSection);
 
        public ExtrusionInfo InnerSection { get; set; }
        public ExtrusionInfo OuterSection { get; set; }
    }
    /// <summary>
    /// Carries a SweepInfo and a count-prefixed reference line of Point objects, which are a
    /// different type from NDAPI_Point.
    /// </summary>
    public class NDAPI_ParametricSweepSolid : NDAPI_Solid
    {
        public NDAPI_ParametricSweepSolid() : base((uint)GeometryType.ParametricSweepSolid)
        {
            // Created here so that Encode and Decode on a new instance have objects to work with.
            SweepInfo = new SweepInfo();
            ReferenceLine = new List<Point>();
        }
 
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            SweepInfo.Encode(stream);
            stream.Write(ReferenceLine.Count);
            foreach (Point p in ReferenceLine)
            {
                p.Encode(stream);
            }
        }
 
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            SweepInfo.Decode(stream);
 
            ReferenceLine.Clear();
            stream.Read(out int noPoints);
            for (int i = 0; i < noPoints; i++)
            {
                // Each point is constructed and decoded directly instead of through
                // Geometry.CreateFromStream, so no type is chosen from the stream for it.
                Point p = new Point();
                p.Decode(stream);
                ReferenceLine.Add(p);
            }
        }
        public override bool HasUndifinedZ => false;
        public override int StreamSize => 0;
 
        public SweepInfo SweepInfo { get; set; }
        public List<Point> ReferenceLine { get; set; }
    }
    /// <summary>
    /// Three public coordinate fields; a missing coordinate is held as UNDEFINED_COORDINATE.
    /// </summary>
    public class NDAPI_Point : Geometry
    {
        public double X;
        public double Y;
        public double Z;
 
        public NDAPI_Point(double x, double y, double z) : base((uint)GeometryType.Point)
        {
            X = x;
            Y = y;
            Z = z;
        }
 
        /// <summary>
        /// The two-argument form marks Z as undefined, so HasUndifinedZ is true for such points.
        /// </summary>
        public NDAPI_Point(double x, double y) : this(x, y, UNDEFINED_COORDINATE) { }
 
        public NDAPI_Point() : this(UNDEFINED_COORDINATE, UNDEFINED_COORDINATE, UNDEFINED_COORDINATE) { }
 
        public override bool HasUndifinedZ => UNDEFINED_COORDINATE == Z;
 
        /// <summary>
        /// 3 * SizeOf(X) accounts for X, Y and Z, which are all doubles.
        /// </summary>
        public override int StreamSize => DataSize.SizeOf(m_type) + DataSize.SizeOf(m_spatialAttributeTypeId) + 3 * DataSize.SizeOf(this.X);
 
        /// <summary>
        /// X, Y and Z are written after the base fields and read back into the same fields by
        /// Decode.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(X);
            stream.Write(Y);
            stream.Write(Z);
        }
 
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            stream.Read(out X);
            stream.Read(out Y);
            stream.Read(out Z);
        }
    }
    /// <summary>
    /// Each vertex carries a bulge value alongside X, Y and Z. The vertex count is written first
    /// and the closed flag last.
    /// </summary>
    public class NDAPI_Polyline : NDAPI_Curve
    {
 
        public bool m_isClosed;
        protected List<PolylineVertex> m_vertices = new List<PolylineVertex>();
 
        public NDAPI_Polyline() : base((uint)GeometryType.Polyline)
        {
        }
 
        public List<PolylineVertex> Vertices => m_vertices;
 
        public void AppendVertex(double x, double y, double z, double bulge)
        {
            m_vertices.Add(new PolylineVertex(x, y, z, bulge));
        }
 
        public override bool IsClosed
        {
            get => m_isClosed;
            set => m_isClosed = value;
        }
 
        public override bool HasUndifinedZ
        {
            get
            {
                foreach (PolylineVertex v in m_vertices)
                {
                    if (UNDEFINED_COORDINATE == v.Z)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
 
        /// <summary>
        /// Unlike NDAPI_LineString, this size includes the type code and the spatial attribute type
        /// id.
        /// </summary>
        public override int StreamSize => DataSize.SizeOf(m_type) + DataSize.SizeOf(m_spatialAttributeTypeId) + DataSize.SizeOf(m_isClosed) + DataSize.SizeOf(m_vertices);
 
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
 
            int noOfVertices = m_vertices.Count;
            stream.Write(noOfVertices);
 
            foreach (PolylineVertex v in m_vertices)
            {
                v.Encode(stream);
            }
            stream.Write(m_isClosed);
        }
        /// <summary>
        /// Assigns a new list instead of clearing the old one, so a list taken earlier from
        /// Vertices no longer reflects this polyline after decoding.
        /// </summary>
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
 
            int noOfVertices = 0;
            stream.Read(out noOfVertices);
            m_vertices = new List<PolylineVertex>();
 
            for (int i = 0; i < noOfVertices; i++)
            {
                PolylineVertex v = new PolylineVertex();
                // The vertex is added before it is decoded; the list holds the reference, so it
                // ends up filled either way.
                m_vertices.Add(v);
                v.Decode(stream);
            }
            stream.Read(out m_isClosed);
        }
    }
    public class NDAPI_PolylineRing : NDAPI_Polyline
    {
 
        public NDAPI_PolylineRing()
        {
            // Is closed is allways true for polyline rings
            m_isClosed = true;
        }
 
        /// <summary>
        /// The getter ignores m_isClosed and the setter discards its value. The inherited Encode
        /// and Decode still write and read the field itself.
        /// </summary>
        public override bool IsClosed
        {
            get => true;
            set { }
        }
    }
 
    /// <summary>
    /// Adds nothing beyond passing the type code to Geometry.
    /// </summary>
    public abstract class NDAPI_Solid : Geometry
    {
        public NDAPI_Solid(uint type) : base(type)
        {
        }
    }
 
    /// <summary>
    /// Gives every surface class a texture. The texture is streamed right after the base Geometry
    /// fields and before the subclass's own fields.
    /// </summary>
    public abstract class NDAPI_Surface : Geometry
    {
        Texture m_texture;
        public NDAPI_Surface(uint type) : base(type)
        {
        }
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            Texture.WriteToStream(m_texture, stream);
        }
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            m_texture = Texture.CreateFromStream(stream);
        }
        public Texture Texture
        {
            get =>
                m_texture;
            set =>
                m_texture = value;
        }
    }
 
    /// <summary>
    /// A triangulated surface held as a list of uint indexes and a list of vertices, plus an
    /// optional boundary.
    /// </summary>
    public class NDAPI_TinSurface : NDAPI_Surface
    {
        protected List<uint> m_indexes = new List<uint>();
        protected List<NDAPI_Point> m_vertexes = new List<NDAPI_Point>();
        protected NDAPI_BoundedSurface m_boundary;
 
        public NDAPI_TinSurface() : base((uint)GeometryType.TinSurface)
        {
        }
 
        /// <summary>
        /// Both setters replace the whole list, unlike the add methods below.
        /// </summary>
        public List<uint> Indexes
        {
            get => m_indexes;
            set => m_indexes = value;
        }
        public List<NDAPI_Point> Vertexes
        {
            get => m_vertexes;
            set => m_vertexes = value;
        }
 
        /// <summary>
        /// Builds a point from all three arguments, so the Z is whatever the caller passes.
        /// </summary>
        public void AddVertex(double x, double y, double z)
        {
            m_vertexes.Add(new NDAPI_Point(x, y, z));
        }
 
        public void AddIndex(uint index)
        {
            m_indexes.Add(index);
        }
 
        public NDAPI_BoundedSurface Boundary
        {
            get { return m_boundary; }
            set { m_boundary = value; }
        }
        public override bool HasUndifinedZ
        {
            get
            {
                for (int i = 0; i < m_vertexes.Count; i++)
                {
                    if (UNDEFINED_COORDINATE == m_vertexes[i].Z)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        public override int StreamSize
        {
            get
            {
                var hasBoundary = m_boundary != null;
                int size = DataSize.SizeOf(m_type) + DataSize.SizeOf(m_spatialAttributeTypeId) + DataSize.SizeOf(hasBoundary);
                if (hasBoundary)
                {
                    // Here the boundary is measured through its own StreamSize, not through
                    // DataSize as NDAPI_GridSurface does.
                    size += m_boundary.StreamSize;
                }
                // Each vertex counts as three 8-byte doubles, matching Encode; for example, 10
                // vertices add 240 bytes plus the size of the count.
                size += DataSize.SizeOf(m_indexes) + DataSize.SizeOf(m_vertexes.Count) + m_vertexes.Count * 8 * 3;
                return size;
            }
        }
 
        /// <summary>
        /// Writes the boundary flag and optional boundary, the index count and uints, then the
        /// vertex count and bare X, Y, Z doubles. NDAPI_Point.Encode is not called for the
        /// vertices.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
 
            bool boundaryExist = m_boundary != null;
            stream.Write(boundaryExist);
            if (m_boundary != null)
            {
                m_boundary.Encode(stream);
            }
            stream.Write(m_indexes.Count);
            foreach (uint ui in m_indexes)
            {
                stream.Write(ui);
            }
 
            stream.Write(m_vertexes.Count);
            foreach (NDAPI_Point p in m_vertexes)
            {
                stream.Write(p.X);
                stream.Write(p.Y);
                stream.Write(p.Z);
            }
        }
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            stream.Read(out bool boundaryExist);
            if (boundaryExist)
            {
                m_boundary = (NDAPI_BoundedSurface)Geometry.CreateFromStream(stream);
            }
            int noIndexes = 0;
            stream.Read(out noIndexes);
            m_indexes.Clear();
            for (int i = 0; i < noIndexes; i++)
            {
                uint idx;
                stream.Read(out idx);
                m_indexes.Add(idx);
            }
            // The same local now holds the vertex count rather than the index count.
            stream.Read(out noIndexes);
            // The vertex list is cleared before this loop, so decoding into a reused instance
            // replaces the vertices it already has.
            m_vertexes.Clear();
            for (int i = 0; i < noIndexes; i++)
            {
                double x;
                double y;
                double z;
                stream.Read(out x);
                stream.Read(out y);
                stream.Read(out z);
                // Vertices are rebuilt with the three-argument constructor, since the stream holds
                // only their coordinates.
                m_vertexes.Add(new NDAPI_Point(x, y, z));
            }
        }
    }
}
