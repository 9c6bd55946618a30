namespace Creatures
{
    /// <summary>
    /// An item's grade (table column value); its name also names the grade's star sprites.
    /// </summary>
    public enum CreatureItemGrade
    {
        GradeNormal = 1,
        GradeHero = 2,
        GradeUnique = 3,
        GradeLegend = 4,
    }
}
