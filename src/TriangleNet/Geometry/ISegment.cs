using TriangleNet.Data;

namespace TriangleNet.Geometry
{
    /// <summary>
    /// Segment contract: two endpoint indices, a boundary marker, and vertex and triangle lookup by
    /// index.
    /// </summary>
    public interface ISegment
    {
        int P0 { get; }
        int P1 { get; }
        int Boundary { get; }

        Vertex GetVertex(int index);
        ITriangle GetTriangle(int index);
    }
}
