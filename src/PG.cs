/// <summary>
/// The classes of the PG market (the YC SDK), as PG builds call them.
/// </summary>
public static class PG
{
    public class YcAccount : global::YcAccount
    {
    }
}
