// Stand-in for TMeshRenderer's RenderData: the type that src/TMeshRenderer names.
namespace TMeshRenderer.Core
{
    public class RenderData { }
}
