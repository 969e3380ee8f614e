/*
 * Defines the data for sending a solid built by extrusion, together with its reply.
 * TransformationInfo holds seven doubles per transformation, and ExtrusionInfo bundles vertices, a
 * section polygon, size values and a list of transformations. Each command and result carries one
 * ExtrusionInfo for the inner shell and one for the outer shell. Every type writes its members in
 * a fixed order and reads them back in exactly that order, nesting the Encode and Decode calls of
 * its parts, so any change to a member list has to be made in both methods together.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Helper;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// A transformation record of seven doubles; the stream holds no count or tag for it, so
    /// exactly seven values are written and read.
    /// </summary>
    public class TransformationInfo : IStreaming
    {
        /// <summary>
        /// Sets only the first three values; OffsetX, OffsetY, ScaleX and ScaleY stay 0.0 but are
        /// still encoded.
        /// </summary>
        public TransformationInfo(double length, double scale, double rotation)
        {
            Length = length;
            Scale = scale;
            Rotation = rotation;
        }

        /// <summary>
        /// Parameterless form used by ExtrusionInfo.Decode, which creates an empty record and fills
        /// it from the stream.
        /// </summary>
        public TransformationInfo() { }
        public double Length { get; set; } 
        public double Scale { get; set; } 
        public double Rotation { get; set; }
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }
        public double ScaleX { get; set; }
        public double ScaleY { get; set; }

        public void Encode(BinaryStream stream)
        {
            stream.Write(Length);
            stream.Write(Scale);
            stream.Write(Rotation);
            stream.Write(OffsetX);
            stream.Write(OffsetY);
            stream.Write(ScaleX);
            stream.Write(ScaleY);
        }

        /// <summary>
        /// A single local receives each value in turn. The assignment order mirrors Encode, so
        /// swapping two lines here would silently exchange two fields.
        /// </summary>
        public void Decode(BinaryStream stream)
        {
            double val = 0.0;
            stream.Read(out val);
            Length = val;
            stream.Read(out val);
            Scale = val;
            stream.Read(out val);
            Rotation = val;
            stream.Read(out val);
            OffsetX = val;
            stream.Read(out val);
            OffsetY = val;
            stream.Read(out val);
            ScaleX = val;
            stream.Read(out val);
            ScaleY = val;
        }
 
    }

    /// <summary>
    /// Extrusion description: a count-prefixed vertex list, a section polygon, five scalar doubles
    /// and a count-prefixed list of transformations, serialized in that order.
    /// </summary>
    public class ExtrusionInfo : IStreaming
    {
        /// <summary>
        /// All three collections are created up front so Encode can read their counts and call into
        /// them on a fresh instance.
        /// </summary>
        public ExtrusionInfo()
        {
            Vertices = new List<Point>();
            SectionPolygon = new Polyline();
            Transformations = new List<TransformationInfo>();
        }

        public List<Point> Vertices { get; set; }
        public Polyline SectionPolygon { get; set; }
        public List<TransformationInfo> Transformations { get; set; }
        public double Radius { get; set; } 
        public double Height { get; set; }
        public double Width { get; set; }
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }


        /// <summary>
        /// For example, 2 vertices and 1 transformation write the count 2, two points, the polygon,
        /// five doubles, the count 1 and one seven-double record.
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            stream.Write(Vertices.Count);
            foreach(var p in Vertices)
            {
                p.Encode(stream);
            }

            SectionPolygon.Encode(stream);

            stream.Write(Radius);
            stream.Write(Height);
            stream.Write(Width);
            stream.Write(OffsetX);
            stream.Write(OffsetY);

            stream.Write(Transformations.Count);
            foreach(var tr in Transformations)
            {
                tr.Encode(stream);
            }
        }

        public void Decode(BinaryStream stream)
        {
            double val;
            int nNum = 0;
            stream.Read(out nNum);
            Vertices.Clear();
            for(int k=0; k< nNum; ++k)
            {
                Point p = new Point();
                p.Decode(stream);
                Vertices.Add(p);
            }

            // The section polygon is reused: its vertices are emptied here, and then it reads
            // itself from the stream.
            SectionPolygon.Vertices.Clear();
            SectionPolygon.Decode(stream);

            stream.Read(out val);
            Radius = val;
            stream.Read(out val);
            Height = val;
            stream.Read(out val);
            Width = val;
            stream.Read(out val);
            OffsetX = val;
            stream.Read(out val);
            OffsetY = val;


            // Each transformation gets a new object, so records from an earlier Decode are
            // discarded rather than overwritten.
            stream.Read(out nNum);
            Transformations.Clear();
            for(int k=0;k<nNum;++k)
            {
                TransformationInfo tr = new TransformationInfo();
                tr.Decode(stream);
                Transformations.Add(tr);
            }

        }

    }

    /// <summary>
    /// Command that sends an extruded solid feature for a task and database: the header, mode,
    /// GUIDs as text, object id, attributes, update mode, the inner and outer shell extrusions, and
    /// then the embedded result.
    /// </summary>
    public class ExtrusionSolidFeatureCommand : NovapointCommandBase
    {
        private ExtrusionSolidFeatureCommandResult m_result;

        public ExtrusionSolidFeatureCommand()
        {
            Attributes = new List<KeyValuePair<string,string>>();
            InnerShellExtrusion = new ExtrusionInfo();
            OuterShellExtrusion = new ExtrusionInfo();
            m_result = new ExtrusionSolidFeatureCommandResult();
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result
        {
            get { return m_result; }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.EXTRUSIONSOLID_FEATURE; }
        }

        /// <summary>
        /// The inner shell is written before the outer one, and Decode relies on this order.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(Mode);
            stream.Write(TaskGUID.ToString());
            stream.Write(DBGUID.ToString());
            stream.Write(ObjectId);
            stream.Write(Attributes.Count);
            foreach (var attr in Attributes)
            {
                stream.Write(attr.Key);
                stream.Write(attr.Value);
            }
            stream.Write(UpdateMode);
            InnerShellExtrusion.Encode(stream);
            OuterShellExtrusion.Encode(stream);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            int    nMode;
            string taskGuid;
            string dbGuid;
            string sKey;
            string sValue;
            long   oid;
            int   nNumAttributes;
            int    nUpdateMode;

            stream.Read(out nMode);
            Mode = nMode;
            stream.Read(out taskGuid);
            TaskGUID = new Guid(taskGuid);
            stream.Read(out dbGuid);
            DBGUID = new Guid(dbGuid);
            stream.Read(out oid);
            ObjectId = oid;
            // Attributes are replaced, not merged; a count of 0 leaves the list empty.
            Attributes.Clear();
            stream.Read(out nNumAttributes);
            for (int k = 0; k < nNumAttributes; ++k)
            {
                stream.Read(out sKey);
                stream.Read(out sValue);
                Attributes.Add(new KeyValuePair<string,string>(sKey, sValue));
            }
            stream.Read(out nUpdateMode);
            UpdateMode = nUpdateMode;

            // The shell objects created in the constructor are reused, and each one clears its own
            // lists before filling them.
            InnerShellExtrusion.Decode(stream);
            OuterShellExtrusion.Decode(stream);
            m_result.Decode(stream);
        }


        public int Mode { get; set; }
        public Guid TaskGUID { get; set; }
        public Guid DBGUID { get; set; }
        public long ObjectId { get; set; }
        public List<KeyValuePair<string, string>> Attributes { get; set; }
        public int UpdateMode { get; set; }
        public ExtrusionInfo InnerShellExtrusion { get; set; }
        public ExtrusionInfo OuterShellExtrusion { get; set; }
    }

    /// <summary>
    /// Reply for an extruded solid: error code, the object, type and version ids, the attributes,
    /// then the inner and outer shell extrusions.
    /// </summary>
    public class ExtrusionSolidFeatureCommandResult : ICommandResult, IStreaming
    {
        /// <summary>
        /// ErrorCode starts at -100, and both shells and the attribute list exist from
        /// construction, so Encode works before any Decode.
        /// </summary>
        public ExtrusionSolidFeatureCommandResult()
        {
            ErrorCode = -100;
            InnerShellExtrusion = new ExtrusionInfo();
            OuterShellExtrusion = new ExtrusionInfo();
            Attributes = new List<KeyValuePair<string,string>>();
        }

        public int ErrorCode { get; set; }
        public List<KeyValuePair<string, string>> Attributes { get; set; }
        public long ObjectId { get; set; }
        public long TypeId { get; set; }
        public long Version { get; set; }
        public ExtrusionInfo InnerShellExtrusion { get; set; }
        public ExtrusionInfo OuterShellExtrusion { get; set; }


        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(ObjectId);
            stream.Write(TypeId);
            stream.Write(Version);
            stream.Write(Attributes.Count);
            foreach (var attr in Attributes)
            {
                stream.Write(attr.Key);
                stream.Write(attr.Value);
            }

            InnerShellExtrusion.Encode(stream);
            OuterShellExtrusion.Encode(stream);
        }

        public void Decode(BinaryStream stream)
        {
            int errorCode;
            stream.Read(out errorCode);
            ErrorCode = errorCode;
            long objId;
            // The long local serves the object id, type id and version in turn, matching the write
            // order in Encode.
            stream.Read(out objId);
            ObjectId = objId;
            stream.Read(out objId);
            TypeId = objId;
            stream.Read(out objId);
            Version = objId;
            Attributes.Clear();
            string sKey;
            string sValue;
 
            int nNum;
            stream.Read(out nNum);
            for (int k = 0; k < nNum; ++k)
            {
                stream.Read(out sKey);
                stream.Read(out sValue);
                Attributes.Add(new KeyValuePair<string,string>(sKey, sValue));
            }
            // Same inner-then-outer order as Encode.
            InnerShellExtrusion.Decode(stream);
            OuterShellExtrusion.Decode(stream);
        }

    }
}
