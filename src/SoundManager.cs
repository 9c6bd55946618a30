namespace Creatures
{
    using System.Collections.Generic;

    /// <summary>
    /// Keeps the game's sound sources by category and plays or stops them as the sound options
    /// (background music, effects) allow.
    /// </summary>
    public class SoundManager : GSingleton<SoundManager>
    {
        private Dictionary<SoundCategory, List<SoundSource>> _soundSources = new Dictionary<SoundCategory, List<SoundSource>>();

        public void AddSoundSource(SoundSource source, SoundCategory category)
        {
            if (false == _soundSources.ContainsKey(category))
            {
                _soundSources.Add(category, new List<SoundSource>());
            }

            _soundSources[category].Add(source);
        }

        /// <summary>
        /// Plays the source when its option is on and stops it when it is off; isSfx picks the
        /// effects option, otherwise the background music option.
        /// </summary>
        public void CheckSoundState(SoundSource source, bool isSfx)
        {
            StorageGameOption option = GSingleton<StorageGameOption>.instance;
            GameOptionState state = isSfx ? option.stateSfx : option.stateBgm;

            if (GameOptionState.ON == state)
            {
                source._audioSource.Play();
            }
            else
            {
                source._audioSource.Stop();
            }
        }
    }
}
