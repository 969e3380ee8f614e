/*
 * Builds an XML tree of labelled geometry properties, one element per value, from Bentley geometry
 * objects, presumably to fill a tree view. GetTreeViewContent records the requesting class name
 * and sets a shared vertical-profile flag. It then calls GetTreeViewContentGeometry, which tests
 * the runtime type and calls the matching GetTreeViewContentPersonalized overload. Composite types
 * (curve chains, groups, surface patches) add an "Element" child per member and recurse through
 * the same dispatcher. Every overload passes its computed values as ElementProperty lists to
 * AddProperties, which writes formatted text nodes and expands points into X/Y/Z children. The
 * static flag changes how line segments, line strings and B-splines are measured, so it must be
 * set before dispatch begins.
 */
using Bentley.Geometry;
using Bentley.Geometry.Common;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;

namespace CivilDifferencingNavigator
{
    public partial class GeometryTreeViewContentProvider
    {
        /// <summary>
        /// Shared across all calls and kept between them; nested calls pass this value back to the
        /// dispatcher so every member of a composite sees the same class name.
        /// </summary>
        public static string ClassNameRequestingGeometry = string.Empty;
        /// <summary>
        /// When true, X is read as distance along the profile and Y as elevation. It keeps its last
        /// value between calls unless GetTreeViewContent receives a non-empty class name.
        /// </summary>
        public static bool IsForVerticalProfile = false;

        /// <summary>
        /// Public entry point: it must run before GetTreeViewContentGeometry so the
        /// vertical-profile flag matches the requesting class. rootNode receives the displayLabel
        /// and child nodes for the geometry.
        /// </summary>
        public static void GetTreeViewContent(IGeometry geometry, XmlDocument xmlDoc, XmlElement rootNode, string className)
        {
            ClassNameRequestingGeometry = className;
            // A null or empty class name leaves IsForVerticalProfile unchanged, so the mode of the
            // previous call carries over.
            if (!string.IsNullOrEmpty(ClassNameRequestingGeometry))
            {
                // Matches "Profile" in any letter case, so "profile" and "PROFILE" also switch to
                // vertical mode.
                IsForVerticalProfile = ClassNameRequestingGeometry.Equals("Profile", StringComparison.InvariantCultureIgnoreCase);
            }
            // Nested members reach the dispatcher directly, not through this method, so the flag
            // is evaluated once per top-level geometry.
            GetTreeViewContentGeometry(geometry, xmlDoc, rootNode, className);
        }

