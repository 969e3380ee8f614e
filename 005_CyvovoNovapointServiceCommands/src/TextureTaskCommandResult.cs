/*
 * Holds the reply to a texture task and writes it to or reads it from a BinaryStream in a fixed
 * order: the error code, the task GUID, the composed TaskType, then a count followed by key and
 * value strings for the texture URL map. Decode fills the existing TaskType and map in place and
 * creates the map only when pairs arrive. Encode writes a zero count when the map is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command result.
    /// </summary>
    public class TextureTaskCommandResult : ICommandResult
    {
        /// <summary>
        /// Clears the task type's children, GUID and name, and empties the URL map if one exists.
        /// ErrorCode and TaskGuid keep their values.
        /// </summary>
        public void Reset()
        {
            m_taskType.ChildTaskTypes.Clear();
            m_taskType.GUID = Guid.Empty;
            m_taskType.Name = String.Empty;
            if (null != m_textureUrls)
            {
                m_textureUrls.Clear();
            }
        }

        /// <summary>
        /// Error code as expected from inner code.
        /// </summary>
        public int ErrorCode
        {
            get { return m_errorCode; }
            set { m_errorCode = value; }
        }

        /// <summary>
        /// Texture file names &amp; url mpaping.
        /// </summary>
        public Dictionary<string, string>  TextureUrls
        {
            get { return m_textureUrls; }
            set { m_textureUrls = value; }
        }

        /// <summary>
        /// Nova task guid.
        /// </summary>
        public Guid TaskGuid
        {
            get { return m_taskGuid; }
            set { m_taskGuid = value;}
        }

        public TaskType ResultTaskType
        {
            get { return m_taskType; }
            set { m_taskType = value; }
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_errorCode);
            stream.Read(out m_taskGuid);
            // The task type is decoded into the existing object, so setting ResultTaskType to null
            // makes both Decode and Encode throw here.
            m_taskType.Decode(stream);

            int count =0;
            stream.Read(out count);
            // The map is cleared before reading so that pairs from an earlier decode do not
            // survive into this one.
            if (null != m_textureUrls)
            {
                m_textureUrls.Clear();
            }

            if (count > 0)
            {
                // The map stays null when the count is zero or less and no map existed, so
                // TextureUrls can still return null after Decode.
                if (null == m_textureUrls)
                {
                    m_textureUrls = new Dictionary<string, string>();
                }
                string key;
                string value;

                for (int i = 0; i < count; i++)
                {
                    stream.Read(out key);
                    stream.Read(out value);
                    // On a repeated key the first value is kept and later ones are dropped, so a
                    // count of 3 with keys a, b, a gives two entries.
                    if (!m_textureUrls.ContainsKey(key))
                    {
                        m_textureUrls.Add(key, value);
                    }                   
                }
            }
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_errorCode);
            stream.Write(m_taskGuid);
            m_taskType.Encode(stream);

            // A null map is encoded as count 0 with no pairs, and Decode reads that back without
            // creating a map.
            int count = null == m_textureUrls ? 0 : m_textureUrls.Count;
            stream.Write(count);
            if (count > 0)
            {
                foreach (KeyValuePair<string, string> pair in m_textureUrls)
                {
                    stream.Write(pair.Key);
                    stream.Write(pair.Value);
                }
            }
        }

        #region Private Members

        int m_errorCode;
        Guid m_taskGuid;
        TaskType m_taskType = new TaskType(TaskType.TaskType_Type.COMPOSED);
        Dictionary<string, string> m_textureUrls;

        #endregion
    }
}
