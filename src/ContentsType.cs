namespace Creatures
{
    /// <summary>
    /// The screen a quest or achievement links to (table column value).
    /// </summary>
    public enum ContentsType
    {
        None = 0,
        noLink = 1,
        WorldMapNormalView = 2,
        WorldMapHardView = 3,
        WorldMapHellView = 4,
        WorldMapAdventView = 5,
        WorldMapRuinsView = 6,
        CreatureInvView = 7,
        ItemWeaponInvView = 8,
        ShopItemListView = 9,
        PVPMainView = 10,
        ChallengeArenaView = 11,
        ChallengeTowerListView = 12,
        RaidView = 13,
        GuildMainView = 14,
        FriendsSearchView = 15,
    }
}
