namespace Creatures
{
    /// <summary>
    /// The player's game options. Background music and effect sounds start on.
    /// </summary>
    public class StorageGameOption : GSingleton<StorageGameOption>
    {
        public GameOptionState stateBgm = GameOptionState.ON;
        public GameOptionState stateSfx = GameOptionState.ON;
    }
}
