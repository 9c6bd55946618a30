/*
 * Keeps the current format version for each kind of saved game data and checks a file's stored
 * version against it. The header it reads here is a type code followed by a version, both 32-bit
 * ints, written by GAMEDATA_FILE.SaveDataHeader, so CheckVersion(string) can test a file without
 * loading its body. SetVersion puts the current number into a data object before it is saved.
 */
using System.IO;
using UnityEngine;
namespace Creatures
{
    public static class FileVersion
    {
        public static readonly int _accountDataVersion = 0;
        public static readonly int _chatDataVersion = 0;
        public static readonly int _mailDataVersion = 0;
        // 성능 개선 테스트를 위해 버전 업.
        public static readonly int _oneDayWebVersion = 0;

        /// <summary>
        /// Raising one of these numbers makes existing files of that type fail CheckVersion, so
        /// GAMEDATA_FILE.LoadFile migrates or deletes them. For example, an option file saved with
        /// 4 fails once this is 5.
        /// </summary>
        public static readonly int _optionDataVersion = 5;
        public static readonly int _replayDataVersion = 4;
        public static readonly int _userDataVersion = 3;

        public static readonly int _creatureProcessDataVersion = 1;
        public static readonly int _gameProcessDataVersion = 0;

        /// <summary>
        /// Only exact equality passes, so older and newer numbers both fail. A type with no case
        /// here returns false.
        /// </summary>
        public static bool CheckVersion(GameDataType dataType, int version)
        {
            switch (dataType)
            {
                case GameDataType.Account:
                    return (_accountDataVersion == version) ? true : false;

                case GameDataType.Chat:
                    return (_chatDataVersion == version) ? true : false;

                case GameDataType.Mail:
                    return (_mailDataVersion == version) ? true : false;
               
                case GameDataType.Option:
                    return (_optionDataVersion == version) ? true : false;

                case GameDataType.Replay:
                    return (_replayDataVersion == version) ? true : false;

                case GameDataType.OneDay:
                    return (_oneDayWebVersion == version) ? true : false;

				case GameDataType.UserData:
					return (_userDataVersion == version) ? true : false;

                case GameDataType.GameSaveDataForCreature:
                    return (_creatureProcessDataVersion == version) ? true : false;

                case GameDataType.GameSaveDataForProcess:
                    return (_gameProcessDataVersion == version) ? true : false;
            }

            return false;
        }
        
        /// <summary>
        /// Reads only the 8-byte header, type first and then version, in the order SaveDataHeader
        /// writes them. It closes the reader before comparing. Nothing here catches exceptions, so
        /// a missing or too-short file throws to the caller.
        /// </summary>
        public static bool CheckVersion(string fullPath)
        {
            FileStream fileStream =
                new FileStream(fullPath, FileMode.Open, FileAccess.Read);

            if (null == fileStream)
            {
                Debug.LogError("FileVersion::LoadFile() - FileStream is null");
                return false;
            }

            BinaryReader binReader = new BinaryReader(fileStream);

            GameDataType dataType = (GameDataType)binReader.ReadInt32();
            int version = binReader.ReadInt32();
            binReader.Close();

            return CheckVersion(dataType, version);
        }

        /// <summary>
        /// Works through ref so a field can be set in place, as the GAMEDATA_FILE constructor does.
        /// A type with no case leaves the value unchanged.
        /// </summary>
        public static void SetVersion(GameDataType dataType, ref int version)
        {
            switch (dataType)
            {
                case GameDataType.Account:
                    version = _accountDataVersion;
                    break;

                case GameDataType.Chat:
                    version = _chatDataVersion;
                    break;

                case GameDataType.Mail:
                    version = _mailDataVersion;
                    break;
                
                case GameDataType.Option:
                    version = _optionDataVersion;
                    break;

                case GameDataType.Replay:
                    version = _replayDataVersion;
                    break;

                case GameDataType.OneDay:
                    version = _oneDayWebVersion;
                    break;

				case GameDataType.UserData:
					version = _userDataVersion;
					break;

                case GameDataType.GameSaveDataForCreature:
                    version = _creatureProcessDataVersion;
                    break;

                case GameDataType.GameSaveDataForProcess:
                    version = _gameProcessDataVersion;
                    break;
            }
        }
    }
}
