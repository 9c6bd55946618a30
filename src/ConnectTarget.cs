/// <summary>
/// The servers a build connects to, named by the first line of the connect info file.
/// </summary>
public enum ConnectTarget
{
    None = -1,
    develope,
    qc,
    live,
}
