/*
 * Carries a surface-feature request keyed by a task GUID, together with its reply, through one
 * BinaryStream payload. The reply is a surface given as a boundary point list, a vertex list and
 * an integer index list. The command's Encode and Decode handle the base fields first, then the
 * GUID as text, then pass the same stream to the embedded result, so both sides must run these
 * steps in the same order. The result writes each list as a count followed by its items and ends
 * with the error code. Its list getters create empty lists on demand, so a list read through them
 * is never null.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetSurfaceFeatureCommand : NovapointCommandBase
    {
        #region Member data

        /// <summary>
        /// Sent in its string form. Decode parses it back with new Guid(string), which throws
        /// FormatException if the text on the wire is not a GUID.
        /// </summary>
        private Guid m_TaskGUID = Guid.Empty;

        /// <summary>
        /// One result object lives for the command's lifetime. Decode refills it in place, so a
        /// reference taken from Result before decoding sees the decoded values.
        /// </summary>
        private GetSurfaceFeatureCommandResult m_result = new GetSurfaceFeatureCommandResult();

        #endregion

        #region Streaming

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write(m_TaskGUID.ToString());
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string task_guid;
            stream.Read(out task_guid);
            m_TaskGUID = new Guid(task_guid);
            // The GUID is parsed before the result is read, so malformed GUID text throws and
            // leaves the result untouched.
            m_result.Decode(stream);
        }

        #endregion

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        #region Properties

        public override ICommandResult Result
        {
            get { return m_result; }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.GET_SURFACEFEATURE; }
        }

        public Guid TaskGUID
        {
            get { return m_TaskGUID; }
            set { m_TaskGUID = value; }
        }

        #endregion
    }

    public class GetSurfaceFeatureCommandResult : ICommandResult
    {
        #region Member data

        /// <summary>
        /// Starts at -1 and no constructor resets it, so a new result reports -1 until it is set or
        /// decoded.
        /// </summary>
        private int m_ErrorCode = -1;

        #endregion

        #region Streaming Methods

        public void Encode(BinaryStream stream)
        {
            // Layout is the boundary count and points, the vertex count and points, the index
            // count and ints, then the error code. A surface with 4 boundary points, 3 vertexes
            // and 3 indices writes 4, four points, 3, three points, 3, three ints, then the error
            // code.
            stream.Write(Boundary.Count);
            for (int i = 0; i < Boundary.Count; i++)
            {
                Boundary[i].Encode(stream);
            }

            stream.Write(Vertexes.Count);
            for (int j = 0; j < Vertexes.Count; j++)
            {
                Vertexes[j].Encode(stream);
            }

            stream.Write(Index.Count);
            for (int k = 0; k < Index.Count; k++)
            {
                stream.Write(Index[k]);
            }

            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            int boundaryCount;
            stream.Read(out boundaryCount);
            // The list is cleared rather than replaced, so a list reference the caller already
            // holds is refilled. A count of zero or a negative count leaves the list empty,
            // because the loop does not run.
            Boundary.Clear();
            for (int i = 0; i < boundaryCount; i++)
            {
                Point p = new Point();
                p.Decode(stream);
                Boundary.Add(p);
            }

            int vertexCount;
            stream.Read(out vertexCount);
            Vertexes.Clear();
            for (int j = 0; j < vertexCount; j++)
            {
                Point p = new Point();
                p.Decode(stream);
                Vertexes.Add(p);
            }

            int indexCount;
            stream.Read(out indexCount);
            Index.Clear();
            for (int k = 0; k < indexCount; k++)
            {
                int i;
                stream.Read(out i);
                Index.Add(i);
            }

            stream.Read(out m_ErrorCode);
        }

        #endregion

        #region properties

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        private List<Point> m_boundary;

        public List<Point> Boundary
        {
            get
            {
                // Because the list is created lazily, assigning null through the setter does no
                // harm. The next read yields a new empty list, which Encode writes as a count of
                // 0.
                if (m_boundary == null)
                {
                    m_boundary = new List<Point>();
                }
                return m_boundary;
            }
            set { m_boundary = value; }
        }

        private List<Point> m_vertexes;

        public List<Point> Vertexes
        {
            get
            {
                if (m_vertexes == null)
                {
                    m_vertexes = new List<Point>();
                }
                return m_vertexes;
            }
            set { m_vertexes = value; }
        }

        private List<int> m_index;

        public List<int> Index
        {
            get
            {
                if (m_index == null)
                {
                    m_index = new List<int>();
                }
                return m_index;
            }
            set { m_index = value; }
        }

        #endregion
    }
}
