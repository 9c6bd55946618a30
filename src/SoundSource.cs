namespace Creatures
{
    using UnityEngine;

    /// <summary>
    /// A scene object's audio source that SoundManager switches with the sound options.
    /// </summary>
    public class SoundSource : MonoBehaviour
    {
        public AudioSource _audioSource;
    }
}
