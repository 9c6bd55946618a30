namespace Creatures
{
    /// <summary>
    /// A creature's grade (table column value); its name also names the grade's star sprites.
    /// </summary>
    public enum CreatureGrade
    {
        GradeNormal = 1,
        GradeHero = 2,
        GradeUnique = 3,
        GradeLegend = 4,
    }
}
