/// <summary>
/// Names the package table's PackageStandardType values as POD.PackageStandardType.X.
/// </summary>
public static class POD
{
    public static class PackageStandardType
    {
        public const global::Creatures.PackageStandardType AcquiredStarStandard = global::Creatures.PackageStandardType.AcquiredStarStandard;
        public const global::Creatures.PackageStandardType UserRankStandard = global::Creatures.PackageStandardType.UserRankStandard;
    }
}
