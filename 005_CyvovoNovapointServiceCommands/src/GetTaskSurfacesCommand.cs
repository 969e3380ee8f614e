/*
 * Sends a task GUID, a query name and a clipping mode, and carries back the result with its
 * feature list. Encode writes the base header, the GUID as text, the query name, the mode as a
 * uint, then the result, and Decode reads them in the same order.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTaskSurfacesCommand : NovapointCommandBase
    {
        /// <summary>
        /// Sent as its uint value, and Decode's cast keeps any number, named or not.
        /// </summary>
        public enum ClippingMode : uint
        {
            NO_CLIPPING = 0,  
            LOCATION_QUERY = 1,
            LOCATION_QUERY_POLYGON = 2,
            LOCATION_QUERY_REFLINK_SECTION = 3
        }

        private string m_QueryName = "";
        private readonly GetTaskSurfacesCommandResult m_result = new GetTaskSurfacesCommandResult();

        public string QueryName
        {
            get { return m_QueryName; }
            set { m_QueryName = value; }
        }

        /// <summary>
        /// An auto-property with no initializer, so it starts at NO_CLIPPING, the zero value.
        /// </summary>
        public ClippingMode Mode { get; set; }
        public Guid TaskGUID { get; set; } = Guid.Empty;

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(this.TaskGUID.ToString());
            stream.Write(m_QueryName);
            stream.Write((UInt32)this.Mode);
            this.m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string guid;
            stream.Read(out guid);
            this.TaskGUID = new Guid(guid);

            // Read straight into the backing field, which bypasses the QueryName setter.
            stream.Read(out m_QueryName);

            UInt32 mode;
            stream.Read(out mode);
            this.Mode = (ClippingMode)mode;

            this.m_result.Decode(stream);
        }

        #region ICommand Members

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
            get
            {
                return CommandIds.GET_CLIPPED_TASK_INPUTDATA;
            }
        }
        #endregion
    }
}
