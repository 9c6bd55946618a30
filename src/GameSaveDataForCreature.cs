using System.IO;
using UnityEngine;
using Creatures;

/// <summary>
/// The save file of the creatures of a story dungeon in progress, kept and deleted together with
/// GameSaveDataForProcess.
/// </summary>
public class GameSaveDataForCreature : GAMEDATA_FILE
{
    public GameSaveDataForCreature() : base(GameDataType.GameSaveDataForCreature)
    {
    }

    public static void DeleteSaveFile()
    {
        new GameSaveDataForCreature().DeleteFile();
    }

    protected override string GetFileFullPath()
    {
        if (string.IsNullOrEmpty(_fileFullPath))
        {
            _fileFullPath = Application.persistentDataPath + "/game_creature.sav";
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
