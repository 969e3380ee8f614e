/*
 * Requests a map image and streams, after the base header: task name, CRS id, bounding box, image
 * size, transparency flag and background colour as three bytes. Decode reads the colour only if
 * bytes remain after the transparency flag, so a shorter stream still decodes and keeps the
 * current colour. The result is not part of this stream.
 */
using System.Text;

namespace Cyvovo.Novapoint.Service.Commands.WMS
{
    public class GetMapCommand : NovapointCommandBase
    {
        private string m_taskName;
        private int m_crsId;
        private double m_minX;
        private double m_minY;
        private double m_maxX;
        private double m_maxY;
        private int m_imgWidth;
        private int m_imgHeight;
        private bool m_isTransparent;
        /// <summary>
        /// White is both the default and what a fresh command keeps when the decoded stream carries
        /// no colour bytes.
        /// </summary>
        private System.Drawing.Color m_bgColor = System.Drawing.Color.White;

        private GetMapCommandResult m_result = new GetMapCommandResult();

        public string TaskName
        {
            get
            {
                return m_taskName;
            }
            set
            {
                m_taskName = value;
            }
        }

        public int CrsId
        {
            get
            {
                return m_crsId;
            }
            set
            {
                m_crsId = value;
            }
        }

        public double MinX
        {
            get
            {
                return m_minX;
            }
            set
            {
                m_minX = value;
            }
        }

        public double MinY
        {
            get
            {
                return m_minY;
            }
            set
            {
                m_minY = value;
            }
        }

        public double MaxX
        {
            get
            {
                return m_maxX;
            }
            set
            {
                m_maxX = value;
            }
        }

        public double MaxY
        {
            get
            {
                return m_maxY;
            }
            set
            {
                m_maxY = value;
            }
        }

        public int ImgWidth
        {
            get
            {
                return m_imgWidth;
            }
            set
            {
                m_imgWidth = value;
            }
        }

        public int ImgHeight
        {
            get
            {
                return m_imgHeight;
            }
            set
            {
                m_imgHeight = value;
            }
        }

        public bool Transparent
        {
            get
            {
                return m_isTransparent;
            }
            set
            {
                m_isTransparent = value;
            }
        }

        public System.Drawing.Color BgColor
        {
            get
            {
                return m_bgColor;
            }
            set
            {
                m_bgColor = value;
            }
        }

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
                return CommandIds.WMS_GET_MAP;
            }
        }

        public override void Encode(Streaming.BinaryStream stream)
        {
            base.Encode(stream);
            // Decode reads this name with System.Text.Encoding.Default named explicitly, so writer
            // and reader must agree on the text encoding for non-ASCII names.
            stream.Write(m_taskName);
            stream.Write(m_crsId);
            stream.Write(m_minX);
            stream.Write(m_minY);
            stream.Write(m_maxX);
            stream.Write(m_maxY);
            stream.Write(m_imgWidth);
            stream.Write(m_imgHeight);
            stream.Write(m_isTransparent);
            // Only R, G and B are sent; alpha is not in the stream.
            stream.Write(m_bgColor.R);
            stream.Write(m_bgColor.G);
            stream.Write(m_bgColor.B);
        }

        public override void Decode(Streaming.BinaryStream stream)
        {
            base.Decode(stream);

            stream.Read(out m_taskName, System.Text.Encoding.Default);
            stream.Read(out m_crsId);
            stream.Read(out m_minX);
            stream.Read(out m_minY);
            stream.Read(out m_maxX);
            stream.Read(out m_maxY);
            stream.Read(out m_imgWidth);
            stream.Read(out m_imgHeight);
            stream.Read(out m_isTransparent);
            // The check compares the read position with the stream size; if the stream ends right
            // after the transparency flag, m_bgColor keeps its current value.
            if (stream.CurrentPosition < stream.TotalSize)
            {
                // only backward compatible
                byte r, g, b;
                stream.Read(out r);
                stream.Read(out g);
                stream.Read(out b);
                // FromArgb with three components gives alpha 255, so the decoded colour is always
                // opaque.
                m_bgColor = System.Drawing.Color.FromArgb(r, g, b);
            }
        }
    }
}
