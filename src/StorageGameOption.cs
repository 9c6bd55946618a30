namespace Creatures
{
    /// <summary>
    /// The player's game options. Background music and effect sounds start on, as do local
    /// reminders. The isOnOff flags hide parts of the UI as the login server asks (true hides).
    /// </summary>
    public class StorageGameOption : GSingleton<StorageGameOption>
    {
        public GameOptionState stateBgm = GameOptionState.ON;
        public GameOptionState stateSfx = GameOptionState.ON;
        public bool isPushOn = true;

        public bool isOnOffOptionAccount;
        public bool isOnOffOptionInfo;
        public bool isOnOffTermsPopup;
        public bool isOnOffEventPopup;
        public bool isOnOffSMSPurchase;
        public bool isOnOffSNSInvite;

        /// <summary>
        /// Forgets the options chosen: they start over from their defaults.
        /// </summary>
        public void DeleteFile()
        {
            stateBgm = GameOptionState.ON;
            stateSfx = GameOptionState.ON;
            isPushOn = true;
        }
    }
}
