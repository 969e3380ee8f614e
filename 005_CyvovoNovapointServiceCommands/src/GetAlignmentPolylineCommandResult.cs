/*
 * Reply carrying a polyline as a list of pairs of a double key and a point, followed by an error
 * code. Unlike most results here, the error code is written after the data, so Encode and Decode
 * must both keep it last.
 */
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetAlignmentPolylineCommandResult : ICommandResult
    {
        #region methods

        public void Encode(BinaryStream stream)
        {
            // A null Polyline is sent as count zero, so both null and empty lists write just 0
            // before the error code.
            int num = (this.Polyline != null) ? this.Polyline.Count : 0;
            stream.Write(num);
            for (int i = 0; i < num; i++)
            {
                KeyValuePair<double, Point> polyline = this.Polyline[i];
                stream.Write(polyline.Key);
                // Each point encodes itself right after its key, e.g. two entries are written as
                // 2, k1, p1, k2, p2, then the error code.
                polyline.Value.Encode(stream);
            }

            stream.Write(this.ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            int num;
            stream.Read(out num);
            for (int i = 0; i < num; i++)
            {
                double key;
                stream.Read(out key);

                Point value = new Point();
                value.Decode(stream);

                // The list is created only when the first entry arrives, so a count of zero leaves
                // Polyline as it was before Decode.
                if (i == 0)
                {
                    this.Polyline = new List<KeyValuePair<double, Point>>();
                }
                this.Polyline.Add(new KeyValuePair<double, Point>(key, value));
            }

            int errorCode = -1;
            stream.Read(out errorCode);
            this.ErrorCode = errorCode;
        }

        #endregion

        #region properties

        public List<KeyValuePair<double, Point>> Polyline { get; set; }

        public int ErrorCode { get; set; } = -1;

        #endregion

    }
}
