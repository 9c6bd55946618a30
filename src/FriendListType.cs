/// <summary>
/// Where a friend list comes from (FriendListData).
/// </summary>
public enum FriendListType
{
    FACEBOOK_FRIEND_TYPE = 0,
    GUILD_FRIEND_TYPE = 1,
}
