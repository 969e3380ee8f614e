/*
 * Carries source and target EPSG codes for the horizontal and vertical parts, plus a list of
 * coordinates, each holding an input x, y, z and an operated x, y, z. Unlike the other commands in
 * these files, Encode writes the result right after the base header and before the request fields.
 * Decode reads the result at that same point. The command and the result each carry their own
 * coordinate list, and both use the same six-double layout per coordinate.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    public class ExecuteCoordinateOperationCommand : NovapointCommandBase
    {
        /// <summary>
        /// The result is created with the command, and Result returns this same instance.
        /// </summary>
        private ExecuteCoordinateOperationCommandResult m_result = new ExecuteCoordinateOperationCommandResult();
        // The to srid for XY
        public Int32    FromEpsgXY               { get; set; }
        public Int32    ToEpsgXY                 { get; set; }
        public Int32    FromEpsgZ                { get; set; }
        public Int32    ToEpsgZ                  { get; set; }
        public List<CoordinateToOperate> Coordinates      { get; set; }

        public ExecuteCoordinateOperationCommand()
            : base()
        {
            // All four codes start at 0 and the coordinate list starts empty, so Encode writes a
            // valid count on a fresh instance.
            this.FromEpsgXY = 0;
            this.ToEpsgXY = 0;
            this.FromEpsgZ = 0;
            this.ToEpsgZ = 0;
            this.Coordinates = new List<CoordinateToOperate>();
        }

        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }

        ////////////////////////////////////////////
        public override ICommandResult Result
        {
            get
            {
                return m_result;
            }
        }

        public override CommandIds CommandId
        {
            get { return CommandIds.EXECUTE_COORDINATE_OPERATIONS ;}
        }

        /// <summary>
        /// The result is written before the command's own fields. Decode depends on this, so moving
        /// it changes the layout for both sides.
        /// </summary>
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            
            m_result.Encode(stream);

            stream.Write(this.FromEpsgXY);
            stream.Write(this.ToEpsgXY);
            stream.Write(this.FromEpsgZ);
            stream.Write(this.ToEpsgZ);
            // Writes the coordinate count followed by six doubles per coordinate. Two coordinates
            // give a count of 2 followed by 12 doubles, in the order x, y, z, xOperated,
            // yOperated, zOperated.
            stream.Write(this.Coordinates.Count);
            foreach (CoordinateToOperate coord in this.Coordinates)
            {
                stream.Write(coord.x);
                stream.Write(coord.y);
                stream.Write(coord.z);
                stream.Write(coord.xOperated);
                stream.Write(coord.yOperated);
                stream.Write(coord.zOperated);
            }
        }

        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            m_result.Decode(stream);
            // One int local is reused for all four EPSG codes and then for the coordinate count.
            int i32;
            stream.Read(out i32);
            this.FromEpsgXY = i32;
            stream.Read(out i32);
            this.ToEpsgXY = i32;
            stream.Read(out i32);
            this.FromEpsgZ = i32;
            stream.Read(out i32);
            this.ToEpsgZ = i32;
            // Clearing first makes a decode into a reused command replace the old coordinates
            // instead of appending to them.
            this.Coordinates.Clear();
            stream.Read(out i32);
            for (int i = 0; i < i32; i++)
            {
                // Each of the six doubles is read in the same order Encode writes them, into a new
                // coordinate that is added to the list.
                double d;
                CoordinateToOperate coord = new CoordinateToOperate();
                stream.Read(out d); coord.x = d;
                stream.Read(out d); coord.y = d;
                stream.Read(out d); coord.z = d;
                stream.Read(out d); coord.xOperated = d;
                stream.Read(out d); coord.yOperated = d;
                stream.Read(out d); coord.zOperated = d;
                this.Coordinates.Add(coord);
            }
        }
    }

    public class ExecuteCoordinateOperationCommandResult : ICommandResult
    {
        public ExecuteCoordinateOperationCommandResult()
            : base()
        {
            // The error code starts at 0 and the list starts empty.
            this.ErrorCode = 0;
            this.Coordinates = new List<CoordinateToOperate>();
        }
        
        /// <summary>
        /// Writes the error code, then the coordinate count, then six doubles per coordinate, using
        /// the same per-coordinate layout as the command's own list.
        /// </summary>
        public void Encode(BinaryStream stream)
        {
            stream.Write(ErrorCode);
            stream.Write(this.Coordinates.Count);
            foreach (CoordinateToOperate coord in this.Coordinates)
            {
                stream.Write(coord.x);
                stream.Write(coord.y);
                stream.Write(coord.z);
                stream.Write(coord.xOperated);
                stream.Write(coord.yOperated);
                stream.Write(coord.zOperated);
            }
        }

        public void Decode(BinaryStream stream)
        {
            int er = 0;
            stream.Read(out er);
            ErrorCode = er;
            // Clearing the list first means a decode into a reused result does not accumulate
            // coordinates.
            this.Coordinates.Clear();
            // The local that held the error code is reused to hold the coordinate count, and that
            // count drives the loop below.
            stream.Read(out er);
            for (int i = 0; i < er; i++)
            {
                double d;
                CoordinateToOperate coord = new CoordinateToOperate();
                stream.Read(out d); coord.x = d;
                stream.Read(out d); coord.y = d;
                stream.Read(out d); coord.z = d;
                stream.Read(out d); coord.xOperated = d;
                stream.Read(out d); coord.yOperated = d;
                stream.Read(out d); coord.zOperated = d;
                this.Coordinates.Add(coord);
            }
        }
        
        #region data

        public int ErrorCode { get; set; }
        public List<CoordinateToOperate> Coordinates { get; set; }

        #endregion
    }
} // Commands
