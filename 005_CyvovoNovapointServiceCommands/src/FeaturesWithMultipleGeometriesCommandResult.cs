/*
 * Reply for the multiple-geometry request: an error code, a composite geometry set and a list of
 * object IDs, streamed in that order. Decode clears ObjectIds before reading the count, so the
 * list ends up holding only the decoded IDs. The geometry set decodes into the instance already
 * held by the property.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Geometry;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class FeaturesWithMultipleGeometriesCommandResult : ICommandResult
    {
        #region methods

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_ErrorCode);
            this.Geometries.Encode(stream);
            // The count precedes the IDs so Decode knows how many strings to read.
            stream.Write(this.ObjectIds.Count);
            foreach (var id in this.ObjectIds)
                stream.Write(id);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_ErrorCode);
            this.Geometries.Decode(stream);
            this.ObjectIds.Clear();
            int num = 0;
            stream.Read(out num);
            for (int i = 0; i < num; i++)
            {
                string id;
                stream.Read(out id);
                this.ObjectIds.Add(id);
            }
        }
        #endregion

        #region properites
        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }
        public NDAPI_CompositeGeometryWithAttributes Geometries { get; set; } = new NDAPI_CompositeGeometryWithAttributes();

        public List<string> ObjectIds { get; set; } = new List<string>();
        #endregion

        #region Fields
        /// <summary>
        /// Starts at zero until a reply is decoded or a caller sets it.
        /// </summary>
        private int m_ErrorCode;
        #endregion
    }
}
