/*
 * Requests a polyline for the task identified by a GUID, with a calculation option, a numeric
 * value for that option and the kind of geometry wanted. Enums go over the stream as ints, the
 * GUID as a string and the option value as a double. Decode reads them back in Encode's order,
 * then decodes the embedded result.
 */
using System;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetAlignmentPolylineCommand : NovapointCommandBase
    {
        #region methods

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        public override ICommandResult Result
        {
            get
            {
                return m_Result;
            }
        }

        public override CommandIds CommandId
        {
            get
            {
                return CommandIds.GET_ALIGNMENT_POLYLINE;
            }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            stream.Write(TaskGUID.ToString());

            // Enums are sent as their int values; Decode casts them back without range checks, so
            // an unknown number becomes an unnamed enum value.
            stream.Write((int)Option);
            
            stream.Write(OptionValue);

            stream.Write((int)ResultType);

            m_Result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            {
                // Each block scopes its own temporary, so the name value can be reused with a
                // different type in each block.
                string value;
                stream.Read(out value);
                // The Guid constructor throws FormatException if the string isn't a GUID.
                TaskGUID = new Guid(value);
            }

            {
                int value;
                stream.Read(out value);
                Option = (CalcOption)value;
            }

            {
                double value;
                stream.Read(out value);
                OptionValue = value;
            }

            {
                int value;
                stream.Read(out value);
                ResultType = (GeomertryResultType)value;
            }

            m_Result.Decode(stream);
        }

        #endregion

        #region nested types

        public enum CalcOption
        {
            UsingStep = 0,
            /// <summary>
            /// Takes the next value, 1, on the wire.
            /// </summary>
            UsingChordHeight
        }

        public enum GeomertryResultType
        {
            /// <summary>
            /// Sent as 0, 1 and 2 in the order declared.
            /// </summary>
            FullGeomertry = 0,
            HorizontalGeomerty,
            VerticalGeometry
        }

        #endregion

        #region properties

        public Guid TaskGUID { get; set; } = Guid.Empty;

        public CalcOption Option { get; set; }

        /// <summary>
        /// Defaults to 0.5 and is written as a double whichever option is chosen.
        /// </summary>
        public double OptionValue { get; set; } = 0.5;

        public GeomertryResultType ResultType { get; set; }

        #endregion

        private readonly GetAlignmentPolylineCommandResult m_Result = new GetAlignmentPolylineCommandResult();
    }
}
