/*
 * Sends a task GUID, a list of full file names and an attachment list name, with a result that
 * follows them in the stream. Encode writes the GUID as text, the count, each file name, the list
 * name and then the result. Decode reads them in the same order and clears and refills the
 * file-name list in place.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class SetTaskAttachmentsCommand : NovapointCommandBase
    {
        private Guid m_taskGuid = Guid.Empty;
        private List<string> m_fullFileNames;

        private string m_attachmentListName = "";

        /// <summary>
        /// Readonly, so Result and Decode always work on the same result object.
        /// </summary>
        private readonly SetTaskAttachmentsCommandResult m_result = new SetTaskAttachmentsCommandResult();


        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result
        {
            get { return m_result; }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.SET_TASK_ATTACHMENTS; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(m_taskGuid.ToString());

            // The count goes first, so an empty list writes only 0 before the list name.
            stream.Write(FullFileNames.Count);
            foreach (string fullFile in FullFileNames)
            {
                stream.Write(fullFile);
            }

            stream.Write(AttachmentListName);

            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            
            string guid;
            stream.Read(out guid);
            // Text that is not a valid GUID throws a FormatException before the file names are
            // read.
            m_taskGuid = new Guid(guid);

            int count;
            stream.Read(out count);
            FullFileNames.Clear();
            for (int i = 0; i < count; i++)
            {
                string fileName;
                stream.Read(out fileName);
                FullFileNames.Add(fileName);
            }

            // The list name is read after all the file names, matching its position in Encode.
            stream.Read(out m_attachmentListName);

            m_result.Decode(stream);
        }

        public Guid TaskGuid
        {
            get { return m_taskGuid; }
            set { m_taskGuid = value; }
        }

        public List<string> FullFileNames
        {
            // The ??= pattern creates the list on first access, so Encode and Decode never see a
            // null list.
            get { return m_fullFileNames ?? (m_fullFileNames = new List<string>()); }
            set { m_fullFileNames = value; }
        }

        public string AttachmentListName
        {
            get { return m_attachmentListName; }
            set { m_attachmentListName = value; }
        }
    }
}
