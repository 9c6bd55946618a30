// Stand-in for the SimpleJSON library: the namespace SimpleJSON, which scripts name only in using directives.
namespace SimpleJSON
{
    static class NamespaceMark
    {
    }
}
