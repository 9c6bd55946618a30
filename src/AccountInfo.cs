using UnityEngine;
using System.IO;
using System.Text;

namespace Creatures
{
    /// <summary>
    /// Singleton facade over AccountData; every setter here changes memory only, and nothing
    /// reaches disk until a Write method runs.
    /// </summary>
    public class AccountInfo : GSingleton<AccountInfo>
    {
        private AccountData _accountData = new AccountData();
        private string _deviceUniqueId = string.Empty;

        public AccountInfo() {
        }

        /// <summary>
        /// 계정 이메일을 제공한다.
        /// </summary>
        public string email {
            get { return _accountData._email; }
        }

        public string mySnsID {
            get { return _accountData._mySnsID; }
        }

        public creatures.Request.SnsType snsType {
            get { return _accountData._snsType; }
        }

        /// <summary>
        /// 계정 정보를 저장해야하는 상황인지를 확인한다.
        /// 예 : 페이스북 연동
        /// true - 파일에 계정 정보 저장이 필요하다.
        /// </summary>
        public bool isNeedSaveAccountInfo {
            get; set;
        }

        /// <summary>
        /// 페이스북 최초 로그인 후 로컬에 친구 목록 조회에 사용하기위해 할당되는 페이스북 ID 반환
        /// 로그인이 실패할 경우 값이 초기화되어 null 또는 empty 가 반환될 수 있음
        /// </summary>
        public string facebookIdForFriendList {
            get { return _accountData._friendFacebookId; }
            set { _accountData._friendFacebookId = value; }
        }

        /// <summary>
        /// 디바이스 아이디 계정을 생성한다.
        /// </summary>
        public string GenerateDeviceID()
        {
            // The device's id, read once and cached in _deviceUniqueId.
            string deviceId = GetDeviceUniqueId();

            _accountData._email = deviceId;
            _accountData._mySnsID = deviceId;
            _accountData._snsType = creatures.Request.SnsType.GUEST;
            Debug.Log("==================== UDID = "+deviceId);
            return _accountData._mySnsID;
        }

        /// <summary>
        /// 디바이스 uniqueId 값을 획득한다.
        /// </summary>
        public string GetDeviceUniqueId() {
            if (!string.IsNullOrEmpty(_deviceUniqueId)) {
                return _deviceUniqueId;
            }
            return _deviceUniqueId = SystemInfo.deviceUniqueIdentifier;
        }

        /// <summary>
        /// 테스트용 계정을 생성한다.
        /// </summary>
        public string GenerateTestID(string uniqueID)
        {
            _accountData._email = uniqueID;
            _accountData._mySnsID = uniqueID;
            _accountData._snsType = creatures.Request.SnsType.GUEST;
            return _accountData._mySnsID;
        }

        /// <summary>
        /// SNS 페이스북 로그인 상태인가.
        /// </summary>
        public bool isLogonFacebook {
            get {
                if (_accountData._snsType == creatures.Request.SnsType.FACEBOOK
                    && !string.IsNullOrEmpty(_accountData._mySnsID)) {
                    return true;                
                }
                return false;
            }
        }

        /// <summary>
        /// 계정 정보를 제거한다.
        /// </summary>
        public void ClearAccountInfo()
        {
            // Sets null rather than empty; SaveData writes both as the "empty" marker.
            _accountData._email = null;
            _accountData._mySnsID = null;
            // The friend-list Facebook ID is not cleared here and survives the reset.
            _accountData._snsType = creatures.Request.SnsType.GUEST;
        }

        /// <summary>
        /// 계정 정보를 읽는다.
        /// </summary>
        public bool LoadUserAccount()
        {            
            // An unreadable file is deleted so the next launch does not fail on it again.
            if (_accountData.LoadFile() == false) 
            {
                _accountData.DeleteFile();
                return false;
            }

            // A file that loads but has no SNS ID is treated as having no account.
            if (string.IsNullOrEmpty(_accountData._mySnsID)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 계정 정보를 셋팅한다.
        /// </summary>
        public void SetUserAccount(string email, string snsID, creatures.Request.SnsType snsType)
        {
            _accountData._email = email;
            _accountData._mySnsID = snsID;
            _accountData._snsType = snsType;
        }

        /// <summary>
        /// UserInfo를 Write 한다.
        /// </summary>
        public bool WriteUserAccount()
        {
            // Builds the same path that AccountData.GetFileFullPath returns.
            StringBuilder stb = new StringBuilder(Application.persistentDataPath);
            stb.Append("/account.inf");

            _accountData.SaveFile(stb.ToString());
            // Only this overload clears the save-needed flag; the three-argument overload leaves
            // it unchanged.
            isNeedSaveAccountInfo = false;
            return true;
        }

        /// <summary>
        /// UserInfo를 Write 한다.
        /// </summary>
        public bool WriteUserAccount(string email, string snsID, creatures.Request.SnsType snsType)
        {
            _accountData._email = email;
            _accountData._mySnsID = snsID;
            _accountData._snsType = snsType;
        
            StringBuilder stb = new StringBuilder(Application.persistentDataPath);
            stb.Append("/account.inf");
            // Deletes the old file before SaveFile writes the new one.
            if (File.Exists(stb.ToString())) {
                File.Delete(stb.ToString());
            }
            _accountData.SaveFile(stb.ToString());

            return true;
        }

        /// <summary>
        /// 계정 파일 삭제
        /// 테스트용 코드
        /// </summary>
        public static void DeleteAccountInfo()
        {
            StringBuilder stb = new StringBuilder(Application.persistentDataPath);
            stb.Append("/account.inf");
            if (File.Exists(stb.ToString())) {
                File.Delete(stb.ToString());
            }                    
        }
    }
}
