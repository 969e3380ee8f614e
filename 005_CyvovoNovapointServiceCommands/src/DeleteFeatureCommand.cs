/*
 * Identifies a data element by a 64-bit id together with an int update mode, and returns an error
 * code. Encode writes the base header, the id, the mode and the result. Decode reads back the same
 * values in the same order and then lets the result read its error code.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class DeleteFeatureCommand : NovapointCommandBase
    {
        private DeleteFeatureCommandResult m_result;

        public DeleteFeatureCommand()
        {
            this.m_result = new DeleteFeatureCommandResult();
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        // Result
        public override ICommandResult Result
        {
            get { return this.m_result; }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.DELETE_FEATURE_COMMAND; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(this.ObjectId);
            stream.Write(this.UpdateMode);

            this.m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            int iValue;
            long id;

            // The id is read as a long before the int mode, which matches Encode writing the Int64
            // ObjectId first and then the int UpdateMode.
            stream.Read(out id);
            this.ObjectId = id;

            stream.Read(out iValue);
            this.UpdateMode = iValue;

            this.m_result.Decode(stream);
        }

        #region data

        // The data element ID (long)
        public Int64 ObjectId { get; set; }

        public int UpdateMode { get; set; }

        #endregion
    }

    /////////////// COMMAND RESULT ///////////////
    public class DeleteFeatureCommandResult : ICommandResult
    {
        /// <summary>
        /// The error code is -100 until Decode reads a value or a handler sets one.
        /// </summary>
        public DeleteFeatureCommandResult()
        {
            ErrorCode = -100;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(this.ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            // The initializer is there only because C# requires a value; Read assigns the local
            // through its out parameter before it is used.
            int er = 0;
            stream.Read(out er);
            ErrorCode = er;
        }

        #region data

        public int ErrorCode { get; set; }

        #endregion
    }
}
