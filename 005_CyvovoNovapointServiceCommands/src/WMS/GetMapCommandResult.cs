/*
 * Holds an error code and, on success, a bitmap. These are streamed as the error code followed by
 * PNG bytes that fill the rest of the stream. Encode disposes the bitmap after writing it, and
 * CreateImage disposes any earlier bitmap before making a new one.
 */
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands.WMS
{
    public class GetMapCommandResult : ICommandResult
    {
        protected int m_errorCode;
        public Bitmap Image;

        public int ErrorCode
        {
            get
            {
                return m_errorCode;
            }
            set
            {
                m_errorCode = value;
            }
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            // The image is written only when ErrorCode is 0, and Image must then be non-null.
            if (ErrorCode == 0)
            {
                using (MemoryStream mstream = new MemoryStream())
                {
                    Image.Save(mstream, ImageFormat.Png);
                    // GetBuffer returns the whole internal buffer, which can be longer than the
                    // data, so only mstream.Length bytes are written.
                    byte[] arr = mstream.GetBuffer();
                    stream.Write(arr, 0, System.Convert.ToInt32(mstream.Length));
                    // After encoding, the bitmap is disposed and Image is cleared, so a second
                    // Encode with ErrorCode 0 needs a new image first.
                    Image.Dispose();
                    Image = null;
                }
            }
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_errorCode);
            if (m_errorCode == 0)
            {
                // There is no length prefix: the image is every byte left in the stream, so it
                // must come last. For example, TotalSize 1000 with position 4 after the error code
                // gives a 996-byte buffer.
                byte[] buffer = new byte[stream.TotalSize - stream.CurrentPosition];
                stream.Read(buffer, 0, buffer.Length);
                // A Bitmap built from a stream needs that stream to stay open for the bitmap's
                // lifetime, so it is not disposed here.
                MemoryStream mstream = new MemoryStream(buffer);
                Image = new Bitmap(mstream);
            }
        }

        /// <summary>
        /// Disposes any current image, then replaces it with a blank w by h bitmap and returns the
        /// new one.
        /// </summary>
        public Bitmap CreateImage(int w, int h)
        {
            if (Image != null)
            {
                Image.Dispose();
            }
            Image = new Bitmap(w, h);
            return Image;
        }
    }
}
