/*
 * Groups one outer boundary with any number of inner boundaries. They stream as the outer polyline
 * followed by a counted list of inner polylines, and Decode reads them back in that order.
 */
using System.Collections.Generic;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Class roadmarkingData. Include the outer and inner boundaries of a roadmarking
    /// </summary>
    public class RoadmarkingData: Streaming.IStreaming
    {
        #region Ctor

        /// <inheritdoc />
        public RoadmarkingData()
        {
            OuterBoundary = new Polyline();
            InnerBoundary = new List<Polyline>();
        }

        #endregion Ctor

        #region Streaming

        /// <inheritdoc />
        public void Encode(Streaming.BinaryStream stream)
        {
            OuterBoundary.Encode(stream);
            // With no inner boundaries, only a 0 count follows the outer boundary.
            stream.Write(InnerBoundary.Count);
            foreach (var polyline in InnerBoundary)
            {
                polyline.Encode(stream);
            }
        }

        /// <inheritdoc />
        public void Decode(Streaming.BinaryStream stream)
        {
            // A new Polyline replaces the current outer boundary before decoding, so an object
            // obtained earlier from OuterBoundary is left untouched.
            OuterBoundary = new Polyline();
            OuterBoundary.Decode(stream);
            // Clearing before the count is read keeps Decode from appending to boundaries already
            // in the list.
            InnerBoundary.Clear();
            int n;
            stream.Read(out n);
            for (var i = 0; i < n; i++)
            {
                var polyline = new Polyline();
                polyline.Decode(stream);
                InnerBoundary.Add(polyline);
            }
        }

        #endregion Streaming


        #region Properties

        /// <summary>Outer boundary.</summary>
        public Polyline OuterBoundary { get; set; }

        /// <summary>List of inner boundaries.</summary>
        public List<Polyline> InnerBoundary { get; set; }

        #endregion Properties
    }
}
