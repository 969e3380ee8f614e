/*
 * Exit spiral of a horizontal transition, passing zero as the entry length and its length as the
 * exit length. GetStartPoint gives the point where it meets a preceding arc, which
 * MyQtmArc.CanMerge checks. GetSweepAngle and GetExitRay are read from the spiral's bearings and
 * placement.
 */
using Bentley.Geometry;
using Bentley.Geometry.Common;

namespace iModelImportExport
{
    class MyQtmExitSpiral : MyQtmTransition
    {
        private TransitionSpiral m_geom;

        public MyQtmExitSpiral (double x, double y, double z, double radius, bool clockwise, double exitSpiralLength, TransitionSpiral geom)
            : base (x, y, z, radius, clockwise, 0.0, exitSpiralLength)
        {
            m_geom = geom;
        }

        public double Length { get { return m_exitSpiralLength; } }

        public DPoint3d GetStartPoint()
        {
            return m_geom.PointAtFraction(m_geom.GetActiveStartFraction());
        }

        public double GetSweepAngle()
        {
            if (m_clockwise)
            {
                // The bearing change is negated for clockwise spirals, the same rule as the entry
                // spiral.
                return (m_geom.GetEndBearing() - m_geom.GetStartBearing()).Radians * -1;
            }
            else
            {
                return (m_geom.GetEndBearing() - m_geom.GetStartBearing()).Radians;
            }
        }

        /// <summary>
        /// The ray leaves from the active end of the spiral, heading along the X axis angle plus
        /// the end bearing.
        /// </summary>
        public DRay3d GetExitRay()
        {
            DVector3d transitionOrientation;
            DVector3d zAxis;
            DPoint3d origin;
            ((PlacementZX)m_geom.GetPlacement()).GetOriginZX(out origin, out zAxis, out transitionOrientation);

            Angle sweep = m_geom.GetEndBearing();
            // A placement whose z axis points down mirrors the spiral, so the end bearing is
            // turned the other way before being added to the X axis angle.
            if (zAxis.z < 0)
            {
                sweep *= -1;
            }

            DPoint3d rayOrigin = m_geom.PointAtFraction(m_geom.GetActiveEndFraction());
            DVector3d rayDirection = DVector3d.FromPolar(1.0, transitionOrientation.AngleXY + sweep);
            return new DRay3d (ref rayOrigin, ref rayDirection);
        }
    }
}
