/*
 * Contract for a smoothing step that takes no arguments and returns nothing.
 */
namespace TriangleNet.Smoothing
{
    public interface ISmoother
    {
        void Smooth();
    }
}
