using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command class - Create a task with attachments.
    /// </summary>
    public class TextureTaskCommand : NovapointCommandBase
    {
        /// <summary>
        /// Created with the command and never reassigned.
        /// </summary>
        private TextureTaskCommandResult m_result = new TextureTaskCommandResult();

        /// <summary>
        /// mask for mode flag
        /// </summary>
        public const uint MODE_MASK =  0xFFFF;

        /// <summary>
        /// Create a task
        /// </summary>
        public const uint MODE_CREATE = 0;

        /// <summary>
        /// Delete all the attachments on a task.
        /// </summary>
        public const uint MODE_DELETE = 1;

        /// <summary>
        ///  Update a task.
        /// </summary>
        public const uint MODE_UPDATE = 2;


        /// <summary>
        /// Get information of the task.
        /// </summary>
        public const uint MODE_GET_TASK_INFOR = 3;

        /// <summary>
        /// Find if certain texture exist.
        /// </summary>
        public const uint MODE_FIND_TASK = 4;

        /// <summary>
        /// The default is MODE_CREATE. The value is written and read as a whole uint with no
        /// masking here.
        /// </summary>
        protected uint m_mode = MODE_CREATE;

        
        /// <summary>
        /// Unique command id.
        /// </summary>
        public override CommandIds CommandId
        {
            get { return CommandIds.TEXTURE_TASK; }
        }

        /// <summary>
        /// Command result.
        /// </summary>
        public override ICommandResult Result
        {
            get { return m_result; }
        }

        /// <summary>
        /// Invoke command via given invoker.
        /// </summary>
        /// <param name="invokerStrategy">Invoker to use.</param>
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        /// <summary>
        /// Encode command in binary format.
        /// </summary>
        /// <param name="stream">Stream to write encdoded data to.</param>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // Order is mode, GUID, name, count and files, and Decode must match it.
            stream.Write(m_mode);
            stream.Write(m_taskGuid);
            stream.Write(m_taskName);

            // The count is written first so the reader knows how many strings follow. With zero
            // files, only the count is written.
            int count = m_textureFiles.Count;
            stream.Write(count);
            for (int i = 0; i < count; i++)
            {
                stream.Write(m_textureFiles[i]);
            }
        }

        /// <summary>
        /// Decode command from binary stream.
        /// </summary>
        /// <param name="stream">Stream to read from.</param>
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            stream.Read(out m_mode);
            stream.Read(out m_taskGuid);
            stream.Read(out m_taskName);

            string textFile;
            int count;
            stream.Read(out count);
            // The list is cleared before refilling, so decoding twice leaves no old entries.
            m_textureFiles.Clear();
            for (int i = 0; i < count; i++)
            {
                stream.Read(out textFile);
                m_textureFiles.Add(textFile);
            }

        }

        public uint Mode
        {
            get { return m_mode; }
            set { m_mode = value; }
        }

        /// <summary>
        /// Nova task guid.
        /// </summary>
        public Guid TaskGuid
        {
            get { return m_taskGuid; }
            set { m_taskGuid = value; }
        }

        /// <summary>
        /// The task name.
        /// </summary>
        public string TaskName
        {
            get { return m_taskName; }
            set { m_taskName = value; }
        }


        /// <summary>
        /// Texture files names.
        /// </summary>
        public List<string> TextureFiles
        {
            // The getter only gives the live list, so callers change it in place.
            get { return m_textureFiles; }
        }

        /// <summary>
        /// Nova task guid.
        /// </summary>
        protected Guid m_taskGuid = Guid.Empty;

        /// <summary>
        /// Nova task name.
        /// </summary>
        protected string m_taskName = string.Empty;

        /// <summary>
        /// Texture files name.
        /// </summary>
        protected List<string> m_textureFiles = new List<string>();
    }
}
