/*
 * Results of IQtmLine.HasWidth; the explicit values 0, 1 and 2 fix the integers passed across COM.
 */
namespace FeatureImporterLib
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("0F09CB2A-B038-416F-9BEC-72892E2DECD9")]
    public enum WidthState
    {
        NoWidth = 0,
        ConstantWidth = 1,
        VariableWidth = 2
    }
}
