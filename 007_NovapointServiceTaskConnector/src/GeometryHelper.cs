/*
 * Wraps DCM_NDAPI.Instance geometry calls and turns their integer status into results, where zero
 * means success and the output is returned. Tesselate, Triangulate and both ComputeStationNumbers
 * overloads map a nonzero status through the same switch and throw. The two parabola helpers
 * report failure as false instead. RadiusToBulge is plain arithmetic, and the class holds no state
 * of its own.
 */
using System;
using System.Collections.Generic;
using Cyvovo.Novapoint.NDAPI;

namespace Novapoint.Service.TaskConnector
{
    public static class GeometryHelper
    {
        public static Cyvovo.Novapoint.Service.TriangleSet Tesselate(Cyvovo.Novapoint.Service.Geometry.NDAPI_ExtrusionSolid extrusion, bool fillEdnds, double chordHeight)
        {
            Cyvovo.Novapoint.Service.TriangleSet triangelSet;
            // Chord height and the fill flag are passed in the reverse order of this method's
            // parameters.
            var errorCode = DCM_NDAPI.Instance.TesselateExtrusion(extrusion, chordHeight, fillEdnds, out triangelSet);
            if (errorCode == 0)
            {
                return triangelSet;
            }
            ErrorCode code;
            // Only -3, -4 and -5 get specific codes; any other nonzero status, positive or
            // negative, becomes UnknownError.
            switch (errorCode)
            {
                case -3:
                    code = ErrorCode.NoCurrentBinder;
                    break;

                case -4:
                    code = ErrorCode.NoActiveModel;
                    break;

                case -5:
                    code = ErrorCode.InvalidParam;
                    break;

                default:
                    code = ErrorCode.UnknownError;
                    break;
            }
            throw new Exception(code);
        }

        public static Cyvovo.Novapoint.Service.TriangleSet Triangulate(Cyvovo.Novapoint.Service.Geometry.NDAPI_BoundedSurface surface)
        {
            Cyvovo.Novapoint.Service.TriangleSet triangelSet;
            var errorCode = DCM_NDAPI.Instance.TriangulateBoundedSurface(surface, out triangelSet);
            if (errorCode == 0)
            {
                return triangelSet;
            }
            ErrorCode code;
            switch (errorCode)
            {
                case -3:
                    code = ErrorCode.NoCurrentBinder;
                    break;

                case -4:
                    code = ErrorCode.NoActiveModel;
                    break;

                case -5:
                    code = ErrorCode.InvalidParam;
                    break;

                default:
                    code = ErrorCode.UnknownError;
                    break;
            }
            throw new Exception(code);
        }

        public static List<KeyValuePair<double, Cyvovo.Novapoint.Service.Point>> ComputeStationNumbers(Alignment task, Cyvovo.Novapoint.Service.Geometry.NDAPI_LineString lineString, double tolerance = 1E-06)
        {
            // A fresh, empty description is sent, so the task GUID is the alignment input this
            // overload supplies.
            var alignmentGeometry = new Cyvovo.Novapoint.Service.AlignmentGeometryDescription();
            List<KeyValuePair<double, Cyvovo.Novapoint.Service.Point>> pairs;
            // Tolerance is 1E-06 when the caller omits it; a nonzero status is mapped and thrown
            // as in Tesselate.
            var errorCode = DCM_NDAPI.Instance.ComputeStationNumbers(task.TaskGUID, alignmentGeometry, tolerance, lineString, out pairs);
            if (errorCode == 0)
            {
                return pairs;
            }
            ErrorCode code;
            switch (errorCode)
            {
                case -3:
                    code = ErrorCode.NoCurrentBinder;
                    break;

                case -4:
                    code = ErrorCode.NoActiveModel;
                    break;

                case -5:
                    code = ErrorCode.InvalidParam;
                    break;

                default:
                    code = ErrorCode.UnknownError;
                    break;
            }
            throw new Exception(code);
        }

