namespace Creatures
{
    /// <summary>
    /// The loading scene's flags, kept for the whole run.
    /// </summary>
    public class SceneLoader
    {
        /// <summary>
        /// Set once the first non-empty GET_MY_INFO has arrived.
        /// </summary>
        public static bool _isFirstGeyMyInfo = false;
        /// <summary>
        /// Set once GET_CONTENTS_CONTROL has arrived; later loads skip it.
        /// </summary>
        public static bool _isOneTimeRequest = false;
    }
}
