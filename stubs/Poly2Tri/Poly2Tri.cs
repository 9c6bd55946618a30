// Stand-in for the Poly2Tri library: only the types that src/Poly2Tri names.
namespace Poly2Tri.Triangulation
{
    public class TriangulationPoint { }

    public class TriangulationContext { }
}

namespace Poly2Tri.Triangulation.Delaunay
{
    public class DelaunayTriangle { }
}
