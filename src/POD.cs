/// <summary>
/// Names the package table's PackageStandardType values as POD.PackageStandardType.X.
/// </summary>
public static class POD
{
    public static class PackageStandardType
    {
        public const global::PackageStandardType AcquiredStarStandard = global::PackageStandardType.AcquiredStarStandard;
        public const global::PackageStandardType UserRankStandard = global::PackageStandardType.UserRankStandard;
    }
}
