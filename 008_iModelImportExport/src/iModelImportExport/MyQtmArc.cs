/*
 * Arc part of a horizontal transition. It keeps the circular arc and the fraction range of it that
 * is in use, and its base spiral lengths are both zero. The CanMerge overloads test whether a
 * neighbouring entry or exit spiral joins this arc. A spiral joins when its end point meets the
 * used range within the spiral merge tolerance, its radius matches and its direction matches.
 * GetSweepAngle gives the turn of the used part only.
 */
using System;
using Bentley.Geometry;
using Bentley.Geometry.Common;

namespace iModelImportExport
{
    class MyQtmArc : MyQtmTransition
    {
        private ICircularArc m_geom;
        private double m_startFraction;
        private double m_endFraction;

        public MyQtmArc (double x, double y, double z, double radius, bool clockwise, ICircularArc geom, double startFraction, double endFraction)
            : base (x, y, z, radius, clockwise, 0.0, 0.0)
        {
            m_geom = geom;
            m_startFraction = startFraction;
            m_endFraction = endFraction;
        }

        /// <summary>
        /// The entry spiral's end must meet the arc at its start fraction, so the spiral comes
        /// before the arc.
        /// </summary>
        public bool CanMerge(MyQtmEntrySpiral entrySpiral)
        {
            DPoint3d endPoint = entrySpiral.GetEndPoint();

            if (
                ((CircularArc)m_geom).PointAtFraction(m_startFraction).Distance(ref endPoint) < Common.SpiralMergeTolerance &&
                Math.Abs(m_radius - entrySpiral.Radius) < Common.Tolerance &&
                Clockwise == entrySpiral.Clockwise
                )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The exit spiral's start must meet the arc at its end fraction, so the spiral comes after
        /// the arc.
        /// </summary>
        public bool CanMerge(MyQtmExitSpiral exitSpiral)
        {
            DPoint3d startPoint = exitSpiral.GetStartPoint();

            if (((CircularArc)m_geom).PointAtFraction(m_endFraction).Distance(ref startPoint) < Common.SpiralMergeTolerance &&
                Math.Abs(m_radius - exitSpiral.Radius) < Common.Tolerance &&
                Clockwise == exitSpiral.Clockwise
               )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public double GetSweepAngle()
        {
            IPlacement ignoredPlacement = null;
            double ignoredRadius = double.NaN;
            Angle ignoredStartBearing;
            Angle sweepAngle;
            m_geom.GetCircularArc(out ignoredPlacement, out ignoredRadius, out ignoredStartBearing, out sweepAngle);

            // Scales the full sweep by the used fraction: a 1.2 rad arc used from 0.25 to 0.75
            // gives 0.6 rad.
            return sweepAngle.Radians * (m_endFraction - m_startFraction);
        }
    }
}
