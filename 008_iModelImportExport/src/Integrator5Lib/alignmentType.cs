/*
 * Alignment kinds from IQtmAlignment3.GetAlignmentType, implicitly numbered 0 to 7, so reordering
 * changes the values that cross COM.
 */
using System;
using System.Runtime.InteropServices;

namespace Integrator5Lib
{
    [Guid("12567477-E71B-4C6D-B529-C75A8678AF0C")]
    public enum alignmentType
    {
        unknownAlignmentType,
        curvalinear,
        control_line,
        linear_feature,
        quick_seed,
        geometric,
        geometric_vertical,
        twoD_corridor
    }
}
