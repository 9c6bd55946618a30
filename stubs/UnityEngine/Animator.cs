// Stand-in for Unity's UnityEngine.Animator: no animation runs headless.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;

        public void Play(string stateName)
        {
        }

        public void Rebind()
        {
        }

        public void StopPlayback()
        {
        }
    }
}
