using Creatures;

/// <summary>
/// Sprite names that the UI picks by a game value.
/// </summary>
public static class UIFindFileName
{
    public static string GetElementalIconFileName(ElementalType elemental)
    {
        return Util.ElementalData.GetIconName((int)elemental);
    }

    /// <summary>
    /// The dungeon map illustration of an element: "img_dungeon_map_fire" for Fire.
    /// </summary>
    public static string GetDungeonMapIllust(ElementalType elemental)
    {
        return "img_dungeon_map_" + elemental.ToString().ToLowerInvariant();
    }
}
