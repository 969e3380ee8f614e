/*
 * Describes a presentation task by a mode, a task GUID, a list of source feature ids, a replace
 * flag and a drawing rule name. Encode writes these after the base header, with the GUID as a
 * string and the ids as a count followed by each id, and finally appends the result; Decode reads
 * the same sequence and refills the same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class PresentationTaskCommand : NovapointCommandBase
    {
        private PresentationTaskCommandResult m_result;
        public PresentationTaskCommand()
        {
            m_result = new PresentationTaskCommandResult();
            // The list created here is reused by Decode, which clears it. DrawingRuleName gets no
            // default and stays null until it is set.
            SourceFeatures = new List<int>();
        }
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }
        public override CommandIds CommandId
        {
            get { return CommandIds.PRESENTATION_TASK; }
        }

        public int Mode
        {
            get;
            set;
        }

        public Guid TaskGUID
        {
            get;
            set;
        }

        public List<int> SourceFeatures
        {
            get;
            set;
        }

        public bool ReplaceSourceFeatures
        {
            get;
            set;
        }

        public string DrawingRuleName
        {
            get;
            set;
        }
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(Mode);
            stream.Write(TaskGUID.ToString());
            // For SourceFeatures [12, 40] this writes 2, 12, 40; Encode needs the list to be
            // non-null.
            stream.Write(SourceFeatures.Count);
            foreach (var currentObjectId in SourceFeatures)
            {
                stream.Write(currentObjectId);
            }
            stream.Write(ReplaceSourceFeatures);
            stream.Write(DrawingRuleName);

            m_result.Encode(stream);
        }
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            int tmp;
            stream.Read(out tmp);
            Mode = tmp;
            string taskGuid;
            stream.Read(out taskGuid);
            // new Guid(string) throws FormatException when the text is not a GUID, and the later
            // fields are then left unread.
            TaskGUID = new Guid(taskGuid);
            int count;
            int objectId;
            // The list is cleared before reading so that a reused command does not keep ids from
            // an earlier decode.
            SourceFeatures.Clear();
            stream.Read(out count);
            for (int i = 0; i < count; i++)
            {
                stream.Read(out objectId);
                SourceFeatures.Add(objectId);
            }
            bool replaceSourceFeatures;
            stream.Read(out replaceSourceFeatures);
            ReplaceSourceFeatures = replaceSourceFeatures;
            string drawingRuleName;
            stream.Read(out drawingRuleName);
            DrawingRuleName = drawingRuleName;

            m_result.Decode(stream);
        }
    }
}
