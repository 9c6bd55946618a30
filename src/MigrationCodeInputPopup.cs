/*
 * Lets a player continue a guest account on this device by serial code. The verify button enables
 * only when the typed code is exactly nine characters, and the code then goes to the login server.
 * The server's reply fills a confirm panel with the account's rank and nickname. Confirming sends
 * a change-guest request that ties that account's user id to this device's generated id. After the
 * success dialog closes, the LoginBoxPopup passed to OpenInputPopup starts a guest login.
 */
namespace Creatures {
    using System.Collections.Generic;
    using UnityEngine;
    using creatures;

    public class MigrationCodeInputPopup : NetBehaviour {

        /// <summary>
        /// The values are keys into the child map built in Initialize.
        /// </summary>
        private enum Parts {
            CodeInput = 1,
            GetMigrationInfo = 2, //response를 받아 LinkGuest에 데이터를 넣는 함수 호출
            LinkGuest = 3,
            CancelInput = 99,
        }

        /// <summary>
        /// The verify button enables only at exactly this length.
        /// </summary>
        private readonly int MigrationSerialLength = 9;

        private Dictionary<int, GameObject> _partDic = new Dictionary<int, GameObject>();

        //CodeInput
        private UIInput _codeInput;
        private UIButton _gettingMigration;
        private UIButton _cancelInput;

        //LinkGuest
        private GameObject _guestLinkPopup;
        private UIButton _confirmButton;
        private UIButton _cancelMigration;

        private UILabel _rankInfo;
        private UILabel _nickNameInfo;

        //로그인 진행을 위한 데이터
        private string _serialCode;
        private Response.Guest _guestInfo;
        private LoginBoxPopup _loginUI;

        private enum LinkGuestParts {
            ConfirmMigration = 1,
            UserRank = 2,
            UserNickName = 3,
            CancelMigration = 99,
        }
        private bool isInitialize = false;

        /// <summary>
        /// Runs once, on the first OpenInputPopup. It binds the handlers, disables verify, hides
        /// the link panel and starts the login server connection.
        /// </summary>
        private void Initialize() {
            if(isInitialize) {
                return;
            }
            _partDic = UI.GetUIChildList<GameObject>(gameObject);

            //코드입력 팝업
            _codeInput = _partDic[(int)Parts.CodeInput].GetComponent<UIInput>();
            EventDelegate.Add(_codeInput.onChange, OnWriteCode);

            _gettingMigration = _partDic[(int)Parts.GetMigrationInfo].GetComponent<UIButton>();
            EventDelegate.Add(_gettingMigration.onClick, RequestMigrationInfo);
            _gettingMigration.isEnabled = false;

            _cancelInput = _partDic[(int)Parts.CancelInput].GetComponent<UIButton>();
            EventDelegate.Add(_cancelInput.onClick, CloseInputPopup);

            //연동정보 팝업
            _guestLinkPopup = _partDic[(int)Parts.LinkGuest];
            var guestLinkParts = UI.GetUIChildList<GameObject>(_guestLinkPopup);

            _confirmButton = guestLinkParts[(int)LinkGuestParts.ConfirmMigration].GetComponent<UIButton>();
            EventDelegate.Add(_confirmButton.onClick, RequestChangeMigration);

            _cancelMigration = guestLinkParts[(int)LinkGuestParts.CancelMigration].GetComponent<UIButton>();
            EventDelegate.Add(_cancelMigration.onClick, CloseGuestLinkPopup);

            _guestLinkPopup.SetActive(false);

            _rankInfo = guestLinkParts[(int)LinkGuestParts.UserRank].GetComponent<UILabel>();
            _nickNameInfo = guestLinkParts[(int)LinkGuestParts.UserNickName].GetComponent<UILabel>();

            NetSingleton<LoginNetHandlder_Clone>.instance.ConnectServer(null);

            isInitialize = true;
        }
        #region CodeInput
        public void OnWriteCode() {
            // Codes of 8 or 10 characters keep the button disabled; only 9 enables it.
            if(_codeInput.value.Length == MigrationSerialLength) { //EventDelegate로 길이를 검수하는 방법을 시도해보았으나 도저히 취지에 맞게 무력화가 되지 않아 로직으로 처리
                _gettingMigration.isEnabled = true;
            } else {
                _gettingMigration.isEnabled = false;
            }
        }

        public void OpenInputPopup(LoginBoxPopup loginUI) {//LoginBoxPopup에서 할당해주는 형태로 처리              
            Initialize();

            // The input is cleared on every open, and the login box is stored so login can start
            // after success.
            _codeInput.value = string.Empty;

            gameObject.SetActive(true);

            _loginUI = loginUI;
        }

        public void CloseInputPopup() {
            gameObject.SetActive(false);
        }

        public void CloseGuestLinkPopup() {
            _guestLinkPopup.SetActive(false);
        }

        public void RequestMigrationInfo() {//이어하기 시리얼 코드 검수
            _serialCode = _codeInput.value;
            // Only codes that are too short are stopped here; the button already requires exactly
            // nine characters.
            if(_serialCode.Length < MigrationSerialLength) { //GsUI에서 임시로 해주는게 없을 경우 9자리 수가 아니면 서버무시 처리(9자리)
                return;
            }

            Request request = new Request();
            request.guest_serial = _serialCode;
            SendLoginServer(C2S_Command.VERIFY_GUEST_SERIAL, request, ResponseMigrationInfo, false);
        }
        #endregion
        #region LinkGuestPopup
        public void ResponseMigrationInfo(Response msg) {
            _guestLinkPopup.SetActive(true);

            // The guest info is kept for RequestChangeMigration, so confirming must follow a
            // successful reply. The rank shows as "Rank", ".", and the rank number.
            _guestInfo = msg.guest_info;
            _rankInfo.text = Util.Text.StringFormat("Rank", ".", _guestInfo.rank.ToString());
            _nickNameInfo.text = _guestInfo.nickname.ToString();

            // The local chat data file is removed once an account is found.
            ChatData.RemoveFile();
        }

        public void RequestChangeMigration() {
            Request request = new Request();
            request.guest_info = new creatures.Request.Guest();
            // base_user_id is the found account, and sns_id is this device's generated id.
            request.guest_info.base_user_id = _guestInfo.user_id;
            request.guest_info.sns_id = GSingleton<AccountInfo>.instance.GenerateDeviceID();

            SendLoginServer(C2S_Command.CHANGE_GUEST, request, ResponseChangeMigration, false);
        }

        public void ResponseChangeMigration(Response msg) {
            //팝업 정리
            CloseInputPopup();

            // The input popup is closed first. Login starts only after the success dialog is
            // closed, through SetCloseAfterFunc.
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_MigrationSuccess", "Cont_MigrationSuccess", false);
            GlobalSystemPopup.SetCloseAfterFunc(OnLoginBoxEnable);
        }

        private void OnLoginBoxEnable() {
            // Starts a guest login through the login box stored in OpenInputPopup.
            _loginUI.OnSNSLogin(Request.SnsType.GUEST); //로그인 신청
        }
        #endregion
    }
}
