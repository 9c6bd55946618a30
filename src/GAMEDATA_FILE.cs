/*
 * Base for game data stored as binary files: an 8-byte header holding the type code and version,
 * then a body that subclasses write and read through SaveData and LoadData. The constructor stamps
 * the current version. A load overwrites both header fields from the file and then compares them.
 * On a match the body is loaded; on a mismatch Migration runs when _isMigration is set, and
 * otherwise the file is deleted and the current version restored.
 */
using UnityEngine;
using System;
using System.IO;

namespace Creatures
{
    [System.Serializable]
    public abstract class GAMEDATA_FILE
    {
        public string _fileFullPath = string.Empty;

        public GameDataType _dataType;
        public int _version;
        public bool _isMigration = false;

        public GAMEDATA_FILE(GameDataType dataType)
        {
            _dataType = dataType;
            FileVersion.SetVersion(_dataType, ref _version);
        }

        /// <summary>
        /// Returns false by default. When an override runs, the reader is already past the header.
        /// </summary>
        public virtual bool Migration(BinaryReader binReader)
        {
            return false;
        }

        /// <summary>
        /// Returns false when the file is missing, when its version differs and there is no
        /// migration, or when reading throws. Exceptions are logged, not rethrown. A null or empty
        /// path falls back to GetFileFullPath.
        /// </summary>
        public bool LoadFile(string fullPath = null)
        {
            string fileFullPath = string.Empty;

            if (string.IsNullOrEmpty(fullPath))
            {
                fileFullPath = GetFileFullPath();
            }
            else
            {
                fileFullPath = fullPath;
            }

            if (false == File.Exists(fileFullPath))
            {
                return false;
            }

			bool result = false;
			FileStream fileStream = null;
			BinaryReader binReader = null;
			try
			{
				fileStream = new FileStream(fileFullPath, FileMode.Open, FileAccess.Read);
				binReader = new BinaryReader(fileStream);

				LoadDataHeader(binReader);
				if (FileVersion.CheckVersion(_dataType, _version))
				{
					result = LoadData(binReader);
				}
				else
				{
					if (_isMigration)
					{
						result = Migration(binReader);
					}
					else
					{
						// The stream is closed before File.Delete so this object's own open handle
						// does not hold the file.
						fileStream.Close();
						try
						{
							File.Delete(fileFullPath);
						}
						catch (Exception exception)
						{
							Util.LOG.DebugError(exception.Message);
						}
						// LoadDataHeader replaced _version with the file's old number. This
						// restores the current number so the next save writes the new format.
						FileVersion.SetVersion(_dataType, ref _version);
						result = false;
					}
				}
				binReader.Close();
				fileStream.Close();
			}
			catch (System.Exception e)
			{
				Util.LOG.DebugError("GameDataFile.cs> Excpetion : " + e.Message);
				Util.LOG.DebugError("GameDataFile.cs> GameDataType : " + _dataType);

				if (null != binReader)
					binReader.Close();

				if (null != fileStream)
					fileStream.Close();

				result = false;
			}

            return result;
        }

        /// <summary>
        /// Reads from a reader the caller owns and does not close it. The bool results of LoadData
        /// and Migration are discarded, so LoadSuccess and Mirgation only say which path ran
        /// without throwing. Old files are not deleted here.
        /// </summary>
        public GameDataError LoadFile(BinaryReader binReader)
        {
            GameDataError result = GameDataError.None;
            try
            {
                LoadDataHeader(binReader);
                if (FileVersion.CheckVersion(_dataType, _version))
                {
                    LoadData(binReader);
                    result = GameDataError.LoadSuccess;
                }
                else
                {
                    if (_isMigration)
                    {
                        Migration(binReader);
                        result = GameDataError.Mirgation;
                    }
                    else
                    {
                        Debug.Log("GameDataFile.cs> LoadFile() - version is old");
                        result = GameDataError.NotSameVersion;
                    }
                }
            }
			catch (System.Exception e)
			{
				Util.LOG.DebugError("!@# GameDataFile.cs> Excpetion : " + e.Message);
				Util.LOG.DebugError("!@# GameDataFile.cs> DataType : " + _dataType);
				result = GameDataError.Exception;
			}

            return result;
        }

        /// <summary>
        /// FileMode.Create truncates any existing file, so each save replaces it completely. Errors
        /// are logged and the caller gets no result.
        /// </summary>
        public void SaveFile(string fullPath = null)
        {
            FileStream fileStream = null;
            BinaryWriter binWriter = null;

            string fileFullPath = string.Empty;

            if (string.IsNullOrEmpty(fullPath))
            {
                fileFullPath = GetFileFullPath();
            }
            else
            {
                fileFullPath = fullPath;
            }

            try
            {
                fileStream = new FileStream(fileFullPath, FileMode.Create, FileAccess.ReadWrite);
                binWriter = new BinaryWriter(fileStream);

                SaveDataHeader(binWriter);
                SaveData(binWriter);
                
                binWriter.Close();
                fileStream.Close();
            }
            catch (System.Exception e)
            {
                Debug.LogError("GameDataFile.cs> Excpetion : " + e.Message);

                if (null != binWriter)
                    binWriter.Close();

                if (null != fileStream)
                    fileStream.Close();
            }
        }

        void SaveDataHeader(BinaryWriter binWriter)
        {
            binWriter.Write((int)_dataType);
            binWriter.Write(_version);
        }

        /// <summary>
        /// Must run before LoadData so the reader is positioned at the body.
        /// </summary>
        void LoadDataHeader(BinaryReader binReader)
        {
            _dataType = (GameDataType)binReader.ReadInt32();
            _version = binReader.ReadInt32();
        }

        protected abstract string GetFileFullPath();
        protected abstract void SaveData(BinaryWriter binWriter);
        protected abstract bool LoadData(BinaryReader binReader);

        /// <summary>
        /// Clears the guild data and calls each save type's own static delete.
        /// </summary>
        public static void DeleteAllGameData()
        {
			GSingleton<StorageUser>.instance.SetGuildData (null);

			AccountInfo.DeleteAccountInfo();
			GameSaveDataForProcess.DeleteSaveFile();			
            GameSaveDataForCreature.DeleteSaveFile();
			StorageScenario.DeleteTutorialInfo ();
			ChatData.RemoveFile ();
        }

        /// <summary>
        /// After a load this compares the file's version, not the build's.
        /// </summary>
        public bool CheckVersion()
        {
            return FileVersion.CheckVersion(_dataType, _version);
        }

        public bool IsExist()
        {
            return File.Exists(GetFileFullPath());            
        }

        /// <summary>
        /// Delete errors are logged and swallowed.
        /// </summary>
        public void DeleteFile()
        {
            try
            {
                File.Delete(GetFileFullPath());
            }
            catch (Exception exception)
            {
                Util.LOG.DebugError(exception.Message);
            }
        }
    }

}
