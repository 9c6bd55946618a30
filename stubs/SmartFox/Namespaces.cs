// Stand-in for the SmartFox (nw.SFS) message library: the namespace nw.SFS.Messages, which scripts name only in using directives.
namespace nw.SFS.Messages
{
    static class NamespaceMark
    {
    }
}
