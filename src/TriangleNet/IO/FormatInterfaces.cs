/*
 * File format contracts: one reads input geometry, the other imports and writes whole meshes.
 */
using TriangleNet.Geometry;

namespace TriangleNet.IO
{
    public interface IGeometryFormat
    {
        InputGeometry Read(string filename);
    }

    public interface IMeshFormat
    {
        Mesh Import(string filename);
        void Write(Mesh mesh, string filename);
    }
}
