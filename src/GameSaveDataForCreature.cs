/*
 * Writes and reads a binary save of every living creature of both teams. SaveData writes the count
 * and then, for each creature, eleven ints, the skill energy as a float, and the item ability's
 * own saved data. LoadData reads them back in the same order into SavedCreature entries, taking
 * the ability part as an int count followed by that many ints. Any change to the write order must
 * be made to the read order too, and ItemAbility's Save must keep writing a count followed by
 * ints.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Creatures;

/// <summary>
/// The save file of the creatures of a story dungeon in progress, kept and deleted together with
/// GameSaveDataForProcess: the living creatures of both teams, each one a SavedCreature.
/// </summary>
public class GameSaveDataForCreature : GAMEDATA_FILE
{
    /// <summary>
    /// One creature as CreatureHandler.CreateSaveCreaturesInGame makes it again.
    /// </summary>
    public class SavedCreature
    {
        public TeamEnum team;
        public CreatureType creatureType;
        public Formation formation;
        public int creatureId;
        public int tableIndex;
        public int tileId;
        public int level;
        public int skillLevel;
        public int plusLevel;
        public int transcendenceLevel;
        public int hp;
        public float skillEnergy;
        public List<int> abilityStates = new List<int>();
    }

    public List<SavedCreature> creatureList = new List<SavedCreature>();

    public GameSaveDataForCreature() : base(GameDataType.GameSaveDataForCreature)
    {
    }

    public static void DeleteSaveFile()
    {
        // A throwaway instance is created only so that DeleteFile can reach this type's file path.
        new GameSaveDataForCreature().DeleteFile();
    }

    protected override string GetFileFullPath()
    {
        if (string.IsNullOrEmpty(_fileFullPath))
        {
            // The path is built on the first call and cached for later calls.
            _fileFullPath = Application.persistentDataPath + "/game_creature.sav";
        }
        return _fileFullPath;
    }

    protected override void SaveData(BinaryWriter binWriter)
    {
        // Living blue-team creatures are written first and red-team creatures after them, which is
        // the order LoadData lists them in.
        List<CreatureActivatior> creatures = GameHandler.data.GetAliveCreatureList(TeamEnum.BlueTeam);
        creatures.AddRange(GameHandler.data.GetAliveCreatureList(TeamEnum.RedTeam));
        binWriter.Write(creatures.Count);
        foreach (CreatureActivatior creature in creatures)
        {
            CreatureGameData data = creature.GetCreatureGameData();
            // The order of these eleven ints is the order of the SavedCreature initializer.
            // reinforceLevel is loaded as plusLevel, and only the first tile of tileIndexArray is
            // kept, as tileId.
            foreach (int value in new int[] { (int)data.teamSide, (int)data.creatureType, (int)data.formation, data.creatureId, data.tableIndex,
                data.tileIndexArray[0], data.level, data.skillLevel, data.reinforceLevel, data.transcendenceLevel, creature.GetCreatureHp() })
            {
                binWriter.Write(value);
            }
            // Skill energy is the only float, written after the eleven ints and before the ability
            // data.
            binWriter.Write(creature.GetCreatureskill().skillEnergy);
            creature.GetItemAbility().Save(binWriter);
        }
    }

    protected override bool LoadData(BinaryReader binReader)
    {
        // The creature count is read first, and a count of zero or less loads no creatures.
        for (int count = binReader.ReadInt32(); count > 0; count--)
        {
            SavedCreature saved;
            creatureList.Add(saved = new SavedCreature
            {
                team = (TeamEnum)binReader.ReadInt32(),
                creatureType = (CreatureType)binReader.ReadInt32(),
                formation = (Formation)binReader.ReadInt32(),
                creatureId = binReader.ReadInt32(),
                tableIndex = binReader.ReadInt32(),
                tileId = binReader.ReadInt32(),
                level = binReader.ReadInt32(),
                skillLevel = binReader.ReadInt32(),
                plusLevel = binReader.ReadInt32(),
                transcendenceLevel = binReader.ReadInt32(),
                hp = binReader.ReadInt32(),
                skillEnergy = binReader.ReadSingle(),
            });
            // The ability data is read as a count followed by that many ints, so it must match
            // what ItemAbility's Save wrote.
            for (int states = binReader.ReadInt32(); states > 0; states--)
            {
                saved.abilityStates.Add(binReader.ReadInt32());
            }
        }
        // A file cut short makes BinaryReader throw EndOfStreamException rather than return false.
        return true;
    }
}
