/*
 * Sends an operation on a named string-list property of a task definition and returns a property
 * value with an error code. The request carries an integer Mode, the task GUID as text, the
 * property name and value, and an index. Encode writes these in that order after the base header
 * and before the result, and Decode reads them back the same way. The result writes the value
 * first and then the error code.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    using System;

    using Cyvovo.Novapoint.Service.Streaming;

    public class HandleTaskDefinitionStringListPropertyCommand : NovapointCommandBase
    {
        private HandleTaskDefinitionStringListPropertyCommandResult m_result = new HandleTaskDefinitionStringListPropertyCommandResult();

        #region Constructors and destructor
        /// <summary>
        /// The defaults are an empty GUID, empty strings and an index of -1, so a new command has
        /// no null strings to write.
        /// </summary>
        public HandleTaskDefinitionStringListPropertyCommand()
        {
            TaskGUID = Guid.Empty;
            PropertyName = "";
            PropertyValue = "";
            Index = -1;
        }

        #endregion //Constructors and destructor

        #region PublicMethods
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
                return CommandIds.HANDLE_TASKDEFINITION_STRINGLIST;
            }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(Mode);
            // The GUID goes out as text and comes back through the Guid string constructor, which
            // throws on text it cannot parse.
            stream.Write(TaskGUID.ToString());
            stream.Write(PropertyName);
            stream.Write(PropertyValue);
            stream.Write(Index);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string localstr;
            int localint;

            stream.Read(out localint);
            Mode = localint;

            stream.Read(out localstr);
            TaskGUID = new Guid(localstr);

            stream.Read(out localstr);
            PropertyName = localstr;

            stream.Read(out localstr);
            PropertyValue = localstr;

            stream.Read(out localint);
            // Index is the last request field, and the result's fields follow right after it in
            // the stream.
            Index = localint;

            m_result.Decode(stream);
        }

        #endregion //PublicMethods

        #region Properties
        public int Mode { get; set; }
        public Guid TaskGUID { get; set; }
        public string PropertyName { get; set; }
        public string PropertyValue { get; set; }
        public int Index { get; set; }
        #endregion //Properties
    }

    public class HandleTaskDefinitionStringListPropertyCommandResult : ICommandResult
    {
        #region Member variables and initialization
        /// <summary>
        /// The constructor replaces this -1 with 0, so a new result reports 0 until a code is set
        /// or decoded.
        /// </summary>
        private int m_ErrorCode = -1;
        #endregion //Member variables and initialization

        #region Constructors and destructor
        public HandleTaskDefinitionStringListPropertyCommandResult()
        {
            PropertyValue = "";
            m_ErrorCode = 0;
        }

        #endregion //Constructors and destructor

        #region PublicMethods
        public void Encode(BinaryStream stream)
        {
            // PropertyValue comes before the error code. Decode reads in this same order, and
            // swapping either side would misread both fields.
            stream.Write(PropertyValue);
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            string localstr;
            stream.Read(out localstr);
            PropertyValue = localstr;

            // Reads straight into the backing field that ErrorCode exposes.
            stream.Read(out m_ErrorCode);
        }
        #endregion //PublicMethods

        #region Properties
        public string PropertyValue { get; set; }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }
        #endregion //Properties
    }
}
