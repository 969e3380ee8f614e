using Integrator5Lib;

namespace iModelImportExport
{
    /// <summary>
    /// Base for horizontal transition elements: a point, radius, turning direction and the lengths
    /// of the entry and exit spirals.
    /// </summary>
    class MyQtmTransition : IQtmTransitionDetail
    {
        protected double m_x;
        protected double m_y;
        protected double m_z;
        protected double m_radius;
        protected bool m_clockwise;
        protected double m_entrySpiralLength;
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

        /// <summary>
        /// Every spiral is reported as a clothoid, whatever spiral type is passed in.
        /// </summary>
        public void GetSpiralDefinitionType(spiralType st, out spiralDefinitionType sdf)
        {
            sdf = spiralDefinitionType.clothoid;
        }

        public double Radius { get { return m_radius; } }
        public bool Clockwise { get { return m_clockwise; } }
    }
}
