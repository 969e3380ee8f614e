/*
 * Serialises primitive values, strings, GUIDs and string key/value lists into an in-memory buffer,
 * and reads them back in the same order. Numbers and bools go through BitConverter in the host's
 * byte order. Strings and lists get a 32-bit length or count prefix. Writes and reads share one
 * position, so after writing, a Seek back is needed before the same data can be read. A writer and
 * a reader must agree on the exact sequence of calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Cyvovo.Novapoint.Service.Streaming
{
    public class BinaryStream
    {
        // The buffer where the data is written to
        private readonly MemoryStream m_buffer = new MemoryStream();

        public BinaryStream()
        {
        }

        /// <summary>
        /// The getter returns MemoryStream.GetBuffer, the whole backing array, which can be longer
        /// than TotalSize; only the first TotalSize bytes are data. The setter writes the given
        /// bytes at the current position, overwriting or extending, rather than replacing the
        /// contents.
        /// </summary>
        public byte[] Data
        {
            get 
            { 
                return m_buffer.GetBuffer();
            }
            set
            {
                m_buffer.Write(value, 0, value.Length);
            }
        }

        /// <summary>
        /// Setting a smaller length truncates the data, and a larger one pads it with zero bytes.
        /// </summary>
        public int TotalSize
        {
            get { return (int)m_buffer.Length; }
            set { m_buffer.SetLength(value); }
        }

        public int CurrentPosition
        {
            get { return (int)m_buffer.Position; }
        }

        /// <summary>
        /// Writes at the current position, overwriting any bytes there and extending the length if
        /// needed, then advances the position.
        /// </summary>
        public BinaryStream Write(byte[] data, int offset, int len)
        {
            m_buffer.Write(data, offset, len);
            return this;
        }

        public BinaryStream Read(byte[] data, int offset, int len)
        {
            m_buffer.Read(data, offset, len);
            return this;
        }

        /// <summary>
        /// Passes through to the buffer and returns the new position.
        /// </summary>
        public long Seek(int offset, SeekOrigin where)
        {
            return m_buffer.Seek(offset, where);
        }

        /// <summary>
        /// BitConverter writes a bool as one byte, 1 for true and 0 for false.
        /// </summary>
        public BinaryStream Write(bool val)
        {
            byte[] bytes = BitConverter.GetBytes(val);
            return Write(bytes, 0, bytes.Length);
        }

        public BinaryStream Write(char val)
        {
            byte[] bytes = BitConverter.GetBytes(val);
            return Write(bytes, 0, bytes.Length);
        }

        public BinaryStream Write(byte val)
        {
            m_buffer.WriteByte(val);
            return this;
        }

        public BinaryStream Write(short val)
        {
            byte[] bytes = BitConverter.GetBytes(val);
            return Write(bytes, 0, bytes.Length);
        }

        public BinaryStream Write(ushort val)
        {
            byte[] bytes = BitConverter.GetBytes(val);
            return Write(bytes, 0, bytes.Length);
        }

        public BinaryStream Write(int val)
        {
            byte[] bytes = BitConverter.GetBytes(val);
            return Write(bytes, 0, bytes.Length);
        }

        public BinaryStream Write(uint val)
        {
            byte[] bytes = BitConverter.GetBytes(val);
            return Write(bytes, 0, bytes.Length);
        }

        public BinaryStream Write(long val)
        {
            byte[] bytes = BitConverter.GetBytes(val);
            return Write(bytes, 0, bytes.Length);
        }

        public BinaryStream Write(ulong val)
        {
            byte[] bytes = BitConverter.GetBytes(val);
            return Write(bytes, 0, bytes.Length);
        }

        public BinaryStream Write(float val)
        {
            byte[] bytes = BitConverter.GetBytes(val);
            return Write(bytes, 0, bytes.Length);
        }

        public BinaryStream Write(double val)
        {
            byte[] bytes = BitConverter.GetBytes(val);
            return Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Null and empty both write a length of 0 with no bytes, so both read back as an empty
        /// string. Otherwise the prefix counts UTF-16 bytes, not characters, so "ab" writes 4 and
        /// then 4 bytes.
        /// </summary>
        public BinaryStream Write(String val)
        {
            if (String.IsNullOrEmpty(val))
            {
                return Write(0);
            }
            byte[] bytes = Encoding.Unicode.GetBytes(val);
            Write(bytes.Length);
            return Write(bytes, 0, bytes.Length);
        }

        public BinaryStream Write(String val, Encoding encoding)
        {
            if (String.IsNullOrEmpty(val))
            {
                return Write(0);
            }
            byte[] bytes = encoding.GetBytes(val);
            Write(bytes.Length);
            return Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// A null list is written as count 0, the same as an empty list.
        /// </summary>
        public BinaryStream Write(List<KeyValuePair<String, String>> nameValueList, Encoding encoding)
        {
            if (nameValueList == null)
            {
                Write(0);
            }
            else
            {
                Write(nameValueList.Count);
                foreach (KeyValuePair<String, String> pair in nameValueList)
                {
                    Write(pair.Key, encoding);
                    Write(pair.Value, encoding);
                }
            }

            return this;
        }
        
        public BinaryStream Write(List<KeyValuePair<String, String>> nameValueList)
        {
            return Write(nameValueList, Encoding.Unicode);
        }

        /// <summary>
        /// Written as 8 bytes whatever the process's pointer width.
        /// </summary>
        public BinaryStream Write(IntPtr ptr)
        {
            return Write(ptr.ToInt64());
        }

        /// <summary>
        /// ToByteArray gives 16 bytes, which Read(out Guid) passes back to the Guid(byte[])
        /// constructor.
        /// </summary>
        public BinaryStream Write(Guid guid)
        {
            byte[] bytes = guid.ToByteArray();
            return Write(bytes, 0, 16);
        }

        public BinaryStream Read(out bool val)
        {
            // BitConverter.ToBoolean treats any nonzero byte as true.
            byte[] bytes = new byte[1];
            this.Read(bytes, 0, 1);
            val = BitConverter.ToBoolean(bytes, 0);
            return this;
        }

        public BinaryStream Read(out char val)
        {
            byte[] bytes = new byte[2];
            this.Read(bytes, 0, 2);
            val = BitConverter.ToChar(bytes, 0);
            return this;
        }

        public BinaryStream Read(out byte val)
        {
            byte[] bytes = new byte[1];
            this.Read(bytes, 0, 1);
            val = bytes[0];
            return this;
        }

        public BinaryStream Read(out short val)
        {
            byte[] bytes = new byte[2];
            this.Read(bytes, 0, 2);
            val = BitConverter.ToInt16(bytes, 0);
            return this;
        }

        public BinaryStream Read(out ushort val)
        {
            byte[] bytes = new byte[2];
            this.Read(bytes, 0, 2);
            val = BitConverter.ToUInt16(bytes, 0);
            return this;
        }

        public BinaryStream Read(out int val)
        {
            byte[] bytes = new byte[4];
            this.Read(bytes, 0, 4);
            val = BitConverter.ToInt32(bytes, 0);
            return this;
        }

        public BinaryStream Read(out uint val)
        {
            byte[] bytes = new byte[4];
            this.Read(bytes, 0, 4);
            val = BitConverter.ToUInt32(bytes, 0);
            return this;
        }

        public BinaryStream Read(out long val)
        {
            byte[] bytes = new byte[8];
            this.Read(bytes, 0, 8);
            val = BitConverter.ToInt64(bytes, 0);
            return this;
        }

        public BinaryStream Read(out ulong val)
        {
            byte[] bytes = new byte[8];
            this.Read(bytes, 0, 8);
            val = BitConverter.ToUInt64(bytes, 0);
            return this;
        }

        public BinaryStream Read(out float val)
        {
            byte[] bytes = new byte[4];
            this.Read(bytes, 0, 4);
            val = BitConverter.ToSingle(bytes, 0);
            return this;
        }

        public BinaryStream Read(out double val)
        {
            byte[] bytes = new byte[8];
            this.Read(bytes, 0, 8);
            val = BitConverter.ToDouble(bytes, 0);
            return this;
        }

        public BinaryStream Read(out string val, Encoding encoding)
        {
            int len;
            Read(out len);
            // A zero length yields String.Empty, so a null written earlier is not restored as
            // null.
            if (len == 0)
            {
                val = String.Empty;
            }
            else
            {
                // The prefix is checked against the bytes left before allocating, so a negative or
                // oversized length throws EndOfStreamException. For example, with 10 bytes left a
                // prefix of 12 throws.
                if (len < 0 || len > TotalSize - CurrentPosition)
                {
                    throw new EndOfStreamException();
                }
                byte[] bytes = new byte[len];
                Read(bytes, 0, len);
                val = encoding.GetString(bytes);
            }
            return this;
        }

        public BinaryStream Read(out string val)
        {
            return Read(out val, Encoding.Unicode);
        }

        /// <summary>
        /// The list is passed by ref so that it can be created when null. A count of 0 clears an
        /// existing list and leaves a null one null. Otherwise a null list is created with the
        /// count as its capacity, or an existing one is cleared, and then the pairs are added.
        /// </summary>
        public BinaryStream Read(ref List<KeyValuePair<String, String>> nameValueList, Encoding encoding)
        {
            int count;
            this.Read(out count);
            if (count == 0)
            {
                if (nameValueList != null)
                {
                    nameValueList.Clear();
                }
            }
            else
            {
                if (nameValueList == null)
                {
                    nameValueList = new List<KeyValuePair<String, String>>(count);
                }
                else
                {
                    nameValueList.Clear();
                }

                for (int i = 0; i < count; ++i)
                {
                    String key, value;
                    this.Read(out key, encoding);
                    this.Read(out value, encoding);
                    nameValueList.Add(new KeyValuePair<string, string>(key, value));
                }
            }
            return this;
        }
        
        public BinaryStream Read(ref List<KeyValuePair<String, String>> nameValueList)
        {
            return Read(ref nameValueList, Encoding.Unicode);
        }

        /// <summary>
        /// Reads the 8-byte value written by Write(IntPtr); in a 32-bit process, a value outside
        /// the 32-bit range makes the IntPtr constructor throw.
        /// </summary>
        public BinaryStream Read(out IntPtr ptr)
        {
            long val;
            Read(out val);
            ptr = new IntPtr(val);
            return this;
        }

        public BinaryStream Read(out Guid guid)
        {
            byte[] bytes = new byte[16];
            Read(bytes, 0, 16);
            guid = new Guid(bytes);
            return this;
        }
    }
}
