/*
 * Writes two alignment curve types to a BinaryStream and reads them back. The alignment curve
 * writes its base header, a count-prefixed list of horizontal segments, a count-prefixed list of
 * vertical PI segments, and then three polylines. Its Decode reads the same fields in the same
 * order, so Encode, Decode and StreamSize must change together. The extended curve uses helpers
 * inherited from NDAPI_DesignCurve for its leading fields, adds a count-prefixed list of vertical
 * elements, and ends with a single polyline. Decoding clears and refills lists that already exist
 * rather than replacing them.
 */
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Geometry
{
    /// <summary>
    /// Alignment curve that keeps its horizontal and vertical segment definitions next to three
    /// polylines, and takes its closed state from ComputedCurve.
    /// </summary>
    public class NDAPI_AlignmentDesignCurve : NDAPI_Curve
    {
        public NDAPI_AlignmentDesignCurve() : base((GeometryType)Cyvovo.Novapoint.Service.Geometry.GeometryType.AlignmentDesignCurve)
        {
        }

        /// <summary>
        /// Fixed to false for this type, whatever the stored polylines contain.
        /// </summary>
        public override bool HasUndifinedZ { get { return false; } }

        public override bool IsClosed
        {
            // A curve without ComputedCurve reads as open, and the setter then does nothing, so a
            // value set before ComputedCurve exists is lost.
            get { return (ComputedCurve != null) && ComputedCurve.IsClosed; }
            set { if (ComputedCurve != null) { ComputedCurve.IsClosed = value; } }
        }

        public List<HorizontalAlignmentElement> HorizontalSegments;

        public List<VerticalAlignmentPIElement> VerticalSegments;

        public NDAPI_Polyline ComputedCurve;

        public NDAPI_Polyline HorizontalCurve;

        public NDAPI_Polyline VerticalCurve;

        /// <summary>
        /// Must equal the number of bytes Encode writes, and the two sizeof(int) terms are the
        /// count prefixes. For example, two horizontal segments and one vertical segment give 4 +
        /// 2×84 + 4 + 32 = 208 bytes, before the header and polyline sizes are added.
        /// </summary>
        public override int StreamSize
        {
            get
            {
                // Each horizontal segment is a long, a uint and nine doubles; each vertical one a long
                // and three doubles.
                return DataSize.SizeOf(m_type) +
                       DataSize.SizeOf(m_spatialAttributeTypeId) +
                       sizeof(int) + ((HorizontalSegments != null) ? HorizontalSegments.Count : 0) * (sizeof(long) + sizeof(uint) + 9 * sizeof(double)) +
                       sizeof(int) + ((VerticalSegments != null) ? VerticalSegments.Count : 0) * (sizeof(long) + 3 * sizeof(double)) +
                       DataSize.SizeOf(ComputedCurve) +
                       DataSize.SizeOf(HorizontalCurve) +
                       DataSize.SizeOf(VerticalCurve);
            }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            // A null list is written as count 0, so after decoding a null list and an empty list
            // cannot be told apart.
            int num = (HorizontalSegments != null) ? HorizontalSegments.Count : 0;
            stream.Write(num);
            for (int i = 0; i < num; ++i)
            {
                HorizontalSegments[i].Encode(stream);
            }

            num = (VerticalSegments != null) ? VerticalSegments.Count : 0;
            stream.Write(num);
            for (int i = 0; i < num; ++i)
            {
                VerticalSegments[i].Encode(stream);
            }

            // The three polylines go last, in this order, to match the three reads at the end of
            // Decode.
            Geometry.SaveToStream(stream, ComputedCurve);
            Geometry.SaveToStream(stream, HorizontalCurve);
            Geometry.SaveToStream(stream, VerticalCurve);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            int num;
            // A count of zero or below means no elements, and a list that was null stays null in
            // that case, so readers must handle both null and empty lists.
            stream.Read(out num);
            if (num > 0)
            {
                if (HorizontalSegments == null)
                {
                    HorizontalSegments = new List<HorizontalAlignmentElement>(num);
                }
                else
                {
                    // Clearing keeps the same list instance, so any other holder of that list sees
                    // the decoded contents.
                    HorizontalSegments.Clear();
                }

                for (int i = 0; i < num; ++i)
                {
                    HorizontalAlignmentElement horizontalSegment = new HorizontalAlignmentElement();
                    horizontalSegment.Decode(stream);
                    HorizontalSegments.Add(horizontalSegment);
                }
            }
            else if (HorizontalSegments != null)
            {
                HorizontalSegments.Clear();
            }

            stream.Read(out num);
            if (num > 0)
            {
                if (VerticalSegments == null)
                {
                    VerticalSegments = new List<VerticalAlignmentPIElement>(num);
                }
                else
                {
                    VerticalSegments.Clear();
                }

                for (int i = 0; i < num; ++i)
                {
                    VerticalAlignmentPIElement verticalSegment = new VerticalAlignmentPIElement();
                    verticalSegment.Decode(stream);
                    VerticalSegments.Add(verticalSegment);
                }
            }
            else if (VerticalSegments != null)
            {
                VerticalSegments.Clear();
            }

            // If the stream holds a geometry that is not a polyline, the cast throws
            // InvalidCastException, while a null result passes through the cast unchanged.
            ComputedCurve = (NDAPI_Polyline)Geometry.CreateFromStream(stream);
            HorizontalCurve = (NDAPI_Polyline)Geometry.CreateFromStream(stream);
            VerticalCurve = (NDAPI_Polyline)Geometry.CreateFromStream(stream);
        }
    }

    /// <summary>
    /// Design curve that extends the inherited stream layout with a VerticalElements list and
    /// writes ComputedCurve as its only polyline.
    /// </summary>
    public class NDAPI_ExtendedDesignCurve : NDAPI_DesignCurve
    {
        public NDAPI_ExtendedDesignCurve() : base((GeometryType)Cyvovo.Novapoint.Service.Geometry.GeometryType.ExtendedDesignCurve)
        {
        }


        public List<VerticalAlignmentElement> VerticalElements;

        public override void Encode(BinaryStream stream)
        {
            // The order is header, horizontal elements, vertical PI elements, VerticalElements,
            // then ComputedCurve, and Decode reads in exactly this order.
            EncodeBasedGeometry(stream);
            EncodeHorizontalElements(stream);
            EncodeVerticalPIElements(stream);
            EncodeVerticalElements(stream);
            Geometry.SaveToStream(stream, ComputedCurve);
        }

        private void EncodeVerticalElements(BinaryStream stream)
        {
            // Null is written as count 0, the same as an empty list.
            int num = VerticalElements != null ? VerticalElements.Count : 0;
            stream.Write(num);
            for (int i = 0; i < num; ++i)
            {
                VerticalElements[i].Encode(stream);
            }
        }

        public override void Decode(BinaryStream stream)
        {
            DecodeBasedGeometry(stream);
            DecodeHorizontalElements(stream);
            DecodeVerticalPIElements(stream);
            DecodeVerticalElements(stream);
            ComputedCurve = (NDAPI_Polyline)Geometry.CreateFromStream(stream);
        }

        private void DecodeVerticalElements(BinaryStream stream)
        {
            int num;
            stream.Read(out num);
            // As with the other lists, a count of zero or below leaves a null VerticalElements as
            // null.
            if (num > 0)
            {
                if (VerticalElements == null)
                {
                    VerticalElements = new List<VerticalAlignmentElement>(num);
                }
                else
                {
                    VerticalElements.Clear();
                }

                for (int i = 0; i < num; ++i)
                {
                    VerticalAlignmentElement vertElement = new VerticalAlignmentElement();
                    vertElement.Decode(stream);
                    VerticalElements.Add(vertElement);
                }
            }
            else if (VerticalElements != null)
            {
                VerticalElements.Clear();
            }
        }

    }

}
