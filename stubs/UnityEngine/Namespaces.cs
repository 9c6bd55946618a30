// Stand-in for Unity's namespaces UnityEngine.UI and UnityEngine.SocialPlatforms, which scripts name only in using directives.
namespace UnityEngine.UI
{
    static class NamespaceMark
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    static class NamespaceMark
    {
    }
}
