/*
 * Describes a cross-section computation request: a task GUID, left and right offsets, forward and
 * backward depths, a list of object ids and a list of stations. The offsets, depths and stations
 * are doubles. Encode writes the base fields, then these fields in declared order, then the
 * embedded result. Decode reads the same sequence and finishes by filling the result in place.
 * Invoke passes the command on to an invoker strategy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cyvovo.Novapoint.Service.Connections;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands {
    public class ComputeCrossSectionsCommand : NovapointCommandBase {
        private ComputeCrossSectionsCommandResult m_result;

        public ComputeCrossSectionsCommand() {
            m_result = new ComputeCrossSectionsCommandResult();
            // TaskGUID starts as Guid.Empty, so Encode always has a value to write even when no
            // task was set.
            TaskGUID = System.Guid.Empty;
            ObjectIds = new List<string>();
            Stations = new List<double>();
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy) => invokerStrategy.Invoke(this);

        public override ICommandResult Result => m_result;

        public override CommandIds CommandId => CommandIds.COMPUTE_CROSSSECTIONS;

        public override void Encode(BinaryStream stream) {
            base.Encode(stream);
            stream.Write(TaskGUID.ToString());
            stream.Write(LeftOffset);
            stream.Write(RightOffset);
            stream.Write(ForwardDepth);
            stream.Write(BackwardDepth);
            // Each list goes out as an int count followed by its items. For ObjectIds ["a","b"]
            // and Stations [0, 25.5], the stream carries 2, a, b, 2, 0, 25.5.
            stream.Write(ObjectIds.Count);
            foreach(var objectId in ObjectIds) {
                stream.Write(objectId);
            }
            stream.Write(Stations.Count);
            foreach(var station in Stations) {
                stream.Write(station);
            }
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream) {
            base.Decode(stream);
            // Two locals are reused: temp holds the GUID text and later each object id, and tmp
            // holds each double.
            string temp;
            stream.Read(out temp);
            TaskGUID = new Guid(temp);
            double tmp;
            stream.Read(out tmp);
            LeftOffset = tmp;
            stream.Read(out tmp);
            RightOffset = tmp;
            stream.Read(out tmp);
            ForwardDepth = tmp;
            stream.Read(out tmp);
            BackwardDepth = tmp;
            // Clear before refilling, so Decode replaces earlier contents instead of appending.
            ObjectIds.Clear();
            int sz;
            stream.Read(out sz);
            for(int i = 0; i < sz; ++i) {
                stream.Read(out temp);
                ObjectIds.Add(temp);
            }
            Stations.Clear();
            stream.Read(out sz);
            for(int i = 0; i < sz; ++i) {
                stream.Read(out tmp);
                Stations.Add(tmp);
            }
            m_result.Decode(stream);
        }

        public Guid TaskGUID { get; set; }

        public double LeftOffset { get; set; }

        public double RightOffset { get; set; }

        public double ForwardDepth { get; set; }

        public double BackwardDepth { get; set; }

        public List<string> ObjectIds { get; set; }

        public List<double> Stations { get; set; }
    }
}
