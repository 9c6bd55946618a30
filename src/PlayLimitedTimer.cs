using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// Play-time limit of the audit build: after _limitedMinutes of play it tells the player and
    /// ends the app. The scene holds one; other builds have none.
    /// </summary>
    public class PlayLimitedTimer : MonoBehaviour
    {
        public static PlayLimitedTimer instance = null;

        public float _limitedMinutes = 60f;

        private void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public bool CheckOverTime()
        {
            if (Time.realtimeSinceStartup < _limitedMinutes * 60f)
            {
                return false;
            }

            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_PlayLimitedTime", "Cont_PlayLimitedTime", false);
            GlobalSystemPopup.SetCloseAfterFunc(Application.Quit);
            return true;
        }
    }
}
