// Stand-in for the LitJSON library: the namespace LitJson, which scripts name only in using directives.
namespace LitJson
{
    static class NamespaceMark
    {
    }
}
