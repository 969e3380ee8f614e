/*
 * Requests heights at one point for a task, with an open mode and a level mode, and carries back a
 * list of HeightInfo entries and an error code. Encode writes the base fields, the open mode and
 * level mode as uints, the point's X and Y, the task GUID as text, then the result. Decode reads
 * the same sequence. The result's list is count-prefixed and followed by the error code.
 */
using Cyvovo.Novapoint.Service.Streaming;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class GetHeightCommand : NovapointCommandBase 
    {
        public enum LevelMode : uint
        {
            AllLevels = 0,
            OnlyOrderedLevel = 1,
            OnlyOrderedLevelSorted = 2,
            TerrainSurfaceSorted = 3,
            ComposedSurfaceSorted = 4
        }

        public enum OpenMode : uint
        {
            /// <summary>
            /// OpenAndClose is 0 and the following members take 1, 2 and 3 implicitly. An unset
            /// OpenModeValue is therefore OpenAndClose, and an unset LevelModeValue is AllLevels.
            /// </summary>
            OpenAndClose = 0,
            Open,
            Close,
            NoAction
        }

        #region properties
        public Point Pos {
            get { return m_point; }
            set { m_point = value; }
        }
        private Point m_point;

        public Guid TaskGUID
        {
            get { return m_taskGuid; }
            set { m_taskGuid = value; }
        }
        private Guid m_taskGuid = Guid.Empty;

        public OpenMode OpenModeValue
        {
            get { return m_openModeValue; }
            set { m_openModeValue = value; }
        }
        private OpenMode m_openModeValue;

        public LevelMode LevelModeValue
        {
            get { return m_levelModeValue; }
            set { m_levelModeValue = value; }
        }
        private LevelMode m_levelModeValue;
        #endregion

        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            stream.Write((uint)m_openModeValue);
            stream.Write((uint)m_levelModeValue);
            // Only X and Y are written, and Decode rebuilds the point with 0 as its third
            // constructor argument, so any third coordinate does not survive a round trip.
            stream.Write(m_point.X);
            stream.Write(m_point.Y);
            stream.Write(m_taskGuid.ToString());
            m_result.Encode(stream);
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            uint readOpenMode;
            stream.Read(out readOpenMode);
            // Casting from uint does not validate, so an unknown number gives an undefined
            // OpenMode instead of an exception; the level mode behaves the same way.
            m_openModeValue = (OpenMode)readOpenMode;
            uint readLevelMode;
            stream.Read(out readLevelMode);
            m_levelModeValue = (LevelMode)readLevelMode;
            double x, y;
            stream.Read(out x);
            stream.Read(out y);
            Pos = new Point(x, y, 0);
            string temp;
            stream.Read(out temp);
            m_taskGuid = new Guid(temp);
            m_result.Decode(stream);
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
            get
            {
                return CommandIds.GET_HEIGHT;
            }
        }

        private readonly GetHeightCommandResult m_result = new GetHeightCommandResult();
    }

    public class GetHeightCommandResult :  ICommandResult
    {
        public void  Encode(BinaryStream stream)
	    {
            stream.Write(m_heights.Count);
            foreach( HeightInfo item in m_heights)
            {
                item.Encode(stream);
            }
            stream.Write( m_errorCode);
	    }

        public void Decode(BinaryStream stream)
        {
            int count;
            stream.Read(out count);
            // Clears the current list in place, so a list assigned through Heights is emptied and
            // refilled rather than replaced.
            m_heights.Clear();
            for(int i = 0;i < count;i++)
            {
                HeightInfo info = new HeightInfo();
                info.Decode(stream);
                m_heights.Add(info);
            }
             stream.Read(out m_errorCode);
        }

        public List<HeightInfo> Heights
        {
            get { return m_heights; }
            set { m_heights = value; }
        }
        private List<HeightInfo> m_heights = new List<HeightInfo>();

        public int ErrorCode
        {
            get
            {
                return m_errorCode;
            }
            set
            {
                m_errorCode = value;
            }
        }
        /// <summary>
        /// No constructor resets this, so a new result reports -1 until ErrorCode is set or Decode
        /// reads a value.
        /// </summary>
        private int m_errorCode = -1;
    }

}
