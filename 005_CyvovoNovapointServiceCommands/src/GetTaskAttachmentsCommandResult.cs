/*
 * Holds the reply to an attachment request: the full file names, written as a count followed by
 * each name, and then the error code.
 */
using System;
using System.Collections.Generic;

using Cyvovo.Novapoint.Service.Streaming;
using Cyvovo.Novapoint.Service.Helper;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetTaskAttachmentsCommandResult : ICommandResult, IStreaming
    {
        private List<string> m_fullFileNames;
        private int m_ErrorCode = -1;

        /// <summary>
        /// The -1 initializer is replaced, so a new result reports error code 0.
        /// </summary>
        public GetTaskAttachmentsCommandResult()
        {
            m_ErrorCode = 0;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(FullFileNames.Count);
            foreach (var fileName in FullFileNames)
            {
                stream.Write(fileName); 
            }
            stream.Write(m_ErrorCode);
        }

        /// <summary>
        /// The error code follows the names here, so Decode must read all the names before it.
        /// </summary>
        public void Decode(BinaryStream stream)
        {
            int fileCount;
            stream.Read(out fileCount);
            FullFileNames.Clear();
            for (var i = 0; i < fileCount; i++)
            {
                string fileName;
                stream.Read(out fileName);
                FullFileNames.Add(fileName);

            }
            stream.Read(out m_ErrorCode);
        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        public List<string> FullFileNames
        {
            // The list is created on first access, so the getter never returns null, even after
            // the setter stored null.
            get { return m_fullFileNames ?? (m_fullFileNames = new List<string>()); }
            set { m_fullFileNames = value; }
        }
    }
}
