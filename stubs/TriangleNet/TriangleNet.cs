// Stand-in for the Triangle.NET library: only the types that the fragments in src/TriangleNet name.
namespace TriangleNet
{
    public class Mesh { }
}

namespace TriangleNet.Data
{
    public class Vertex { }
}

namespace TriangleNet.Geometry
{
    public class InputGeometry { }

    public class Point { }
}

namespace TriangleNet.Tools
{
    public class VoronoiRegion { }
}
