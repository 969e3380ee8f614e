/*
 * Requests the content of the features selected by a task GUID and a query name. Flags control
 * whether a conversion file is used and whether attributes or geometry are skipped. Encode writes
 * the base header and these five values, and Decode reads them back in the same order. The result
 * object is not written with the request.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetFeaturesContentCommand : NovapointCommandBase
    {
        /// <summary>
        /// Defaults are Guid.Empty, conversion file on, and attributes and geometry included.
        /// QueryName stays null until it is set.
        /// </summary>
        public Guid TaskGuid { get; set; } = Guid.Empty;
        public string QueryName { get; set; }
        public bool UseConversionFile { get; set; } = true;
        public bool IgnoreAttributes { get; set; }
        public bool IgnoreGeometry { get; set; }

        /// <summary>
        /// Created once together with the command and never replaced, so every caller reading
        /// Result gets the same instance.
        /// </summary>
        public override ICommandResult Result { get; } = new GetFeaturesContentCommandResult();

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            // A null strategy fails here with ArgumentNullException, naming the parameter.
            if (invokerStrategy == null)
            {
                throw new ArgumentNullException(nameof(invokerStrategy));
            }

            invokerStrategy.Invoke(this);
        }

        public override CommandIds CommandId => CommandIds.GET_FEATURES_CONTENT_COMMAND;

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // The GUID goes through BinaryStream's Guid overload, not as text as in the other
            // commands here. Decode must therefore read it with the matching Guid overload.
            stream.Write(TaskGuid);
            stream.Write(QueryName);
            stream.Write(UseConversionFile);
            stream.Write(IgnoreAttributes);
            stream.Write(IgnoreGeometry);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            Guid guidValue;
            stream.Read(out guidValue);
            TaskGuid = guidValue;

            string stringValue;
            stream.Read(out stringValue);
            QueryName = stringValue;

            bool boolValue;
            stream.Read(out boolValue);
            UseConversionFile = boolValue;

            stream.Read(out boolValue);
            IgnoreAttributes = boolValue;

            stream.Read(out boolValue);
            IgnoreGeometry = boolValue;
        }
    }
}
