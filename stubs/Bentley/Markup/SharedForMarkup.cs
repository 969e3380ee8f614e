// Stand-in for pieces of the outside framework that the markup manager (003 src/Markup) names and
// other units also name: the dialog information attribute (Bentley.UI.Attributes) and the 3D point
// (Bentley.GeometryNET). Only the members the markup manager uses.
using System;

namespace Bentley.UI.Attributes
{
    [Flags]
    public enum DialogInformationStatus
    {
        None = 0,
        OutsideOfTransactionOK = 1,
        OfflineReferenceOK = 2,
    }

    /// <summary>Describes a dialog to the host: its English title, status and source file.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DialogInformationAttribute : Attribute
    {
        public string EnglishTitle { get; set; }
        public DialogInformationStatus Status { get; set; }
        public string SourceFile { get; set; }
    }
}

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
