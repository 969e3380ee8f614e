/*
 * Carries the capabilities XML as UTF-8 text; the error code is fixed.
 */
using System.Text;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands.WMS
{
	public class GetCapabilitiesCommandResult : ICommandResult
    {
        public string XmlResult;

        /// <summary>
        /// The getter always returns 0 and the setter discards its value, so errors cannot be
        /// reported through this property.
        /// </summary>
        public int ErrorCode
        {
            get
            {
                return 0;
            }
            set
            { }
        }

        public void Encode(BinaryStream stream)
        {
            // Both sides name UTF-8 explicitly, so non-ASCII XML text survives the round trip.
            stream.Write(XmlResult, System.Text.Encoding.UTF8);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out XmlResult, System.Text.Encoding.UTF8);
        }
    }
}
