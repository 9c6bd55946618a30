using System.Collections.Generic;
using Creatures;
using creatures;

/// <summary>
/// The PvP duel being played: the snapshot from the match notice (both duelers, their creatures
/// and items, and the commands played so far), split into the player's side and the enemy's.
/// </summary>
public class StorageArena : GSingleton<StorageArena>
{
    public Response.DuelSnapshot duelSnapshot = new Response.DuelSnapshot();
    public Response.DuelSnapshot.DuelerInfo duelPlayerInfo = new Response.DuelSnapshot.DuelerInfo();
    public Response.DuelSnapshot.DuelerInfo duelEnemyInfo = new Response.DuelSnapshot.DuelerInfo();

    public List<Creature> playerCreatureList = new List<Creature>();
    public List<Creature> enemyCreatureList = new List<Creature>();
    public List<Item> playerItemList = new List<Item>();
    public List<Item> enemyItemList = new List<Item>();

    public int selectedCoinSide;
    public int playerCoinSide;
    public int enemyCoinSide;

    public bool isReconnectReceiveDuelSnapShot;

    public List<Command> commands { get { return duelSnapshot.commands; } }

    /// <summary>
    /// Keeps the snapshot, sorts its two duelers into player and enemy by the player's user id and
    /// makes the battle field the current dungeon.
    /// </summary>
    public void SetBattleFieldData(Response.DuelSnapshot snapshot)
    {
        duelSnapshot = snapshot;
        if (snapshot.blue_dueler.user_id == GSingleton<StorageUser>.instance.userId)
        {
            duelPlayerInfo = snapshot.blue_dueler;
            duelEnemyInfo = snapshot.red_dueler;
        }
        else
        {
            duelPlayerInfo = snapshot.red_dueler;
            duelEnemyInfo = snapshot.blue_dueler;
        }

        // The coin shows the blue side, which moves first.
        selectedCoinSide = (int)TeamEnum.BlueTeam;
        playerCoinSide = duelPlayerInfo == snapshot.blue_dueler ? (int)TeamEnum.BlueTeam : (int)TeamEnum.RedTeam;
        enemyCoinSide = duelPlayerInfo == snapshot.blue_dueler ? (int)TeamEnum.RedTeam : (int)TeamEnum.BlueTeam;

        // The duel is fought on the first area of the season's battle field (StorageUser.pvpMapNo).
        StorageDungeon dungeon = GSingleton<StorageDungeon>.instance;
        int battleFieldNo = TableBattleFieldList.GetBattleFieldNo(GSingleton<StorageUser>.instance.pvpMapNo);
        dungeon.SetCurrentDungeonData(dungeon.currentRegionNo, battleFieldNo, new List<int> { TableDungeon.GetAreaNoByOrder(battleFieldNo, 0) }, new List<int>(), new List<int>());

        playerCreatureList = duelPlayerInfo.creature_list;
        playerItemList = duelPlayerInfo.item_list;
        enemyCreatureList = duelEnemyInfo.creature_list;
        enemyItemList = duelEnemyInfo.item_list;
    }

    /// <summary>
    /// The enemy of the snapshot as a ladder row, or null when the snapshot has no enemy.
    /// </summary>
    public LadderUserData SetEnemyData(Response.DuelSnapshot snapshot)
    {
        Response.DuelSnapshot.DuelerInfo enemy = (snapshot.blue_dueler != null && snapshot.blue_dueler.user_id != GSingleton<StorageUser>.instance.userId) ? snapshot.blue_dueler : snapshot.red_dueler;
        if (null == enemy)
            return null;

        return new LadderUserData(enemy);
    }
}
