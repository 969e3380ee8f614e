/*
 * Describes a request to create a task definition from a tag, a name, a parent name and a flag for
 * making a composite task. Encode writes the base header, the three strings, the flag and then the
 * embedded result, and Decode mirrors that order. On read the flag is optional: it is taken only
 * when unread bytes remain in the stream.
 */
using Cyvovo.Novapoint.Service;
using Cyvovo.Novapoint.Service.Streaming;
using Cyvovo.Novapoint.Service.Helper;


namespace Cyvovo.Novapoint.Service.Commands
{
    public class CreateTaskDefinitionCommand : NovapointCommandBase
    {
        public CreateTaskDefinitionCommand() : base()

        {

        }

        /// <summary>
        /// The three strings start empty and the composite flag starts false; these are the values
        /// sent when a caller sets nothing.
        /// </summary>
        private string m_TAG = "";
        private string m_TaskDefinitionName = "";
        private string m_TaskDefinitionParent = "";

        private bool m_CreateCompositeTask = false;

        private CreateTaskDefinitionCommandResult m_result = new CreateTaskDefinitionCommandResult();

        /// <summary>
        /// The write order is the wire contract with Decode below.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(m_TAG);
            stream.Write(m_TaskDefinitionName);
            stream.Write(m_TaskDefinitionParent);
            stream.Write(m_CreateCompositeTask);


            m_result.Encode(stream);
        }


        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            stream.Read(out m_TAG);

            stream.Read(out m_TaskDefinitionName);

            string parentName;
            stream.Read(out parentName);
            m_TaskDefinitionParent = parentName;

            // The flag is read only if the position is still before the total size. Otherwise
            // m_CreateCompositeTask keeps whatever value it held before Decode, which is false on
            // a new command.
            if (stream.CurrentPosition < stream.TotalSize)
            {
                stream.Read(out m_CreateCompositeTask);
            }

            m_result.Decode(stream);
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
            get { return CommandIds.CREATE_TASKDEFINITION; }
        }

        public string TAG
        {
            get { return m_TAG; }
            set { m_TAG = value; }
        }

        public string TaskDefinitionName
        {
            get { return m_TaskDefinitionName; }
            set { m_TaskDefinitionName = value; }
        }

        public string TaskDefinitionParent
        {
            get { return m_TaskDefinitionParent; }
            set { m_TaskDefinitionParent = value; }
        }

        public bool CreateCompositeTask
        {
            get { return m_CreateCompositeTask; }
            set { m_CreateCompositeTask = value; }
        }



    }
}
