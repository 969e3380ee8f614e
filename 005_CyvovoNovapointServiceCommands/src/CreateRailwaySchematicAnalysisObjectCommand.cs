/*
 * Requests an analysis object for a given task GUID and schematics entity type, and carries back
 * the new object's id and an error code. Encode writes the base header, the GUID as text, the
 * entity type and then the result. Decode reads them back in that order into the same fields.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class CreateRailwaySchematicAnalysisObjectCommand : NovapointCommandBase
    {
        public CreateRailwaySchematicAnalysisObjectCommand() : base()
        {
            // Defaults give Encode a valid GUID string and a non-null entity type even when the
            // caller sets nothing.
            this.TaskGUID = Guid.Empty;
            this.SchematicsEntityType = "";
        }

        public Guid TaskGUID { get; set; }

        public string SchematicsEntityType { get; set; }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <summary>
        /// This result is created with the command, exposed through Result and serialized after the
        /// request fields in both directions.
        /// </summary>
        private CreateRailwaySchematicAnalysisObjectCommandResult m_result = new CreateRailwaySchematicAnalysisObjectCommandResult();
        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.CREATE_RAILWAY_SCHEMATIC_ANALYSIS_OBJECT; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(this.TaskGUID.ToString());
            stream.Write(this.SchematicsEntityType);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string taskGUIDstr;
            stream.Read(out taskGUIDstr);
            this.TaskGUID = new Guid(taskGUIDstr);

            string strSchematicsEntityType;
            stream.Read(out strSchematicsEntityType);
            this.SchematicsEntityType = strSchematicsEntityType;

            m_result.Decode(stream);
        }


    }

    public class CreateRailwaySchematicAnalysisObjectCommandResult : ICommandResult
    {
        /// <summary>
        /// The -1 initializer is always replaced by 0 in the constructor, so a new result reports 0
        /// until a handler or Decode changes it.
        /// </summary>
        private int m_ErrorCode = -1;
        private string m_objectId = "";

        public CreateRailwaySchematicAnalysisObjectCommandResult()
            : base()
        {
            m_ErrorCode = 0;
        }

        public int ErrorCode
        {
            get
            {
                return m_ErrorCode;
            }
            set
            {
                m_ErrorCode = value;
            }
        }

        public string ObjectId
        {
            get
            {
                return m_objectId;
            }
            set
            {
                m_objectId = value;
            }
        }
        /// <summary>
        /// The object id is written before the error code, which is the reverse of the other
        /// results in these files. Decode must keep this same order.
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            stream.Write(m_objectId);
            stream.Write(this.m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out this.m_objectId);
            stream.Read(out this.m_ErrorCode);
        }
    }
}
