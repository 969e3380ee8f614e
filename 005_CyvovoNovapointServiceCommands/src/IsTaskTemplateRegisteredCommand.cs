/*
 * Asks whether a task template for a given tag, configuration and folder is registered, and
 * returns an error code and a flag. The command checks its arguments, then writes the header, the
 * three strings and the result, and Decode reads the same sequence. The result sits in a get-only
 * property typed as ICommandResult, so Encode and Decode reach it through that interface.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    using System;
    using Cyvovo.Novapoint.Service.Streaming;

    public class IsTaskTemplateRegisteredCommand : NovapointCommandBase
    {
        public string TaskTypeTag { get; set; }

        /// <summary>
        /// Config starts as "Default", while the other two strings start null.
        /// </summary>
        public string Config { get; set; } = "Default";

        public string TemplateFolderName { get; set; }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            // A null strategy throws ArgumentNullException here, instead of a
            // NullReferenceException on the call below.
            if (invokerStrategy == null)
            {
                throw new ArgumentNullException("invokerStrategy");
            }

            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result { get; } = new IsTaskTemplateRegisteredCommandResult();


        /// <summary>
        /// Get the command ID
        /// </summary>
        public override CommandIds CommandId
        {
            get { return CommandIds.IS_TASK_TEMPLATE_REGISTERED; }
        }

        public override void Encode(BinaryStream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            base.Encode(stream);
            stream.Write(TaskTypeTag);
            stream.Write(Config);
            stream.Write(TemplateFolderName);

            Result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            base.Decode(stream);
            // One local string serves all three reads, and each value is copied to its property
            // before the next read replaces it.
            string localstr;

            stream.Read(out localstr);
            TaskTypeTag = localstr;

            stream.Read(out localstr);
            Config = localstr;

            stream.Read(out localstr);
            TemplateFolderName = localstr;

            Result.Decode(stream);
        }
    }

    public class IsTaskTemplateRegisteredCommandResult : ICommandResult
    {
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            // No constructor sets other values, so a new result has the type defaults: ErrorCode 0
            // and IsRegistered false.
            stream.Write(IsRegistered);
        }

        public void Decode(BinaryStream stream)
        {
            int localint;
            stream.Read(out localint);
            ErrorCode = localint;

            bool localBool;
            stream.Read(out localBool);
            IsRegistered = localBool;
        }

        public int ErrorCode { get; set; }

        public bool IsRegistered { get; set; }
    }
}
