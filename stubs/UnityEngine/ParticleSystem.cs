// Stand-in for Unity's UnityEngine.ParticleSystem: no particles headless.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float startSize = 1f;
        public float startSpeed = 5f;
    }
}
