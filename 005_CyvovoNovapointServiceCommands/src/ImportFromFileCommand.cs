/*
 * Asks for a file to be imported into a task, sending the task GUID, file name, format and format
 * version, and returns an error code. Encode writes the header and the four request fields but
 * nothing from the result. The result is therefore not part of this command's stream, and it
 * handles its error code through its own Encode and Decode.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    using System;
    using Cyvovo.Novapoint.Service.Streaming;

    public class ImportFromFileCommand : NovapointCommandBase
    {
        #region Member variables and initialization

        /// <summary>
        /// The field is readonly and created once, so Result returns the same object for the whole
        /// life of the command.
        /// </summary>
        private readonly ImportFromFileCommandResult m_result = new ImportFromFileCommandResult();

        #endregion //Member variables and initialization

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <summary>
        /// Gets the result of the command invocation
        /// </summary>
        public override ICommandResult Result
        {
            get { return m_result; }
        }

        /// <summary>
        /// Get the command ID
        /// </summary>
        public override CommandIds CommandId
        {
            get { return CommandIds.IMPORT_FROM_FILE; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // Unlike the other commands here, the GUID goes out through the stream's Guid overload
            // rather than as text. Decode reads it back with the matching Guid read.
            stream.Write(TaskGuid);
            stream.Write(FileName);
            stream.Write(Format);
            stream.Write(FormatVersion);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            Guid guid;
            stream.Read(out guid);
            TaskGuid = guid;

            string str;
            stream.Read(out str);
            FileName = str;

            string str2;
            stream.Read(out str2);
            Format = str2;

            string str3;
            stream.Read(out str3);
            FormatVersion = str3;
        }

        #region Properties

        public Guid TaskGuid { get; set; }

        /// <summary>
        /// The empty-string initializers mean a new command has no null strings to write.
        /// </summary>
        public string FileName { get; set; } = "";

        public string Format { get; set; } = "";

        public string FormatVersion { get; set; } = "";

        #endregion Properties
    }

    public class ImportFromFileCommandResult : ICommandResult
    {
        #region Properties

        /// <summary>
        /// Defaults to 0, because this class sets no other starting value.
        /// </summary>
        public int ErrorCode { get; set; }

        #endregion Properties

        #region IStreaming implementation

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            int errorCode;
            stream.Read(out errorCode);

            ErrorCode = errorCode;
        }

        #endregion
    }
}
