/*
 * Vertical curve at one intersection point of a profile. It stores the station, elevation, curve
 * length, radius and curve type given at construction. GetPoint and GetVertPoint both give station
 * as x and elevation as y. GetVerticalCurve returns the stored values unchanged. Every horizontal
 * query and GetVerticalCurveStartEnd throw NotImplementedException, so callers must use this type
 * only for vertical data.
 */
using Bentley.Geometry;
using Bentley.Geometry.Common;
using Integrator5Lib;

namespace iModelImportExport
{
    class MyQtmCurveSection : IQtmCurveSection, IMyQtmSection
    {
        private double m_station;
        private double m_elevation;
        private double m_radius;
        private double m_length;
        private curveType m_ct;

        public MyQtmCurveSection (double station, double elevation, double radius, double length, curveType ct)
        {
            m_station = station;
            m_elevation = elevation;
            m_radius = radius;
            m_length = length;
            m_ct = ct;
        }

        public void GetVerticalCurve(out double station, out double elevation, out double length, out double radius, out curveType ct)
        {
            station = m_station;
            elevation = m_elevation;
            length = m_length;
            radius = m_radius;
            ct = m_ct;
        }

        public void GetPoint(out double x, out double y, out double z)
        {
            // x carries station and y carries elevation, so this is a profile point and not a plan
            // point; z is always zero.
            x = m_station;
            y = m_elevation;
            z = 0.0;
        }

        /// <summary>
        /// The curve runs symmetrically about its intersection point, so it starts half its length before it.
        /// </summary>
        public void GetSectionStations(out double staStart, out double staLen, out double staHeight, out double landheight)
        {
            // For example, station 500 with length 100 starts at 450 and runs 100 to station 550.
            staStart = m_station - m_length / 2.0;
            staLen = m_length;
            staHeight = m_elevation;
            // No ground height is held, so the land height repeats the elevation.
            landheight = m_elevation;
        }

        /// <summary>
        /// The elevations at the curve's ends need the neighbouring grades, which a section does not hold.
        /// </summary>
        public void GetVerticalCurveStartEnd(out double sstart, out double zstart, out double send, out double zend)
        {
            throw new System.NotImplementedException();
        }

        public void GetSpiral(spiralType whichSpiral, out double startX, out double startY, out double endX, out double endY, out double length, out double radiusStart, out double radiusEnd, out bool clockwise)
        {
            throw new System.NotImplementedException();
        }

        public void GetCurve(out double startX, out double startY, out double endX, out double endY, out double centreX, out double centreY, out double length, out double radius, out bool clockwise)
        {
            throw new System.NotImplementedException();
        }

        public void GetLine(out double startX, out double startY, out double endX, out double endY)
        {
            throw new System.NotImplementedException();
        }

        #region IMyQtmSection Members

        /// <summary>
        /// Gives the same station and elevation as GetPoint, without the unused z.
        /// </summary>
        public void GetVertPoint(out double station, out double elevation)
        {
            station = m_station;
            elevation = m_elevation;
        }

        #endregion
    }
}
