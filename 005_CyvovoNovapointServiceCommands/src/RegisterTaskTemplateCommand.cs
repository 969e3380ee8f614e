/*
 * Sends a task type tag, a config name, a template folder name and a source folder path, and
 * carries back an error code. Invoke, Encode and Decode each reject a null argument with
 * ArgumentNullException before doing anything else. Encode writes the base fields, the four
 * strings in the numbered order and then the result. Decode reads the same order, so Config
 * travels second even though it is declared last.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class RegisterTaskTemplateCommand : NovapointCommandBase
    {
        public string TaskTypeTag { get; set; }

        public string TemplateFolderName { get; set; }

        public string TemplateSourceFolder { get; set; }

        /// <summary>
        /// Sent as "Default" unless a caller sets it; Decode overwrites it with the streamed value.
        /// </summary>
        public string Config { get; set; } = "Default";

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            if (invokerStrategy == null)
            {
                throw new ArgumentNullException("invokerStrategy");
            }
            
            invokerStrategy.Invoke(this);
        }

        /// <summary>
        /// A get-only auto-property, so the same result object serves the command for its whole
        /// life, and Encode and Decode both work through it.
        /// </summary>
        public override ICommandResult Result { get; } = new RegisterTaskTemplateCommandResult();

        public override CommandIds CommandId { get { return CommandIds.REGISTER_TASK_TEMPLATE; } }

        public override void Encode(BinaryStream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            base.Encode(stream);

            // 1: Task Type Tag
            stream.Write(TaskTypeTag);

            // 2: Config
            stream.Write(Config);

            // 3: Task Type Template Folder Name
            stream.Write(TemplateFolderName);

            // 4: Task Type Template folder full path
            stream.Write(TemplateSourceFolder);

            // Dump results into stream
            Result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            base.Decode(stream);

            // 1: Task Type Tag
            stream.Read(out string val);
            // The single local val is reused for each of the four strings.
            TaskTypeTag = val;

            // 2: Config
            stream.Read(out val);
            Config = val;

            // 3: Task Type Template Folder Name
            stream.Read(out val);
            TemplateFolderName = val;

            // 4: Task Type Template folder full path
            stream.Read(out val);
            TemplateSourceFolder = val;

            // Dump results
            Result.Decode(stream);
        }
    }

    public class RegisterTaskTemplateCommandResult : ICommandResult, IStreaming
    {
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out int err);
            ErrorCode = err;
        }

        /// <summary>
        /// There is no constructor, so the code starts at 0 until it is decoded or set.
        /// </summary>
        public int ErrorCode { get; set; }
    }
}
