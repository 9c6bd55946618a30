// Stand-in for Code Stage's Anti-Cheat Toolkit: the namespace CodeStage.AntiCheat.ObscuredTypes, which scripts name only in using directives.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    static class NamespaceMark
    {
    }
}
