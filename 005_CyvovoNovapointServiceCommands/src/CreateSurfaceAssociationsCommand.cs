/*
 * Describes a request to create surface associations for a task, carrying the task GUID and a list
 * of integer feature ids. The stream layout is the base header, the GUID as text, a count followed
 * by that many ids, and then the embedded result, which Decode reads back in the same order.
 */
using System;
using System.Collections.Generic;

using Cyvovo.Novapoint.Service.Streaming;
using Cyvovo.Novapoint.Service.Helper;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class CreateSurfaceAssociationsCommand : NovapointCommandBase
    {
        private CreateSurfaceAssociationsCommandResult m_result;

        public CreateSurfaceAssociationsCommand()
        {
            Features = new List<Int32>();
            m_result = new CreateSurfaceAssociationsCommandResult();
        }

        public Guid TaskGUID { get; set; }
        public List<Int32> Features { get; set; }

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
            get { return CommandIds.CREATE_SURFACE_ASSOCIATIONS; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // The GUID travels in its string form, and Decode parses it back with the Guid string
            // constructor, which throws on malformed text.
            stream.Write(TaskGUID.ToString());
            stream.Write(Features.Count);
            foreach (var f in Features)
            {
                stream.Write(f);
            }
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string guid;
            stream.Read(out guid);
            TaskGUID = new Guid(guid);
            // Clearing first makes Decode replace any ids already in the list instead of appending
            // to them; a count of 0 leaves the list empty.
            Features.Clear();
            Int32 count;
            stream.Read(out count);
            for (int i = 0; i < count; i++)
            {
                Int32 f;
                stream.Read(out f);
                Features.Add(f);
            }
            m_result.Decode(stream);
        }
    }
}
