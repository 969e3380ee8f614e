namespace Cyvovo.Novapoint.Service.Commands
{
    using Streaming;

    ///<summary> Auto Save Command</summary>
    public class AutoSaveCommand : NovapointCommandBase
    {
        /// <summary>
        /// The result is created once and is serialized after the command's own field.
        /// </summary>
        private AutoSaveCommandResult m_result = new AutoSaveCommandResult();

        ///<summary>AutoSaveCommand constructor.</summary>
        public AutoSaveCommand()
            : base()
        {
            SaveAndBackup = false;
        }

        ///<summary>Command invoke.</summary>
        ///<param name="invokerStrategy">Command invoke strategy</param>
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        ///<summary>Auto Save Command Result.</summary>
        public override ICommandResult Result
        {
            get { return m_result; }
        }

        ///<summary>Command Id.</summary>
        public override CommandIds CommandId
        {
            get { return CommandIds.AUTO_SAVE; }
        }

        ///<summary>Save and backup task and database</summary>
        public bool SaveAndBackup { get; set; }

        ///<summary>Encode the AutoSaveCommand to stream</summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            // Only the single flag follows the base fields, then the result. Decode reads them in
            // the same order.
            stream.Write(SaveAndBackup);
            m_result.Encode(stream);
        }

        ///<summary>Decode the AutoSaveCommand from stream</summary>
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            bool valueBool;
            stream.Read(out valueBool);
            SaveAndBackup = valueBool;
            m_result.Decode(stream);
        }
    }

    ///<summary>Result for AutoSaveCommand</summary>
    public class AutoSaveCommandResult : ICommandResult
    {
        ///<summary>Constructor</summary>
        public AutoSaveCommandResult()
        {
            // A new result reports 0 until it is decoded or set.
            ErrorCode = 0;
        }

        ///<summary>Error Code of Command.</summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Encode the AutoSaveCommandResult to stream
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            // The whole result on the wire is this one int.
            stream.Write(ErrorCode);
        }

        /// <summary>
        /// Decode the AutoSaveCommandResult from stream
        /// </summary>
        public void Decode(BinaryStream stream)
        {
            int value;
            stream.Read(out value);
            ErrorCode = value;
        }
    }
}
