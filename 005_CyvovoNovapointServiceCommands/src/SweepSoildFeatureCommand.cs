/*
 * Serializes a sweep-solid feature request and its reply to a BinaryStream. SweepInfo bundles four
 * dimensions, a section polygon and a list of transformations. SweepSolidFeatureCommand writes the
 * base header, its own fields, the SweepInfo and then its result object.
 * SweepSolidFeatureCommandResult carries an error code, ids, attributes and two lists of
 * extrusions. The stream has no field tags, so every Decode must read the same types in the same
 * order that the matching Encode writes, and each list is preceded by its count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Holds Radius, Height, Width and Thickness as doubles, plus a section polygon and
    /// transformations, which Encode writes in exactly that order.
    /// </summary>
    public class SweepInfo : IStreaming
    {
        public double Radius { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public double Thickness { get; set; }
        public Polyline SectionPolygon { get; set; }
        public List<TransformationInfo> Transformations { get; set; }

        /// <summary>
        /// Sets defaults of Radius 0, Thickness 0.1 and Height and Width 1, and creates the polygon
        /// and list so that Encode and Decode can use them without null checks.
        /// </summary>
        public SweepInfo()
        {
            Radius = 0.0;
            Thickness = 0.1;
            Height = Width = 1.0;
            SectionPolygon = new Polyline();
            Transformations = new List<TransformationInfo>();
        }

        /// <summary>
        /// Writes the four doubles, then the polygon, then the transformation count followed by
        /// each transformation; Decode below reads them back in the same sequence.
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            stream.Write(Radius);
            stream.Write(Height);
            stream.Write(Width);
            stream.Write(Thickness);

            SectionPolygon.Encode(stream);
            stream.Write(Transformations.Count);
            foreach (var transformation in Transformations)
            {
                transformation.Encode(stream);
            }
        }

        public void Decode(BinaryStream stream)
        {
            double value;
            int count = 0;
            stream.Read(out value);
            Radius = value;
            stream.Read(out value);
            Height = value;
            stream.Read(out value);
            Width = value;
            stream.Read(out value);
            Thickness = value;
            // Empties the reused polygon's vertices before decoding into it, so the polygon does
            // not carry vertices over from its earlier state.
            SectionPolygon.Vertices.Clear();
            SectionPolygon.Decode(stream);
            stream.Read(out count);
            // Clears before reading, so a decode replaces the list rather than appending to it; a
            // count of 0 leaves it empty.
            Transformations.Clear();
            for (int i = 0; i < count; i++)
            {
                var t = new TransformationInfo();
                t.Decode(stream);
                Transformations.Add(t);
            }
        }
    }

    /// <summary>
    /// Request for a sweep-solid feature, identified by mode, task and database GUIDs and an object
    /// id, with attribute pairs, a reference line of points and a SweepInfo shape.
    /// </summary>
    public class SweepSolidFeatureCommand : NovapointCommandBase
    {
        public int Mode { get; set; }

        public Guid TaskGUID { get; set; }

        public Guid DBGUID { get; set; }

        public long ObjectId { get; set; }
        
        public List<KeyValuePair<string, string>> Attributes { get; set; }

        // 0 := Create/Read only the given object,
        // 1 := Create/Read the entire objects and all related ones
        public int UpdateMode {get; set;}

        public List<Point> ReferenceLine { get; set; }

        public SweepInfo Shape { get; set; }

        /// <summary>
        /// Created once in the constructor; its state is streamed after the request fields in both
        /// directions, so the reply travels inside the same message.
        /// </summary>
        private SweepSolidFeatureCommandResult m_result;

        /// <summary>
        /// Creates every list, the shape and the result up front, because Encode reads their Count
        /// and members directly.
        /// </summary>
        public SweepSolidFeatureCommand()
        {
            Attributes = new List<KeyValuePair<string, string>>();
            ReferenceLine = new List<Point>();
            Shape = new SweepInfo();
            m_result = new SweepSolidFeatureCommandResult();
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }

        public override CommandIds CommandId
        {
            get
            {
                return CommandIds.SWEEP_SOLID_FEATURE;
            }
        }

        /// <summary>
        /// Writes in this order: Mode, the two GUIDs as strings, ObjectId, the attribute count and
        /// key/value pairs, UpdateMode, the point count and points, Shape, and then the result. For
        /// example, two attributes and three points produce count 2 followed by four strings, then
        /// UpdateMode, then count 3 followed by three encoded points.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(Mode);
            // GUIDs travel as text; Decode parses them with new Guid(string), which throws
            // FormatException on text that is not a GUID.
            stream.Write(TaskGUID.ToString());
            stream.Write(DBGUID.ToString());
            stream.Write(ObjectId);
            stream.Write(Attributes.Count);
            foreach (var attribute in Attributes)
            {
                stream.Write(attribute.Key);
                stream.Write(attribute.Value);
            }
            stream.Write(UpdateMode);

            stream.Write(ReferenceLine.Count);
            foreach (var point in ReferenceLine)
            {
                point.Encode(stream);
            }

            Shape.Encode(stream);

            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string value;
            int count;
            // The int buffer named count is reused here to read Mode, and later to read UpdateMode
            // and each list length.
            stream.Read(out count);
            Mode = count;
            stream.Read(out value);
            TaskGUID = new Guid(value);
            stream.Read(out value);
            DBGUID = new Guid(value);
            long l;
            stream.Read(out l);
            ObjectId = l;
            // Clears the list so that decoding replaces existing attributes; each pair is rebuilt
            // from two consecutive strings read as key and then value.
            Attributes.Clear();
            stream.Read(out count);
            for (int i = 0; i < count; i++)
            {
                string key;
                stream.Read(out key);
                string val;
                stream.Read(out val);
                Attributes.Add(new KeyValuePair<string, string>(key, val));
            }
            stream.Read(out count);
            UpdateMode = count;

            // ReferenceLine
            ReferenceLine.Clear();
            stream.Read(out count);
            for (int i = 0; i < count; i++)
            {
                var p = new Point();
                p.Decode(stream);
                ReferenceLine.Add(p);
            }

            Shape.Decode(stream);

            m_result.Decode(stream);
        }
    }

    /// <summary>
    /// Reply for the sweep-solid command; ErrorCode is read and written first, ahead of the ids,
    /// attributes and extrusion lists.
    /// </summary>
    public class SweepSolidFeatureCommandResult : ICommandResult, IStreaming
    { 
        public int ErrorCode { get; set; }
        
        public List<KeyValuePair<string, string>> Attributes { get; set; }
        public long ObjectId { get; set; }
        public long TypeId { get; set; }
        public long Version { get; set; }
        public List<ExtrusionInfo> InnerShellExtrusion { get; set; }
        public List<ExtrusionInfo> OuterShellExtrusion { get; set; }

        public SweepSolidFeatureCommandResult()
        {
            // Starts at -100, which stays in place until a decode or a caller overwrites it.
            ErrorCode = -100;
            InnerShellExtrusion = new List<ExtrusionInfo>();
            OuterShellExtrusion = new List<ExtrusionInfo>();
            Attributes = new List<KeyValuePair<string, string>>();
        }

        /// <summary>
        /// Writes ErrorCode, ObjectId, TypeId and Version, then count-prefixed attributes,
        /// inner-shell extrusions and outer-shell extrusions, in that order.
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(ObjectId);
            stream.Write(TypeId);
            stream.Write(Version);

            stream.Write(Attributes.Count);
            foreach (var attribute in Attributes)
            {
                stream.Write(attribute.Key);
                stream.Write(attribute.Value);
            }

            stream.Write(InnerShellExtrusion.Count);
            foreach (var extrusion in InnerShellExtrusion)
            {
                extrusion.Encode(stream);
            }

            stream.Write(OuterShellExtrusion.Count);
            foreach (var extrusion in OuterShellExtrusion)
            {
                extrusion.Encode(stream);
            }
        }

        public void Decode(BinaryStream stream)
        {
            int count;
            stream.Read(out count);
            // ErrorCode is read through the int variable count, and the three longs are read
            // through id.
            ErrorCode = count;
            long id;
            stream.Read(out id);
            ObjectId = id;
            stream.Read(out id);
            TypeId = id;
            stream.Read(out id);
            Version = id;

            Attributes.Clear();
            stream.Read(out count);
            for (int i = 0; i < count; i++)
            {
                string key;
                stream.Read(out key);
                string value;
                stream.Read(out value);
                Attributes.Add(new KeyValuePair<string, string>(key, value));
            }

            // Inner-shell extrusions come before outer-shell ones; each list is cleared and then
            // filled with freshly decoded ExtrusionInfo instances.
            InnerShellExtrusion.Clear();
            stream.Read(out count);
            for (int i = 0; i < count; i++)
            {
                var i2 = new ExtrusionInfo();
                i2.Decode(stream);
                InnerShellExtrusion.Add(i2);
            }

            OuterShellExtrusion.Clear();
            stream.Read(out count);
            for (int i = 0; i < count; i++)
            {
                var i2 = new ExtrusionInfo();
                i2.Decode(stream);
                OuterShellExtrusion.Add(i2);
            }
        }
    }
}
