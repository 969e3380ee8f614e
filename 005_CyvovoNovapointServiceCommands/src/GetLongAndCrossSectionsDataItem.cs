/*
 * Serializes one feature's section geometry to and from a BinaryStream. Encode writes the feature
 * id and drawing rule, then three optional geometries, each preceded by an int: the polygon's
 * point count, or a 1/0 presence flag for the curve and the point. Decode reads the same order and
 * creates a geometry only when its int is positive, so the two methods must change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetLongAndCrossSectionsDataItem
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetLongAndCrossSectionsDataItem()
        {
            FeatureId = "";
            DrawingRule = "";
            // Null means "absent"; Encode writes 0 for each null geometry.
            SectionPolygon = null;
            SectionCurve = null;
            SectionPoint = null;
        }

        /// <summary>
        /// Encode to binary stream
        /// </summary>
        /// <param name="stream">Stream to encode to</param>
        public void Encode(BinaryStream stream)
        {
            stream.Write(FeatureId);
            stream.Write(DrawingRule);

            // A non-null but empty polygon also writes count 0, so it decodes back as null rather
            // than as an empty list.
            if (SectionPolygon == null)
                stream.Write(0);
            else
            {
                stream.Write(SectionPolygon.Count);
                foreach (Point item in SectionPolygon)
                    item.Encode(stream);
            }

            if (SectionCurve == null)
                stream.Write(0);
            else
            {
                // Here 1 is a presence flag, not a count; Decode accepts any positive value as
                // "present".
                stream.Write(1);
                SectionCurve.Encode(stream);
            }

            if (SectionPoint == null)
                stream.Write(0);
            else
            {
                stream.Write(1);
                SectionPoint.Encode(stream);
            }
        }

        /// <summary>
        /// Decode from binary stream
        /// </summary>
        /// <param name="stream">Stream to decode from</param>
        public void Decode(BinaryStream stream)
        {
            int count;
            string str;
            stream.Read(out str);
            FeatureId = str;
            stream.Read(out str);
            DrawingRule = str;
            stream.Read(out count);
            // When the count is 0 or less the property is not touched, so decoding into a reused
            // instance keeps whatever geometry it held before.
            if (0 < count)
            {
                SectionPolygon = new List<Point>();
                for (int i = 0; i < count; i++)
                {
                    Point item = new Point();
                    item.Decode(stream);
                    SectionPolygon.Add(item);
                }
            }
            stream.Read(out count);
            if (0 < count)
            {
                // The curve's own Decode consumes its data directly after the flag, matching
                // SectionCurve.Encode in Encode.
                SectionCurve = new Polyline();
                SectionCurve.Decode(stream);
            }
            stream.Read(out count);
            if (0 < count)
            {
                SectionPoint = new Point();
                SectionPoint.Decode(stream);
            }
        }

        /// <summary>
        /// Id of this feature
        /// </summary>
        public string FeatureId
        {
            get;
            set;
        }

        /// <summary>
        /// Drawing rule of this feature
        /// </summary>
        public string DrawingRule
        {
            get;
            set;
        }

        /// <summary>
        /// Section polygon of this feature
        /// </summary>
        public List<Point> SectionPolygon
        {
            get;
            set;
        }

        /// <summary>
        /// Section curve of this feature
        /// </summary>
        public Polyline SectionCurve
        {
            get;
            set;
        }

        /// <summary>
        /// Section point of this feature
        /// </summary>
        public Point SectionPoint
        {
            get;
            set;
        }
    }
}
