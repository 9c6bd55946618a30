namespace Creatures
{
    /// <summary>
    /// Which servers a build connects to; the connect-info file names it by the member's name.
    /// </summary>
    public enum ConnectTarget
    {
        None,
        develope,
        qc,
        live,
    }
}
