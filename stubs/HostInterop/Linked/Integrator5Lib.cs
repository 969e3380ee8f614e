// Stand-in for the part of the host program's Integrator5Lib type library that 008's own copy lacks: the
// point interface its section interfaces extend, and the base of its alignment interface (IIDs here are
// the stand-in's own). Compiled into 008's assembly.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Integrator5Lib
{
    [ComImport, Guid("5B0E3C61-6A7D-4F0B-9C1E-2D8A4E7F1A31"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQtmPoint
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPoint(out double x, out double y, out double z);
    }

    [ComImport, Guid("5B0E3C61-6A7D-4F0B-9C1E-2D8A4E7F1A32"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQtmAlignment2
    {
    }
}
