namespace Creatures
{
    public enum SortRace
    {
        /// <summary>
        /// Values 1 to 9 are explicit; Count follows Material as 10 and must stay after the last
        /// race.
        /// </summary>
        None = 0,   // 없음
        Human = 1,   // 인간
        Beast = 2,   // 수인
        Devil = 3,   // 마족
        Dragon = 4,   // 드래곤
        Fairy = 5,   // 요정
        God = 6,   // 신족
        Spirit = 7,   // 정령
        Machine = 8,   // 기계
        Material = 9,   // 소재
        Count,
    }
}
