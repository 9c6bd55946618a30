/*
 * Holds the player's option switches as one shared instance backed by a binary file under Unity's
 * persistent data path. The GAMEDATA_FILE base drives the file work: LoadFile runs when the
 * instance is constructed and SaveFile runs on Save. Both call back into the overrides here for
 * the path and the field-by-field read and write. The layout is seven enum values written as
 * 32-bit ints followed by one bool, and LoadData must read them in the same order and with the
 * same types as SaveData writes them.
 */
using System.IO;
using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// The player's game options, kept in the option file (loaded when the one instance is made,
    /// written by Save). Background music and effect sounds start on. The isOnOff flags are what
    /// the login server allows to show this run and are not saved.
    /// </summary>
    public class StorageGameOption : GAMEDATA_FILE
    {
        /// <summary>
        /// Every caller shares the single GSingleton instance, so changed options are seen
        /// everywhere until Save writes them.
        /// </summary>
        public static StorageGameOption instance { get { return GSingleton<StorageGameOption>.instance; } }

        public GameOptionState stateBgm = GameOptionState.ON;
        public GameOptionState stateSfx = GameOptionState.ON;
        public GameOptionState statePush = GameOptionState.ON;
        /// <summary>
        /// The low-end mode starts off. Auto story and auto raid start at the OFF step.
        /// </summary>
        public GameOptionState stateLowEnd = GameOptionState.OFF;
        public GameOptionState stateLeftMenu = GameOptionState.ON;
        public AutoButtonStep autoStateStory = AutoButtonStep.OFF;
        public AutoButtonStep autoStateRaid = AutoButtonStep.OFF;
        public bool isEnableAutoPvP;

        public bool isOnOffOptionAccount;
        public bool isOnOffOptionInfo;
        public bool isOnOffTermsPopup;
        public bool isOnOffEventPopup;
        public bool isOnOffSMSPurchase;
        public bool isOnOffSNSInvite;

        public bool isPushOn { get { return statePush == GameOptionState.ON; } }
        public bool isSfxOn { get { return stateSfx == GameOptionState.ON; } }

        /// <summary>
        /// The file is read during construction, so the fields already hold the saved values when
        /// the instance is first used.
        /// </summary>
        public StorageGameOption() : base(GameDataType.Option)
        {
            LoadFile();
        }

        public void Save()
        {
            SaveFile();
        }

        protected override string GetFileFullPath()
        {
            // The path is built once and kept in _fileFullPath for later calls.
            if (string.IsNullOrEmpty(_fileFullPath))
            {
                _fileFullPath = Application.persistentDataPath + "/option.dat";
            }
            return _fileFullPath;
        }

        protected override void SaveData(BinaryWriter binWriter)
        {
            // Enums are stored as their int values. This order is the file format, so a field
            // added here needs the same position in LoadData.
            binWriter.Write((int)stateBgm);
            binWriter.Write((int)stateSfx);
            binWriter.Write((int)statePush);
            binWriter.Write((int)stateLowEnd);
            binWriter.Write((int)stateLeftMenu);
            binWriter.Write((int)autoStateStory);
            binWriter.Write((int)autoStateRaid);
            binWriter.Write(isEnableAutoPvP);
        }

        protected override bool LoadData(BinaryReader binReader)
        {
            // Each read takes the next four bytes as an int and casts it back without checking it
            // is a defined enum value.
            stateBgm = (GameOptionState)binReader.ReadInt32();
            stateSfx = (GameOptionState)binReader.ReadInt32();
            statePush = (GameOptionState)binReader.ReadInt32();
            stateLowEnd = (GameOptionState)binReader.ReadInt32();
            stateLeftMenu = (GameOptionState)binReader.ReadInt32();
            autoStateStory = (AutoButtonStep)binReader.ReadInt32();
            autoStateRaid = (AutoButtonStep)binReader.ReadInt32();
            isEnableAutoPvP = binReader.ReadBoolean();
            // Reports success whenever all reads complete.
            return true;
        }
    }
}
