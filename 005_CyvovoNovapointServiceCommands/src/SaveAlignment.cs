/*
 * Sends an alignment to be saved: a task GUID, a list of horizontal elements, a list of vertical
 * PI elements and an integer alignment type. The result carries only an error code. Each list goes
 * out as an int count followed by each element's own encoding. Decode rebuilds each list by
 * creating empty elements and letting each one read itself. Nothing in the stream marks where one
 * field ends, so the field order in Encode and Decode must match exactly, and the result's data
 * comes after all of the command's fields.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class SaveAlignmentCommand : NovapointCommandBase
    {
        /// <summary>
        /// Both lists stay null until first read through their properties, which create them on
        /// demand.
        /// </summary>
        private List<HorizontalAlignmentElement> m_horizontalElements;
        private List<VerticalAlignmentPIElement> m_verticalElements;

        private Guid m_alignmentTaskGUID = Guid.Empty;


        /// <summary>
        /// Default alignment type, set again to the same value in the constructor.
        /// </summary>
        private int m_iAlignmentType = 99;

        private SaveAlignmentCommandResult m_result = new SaveAlignmentCommandResult();

        public SaveAlignmentCommand()
        {
            m_horizontalElements = null;
            m_verticalElements = null;
            m_iAlignmentType = 99;
        }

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
            get { return CommandIds.SAVE_ALIGNMENT; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(AlignmentTaskGUID.ToString());

            // The count goes first so that Decode knows how many elements to read. An empty list
            // writes only the 0.
            stream.Write(HorizontalElements.Count);
            for (int i = 0; i < HorizontalElements.Count; i++)
            {
                HorizontalElements[i].Encode(stream);
            }

            stream.Write(VerticalElements.Count);
            for (int i = 0; i < VerticalElements.Count; i++)
            {
                VerticalElements[i].Encode(stream);
            }

            stream.Write(m_iAlignmentType);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string guid;
            stream.Read(out guid);
            // A string that is not a valid GUID makes the Guid constructor throw a FormatException
            // here.
            AlignmentTaskGUID = new Guid(guid);

            int count;
            stream.Read(out count);
            // Cleared in place through the property, so a list assigned by a caller is emptied and
            // reused instead of replaced.
            HorizontalElements.Clear();
            for (int i = 0; i < count; i++)
            {
                HorizontalAlignmentElement element = new HorizontalAlignmentElement();
                element.Decode(stream);
                HorizontalElements.Add(element);
            }

            int count2;
            stream.Read(out count2);
            VerticalElements.Clear();
            for (int i = 0; i < count2; i++)
            {
                VerticalAlignmentPIElement element = new VerticalAlignmentPIElement();
                element.Decode(stream);
                VerticalElements.Add(element);
            }

            // The alignment type is read after both lists, matching its position in Encode.
            stream.Read(out m_iAlignmentType);
            m_result.Decode(stream);
        }

        public Guid AlignmentTaskGUID
        {
            get { return m_alignmentTaskGUID; }
            set { m_alignmentTaskGUID = value; }
        }

        public List<HorizontalAlignmentElement> HorizontalElements
        {
            get
            {
                // Creating the list on demand means Encode and Decode never meet a null list, even
                // after the setter was given null.
                if (m_horizontalElements == null)
                {
                    m_horizontalElements = new List<HorizontalAlignmentElement>();
                }
                return m_horizontalElements;
            }
            set { m_horizontalElements = value; }
        }

        public List<VerticalAlignmentPIElement> VerticalElements
        {
            get
            {
                if (m_verticalElements == null)
                {
                    m_verticalElements = new List<VerticalAlignmentPIElement>();
                }
                return m_verticalElements;
            }
            set { m_verticalElements = value; }
        }

        public int AlignmentType
        {
            get { return m_iAlignmentType; }
            set { m_iAlignmentType = value; }
        }
    }

    public class SaveAlignmentCommandResult : ICommandResult, IStreaming
    {
        private int m_ErrorCode = -1;

        public SaveAlignmentCommandResult()
        {
            m_ErrorCode = 0;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_ErrorCode);
        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }
    }
}
