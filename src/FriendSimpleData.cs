using Creatures;

/// <summary>
/// One friend or helper row, built from a server FriendInfo; isUser is false for the dummy helpers
/// made from the table, which are the bot players. SetNetType records which list request it came
/// from.
/// </summary>
public class FriendSimpleData : DataStructBase
{
    public int userID;
    public string nickName;
    public int userRank;
    public int leaderCreatureTableID;
    public int rentalTime;
    public int presentTime;
    public bool isUser = true;
    public creatures.C2S_Command netType;

    public bool isBotPlayer { get { return !isUser; } }

    public FriendSimpleData(creatures.Response.FriendInfo info)
    {
        userID = info.user_id;
        nickName = info.nickname;
        userRank = info.rank;
        leaderCreatureTableID = info.leader_creature_data_id;
        rentalTime = (int)info.rent_time;
        presentTime = (int)info.present_time;
    }

    public void SetNetType(creatures.C2S_Command command)
    {
        netType = command;
    }
}
