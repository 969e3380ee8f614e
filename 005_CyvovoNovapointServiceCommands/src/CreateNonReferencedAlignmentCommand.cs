/*
 * Carries a request to create an alignment, and its reply, across a BinaryStream. The request
 * holds a task GUID and name, key/value attributes, horizontal, vertical and vertical-PI element
 * lists, a PI flag, an update mode and a parent name. Encode writes the base header, then every
 * field, then the result object. Decode reads the same sequence back in the same order. The two
 * methods are a matched pair, so adding, removing or reordering a field in one without the other
 * shifts every later read. Invoke hands the command to the strategy so its handler can fill the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    ///////////////// COMMAND /////////////////  
    public class CreateNonReferencedAlignmentCommand : NovapointCommandBase
    {
        /// <summary>
        /// All four lists are created here so Decode can call Clear on them and Encode can read
        /// Count without a null check on a fresh instance. Both strings start empty rather than
        /// null.
        /// </summary>
        public CreateNonReferencedAlignmentCommand()
            : base()
        {
            m_result = new CreateNonReferencedAlignmentCommandResult();
            Attributes = new List<KeyValuePair<string, string>>();
            Horizontal = new List<HorizontalAlignmentElement>();
            Vertical = new List<VerticalAlignmentElement>();
            VerticalPI = new List<VerticalAlignmentPIElement>();
            UseVerticalPI = false;
            TaskDefinitionParent = "";
            TaskName = "";
        }

        /// <summary>
        /// The Result property returns this instance, and both Encode and Decode serialize it last.
        /// A handler's reply therefore travels in the same stream as the request.
        /// </summary>
        private CreateNonReferencedAlignmentCommandResult m_result;

        // Result
        public override ICommandResult Result
        {
            get { return m_result; }
        }


        public override CommandIds CommandId
        {
            get { return CommandIds.CREATE_NONREFERENCED_ALIGNMENT; }
        }

        /// <summary>
        /// Reads fields in exactly the order Encode writes them. The GUID arrives as text, and new
        /// Guid(string) throws if that text is null or badly formatted, which aborts the rest of
        /// the decode.
        /// </summary>
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string gString;
            stream.Read(out gString);
            this.TaskGUID = new Guid(gString);
            string taskName;
            stream.Read(out taskName);
            this.TaskName = taskName;
            // Each list is cleared before it is filled, so decoding into a reused command replaces
            // the old contents instead of appending to them.
            this.Attributes.Clear();
            int attrSize;
            stream.Read(out attrSize);
            // The attributes are a count followed by that many key and value strings. A count of 0
            // or less skips the loop and leaves the list empty.
            for (int i = 0; i < attrSize; i++)
            {
                string key;
                stream.Read(out key);
                string value;
                stream.Read(out value);

                this.Attributes.Add(new KeyValuePair<string, string>(key, value));
            }

            this.Horizontal.Clear();
            int horizontalSize;
            stream.Read(out horizontalSize);
            // Each element reads its own fields through its Decode method, so the byte layout of
            // one element is defined by that element type, not here.
            for (int i = 0; i < horizontalSize; i++)
            {
                HorizontalAlignmentElement element = new HorizontalAlignmentElement();
                element.Decode(stream);
                this.Horizontal.Add(element);
            }

            this.Vertical.Clear();
            int verticalSize;
            stream.Read(out verticalSize);
            for (int i = 0; i < verticalSize; i++)
            {
                VerticalAlignmentElement element = new VerticalAlignmentElement();
                element.Decode(stream);
                this.Vertical.Add(element);
            }

            this.VerticalPI.Clear();
            int vpiSize;
            stream.Read(out vpiSize);
            for (int i = 0; i < vpiSize; i++)
            {
                VerticalAlignmentPIElement element = new VerticalAlignmentPIElement();
                element.Decode(stream);
                this.VerticalPI.Add(element);
            }
            bool useVPI;
            stream.Read(out useVPI);
            this.UseVerticalPI = useVPI;

            int mode;
            stream.Read(out mode);
            this.UpdateMode = mode;

            string taskDefinitionParent;
            stream.Read(out taskDefinitionParent);
            this.TaskDefinitionParent = taskDefinitionParent;

            // The result is read last, matching its position at the end of Encode.
            m_result.Decode(stream);
        }

        /// <summary>
        /// Writes each list as a count followed by its items. For example, two attributes are
        /// written as 2, key1, value1, key2, value2.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(this.TaskGUID.ToString());
            stream.Write(this.TaskName);
            stream.Write(this.Attributes.Count);
            foreach (KeyValuePair<string, string> attr in Attributes)
            {
                stream.Write(attr.Key);
                stream.Write(attr.Value);
            }

            stream.Write(this.Horizontal.Count);
            foreach (HorizontalAlignmentElement hen in this.Horizontal)
            {

                hen.Encode(stream);
            }

            // A null Vertical list is written as a count of 0. After a round trip the receiver
            // gets an empty list rather than null. VerticalPI is handled the same way below.
            if (Vertical == null)
            {
                stream.Write(0);
            }
            else
            {
                stream.Write(this.Vertical.Count);
                foreach (VerticalAlignmentElement vel in this.Vertical)
                {
                    vel.Encode(stream);
                }
            }
            if (VerticalPI == null)
            {
                stream.Write(0);

            }
            else
            {

                stream.Write(this.VerticalPI.Count);
                foreach (VerticalAlignmentPIElement vpi in this.VerticalPI)
                {
                    vpi.Encode(stream);
                }
            }

            stream.Write(this.UseVerticalPI);
            stream.Write(this.UpdateMode);
            stream.Write(TaskDefinitionParent.ToString());
            m_result.Encode(stream);
        }

        /// <summary>
        /// Passes itself to the strategy, so the strategy's overload for this command type does the
        /// work.
        /// </summary>
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
        #region data
        // The registration task guid
        public Guid TaskGUID { get; set; }

        public String TaskName { get; set; }

        public List<KeyValuePair<string, string>> Attributes { get; set; }

        public List<HorizontalAlignmentElement> Horizontal { get; set; }

        public List<VerticalAlignmentElement> Vertical { get; set; }

        public List<VerticalAlignmentPIElement> VerticalPI { get; set; }

        public bool UseVerticalPI { get; set; }

        public string TaskDefinitionParent { get; set; }

        //The update mode
        //0 = Delete created alignment if it exists (if any)
        //1 = Delete alignment if it exists having the same geometry (if any)
        //2 = Delete all alignemnts in the directory being equal to parametern TaskDefinitionParent
        //3 = Find alignments having the same geometry only(i.e. delete rebar data attributes and reinsert them)
        public int UpdateMode { get; set; }

        #endregion
    }

    /////////////// COMMAND RESULT ///////////////
    public class CreateNonReferencedAlignmentCommandResult : ICommandResult
    {
        /// <summary>
        /// The error code starts at -100 and keeps that value until a handler sets it or Decode
        /// overwrites it.
        /// </summary>
        public CreateNonReferencedAlignmentCommandResult()
        {
            ErrorCode = -100;
        }

        /// <summary>
        /// Reads the error code, then the alignment GUID string, then the object id, which is the
        /// same order Encode writes them. A malformed GUID string throws here.
        /// </summary>
        public void Decode(BinaryStream stream)
        {
            int errorCode;
            stream.Read(out errorCode);
            ErrorCode = errorCode;

            // AlignmentTaskGUID
            string taskGUIDString;
            stream.Read(out taskGUIDString);
            this.AlignmentTaskGUID = new Guid(taskGUIDString);

            //Object ID
            string objId;
            stream.Read(out objId);
            this.ObjectId = objId;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(this.ErrorCode);
            stream.Write(this.AlignmentTaskGUID.ToString());
            stream.Write(ObjectId);
        }

        #region data

        public int ErrorCode { get; set; }

        public Guid AlignmentTaskGUID { get; set; }

        public string ObjectId { get; set; }

        #endregion
    }
}
