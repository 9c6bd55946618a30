/*
 * Saves and loads the account record as a small binary file in the app's persistent data folder,
 * through the load and save hooks it overrides from GAMEDATA_FILE. LoadData must read the fields
 * in the exact order that SaveData writes them: email, own SNS id and friend Facebook id as
 * strings, then the SNS type as a 32-bit integer. Empty strings are stored as the word "empty" and
 * turned back into empty strings on load.
 */
using UnityEngine;
using System.IO;
using System.Text;

namespace Creatures
{    
    public class AccountData : GAMEDATA_FILE {

        public string _email = string.Empty;
        public string _mySnsID = string.Empty;
        public string _friendFacebookId = string.Empty;

        public creatures.Request.SnsType _snsType = creatures.Request.SnsType.GUEST;

        public AccountData() : base(GameDataType.Account)
        {
        }

        protected override string GetFileFullPath()
        {
            // The path is built on the first call and kept in _fileFullPath, so later calls reuse
            // it.
            if (string.IsNullOrEmpty(_fileFullPath))
            {
                StringBuilder stb = new StringBuilder(Application.persistentDataPath);
                stb.Append("/account.inf");
                _fileFullPath = stb.ToString();
            }
            return _fileFullPath;
        }

        protected override bool LoadData(BinaryReader binReader)
        {
            // A stored value that really was "empty" also loads as an empty string.
            _email = binReader.ReadString();
            if (_email.Equals("empty")) {
                _email = string.Empty;
            }
            _mySnsID = binReader.ReadString();
            if (_mySnsID.Equals("empty")) {
                _mySnsID = string.Empty;
            }
            _friendFacebookId = binReader.ReadString();
            if (_friendFacebookId.Equals("empty")) {
                _friendFacebookId = string.Empty;
            }
            // Whatever integer was stored is cast directly to SnsType.
            _snsType = (creatures.Request.SnsType)binReader.ReadInt32();
            return true;
        }

        protected override void SaveData(BinaryWriter binWriter)
        {
            // BinaryWriter.Write(string) throws on null, so null and empty are both written as
            // "empty".
            if (string.IsNullOrEmpty(_email)) {
                binWriter.Write("empty");
            } else {
                binWriter.Write(_email);
            }

            if (string.IsNullOrEmpty(_mySnsID)) {
                binWriter.Write("empty");
            } else {
                binWriter.Write(_mySnsID);
            }

            if (string.IsNullOrEmpty(_friendFacebookId)) {
                binWriter.Write("empty");
            } else {
                binWriter.Write(_friendFacebookId);
            }

            binWriter.Write((int)_snsType);
        }
    }
}
