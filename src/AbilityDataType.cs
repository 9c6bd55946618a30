/// <summary>
/// Where an ability comes from.
/// </summary>
public enum AbilityDataType
{
    None = 0,
    Item,
}
