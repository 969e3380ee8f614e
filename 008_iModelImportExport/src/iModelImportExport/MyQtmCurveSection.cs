using Bentley.Geometry;
using Bentley.Geometry.Common;
using Integrator5Lib;

namespace iModelImportExport
{
    /// <summary>
    /// Vertical intersection point with a curve: station, elevation, radius, length and curve type.
    /// </summary>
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

        #region IMyQtmSection Members

        /// <summary>
        /// Only station and elevation are exposed, so callers can read curved and plain points in
        /// the same way.
        /// </summary>
        public void GetVertPoint(out double station, out double elevation)
        {
            station = m_station;
            elevation = m_elevation;
        }

        #endregion
    }
}
