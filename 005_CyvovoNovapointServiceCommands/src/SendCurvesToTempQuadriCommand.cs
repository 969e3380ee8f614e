using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.Service.Streaming;

namespace Cyvovo.Novapoint.Service.Commands
{
    /// <summary>
    /// Command to send curves to the temp quadri (Given Point / Given Line) of EDMSPC.
    /// </summary>
    /// <example language="csharp" title="Code to send 2 curves to the temp quadri in EDMSPC.">
    /// Session s = new Session();
    /// CommandInvokerStrategy invokerStrategy = new CommandInvokerStrategy(s);
    /// var guid = Guid.NewGuid();
    /// var cmd = new SendCurvesToTempQuadriCommand();
    ///
    /// Polyline curve1 = new Polyline();
    /// Polyline curve2 = new Polyline();
    /// 
    /// curve1.Points.Add(new Point(0, 0)); curve1.Points.Add(new Point(200, 0));
    /// curve2.Points.Add(new Point(0, 0)); curve2.Points.Add(new Point(0, 100));
    /// 
    /// cmd.Curves.Add(curve1);
    /// cmd.Curves.Add(curve2);
    /// 
    /// cmd.GUID = guid.ToString();
    /// invokerStrategy.Invoke(cmd);
    /// </example>
    public class SendCurvesToTempQuadriCommand : NovapointCommandBase
    {
        #region Command implementation

        /// <inheritdoc />
        public override void Invoke(ICommandInvokerStrategy invokerStrategy)
        {
            // The invoker strategy sends this command; the reply is decoded into the result
            // exposed by Result.
            invokerStrategy.Invoke(this);
        }

        /// <inheritdoc />
        public override ICommandResult Result => m_result;

        /// <inheritdoc />
        public override CommandIds CommandId => CommandIds.SEND_CURVES_TEMP_QUADRI;
        #endregion Command implementation

        #region Streaming

        /// <inheritdoc />
        public override void Encode(BinaryStream stream)
        {
            base.Encode(stream);
            // The GUID is written as a plain string, with no parsing or check, so any text,
            // including the empty default, is sent.
            stream.Write(m_GUID);
            // A curve count precedes the curves so Decode knows how many polylines to read.
            stream.Write(m_curves.Count);
            foreach (var curve in m_curves)
            {
                curve.Encode(stream);
            }
            // The result follows the curves in the same message; Decode reads it last.
            m_result.Encode(stream);
        }

        /// <inheritdoc />
        public override void Decode(BinaryStream stream)
        {
            base.Decode(stream);
            string tmp;
            stream.Read(out tmp);
            // Unlike other commands here, this GUID stays a string and is not parsed into a Guid,
            // so invalid text does not throw.
            m_GUID = tmp;

            // Old curves are removed before the decoded ones are added.
            m_curves.Clear();
            int nbCurves;
            stream.Read(out nbCurves);
            for (int i = 0; i < nbCurves; ++i)
            {
                var curve = new Polyline();
                curve.Decode(stream);
                m_curves.Add(curve);
            }

            m_result.Decode(stream);
        }
        #endregion Streaming

        #region Properties

        /// <summary>Unique used to made the link between the data in the Temp Quadri and the job.</summary>
        public string GUID
        {
            get => m_GUID;
            set => m_GUID = value;
        }

        /// <summary>List of curves that are stored in the temp quadri.</summary>
        public List<Polyline> Curves
        {
            // The getter returns the live list, so callers add curves straight into the list that
            // will be encoded.
            get => m_curves;
            set => m_curves = value;
        }
        #endregion Properties

        #region Fields
        /// <summary>
        /// Fields start non-null so Encode works on a freshly built command.
        /// </summary>
        private string m_GUID = string.Empty;
        private List<Polyline> m_curves = new List<Polyline>();
        private SendCurvesToTempQuadriCommandResult m_result = new SendCurvesToTempQuadriCommandResult();
        #endregion Fields
   
    }
}
