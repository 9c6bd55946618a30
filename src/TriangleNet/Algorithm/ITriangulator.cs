/*
 * Contract for an algorithm that triangulates a given mesh, returning an int.
 */
namespace TriangleNet.Algorithm
{
    public interface ITriangulator
    {
        int Triangulate(Mesh mesh);
    }
}
