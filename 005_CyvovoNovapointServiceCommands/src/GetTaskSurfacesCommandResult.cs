/*
 * Holds the features returned for a task, each with an int object id, an encoded id string, string
 * attributes and a geometry, followed by an error code. FeatureInfo streams its own fields and
 * reports its size as the sum of its members' sizes. The outer result writes a count, every
 * feature in list order, then the code. Decode clears and refills the same list, so
 * FeatureInfoList reflects the last decode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Geometry;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTaskSurfacesCommandResult : ICommandResult
    {
        public class FeatureInfo : IStreaming
        {
            public int ObjectId { get; set; }

            public string EncodedObjectId { get; set; }

            public Geometry.Geometry Geom { get; set; }

            public List<KeyValuePair<String, String>> Attributes;

            public int StreamSize
            {
                // The sum covers the same four members that Encode writes.
                get { return DataSize.SizeOf(Attributes) + DataSize.SizeOf(ObjectId) + DataSize.SizeOf(EncodedObjectId) + DataSize.SizeOf(Geom); }
            }

            public void Encode(BinaryStream stream)
            {
                stream.Write(ObjectId);
                stream.Write(EncodedObjectId);
                stream.Write(Attributes);

                Geometry.Geometry.SaveToStream(stream, Geom);
            }

            public void Decode(BinaryStream stream)
            {
                int objID;
                stream.Read(out objID);
                this.ObjectId = objID;

                string encodedObjectId;
                stream.Read(out encodedObjectId);
                EncodedObjectId = encodedObjectId;

                // Passed by ref, so the read can replace the field's list rather than only fill
                // it.
                stream.Read(ref Attributes);
                // The factory chooses the concrete geometry type from the stream, matching
                // SaveToStream in Encode.
                Geom = Geometry.Geometry.CreateFromStream(stream);
            }
        }

        public List<FeatureInfo> FeatureInfoList
        {
            get { return m_featureInfoList; }
        }

        /// <summary>
        /// Starts at -1 until Decode reads a code or a caller sets one.
        /// </summary>
        public int ErrorCode { get; set; } = -1;
        protected List<FeatureInfo> m_featureInfoList = new List<FeatureInfo>();

        #region ICommandResult Members

        public void Decode(BinaryStream stream)
        {
            int featureInfoCount;
            stream.Read(out featureInfoCount);
            this.m_featureInfoList.Clear();
            for(int i = 0; i < featureInfoCount; ++i)
            {
                FeatureInfo featureInfo = new FeatureInfo();
                featureInfo.Decode(stream);
                this.m_featureInfoList.Add(featureInfo);
            }

            int errorCode;
            stream.Read(out errorCode);
            this.ErrorCode = errorCode;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(this.m_featureInfoList.Count);
            foreach(FeatureInfo featureInfo in this.m_featureInfoList)
            {
                featureInfo.Encode(stream);
            }
            stream.Write(this.ErrorCode);
        }

        #endregion
    }
}
