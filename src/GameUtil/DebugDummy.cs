namespace GameUtil
{
    /// <summary>
    /// Stands for UnityEngine.Debug in the files built without ENABLE_LOG: their log lines go
    /// nowhere.
    /// </summary>
    public static class DebugDummy
    {
    }
}
