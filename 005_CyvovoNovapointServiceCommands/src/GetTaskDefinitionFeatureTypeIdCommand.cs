/*
 * Asks for the feature type id that belongs to a task definition identified by GUID, and carries
 * the integer answer back with an error code. Encode writes the base fields, the GUID as a string,
 * and then the result's id and error code. Decode mirrors that sequence and parses the GUID text
 * back.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTaskDefinitionFeatureTypeIdCommand : NovapointCommandBase
    {
        #region Member data

        private Guid m_TaskGUID = Guid.Empty;

        private GetTaskDefinitionFeatureTypeIdCommandResult m_result = new GetTaskDefinitionFeatureTypeIdCommandResult();

        #endregion

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        #region Properties

        public override ICommandResult Result
        {
            get { return m_result; }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.GET_TASKDEFINITION_FEATURTYPE_ID; }
        }

        public Guid TaskGUID
        {
            get { return m_TaskGUID; }
            set { m_TaskGUID = value; }
        }

        #endregion

        #region Streaming

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_TaskGUID.ToString());
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string task_guid;
            stream.Read(out task_guid);
            // Parsing happens before the result is decoded, so malformed GUID text throws
            // FormatException and leaves the result as it was.
            m_TaskGUID = new Guid(task_guid);
            m_result.Decode(stream);
        }

        #endregion
    }

    public class GetTaskDefinitionFeatureTypeIdCommandResult : ICommandResult
    {
        #region Member data

        /// <summary>
        /// Defaults to 0 and has no separate presence flag. Only ErrorCode goes with it on the
        /// wire.
        /// </summary>
        private int m_featureTypeId;
        private int m_ErrorCode = -1;
        #endregion

        #region constructor
        public GetTaskDefinitionFeatureTypeIdCommandResult()
        {
            // Overrides the -1 initializer, so a fresh result reports 0.
            m_ErrorCode = 0;
        }
        #endregion

        #region Streaming Methods

        public void Encode(BinaryStream stream)
        {
            // The id comes first and the error code second, and Decode reads them in the same
            // order.
            stream.Write(m_featureTypeId);
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out this.m_featureTypeId);
            stream.Read(out this.m_ErrorCode);
        }

        #endregion

        #region properties

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        public int FeatureTypeId
        {
            get { return m_featureTypeId; }
            set { m_featureTypeId = value; }
        }

        #endregion
    }
}
