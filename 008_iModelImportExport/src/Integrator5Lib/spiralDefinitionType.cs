/*
 * Spiral forms from GetSpiralDefinitionType, implicitly numbered from 0 for clothoid to 3.
 */
namespace Integrator5Lib
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("29620257-152A-453C-8928-C5124AC6E909")]
    public enum spiralDefinitionType
    {
        clothoid,
        bloss,
        cubic,
        cubicparabola
    }
}
