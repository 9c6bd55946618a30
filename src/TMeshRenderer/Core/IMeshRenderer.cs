/*
 * Renderer contract: toggles for Voronoi and region display, zoom, resize, initialization, and
 * data input.
 */
namespace TMeshRenderer.Core
{
    public interface IMeshRenderer
    {
        bool ShowVoronoi { get; set; }
        bool ShowRegions { get; set; }

        void Zoom(float x, float y, int delta);
        void HandleResize();
        void Initialize();
        void SetData(RenderData data);
    }
}
