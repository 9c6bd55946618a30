namespace Creatures
{
    public enum UnderAttackType
    {
        /// <summary>
        /// Values are explicit from 0 to 3, with None as the default.
        /// </summary>
        None = 0,   // 없음
        Normal = 1,   // 일반 피격
        Counter = 2,   // 반격
        Pierce = 3,   // 관통
    }
}
