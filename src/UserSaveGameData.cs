using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Creatures;

/// <summary>
/// The player's local notes kept between runs, one file per user: the gacha inducement popups
/// already shown, the last played world and regions, the local push ids, and the advent dungeons
/// and story region already announced as new.
/// </summary>
public class UserSaveGameData : GAMEDATA_FILE
{
    public bool isInduceGachaGem150;
    public bool isInduceGachaGem250;
    public bool isInduceGachaRegionClear;

    public int lastPlayWorldIndex = -1;
    public int lastPlayNormalRegionIndex = -1;
    public int lastPlayHardRegionIndex = -1;
    public int lastPlayHellRegionIndex = -1;

    public int localPushId24h = -1;
    public int localPushId7Day = -1;

    public List<int> newAdventDungeonList = new List<int>();
    public int newStoryRegionIndex = -1;

    public UserSaveGameData() : base(GameDataType.UserData)
    {
    }

    /// <summary>
    /// Loads the file of the signed-in user (userId is known from the login reply).
    /// </summary>
    public void Load()
    {
        _fileFullPath = string.Empty;
        LoadFile();
    }

    public void Save()
    {
        SaveFile();
    }

    protected override string GetFileFullPath()
    {
        if (string.IsNullOrEmpty(_fileFullPath))
        {
            _fileFullPath = Application.persistentDataPath + "/user_" + GSingleton<StorageUser>.instance.userId + ".dat";
        }
        return _fileFullPath;
    }

    protected override void SaveData(BinaryWriter binWriter)
    {
        binWriter.Write(isInduceGachaGem150);
        binWriter.Write(isInduceGachaGem250);
        binWriter.Write(isInduceGachaRegionClear);
        binWriter.Write(lastPlayWorldIndex);
        binWriter.Write(lastPlayNormalRegionIndex);
        binWriter.Write(lastPlayHardRegionIndex);
        binWriter.Write(lastPlayHellRegionIndex);
        binWriter.Write(localPushId24h);
        binWriter.Write(localPushId7Day);
        binWriter.Write(newStoryRegionIndex);
        binWriter.Write(newAdventDungeonList.Count);
        foreach (int dungeonNo in newAdventDungeonList)
        {
            binWriter.Write(dungeonNo);
        }
    }

    protected override bool LoadData(BinaryReader binReader)
    {
        isInduceGachaGem150 = binReader.ReadBoolean();
        isInduceGachaGem250 = binReader.ReadBoolean();
        isInduceGachaRegionClear = binReader.ReadBoolean();
        lastPlayWorldIndex = binReader.ReadInt32();
        lastPlayNormalRegionIndex = binReader.ReadInt32();
        lastPlayHardRegionIndex = binReader.ReadInt32();
        lastPlayHellRegionIndex = binReader.ReadInt32();
        localPushId24h = binReader.ReadInt32();
        localPushId7Day = binReader.ReadInt32();
        newStoryRegionIndex = binReader.ReadInt32();
        newAdventDungeonList.Clear();
        int count = binReader.ReadInt32();
        for (int i = 0; i < count; ++i)
        {
            newAdventDungeonList.Add(binReader.ReadInt32());
        }
        return true;
    }
}
