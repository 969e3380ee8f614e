/*
 * Declares a COM interface for a section that is also an IQtmPoint: an x, y, z position plus four
 * station values, which are start, length, height and land height.
 */
namespace Integrator5Lib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("F08E8439-802D-4F5E-8D16-ADC08E7350AD"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQtmSection : IQtmPoint
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetPoint(out double x, out double y, out double z);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSectionStations(out double staStart, out double staLen, out double staHeight, out double landheight);
    }
}
