/*
 * Requests the full stored definition of one alignment task, identified by its GUID. The reply
 * carries an error code, an object id, a reference link id, a name, three count-prefixed element
 * lists and an alignment type. The command stream holds the base fields, the GUID as a string and
 * then the embedded result, so one stream carries both the question and the answer. Invoke passes
 * the command to a strategy, and Result returns the same reply object that Encode and Decode
 * carry.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    using System.Collections.Generic;
    using System;
    using Streaming;

    ///<summary> Read Alignment Complete Info Command</summary>
    public class GetAlignmentCompleteInfoCommand : NovapointCommandBase
    {
        /// <summary>
        /// Created with the command and never replaced, so the object that Decode fills is the one
        /// that Result returns.
        /// </summary>
        private readonly GetAlignmentCompleteInfoCommandResult m_result = new GetAlignmentCompleteInfoCommandResult();

        ///<summary>Read Alignment Command Result.</summary>
        public override ICommandResult Result
        {
            get { return m_result; }
        }

        ///<summary>Command Id.</summary>
        public override CommandIds CommandId
        {
            get { return CommandIds.GET_ALIGNMENT_COMPLETE_INFO; }
        }

        /// <summary> Task Guid. </summary>
        public Guid TaskGUID { get; set; }

        ///<summary>Decode the ReadAlignmentCompleteInfoCommand from stream</summary>
        public override void Decode(BinaryStream stream)
        {
            // Base fields first, then the task GUID, then the reply, in the same order as Encode.
            base.Decode(stream);

            string valuestring;
            stream.Read(out valuestring);
            // The GUID travels as a string and is parsed back with new Guid(string), which throws
            // a FormatException if the text is not a valid GUID.
            TaskGUID = new Guid(valuestring);

            // The reply is read as the last part of the command stream.
            m_result.Decode(stream);
        }

        ///<summary>Encode the ReadAlignmentCompleteInfoCommand to stream</summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(TaskGUID.ToString());
            m_result.Encode(stream);
        }

        ///<summary>Command invoke.</summary>
        ///<param name="invokerStrategy">Command invoke strategy</param>
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
    }

    ///<summary>Result for ReadAlignmentCompleteInfoCommand</summary>
    public class GetAlignmentCompleteInfoCommandResult : ICommandResult
    {
        /// <summary>Constructor</summary>
        public GetAlignmentCompleteInfoCommandResult()
        {
            // Until a reply is filled in, ErrorCode reports -100; the string and list properties
            // get their non-null defaults from their initializers.
            ErrorCode = -100;
        }

        /// <summary>
        /// Decode the ReadAlignmentCompleteInfoCommandResult from stream
        /// </summary>
        public void Decode(BinaryStream stream)
        {
            // The read order is error code, ObjectId, RefLinkId, Name, horizontal, vertical, PI,
            // AlignmentType, and it must match Encode field by field.
            int valueInt;
            stream.Read(out valueInt);
            ErrorCode = valueInt;

            string valueString;
            stream.Read(out valueString);
            ObjectId = valueString;

            stream.Read(out valueInt);
            // The int local is reused here after the error code; each read replaces the previous
            // value.
            RefLinkId = valueInt;

            string valuestring;
            stream.Read(out valuestring);
            Name = valuestring;

            // Each list is cleared before it is refilled, so decoding into a reused result gives
            // only the elements from the stream.
            Horizontal.Clear();
            int j;
            stream.Read(out j);
            // The element count comes first; with 0 or a negative count the loop does not run and
            // the list stays empty.
            for (int i = 0; i < j; i++)
            {
                var horizontalAlignmentElement = new HorizontalAlignmentElement();
                horizontalAlignmentElement.Decode(stream);
                Horizontal.Add(horizontalAlignmentElement);
            }

            Vertical.Clear();
            int valuev;
            stream.Read(out valuev);
            for (int i = 0; i < valuev; i++)
            {
                var verticalAlignmentElement = new VerticalAlignmentElement();
                verticalAlignmentElement.Decode(stream);
                Vertical.Add(verticalAlignmentElement);
            }

            VerticalPI.Clear();
            int valuevpi;
            stream.Read(out valuevpi);
            for (int i = 0; i < valuevpi; i++)
            {
                var verticalAlignmentElementPI = new VerticalAlignmentPIElement();
                verticalAlignmentElementPI.Decode(stream);
                VerticalPI.Add(verticalAlignmentElementPI);
            }

            // AlignmentType is read after all three lists, matching the last write in Encode.
            stream.Read(out valueInt);
            AlignmentType = valueInt;
        }

        /// <summary>
        /// Encode the ReadAlignmentCompleteInfoCommandResult to stream
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            // ObjectId and Name are written as strings right after the error code; their
            // initializers make them empty strings, not null, by default.
            stream.Write(ErrorCode);
            stream.Write(ObjectId);
            stream.Write(RefLinkId);
            stream.Write(Name);

            // A null list is written as count 0, so the other side decodes it as an empty list.
            if (Horizontal == null)
            {
                stream.Write(0);
            }
            else
            {
                stream.Write(Horizontal.Count);
                foreach (var horizontalAlignmentElement in Horizontal)
                {
                    horizontalAlignmentElement.Encode(stream);
                }
            }

            if (Vertical == null)
            {
                stream.Write(0);
            }
            else
            {
                stream.Write(Vertical.Count);
                foreach (var verticalAlignmentElement in Vertical)
                {
                    verticalAlignmentElement.Encode(stream);
                }
            }

            if (VerticalPI == null)
            {
                stream.Write(0);
            }
            else
            {
                stream.Write(VerticalPI.Count);
                foreach (var verticalAlignmentElementPI in VerticalPI)
                {
                    verticalAlignmentElementPI.Encode(stream);
                }
            }
            // The alignment type closes the reply and is the last value Decode reads.
            stream.Write(AlignmentType);
        }

        ///<summary>Error Code of Command.</summary>
        public int ErrorCode { get; set; }

        ///<summary>Object Id</summary>
        public string ObjectId { get; set; } = "";

        ///<summary>Reference Link Id</summary>
        public int RefLinkId { get; set; }

        ///<summary>Name</summary>
        public string Name { get; set; } = "";

        /// <summary> Horizontal alignment. </summary>
        public List<HorizontalAlignmentElement> Horizontal { get; set; } = new List<HorizontalAlignmentElement>();

        /// <summary> Vertical alignment. </summary>
        public List<VerticalAlignmentElement> Vertical { get; set; } = new List<VerticalAlignmentElement>();

        /// <summary> Vertical PI alignment. </summary>
        public List<VerticalAlignmentPIElement> VerticalPI { get; set; } = new List<VerticalAlignmentPIElement>();

        /// <summary>
        /// Alignment type: 0.plan alignment 1.vertical alignment
        /// </summary>
        public int AlignmentType { get; set; }
    }
}