        #region GetGeometryProperties
        /// <summary>
        /// Also the recursion point for members of curve chains, groups and surface patches. Any
        /// exception thrown while building the tree, including from deeper recursion, is caught
        /// here and reported through ECHelper.ShowDebugMessage instead of propagating. Output
        /// appended before the failure stays in the document.
        /// </summary>
        public static void GetTreeViewContentGeometry(IGeometry geometry, XmlDocument xmlDoc, XmlElement rootNode, string className)
        {
            try
            {

                // The first matching type test wins. The compile-time type of each as-cast decides
                // which overload runs, and the string argument becomes the localized displayLabel.
                if (geometry is Coordinate)
                {
                    GetTreeViewContentPersonalized(geometry as Coordinate, xmlDoc, rootNode, "Coordinate3D");
                }
                else if (geometry is LineSegment)
                {
                    GetTreeViewContentPersonalized(geometry as LineSegment, xmlDoc, rootNode, "LineSegment3D");
                }
                else if (geometry is LineString)
                {
                    GetTreeViewContentPersonalized(geometry as LineString, xmlDoc, rootNode, "LineString3D");
                }
                else if (geometry is Polygon)
                {
                    GetTreeViewContentPersonalized(geometry as Polygon, xmlDoc, rootNode, "Polygon");
                }
                else if (geometry is CircularArc)
                {
                    GetTreeViewContentPersonalized(geometry as CircularArc, xmlDoc, rootNode, "CircularArc3D");
                }
                else if (geometry is IndexedMesh)
                {
                    GetTreeViewContentPersonalized(geometry as IndexedMesh, xmlDoc, rootNode, "IndexedMesh3D");
                }
                else if (geometry is TransitionSpiral)
                {
                    GetTreeViewContentPersonalized(geometry as TransitionSpiral, xmlDoc, rootNode, "TransitionSpiral3D");
                }
                else if (geometry is BsplineCurve)
                {
                    GetTreeViewContentPersonalized(geometry as BsplineCurve, xmlDoc, rootNode, "BsplineCurve3D");
                }
                else if (geometry is CurveChain)
                {
                    GetTreeViewContentPersonalized(geometry as CurveChain, xmlDoc, rootNode, "CurveChain3D");
                }
                else if (geometry is SurfacePatch)
                {
                    GetTreeViewContentPersonalized(geometry as SurfacePatch, xmlDoc, rootNode, "SurfacePatch3D");
                }
                else if (geometry is Group)
                {
                    // The test is for Group but the cast is to IGroupConstruction. If the object
                    // does not implement that interface the cast yields null and the overload
                    // returns without writing anything.
                    GetTreeViewContentPersonalized(geometry as IGroupConstruction, xmlDoc, rootNode, "Group");
                }
                else
                {
                    //Else it has not been implimented.
                    string message = "GetTreeViewContentGeometry - Element not yet implemented:" + geometry.GetType().ToString();
                    // A null geometry matches none of the tests; its GetType call then throws, and
                    // the catch below reports that exception.
                    ECHelper.ShowDebugMessage(true, true, message);
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is shown, not the stack, and control returns normally
                // to the caller.
                string message = "Exception in GetTreeViewContentGeometry : " + ex.Message;
                ECHelper.ShowDebugMessage(true, true, message);
            }
        }
        /// <summary>
        /// Labels the chain node, adds a "Geometry" child, and under it one "Element" per
        /// sub-curve, each filled by a recursive dispatch.
        /// </summary>
        private static void GetTreeViewContentPersonalized(CurveChain curveChain, XmlDocument xmlDoc, XmlElement rootNode, string labelValue)
        {
            if (curveChain == null)
            {
                return;
            }
            // No new element is created for the chain itself; the caller's node is labelled and
            // receives the children.
            XmlElement thisNode = rootNode;
            XmlAttribute displayLabelAttOuter = xmlDoc.CreateAttribute("displayLabel");
            displayLabelAttOuter.Value = StringLocalizer.Instance.GetLocalizedString(labelValue);
            thisNode.Attributes.Append(displayLabelAttOuter);

            XmlElement elementsNode = xmlDoc.CreateElement("Geometry");
            XmlAttribute displayLabelAttInner = xmlDoc.CreateAttribute("displayLabel");
            displayLabelAttInner.Value = StringLocalizer.Instance.GetLocalizedString("Geometry");
            elementsNode.Attributes.Append(displayLabelAttInner);
            thisNode.AppendChild(elementsNode);

            // Each sub-curve is an IPrimitiveCurve, so it goes back through the type dispatcher
            // and gets its own labelled properties.
            foreach (IPrimitiveCurve subCurve in curveChain.Curves())
            {
                XmlElement element = xmlDoc.CreateElement("Element");
                elementsNode.AppendChild(element);
                GetTreeViewContentGeometry(subCurve, xmlDoc, element, ClassNameRequestingGeometry);
            }
        }

        /// <summary>
        /// Unlike the curve chain, group members are appended as "Element" children directly under
        /// the group node, with no intermediate container.
        /// </summary>
        private static void GetTreeViewContentPersonalized(IGroupConstruction group, XmlDocument xmlDoc, XmlElement rootNode, string labelValue)
        {

            if (group == null)
            {
                return;
            }
            // Add the group node.
            XmlElement thisNode = rootNode;
            XmlAttribute displayLabelAttOuter = xmlDoc.CreateAttribute("displayLabel");
            displayLabelAttOuter.Value = StringLocalizer.Instance.GetLocalizedString(labelValue);
            thisNode.Attributes.Append(displayLabelAttOuter);

            //Now walk the group and add nodes for each element.

            foreach (IGeometry sub in group.Members())
            {
                // The element is attached before it is filled, so a member that throws still
                // leaves an empty "Element" node in the tree.
                XmlElement element = xmlDoc.CreateElement("Element");
                thisNode.AppendChild(element);
                GetTreeViewContentGeometry(sub, xmlDoc, element, ClassNameRequestingGeometry);
            }
        }
        /// <summary>
        /// Writes an "ExteriorLoop" node with exactly one element and a "HoleLoop" node with one
        /// element per hole. The "HoleLoop" node is added even when the patch has no holes.
        /// </summary>
        private static void GetTreeViewContentPersonalized(SurfacePatch surfacePatch, XmlDocument xmlDoc, XmlElement rootNode, string labelValue)
        {
            if (surfacePatch == null)
            {
                return;
            }
            //Add the distinguishing characteristics of the composite. At the highest level it is a SurfacePatch
            XmlElement thisNode = rootNode;
            XmlAttribute displayLabelAttOuter = xmlDoc.CreateAttribute("displayLabel");
            displayLabelAttOuter.Value = StringLocalizer.Instance.GetLocalizedString(labelValue);
            thisNode.Attributes.Append(displayLabelAttOuter);

            // Start with the exterior loop.
            XmlElement exteriorLoopNode = xmlDoc.CreateElement("ExteriorLoop");
            XmlAttribute displayLabelAttExteriorLoop = xmlDoc.CreateAttribute("displayLabel");
            displayLabelAttExteriorLoop.Value = StringLocalizer.Instance.GetLocalizedString("ExteriorLoop");
            exteriorLoopNode.Attributes.Append(displayLabelAttExteriorLoop);
            thisNode.AppendChild(exteriorLoopNode);

            // The exterior loop is dispatched as a whole geometry, so its own type decides the
            // overload, normally the curve-chain one.
            ICurveChain exteriorLoop = surfacePatch.GetExteriorLoop();
            {
                // The braces only scope the element variable; this block runs once,
                // unconditionally.
                XmlElement element = xmlDoc.CreateElement("Element");
                exteriorLoopNode.AppendChild(element);
                GetTreeViewContentGeometry(exteriorLoop, xmlDoc, element, ClassNameRequestingGeometry);
            }
            XmlElement holeLoopNode = xmlDoc.CreateElement("HoleLoop");
            XmlAttribute displayLabelAttHoleLoop = xmlDoc.CreateAttribute("displayLabel");
            displayLabelAttHoleLoop.Value = StringLocalizer.Instance.GetLocalizedString("HoleLoop");
            holeLoopNode.Attributes.Append(displayLabelAttHoleLoop);
            thisNode.AppendChild(holeLoopNode);
            // The explicit IPrimitiveCurve cast throws if a hole loop does not implement that
            // interface. The exception goes to the dispatcher's catch and ends output for the rest
            // of this patch.
            foreach (ICurveChain geometry in surfacePatch.HoleLoops())
            {
                IPrimitiveCurve iPrimitiveCurve = (IPrimitiveCurve)geometry;
                XmlElement element = xmlDoc.CreateElement("Element");
                holeLoopNode.AppendChild(element);
                GetTreeViewContentGeometry(iPrimitiveCurve, xmlDoc, element, ClassNameRequestingGeometry);
            }
        }
        /// <summary>
        /// A single "Point" property is passed as a DPoint3d, so AddProperties expands it into a
        /// "Point" element with X, Y and Z children.
        /// </summary>
        private static void GetTreeViewContentPersonalized(Coordinate coordinate, XmlDocument xmlDoc, XmlElement rootNode, string labelValue)
        {
            if (coordinate == null)
            {
                return;
            }
            DPoint3d dpoint3d;
            coordinate.GetCoordinate(out dpoint3d);
            XmlElement thisNode = rootNode;
            XmlAttribute displayLabelAttOuter = xmlDoc.CreateAttribute("displayLabel");
            displayLabelAttOuter.Value = StringLocalizer.Instance.GetLocalizedString(labelValue);
            thisNode.Attributes.Append(displayLabelAttOuter);
            List<ElementProperty> properties = new List<ElementProperty>();
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Point"), dpoint3d, ECCoordinateTypeConverter.FormatGuid));
            AddProperties(properties, xmlDoc, thisNode);
        }
        /// <summary>
        /// Two layouts. Plan mode shows start, end, horizontal length and XY direction.
        /// Vertical-profile mode treats X as station and Y as elevation and shows length, rise and
        /// slope instead.
        /// </summary>
        private static void GetTreeViewContentPersonalized(LineSegment lineSegment, XmlDocument xmlDoc, XmlElement rootNode, string labelValue)
        {
            if (lineSegment == null)
            {
                return;
            }
            DPoint3d startPoint;
            DPoint3d endPoint;
            lineSegment.GetLineSegment(out startPoint, out endPoint);
            if (!IsForVerticalProfile)
            {
                // The vector runs from start to end, so the direction points along the segment.
                // Normalizing around zero keeps the angle near zero rather than in a 0 to 2π
                // range.
                DVector3d vector = new DVector3d(ref startPoint, ref endPoint);
                Angle angleXY = vector.AngleXY.NormalizeAroundZero();
                double lengthXY = lineSegment.LengthXY();
                XmlElement thisNode = rootNode;
                XmlAttribute displayLabelAttOuter = xmlDoc.CreateAttribute("displayLabel");
                displayLabelAttOuter.Value = StringLocalizer.Instance.GetLocalizedString(labelValue);
                thisNode.Attributes.Append(displayLabelAttOuter);
                List<ElementProperty> properties = new List<ElementProperty>();
                properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Start Point"), startPoint, ECCoordinateTypeConverter.FormatGuid));
                properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("End Point"), endPoint, ECCoordinateTypeConverter.FormatGuid));
                // LengthXY ignores Z, so a segment that only climbs in Z reports a length of zero
                // here.
                properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Length"), lengthXY, ECDistanceTypeConverter.FormatGuid));
                properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Direction"), angleXY.Radians, ECDirectionTypeConverter.FormatGuid));
                AddProperties(properties, xmlDoc, thisNode);
            }
            else
            {
                // Both values are differences of X and Y only; Z is ignored in profile mode.
                // Example: start (0, 10) and end (100, 12) give length 100 and rise 2.
                double length = endPoint.X - startPoint.X;
                double rise = endPoint.Y - startPoint.Y;
                // For positive length, tan(atan2(rise, length)) equals rise / length. The example
                // above gives 0.02.
                double calcAngle = (Math.Atan2(rise, length));
                // Slope for vertical is always the slope of the horizontal slope not across hyponotenuse.
                double slope = Math.Tan(calcAngle);
                XmlElement thisNode = rootNode;
                XmlAttribute displayLabelAttOuter = xmlDoc.CreateAttribute("displayLabel");
                displayLabelAttOuter.Value = StringLocalizer.Instance.GetLocalizedString(labelValue);
                thisNode.Attributes.Append(displayLabelAttOuter);
                List<ElementProperty> properties = new List<ElementProperty>();
                properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Start Point"), startPoint, ECCoordinateTypeConverter.FormatGuid));
                properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("End Point"), endPoint, ECCoordinateTypeConverter.FormatGuid));
                properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Length"), length, ECDistanceTypeConverter.FormatGuid));
                properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Rise"), rise, ECDistanceTypeConverter.FormatGuid));
                properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Slope"), slope, ECSlopeTypeConverter.FormatGuid));
                AddProperties(properties, xmlDoc, thisNode);
            }
        }
        /// <summary>
        /// Shows the end points, the length and the point count. Individual points are listed only
        /// up to a fixed size, which keeps large strings from flooding the tree.
        /// </summary>
        private static void GetTreeViewContentPersonalized(LineString lineString, XmlDocument xmlDoc, XmlElement rootNode, string labelValue)
        {
            if (lineString == null)
            {
                return;
            }
            int numPoints = lineString.GetPointCount();
            // An empty line string writes nothing, not even the displayLabel on rootNode.
            if (numPoints <= 0)
            {
                return;
            }
            DPoint3d startPoint;
            lineString.TryGetPoint(0, out startPoint);
            DPoint3d endPoint;
            // The TryGetPoint results are ignored; the points are taken as given because the index
            // range was checked against the count above.
            lineString.TryGetPoint(numPoints - 1, out endPoint);
            double length = lineString.LengthXY();
            // In profile mode the length becomes the station span. Example: first point X = 100
            // and last X = 350 give 250, whatever the path between them.
            if (IsForVerticalProfile)
            {
                length = endPoint.X - startPoint.X;
            }
            XmlElement thisNode = rootNode;
            XmlAttribute displayLabelAttOuter = xmlDoc.CreateAttribute("displayLabel");
            displayLabelAttOuter.Value = StringLocalizer.Instance.GetLocalizedString(labelValue);
            thisNode.Attributes.Append(displayLabelAttOuter);
            List<ElementProperty> properties = new List<ElementProperty>();
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Start Point"), startPoint, ECCoordinateTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("End Point"), endPoint, ECCoordinateTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Length"), length, ECDistanceTypeConverter.FormatGuid));
            // The empty format key makes AddProperties use the plain ToString text for the count.
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Point Count"), numPoints.ToString(), string.Empty));
            AddProperties(properties, xmlDoc, thisNode);
            // At 101 points or more only the summary appears. At 100 or fewer a "Points" node
            // lists every point as "Point [i]" with zero-based i.
            if (numPoints <= 100)
            {
                XmlElement pointsNode = xmlDoc.CreateElement("Points");
                XmlAttribute displayLabelAttPoints = xmlDoc.CreateAttribute("displayLabel");
                displayLabelAttPoints.Value = StringLocalizer.Instance.GetLocalizedString("Points");
                pointsNode.Attributes.Append(displayLabelAttPoints);
                thisNode.AppendChild(pointsNode);
                // The list is reused, so it must be cleared before refilling, or the summary
                // properties would also appear under "Points".
                properties.Clear();
                for (int i = 0; i < numPoints; i++)
                {
                    DPoint3d point;
                    lineString.TryGetPoint(i, out point);
                    properties.Add(new ElementProperty(string.Format(StringLocalizer.Instance.GetLocalizedString("Point") + " [{0}]", i), point, ECCoordinateTypeConverter.FormatGuid));
                }
                AddProperties(properties, xmlDoc, pointsNode);
            }
        }
        /// <summary>
        /// Shows point and edge counts. Points are listed only for polygons of at most 20 points. A
        /// polygon with no points or no edges writes nothing.
        /// </summary>
        private static void GetTreeViewContentPersonalized(Polygon polygon, XmlDocument xmlDoc, XmlElement rootNode, string labelValue)
        {
            if (polygon == null)
            {
                return;
            }
            //Implement basic properties here
            int numPoints = polygon.GetPointCount();
            if (numPoints <= 0)
            {
                return;
            }
            int numEdges = polygon.EdgeCount();
            if (numEdges <= 0)
            {
                return;
            }
            XmlElement thisNode = rootNode;
            XmlAttribute displayLabelAttOuter = xmlDoc.CreateAttribute("displayLabel");
            displayLabelAttOuter.Value = StringLocalizer.Instance.GetLocalizedString(labelValue);
            thisNode.Attributes.Append(displayLabelAttOuter);
            List<ElementProperty> properties = new List<ElementProperty>();
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Point Count"), numPoints.ToString(), string.Empty));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Edge Count"), numEdges.ToString(), string.Empty));
            AddProperties(properties, xmlDoc, thisNode);
            // Need to set some limits
            if (numPoints <= 20)
            {
                // Points are numbered from zero in the order Points() yields them, the same "Point
                // [i]" labels the line-string overload uses.
                XmlElement pointsNode = xmlDoc.CreateElement("Points");
                XmlAttribute displayLabelAttPoints = xmlDoc.CreateAttribute("displayLabel");
                displayLabelAttPoints.Value = StringLocalizer.Instance.GetLocalizedString("Points");
                pointsNode.Attributes.Append(displayLabelAttPoints);
                thisNode.AppendChild(pointsNode);
                properties.Clear();
                int count = 0;
                foreach (DPoint3d point in polygon.Points())
                {
                    properties.Add(new ElementProperty(string.Format(StringLocalizer.Instance.GetLocalizedString("Point") + " [{0}]", count), point, ECCoordinateTypeConverter.FormatGuid));
                    count++;
                }
                AddProperties(properties, xmlDoc, pointsNode);
            }
        }

        /// <summary>
        /// Reports vertex count, face count and the axis-aligned range of the mesh coordinates.
        /// Only totals are written; no face or vertex is listed.
        /// </summary>
        private static void GetTreeViewContentPersonalized(IndexedMesh surface, XmlDocument xmlDoc, XmlElement rootNode, string labelValue)
        {
            if (surface == null)
            {
                return;
            }
            DPoint3d minRange = new DPoint3d();
            DPoint3d maxRange = new DPoint3d();
            List<List<DPoint3d>> faces = new List<List<DPoint3d>>();
            List<DPoint3d> face = new List<DPoint3d>();

            int i;
            int coordIndex;
            DPoint3d coord;
            // Coordinate indices are read as one-based and signed, with zero ending a face.
            // Example: indices 1, 2, -3, 0, 3, 4, 1, 0 give Face Count 2, because each zero adds
            // one entry to faces.
            for (i = 0; i < surface.GetCoordIndexCount(); i++)
            {
                if (surface.TryGetCoordIndex(i, out coordIndex))
                {
                    if (coordIndex == 0)
                    {
                        faces.Add(face);
                        face.Clear();
                    }
                    else
                    {
                        // The sign is dropped before use, so -3 and 3 refer to the same
                        // coordinate.
                        if (coordIndex < 0)
                        {
                            coordIndex = Math.Abs(coordIndex);
                        }

                        // Converts from the one-based index in the list to the zero-based index
                        // TryGetCoord expects. The trailing decrement in the next call changes
                        // only the local variable after the lookup.
                        coordIndex = coordIndex - 1;
                        if (surface.TryGetCoord(coordIndex--, out coord))
                        {
                            face.Add(coord);
                        }
                    }
                }
            }

            // The range loop runs over all stored coordinates, not only those referenced by faces.
            int vertexCount = surface.GetCoordCount();
            for (int vertex = 0; vertex < vertexCount; vertex++)
            {
                DPoint3d newPoint;
                if (surface.TryGetCoord(vertex, out newPoint))
                {
                    // The range is seeded from vertex 0. If there are no vertices, or vertex 0
                    // cannot be read, minRange and maxRange start from new DPoint3d() values.
                    if (vertex == 0)
                    {
                        minRange = newPoint;
                        maxRange = newPoint;
                    }
                    else
                    {
                        // Each axis is compared on its own, so the min and max points are box
                        // corners and need not be actual vertices.
                        if (newPoint.X > maxRange.X)
                        {
                            maxRange.X = newPoint.X;
                        }
                        if (newPoint.Y > maxRange.Y)
                        {
                            maxRange.Y = newPoint.Y;
                        }
                        if (newPoint.Z > maxRange.Z)
                        {
                            maxRange.Z = newPoint.Z;
                        }
                        if (newPoint.X < minRange.X)
                        {
                            minRange.X = newPoint.X;
                        }
                        if (newPoint.Y < minRange.Y)
                        {
                            minRange.Y = newPoint.Y;
                        }
                        if (newPoint.Z < minRange.Z)
                        {
                            minRange.Z = newPoint.Z;
                        }
                    }
                }
            }
            XmlElement thisNode = rootNode;
            XmlAttribute displayLabelAttOuter = xmlDoc.CreateAttribute("displayLabel");
            displayLabelAttOuter.Value = StringLocalizer.Instance.GetLocalizedString(labelValue);
            thisNode.Attributes.Append(displayLabelAttOuter);
            List<ElementProperty> properties = new List<ElementProperty>();
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Vertex Count"), vertexCount.ToString(), string.Empty));
            // The count is the number of zero terminators read; a trailing face without a final
            // zero is not counted.
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Face Count"), faces.Count.ToString(), string.Empty));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Range Min"), minRange, ECCoordinateTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Range Max"), maxRange, ECCoordinateTypeConverter.FormatGuid));
            AddProperties(properties, xmlDoc, thisNode);
        }
        /// <summary>
        /// In vertical-profile mode the spline is read as a parabolic vertical curve defined by
        /// start, VPI and end control points. Otherwise it reports general B-spline data: end
        /// points, length, order, closure, end directions, control points and knots.
        /// </summary>
        private static void GetTreeViewContentPersonalized(BsplineCurve spline, XmlDocument xmlDoc, XmlElement rootNode, string labelValue)
        {
            if (spline == null)
            {
                return;
            }
            //Implement basic properties here
            if (IsForVerticalProfile)
            {
                // Only a debug message is shown when the count or order differs from 3; the method
                // still carries on with the profile calculation.
                if (spline.GetControlPointCount() != 3 || spline.GetOrder() != 3)
                {
                    string message = "BSpline for vertical parabola must have 3 control points and an order of 3";
                    ECHelper.ShowDebugMessage(true, true, message);
                }
                // This writes order 3 back into the spline object passed in, not just into a local
                // copy.
                if (spline.GetOrder() == 0)
                {
                    spline.SetOrder(3);
                }
                DPoint3d vStartPoint = new DPoint3d();
                DPoint3d vpiPoint = new DPoint3d();
                DPoint3d vEndPoint = new DPoint3d();
                int i = 0;
                // Control points 0, 1 and 2 become start, VPI and end. Each point past the third
                // triggers a debug message and is otherwise ignored. With fewer than three points
                // the missing roles keep their new DPoint3d() values.
                foreach (DPoint3d pointSpline in spline.ControlPoints())
                {

                    switch (i)
                    {
                        case 0:
                            vStartPoint = pointSpline;
                            break;
                        case 1:
                            vpiPoint = pointSpline;
                            break;
                        case 2:
                            vEndPoint = pointSpline;
                            break;
                        default:
                            string message = "BSpline for vertical parabola must have only 3 control points";
                            ECHelper.ShowDebugMessage(true, true, message);
                            break;
                    }
                    i += 1;
                }

                // calc length
                double vCalcLength = 0;
                // Arc length is the true length along the curve from the proxy; it stays 0 when no
                // proxy can be built. "Length" below is the horizontal station span.
                IBoundedParametricCurve vProxyCurve = GeometryProxy.BoundedParametricCurveProxy(spline);
                if (vProxyCurve != null)
                {
                    vCalcLength = vProxyCurve.Length();
                }

                // Entry and exit grades come from the two legs of the control polygon. For a
                // positive X run, tan(atan2(dy, dx)) equals dy / dx. Example: start (0, 0), VPI
                // (50, 1), end (100, 0) give entry 0.02 and exit -0.02, with length 100.
                double entryAngle = Math.Atan2(vpiPoint.y - vStartPoint.y, vpiPoint.x - vStartPoint.x);
                double exitAngle = Math.Atan2(vEndPoint.y - vpiPoint.y, vEndPoint.x - vpiPoint.x);
                double length = vEndPoint.x - vStartPoint.x;
                double entrySlope = Math.Tan(entryAngle);
                double exitSlope = Math.Tan(exitAngle);

                // The length is split in proportion to the absolute grades. In the example each is
                // 0.02, so Length Back and Length Ahead are both 100 * 0.02 / 0.04 = 50.
                double lengthBack = Math.Abs(entrySlope) * length / (Math.Abs(entrySlope) + Math.Abs(exitSlope));
                double lengthForward = Math.Abs(exitSlope) * length / (Math.Abs(entrySlope) + Math.Abs(exitSlope));

                // Elevation gain from start to the zero-slope point. The example gives 0.02 * 50 /
                // 2 = 0.5, so the Zero Slope Point is (50, 0.5, 0).
                double lowPointOffset = (entrySlope * lengthBack) / 2;
                // For the example, 100 * (-0.02 - 0.02) / 8 gives -0.5, the vertical offset at the
                // VPI.
                double vpiOffset = length * (exitSlope - entrySlope) / 8;
                // Length per percent of grade change. The example gives 100 / (-0.04 * 100) = -25,
                // negative for a crest because the grade falls.
                double rateOfCurvature = length / ((exitSlope - entrySlope) * 100);
                DPoint3d lowPoint = new DPoint3d(vStartPoint.X + lengthBack, vStartPoint.Y + lowPointOffset, 0.0);


                XmlElement vThisNode = rootNode;
                XmlAttribute vDisplayLabelAttOuter = xmlDoc.CreateAttribute("displayLabel");
                vDisplayLabelAttOuter.Value = StringLocalizer.Instance.GetLocalizedString(labelValue);
                vThisNode.Attributes.Append(vDisplayLabelAttOuter);
                List<ElementProperty> vProperties = new List<ElementProperty>();
                vProperties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Start Point"), vStartPoint, ECCoordinateTypeConverter.FormatGuid));
                vProperties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("End Point"), vEndPoint, ECCoordinateTypeConverter.FormatGuid));

                vProperties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Arc Length"), vCalcLength, ECDistanceTypeConverter.FormatGuid));
                vProperties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Length"), length, ECDistanceTypeConverter.FormatGuid));
                vProperties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("VPI Point"), vpiPoint, ECCoordinateTypeConverter.FormatGuid));
                vProperties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("VPI Offset"), vpiOffset, ECDistanceTypeConverter.FormatGuid));
                vProperties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Zero Slope Point"), lowPoint, ECCoordinateTypeConverter.FormatGuid));
                vProperties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Start Slope"), entrySlope, ECSlopeTypeConverter.FormatGuid));
                vProperties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("End Slope"), exitSlope, ECSlopeTypeConverter.FormatGuid));
                vProperties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Rate of Curvature"), rateOfCurvature, ECDoubleTypeConverter.FormatGuid));

                vProperties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Length Back"), lengthBack, ECDistanceTypeConverter.FormatGuid));
                vProperties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Length Ahead"), lengthForward, ECDistanceTypeConverter.FormatGuid));
                AddProperties(vProperties, xmlDoc, vThisNode);
                // The general B-spline report below is skipped entirely in profile mode.
                return;
            }
            int numControlPoints = spline.GetControlPointCount();
            int numKnots = spline.GetKnotCount();
            int order = spline.GetOrder();
            bool isClosed = spline.GetClosed();

            // compute lengths
            double calcLength = 0;
            bool areKnotsLimited = false;

            // A standard knot vector has numControlPoints + order knots, which makes this value
            // order - 1. Example: 4 control points and order 4 with 8 knots give 3. Any other
            // count marks the knots for trimming below. In both cases the value ends up equal to
            // order - 1, the degree used by the de Boor evaluation.
            int nonClampNumKnots = numKnots - numControlPoints - 1;
            if (nonClampNumKnots != order - 1)
            {
                areKnotsLimited = true;
                nonClampNumKnots = order - 1;
            }
            DPoint3d startPoint = new DPoint3d();
            DPoint3d endPoint = new DPoint3d();
            Angle startDir = new Angle();
            Angle endDir = new Angle();

            // The curve is sampled in steps of 1/1000 of its parameter range, about 999 interior
            // samples between the two ends.
            int deCasteljauIntervals = 1000;
            double deCasteljauStepSize = 1.0 / deCasteljauIntervals;

            int ii = 0;
            DPoint3d secondPoint = new DPoint3d();
            DPoint3d secondLastPoint = new DPoint3d();
            List<DPoint3d> controlPoints = new List<DPoint3d>();
            List<DPoint3dDeBoor> controlPointsNormalized = new List<DPoint3dDeBoor>();

            // Collects control points for listing and a second copy shifted so the first control
            // point sits at the origin. PointAtFractionDeBoor shifts results back by startPoint.
            foreach (DPoint3d pointSpline in spline.ControlPoints())
            {
                // The start pair and the end pair are checked separately, so with 2 or 3 control
                // points one point can fill a role at each end. The proxy branch overwrites both
                // ends.
                if (ii == 0)
                    startPoint = pointSpline;
                else if (ii == 1)
                    secondPoint = pointSpline;
                if (ii == numControlPoints - 2)
                    secondLastPoint = pointSpline;
                else if (ii == numControlPoints - 1)
                    endPoint = pointSpline;
                controlPoints.Add(pointSpline);

                // startPoint is already set when ii is 0, so the first shifted point is always (0,
                // 0, 0).
                controlPointsNormalized.Add(new DPoint3dDeBoor(pointSpline.x - startPoint.x, pointSpline.y - startPoint.y, pointSpline.z - startPoint.z));

                ii += 1;
            }

            bool addedFront = false, addedEnd = false;
            List<double> knots = new List<double>();
            // When trimming, only knots from the first 0 through the following run of 1s are kept.
            // Example: -1, 0, 0, 0, 0.5, 1, 1, 1, 2 keep 0, 0, 0, 0.5, 1, 1, 1. The leading -1
            // comes before any 0, and the 2 clears addedFront because addedEnd is already set.
            foreach (double knot in spline.Knots())
            {
                if (areKnotsLimited)
                {
                    if (knot == 0 && !addedFront)
                        addedFront = true;

                    if (knot == 1)
                    {
                        if (addedFront)
                            addedEnd = true;
                    }

                    if (addedEnd && knot != 1)
                        addedFront = false;

                    if (addedFront)
                        knots.Add(knot);
                }
                else
                {
                    knots.Add(knot);
                }
            }
            if (areKnotsLimited)
                numKnots = knots.Count;

            List<DPoint3d> coords = new List<DPoint3d>();
            List<DPoint3d> coordsNormalized = new List<DPoint3d>();

            // With a proxy, the reported ends, directions and length come from the evaluated
            // curve. Otherwise they are estimated from the control polygon and a sampled de Boor
            // polyline.
            IBoundedParametricCurve proxyCurve = GeometryProxy.BoundedParametricCurveProxy(spline);

            if (proxyCurve != null)
            {
                DVector3d startVector = new DVector3d();
                DVector3d endVector = new DVector3d();

                // Fractions 0 and 1 are the curve ends. The out vectors give tangents, whose XY
                // angles become the start and end directions.
                startPoint = proxyCurve.PointAtFraction(0.0, out startVector);
                endPoint = proxyCurve.PointAtFraction(1.0, out endVector);

                startDir = startVector.AngleXY.NormalizeAroundZero();
                endDir = endVector.AngleXY.NormalizeAroundZero();

                coords.Add(startPoint);

                double incrementalPoint = deCasteljauStepSize;
                while (incrementalPoint < 1.0)
                {
                    coords.Add(proxyCurve.PointAtFraction(incrementalPoint));
                    incrementalPoint += deCasteljauStepSize;
                }
                coords.Add(endPoint);

                calcLength = proxyCurve.Length();
            }
            else
            {
                // Without a proxy, directions are taken from the first and last legs of the
                // control polygon. Example: control points (0,0), (1,1) give a start direction of
                // π/4.
                DVector3d startVector = new DVector3d(ref startPoint, ref secondPoint);
                DVector3d endVector = new DVector3d(ref secondLastPoint, ref endPoint);

                startDir = startVector.AngleXY.NormalizeAroundZero();
                endDir = endVector.AngleXY.NormalizeAroundZero();

                coordsNormalized.Add(startPoint);

                double incrementalPoint = deCasteljauStepSize;
                while (incrementalPoint < 1.0)
                {
                    // The fraction is used directly as a knot value, so the samples match the
                    // curve's parameter only when its knots run from 0 to 1.
                    coordsNormalized.Add(PointAtFractionDeBoor(incrementalPoint, nonClampNumKnots, startPoint, knots, controlPointsNormalized));
                    incrementalPoint += deCasteljauStepSize;
                }
                coordsNormalized.Add(endPoint);
                // Length is the sum of 3D chord lengths between the samples, so it slightly
                // underestimates a curved span.
                calcLength = GetLength(coordsNormalized);
            }
            XmlElement thisNode = rootNode;
            XmlAttribute displayLabelAttOuter = xmlDoc.CreateAttribute("displayLabel");
            displayLabelAttOuter.Value = StringLocalizer.Instance.GetLocalizedString(labelValue);
            thisNode.Attributes.Append(displayLabelAttOuter);
            List<ElementProperty> properties = new List<ElementProperty>();
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Start Point"), startPoint, ECCoordinateTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("End Point"), endPoint, ECCoordinateTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Length"), calcLength, ECDistanceTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Order"), order.ToString(), string.Empty));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Closed"), isClosed.ToString(), string.Empty));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Control Point Count"), numControlPoints.ToString(), string.Empty));
            // The reported knot count is the count after any trimming, which can be lower than the
            // count the spline stores.
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Knot Count"), knots.Count.ToString(), string.Empty));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Start Direction"), startDir.Radians, ECDirectionTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("End Direction"), endDir.Radians, ECDirectionTypeConverter.FormatGuid));
            AddProperties(properties, xmlDoc, thisNode);
            // Every control point is listed regardless of how many there are, unlike the size
            // limits on line strings and polygons.
            XmlElement pointsNode = xmlDoc.CreateElement("ControlPoints");

            XmlAttribute displayLabelAttPoints = xmlDoc.CreateAttribute("displayLabel");
            displayLabelAttPoints.Value = StringLocalizer.Instance.GetLocalizedString("Control Points");
            pointsNode.Attributes.Append(displayLabelAttPoints);
            thisNode.AppendChild(pointsNode);
            properties.Clear();
            for (int i = 0; i < numControlPoints; i++)
            {
                properties.Add(new ElementProperty(string.Format(StringLocalizer.Instance.GetLocalizedString("Point") + " [{0}]", i), controlPoints[i], ECCoordinateTypeConverter.FormatGuid));
            }
            AddProperties(properties, xmlDoc, pointsNode);
            // Knots are formatted with the double converter, one "Knot [i]" entry each, in the
            // order kept above.
            XmlElement knotsNode = xmlDoc.CreateElement("Knots");
            XmlAttribute displayLabelAttKnots = xmlDoc.CreateAttribute("displayLabel");
            displayLabelAttKnots.Value = StringLocalizer.Instance.GetLocalizedString("Knots");
            knotsNode.Attributes.Append(displayLabelAttKnots);
            thisNode.AppendChild(knotsNode);
            properties.Clear();
            for (int i = 0; i < knots.Count; i++)
            {
                properties.Add(new ElementProperty(string.Format(StringLocalizer.Instance.GetLocalizedString("Knot") + " [{0}]", i), knots[i], ECDoubleTypeConverter.FormatGuid));
            }
            AddProperties(properties, xmlDoc, knotsNode);
        }
        #endregion

        #region Utilites
        /// <summary>
        /// Expands one point property into a "Point" element labelled with the property name,
        /// holding X, Y and Z string children. The property's own FormatKey is not used; each axis
        /// gets the coordinate format.
        /// </summary>
        private static void AddPoint(ElementProperty prop, XmlDocument xmlDoc, XmlElement xmlEl)
        {
            string name = prop.Name;
            // The unboxing cast requires Value to be a DPoint3d; AddProperties calls this only
            // after checking that.
            DPoint3d point = (DPoint3d)prop.Value;
            XmlElement pointNode = xmlDoc.CreateElement("Point");
            XmlAttribute displayLabelAtt = xmlDoc.CreateAttribute("displayLabel");
            displayLabelAtt.Value = name;
            pointNode.Attributes.Append(displayLabelAtt);
            List<ElementProperty> properties = new List<ElementProperty>();
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("X"), point.X, ECCoordinateTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Y"), point.Y, ECCoordinateTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Z"), point.Z, ECCoordinateTypeConverter.FormatGuid));
            // The three axis values are doubles, so this call writes plain string nodes and does
            // not come back to AddPoint.
            AddProperties(properties, xmlDoc, pointNode);
            xmlEl.AppendChild(pointNode);
        }
        /// <summary>
        /// Appends one child per property to xmlEl, in list order. Points become nested "Point"
        /// elements; every other value becomes a "string" element with a displayLabel attribute and
        /// the formatted value as text.
        /// </summary>
        private static void AddProperties(List<ElementProperty> props, XmlDocument xmlDoc, XmlElement xmlEl)
        {
            string nameValue;
            string value;
            XmlElement elementNode;
            XmlAttribute displayLabelAtt;
            XmlText textValue;
            foreach (ElementProperty prop in props)
            {
                if (prop.Value is DPoint3d)
                {
                    AddPoint(prop, xmlDoc, xmlEl);
                }
                else
                {
                    nameValue = prop.Name;
                    // ToString is the fallback text. It is replaced by the formatting manager's
                    // output whenever the property has a non-empty format key.
                    value = prop.Value.ToString();
                    if (!string.IsNullOrEmpty(prop.FormatKey))
                    {
                        value = MyFormattingProvidersManager.FormatValue(prop.FormatKey, prop.Value);
                    }
                    elementNode = xmlDoc.CreateElement("string");
                    displayLabelAtt = xmlDoc.CreateAttribute("displayLabel");
                    displayLabelAtt.Value = nameValue;
                    elementNode.Attributes.Append(displayLabelAtt);
                    textValue = xmlDoc.CreateTextNode(value);
                    elementNode.AppendChild(textValue);
                    xmlEl.AppendChild(elementNode);

                }
            }
        }

        #region Directions
        /// <summary>
        /// Returns a point offset in plan by distance along direction (radians from the X axis),
        /// keeping fromPoint's Z. Example: from (10, 20, 5) with direction π/2 and distance 3 gives
        /// about (10, 23, 5).
        /// </summary>
        private static DPoint3d LocatePoint(DPoint3d fromPoint, double direction, double distance)
        {
            DPoint3d point = new DPoint3d(fromPoint.X, fromPoint.Y, fromPoint.Z);
            if (distance == 0)
            {
                return point;
            }
            // Cos and Sin of the direction split the distance into X and Y parts; no Z part is
            // ever added.
            double deltaX = distance * Math.Cos(direction);
            double deltaY = distance * Math.Sin(direction);
            DVector3d deltaXY = new DVector3d(deltaX, deltaY, 0.0);
            point.X = fromPoint.X + deltaXY.X;
            point.Y = fromPoint.Y + deltaXY.Y;
            return point;
        }
        /// <summary>
        /// Returns in delta the smallest absolute angle between the two directions, and true when
        /// it is under tolerance (radians). Both angles are normalized first so wrap-around is
        /// handled.
        /// </summary>
        private static bool DirectionsNearEqual(out double delta, Angle angle1, Angle angle2, double tolerance)
        {
            delta = Math.Abs((Angle.FromDifferenceOf(angle1.NormalizeAroundZero(), angle2.NormalizeAroundZero()).Radians));
            // Folds differences larger than half a turn. Example: 170° and -170° differ by 340°,
            // which becomes 20°.
            if (delta > Math.PI)
            {
                delta = (Math.PI * 2) - delta;
            }
            if (delta < tolerance)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Treats opposite directions as parallel too, by also comparing angle1 with angle2 turned
        /// half a turn.
        /// </summary>
        private static bool DirectionsParallel(Angle angle1, Angle angle2, double tolerance)
        {
            double delta = 0.0;
            if (DirectionsNearEqual(out delta, angle1, angle2, tolerance))
            {
                return true;
            }
            if (DirectionsNearEqual(out delta, angle1, Angle.FromSumOf(angle2, Angle.FromRadians(Math.PI)), tolerance))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Intersects the infinite line through point1 and point2 with the one through point3 and
        /// point4, in XY only. Z and any unchanged coordinate come from point1. Near-parallel
        /// lines, where the denominator is at most 1e-12, return point1 unchanged.
        /// </summary>
        private static DPoint3d IntersectLineWithLine(DPoint3d point1, DPoint3d point2, DPoint3d point3, DPoint3d point4)
        {
            DPoint3d intersectionPoint = point1;
            // All coordinates are made relative to point1, which makes dx1 and dy1 zero and keeps
            // the products small for distant coordinates.
            double dx1 = point1.x - point1.x;
            double dy1 = point1.y - point1.y;
            double dx2 = point2.x - point1.x;
            double dy2 = point2.y - point1.y;
            double dx3 = point3.x - point1.x;
            double dy3 = point3.y - point1.y;
            double dx4 = point4.x - point1.x;
            double dy4 = point4.y - point1.y;
            double n1 = (dy1 - dy3) * (dx4 - dx3) - (dx1 - dx3) * (dy4 - dy3);
            double d = (dx2 - dx1) * (dy4 - dy3) - (dy2 - dy1) * (dx4 - dx3);
            if (Math.Abs(d) > .000000000001)
            {
                // u is the parameter along the first line and is not clamped. Example:
                // (0,0)-(10,0) against (5,-5)-(5,5) gives n1 = 50 and d = 100, so u = 0.5 and the
                // point is (5, 0).
                double u = n1 / d;
                intersectionPoint.x = dx1 + u * (dx2 - dx1) + point1.x;
                intersectionPoint.y = dy1 + u * (dy2 - dy1) + point1.y;
            }
            return intersectionPoint;
        }
        /// <summary>
        /// Intersects two rays given as point and direction by turning each into a line through a
        /// second point 1000 units away. Directions within 0.0001 radians of parallel or
        /// anti-parallel return point1.
        /// </summary>
        private static DPoint3d IntersectDirections(DPoint3d point1, Angle direction1, DPoint3d point2, Angle direction2)
        {
            if (DirectionsParallel(direction1, direction2, .0001))
            {
                return point1;
            }
            DPoint3d point3 = LocatePoint(point1, direction1.Radians, 1000);
            DPoint3d point4 = LocatePoint(point2, direction2.Radians, 1000);
            return IntersectLineWithLine(point1, point3, point2, point4);
        }
        #endregion
        #region Distances
        /// <summary>
        /// 3D distance, built as plan distance first and then combined with the Z difference.
        /// Example: (0,0,0) to (3,4,12) gives plan 5 and result 13.
        /// </summary>
        private static double Distance(DPoint3d fromPoint, DPoint3d toPoint)
        {
            double deltaX = toPoint.X - fromPoint.X;
            double deltaY = toPoint.Y - fromPoint.Y;
            double deltaZ = toPoint.Z - fromPoint.Z;
            double planeDistance = Math.Sqrt((deltaX * deltaX) + (deltaY * deltaY));
            double distance = Math.Sqrt((planeDistance * planeDistance) + (deltaZ * deltaZ));
            return distance;
        }
        /// <summary>
        /// Plan distance only; Z differences are ignored.
        /// </summary>
        private static double DistanceXY(DPoint3d fromPoint, DPoint3d toPoint)
        {
            double deltaX = toPoint.X - fromPoint.X;
            double deltaY = toPoint.Y - fromPoint.Y;
            double distance = Math.Sqrt((deltaX * deltaX) + (deltaY * deltaY));
            return distance;
        }
        #endregion
        #region Lengths
        /// <summary>
        /// Sums 3D distances between consecutive points along the list. An empty or single-point
        /// list returns 0.
        /// </summary>
        private static double GetLength(List<DPoint3d> points)
        {
            double length = 0;
            for (int i = 0; i < points.Count - 1; i++)
            {
                length += Distance(points[i], points[i + 1]);
            }
            return length;
        }
        #endregion
        #region Normalized Values

        /// <summary>
        /// Scans from index 1 and returns the index just before the first knot greater than x, that
        /// is, the last knot not greater than x in a sorted vector. Example: knots 0, 0, 0, 0.5, 1,
        /// 1, 1 and x = 0.25 give 2. An x equal to the last knot returns the last index; otherwise,
        /// if no knot beyond index 0 exceeds x, it returns -1.
        /// </summary>
        private static int FindKnotIntervalDeBoor(double x, List<double> knots)
        {
            int high = knots.Count - 1;
            int low = 1;
            for (int i = low; i < high; i++)
            {
                if (x < knots[i])
                {
                    return i - 1;
                }
                else if (x == knots[high])
                {
                    return high;
                }
            }
            return -1;
        }

        /// <summary>
        /// Recursive de Boor step. Level 0 returns control point i. Each higher level blends the
        /// level below at i - 1 and i with weight alpha, so level k at index i reads control points
        /// i - k through i.
        /// </summary>
        private static DPoint3dDeBoor BSplineDeBoor(int k, int degree, int i, double x, List<double> knots, List<DPoint3dDeBoor> controlPoints)
        {
            if (k == 0)
            {
                return controlPoints[i];
            }
            // alpha measures where x lies between knots[i] and knots[i + degree + 1 - k]. The span
            // narrows as k falls, giving the usual de Boor weights.
            double alpha = (x - knots[i]) / (knots[(i + degree + 1) - k] - knots[i]);
            return ((1 - alpha) * BSplineDeBoor(k - 1, degree, i - 1, x, knots, controlPoints)) + (alpha * BSplineDeBoor(k - 1, degree, i, x, knots, controlPoints));
        }

        /// <summary>
        /// Evaluates the shifted control points at parameter x, starting from the knot interval
        /// that holds x. It then adds normalizePoint back to return the point in original
        /// coordinates.
        /// </summary>
        private static DPoint3d PointAtFractionDeBoor(double x, int degree, DPoint3d normalizePoint, List<double> knots, List<DPoint3dDeBoor> controlPointsNormalized)
        {
            int k = degree;
            int i = FindKnotIntervalDeBoor(x, knots);
            DPoint3dDeBoor deBoor = BSplineDeBoor(k, degree, i, x, knots, controlPointsNormalized);
            // Undoes the shift applied when controlPointsNormalized was built, by adding the first
            // control point back on each axis.
            return new DPoint3d(deBoor.x + normalizePoint.x, deBoor.y + normalizePoint.y, deBoor.z + normalizePoint.z);
        }


        #endregion
        #endregion
    }
}
