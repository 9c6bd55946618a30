/// <summary>
/// Whether a region has been cleared (RegionSimpleData).
/// </summary>
public enum ClearRegionState
{
    None = 0,
    Clear = 1,
}
