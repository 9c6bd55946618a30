/*
 * Three-way orientation classification: clockwise, counterclockwise, or collinear.
 */
namespace FarseerPhysics.Common.Decomposition.CDT
{
    public enum Orientation
    {
        CW = 0,
        CCW = 1,
        Collinear = 2,
    }
}
