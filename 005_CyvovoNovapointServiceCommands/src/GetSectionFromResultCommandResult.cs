/*
 * Holds the cross sections returned for a section request plus an error code, streamed as a count,
 * each section, then the error code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetSectionFromResultCommandResult : ICommandResult
    {
        private List<Section> m_sections = new List<Section>();
        /// <summary>
        /// Starts at -1 and keeps that value until a caller sets it or Decode reads a code from the
        /// stream.
        /// </summary>
        private int m_ErrorCode = -1;

        public List<Section> Sections
        {
            get { return m_sections; }
            set { m_sections = value; }
        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(this.Sections.Count);
            foreach(Section sec in this.Sections)
            {
                sec.Encode(stream);
            }
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            int count;
            stream.Read(out count);
            // Decode builds a fresh list instead of clearing, so a list obtained earlier from
            // Sections keeps its old contents.
            m_sections = new List<Section>();
            for (int i = 0; i < count; ++i)
            {
                Section sec = new Section();
                // Each section is added before its fields are read, so if a decode throws, the
                // partly read section is already in the list.
                m_sections.Add(sec);
                sec.Decode(stream);                
            }
            stream.Read(out m_ErrorCode);
        }
    }
}
