namespace creatures
{
    /// <summary>
    /// Grades split the summed score at 33, 66 and 99 percent; lower bounds are inclusive, upper
    /// bounds exclusive. This enum is in the lowercase creatures namespace.
    /// </summary>
    public enum ChallengeTowerClearGradeType
    {
        NONE   = 0, //아무런 등급이 없음.
        BRONZE = 1, //동 : 합계 점수 33% 이상 ~ 66% 미만
        SILVER = 2, //은 : 합계 점수 66% 이상 ~ 99% 미만
        GOLD   = 3, //금 : 합계 점수 99% 이상
    }
}
