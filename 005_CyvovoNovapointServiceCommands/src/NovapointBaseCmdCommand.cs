/*
 * Sends a named command with a single parameter string: Encode writes the base header followed by
 * CmdName and CmdParams, and Decode reads the two strings back in that order. This Encode does not
 * append m_Result to the stream, so the result's error code and message travel only through the
 * result's own Encode and Decode.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    //--------------------------------------------------------------------------------
    public class NovapointBaseCmdCommand : NovapointCommandBase
    {
        //--------------------------------------------------------------------------------
        #region fields
        //--------------------------------------------------------------------------------
        private NovapointBaseCmdCommandResult m_Result = new NovapointBaseCmdCommandResult();
        /// <summary>
        /// Both strings start empty rather than null, so a freshly built command encodes two empty
        /// strings.
        /// </summary>
        private string m_CmdName = "";
        private string m_Params = "";
        //--------------------------------------------------------------------------------
        #endregion
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        #region properties
        //--------------------------------------------------------------------------------
        public override ICommandResult Result
        {
            // Always returns the same result instance, which is created together with the command.
            get { return m_Result; }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.NOVAPOINTBASE_CMD; }
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public string CmdName
        {
            get { return m_CmdName; }
            set { m_CmdName = value; }
        }

        public string CmdParams
        {
            get { return m_Params; }
            set { m_Params = value; }
        }
        //--------------------------------------------------------------------------------
        #endregion
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        #region Public interface
        //--------------------------------------------------------------------------------
        public override void Encode(BinaryStream stream)
        {
            // The base writes the NOVAPOINTBASE_CMD id and the major and minor version numbers
            // ahead of the two strings.
            base.Encode(stream);
            stream.Write(m_CmdName);
            stream.Write(m_Params);
        }

        //--------------------------------------------------------------------------------
        public override void Decode(BinaryStream stream)
        {
            // The base Decode reads nothing, so the id and version must already have been read
            // from the stream before this runs.
            base.Decode(stream);
            // Reads directly into the fields, replacing whatever name and parameters were set
            // before.
            stream.Read(out m_CmdName);
            stream.Read(out m_Params);
        }
        //--------------------------------------------------------------------------------
        #endregion
        //--------------------------------------------------------------------------------
    }
}
