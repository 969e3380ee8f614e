/*
 * Renames a feature identified by a 64-bit object id and returns an error code. The command passes
 * itself to the invoker strategy. Encode writes the header, the id, the new name and the result,
 * and Decode reads them back in that order into the same result object.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    using Cyvovo.Novapoint.Service.Streaming;

    public class SetFeatureNameCommand : NovapointCommandBase
    {
        private SetFeatureNameCommandResult m_result = new SetFeatureNameCommandResult();

        #region Constructors and destructor
        /// <summary>
        /// The constructor sets a zero id and an empty name, so a new command has no null string to
        /// write.
        /// </summary>
        public SetFeatureNameCommand()
        {
            ObjectId = 0;
            NewName = string.Empty;
        }
        #endregion //Constructors and destructor

        #region PublicMethods


        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }

        public override CommandIds CommandId
        {
            get
            {
                return CommandIds.SET_FEATURE_NAME;
            }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(ObjectId);
            stream.Write(NewName);

            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string localstr;

            // The id is read as a long to match the 64-bit ObjectId that Encode writes. A narrower
            // read would shift every field after it.
            long Id;
            stream.Read(out Id);
            ObjectId = Id;

            stream.Read(out localstr);
            NewName = localstr;

            m_result.Decode(stream);
        }

        #endregion //PublicMethods

        #region Properties
        public long ObjectId { get; set; }
        public string NewName { get; set; }

        #endregion //Properties
    }

    public class SetFeatureNameCommandResult : ICommandResult
    {
        #region Constructors and destructor
        public SetFeatureNameCommandResult()
        {
            // A new result reports -100 until a code is set or decoded.
            ErrorCode = -100;
        }

        #endregion //Constructors and destructor

        #region PublicMethods
        public void Encode(BinaryStream stream)
        {
            // The result holds only the error code, so an encoded result is a single int.
            stream.Write(ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            int localint;
            stream.Read(out localint);
            ErrorCode = localint;
        }
        #endregion //PublicMethods

        #region Properties
        public int ErrorCode { get; set; }
        #endregion //Properties
    }
}
