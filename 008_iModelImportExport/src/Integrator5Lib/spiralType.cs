/*
 * In or out spiral selector; the @ prefix lets the keywords in and out serve as member names.
 */
namespace Integrator5Lib
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("1E9E9387-C2BE-49EE-B3F5-46365E43F77C")]
    public enum spiralType
    {
        @in,
        @out
    }
}
