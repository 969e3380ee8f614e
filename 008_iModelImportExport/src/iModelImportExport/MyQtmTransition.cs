/*
 * Base for horizontal transition parts: a point, a radius, a turn direction and entry and exit
 * spiral lengths. The arc passes zero for both lengths, and each spiral fills in only its own
 * length. Spiral, curve and spiral-type queries are answered from the stored values. Any
 * coordinate that depends on the tangents comes back as NaN. The line, vertical, spiral IP and
 * bearing queries throw NotImplementedException, so callers must not ask a transition for them.
 */
using Integrator5Lib;

namespace iModelImportExport
{
    class MyQtmTransition : IQtmTransitionDetail
    {
        /// <summary>
        /// The point given at construction and returned unchanged by GetPoint.
        /// </summary>
        protected double m_x;
        protected double m_y;
        protected double m_z;
        protected double m_radius;
        protected bool m_clockwise;
        /// <summary>
        /// Zero when the subclass is not an entry spiral.
        /// </summary>
        protected double m_entrySpiralLength;
        /// <summary>
        /// Zero when the subclass is not an exit spiral.
        /// </summary>
        protected double m_exitSpiralLength;

        public MyQtmTransition (double x, double y, double z, double radius, bool clockwise, double entrySpiralLength, double exitSpiralLength)
        {
            m_x = x;
            m_y = y;
            m_z = z;
            m_radius = radius;
            m_clockwise = clockwise;
            m_entrySpiralLength = entrySpiralLength;
            m_exitSpiralLength = exitSpiralLength;
        }

        public void GetPoint(out double x, out double y, out double z)
        {
            x = m_x;
            y = m_y;
            z = m_z;
        }

        public void GetSpiralDefinitionType(spiralType st, out spiralDefinitionType sdf)
        {
            // Every spiral is reported as a clothoid, whichever spiral is asked for.
            sdf = spiralDefinitionType.clothoid;
        }

        /// <summary>
        /// The entry (in) or exit (out) spiral: its length, its radius running from straight (0) to the arc's
        /// radius or back, and the turn. Its end coordinates depend on the tangents, which a transition does
        /// not hold, so they are NaN.
        /// </summary>
        public void GetSpiral(spiralType whichSpiral, out double startX, out double startY, out double endX, out double endY, out double length, out double radiusStart, out double radiusEnd, out bool clockwise)
        {
            startX = startY = endX = endY = double.NaN;
            // Any spiralType other than @in is treated as the exit spiral.
            if (whichSpiral == spiralType.@in)
            {
                length = m_entrySpiralLength;
                radiusStart = 0.0;
                radiusEnd = m_radius;
            }
            else
            {
                // For example, radius 300 gives an exit spiral running from 300 back to 0
                // (straight).
                length = m_exitSpiralLength;
                radiusStart = m_radius;
                radiusEnd = 0.0;
            }
            clockwise = m_clockwise;
        }

        /// <summary>
        /// The arc's radius and turn. Its end and centre coordinates and its length depend on the tangents,
        /// which a transition does not hold, so they are NaN.
        /// </summary>
        public void GetCurve(out double startX, out double startY, out double endX, out double endY, out double centreX, out double centreY, out double length, out double radius, out bool clockwise)
        {
            startX = startY = endX = endY = centreX = centreY = length = double.NaN;
            radius = m_radius;
            clockwise = m_clockwise;
        }

        /// <summary>
        /// No straight part is held, so this and the queries below are not served.
        /// </summary>
        public void GetLine(out double startX, out double startY, out double endX, out double endY)
        {
            throw new System.NotImplementedException();
        }

        public void GetSectionStations(out double staStart, out double staLen, out double staHeight, out double landheight)
        {
            throw new System.NotImplementedException();
        }

        public void GetVerticalCurve(out double station, out double elevation, out double length, out double radius, out curveType ct)
        {
            throw new System.NotImplementedException();
        }

        public void GetVerticalCurveStartEnd(out double sstart, out double zstart, out double send, out double zend)
        {
            throw new System.NotImplementedException();
        }

        public void GetSpiralIP(spiralType whichSpiral, out double x, out double y, out double z)
        {
            throw new System.NotImplementedException();
        }

        public void GetSpiralBearing(spiralType st, bearingOrigin borigin, bool clockwise, out double startRadians, out double endRadians)
        {
            throw new System.NotImplementedException();
        }

        public void GetCurveBearing(bearingOrigin borigin, bool clockwise, out double startRadians, out double endRadians, out double midArcX, out double midArcY)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Read by MyQtmArc.CanMerge to compare radius and direction with a neighbouring spiral.
        /// </summary>
        public double Radius { get { return m_radius; } }
        public bool Clockwise { get { return m_clockwise; } }
    }
}
