/*
 * Asks the service to run an action named by a string, and defines a result that carries an error
 * code. The command's Encode and Decode handle the base fields and the action type only, so
 * m_result is not part of this payload. The result's public methods write and read just the error
 * code, while its explicit IStreaming methods throw.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class RunActionCommand : NovapointCommandBase
    {
        #region Member data

        /// <summary>
        /// Empty string by default, so an unset action type is still written as a string.
        /// </summary>
        private string m_actionType = ""; 

        /// <summary>
        /// This command's streaming neither reads nor writes it, so its ErrorCode changes only by
        /// direct assignment.
        /// </summary>
        private RunActionCommandResult m_result = new RunActionCommandResult();

        #endregion

        #region Streaming

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            //write members to stream
            stream.Write(m_actionType);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            //read members from stream
            stream.Read(out m_actionType);
        }

        #endregion

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }


        #region Properties

        public override ICommandResult Result
        {
            get { return m_result; }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.RUN_ACTION; }
        }

        public string ActionType
        {
            get { return m_actionType; }
            set { m_actionType = value; }
        }

        #endregion
    }


    public class RunActionCommandResult : ICommandResult
    {
        #region Member data

        /// <summary>
        /// Starts at -1, and no constructor changes it.
        /// </summary>
        private int m_ErrorCode = -1;

        #endregion

        #region Streaming Methods

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_ErrorCode);
        }

        #endregion

        #region properties

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        /// <summary>
        /// Shares m_ErrorCode with the public property, so code using the ICommandResult view and
        /// code using the class see the same value.
        /// </summary>
        int ICommandResult.ErrorCode
        {
            get => m_ErrorCode;
            set => m_ErrorCode = value;
        }

        /// <summary>
        /// An IStreaming or ICommandResult reference reaches these methods, and they throw. The
        /// concrete type's public Encode and Decode write and read the error code.
        /// </summary>
        void IStreaming.Encode(BinaryStream stream)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        void IStreaming.Decode(BinaryStream stream)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }

}
