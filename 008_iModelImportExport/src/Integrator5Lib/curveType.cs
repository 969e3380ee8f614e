/*
 * Vertical curve kinds from GetVerticalCurve; numbering starts at 1, so 0 matches no member.
 */
namespace Integrator5Lib
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("8BBA93EC-627C-41EF-97BC-65BB8499CB02")]
    public enum curveType
    {
        circular = 1,
        parabolic = 2
    }
}
