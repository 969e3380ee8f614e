/*
 * Sends a command over a socket and blocks for its reply. The command is encoded into a
 * BinaryStream through its IStreaming side and sent with StreamHelper, then a complete stream is
 * read back and decoded into the command's Result object. Both the command and its Result must
 * implement IStreaming, or the casts throw InvalidCastException.
 */
namespace Cyvovo.Novapoint.Service.Client
{
    using System.Net.Sockets;

    using Cyvovo.Novapoint.Service.Commands;
    using Cyvovo.Novapoint.Service.Streaming;

    public class ClientCommandInvokerStrategy : ICommandInvokerStrategy
    {
        private Socket m_clientSocket;

        public ClientCommandInvokerStrategy(Socket clientSocket)
        {
            m_clientSocket = clientSocket;
        }

        /// <summary>
        /// Returns false as soon as sending fails, so no read is attempted; returns true only when
        /// the send and the full reply read both succeed.
        /// </summary>
        public bool Invoke(ICommand commandToInvoke)
        {
            if (SendCommand(commandToInvoke) == false)
            {
                return false;
            }

            return RecievedCommandResult(commandToInvoke);
        }

        private bool SendCommand(ICommand commandToInvoke)
        {
            BinaryStream encodedCommand = new BinaryStream();

            IStreaming streamingCommand = (IStreaming)commandToInvoke;
            streamingCommand.Encode(encodedCommand);

            return StreamHelper.SendStream(m_clientSocket, encodedCommand, true);
        }

        private bool RecievedCommandResult(ICommand commandToInvoke)
        {
            BinaryStream encodedResult = new BinaryStream();

            // IMPORTANT: We MUST wait for answer.
            if (StreamHelper.ReadCompleteStream(m_clientSocket, encodedResult) == false)
            {
                return false;
            }

            IStreaming streamingResult = (IStreaming)commandToInvoke.Result;
            streamingResult.Decode(encodedResult);
            return true;
        }
    }
}
