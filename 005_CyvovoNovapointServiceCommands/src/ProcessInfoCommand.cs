/*
 * Reports a message from a running process along with a detail text, a verbosity level, a marker
 * type, an error code, an object id and an optional location. Encode writes these after the base
 * header, with both enums as uint, then a flag telling whether a location follows, then the
 * location itself when there is one, and finally the result. Decode reads the same sequence and
 * sets Location back to null when the flag is false.
 */
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class ProcessInfoCommand : NovapointCommandBase
    {
        //
        // Summary:
        //     Verbosity level of the message
        public enum ProcessInfoType : uint
        {
            /// <summary>
            /// These numbers are the values written to the stream; LogfileInfoCommand uses this
            /// same enum for its level.
            /// </summary>
            Debug = 0,
            Error = 1,
            Fatal = 2,
            Inf = 3,
            Warn = 4
        }
        //
        // Summary:
        //     Option to specify the marker type to the message location
        public enum MarkerTypeType : uint
        {
            None = 0,
            Circle = 1,
            Triangle = 2,
            Square = 3,
            Pentagon = 4,
            Hexagon = 5,
            Diamond = 6
        }

        private ProcessInfoCommandResult m_result;

        public ProcessInfoCommand()
        {
            Message = "";
            DetailedText = "";
            InfoType = ProcessInfoType.Inf;
            Location = null;
            MarkerType = MarkerTypeType.None;
            // The error code starts at int.MaxValue, which differs from the -100 that
            // ProcessInfoCommandResult starts with.
            ErrorCode = int.MaxValue;
            ObjectId = 0;
            m_result = new ProcessInfoCommandResult();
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
            get { return CommandIds.PROCESS_INFO; }
        }
        public string Message
        {
            get;
            set;
        }
        public string DetailedText
        {
            get;
            set;
        }
        public ProcessInfoType InfoType
        {
            get;
            set;
        }

        /// <summary>
        /// Get/Set the location of the message
        /// </summary>
        public Point Location
        {
            get;
            set;
        }

        public MarkerTypeType MarkerType
        {
            get;
            set;
        }

        /// <summary>
        /// Error code number
        /// </summary>
        public int ErrorCode
        {
            get;
            set;
        }

        public long ObjectId
        {
            get;
            set;
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(Message);
            stream.Write(DetailedText);
            stream.Write((uint)InfoType);
            stream.Write((uint)MarkerType);
            stream.Write(ErrorCode);
            stream.Write(ObjectId);
            // The presence flag comes before the optional location so Decode knows whether a point
            // follows: without a location the stream holds only false, otherwise true followed by
            // the encoded point.
            stream.Write(Location != null);
            if (Location != null)
            {
                Location.Encode(stream);
            }

            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            string message;
            stream.Read(out message);
            Message = message;
            stream.Read(out message);
            DetailedText = message;
            uint infoType;
            stream.Read(out infoType);
            InfoType = (ProcessInfoType)infoType;
            stream.Read(out infoType);
            // The same uint variable is reused for the marker type, which is read second, as
            // Encode wrote it.
            MarkerType = (MarkerTypeType)infoType;
            int errorCode;
            stream.Read(out errorCode);
            ErrorCode = errorCode;
            long objId;
            stream.Read(out objId);
            ObjectId = objId;
            bool hasLocation;
            stream.Read(out hasLocation);
            if (hasLocation)
            {
                // A new Point is decoded each time rather than the previous Location being reused.
                var point = new Point();
                point.Decode(stream);
                Location = point;
            }
            else
            {
                Location = null; 
            }

            m_result.Decode(stream);
        }
    }
}
