/*
 * Reply holding contour lines as a list of point lists, plus an error code. The stream layout
 * nests counts: the error code, the number of lines, then for each line its point count followed
 * by its points. For example, two lines of 3 and 2 points are written as code, 2, 3, p, p, p, 2,
 * p, p. Decode clears the existing lines first, so it replaces rather than appends.
 */
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetContourLinesCommandResult : ICommandResult
    {
        #region methods
        public GetContourLinesCommandResult()
        {
            // -100 until decoded or set; the list is created here so Encode and Decode can use it
            // without null checks.
            ErrorCode = -100;
            ContourLines = new List<List<Point>>();
        }

        /// <summary>
        /// Decodes command from stream
        /// </summary>
        /// <param name="stream">A stream for decoding</param>
        public void Decode(BinaryStream stream)
        {
            int tmpInt;

            stream.Read(out tmpInt);
            ErrorCode = tmpInt;

            ContourLines.Clear();

            List<Point> curveColl;
            Point tmpPt;

            int tmpCnt;

            stream.Read(out tmpCnt);
            for (int i = 0; i < tmpCnt; ++i)
            {
                int tmpPointsCnt;

                stream.Read(out tmpPointsCnt);

                // A new list for each line keeps the lines independent; a point count of zero adds
                // an empty line rather than skipping it.
                curveColl = new List<Point>();

                for (int j = 0; j < tmpPointsCnt; ++j)
                {
                    // Each point gets its own instance before decoding, so no two entries share
                    // one object.
                    tmpPt = new Point();
                    tmpPt.Decode(stream);
                    curveColl.Add(tmpPt);
                }

                ContourLines.Add(curveColl);
            }
        }

        /// <summary>
        /// Encode the command to the stream
        /// </summary>
        /// <param name="stream">Stream for encoding</param>
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            // The outer count comes first so Decode knows how many point counts to read.
            stream.Write(ContourLines.Count);

            foreach (List<Point> curveColl in ContourLines)
            {
                stream.Write(curveColl.Count);

                foreach (Point tmpPt in curveColl)
                    tmpPt.Encode(stream);
            }
        }

        #endregion

        #region properties
        public int ErrorCode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets the ContourLines property
        /// </summary>
        public List<List<Point>> ContourLines
        {
            get;
            set;
        }
        #endregion
    }
}
