// Stand-in for the game's servers: a player's goods besides gold, gems and action points, and new items.
using creatures;

namespace GameServer
{
    /// <summary>
    /// The members here have the names and types that the creature, item, PvP and guild parts of
    /// the stand-in give them too (random, crystal, token, adventPoint, sweepTicket, battlePoint,
    /// creaturePoint, AddItem): where those parts join, their copies stand and these go.
    /// </summary>
    public partial class Account
    {
        /// <summary>
        /// Shared by the accounts: Commands.Handle runs one command at a time.
        /// </summary>
        public static readonly System.Random random = new System.Random();

        public int crystal;
        public int token;
        public int adventPoint;
        public int sweepTicket;
        public int battlePoint;
        public int creaturePoint;

        int _nextItemId = 1;

        public Item AddItem(int itemDataId)
        {
            var item = new Item();
            item.item_id = _nextItemId++;
            item.item_data_id = itemDataId;
            item.level = 1;
            items.Add(item);
            return item;
        }
    }
}