        public static List<KeyValuePair<double, Cyvovo.Novapoint.Service.Point>> ComputeStationNumbers(Cyvovo.Novapoint.Service.AlignmentGeometryDescription alignmentGeometry, Cyvovo.Novapoint.Service.Geometry.NDAPI_LineString lineString, double tolerance = 1E-06)
        {
            List<KeyValuePair<double, Cyvovo.Novapoint.Service.Point>> pairs;
            // Differs from the task overload only in passing new Guid() instead of a task GUID,
            // and the caller's description instead of an empty one.
            var errorCode = DCM_NDAPI.Instance.ComputeStationNumbers(new Guid(), alignmentGeometry, tolerance, lineString, out pairs);
            if (errorCode == 0)
            {
                return pairs;
            }
            ErrorCode code;
            switch (errorCode)
            {
                case -3:
                    code = ErrorCode.NoCurrentBinder;
                    break;

                case -4:
                    code = ErrorCode.NoActiveModel;
                    break;

                case -5:
                    code = ErrorCode.InvalidParam;
                    break;

                default:
                    code = ErrorCode.UnknownError;
                    break;
            }
            throw new Exception(code);
        }

        public static bool GetParabolaParameters(Cyvovo.Novapoint.Service.Point start, Cyvovo.Novapoint.Service.Point pi, Cyvovo.Novapoint.Service.Point end, out double focalLength, out bool convex)
        {
            // Out parameters must be assigned before being passed by ref, so 0.0 and true are
            // starting values the native call may overwrite.
            focalLength = 0.0;
            convex = true;
            // A nonzero status returns false without throwing, and the outs keep whatever the call
            // left in them.
            if (DCM_NDAPI.Instance.GetParabolaParameters(start, pi, end, ref focalLength, ref convex) == 0)
            {
                return true;
            }
            return false;
        }

        public static bool GetRadiusOfParabola(Cyvovo.Novapoint.Service.Point start, Cyvovo.Novapoint.Service.Point pi, Cyvovo.Novapoint.Service.Point end, out double radius)
        {
            radius = 0.0;
            // Same pattern as GetParabolaParameters: radius starts at 0.0, and false signals a
            // nonzero status.
            if (DCM_NDAPI.Instance.GetRadiusOfParabola(start, pi, end, ref radius) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the arc's sagitta divided by chord length, signed by rad; a rad of 0 or a radius
        /// too short for the chord yields 0.
        /// </summary>
        public static double RadiusToBulge(double x1, double y1, double x2, double y2, double rad, bool overhalfcircle)
        {
            var bulge = 0.0;
            var dist = 0.0;
            var x = 0.0;
            var centreToChordDistance = 0.0;
            var halfChord = 0.0;
            var radiusAbsoluteValue = 0.0;
            if (rad != 0.0)
            {
                var diff = x1 - x2;
                var yDiff = y1 - y2;
                x = Math.Sqrt((diff * diff) + (yDiff * yDiff));
                halfChord = x / 2.0;
                radiusAbsoluteValue = Math.Abs(rad);
                // A radius within 1E-06 of half the chord is treated as an exact semicircle, which
                // avoids taking the square root of a tiny or negative number below.
                if (Math.Abs(radiusAbsoluteValue - halfChord) < 0.000001)
                {
                    centreToChordDistance = 0.0;
                }
                else
                {
                    // Past the tolerance check, this means the radius is shorter than half the
                    // chord, so no arc fits and 0 is returned.
                    if (radiusAbsoluteValue <= halfChord)
                    {
                        return 0.0;
                    }
                    // Example: points (0,0) and (6,0) with rad 5 give halfChord 3 and a
                    // centre-to-chord distance of sqrt(25-9)=4.
                    centreToChordDistance = Math.Sqrt((rad * rad) - (halfChord * halfChord));
                }

                // The minor-arc sagitta is r-d and the major-arc sagitta is r+d, so in the example
                // dist is 1 or 9 and bulge is 1/6 or 1.5.
                if (overhalfcircle)
                {
                    dist = Math.Abs(radiusAbsoluteValue + centreToChordDistance);
                }
                else
                {
                    dist = Math.Abs(radiusAbsoluteValue - centreToChordDistance);
                }
                // Coincident end points give x of 0, which leaves bulge at 0 rather than dividing
                // by zero.
                if (x != 0.0)
                {
                    bulge = dist / x;
                }
                // A negative rad only flips the sign, so -5 in the example gives -1/6.
                if (rad < 0.0)
                {
                    bulge *= -1.0;
                }
            }
            return bulge;
        }
    }
}
