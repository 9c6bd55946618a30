using System.Collections.Generic;
using Poly2Tri.Triangulation.Delaunay;

namespace Poly2Tri.Triangulation
{
    /// <summary>
    /// Contract for a shape a triangulation works on: it exposes its input points, collects the
    /// produced triangles, and reports which triangulation mode applies.
    /// </summary>
    public interface Triangulatable
    {
        IList<TriangulationPoint> Points { get; }
        IList<DelaunayTriangle> Triangles { get; }
        TriangulationMode TriangulationMode { get; }

        void PrepareTriangulation(TriangulationContext tcx);
        void AddTriangle(DelaunayTriangle t);
        void AddTriangles(IEnumerable<DelaunayTriangle> list);
        void ClearTriangles();
    }

    /// <summary>
    /// Mode values 0 to 2 that the TriangulationMode property reports.
    /// </summary>
    public enum TriangulationMode
    {
        Unconstrained = 0,
        Constrained = 1,
        Polygon = 2,
    }
}
