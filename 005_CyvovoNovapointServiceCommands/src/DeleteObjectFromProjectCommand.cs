/*
 * Names a project by GUID and an object by string id, and gets back an error code. Encode writes
 * the base header, the GUID text, the object id and the result. Decode reads them in that same
 * order, and a malformed GUID string throws before the object id is read.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class DeleteObjectFromProjectCommand : NovapointCommandBase
    {
        // The ProjectGUID
        public Guid ProjectGUID { get; set; }
        public String ObjectId { get; set; }


        public DeleteObjectFromProjectCommand()
            : base()
        {
            // Only the GUID gets a default here. ObjectId stays null until a caller assigns it.
            this.ProjectGUID = Guid.Empty;
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <summary>
        /// The result is created with the command and is serialized last in both Encode and Decode.
        /// </summary>
        private DeleteObjectFromProjectCommandResult m_result = new DeleteObjectFromProjectCommandResult();
        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.DELETE_OBJECT_FROM_PROJECT; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(this.ProjectGUID.ToString());
            stream.Write(this.ObjectId);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string gString;
            stream.Read(out gString);
            this.ProjectGUID = new Guid(gString);

            string objId;
            stream.Read(out objId);
            this.ObjectId = objId;
            m_result.Decode(stream);
        }
    }

    public class DeleteObjectFromProjectCommandResult : ICommandResult
    {
        private int m_ErrorCode = -1;

        /// <summary>
        /// The constructor replaces the -1 initializer, so a new result reports 0.
        /// </summary>
        public DeleteObjectFromProjectCommandResult()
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
        public void Encode(BinaryStream stream)
        {
            stream.Write(this.m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out  this.m_ErrorCode);
        }
    }
}
