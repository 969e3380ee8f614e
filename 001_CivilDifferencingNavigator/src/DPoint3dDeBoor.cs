/*
 * A mutable three-component point of doubles with component-wise addition, subtraction and scalar
 * scaling. Each operator builds a new instance and leaves its operands unchanged; as a class, a
 * null operand throws NullReferenceException.
 */
using Bentley.Geometry;

namespace CivilDifferencingNavigator
{
    internal class DPoint3dDeBoor
    {
        // Members
        public double x;
        public double y;
        public double z;

        /// <summary>
        /// Starts at the origin; the operators create this and then overwrite every component.
        /// </summary>
        public DPoint3dDeBoor()
        {
            x = 0;
            y = 0;
            z = 0;
        }

        public DPoint3dDeBoor(double X, double Y, double Z)
        {
            x = X;
            y = Y;
            z = Z;
        }

        public static DPoint3dDeBoor operator + (DPoint3dDeBoor pt1, DPoint3dDeBoor pt2)
        {
            DPoint3dDeBoor ptSum = new DPoint3dDeBoor();
                
            ptSum.x = pt1.x + pt2.x;
            ptSum.y = pt1.y + pt2.y;
            ptSum.z = pt1.z + pt2.z;

            return ptSum;

        }

        public static DPoint3dDeBoor operator - (DPoint3dDeBoor pt1, DPoint3dDeBoor pt2)
        {
            DPoint3dDeBoor ptDiff = new DPoint3dDeBoor();

            ptDiff.x = pt1.x - pt2.x;
            ptDiff.y = pt1.y - pt2.y;
            ptDiff.z = pt1.z - pt2.z;

            return ptDiff;

        }

        public static DPoint3dDeBoor operator * (DPoint3dDeBoor pt, double val)
        {
            DPoint3dDeBoor ptX = new DPoint3dDeBoor();

            ptX.x = pt.x * val;
            ptX.y = pt.y * val;
            ptX.z = pt.z * val;

            return ptX;

        }

        /// <summary>
        /// Lets the scalar come first, so 2.0 * p equals p * 2.0; for example (1,2,3) gives
        /// (2,4,6).
        /// </summary>
        public static DPoint3dDeBoor operator * ( double val, DPoint3dDeBoor pt)
        {
            DPoint3dDeBoor ptX = new DPoint3dDeBoor();

            ptX.x = pt.x * val;
            ptX.y = pt.y * val;
            ptX.z = pt.z * val;

            return ptX;

        }

        /// <summary>
        /// Uses double division, so a zero val yields infinities or NaN rather than an exception.
        /// </summary>
        public static DPoint3dDeBoor operator / (DPoint3dDeBoor pt, double val)
        {
            DPoint3dDeBoor ptX = new DPoint3dDeBoor();

            ptX.x = pt.x / val;
            ptX.y = pt.y / val;
            ptX.z = pt.z / val;

            return ptX;

        }

        /// <summary>
        /// Divides each component of pt by val, like the other overload; 2 / (4,6,8) gives (2,3,4).
        /// </summary>
        public static DPoint3dDeBoor operator / (double val, DPoint3dDeBoor pt)
        {
            DPoint3dDeBoor ptX = new DPoint3dDeBoor();

            ptX.x = pt.x / val;
            ptX.y = pt.y / val;
            ptX.z = pt.z / val;

            return ptX;

        }

    }
}
