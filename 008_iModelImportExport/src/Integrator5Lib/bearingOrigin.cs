/*
 * Reference direction for the bearing methods, numbered from north at 0 to west at 3.
 */
namespace Integrator5Lib
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("05063B58-803B-45E4-95DD-CE629DD43177")]
    public enum bearingOrigin
    {
        north,
        east,
        south,
        west
    }
}
