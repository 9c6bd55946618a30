namespace Creatures
{
    /// <summary>
    /// The text inputs whose length TableChatCharacterLimit bounds; each value is that table's row
    /// number (1 to 7).
    /// </summary>
    public enum ChatType
    {
        None = 0,
        ChatingInput = 1,
        RequestInput = 3,
        GuildNameInput = 5,
        ReplayShareInput = 7,
    }
}
