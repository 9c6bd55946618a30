// Stand-in for Unity's UnityEngine.Camera: nothing is drawn; screen points map straight to the world.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Texture targetTexture;

        /// <summary>The first active camera tagged MainCamera; where there is none (the scene would have held it) one is made.</summary>
        public static Camera main
        {
            get
            {
                foreach (Object found in Player.FindAll(typeof(Camera)))
                    if (((Camera)found).tag == "MainCamera")
                        return (Camera)found;
                GameObject camera = new GameObject("Main Camera");
                camera.tag = "MainCamera";
                return camera.AddComponent<Camera>();
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(position), new Vector3(0f, 0f, 1f));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }
}
