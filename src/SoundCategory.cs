namespace Creatures
{
    public enum SoundCategory
    {
        /// <summary>
        /// None is 0, so a default or unset value means no sound plays.
        /// </summary>
        None = 0, // 재생 없음
        Sfx,    // SoundEffect
        Bgm,
        BgmDungeon,
    }
}
