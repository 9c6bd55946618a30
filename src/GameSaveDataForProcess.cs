using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Creatures;

/// <summary>
/// The save file of a story dungeon in progress; while it exists the game offers to continue the
/// dungeon (StorageDungeon.IsHaveSaveData). It holds the dungeon entered (StorageDungeon, with the buffs
/// bought for it, which a resumed battle applies again) and how far the battle has come (GameData);
/// loading it makes them the current ones again.
/// </summary>
public class GameSaveDataForProcess : GAMEDATA_FILE
{
    public int currentAreaOrder;
    public TeamEnum currentTeam = TeamEnum.BlueTeam;
    public int playerTurnCount;
    public int acquireGold;
    public int deadCreatureCount;
    public int enemyKillCount;

    public GameSaveDataForProcess() : base(GameDataType.GameSaveDataForProcess)
    {
    }

    public static void DeleteSaveFile()
    {
        new GameSaveDataForProcess().DeleteFile();
    }

    protected override string GetFileFullPath()
    {
        if (string.IsNullOrEmpty(_fileFullPath))
        {
            _fileFullPath = Application.persistentDataPath + "/game_process.sav";
        }
        return _fileFullPath;
    }

    protected override void SaveData(BinaryWriter binWriter)
    {
        StorageDungeon storage = GSingleton<StorageDungeon>.instance;
        GameData data = GameHandler.data;
        foreach (int value in new int[] { storage.currentWorldNo, storage.currentRegionNo, storage.currentDungeonNo, data.currentAreaOrder,
            (int)data.currentTeam, data.playerTurnCount, data.acquireGold, data.deadCreatureCount, data.enemyKillCount })
        {
            binWriter.Write(value);
        }
        foreach (List<int> list in new List<int>[] { storage.currentAreaList, storage.droppedCreatureList, storage.droppedItemList, storage.userBuffList })
        {
            binWriter.Write(list.Count);
            list.ForEach(binWriter.Write);
        }
    }

    /// <summary>
    /// Sets the saved dungeon as StorageDungeon's current one; GameData.InitDungeonData takes the
    /// battle's progress from here.
    /// </summary>
    protected override bool LoadData(BinaryReader binReader)
    {
        StorageDungeon storage = GSingleton<StorageDungeon>.instance;
        storage.currentWorldNo = binReader.ReadInt32();
        storage.currentRegionNo = binReader.ReadInt32();
        storage.currentDungeonNo = binReader.ReadInt32();
        currentAreaOrder = binReader.ReadInt32();
        currentTeam = (TeamEnum)binReader.ReadInt32();
        playerTurnCount = binReader.ReadInt32();
        acquireGold = binReader.ReadInt32();
        deadCreatureCount = binReader.ReadInt32();
        enemyKillCount = binReader.ReadInt32();
        storage.currentAreaList = ReadList(binReader);
        storage.droppedCreatureList = ReadList(binReader);
        storage.droppedItemList = ReadList(binReader);
        storage.userBuffList = ReadList(binReader);
        return true;
    }

    static List<int> ReadList(BinaryReader binReader)
    {
        List<int> list = new List<int>();
        for (int count = binReader.ReadInt32(); count > 0; count--)
        {
            list.Add(binReader.ReadInt32());
        }
        return list;
    }
}
