using System;
using System.Net.Sockets;


namespace Cyvovo.Novapoint.Service.Streaming
{
    // Provides static methods used to stream data via a socket
    // Also provides static methods to read and write data to a stream
    public class StreamHelper
    {
        // Sends a stream of bytes via a socket
        public static bool SendStream(System.Net.Sockets.Socket socket, BinaryStream stream, bool writeEndOfStream)
        {
            try
            {
                // Framing: a 4-byte length, the payload, and optionally a 4-byte zero marking the
                // end. The length comes from TotalSize because Data can have spare capacity.
                int totalLen = stream.TotalSize;
                // -1 means no timeout, so a stalled peer blocks this call indefinitely.
                socket.SendTimeout = -1;
                // The prefix is sent with one Send call, and a short count counts as failure.
                if (sizeof(int) != socket.Send(System.BitConverter.GetBytes(totalLen)))
                {
                    return false;
                }

                int dataLen = 0;
                byte[] data = stream.Data;
                // Send may transfer fewer bytes than asked, so the loop continues from the offset
                // reached.
                while (dataLen < totalLen)
                {
                    socket.SendTimeout = -1;
                    int n = socket.Send(data, dataLen, (totalLen - dataLen), SocketFlags.None);
                    if (n <= 0)
                    {
                        return false;
                    }
                    dataLen += n;
                }

                if (writeEndOfStream)
                {
                    socket.SendTimeout = -1;
                    // A zero-length frame is the terminator that makes ReadStream return 0.
                    if (sizeof(int) != socket.Send(System.BitConverter.GetBytes(0)))
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception)
            {
                // Disconnected
                return false;
            }
        }

        // Reads a stream of bytes from a socket
        // The function handles concatenation of streams sent from the remote
        // Returns -1 on failure, 0 when the termination stream (size = 0) is reached, +1 for more data
        public static int ReadStream(System.Net.Sockets.Socket socket, BinaryStream stream)
        {
            try
            {
                byte[] totalLenBytes = new byte[sizeof(int)];
                socket.ReceiveTimeout = -1;
                int n = 0;
                // Receive can return fewer bytes than requested, so the loop continues until all 4
                // prefix bytes arrive. A result of 0 means the peer closed.
                while (n < sizeof(int))
                {
                    int r = socket.Receive(totalLenBytes, n, sizeof(int) - n, SocketFlags.None);
                    if (r <= 0)
                    {
                        return -1;
                    }
                    n += r;
                }

                int totalLen = System.BitConverter.ToInt32(totalLenBytes, 0);
                if (totalLen == 0)
                {
                    return 0;
                }

                int currOffset = stream.CurrentPosition;
                // Rejects lengths that would overflow the buffer size. For example, at offset 100,
                // totalLen may be at most int.MaxValue - 100.
                if (totalLen < 0 || totalLen > int.MaxValue - currOffset)
                {
                    return -1;
                }
                // The buffer spans from the start of the stream and the payload is received at
                // currOffset. Bytes before currOffset stay zero and are not copied.
                byte[] buffer = new byte[stream.CurrentPosition + totalLen];
                totalLen += currOffset;
                while (currOffset < totalLen)
                {
                    socket.ReceiveTimeout = -1;
                    n = socket.Receive(buffer, currOffset, (totalLen - currOffset), SocketFlags.None);
                    if (n <= 0)
                    {
                        return -1;
                    }
                    currOffset += n;
                }

                // CurrentPosition still equals the offset used above, so only the received payload
                // is appended.
                stream.Write(buffer, stream.CurrentPosition, buffer.Length - stream.CurrentPosition);

                return 1;
            }
            catch (Exception)
            {
                // Disconnected
                return -1;
            }
        }


        /// <summary>
        /// Collects frames until the zero terminator, then rewinds to the starting position so the
        /// caller reads from the first received byte. Returns false on any error; the stream may
        /// then hold partial data.
        /// </summary>
        public static bool ReadCompleteStream(Socket socket, BinaryStream stream)
        {
            int initPos = stream.CurrentPosition;
            // Possibility of a collecting a total stream from many blocks
            while (true)
            {
                // Start reading the stream, any error scraps this read.
                int n = StreamHelper.ReadStream(socket, stream);
                if (n < 0)
                {
                    return false;
                }

                if (n == 0)
                {
                    break;
                }

                // Prepare for more data - and keep offset
                stream.Seek(0, System.IO.SeekOrigin.End);
            }

            stream.Seek(initPos, System.IO.SeekOrigin.Begin);
            return true;
        }
    }
}
