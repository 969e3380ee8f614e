/*
 * Declares a COM interface for one alignment section that, beyond the IQtmSection point and
 * stations, describes its plan geometry as a spiral, circular curve or straight line and its
 * profile as a vertical curve. All of these are read through out parameters.
 */
namespace Integrator5Lib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("B4178C57-7BA2-45AA-BD0F-6C1221840B80"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQtmCurveSection : IQtmSection
    {
        /// <summary>
        /// GetPoint and GetSectionStations repeat the IQtmSection members in the same order, so the
        /// inherited vtable slots stay ahead of the new ones.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetPoint(out double x, out double y, out double z);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetSectionStations(out double staStart, out double staLen, out double staHeight, out double landheight);
        /// <summary>
        /// whichSpiral picks the in or out spiral; the results give both endpoints, the length, the
        /// radius at each end and the turn sense.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSpiral([In] spiralType whichSpiral, out double startX, out double startY, out double endX, out double endY, out double length, out double radiusStart, out double radiusEnd, out bool clockwise);
        /// <summary>
        /// Unlike GetSpiral, this describes the arc with a single radius and a centre point.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetCurve(out double startX, out double startY, out double endX, out double endY, out double centreX, out double centreY, out double length, out double radius, out bool clockwise);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetLine(out double startX, out double startY, out double endX, out double endY);
        /// <summary>
        /// ct reports circular or parabolic; GetVerticalCurveStartEnd gives the station and
        /// elevation at both ends.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetVerticalCurve(out double station, out double elevation, out double length, out double radius, out curveType ct);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetVerticalCurveStartEnd(out double sstart, out double zstart, out double send, out double zend);
    }
}
