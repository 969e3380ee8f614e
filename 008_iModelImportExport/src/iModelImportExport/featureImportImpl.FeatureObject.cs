using Bentley.Geometry.Common;

namespace iModelImportExport
{
    public partial class featureImportImpl
    {
        private partial class FeatureObject
        {
            /// <summary>Curves other than lines are stroked into this many chords.</summary>
            private const int StrokeCount = 32;

            /// <summary>
            /// One segment per curve: a chain gives one per member (the exterior loop for a patch), a
            /// polygon one closed segment, a line or line string its own vertices, other curves their
            /// strokes. Geometry with no extent (a point) gives none.
            /// </summary>
            private void PopulateGeometry(IGeometry geom)
            {
                var surface = geom as SurfacePatch;
                if (null != surface)
                    geom = surface.GetExteriorLoop();

                var chain = geom as ICurveChain;
                if (null != chain)
                {
                    foreach (var curve in chain.Curves())
                        PopulateGeometry(curve);
                    return;
                }

                var line = new ObjectLine();
                var vertices = importerImpl.LinearVertices(geom);
                if (geom is IPolygon)
                {
                    foreach (var pt in ((IPolygon)geom).PointsWithClosure())
                        line.AddVertex(pt);
                }
                else if (null != vertices)
                {
                    foreach (var pt in vertices)
                        line.AddVertex(pt);
                }
                else if (geom is IBoundedParametricCurve)
                {
                    var curve = (IBoundedParametricCurve)geom;
                    for (int i = 0; i <= StrokeCount; ++i)
                        line.AddVertex(curve.PointAtFraction((double)i / StrokeCount));
                }
                else
                {
                    return;
                }

                m_segments.Add(line);
            }
        }
    }
}
