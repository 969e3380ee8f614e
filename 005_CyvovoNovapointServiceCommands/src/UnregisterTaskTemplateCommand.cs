using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command class.
    /// </summary>
    public class UnregisterTaskTemplateCommand : NovapointCommandBase
    {
        /// <summary>
        /// Invoke command via given invoker.
        /// </summary>
        /// <param name="invokerStrategy">Invoker to use.</param>
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            // Null is rejected up front with an argument name, rather than failing later with a
            // null dereference.
            if (invokerStrategy == null)
            { throw new ArgumentNullException(nameof(invokerStrategy)); }
            invokerStrategy.Invoke(this);
        }

        /// <summary>
        /// Unique command id.
        /// </summary>
        public override CommandIds CommandId
        {
            get { return CommandIds.UNREGISTER_TASK_TEMPLATE; }
        }

        /// <summary>
        /// Created once with the command, and the property cannot be reassigned.
        /// </summary>
        public override ICommandResult Result { get; } = new UnregisterTaskTemplateCommandResult();

        public string TaskTypeTag { get; set; }

        /// <summary>
        /// Config defaults to "Default". TaskTypeTag and TemplateFolderName default to null, so the
        /// stream must accept null strings.
        /// </summary>
        public string Config { get; set; } = "Default";

        public string TemplateFolderName { get; set; }

        /// <summary>
        /// Encode command in binary format.
        /// </summary>
        /// <param name="stream">Stream to write encdoded data to.</param>
        public override void Encode(BinaryStream stream)
        {
            if (stream == null)
            { throw new ArgumentNullException(nameof(stream)); }
            base.Encode(stream);
            // Order is tag, config, folder, then the result, matching Decode.
            stream.Write(TaskTypeTag);
            stream.Write(Config);
            stream.Write(TemplateFolderName);
           
            Result.Encode(stream);
        }

        /// <summary>
        /// Decode command from binary stream.
        /// </summary>
        /// <param name="stream">Stream to read from.</param>
        public override void Decode(BinaryStream stream)
        {
            if (stream == null)
            { throw new ArgumentNullException(nameof(stream)); }
            base.Decode(stream);
            string str;
            stream.Read(out str);
            TaskTypeTag = str;
            stream.Read(out str);
            Config = str;
            stream.Read(out str);
            TemplateFolderName = str;
            Result.Decode(stream);
        }
    }
}
