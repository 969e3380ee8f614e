/*
 * Sends a surface feature to be saved. It carries a saving mode, a boundary point list, a vertex
 * point list, a list of integer indexes, a task GUID, a layer number and a surface number, and the
 * result carries an error code. Encode writes the mode as a uint. It then writes each of the three
 * lists as a count followed by its items, then the GUID as text, the layer and the surface number,
 * and finally the result. Decode reads them back in the same order. The mode enum names begin,
 * save and end steps of a batch plus a total boundary. This class only carries that value and
 * checks no order between commands.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class SaveTinSurfaceFeatureCommand : NovapointCommandBase
    {
        /// <summary>
        /// Backed by uint, so the casts in Encode and Decode keep the numeric value exactly:
        /// BeginBatchSurfaceSaving travels as 0 and TotalBoundary as 3.
        /// </summary>
        public enum SurfaceSavingMode : uint
        {
            BeginBatchSurfaceSaving = 0,
            SurfaceSaving = 1,
            EndBatchSurfaceSaving = 2,
            TotalBoundary = 3
        }

        /// <summary>
        /// A new command saves in SurfaceSaving mode unless SavingMode is changed.
        /// </summary>
        private SurfaceSavingMode m_surfaceSavingMode = SurfaceSavingMode.SurfaceSaving;

        private List<Point> m_boundary;
        private List<Point> m_vertexes;
        private List<int> m_index;

        private Guid m_TaskGUID = Guid.Empty;

        private long m_layer;

        /// <summary>
        /// Default surface number used when none is assigned. It is written and read as a double.
        /// </summary>
        private double m_vipsSurfaceNo = -99999;

        private SaveTinSurfaceFeatureCommandResult m_result = new SaveTinSurfaceFeatureCommandResult();

        public SaveTinSurfaceFeatureCommand()
        {
        }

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
            get { return CommandIds.SAVE_SURFACEFEATURE; }
        }

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);

            // Cast to uint to match both the enum's underlying type and the uint read back in
            // Decode.
            stream.Write((uint)SavingMode);

            stream.Write(Boundary.Count);
            for (int i = 0; i < Boundary.Count; i++)
            {
                Boundary[i].Encode(stream);
            }

            stream.Write(Vertexes.Count);
            for (int i = 0; i < Vertexes.Count; i++)
            {
                Vertexes[i].Encode(stream);
            }

            // Indexes are plain ints written after their count. They are not checked against the
            // number of vertexes.
            stream.Write(Index.Count);
            for (int i = 0; i < Index.Count; i++)
            {
                stream.Write(Index[i]);
            }

            stream.Write(m_TaskGUID.ToString());

            // The layer is written as a long, and Decode reads it into the long field in the same
            // position.
            stream.Write(m_layer);

            stream.Write(m_vipsSurfaceNo);

            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            // The starting value is overwritten by the out parameter. Any uint is accepted and
            // cast back, so a value above 3 becomes an unnamed enum value and does not raise an
            // error.
            uint mode = (uint)m_surfaceSavingMode;
            stream.Read(out mode);
            m_surfaceSavingMode = (SurfaceSavingMode)mode;

            int count;
            stream.Read(out count);
            // Each list is cleared in place through its property, so lists assigned by a caller
            // are emptied and refilled.
            Boundary.Clear();
            for (int i = 0; i < count; i++)
            {
                Point point = new Point();
                point.Decode(stream);
                Boundary.Add(point);
            }

            int count2;
            stream.Read(out count2);
            Vertexes.Clear();
            for (int i = 0; i < count2; i++)
            {
                Point point = new Point();
                point.Decode(stream);
                Vertexes.Add(point);
            }

            int count3;
            stream.Read(out count3);
            Index.Clear();
            for (int i = 0; i < count3; i++)
            {
                int index;
                stream.Read(out index);
                Index.Add(index);
            }

            string guid;
            stream.Read(out guid);
            // Text that cannot be parsed as a GUID throws a FormatException here, before the layer
            // and surface number are read.
            m_TaskGUID = new Guid(guid);

            stream.Read(out m_layer);

            stream.Read(out m_vipsSurfaceNo);

            m_result.Decode(stream);
        }

        public List<Point> Boundary
        {
            get
            {
                // Created on first access, so encoding a new command writes three zero counts and
                // does not throw.
                if (m_boundary == null)
                {
                    m_boundary = new List<Point>();
                }
                return m_boundary;
            }
            set { m_boundary = value; }
        }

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

        public SurfaceSavingMode SavingMode
        {
            get { return m_surfaceSavingMode; }
            set { m_surfaceSavingMode = value; }
        }

        public Guid TaskGUID
        {
            get { return m_TaskGUID; }
            set { m_TaskGUID = value; }
        }

        public long Layer
        {
            get { return m_layer; }
            set { m_layer = value; }
        }

        public double VIPSSurfaceNo
        {
            get { return m_vipsSurfaceNo; }
            set { m_vipsSurfaceNo = value; }
        }
    }

    public class SaveTinSurfaceFeatureCommandResult : ICommandResult, IStreaming
    {
        private int m_ErrorCode = -1;

        public SaveTinSurfaceFeatureCommandResult()
        {
            m_ErrorCode = 0;
        }

        public void Encode(BinaryStream stream)
        {
            stream.Write(m_ErrorCode);
        }

        public void Decode(BinaryStream stream)
        {
            stream.Read(out m_ErrorCode);
        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }
    }
}
