using System.IO;
using UnityEngine;
using Creatures;

/// <summary>
/// The save file of a story dungeon in progress; while it exists the game offers to continue the
/// dungeon (StorageDungeon.IsHaveSaveData).
/// </summary>
public class GameSaveDataForProcess : GAMEDATA_FILE
{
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
    }

    protected override bool LoadData(BinaryReader binReader)
    {
        return true;
    }
}
