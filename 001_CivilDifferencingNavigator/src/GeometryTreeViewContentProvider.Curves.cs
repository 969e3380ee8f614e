using Bentley.Geometry;
using Bentley.Geometry.Common;
using System;
using System.Collections.Generic;
using System.Xml;

namespace CivilDifferencingNavigator
{
    public partial class GeometryTreeViewContentProvider
    {
        /// <summary>
        /// A horizontal circular arc: its end and centre points, radius, sweep, length, chord, tangent length,
        /// PI (where the end tangents meet) and degree of curve by the arc and chord definitions (100 units).
        /// </summary>
        private static void GetTreeViewContentPersonalized(CircularArc arc, XmlDocument xmlDoc, XmlElement rootNode, string labelValue)
        {
            if (arc == null)
            {
                return;
            }

            DVector3d startVector;
            DVector3d endVector;
            DPoint3d startPoint = arc.PointAtFraction(0.0, out startVector);
            DPoint3d endPoint = arc.PointAtFraction(1.0, out endVector);
            double radius = arc.Radius;
            double sweep = Math.Abs(arc.SweepAngle.Radians);
            double chord = DistanceXY(startPoint, endPoint);
            double tangent = radius * Math.Tan(sweep / 2.0);
            DPoint3d piPoint = IntersectDirections(startPoint, startVector.AngleXY, endPoint, endVector.AngleXY);
            double unitsPer100 = 100.0 / ECHelper.UnitFactorDistance;

            XmlAttribute displayLabelAttOuter = xmlDoc.CreateAttribute("displayLabel");
            displayLabelAttOuter.Value = StringLocalizer.Instance.GetLocalizedString(labelValue);
            rootNode.Attributes.Append(displayLabelAttOuter);

            List<ElementProperty> properties = new List<ElementProperty>();
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Start Point"), startPoint, ECCoordinateTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("End Point"), endPoint, ECCoordinateTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Center Point"), arc.Center, ECCoordinateTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("PI Point"), piPoint, ECCoordinateTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Radius"), radius, ECDistanceTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Sweep Angle"), arc.SweepAngle.Radians, ECAngleTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Length"), arc.Length(), ECDistanceTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Chord"), chord, ECDistanceTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Tangent"), tangent, ECDistanceTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Start Direction"), startVector.AngleXY.NormalizeAroundZero().Radians, ECDirectionTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("End Direction"), endVector.AngleXY.NormalizeAroundZero().Radians, ECDirectionTypeConverter.FormatGuid));
            if (radius > 0)
            {
                properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Degree of Curve - Arc"), unitsPer100 / radius, ECAngleTypeConverter.FormatGuid));
                if (radius > unitsPer100 / 2.0)
                {
                    properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Degree of Curve - Chord"), 2.0 * Math.Asin(unitsPer100 / (2.0 * radius)), ECAngleTypeConverter.FormatGuid));
                }
            }
            AddProperties(properties, xmlDoc, rootNode);
        }

        /// <summary>
        /// A transition spiral: its type, end points, radii, length, PI, long and short tangents, and Xs / Ys (the
        /// end point along and across the start tangent).
        /// </summary>
        private static void GetTreeViewContentPersonalized(TransitionSpiral spiral, XmlDocument xmlDoc, XmlElement rootNode, string labelValue)
        {
            if (spiral == null)
            {
                return;
            }

            DVector3d startVector;
            DVector3d endVector;
            DPoint3d startPoint = spiral.PointAtFraction(0.0, out startVector);
            DPoint3d endPoint = spiral.PointAtFraction(1.0, out endVector);
            Angle startDirection = startVector.AngleXY;
            Angle endDirection = endVector.AngleXY;
            DPoint3d piPoint = IntersectDirections(startPoint, startDirection, endPoint, endDirection);
            DVector3d toEnd = new DVector3d(ref startPoint, ref endPoint);
            double xs = toEnd.X * Math.Cos(startDirection.Radians) + toEnd.Y * Math.Sin(startDirection.Radians);
            double ys = -toEnd.X * Math.Sin(startDirection.Radians) + toEnd.Y * Math.Cos(startDirection.Radians);

            XmlAttribute displayLabelAttOuter = xmlDoc.CreateAttribute("displayLabel");
            displayLabelAttOuter.Value = StringLocalizer.Instance.GetLocalizedString(labelValue);
            rootNode.Attributes.Append(displayLabelAttOuter);

            List<ElementProperty> properties = new List<ElementProperty>();
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Spiral Type"), spiral.SpiralType, string.Empty));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Start Point"), startPoint, ECCoordinateTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("End Point"), endPoint, ECCoordinateTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("PI Point"), piPoint, ECCoordinateTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Start Radius"), spiral.StartRadius, ECDistanceTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("End Radius"), spiral.EndRadius, ECDistanceTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Length"), spiral.Length(), ECDistanceTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Long Tangent"), DistanceXY(startPoint, piPoint), ECDistanceTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Short Tangent"), DistanceXY(piPoint, endPoint), ECDistanceTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Long Chord"), DistanceXY(startPoint, endPoint), ECDistanceTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Xs"), xs, ECDistanceTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Ys"), ys, ECDistanceTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("Start Direction"), startDirection.NormalizeAroundZero().Radians, ECDirectionTypeConverter.FormatGuid));
            properties.Add(new ElementProperty(StringLocalizer.Instance.GetLocalizedString("End Direction"), endDirection.NormalizeAroundZero().Radians, ECDirectionTypeConverter.FormatGuid));
            AddProperties(properties, xmlDoc, rootNode);
        }
    }
}
