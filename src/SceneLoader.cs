using System.Collections;

using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// The loading scene: it has RequestGameInfoProcessor fetch the player's data, then goes on to
    /// SceneChanger.nextScene. Its flags are kept for the whole run.
    /// </summary>
    public class SceneLoader : MonoBehaviour
    {
        /// <summary>
        /// Set once the first non-empty GET_MY_INFO has arrived.
        /// </summary>
        public static bool _isFirstGeyMyInfo = false;
        /// <summary>
        /// Set once GET_CONTENTS_CONTROL has arrived; later loads skip it.
        /// </summary>
        public static bool _isOneTimeRequest = false;


        /// <summary>
        /// The processor's queue empties when its last request goes out; its reply, and the save
        /// that follows it, come after.
        /// </summary>
        private IEnumerator Start()
        {
            RequestGameInfoProcessor processor = GetComponent<RequestGameInfoProcessor>();
            processor.StartProcess(null);
            while (!processor.isCompleteProcess || NorreNor.NetClient.isAnyWaiting)
                yield return null;
            yield return null;
            yield return null;
            SceneChanger.ChangeSceneDirect(SceneChanger.nextScene);
        }
    }
}
