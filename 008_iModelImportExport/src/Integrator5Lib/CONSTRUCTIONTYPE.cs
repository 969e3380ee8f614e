/*
 * Construction kinds with explicit, non-contiguous codes (TUNNEL 0x3e8, BRIDGE 980, CULVERT 940,
 * walls 0 and 1), so each value must stay as written.
 */
using System;
using System.Runtime.InteropServices;

namespace Integrator5Lib
{
    [Guid("0C8DD764-04BA-442E-9A45-F5945E409030")]
    public enum CONSTRUCTIONTYPE
    {
        TUNNEL_Construction = 0x3e8,
        BRIDGE_Construction = 980,
        CULVERT_Construction = 940,
        WALL_L_Construction = 0,
        WALL_R_Construction = 1
    }
}
