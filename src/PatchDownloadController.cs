/*
 * Runs the startup patch flow behind the title screen and hands off to login when it ends. Start
 * either begins patching at once or, for the KOR service, first shows a push-agreement popup for
 * 1.5 seconds. With patching on, Update drives a state machine: download the connect info file,
 * parse it for the server target and force-update flag, download the patch info file, download
 * uncached bundles one by one, then load cached bundles. Download callbacks and coroutines move
 * _patchState forward, and Update reacts on the next frame. Every failure ends in an error popup
 * whose confirm button quits the app.
 */
#define ENABLE_LOG

using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace Creatures
{
	public class PatchDownloadController : MonoBehaviour 
    {
        #region Variable
        // original
        public static bool _isEnablePatch = false;
        public static bool _isEnableTouchToStart = false;
        private SystemPopupPatch _patchPopup;
        private PatchErrorPopup _patchErrorPopup;
        private PatchInfoFile _patchInfoFile;

		// network download
        public enum PatchState
        {
            None,
            StartDownloadCIFile,    // connect info file
			DownloadingCIFile,     // connect info file
            StartDownloadPIFile,    // patch info file
            DownloadingPIFile,      // patch info file
            StartDownloadAssetBundles,
            DownloadingAssetBudnles,
            CompleteDownloadAssetBundles,
            CashingAssetBundles,
            PatchComplete,
            PatchError,
        }
        /// <summary>
        /// Shared by Update, the download coroutines and the download callbacks; callbacks only set
        /// it, and Update or the running coroutine acts on the new value. None, PatchComplete and
        /// PatchError make Update do nothing.
        /// </summary>
        private PatchState _patchState;
        private int _totalDownloadCount;
        private int _downloadedCount;
        /// <summary>
        /// Index into the current download list; the bundle progress callback advances it, and the
        /// download coroutine starts the next bundle when it sees the change.
        /// </summary>
        private int _downloadArrayId;
        private int _currentDownloadCount = -1; // error - fail download
        /// <summary>
        /// 1048576000 is 1000 × 1024 × 1024 bytes; used both as the minimum free disk space
        /// required and as the cache size set after patching.
        /// </summary>
        private long _totalCachingSize = 1048576000;    // size 1,000MB

        // ui
        private GameObject _loginBox;
        private Transform _titleImage;
        private Transform _touch;
        private Transform _androidBackKey;

        // 패치 시작 전 화면에 보여줌
        // _label_AppVersion
        // _label_ConnetTarget
        private GameObject _gObjectAppVersion;
        private UILabel    _labelAppVersion;
        private UILabel    _labelConnectTarget;
        private UIButton   _touchToStart;

        // OneStore
        private bool _isOnstoreDebugPurchase;
        #endregion       


		// Initialize
		private void Awake() 
        {
            gameObject.SetActive(true);

            // All UI lookups are by object name; the login box is optional and null-checked, while
            // the other objects are dereferenced directly and must exist in the scene.
            Transform rootTrans = GameObject.Find("UI Root").transform;
            Transform loginBox = rootTrans.FindChild("LoginBoxDefault");
            if (loginBox != null)
            {
                _loginBox = loginBox.gameObject;
                _loginBox.SetActive(false);
            }
            _titleImage = rootTrans.FindChild("TitleImage");
            _titleImage.gameObject.SetActive(false);
            _touch = _titleImage.transform.FindChild("Touch");
            _touchToStart = rootTrans.FindChild("TouchToStart").GetComponent<UIButton>();
            _touchToStart.gameObject.SetActive(false);

            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor
                || Application.platform == RuntimePlatform.OSXEditor)
            {
                // The back-key object is looked up only on Android and in the Windows and macOS
                // editors, so _androidBackKey stays null elsewhere.
                _androidBackKey = GameObject.Find("AndroidBackKey").transform;
                _androidBackKey.gameObject.SetActive(false);
            }

            _patchPopup = transform.FindChild("PatchPopup").GetComponent<SystemPopupPatch>();
            _patchErrorPopup = transform.FindChild("PatchErrorlPopup").GetComponent<PatchErrorPopup>();
            // Initialized here so the error popup is ready before any patch step can fail.
            _patchErrorPopup.Initialize();

            _gObjectAppVersion  = transform.FindChild("AppVersion").gameObject;
            _labelAppVersion    = _gObjectAppVersion.transform.FindChild("label_AppVersion").GetComponent<UILabel>();
            _labelAppVersion.enabled = false;
            _labelConnectTarget = _gObjectAppVersion.transform.FindChild("label_ConnetTarget").GetComponent<UILabel>();
            _labelConnectTarget.enabled = false;
		}


		// First called, after Awake()
        private void Start()
        {
            // The manager must be initialized before its patchInfoFile is read, since every later
            // patch step goes through that object.
            GSingleton <AssetBundleManager>.instance.Initialize();
            _patchInfoFile = GSingleton <AssetBundleManager>.instance.patchInfoFile;

            // 로그인 토큰 저장 여부 확인 (로그인 정보가 없는 상태면 인스턴스 팝업 노출 여부 창을 노출)
            if (GSingleton<AccountInfo>.instance.LoadUserAccount())
            {
                // start patch download control
                StartPatchDownloadControl();
            }
            else // not found login info
            {
                // 로그인 하지 않은 경우는 푸쉬 데이터 수집 및 활용에 대한 인스턴트 팝업을 1.5초간 노출 함.
                StartCoroutine(ProcessInstancePopupCoroutine());
            }
        }

        private IEnumerator ProcessInstancePopupCoroutine()
        {
            // Only the KOR service shows the push-agreement popup; other services start patching
            // at once.
            if (CreaturesConfig.serviceNation != ServiceNations.KOR)
            {
                StartPatchDownloadControl();
                yield break;
            }

            System.DateTime now = System.DateTime.Now;
            StringBuilder sbDate = new StringBuilder();
            sbDate.Append(now.Year);
            sbDate.Append("-");
            sbDate.Append(now.Month);
            sbDate.Append("-");
            sbDate.Append(now.Day);

            StringBuilder sInstacne = new StringBuilder();
            // The localized template receives "live" and a year-month-day string whose month and
            // day are not zero-padded, so a month of 3 appends "3", not "03".
            sInstacne.AppendFormat(GSingleton<SystemTextLocalize>.instance.GetText("PushAgreement"), "live", sbDate.ToString());
            InstancePopup.OpenAndSetPopup(sInstacne.ToString(), false, 1f);
            // Patching starts only after this 1.5 second wait.
            yield return new WaitForSeconds(1.5f);

            // start patch download control
            StartPatchDownloadControl();
        }

        /// <summary>
        /// Shows the app version label, then either arms the network patch or, with patching off,
        /// sets up the connect target and completes immediately.
        /// </summary>
        private void StartPatchDownloadControl()
        {
            // check marketing
            if (_gObjectAppVersion != null && _labelAppVersion != null)
            {
                // get app version name
                StringBuilder sb = new StringBuilder("ver ");
                sb.Append(CreaturesConfig._appVersionName);

                // set label text
                _gObjectAppVersion.SetActive(true); // for FindChild
                _labelAppVersion.text = sb.ToString();
                _labelAppVersion.enabled = true;
            }

            // test patch on/off
            if (_isEnablePatch)
            {
                if (CreaturesConfig.MarketPlatform == MarketPlatform.PG && LoginBoxSDK.instance.IsYcInit == false)
                {
                    StartPatch();
                }
                else
                {
                    StartPatch();   // network patch
                }
            }
            else
            {
                ParsingConnectInfo();   // connect info - file data
                CompletePatchProcess(); // not use downloaded files.
            }
        }


        public void StartPatch()
        {
            // open popup patch state
            _patchPopup.OpenPopup(false);
            _patchPopup.SetDownloadingDesc(GSingleton<SystemTextLocalize>.instance.GetText("Patch_CheckPatch"));

            // Only sets the state; the connect info download itself starts in the next Update
            // call.
            _patchState = PatchState.StartDownloadCIFile;
        }

		
		// Update is called once per frame
        private void Update()
        {
            // Cases that return skip CheckErrorState; the cases that break, and the Downloading,
            // CompleteDownload and Cashing states, which match no case, fall through to it every
            // frame.
            switch (_patchState)
            {
                case PatchState.None: return;
                case PatchState.PatchError: return;
                case PatchState.PatchComplete: return;

                case PatchState.StartDownloadCIFile:
                    _patchInfoFile.UpdateConnectInfoPath();
                    DownloadCIFile();
                    return;
              
                case PatchState.StartDownloadPIFile:
                    // decide connect target
                    bool isParsingConnectInfo = ParsingConnectInfo();
                    if(isParsingConnectInfo == true)
                    {
                        // close popup patch state
                        _patchPopup.ClosePopup();
                        _patchState = PatchState.PatchComplete;
                        CompletePatchProcess();
                        return;
                    }
                    else
                    {
                        // The remote path of the patch info file depends on the connect target
                        // just parsed, so this must follow ParsingConnectInfo.
                        _patchInfoFile.UpdatePatchInfoRemotePath(CreaturesConfig._connectTarget);
                        DownloadPIFile();
                        return;
                    }

                case PatchState.StartDownloadAssetBundles:
                    // Parses the downloaded patch info before the uncached list is built from it;
                    // OBB entries are added only when OBB is in use.
                    _patchInfoFile.ParsingPatchInfo();
                    // Obb Patch Info
                    if (CreaturesConfig._isUsingOBB == true)
                    {
                        _patchInfoFile.BuildOBBPatchInfo();
                    }
                    DownloadAssetBundleFile();
                    break;

                case PatchState.DownloadingAssetBudnles:
                    // Shows a 1-based position: at index 0 of 5 bundles the popup reads 1 of 5.
                    _patchPopup.SetDownloadingDesc(GSingleton<SystemTextLocalize>.instance.GetText("Patch_Downloading"), _downloadArrayId + 1, _totalDownloadCount);
                    _patchPopup.SetProgress(_patchInfoFile.downloadProgress);
	                break;
            }

            // check process error
            if(CheckErrorState() == true)
            {
                return;
            }

        }


        // connect info file
        private void DownloadCIFile()
        {
            // The state leaves StartDownloadCIFile first so Update does not start the same
            // download again on the next frame.
            _patchState = PatchState.DownloadingCIFile;
            _downloadArrayId = 0;
            _totalDownloadCount = 1;

            // The callback is set before the download starts; it moves the state to
            // StartDownloadPIFile, and Update continues from there.
            _patchInfoFile._downloadFileCallback = CompleteDownloadCIFile;
            _patchInfoFile.DownloadConnectInfoFile();
        }
        // complete download connect info file
		private void CompleteDownloadCIFile()
		{
            _patchState = PatchState.StartDownloadPIFile;
		}

        // patch info file
        private void DownloadPIFile()
        {
            _patchState = PatchState.DownloadingPIFile;
            _downloadArrayId = 0;
            _totalDownloadCount = 1;

            // Same pattern as the connect info file: this callback sets StartDownloadAssetBundles
            // for the next Update.
            _patchInfoFile._downloadFileCallback = CompelteDownloadPIFile;
            _patchInfoFile.DownloadPatchInfoFile();
        }

        // complete patch info file
        private void CompelteDownloadPIFile()
        {
            _patchState = PatchState.StartDownloadAssetBundles;
        }


        private void DownloadAssetBundleFile()
        {
            // Set before the coroutine starts, because its loop runs only while the state stays
            // DownloadingAssetBudnles.
            _patchState = PatchState.DownloadingAssetBudnles;

            // 캐시되지 않는 파일 리스트 생성
            List<PatchInfo> downloadFileList = AssetBundleManager.CheckVersionCach(CreaturesConfig._language);
            StartCoroutine(ProcessDownloadPatchFileCoroutine(downloadFileList));
        }


        /// <summary>
        /// Downloads bundles one at a time: each frame it checks for a bundle error, and when the
        /// progress callback has moved _downloadArrayId it starts the next download. The loop ends
        /// when the callback marks the last bundle complete or when an error sets PatchError, and
        /// only a non-error exit continues to caching.
        /// </summary>
        IEnumerator ProcessDownloadPatchFileCoroutine(List<PatchInfo> downloadFileList)
        {
			Util.LOG.DebugUI("PatchDownloadController.cs > ProcessDownloadPatchFileCoroutine()");

            // non-downloaded patch file
            if (downloadFileList == null || downloadFileList.Count == 0)
            {
                _patchState = PatchState.CompleteDownloadAssetBundles;
                // Nothing to download, so go straight to loading the cached bundles.
                StartCoroutine(LoadFromCacheOrDownloadAll());   // any file which are not cached
                yield break;
            }

            _downloadedCount = 0;
            _totalDownloadCount = downloadFileList.Count;
            // -1 never equals a valid index, so the first pass always starts the bundle at index
            // 0.
            int curDownloadArrayId = -1;

            while (_patchState == PatchState.DownloadingAssetBudnles)
            {
                // error check
                if (GSingleton<AssetBundleManager>.instance.isWWWError == true)
                {
                    _patchState = PatchState.PatchError;
                    _patchErrorPopup.OpenPatchErrorPopup(GSingleton<SystemTextLocalize>.instance.GetText("Title_PatchError"), GSingleton<SystemTextLocalize>.instance.GetText("Cont_PatchFileError"), true);
                    _patchErrorPopup.SetConfirmationFunc(Application.Quit);
                    yield break;
                }

                // next ready
                if (curDownloadArrayId != _downloadArrayId)
                {
                    curDownloadArrayId = _downloadArrayId;
                    _currentDownloadCount = _downloadedCount;

                    PatchInfo patchinfo = downloadFileList[_downloadArrayId];
                    // current progress
                    AssetBundleManager._downloadProgressFunc = DownloadBundleProgressCallback;
                    StartCoroutine(AssetBundleManager.DownloadAssetBundle(patchinfo._bundleName, patchinfo._url, patchinfo._version));
                }
                
                yield return null;
            }

            // next step : load from cach or download : 
            if (_patchState != PatchState.PatchError) StartCoroutine(LoadFromCacheOrDownloadAll());
        }

        // download patch progress callback
        public void DownloadBundleProgressCallback(float progress, bool isComplete)
        {
            // Stores the progress for Update to show and, on a finished bundle, either marks the
            // whole batch complete or advances the index for the coroutine.
            _patchInfoFile.downloadProgress = progress;

            // current bundle download complete.
            if(isComplete == true)
            {
                // is last bundle
                if(_downloadArrayId == _totalDownloadCount - 1)
                {
                    _patchState = PatchState.CompleteDownloadAssetBundles;
                }
                else
                {
                    _downloadArrayId++;
                }
            }
        }

        
        // is all cached ?
        IEnumerator LoadFromCacheOrDownloadAll()
        {
            // Loads every bundle in the patch info that is already cached at its listed version;
            // uncached entries are skipped here.
            _patchState = PatchState.CashingAssetBundles;
            _patchPopup.SetDownloadingDesc(GSingleton<SystemTextLocalize>.instance.GetText("Patch_CashingData"));

            // Reset so the wait below counts only the loads started in this pass.
            AssetBundleManager._cashingCount = 0;
            List<PatchInfo> assetBundleList = new List<PatchInfo>();
            foreach (var patchInfo in _patchInfoFile.assetBundleInfos)
            {
                if (AssetBundleManager.IsCached(patchInfo.Value._url, patchInfo.Value._version))
                {
                    assetBundleList.Add(patchInfo.Value);
                    StartCoroutine(AssetBundleManager.LoadFromCacheOrDownload(patchInfo.Value._bundleName, patchInfo.Value._url, patchInfo.Value._version));
                    // Waits about one frame between starts, so the loads begin staggered.
                    yield return new WaitForSeconds(Time.smoothDeltaTime);
                }
            }

            // check all bundle cached
            while (AssetBundleManager._cashingCount < assetBundleList.Count)
            {
                yield return new WaitForSeconds(1.0f);
            }

			// Asset names are built only from the bundles loaded in this pass.
			GSingleton<AssetBundleManager>.instance.BuildAssetNameList(assetBundleList);

            Dictionary<string, string[]> localizationDictionary = Localization.dictionary;

            // close popup patch state
            _patchPopup.ClosePopup();

            // check size
            if (AssetBundleManager.GetAvailableDiskSpace() < _totalCachingSize)
            {
                _patchState = PatchState.PatchError;
                _patchErrorPopup.OpenPatchErrorPopup(GSingleton<SystemTextLocalize>.instance.GetText("Title_PatchError"), "Not enough disk space.", false);
                _patchErrorPopup.SetConfirmationFunc(Application.Quit);
                yield break;
            }

            // Disk size 
            AssetBundleManager.SetCachSize(_totalCachingSize);

            _patchState = PatchState.PatchComplete;
            CompletePatchProcess();
        }


        // complete patch
        private void CompletePatchProcess()
        {
			Util.LOG.DebugUI("PatchDownloadController.cs > PatchComplete()");

			// OneStore billing starts with the debug-purchase flag read from the connect info
			// file; iOS products are set only when no forced update is pending.
			if(CreaturesConfig.MarketPlatform == MarketPlatform.ONE)
			{
				OneStoreIapManager.GetInstance.init(_isOnstoreDebugPurchase);
			}else if(CreaturesConfig.MarketPlatform == MarketPlatform.IOS && !CreaturesConfig._isForceUpdate){
				UMIosPurchase.SetProductItems();
			}
            // client language initialize
            // setup localization
            FontManager.SetLanguage(CreaturesConfig._language);     // font
            FontManager.ChangeLocalizationText(CreaturesConfig._language);
            FontManager.ChangeUIFont(CreaturesConfig._language);

            DialogTextLocalize.LoadDialogText(CreaturesConfig._language);

            // 사용 시간 제한
            if (CreaturesConfig.serviceNation == ServiceNations.AUDIT)
            {
                if (PlayLimitedTimer.instance == null)
                {
                    ServiceModule.NativeLogError(" Err> PlayLimitedTimer is null");
                }
                else
                {
                    if (PlayLimitedTimer.instance.CheckOverTime() == true)
                    {
                        ServiceModule.NativeLog(" Log> PlayLimitedTimer.CheckOverTime");
                        return;
                    }
                }
            }


            // In the editor the login box is always shown, whatever the market platform.
            if (Application.isEditor == true)
            {
                _loginBox.SetActive(true);
                return;
            }

            // PG builds show the touch-to-start button, whose click calls YcLogin; other platforms
            // show the login box.
            if (CreaturesConfig.MarketPlatform == MarketPlatform.PG)
            {
                _touchToStart.gameObject.SetActive(true);
                EventDelegate.Add(_touchToStart.onClick, LoginBoxSDK.instance.YcLogin);
            }
            else
            {
                _loginBox.SetActive(true);
            }
        }


        /// <summary>
        /// Turns a failed connect or patch info download, or a bundle error, into PatchError with a
        /// quit-on-confirm popup. Each flag is cleared when handled, and PatchError makes Update
        /// return before this runs again, so the popup opens once.
        /// </summary>
        private bool CheckErrorState()
        {
            // connect info - file error
            if(_patchInfoFile.isFailDownloadFile == true)
            {
                _patchState = PatchState.PatchError;
                _patchInfoFile.isFailDownloadFile = false;
                _patchErrorPopup.OpenPatchErrorPopup(GSingleton<SystemTextLocalize>.instance.GetText("Title_PatchError"), GSingleton<SystemTextLocalize>.instance.GetText("Cont_PatchInfoError"), false);
                _patchErrorPopup.SetConfirmationFunc(Application.Quit);
                return true;
            }

            // file error
            if (GSingleton<AssetBundleManager>.instance.isWWWError == true)
            {
                _patchState = PatchState.PatchError;
                GSingleton<AssetBundleManager>.instance.isWWWError = false;
                _patchErrorPopup.OpenPatchErrorPopup(GSingleton<SystemTextLocalize>.instance.GetText("Title_PatchError"), GSingleton<SystemTextLocalize>.instance.GetText("Cont_PatchFileError"), false);
                _patchErrorPopup.SetConfirmationFunc(Application.Quit);
                return true;
            }
            return false;
        }


        private bool ParsingConnectInfo()
        {
			CreaturesConfig._isForceUpdate = false;

            if (_isEnablePatch == true)
            {
                // read connect info
                string[] lines = File.ReadAllLines(_patchInfoFile.connectInfoLocalPath);
                // The first line must match a ConnectTarget name exactly; any other text leaves
                // the previous target in place.
                if (lines[0].Equals(ConnectTarget.develope.ToString()))
                {
                    CreaturesConfig._connectTarget = ConnectTarget.develope;
                }
                else if (lines[0].Equals(ConnectTarget.qc.ToString()))
                {
                    CreaturesConfig._connectTarget = ConnectTarget.qc;
                }
                else if (lines[0].Equals(ConnectTarget.live.ToString()))
                {
                    CreaturesConfig._connectTarget = ConnectTarget.live;
                }

                if (lines.Length >= 3)
                {

                    // Flag lines are split on ':' and only the second part is checked, so a line
                    // such as "x:true" sets the flag while "x:True" or a line without ':' leaves
                    // it false.
                    string[] textSplit = lines[2].Split(new char[] { ':' });
                    if (textSplit.Length >= 2)
                    {

                        if (textSplit[1].Equals("true"))
                        {
                            CreaturesConfig._isForceUpdate = true;
                        }
                    }
                }

                if(lines.Length >= 4)
                {
                    string[] textSplit = lines[3].Split(new char[] { ':' });
                    if (textSplit.Length >= 2)
                    {

                        if (textSplit[1].Equals("true"))
                        {
                            // This flag is only ever set to true here, never reset, and is passed
                            // to the OneStore init on completion.
                            _isOnstoreDebugPurchase = true;
                        }
                    }
                }
            }

            // set connect target label
            SetConnectTargetLabel();

            // login url
            CreaturesConfig.InitializeLoginServerInfo();

            return CreaturesConfig._isForceUpdate;
        }
        /// <summary>
        /// Order matters: the MARKETING text replaces the target name, and the live check runs
        /// last, so a live target always shows an empty label.
        /// </summary>
        private void SetConnectTargetLabel()
        {
            if (_labelConnectTarget == null)
            {
                return;
            }

            _labelConnectTarget.text = CreaturesConfig._connectTarget.ToString();
            _labelConnectTarget.enabled = true;

            if(CreaturesConfig.serviceNation == ServiceNations.MARKETING)
            {
                _labelConnectTarget.text = "PR version";
            }

            // live
            if (CreaturesConfig._connectTarget == ConnectTarget.live)
            {
                _labelConnectTarget.text = string.Empty;
            }

            Util.LOG.DebugUI("PatchDownloadController.cs > Connect Target = " + CreaturesConfig._connectTarget);
        }
    }
}
