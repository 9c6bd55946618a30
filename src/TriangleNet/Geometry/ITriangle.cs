using TriangleNet.Data;

namespace TriangleNet.Geometry
{
    /// <summary>
    /// Triangle contract: id, three vertex indices, optional neighbor indices and lookups, segment
    /// access, a settable area and a region.
    /// </summary>
    public interface ITriangle
    {
        int ID { get; }

        int P0 { get; }
        int P1 { get; }
        int P2 { get; }

        Vertex GetVertex(int index);

        bool SupportsNeighbors { get; }

        int N0 { get; }
        int N1 { get; }
        int N2 { get; }

        ITriangle GetNeighbor(int index);
        ISegment GetSegment(int index);

        double Area { get; set; }
        int Region { get; }
    }
}
