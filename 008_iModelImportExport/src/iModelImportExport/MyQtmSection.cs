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

        #region IMyQtmSection Members

        public void GetVertPoint(out double station, out double elevation)
        {
            station = m_station;
            elevation = m_elevation;
        }

        #endregion
    }
}
