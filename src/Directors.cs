namespace Creatures
{
    using UnityEngine;

    /// <summary>
    /// Screen-wide colour fades of the direction scenes (gacha, mix, battle exits).
    /// </summary>
    public class Directors : MonoSingleton<Directors>
    {
        /// <summary>
        /// Set by callers that fade the screen out before leaving it.
        /// </summary>
        public static bool _isFadeOut = false;

        /// <summary>
        /// Fades the screen from one colour to another over time seconds after delay seconds. It is
        /// a drawing effect only, and nothing is drawn headless.
        /// </summary>
        public void ScreenColorTo(Color from, Color to, float time, float delay = 0f)
        {
        }
    }
}
