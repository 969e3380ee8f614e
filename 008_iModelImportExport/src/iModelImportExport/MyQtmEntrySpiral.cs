/*
 * Entry spiral of a horizontal transition, passing its length as the entry length and zero as the
 * exit length. GetEndPoint gives the point where it meets a following arc, which MyQtmArc.CanMerge
 * checks. GetSweepAngle and GetEntryRay are read from the spiral's bearings and placement.
 */
using Bentley.Geometry;
using Bentley.Geometry.Common;

namespace iModelImportExport
{
    class MyQtmEntrySpiral : MyQtmTransition
    {
        private TransitionSpiral m_geom;

        public MyQtmEntrySpiral (double x, double y, double z, double radius, bool clockwise, double entrySpiralLength, TransitionSpiral geom)
            : base (x, y, z, radius, clockwise, entrySpiralLength, 0.0)
        {
            m_geom = geom;
        }

        public double Length { get { return m_entrySpiralLength; } }

        public DPoint3d GetEndPoint()
        {
            return m_geom.PointAtFraction(m_geom.GetActiveEndFraction());
        }

        public double GetSweepAngle()
        {
            if (m_clockwise)
            {
                // The bearing change is negated for clockwise spirals, so the two turn directions
                // come out with opposite signs.
                return (m_geom.GetEndBearing() - m_geom.GetStartBearing()).Radians * -1;
            }
            else
            {
                return (m_geom.GetEndBearing() - m_geom.GetStartBearing()).Radians;
            }
        }

        public DRay3d GetEntryRay()
        {
            DVector3d transitionOrientation;
            DVector3d ignored;
            DPoint3d ignored2;
            ((PlacementZX)m_geom.GetPlacement()).GetOriginZX(out ignored2, out ignored, out transitionOrientation);

            // The ray starts at the active start point and heads at the placement's third vector
            // angle plus the start bearing; no sign flip is made for the placement's z direction.
            DPoint3d rayOrigin = m_geom.PointAtFraction(m_geom.GetActiveStartFraction());
            DVector3d rayDirection = DVector3d.FromPolar(1.0, transitionOrientation.AngleXY + m_geom.GetStartBearing());
            return new DRay3d(ref rayOrigin, ref rayDirection);
        }
    }
}
