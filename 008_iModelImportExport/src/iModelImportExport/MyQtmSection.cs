using Bentley.Geometry;
using Bentley.Geometry.Common;
using Integrator5Lib;

namespace iModelImportExport
{
    /// <summary>
    /// Vertical intersection point with no curve; only station and elevation are stored.
    /// </summary>
    class MyQtmSection : IQtmSection, IMyQtmSection
    {
        private double m_station;
        private double m_elevation;

        public MyQtmSection (double station, double elevation)
        {
            m_station = station;
            m_elevation = elevation;
        }

        /// <summary>
        /// Station as x and elevation as y, as GetVertPoint gives them; z is zero.
        /// </summary>
        public void GetPoint(out double x, out double y, out double z)
        {
            x = m_station;
            y = m_elevation;
            z = 0.0;
        }

        /// <summary>
        /// A plain intersection point: it starts at its station, has no length, and its height is its
        /// elevation (no ground height is known, so the land height is the same).
        /// </summary>
        public void GetSectionStations(out double staStart, out double staLen, out double staHeight, out double landheight)
        {
            staStart = m_station;
            staLen = 0.0;
            staHeight = m_elevation;
            landheight = m_elevation;
        }

        #region IMyQtmSection Members

        public void GetVertPoint(out double station, out double elevation)
        {
            station = m_station;
            elevation = m_elevation;
        }

        #endregion
    }
}
