/*
 * Declares the last section interface in the chain IQtmPoint, IQtmSection, IQtmCurveSection,
 * adding spiral intersection points, bearings and spiral definition types. The seven
 * IQtmCurveSection members are redeclared first, in base order, because a ComImport interface
 * takes vtable slots only from its own list. Adding members anywhere but the end shifts every
 * later slot.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Integrator5Lib
{
    [ComImport, Guid("B8B15A27-B5B7-476B-8649-7BA6B4C1FAE2"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQtmTransitionDetail : IQtmCurveSection
    {
        // Methods
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetPoint(out double x, out double y, out double z);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetSectionStations(out double staStart, out double staLen, out double staHeight, out double landheight);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetSpiral([In] spiralType whichSpiral, out double startX, out double startY, out double endX, out double endY, out double length, out double radiusStart, out double radiusEnd, out bool clockwise);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetCurve(out double startX, out double startY, out double endX, out double endY, out double centreX, out double centreY, out double length, out double radius, out bool clockwise);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetLine(out double startX, out double startY, out double endX, out double endY);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetVerticalCurve(out double station, out double elevation, out double length, out double radius, out curveType ct);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetVerticalCurveStartEnd(out double sstart, out double zstart, out double send, out double zend);
        /// <summary>
        /// Returns a 3D point for the in or out spiral chosen by whichSpiral.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSpiralIP([In] spiralType whichSpiral, out double x, out double y, out double z);
        /// <summary>
        /// Angles come back in radians, measured from the given bearingOrigin in the sense set by
        /// clockwise, so one spiral gives different numbers for different origins or senses.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSpiralBearing([In] spiralType st, [In] bearingOrigin borigin, [In] bool clockwise, out double startRadians, out double endRadians);
        /// <summary>
        /// Besides the start and end bearings, this returns the plan position of the arc's
        /// midpoint.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetCurveBearing([In] bearingOrigin borigin, [In] bool clockwise, out double startRadians, out double endRadians, out double midArcX, out double midArcY);
        /// <summary>
        /// Reports which form the chosen spiral follows: clothoid, bloss, cubic or cubic parabola.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSpiralDefinitionType([In] spiralType st, out spiralDefinitionType sdf);
    }
}
