/// <summary>
/// The server set the client connects to (CreaturesConfig._connectTarget); the lower-case names are
/// also the words of the patch file that selects them.
/// </summary>
public enum ConnectTarget
{
    None = 0,
    Local = 1,
    develope = 2,
    qc = 3,
    live = 4,
}
