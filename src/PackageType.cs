/// <summary>
/// The package_type of a bought achieve package: 1 rank-up, 2 adventure.
/// </summary>
public enum PackageType
{
    None = 0,
    RankUp = 1,
    Adventure = 2,
}
