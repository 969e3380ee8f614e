// Stand-in for pieces of the outside framework that the markup manager (003 src/Markup) names and
// other units also name: the 3D point (Bentley.GeometryNET). Only the members the markup manager uses.
// (The dialog information attribute it names, Bentley.UI.Attributes, is in ../DgnDisplay/UIWpfForDgnDisplay.cs.)
using System;

namespace Bentley.GeometryNET
{
    public struct DPoint3d
    {
        public double X;
        public double Y;
        public double Z;

        public DPoint3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
