using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// Moves between the scenes of SceneList, loading each by its member's name. preScene is the
    /// scene before the last change, not counting the loading scene.
    /// </summary>
    public static class SceneChanger
    {
        public static SceneList curScene = SceneList.Logo;
        public static SceneList preScene = SceneList.None;
        /// <summary>
        /// Where the loading scene goes once the player's data is in.
        /// </summary>
        public static SceneList nextScene = SceneList.None;

        /// <summary>
        /// Goes through the loading scene, which moves on to nextScene.
        /// </summary>
        public static void ChangeScene(SceneList scene)
        {
            nextScene = scene;
            ChangeSceneDirect(SceneList.Loading);
        }

        public static void ChangeSceneDirect(SceneList scene)
        {
            if (curScene != SceneList.Loading)
            {
                preScene = curScene;
            }
            curScene = scene;
            Application.LoadLevel(scene.ToString());
        }
    }
}
