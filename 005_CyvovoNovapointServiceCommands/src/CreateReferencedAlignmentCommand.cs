/*
 * Builds and serializes a request to create an alignment task from horizontal elements, vertical
 * elements and vertical PI elements, together with its reply. The reply holds an error code, the
 * GUID of the created task and an object id. Encode writes the name, three count-prefixed element
 * lists, the PI flag, the update mode, the parent reference, the alignment type and then the
 * result; Decode mirrors this exactly. Invoke hands the command to a strategy that is expected to
 * fill the result, which Result then returns.
 */
namespace Cyvovo.Novapoint.Service.Commands
{
    using System.Collections.Generic;
    using System;
    using Streaming;

    ///<summary> Create Referenced Alignment Command</summary>
    public class CreateReferencedAlignmentCommand : NovapointCommandBase
    {
        /// <summary>
        /// Readonly and created in the constructor, so Result and the stream always refer to the
        /// same reply object.
        /// </summary>
        private readonly CreateReferencedAlignmentCommandResult m_result;

        ///<summary>CreateReferencedAlignmentCommand constructor.</summary>
        public CreateReferencedAlignmentCommand()
            : base()
        {
            // The lists start out empty rather than null, so the first call to Encode works even
            // if the caller adds nothing.
            m_result = new CreateReferencedAlignmentCommandResult();
            Horizontal = new List<HorizontalAlignmentElement>();
            Vertical = new List<VerticalAlignmentElement>();
            VerticalPI = new List<VerticalAlignmentPIElement>();
            UseVerticalPI = false;
            TaskDefinitionParent = "";
            TaskName = "";
            // New commands default to type 1, which the property comment lists as vertical
            // alignment; UpdateMode is not set here and stays 0.
            AlignmentType = 1;
        }

        ///<summary>Create Referenced Alignment Command Result.</summary>
        public override ICommandResult Result
        {
            get { return m_result; }
        }

        ///<summary>Command Id.</summary>
        public override CommandIds CommandId
        {
            get { return CommandIds.CREATE_REFERENCED_ALIGNMENT; }
        }

        ///<summary> new alignment task name. </summary>
        public string TaskName { get; set; }

        /// <summary> Horizontal alignment. </summary>
        public List<HorizontalAlignmentElement> Horizontal { get; set; }

        /// <summary> Vertical alignment. </summary>
        public List<VerticalAlignmentElement> Vertical { get; set; }

        /// <summary> Vertical PI alignment. </summary>
        public List<VerticalAlignmentPIElement> VerticalPI { get; set; }

        /// <summary>If use PI set or Element set of Vertical PI alignment</summary>
        public bool UseVerticalPI { get; set; }

        /// <summary>
        /// Task definition index for parent task
        /// </summary>
        public string TaskDefinitionParent { get; set; }

        /// <summary>
        /// Task definition index for update
        /// </summary>
        public int UpdateMode { get; set; }

        /// <summary>
        /// Alignment type: 0.plan alignment 1.vertical alignment
        /// </summary>
        public int AlignmentType { get; set; }

        ///<summary>Decode the CreateReferencedAlignmentCommand from stream</summary>
        public override void Decode(BinaryStream stream)
        {
            // The field order must match Encode exactly: name, horizontal, vertical, PI,
            // UseVerticalPI, UpdateMode, parent, type, result.
            base.Decode(stream);

            string valuestring;
            stream.Read(out valuestring);
            TaskName = valuestring;

            Horizontal.Clear();
            int j;
            // For each list, the count is read first and then that many elements are decoded; with
            // 0 or a negative count the list stays empty.
            stream.Read(out j);
            for (int i = 0; i < j; i++)
            {
                var horizontalAlignmentElement = new HorizontalAlignmentElement();
                horizontalAlignmentElement.Decode(stream);
                Horizontal.Add(horizontalAlignmentElement);
            }

            // The list is cleared before it is refilled, so decoding into a reused command does
            // not keep old elements.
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

            bool valuepi;
            // This flag is sent after all three lists, even though it says which vertical set the
            // receiver should use.
            stream.Read(out valuepi);
            UseVerticalPI = valuepi;

            int valueint;
            stream.Read(out valueint);
            UpdateMode = valueint;

            string parent;
            stream.Read(out parent);
            TaskDefinitionParent = parent;

            stream.Read(out valueint);
            AlignmentType = valueint;

            // The reply section comes last in the stream, just as in Encode.
            m_result.Decode(stream);
        }

        ///<summary>Encode the CreateReferencedAlignmentCommand to stream</summary>
        public override void Encode(BinaryStream stream)
        {
            // Base fields first, then this command's fields in the order that Decode expects.
            base.Encode(stream);

            stream.Write(TaskName);

            // Horizontal is written as its count followed by each element's own encoding.
            stream.Write(Horizontal.Count);
            foreach (var horizontalAlignmentElement in Horizontal)
            {
                horizontalAlignmentElement.Encode(stream);
            }

            // A null Vertical list is written as count 0, so the decoder rebuilds it as an empty
            // list rather than null.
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

            // VerticalPI is handled the same way: null is sent as 0 and decodes to an empty list.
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

            stream.Write(UseVerticalPI);
            stream.Write(UpdateMode);
            // The parent reference is sent as a string; for a string, ToString returns the same
            // text.
            stream.Write(TaskDefinitionParent.ToString());
            stream.Write(AlignmentType);
            // The result section is always appended, even before any reply has been filled in.
            m_result.Encode(stream);

        }


        ///<summary>Command invoke.</summary>
        ///<param name="invokerStrategy">Command invoke strategy</param>
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
    }

    ///<summary>Result for CreateReferencedAlignmentCommand</summary>
    public class CreateReferencedAlignmentCommandResult : ICommandResult
    {
        /// <summary>Constructor</summary>
        public CreateReferencedAlignmentCommandResult()
        {
            // The error code starts at -100 until a reply is decoded or set.
            ErrorCode = -100;
        }

        /// <summary>
        /// Decode the CreateReferencedAlignmentCommandResult from stream
        /// </summary>
        public void Decode(BinaryStream stream)
        {
            // The reply layout is error code, task GUID as a string, then the object id as a
            // string.
            int valueInt;
            stream.Read(out valueInt);
            ErrorCode = valueInt;

            string valueString;
            stream.Read(out valueString);
            // The GUID string is parsed with new Guid(string), which throws a FormatException if
            // the text is not a valid GUID.
            AlignmentTaskGUID = new Guid(valueString);

            stream.Read(out valueString);
            ObjectId = valueString;
        }

        /// <summary>
        /// Encode the CreateReferencedAlignmentCommandResult to stream
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(AlignmentTaskGUID.ToString());
            // ObjectId is a string here, unlike the long ObjectId in the annotation result.
            stream.Write(ObjectId);
        }

        ///<summary>Error Code of Command.</summary>
        public int ErrorCode { get; set; }

        /// <summary> referenced task. </summary>
        public Guid AlignmentTaskGUID { get; set; }

        ///<summary>Object Id</summary>
        public string ObjectId { get; set; }
    }
}
