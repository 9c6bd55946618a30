using System.Collections.Generic;
using System.IO;

using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// What the game keeps on the device for each player: the new-content marks seen and the local
    /// reminders reserved. One file per user id; LoadData and SaveData keep the same order.
    /// </summary>
    public class UserSaveGameData : GAMEDATA_FILE
    {
        /// <summary>
        /// The ids of the reserved reminders; -1 when none is.
        /// </summary>
        public int localPushId24h = -1;
        public int localPushId7Day = -1;
        public List<int> newAdventDungeonList = new List<int>();
        public int newStoryRegionIndex;

        public UserSaveGameData() : base(GameDataType.UserData)
        {
        }

        /// <summary>
        /// Reads the current user's file; without one the values stay as they are.
        /// </summary>
        public bool Load()
        {
            _fileFullPath = string.Empty;
            return LoadFile();
        }

        public void Save()
        {
            SaveFile();
        }

        protected override string GetFileFullPath()
        {
            if (string.IsNullOrEmpty(_fileFullPath)) {
                _fileFullPath = Application.persistentDataPath + "/user_" + GSingleton<StorageUser>.instance.userId + ".dat";
            }
            return _fileFullPath;
        }

        protected override bool LoadData(BinaryReader binReader)
        {
            localPushId24h = binReader.ReadInt32();
            localPushId7Day = binReader.ReadInt32();
            newAdventDungeonList.Clear();
            for (int count = binReader.ReadInt32(); count > 0; --count) {
                newAdventDungeonList.Add(binReader.ReadInt32());
            }
            newStoryRegionIndex = binReader.ReadInt32();
            return true;
        }

        protected override void SaveData(BinaryWriter binWriter)
        {
            binWriter.Write(localPushId24h);
            binWriter.Write(localPushId7Day);
            binWriter.Write(newAdventDungeonList.Count);
            foreach (int dungeonNo in newAdventDungeonList) {
                binWriter.Write(dungeonNo);
            }
            binWriter.Write(newStoryRegionIndex);
        }
    }
}
