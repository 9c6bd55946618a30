using System.Collections;
using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// The loading scene: it runs the start-up requests of the RequestGameInfoProcessor beside it
    /// and then goes on to SceneChanger.nextScene, which their answers may have changed. Its flags
    /// are kept for the whole run.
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

        private IEnumerator Start()
        {
            RequestGameInfoProcessor processor = GetComponent<RequestGameInfoProcessor>();
            processor.StartProcess(null);

            while (processor.isCompleteProcess == false)
            {
                yield return null;
            }

            // The processor picks the next scene and saves in the frame after its last answer.
            yield return null;

            SceneChanger.ChangeSceneDirect(SceneChanger.nextScene);
        }
    }
}
