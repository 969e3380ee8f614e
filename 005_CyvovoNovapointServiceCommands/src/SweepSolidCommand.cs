using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Sweep a solid into the Novapoint terrain. If a solid of the same name already exists it will be cut by the solid otherwise 
    /// the solid is added to the solid list.
    /// The sweeping is done along a 2D path which is the cross section for a volume or the path for a 3D object.
    /// </summary>
    /// <example language="csharp" title="Code creating a solid in Microstation that will be swept">
    /// MensConstr:InitializeConstruitProcess -type 2 -name &quot;ESQ_SONDAGES.2021-07-07.69645&quot;
    /// MensConstr:Settings -back -horiz_justif right_justify -horiz_break linebreak -height 1000 -keep_text
    /// MensConstr:Settings -mode equal
    /// MensConstr:StartLine
    /// MensConstr:Append -list 500.33,1005.99,0   -1024.28,1000.00,-20.00
    /// MensConstr:Append -list -1024.28,1000.00,-20.00   -1028.69,998.61,0.00
    /// MensConstr:Append -list -1028.69,998.61,0.00   -478.77,584.43,0.00
    /// MensConstr:Append -list -478.77,584.43,0.00   500.33,1005.99,0.00
    /// MensConstr:Append -list 500.33,1005.99,0.00  500.33,1005.99,0.00
    /// MensConstr:Settings -norestart
    /// MensConstr:StartLine
    /// MensConstr:Append -list -1518.80,176.08,0.00   972.77,1313.44,0.00
    /// MensConstr:Append -list 972.77,1313.44,0.00  3198.49,-147.26,0.00
    /// MensConstr:Append -list 3198.49,-147.26,0.00   4047.47,-625.56,0.00
    /// MensConstr:Append -list 4047.47,-625.56,0.00   -1518.80,176.08,0.00
    /// MensConstr:EndLine
    /// MensConstr:ExecuteProcess
    /// MensConstr:Close
    /// 
    /// After sweeping 
    /// </code>
    /// </example>
    /// <example language="csharp" title="Code to sweep a solid along a line.">
    /// Session s = new Session();
    /// CommandInvokerStrategy invokerStrategy = new CommandInvokerStrategy(s);
    /// var cmd = new SweepSolidCommand();
    /// cmd.Mode = SweepSolidCommand.CommandMode.CROSS_SECTION;
    /// cmd.SweepTaskGuid = new Guid(&quot;207C81B2-B2F9-4415-80A1-861DF2835CD9&quot;);
    /// cmd.CrossSection.Add(new SweepSolidCommand.Point2D(500.33, 1005.99));
    /// cmd.CrossSection.Add(new SweepSolidCommand.Point2D(-1024.28, 1000.00));
    /// cmd.CrossSection.Add(new SweepSolidCommand.Point2D(-1028.69, 998.61));
    /// cmd.CrossSection.Add(new SweepSolidCommand.Point2D(-478.77, 584.43));
    /// invokerStrategy.Invoke(cmd);
    /// </example>
    public class SweepSolidCommand:NovapointCommandBase
    {
        /// <summary>
        /// Mode is written as UInt32, so these numeric values are part of the wire format and must
        /// stay the same.
        /// </summary>
        public enum CommandMode : UInt32
        {
            CROSS_SECTION = 1,
            CROSS_SECTION_AND_PATH = 2
        };

        /// <inheritdoc />
        public override ICommandResult Result => m_result;
        /// <inheritdoc />
        public override CommandIds CommandId => CommandIds.SWEEP_SOLID;

        /// <summary>Flag to sweep the object in several mode.</summary>
        public  CommandMode Mode { get; set; } = CommandMode.CROSS_SECTION;
        /// <summary>List of 2D points given the shape of the solid to be swept.</summary>
        public List<Point2D> CrossSection { get; set; }
        /// <summary>Guid of the Task where the solid is located.</summary>
        public Guid SweepTaskGuid { get { return m_sweepTaskGuid; } set { m_sweepTaskGuid = value; } }
        /// <summary>
        /// A plain value pair; Encode writes x then y for each vertex.
        /// </summary>
        public struct Point2D { 
            /// <summary>x position</summary>
            public double x;
            /// <summary>y position</summary>
            public double y;
            /// <summary>Constructor for the point.</summary>
            /// <param name="_x">x position</param>
            /// <param name="_y">y position</param>
            public Point2D(double _x, double _y) { x = _x; y = _y;  }
        }

        private Guid m_sweepTaskGuid = Guid.Empty;
        private SweepSolidCommandResult  m_result = new SweepSolidCommandResult();

        #region Command implementation
        /// <inheritdoc />
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            invokerStrategy.Invoke(this);
        }
        #endregion Command Implementation

        #region Streaming
        /// <inheritdoc />
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // The mode is cast to UInt32 so it is always written as four bytes.
            stream.Write((UInt32) Mode);

            // The GUID uses the Guid overload, not a string.
            stream.Write(m_sweepTaskGuid);
            // A null CrossSection is sent as zero vertices, since the property has no initializer.
            var nbVtx = CrossSection == null ? 0 : CrossSection.Count;
            // No result is written, and Decode reads none.
            stream.Write(nbVtx);
            if (nbVtx > 0)
            {
                foreach (var v in CrossSection)
                {
                    stream.Write(v.x);
                    stream.Write(v.y);
                }
            }
        }

        /// <inheritdoc />
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);

            UInt32 tmp;
            stream.Read(out tmp);
            // The mode is read first but assigned after the GUID; both reads follow Encode's
            // order.
            stream.Read(out m_sweepTaskGuid);

            // An unknown number is cast as is, without any check, into CommandMode.
            Mode = (CommandMode) tmp;

            int n;
            stream.Read(out n);
            // The list is cleared only if it exists; with zero points a null list stays null.
            if (CrossSection != null)
            {
                CrossSection.Clear();
            }
            if (n > 0)
            {
                if (CrossSection == null)
                {
                    // The list is created only when there are points to add, and sized to the
                    // count.
                    CrossSection = new List<Point2D>(n);
                }
                for (int i = 0; i < n; ++i)
                {
                    double x, y;
                    stream.Read(out x);
                    stream.Read(out y);
                    CrossSection.Add(new Point2D(x, y));
                }
            }
        }
        #endregion Streaming
    }
}
