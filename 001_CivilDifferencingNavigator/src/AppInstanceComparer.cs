/*
 * Decides whether two EC property values count as equal during differencing, widening the base
 * InstanceComparer verdict with geometric and empty-array rules. Compare takes the base result
 * first and tries two fallbacks only when it is false. Geometry values go through
 * ElementCompareIGeometry into CompareGeometry, and an empty struct array on the source side
 * matches a null target. CompareGeometry dispatches on the concrete geometry type to a
 * CompareGeometryItem overload and then checks ExtendedData. Curve chains, groups and surface
 * patches recurse back into CompareGeometry for their parts, so coordinates are matched within one
 * fixed tolerance at every level, while counts, mesh indices and extended data must match exactly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Bentley.Collections;
using Bentley.ECObjects.Schema;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.XML;
using Bentley.ECPluginsDgn;
using Bentley.ECExchange;
using Bentley.ECExchange.Differencing;
using Bentley.ECServices.CustomAttributes;

using Bentley.Geometry;
using Bentley.Geometry.Common;

using DSyncInterfaces = Bentley.DesignSync.Interfaces;

using Bentley.DgnPlatformNET;
using Bentley.DgnPlatformNET.Plugins;
using Bentley.DesignSync;
using Bentley.EC.Controls.PropertyGrid;

namespace CivilDifferencingNavigator
    {
    /// <summary>
    /// Plugs into the differencing framework by overriding Compare. Every other member is private,
    /// and all of them except ElementCompareIGeometry are static. The class holds no fields, so
    /// separate calls share no state.
    /// </summary>
    public class AppInstanceComparer : InstanceComparer
        {
        // Used to override the Compare methods to check compare geometry as well as
        // instance type and native values.
        public override bool Compare
            (IECPropertyValue sourceValue,
            IECPropertyValue targetValue
            )
            {
            // Start with the base compare result.
            bool compareResult = base.Compare (sourceValue, targetValue);

            // Set the tolerance.
            double tolerance = 0.00000001;


            // Check for null values.
            if ((sourceValue == null) && (targetValue == null))
                return true;

            // Check for the geometry types.
            if ((compareResult == false) &&
                (sourceValue != null) &&
                (targetValue != null) &&
                (sourceValue.NativeValue is IGeometry) &&
                (targetValue.NativeValue is IGeometry)
                )
                {
                // Reached only when the base comparer reported a difference and both native values
                // are IGeometry. The fixed tolerance of 0.00000001 passed here governs every point
                // comparison down the whole recursion. Before this branch, two null values already
                // returned true whatever the base result was.
                compareResult = ElementCompareIGeometry (sourceValue, targetValue, tolerance);
                }
            else if ((compareResult == false) &&
                     (sourceValue != null) &&
                     (sourceValue.IsArray)
                    )
                {
                // Second fallback. Only a source value flagged as an array is considered, and only
                // a struct array qualifies. For any other array kind the as-cast yields null, and
                // the base result of false is returned unchanged.
                IECStructArrayValue structArrayValue1 = null;
                IECStructArrayValue structArrayValue2 = sourceValue as IECStructArrayValue;
                structArrayValue1 = structArrayValue2;

                // An empty source struct array and a missing target are treated as equal, so a
                // property that is empty on one side and absent on the other is not reported as a
                // difference. Example: source Count 0 with target null gives true, while source
                // Count 2 with target null keeps false.
                if ((structArrayValue2 != null) &&
                    (structArrayValue1.Count == 0) &&
                    (targetValue == null))
                    {
                    compareResult = true;
                    }
                }

            // A true base result is always returned as is, because the fallbacks can only turn
            // false into true, never the reverse.
            return compareResult;
            }
    

        /// <summary>
        /// Compares two powerplatform geometry properties.
        /// </summary>
        /// <param name="ec1Value"></param>
        /// <param name="ec2Value"></param>
        /// <param name="tolerance"></param>
        /// <returns>True if the property values are the same, other wise false.</returns>
        private bool ElementCompareIGeometry
            (
            IECPropertyValue ec1Value,
            IECPropertyValue ec2Value,
            double tolerance
            )
            {
            // Settles nulls on the property wrappers themselves. The as-casts in the return then
            // hand CompareGeometry the native geometries, or null for a native value that is not
            // IGeometry.
            if (ec1Value == null && ec2Value == null)
                return (true);

            if (ec1Value == null || ec2Value == null)
                return (false);

            return (CompareGeometry (ec1Value.NativeValue as IGeometry, ec2Value.NativeValue as IGeometry, tolerance));
            }

        /// <summary>
        /// Central dispatcher, also called recursively by the chain, group and surface-patch
        /// overloads. Both geometries must pass the same type test. Shape is compared first, and
        /// extended data is consulted only when the shapes agree.
        /// </summary>
        private static bool CompareGeometry
            (
            IGeometry geometry1,
            IGeometry geometry2,
            double tolerance
            )
            {
            if (geometry1 == null && geometry2 == null)
                return true;
            else if (geometry1 == null || geometry2 == null)
                return false;

            // Starts false, so an exception thrown inside a type-specific comparison leaves the
            // pair reported as different.
            bool returnValue = false;

            try
                {
                // The type tests run in this order and the first one both sides pass picks the
                // overload. A LineString against a Polygon passes none of them together and falls
                // through to the mismatch branch.
                if (geometry1 is Coordinate && geometry2 is Coordinate)
                    {
                    returnValue = CompareGeometryItem (geometry1 as Coordinate, geometry2 as Coordinate, tolerance);
                    }
                else if (geometry1 is LineSegment && geometry2 is LineSegment)
                    {
                    returnValue = CompareGeometryItem (geometry1 as LineSegment, geometry2 as LineSegment, tolerance);
                    }
                else if (geometry1 is LineString && geometry2 is LineString)
                    {
                    returnValue = CompareGeometryItem (geometry1 as LineString, geometry2 as LineString, tolerance);
                    }
                else if (geometry1 is Polygon && geometry2 is Polygon)
                    {
                    returnValue = CompareGeometryItem (geometry1 as Polygon, geometry2 as Polygon, tolerance);
                    }

                else if (geometry1 is CircularArc && geometry2 is CircularArc)
                    {
                    returnValue = CompareGeometryItem (geometry1 as CircularArc, geometry2 as CircularArc, tolerance);
                    }
                else if (geometry1 is IndexedMesh && geometry2 is IndexedMesh)
                    {
                    returnValue = CompareGeometryItem (geometry1 as IndexedMesh, geometry2 as IndexedMesh, tolerance);
                    }
                else if (geometry1 is TransitionSpiral && geometry2 is TransitionSpiral)
                    {
                    returnValue = CompareGeometryItem (geometry1 as TransitionSpiral, geometry2 as TransitionSpiral, tolerance);
                    }
                else if (geometry1 is BsplineCurve && geometry2 is BsplineCurve)
                    {
                    returnValue = CompareGeometryItem (geometry1 as BsplineCurve, geometry2 as BsplineCurve, tolerance);
                    }
                else if (geometry1 is CurveChain && geometry2 is CurveChain)
                    {
                    returnValue = CompareGeometryItem (geometry1 as CurveChain, geometry2 as CurveChain, tolerance);
                    }
                else if (geometry1 is SurfacePatch && geometry2 is SurfacePatch)
                    {
                    returnValue = CompareGeometryItem (geometry1 as SurfacePatch, geometry2 as SurfacePatch, tolerance);
                    }
                else if (geometry1 is Group && geometry2 is Group)
                    {
                    // Group members are reached through IGroupConstruction, whose Members
                    // enumeration drives the pairwise recursion.
                    returnValue = CompareGeometryItem (geometry1 as IGroupConstruction, geometry2 as IGroupConstruction, tolerance);
                    }

                else
                    {
                    // Covers a type mismatch or a geometry type not listed above. The message
                    // describing each side's native geometry is passed to
                    // ECHelper.ShowDebugMessage, and the pair is reported as different without
                    // looking at extended data.
                    string message = "CompareGeometry - Objects do not Match [" + geometry1.NativeGeometry.ToString () + "][" + geometry2.NativeGeometry.ToString () + "]";
                    ECHelper.ShowDebugMessage (true, true, message);

                    return (false);
                    }

                // Extended data is checked last, so it is compared at every recursion level,
                // including each curve of a chain and each member of a group.
                if (returnValue)
                    returnValue = CompareExtendedData (geometry1, geometry2);
                }
            catch (Exception ex)
                {
                // The exception text is passed to ECHelper.ShowDebugMessage and the exception is
                // not rethrown, so the differencing caller receives a plain boolean rather than an
                // error.
                string message = "Exception in CompareGeometry:" + ex.Message;
                ECHelper.ShowDebugMessage (true, true, message);
                }

            return (returnValue);
            }


        /// <summary>
        /// Compares the key/value metadata attached to two geometries. Values are compared as text,
        /// not by their runtime type.
        /// </summary>
        private static bool CompareExtendedData(IGeometry geometry1, IGeometry geometry2)
            {
            if (geometry1 == null && geometry2 == null)
                return true;
            else if (geometry1 == null || geometry2 == null)
                return false;

            // Both dictionaries missing means equal, and exactly one missing means different. An
            // empty dictionary on one side and null on the other therefore count as different.
            if (geometry1.ExtendedData == null && geometry2.ExtendedData == null)
                return true;
            else if (geometry1.ExtendedData == null || geometry2.ExtendedData == null)
                return false;

            // Key counts must match before any values are read. Values on both sides are then
            // looked up using only the first geometry's keys.
            if (geometry1.ExtendedData.Keys.Count != geometry2.ExtendedData.Keys.Count)
                return false;

            if (geometry1.ExtendedData.Keys.Count > 0)
                {
                foreach (string key in geometry1.ExtendedData.Keys)
                    {
                    object value1 = geometry1.ExtendedData [key];
                    object value2 = geometry2.ExtendedData [key];

                    // A key whose value is null on both sides counts as a match and moves on to
                    // the next key.
                    if (value1 != null || value2 != null)
                        {
                        if ((value1 == null) || (value2 == null))
                            return false;

                        // Compares the two values' ToString results with string.Compare, which is
                        // case-sensitive. For example, an int 1 and a string "1" match, while "A"
                        // and "a" do not.
                        if (string.Compare (value1.ToString (), value2.ToString ()) != 0)
                            return false;
                        }
                    }
                }

            return true;
            }

        /// <summary>
        /// Chains are equal when they have the same number of curves and each curve equals the one
        /// at the same position, checked recursively through CompareGeometry. Order matters, so the
        /// same curves listed in a different order differ.
        /// </summary>
        private static bool CompareGeometryItem(CurveChain curveChain1, CurveChain curveChain2, double tolerance)
            {
            if (curveChain1 == null && curveChain2 == null)
                return true;
            else if (curveChain1 == null || curveChain2 == null)
                return false;

            // Curves are copied into lists so their counts can be compared before any pairwise
            // work and so both chains can be indexed by position.
            List<IPrimitiveCurve> curveList1 = new List<IPrimitiveCurve>();
            foreach (IPrimitiveCurve curve in curveChain1.Curves ())
                {
                curveList1.Add (curve);
                }

            List<IPrimitiveCurve> curveList2 = new List<IPrimitiveCurve>();
            foreach (IPrimitiveCurve curve in curveChain2.Curves ())
                {
                curveList2.Add (curve);
                }

            if (curveList1.Count != curveList2.Count)
                return false;


            for (int i = 0; i < curveList1.Count; i++)
                {
                IPrimitiveCurve curve1 = curveList1 [i];
                IPrimitiveCurve curve2 = curveList2 [i];

                if (!CompareGeometry (curve1, curve2, tolerance))
                    return false;
                }

            return true;
            }


        /// <summary>
        /// Follows the curve-chain pattern. Member counts must match, and members are compared in
        /// enumeration order through CompareGeometry, so nested groups are handled by the
        /// recursion.
        /// </summary>
        private static bool CompareGeometryItem(IGroupConstruction group1, IGroupConstruction group2, double tolerance)
            {
            if (group1 == null && group2 == null)
                return true;
            else if (group1 == null || group2 == null)
                return false;

            List<IGeometry> geometryList1 = new List<IGeometry>();
            foreach (IGeometry geometry in group1.Members ())
                {
                geometryList1.Add (geometry);
                }

            List<IGeometry> geometryList2 = new List<IGeometry>();
            foreach (IGeometry geometry in group2.Members ())
                {
                geometryList2.Add (geometry);
                }

            if (geometryList1.Count != geometryList2.Count)
                return false;

            for (int i = 0; i < geometryList1.Count; i++)
                {
                IGeometry geometry1 = geometryList1 [i];
                IGeometry geometry2 = geometryList2 [i];

                if (!CompareGeometry (geometry1, geometry2, tolerance))
                    return false;
                }

            return true;
            }


        /// <summary>
        /// Patches are equal only when the exterior loops match and then the hole loops match in
        /// number and, position by position, in shape.
        /// </summary>
        private static bool CompareGeometryItem(SurfacePatch surfacePatch1, SurfacePatch surfacePatch2, double tolerance)
            {
            if (surfacePatch1 == null && surfacePatch2 == null)
                return true;
            else if (surfacePatch1 == null || surfacePatch2 == null)
                return false;

            ICurveChain exteriorLoop1 = surfacePatch1.GetExteriorLoop ();
            ICurveChain exteriorLoop2 = surfacePatch2.GetExteriorLoop ();

            // The exterior loop goes back through CompareGeometry, so it must be one of the
            // dispatched types, and its extended data is checked as well. If the exterior loops
            // differ, the holes are never examined.
            bool returnValue = CompareGeometry (exteriorLoop1, exteriorLoop2, tolerance);
            if (returnValue)
                {
                List<IPrimitiveCurve> holeList1 = new List<IPrimitiveCurve>();
                foreach (ICurveChain icurve in surfacePatch1.HoleLoops ())
                    {
                    // Each hole loop is stored as IPrimitiveCurve for the list, and the comparison
                    // itself still runs through CompareGeometry.
                    IPrimitiveCurve hole = (IPrimitiveCurve)icurve;
                    holeList1.Add (hole);
                    }

                List<IPrimitiveCurve> holeList2 = new List<IPrimitiveCurve>();
                foreach (ICurveChain icurve in surfacePatch2.HoleLoops ())
                    {
                    IPrimitiveCurve hole = (IPrimitiveCurve)icurve;
                    holeList2.Add (hole);
                    }

                if (holeList1.Count != holeList2.Count)
                    return false;

                for (int i = 0; i < holeList1.Count; i++)
                    {
                    IPrimitiveCurve hole1 = holeList1 [i];
                    IPrimitiveCurve hole2 = holeList2 [i];

                    if (!CompareGeometry (hole1, hole2, tolerance))
                        return false;
                    }
                }

            return returnValue;
            }




        private static bool CompareDoubles(double dValue1, double dValue2, double tolerance)
            {
            return (Math.Abs (dValue1 - dValue2) < tolerance);
            }


        /// <summary>
        /// Point equality is delegated to DPoint3d.IsEqual with the shared tolerance. Every
        /// point-based overload below compares its points through here.
        /// </summary>
        private static bool ComparePoints(DPoint3d point1, DPoint3d point2, double tolerance)
            {
            return (point1.IsEqual (ref point2, tolerance));
            }


        private static bool CompareGeometryItem(Coordinate coordinate1, Coordinate coordinate2, double tolerance)
            {
            if (coordinate1 == null && coordinate2 == null)
                return true;
            else if (coordinate1 == null || coordinate2 == null)
                return false;

            // Each coordinate is read out as a DPoint3d through an out parameter before the
            // tolerance comparison.
            DPoint3d coordinatePoint1;
            coordinate1.GetCoordinate (out coordinatePoint1);

            DPoint3d coordinatePoint2;
            coordinate2.GetCoordinate (out coordinatePoint2);

            return (ComparePoints (coordinatePoint1, coordinatePoint2, tolerance));
            }


        /// <summary>
        /// Segments match only start-to-start and end-to-end, so a segment with its ends swapped
        /// counts as different.
        /// </summary>
        private static bool CompareGeometryItem(LineSegment lineSegment1, LineSegment lineSegment2, double tolerance)
            {
            if (lineSegment1 == null && lineSegment2 == null)
                return true;
            else if (lineSegment1 == null || lineSegment2 == null)
                return false;

            DPoint3d startPoint1;
            DPoint3d endPoint1;
            lineSegment1.GetLineSegment (out startPoint1, out endPoint1);

            DPoint3d startPoint2;
            DPoint3d endPoint2;
            lineSegment2.GetLineSegment (out startPoint2, out endPoint2);

            if (!ComparePoints (startPoint1, startPoint2, tolerance))
                return false;

            if (!ComparePoints (endPoint1, endPoint2, tolerance))
                return false;

            return true;
            }


        private static bool CompareGeometryItem(LineString lineString1, LineString lineString2, double tolerance)
            {
            if (lineString1 == null && lineString2 == null)
                return true;
            else if (lineString1 == null || lineString2 == null)
                return false;

            // Point counts are checked first so the loop can index both line strings over the same
            // range. Points are then compared in order, so a reversed copy of a line string is
            // reported as different.
            int pointCount1 = lineString1.GetPointCount ();
            int pointCount2 = lineString2.GetPointCount ();
            if (pointCount1 != pointCount2)
                return false;

            for (int i = 0; i < pointCount1; i++)
                {
                DPoint3d point1;
                lineString1.TryGetPoint (i, out point1);

                DPoint3d point2;
                lineString2.TryGetPoint (i, out point2);

                if (!ComparePoints (point1, point2, tolerance))
                    return false;
                }

            return true;
            }


        /// <summary>
        /// Point count and edge count must both match before the vertices are compared in
        /// enumeration order. A square listed from a different starting corner is therefore
        /// reported as different.
        /// </summary>
        private static bool CompareGeometryItem(Polygon polygon1, Polygon polygon2, double tolerance)
            {
            if (polygon1 == null && polygon2 == null)
                return true;
            else if (polygon1 == null || polygon2 == null)
                return false;

            int pointCount1 = polygon1.GetPointCount ();
            int pointCount2 = polygon2.GetPointCount ();
            if (pointCount1 != pointCount2)
                return false;

            int edgeCount1 = polygon1.EdgeCount ();
            int edgeCount2 = polygon2.EdgeCount ();
            if (edgeCount1 != edgeCount2)
                return false;

            List<DPoint3d> points1 = new List<DPoint3d>();
            foreach (DPoint3d point1 in polygon1.Points ())
                {
                points1.Add (point1);
                }

            List<DPoint3d> points2 = new List<DPoint3d>();
            foreach (DPoint3d point2 in polygon2.Points ())
                {
                points2.Add (point2);
                }


            // Counts of the enumerated points are compared again, because the loop below indexes
            // both lists up to count1.
            int count1 = points1.Count;
            int count2 = points2.Count;

            if (count1 != count2)
                return false;

            for (int i = 0; i < count1; i++)
                {
                if (!ComparePoints (points1 [i], points2 [i], tolerance))
                    return false;
                }

            return true;
            }


        /// <summary>
        /// Equality requires identical index lists, compared exactly as integers, followed by the
        /// same coordinates within tolerance at each position. Two meshes describing the same faces
        /// with their vertices renumbered count as different.
        /// </summary>
        private static bool CompareGeometryItem(IndexedMesh surface1, IndexedMesh surface2, double tolerance)
            {
            if (surface1 == null && surface2 == null)
                return true;
            else if (surface1 == null || surface2 == null)
                return false;

            int coordIndexCount1 = surface1.GetCoordIndexCount ();
            int coordIndexCount2 = surface2.GetCoordIndexCount ();
            if (coordIndexCount1 != coordIndexCount2)
                return false;

            for (int i = 0; i < coordIndexCount1; i++)
                {
                int coordIndex1 = 0;
                int coordIndex2 = 0;

                surface1.TryGetCoordIndex (i, out coordIndex1);
                surface2.TryGetCoordIndex (i, out coordIndex2);

                if (coordIndex1 != coordIndex2)
                    return false;
                }

            // Coordinates are compared only after every index has matched. Their counts are
            // checked separately because the index count and the coordinate count are independent.
            int coordCount1 = surface1.GetCoordCount ();
            int coordCount2 = surface2.GetCoordCount ();
            if (coordCount1 != coordCount2)
                return false;

            for (int i = 0; i < coordCount1; i++)
                {
                DPoint3d point1;
                surface1.TryGetCoord (i, out point1);

                DPoint3d point2;
                surface2.TryGetCoord (i, out point2);

                if (!ComparePoints (point1, point2, tolerance))
                    return false;
                }

            return true;
            }


        /// <summary>
        /// Arcs are compared by sampling through a bounded parametric curve proxy, and the points
        /// at fractions 0.0, 0.5 and 1.0 must each match within tolerance. Two arcs with the same
        /// endpoints but a different bulge differ at fraction 0.5 and are reported as different.
        /// </summary>
        private static bool CompareGeometryItem(CircularArc arc1, CircularArc arc2, double tolerance)
            {
            if (arc1 == null && arc2 == null)
                return true;
            else if (arc1 == null || arc2 == null)
                return false;

            IBoundedParametricCurve curve1 = GeometryProxy.BoundedParametricCurveProxy (arc1 as IGeometry);
            IBoundedParametricCurve curve2 = GeometryProxy.BoundedParametricCurveProxy (arc2 as IGeometry);
            // If the proxy yields no curve for either arc, they count as equal. If it yields a
            // curve for only one side, they differ.
            if (curve1 == null && curve2 == null)
                return true;
            else if (curve1 == null || curve2 == null)
                return false;

            DVector3d tangent1;
            DVector3d tangent2;
            DVector3d tangent3;
            DPoint3d point1 = curve1.PointAtFraction (0.0, out tangent1);
            DPoint3d point2 = curve1.PointAtFraction (0.5, out tangent2);
            DPoint3d point3 = curve1.PointAtFraction (1.0, out tangent3);

            DVector3d tangentb1;
            DVector3d tangentb2;
            DVector3d tangentb3;
            DPoint3d pointb1 = curve2.PointAtFraction (0.0, out tangentb1);
            DPoint3d pointb2 = curve2.PointAtFraction (0.5, out tangentb2);
            DPoint3d pointb3 = curve2.PointAtFraction (1.0, out tangentb3);

            if (!ComparePoints (point1, pointb1, tolerance))
                return false;
            if (!ComparePoints (point2, pointb2, tolerance))
                return false;
            if (!ComparePoints (point3, pointb3, tolerance))
                return false;

            return true;
            }


        /// <summary>
        /// Spirals use the same three-sample test as arcs, so equality is judged only from the
        /// start, the parameter midpoint and the end.
        /// </summary>
        private static bool CompareGeometryItem(TransitionSpiral spiral1, TransitionSpiral spiral2, double tolerance)
            {
            if (spiral1 == null && spiral2 == null)
                return true;
            else if (spiral1 == null || spiral2 == null)
                return false;

            IBoundedParametricCurve curve1 = GeometryProxy.BoundedParametricCurveProxy (spiral1 as IGeometry);
            IBoundedParametricCurve curve2 = GeometryProxy.BoundedParametricCurveProxy (spiral2 as IGeometry);
            if (curve1 == null && curve2 == null)
                return true;
            else if (curve1 == null || curve2 == null)
                return false;

            DVector3d tangent1;
            DVector3d tangent2;
            DVector3d tangent3;
            DPoint3d point1 = curve1.PointAtFraction (0.0, out tangent1);
            DPoint3d point2 = curve1.PointAtFraction (0.5, out tangent2);
            DPoint3d point3 = curve1.PointAtFraction (1.0, out tangent3);

            DVector3d tangentb1;
            DVector3d tangentb2;
            DVector3d tangentb3;
            DPoint3d pointb1 = curve2.PointAtFraction (0.0, out tangentb1);
            DPoint3d pointb2 = curve2.PointAtFraction (0.5, out tangentb2);
            DPoint3d pointb3 = curve2.PointAtFraction (1.0, out tangentb3);

            if (!ComparePoints (point1, pointb1, tolerance))
                return false;
            if (!ComparePoints (point2, pointb2, tolerance))
                return false;
            if (!ComparePoints (point3, pointb3, tolerance))
                return false;

            return true;
            }


        /// <summary>
        /// B-spline curves are sampled the same way. Two splines that agree at fractions 0.0, 0.5
        /// and 1.0 within tolerance count as equal whatever their control points are.
        /// </summary>
        private static bool CompareGeometryItem(BsplineCurve spline1, BsplineCurve spline2, double tolerance)
            {
            if (spline1 == null && spline2 == null)
                return true;
            else if (spline1 == null || spline2 == null)
                return false;

            IBoundedParametricCurve curve1 = GeometryProxy.BoundedParametricCurveProxy (spline1 as IGeometry);
            IBoundedParametricCurve curve2 = GeometryProxy.BoundedParametricCurveProxy (spline2 as IGeometry);
            if (curve1 == null && curve2 == null)
                return true;
            else if (curve1 == null || curve2 == null)
                return false;

            DVector3d tangent1;
            DVector3d tangent2;
            DVector3d tangent3;
            DPoint3d point1 = curve1.PointAtFraction (0.0, out tangent1);
            DPoint3d point2 = curve1.PointAtFraction (0.5, out tangent2);
            DPoint3d point3 = curve1.PointAtFraction (1.0, out tangent3);

            DVector3d tangentb1;
            DVector3d tangentb2;
            DVector3d tangentb3;
            DPoint3d pointb1 = curve2.PointAtFraction (0.0, out tangentb1);
            DPoint3d pointb2 = curve2.PointAtFraction (0.5, out tangentb2);
            DPoint3d pointb3 = curve2.PointAtFraction (1.0, out tangentb3);

            if (!ComparePoints (point1, pointb1, tolerance))
                return false;
            if (!ComparePoints (point2, pointb2, tolerance))
                return false;
            if (!ComparePoints (point3, pointb3, tolerance))
                return false;

            return true;
            }

        }
    }
