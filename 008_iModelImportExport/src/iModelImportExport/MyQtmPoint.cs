/*
 * Gives the interop library a fixed 3D point that returns exactly the coordinates it was built
 * with.
 */
using Integrator5Lib;

namespace iModelImportExport
{
    class MyQtmPoint : IQtmPoint
    {
        private double m_x;
        private double m_y;
        private double m_z;

        public MyQtmPoint (double x, double y, double z)
        {
            m_x = x;
            m_y = y;
            m_z = z;
        }

        public void GetPoint(out double x, out double y, out double z)
        {
            x = m_x;
            y = m_y;
            z = m_z;
        }
    }
}
