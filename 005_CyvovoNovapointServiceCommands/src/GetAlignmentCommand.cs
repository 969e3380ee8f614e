/*
 * Requests an alignment for one task GUID, with flags choosing horizontal and/or vertical parts,
 * and carries back the alignment's elements, name, type and error code. The command's Encode
 * writes the base fields, the GUID as text, IsHorizontal and IsVertical, then hands off to the
 * result. The result writes a count-prefixed list of horizontal elements, a count-prefixed list of
 * vertical elements, the name, the type and the error code. Each Decode reads exactly that
 * sequence, so a field added on one side must go in at the same position on the other.
 */
using Cyvovo.Novapoint.Service.Streaming;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Linq.Expressions;


namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetAlignmentCommand : NovapointCommandBase
    {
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
            get
            {
                return CommandIds.GET_ALIGNMENT;
            }
        }
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(AlignmentTaskGUID.ToString());
            // Horizontal is written before vertical, the reverse of the field declarations, and
            // Decode follows this wire order.
            stream.Write(IsHorizontal);
            stream.Write(IsVertical);
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string temp;
            stream.Read(out temp);
            // Guid(string) throws FormatException when the text is not a GUID, which stops
            // decoding before the flags and the result are read.
            m_alignmentTaskGUID = new Guid(temp);
            stream.Read(out m_isHorizontal);
            stream.Read(out m_isVertical);
            m_result.Decode(stream);
        }

        public Guid AlignmentTaskGUID
        {
            get { return m_alignmentTaskGUID; }
            set { m_alignmentTaskGUID = value; }
        }
        private Guid m_alignmentTaskGUID = Guid.Empty;

        public bool IsVertical
        {
            get { return m_isVertical; }
            set { m_isVertical = value; }
        }
        private bool m_isVertical;

        public bool IsHorizontal
        {
            get { return m_isHorizontal; }
            set { m_isHorizontal = value;}
        }

        private bool m_isHorizontal;

        private GetAlignmentCommandResult m_result = new GetAlignmentCommandResult();
    }

    public class GetAlignmentCommandResult : ICommandResult
    {
        /// <summary>
        /// Both element lists are created on first access through their properties, and Encode and
        /// Decode go through those properties rather than the fields.
        /// </summary>
        private List<HorizontalAlignmentElement> m_horizontalElements;
        private List<VerticalAlignmentPIElement> m_verticalElements;
        private string m_alignmentName = "";
        /// <summary>
        /// Starts at 99 and keeps that value until it is set or decoded.
        /// </summary>
        private int m_iAlignmentType = 99;

        private int m_ErrorCode = -1;
        
        public GetAlignmentCommandResult()
		{
            m_ErrorCode = 0;
		}

		public void Encode(BinaryStream stream)
		{
            // Each list is written as an int count followed by that many element encodings. Two
            // horizontal and no vertical elements give 2, the two elements, then 0.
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

            stream.Write(m_alignmentName);
            stream.Write(m_iAlignmentType);
            stream.Write(m_ErrorCode);
		}

		public void Decode(BinaryStream stream)
		{
            int count;

            stream.Read(out count);
            // Clears the existing list in place instead of replacing it, so a list assigned
            // through the setter is emptied and refilled.
            HorizontalElements.Clear();
            for (int i = 0; i < count; i++)
            {
                HorizontalAlignmentElement item = new HorizontalAlignmentElement();
                item.Decode(stream);
                HorizontalElements.Add(item);
            }

            int vcount;
            stream.Read(out vcount);
            VerticalElements.Clear();
            for (int j = 0; j < vcount; j++)
            {
                VerticalAlignmentPIElement item = new VerticalAlignmentPIElement();
                item.Decode(stream);
                VerticalElements.Add(item);
            }

            stream.Read(out m_alignmentName);
            stream.Read(out m_iAlignmentType);
            stream.Read(out m_ErrorCode);
		}

        public List<HorizontalAlignmentElement> HorizontalElements
        {
            get 
            {
                if (m_horizontalElements == null)
                {
                        // Assigning null through the setter is harmless, because the next get
                        // recreates an empty list.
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

        public string AlignmentName
        {
            get { return m_alignmentName; }
            set { m_alignmentName = value; }
        }

        public int AlignmentType
        {
            get { return m_iAlignmentType; }
            set { m_iAlignmentType = value; }
        }
        public string print()
        {

             StringBuilder sb = new StringBuilder();
             // Reading HorizontalElements.Count here creates the list if needed, so the foreach
             // below, which uses the field directly, does not see null.
             sb.AppendFormat("hor elements is {0} and vertical elements is {1}\n", HorizontalElements.Count, VerticalElements.Count);

                                        // Each horizontal element prints as two lines of five
                                        // right-aligned columns, each 10 wide with three decimals,
                                        // while vertical elements are only counted. For example,
                                        // 12.5 prints as "    12.500".
                                        foreach (HorizontalAlignmentElement HE in m_horizontalElements)
                                        {
                                            sb.AppendFormat("{0,10:F3} {1,10:F3} {2,10:F3} {3,10:F3} {4,10:F3}\n",
                                                            HE.ElementNo,
                                                            HE.FromStation,
                                                            HE.FromRadius,
                                                            HE.ToRadius,
                                                            HE.Param);
                                            sb.AppendFormat("{0,10:F3} {1,10:F3} {2,10:F3} {3,10:F3} {4,10:F3}\n",
                                                            HE.StartX,
                                                            HE.StartY,
                                                            HE.EndX,
                                                            HE.EndY,
                                                            HE.ToStation);
                                        }

            return sb.ToString();

            
        }
        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }
    }
}
