/*
 * Asks the service to load a binder file and returns an error code. Encode and Decode carry only
 * the header and the file name. The result is not part of this stream and writes its error code
 * through its own Encode and Decode.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    using Cyvovo.Novapoint.Service.Streaming;

    public class LoadNpBinderCommand : NovapointCommandBase
    {
        private LoadNpBinderCommandResult m_result = new LoadNpBinderCommandResult();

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
                return CommandIds.LOAD_NPBINDER;
            }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(BinderFile);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string localstr;
            stream.Read(out localstr);
            BinderFile = localstr;
        }

        /// <summary>
        /// Stays null unless set, because no constructor or initializer gives it a value.
        /// </summary>
        public string BinderFile { get; set; }
    }

    public class LoadNpBinderCommandResult : ICommandResult
    {
        /// <summary>
        /// Defaults to 0, since nothing else sets it at construction.
        /// </summary>
        public int ErrorCode { get; set; }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            int localint;
            stream.Read(out localint);
            ErrorCode = localint;
        }
    }
}
