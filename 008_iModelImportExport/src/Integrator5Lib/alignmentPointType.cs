/*
 * Line of an alignment chosen for EnumAlignment, numbered 0 to 6; the final member, valued 7,
 * equals the count of members before it.
 */
namespace Integrator5Lib
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("C6AE1527-6580-4E81-AE1D-70DD9EBBC055")]
    public enum alignmentPointType
    {
        centre,
        pavementEdge1,
        pavementEdge2,
        leftPt,
        rightPt,
        leftEdge,
        rightEdge,
        alignmentPointTypeEND_ENUM_MARKER
    }
}
