/*
 * Defines a command that sends a curve feature, a polyline plus string key/value attributes, for a
 * task and database. It also defines the result, which returns the stored feature's ids, version,
 * attributes and polyline. The command writes the base header, mode, task and database GUIDs as
 * text, object id, a count-prefixed attribute list, update mode, polyline and finally the result,
 * and Decode reads the same sequence. Both classes create their lists and polyline in the
 * constructor so Encode can run on a fresh instance.
 */
using System;
using System.Collections.Generic;

using Cyvovo.Novapoint.Service.Helper;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class CurveFeatureCommand : NovapointCommandBase
    {
        private CurveFeatureCommandResult m_result;

        public CurveFeatureCommand()
        {
            Attributes = new List<KeyValuePair<string,string>>();
            Polyline = new Polyline();
            m_result = new CurveFeatureCommandResult();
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
            get { return CommandIds.CURVE_FEATURE; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(Mode);
            stream.Write(TaskGUID.ToString());
            stream.Write(DBGUID.ToString());
            stream.Write(ObjectId);
            // Attributes are written as a count, then alternating key and value strings, so
            // duplicate keys survive the round trip in their order.
            stream.Write(Attributes.Count);
            foreach (var attr in Attributes)
            {
                stream.Write(attr.Key);
                stream.Write(attr.Value);
            }
            stream.Write(UpdateMode);
            Polyline.Encode(stream);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            int mode;
            string taskGuid;
            string dbGuid;
            string sKey ;
            string sValue;
            long     oid;
            int    nCount;
            int nUpdateMode;
            stream.Read(out mode);
            Mode = mode;
            stream.Read(out taskGuid);
            TaskGUID = new Guid(taskGuid);
            stream.Read(out dbGuid);
            DBGUID = new Guid(dbGuid);
            stream.Read(out oid);
            ObjectId = oid;
            // Existing attributes are dropped before reading, so Decode overwrites state instead
            // of merging. For example, count 2 followed by a, 1, b, 2 gives [(a,1),(b,2)].
            Attributes.Clear();
            stream.Read(out nCount);
            for(int k = 0; k < nCount; ++k)
            {
                stream.Read(out sKey);
                stream.Read(out sValue);
                Attributes.Add(new KeyValuePair<string,string>(sKey, sValue));
            }
            stream.Read(out nUpdateMode);
            UpdateMode = nUpdateMode;
            // The polyline is decoded into the existing instance only when one is present.
            if (Polyline != null)
            {
                Polyline.Decode(stream);
            }
            m_result.Decode(stream);
        }


        public int Mode { get; set; }
        public Guid TaskGUID { get; set; }
        public Guid DBGUID { get; set; }
        public long ObjectId { get; set; }
        public List<KeyValuePair<string, string>> Attributes { get; set; }

        public Polyline Polyline { get; set; }
        public int UpdateMode { get; set; }
    }

    /// <summary>
    /// Reply for a curve feature: error code, the object, type and version ids as 64-bit values,
    /// the attributes and the resulting polyline.
    /// </summary>
    public class CurveFeatureCommandResult : ICommandResult, IStreaming
    {
        public CurveFeatureCommandResult()
        {
            // ErrorCode begins at -100 and changes only through the setter or Decode.
            ErrorCode = -100;
            Attributes = new List<KeyValuePair<string,string>>();
            Polyline = new Polyline();
        }

        public int ErrorCode { get; set; }
        public List<KeyValuePair<string,string>> Attributes { get; set; }
        public long ObjectId { get; set; }
        public long TypeId { get; set; }
        public long Version { get; set; }
        public Polyline Polyline { get; set; }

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
            Polyline.Encode(stream); ;
        }

        public void Decode(BinaryStream stream)
        {
            int errorCode;
            stream.Read(out errorCode);
            ErrorCode = errorCode;
            long objId;
            stream.Read(out objId);
            ObjectId = objId;
            // One long local is reused for the object id, type id and version, which arrive in
            // that order after the error code.
            stream.Read(out objId);
            TypeId = objId;
            stream.Read(out objId);
            Version = objId;
            Attributes.Clear();
            string sKey;
            string sValue;
            int nCount;
            stream.Read(out nCount);
            for (int k = 0; k < nCount; ++k)
            {
                stream.Read(out sKey);
                stream.Read(out sValue);
                Attributes.Add(new KeyValuePair<string,string>(sKey, sValue));
            }
            // Polyline is decoded in place without a null check, so it must be non-null, as the
            // constructor leaves it.
            Polyline.Decode(stream);
        }
    }
}
