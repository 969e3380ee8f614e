/*
 * Carries a request to check a module, given as a name plus a major and minor version, and its
 * single error-code reply. Encode writes the base fields, the name, both versions and then the
 * embedded result, and Decode reads them back in the same order. Invoke passes the command to a
 * strategy, and Result exposes the same result object that travels at the end of the stream.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{

    ///<summary> Check Module Status Command</summary>
    public class CheckModuleStatusCommand : NovapointCommandBase
    {
        /// <summary>
        /// This one result instance is returned by Result and written or read as the last part of
        /// the command stream.
        /// </summary>
        CheckModuleStatusCommandResult m_result = new CheckModuleStatusCommandResult();

        ///<summary>CheckModuleStatusCommand constructor.</summary>
        public CheckModuleStatusCommand()
            : base()
        {
            // The empty name and the zero versions are what gets sent if the caller sets nothing
            // else.
            ModuleName = "";
            MajorVersion = 0;
            MinorVersion = 0;
        }

        ///<summary>Command invoke.</summary>
        ///<param name="invokerStrategy">Command invoke strategy</param>
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            // The strategy chooses its handler from this concrete type and is expected to set
            // ErrorCode on m_result.
            invokerStrategy.Invoke(this);
        }

        ///<summary>Check Module Status Command Result.</summary>
        public override ICommandResult Result
        {
            get { return m_result; }
        }

        ///<summary>Command Id.</summary>
        public override CommandIds CommandId
        {
            get { return CommandIds.CHECK_MODULE_STATUS; }
        }

        ///<summary>CheckModuleStatusCommand Module Name.</summary>
        public string ModuleName { get; set; }
        ///<summary>CheckModuleStatusCommand Major Version.</summary>
        public int MajorVersion { get; set; }
        ///<summary>CheckModuleStatusCommand Minor Version.</summary>
        public int MinorVersion { get; set; }

        ///<summary>Encode the CheckModuleStatusCommand to stream</summary>
        public override void Encode(BinaryStream stream)
        {
            // The order is name, major version, minor version, result; Decode must read the fields
            // in exactly this order.
            base.Encode(stream);

            stream.Write(ModuleName);
            stream.Write(MajorVersion);
            stream.Write(MinorVersion);
            m_result.Encode(stream);
        }

        ///<summary>Decode the CheckModuleStatusCommand from stream</summary>
        public override void Decode(BinaryStream stream)
        {
            // Each read matches one write in Encode, and the result is read last.
            base.Decode(stream);

            string valueString;
            stream.Read(out valueString);
            ModuleName = valueString;
            int valueInt;
            stream.Read(out valueInt);
            MajorVersion = valueInt;
            stream.Read(out valueInt);
            MinorVersion = valueInt;
            m_result.Decode(stream);
        }
    }

    ///<summary>CheckModuleStatusCommandResult</summary>
    public class CheckModuleStatusCommandResult : ICommandResult
    {
        /// <summary>
        /// The field starts at -1, but the constructor sets it to 0 at once, so a new result
        /// reports 0.
        /// </summary>
        private int m_ErrorCode = -1;

        ///<summary>Constructor</summary>
        public CheckModuleStatusCommandResult()
        {
            m_ErrorCode = 0;
        }

        ///<summary> error code</summary>
        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        /// <summary>
        /// Encode the CheckModuleStatusCommandResult to stream
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            stream.Write(m_ErrorCode);
        }

        /// <summary>
        /// Decode the CheckModuleStatusCommandResult from stream
        /// </summary>
        public void Decode(BinaryStream stream)
        {
            // Reads straight into the backing field, so ErrorCode shows the decoded value without
            // going through the setter.
            stream.Read(out m_ErrorCode);
        }
    }
}
