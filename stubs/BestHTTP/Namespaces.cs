// Stand-in for the Best HTTP plugin: the namespace BestHTTP, which scripts name only in using directives.
namespace BestHTTP
{
    static class NamespaceMark
    {
    }
}
