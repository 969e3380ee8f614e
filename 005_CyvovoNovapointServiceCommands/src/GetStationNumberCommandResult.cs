/*
 * Holds an error code and a list of station/point pairs, streamed as the code, the count, then
 * each station followed by its encoded point.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetStationNumberCommandResult : ICommandResult
    {
        public List<KeyValuePair<Double, Point>> PointsOnAlignment { get; set; } = new List<KeyValuePair<double, Point>>();
        public int ErrorCode { get; set; }

        public void Encode(BinaryStream stream)
        {
            // Here the error code comes before the list, unlike results that write it last, and
            // Decode reads it first too.
            stream.Write(ErrorCode);

            var count = PointsOnAlignment.Count;
            stream.Write(count);

            for(var i = 0; i < count; i++)
            {
                KeyValuePair<Double, Point> objP1 = PointsOnAlignment[i];
                stream.Write(objP1.Key);
                objP1.Value.Encode(stream);
            }
        }

        public void Decode(BinaryStream stream)
        {
            int errorCode;
            stream.Read(out errorCode);
            this.ErrorCode = errorCode;

            int count;
            stream.Read(out count);

            // Cleared before filling; stations keep their stream order and may repeat, because the
            // pairs are held in a list, not a dictionary.
            this.PointsOnAlignment.Clear();
            for (int i = 0; i < count; ++i)
            {
                double station;
                stream.Read(out station);
                Point point = new Point();
                point.Decode(stream);
                this.PointsOnAlignment.Add(new KeyValuePair<double, Point>(station, point));
            }
        }

    }
}
