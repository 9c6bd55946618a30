namespace Loader
{
    /// <summary>
    /// The game's namespace Loader, which CreaturesConfig.cs names only in a using directive.
    /// </summary>
    static class NamespaceMark
    {
    }
}
