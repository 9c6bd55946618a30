using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// Scene changes. ChangeScene goes through the Loading scene, whose SceneLoader loads the
    /// player's data and then goes on to nextScene; ChangeSceneDirect goes straight to the scene.
    /// preScene is the scene before the last change, not counting the Loading scene.
    /// </summary>
    public static class SceneChanger
    {
        public static SceneList curScene = SceneList.None;
        public static SceneList preScene = SceneList.None;
        public static SceneList nextScene = SceneList.None;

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
