/*
 * Runs scripted tutorials. RunTutorial loads a text script, and RunTutorialSceneCoroutine walks it
 * line by line: it opens dialogs, calls registered functions, and pauses on wait tags until a
 * flag, a combat state or the current view changes. Script function names are looked up in two
 * delegate tables indexed by NoParamsFuncType and ParamsFuncType. Initialize fills those tables
 * once and builds the TutorialUI prefab holding the arrow, finger, overlay button and help text,
 * so it must run before any script. Arrow helpers lay the overlay button over a real button and
 * then either forward the tap or just release the waiting line. CheckRunTutorial picks each
 * screen's script from StorageScenario completion records and the user's rank.
 */
using UnityEngine;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using Mitarix;

namespace Creatures
{
    /// <summary>
    /// A single instance reached through MonoSingleton. The script cursor, the loaded lines and
    /// every wait flag are instance fields, so one script at a time owns them. isRunTutorial is the
    /// flag outside code can test before starting another script.
    /// </summary>
    public class TutorialHandler : MonoSingleton<TutorialHandler>
    {
        /// <summary>
        /// Signatures of the hooks that combat code assigns to the public fields below. This class
        /// only invokes them and never creates them.
        /// </summary>
        public delegate void ReviveAllPlayerCreatureDelegate();
        public delegate void ResetPickingDataDelegate();
        public delegate void ChangeCombatStateDelegate(CombatState state);
        public delegate void CheckDeadEnemyFreeCombatFunc();
        public delegate void SetArrowToListViewerDelegate(params object[] parameters);
        /// <summary>
        /// Callback shapes for the two deferred paths: one waits for a list to finish building its
        /// rows, the other waits for a view to open. Each receives the same parameter array that
        /// the script passed to the function that armed it.
        /// </summary>
        delegate void CallbackMakedSimpleinfo(params object[] parameters);
        delegate void CallbackWaitTargetViewOpen(params object[] parameters);

        // for test....
        public TutorialNo _testTutorialNo = TutorialNo.None;
        public TutorialUINo _testTutorialUINo = TutorialUINo.None;

        /// <summary>
        /// Number of the script now running. RunTutorial compares it to drop a second call for the
        /// same nonzero number, and it returns to None when the script's loop ends.
        /// </summary>
        TutorialNo _currentTutorialNo = TutorialNo.None;
        /// <summary>
        /// Assigned by the combat side. ChangeTurn and CombatStateNone invoke it with no null test,
        /// so a script must not call them before it is set; ChangeCombatState skips it when unset.
        /// _resetPickingDataFunc carries the same requirement for SetPlayerTurnEffect and
        /// SetEnemyTurnEffect.
        /// </summary>
        public ChangeCombatStateDelegate _changeCombatStateFunc = null;
        public ResetPickingDataDelegate _resetPickingDataFunc = null;

        /// <summary>
        /// 전투중에 플레이어 크리처의 생명력을 강제로 full로 만드는 delegate 함수
        /// (파워업 방식의 변이 크리처 튜토리얼에서 크리처가 사망하면, combat 코드에 의해 전투 종료되는 문제가 있어, 이를 해결하는 방법으로 사용) 
        /// </summary>
        public ReviveAllPlayerCreatureDelegate _ReviveAllPlayerCreatureFunc = null;
        /// <summary>
        /// Optional combat hook; CheckDeadEnemyFreeCombat calls it only when it has been assigned.
        /// </summary>
        public CheckDeadEnemyFreeCombatFunc _checkDeadEnemyFreeCombatFunc = null;
        SetArrowToListViewerDelegate _setArrowToListViewerDelegateFunc = null;

        // 재귀 파라미터 방식 호출 함수 
        public delegate void funcParamsDelegate(params object[] parameters);
        /// <summary>
        /// Shapes of every function a script can reach. The params form receives the parsed value
        /// array built from the script's comma-separated pieces; the other form receives nothing.
        /// </summary>
        public delegate void funcNoParamsDelegate();
        /// <summary>
        /// Shape of the single follow-up kept in _runNextTutorial and fired after an interrupted
        /// script.
        /// </summary>
        delegate void RunNextTutorial();

        /// <summary>
        /// One slot per NoParamsFuncType value, sized by NoParamsFuncType.Count in Initialize. Each
        /// Register call fills one slot, and a later registration of the same type replaces the
        /// earlier one. Every type a script names must have been registered before the script
        /// reaches that line.
        /// </summary>
        funcNoParamsDelegate[] _funcNoParamsDelegates = null;
        /// <summary>
        /// Same scheme for functions taking the parsed parameter array, indexed by
        /// (int)ParamsFuncType and filled by RegisterParamFunc.
        /// </summary>
        funcParamsDelegate[] _funcParamsDelegates = null;
        /// <summary>
        /// Follow-up queued by CheeckEquipItemForHeroine. The scene coroutine calls it once after a
        /// run ends with _isExitTutorial raised, then clears it so it cannot fire twice.
        /// </summary>
        RunNextTutorial _runNextTutorial = null;

        /// <summary>
        /// Replaced whole by each RunTutorial call and read by index through _curLineNum. Lines
        /// keep their original casing; the coroutine lowercases its own copy per line.
        /// </summary>
        List<string> _allLineTxt;   // 튜토리얼 데이터를 메모리 상에 올림  

        #region Tutorial Tags

        /// <summary>
        /// Tags are found with Contains on the lowercased, trimmed line, so a tag may sit anywhere
        /// in it. Only the first matching branch of the if-else chain in RunTutorialSceneCoroutine
        /// handles a line, so the chain's order decides which tag wins.
        /// </summary>
        readonly string _openDialogTag = "-opendialog";
        readonly string _waitForSecTag = "-waitsec";
        readonly string _waitForCloseDialogSecTag = "-waitforclosedialog";
        readonly string _waitForTutorialState = "-waitfortutorialstate";
        readonly string _waitForTutorialMoveState = "-waitfortutorialmovestate";
        readonly string _waitCombatResultTag = "-waitcombatresult";
        readonly string _waitforclosetutorialbtn = "-waitforclosetutorialbtn";
        readonly string _waitforclosegambleTag = "-waitforclosegamble";
        readonly string _waitforcloseImage = "-waitforcloseimage";
        readonly string _waitforcloseDirection = "-waitforclosedirection";
        readonly string _waitforBossAppearTag = "-waitforbossapeear";
        readonly string _waitForResponseMsg = "-waitforresponsemsg";
        readonly string _waitForTargetViewOpen = "-waitfortargetviewopen";
        readonly string _waitForBigBossApeear = "-waitforbigbossappear";
        /// <summary>
        /// The -check_tutorialno branch is tested before -callfunc. A call line whose fourth
        /// segment is written with the leading dash would therefore go to ParseCheckTutorialNo
        /// instead of being called, so the check segment is written without it.
        /// </summary>
        readonly string _checkTutorialNoTag = "-check_tutorialno";
        readonly string _checkExitTutorial = "-check_tutorialexit";
        readonly string _callFuncTag = "-callfunc";
        /// <summary>
        /// Any line containing this text anywhere is skipped whole, so a note appended after a
        /// command drops the command as well.
        /// </summary>
        readonly string _comment = "//";
        /// <summary>
        /// Type prefixes written before the underscore in a script parameter, as in
        /// tutorialstate_move. GetParameterValue tests them with Contains only after the int,
        /// float, string and bool prefixes have failed.
        /// </summary>
        readonly string _tutorialStateTypeTag = "tutorialstate";
        readonly string _animTextTypeTag = "animtexttype";
        readonly string _combatStateTypeTag = "combatstate";
        readonly string _scenarioEnumTag = "scenariono";
        readonly string _tutorialNoEnumTag = "tutorialno";
        readonly string _animTextTypeEnum = "animtexttype";

        /// <summary>
        /// Creature-count threshold for replacing the reinforce material slot. The comparison is
        /// strict, so 16 creatures trigger the swap and 15 do not.
        /// </summary>
        const int INVENTORY_SIZE_OVER_15 = 15;

        /// <summary>
        /// Codes a script passes as the second value of SetArrowToCreatureInventoryByType to choose
        /// how the target portrait is found. They must be written as int_ values.
        /// </summary>
        const int INVENTORY_TYPE_NOT_TUTORIAL_FREECREATURE = 1;
        const int INVENTORY_TYPE_STARTER = 2;
        const int INVENTORY_TYPE_STARTER_AND_ENFORCECREATURE = 3;
        const int INVENTORY_TYPE_MATERIAL = 4;
        const int INVENTORY_TYPE_TABLE_ID = 5;
        const int INVENTORY_TYPE_CREATURE_MIX_YOU = 6;
        const int INVENTORY_TYPE_CREATURE_MIX_YOURS = 7;

        /// <summary>
        /// Matched with Contains against a string parameter that is already lowercased, so a script
        /// may write any string that holds center, right or left.
        /// </summary>
        const string TUTORIAL_CONTENTS_DUNGEON_CENTER = "center";
        const string TUTORIAL_CONTENTS_DUNGEON_RIGHT = "right";
        const string TUTORIAL_CONTENTS_DUNGEON_LEFT = "left";

        /// <summary>
        /// Keywords for SetArrowToLevelUpAndEvolutionButton and CheckMaterialCreature, tested in
        /// the order levelup, evolution, reinforce, mix. The first keyword contained in the string
        /// wins.
        /// </summary>
        const string TUTORIAL_CONTENTS_LEVELUP = "levelup";
        const string TUTORIAL_CONTENTS_EVOLUTION = "evolution";
        const string TUTORIAL_CONTENTS_REINFORCE = "reinforce";
        const string TUTORIAL_CONTENTS_MIX = "mix";

        #endregion

        #region Tutorial UI

        /// <summary>
        /// Root of the TutorialUI prefab created by Initialize. Every UI field below is a child
        /// found under it by name, so the prefab's child names must match the strings used in
        /// Initialize.
        /// </summary>
        GameObject _tutorialUI = null;
        GameObject _tutorialArrow = null;
        public TutorialArrowAlpha tutorialArrowAlpha
        {
            get { return  _tutorialArrowAlpha; }
        }
        /// <summary>
        /// Arrow component that shows and hides the pointer. Initialize hands it the ArrowBack
        /// object as its BG, so it can manage the backdrop along with the arrow.
        /// </summary>
        TutorialArrowAlpha _tutorialArrowAlpha = null;
        /// <summary>
        /// Tween on the arrow. ShowTutorialArrow and MoveTutorialArrow rewrite its from and to
        /// points 5 units apart vertically, producing a short bob above the target.
        /// </summary>
        TweenPosition _tutorialArrowTweenPos = null;
        Vector2 _tutorialArrowLocalSize = Vector2.zero;
        GameObject _tutorialArrowBG = null;

        GameObject _tutorialFinger = null;
        TutorialFingerAnimation _tutorialFingerAnimation = null;
        Vector2 _tutorialFingerLocalSize = Vector2.zero;

        /// <summary>
        /// Overlay button laid over the real target. SetTutorialButton moves it, copies the
        /// target's collider size and rebinds its single onClick handler.
        /// </summary>
        UIButton _tutorialButton = null;
        /// <summary>
        /// Toggled by SetActiveBackCollider. Every SetTutorialButton call switches it on, and
        /// RunTutorial sets it from its isEnableBackCollider argument when a script starts.
        /// </summary>
        GameObject _backCollider = null;

        GameObject _tutorialHelpText = null;
        UILabel _tutorialHelpTextLabel = null;
        UISprite _tutorialHelpTextBg = null;

        GameObject _focusUI = null;

        #endregion

        #region Tutorial State

        /// <summary>
        /// Index of the script line being processed. It starts at -1 because the coroutine
        /// increments before reading, which makes index 0 the first line read.
        /// </summary>
        int _curLineNum = -1;

        /// <summary>
        /// Raised by a -waitforclosetutorialbtn line and lowered by OnClickEmptyButton,
        /// CloseTutorialButton or ForceCloseTutorialButton. The script stays on that line until the
        /// flag drops.
        /// </summary>
        bool _isOpenTutorialButton = false;
        /// <summary>
        /// While true, CloseTutorialButton returns immediately and leaves the overlay and its wait
        /// flag as they are. SetGambleDirection raises it from a script, and -waitforclosegamble
        /// waits until the setter lowers it.
        /// </summary>
        bool _isOpenGambleDirection = false;

        /// <summary>
        /// Written by SetTutorialState, AfterTutorialUseSkill, ReseTutorialState and the public
        /// setter. -waitfortutorialstate lines poll it every 0.1 seconds until it equals their
        /// target.
        /// </summary>
        TutorialState _tutorialState = TutorialState.None;      // 전투 튜토리얼 단계 진행 상황 
        /// <summary>
        /// Target of -waitfortutorialmovestate lines. Within this class only ReseTutorialState
        /// writes it; the public setter serves outside code.
        /// </summary>
        TutorialMoveState _tutorialMoveState = TutorialMoveState.None;
        bool _isShowMoveableMark = true;                        // move 설정 튜토리얼에서 이동 가능 타일 표시하려는 상황일 때 플래그
        bool _isOpenDirection = false;                          // 로비 및 타 화면에서 방향성 호출 플래그
        bool _isBigBossAppearComplete = false;                  // 빅 보스 등장이 완료시점
        /// <summary>
        /// Read by SubParseParamFunc when a call line carries a check_tutorialno segment, so the
        /// -check_tutorialno line that sets it must come earlier in the script than that call.
        /// </summary>
        TutorialNo _checkTutorialNo = TutorialNo.None;          // 튜토리얼 재낭송 컨트롤시 사용되는 플래그
        /// <summary>
        /// Tile shared by SetMoveTarget, SetMoveTargetHealPotion, ShowTutorialFinger,
        /// ShowFingerToHealPotion and ShowSelectTileMark. One of the first two must set it before
        /// the others read it.
        /// </summary>
        int _tutorialTargetTile = -1;                           // 튜토리얼에서 지정하는 타일 인덱스
        bool _isWaitTutorialResult = false;                     // 튜토리얼후 게임 종료 결과 까지 확인하는 플래그
        bool _isRunTutorial = false;                            // 튜토리얼이 실행되는 순간 설정되는 플래그 (실행 시작후 종료까지)
                                                                // 다른 튜토리얼이 겹쳐 실행되지 않게 사용
        bool _isExitTutorial = false;                           // 튜토리얼 중간 중단 플래그
        /// <summary>
        /// Only RunTutorial assigns it. A repeat of the same file name is ignored even after the
        /// earlier run has ended, until some different file runs.
        /// </summary>
        string _lastPlayTutorial = string.Empty;                // 직전에 호출된 튜토리얼 파일명
        CreatureActivatior _tutorialTargetCreature = null;      // 튜토리얼 화살표가 가리키고 있는 포인팅 크리쳐
        InGamePortrait _tutorialTargetPortrait = null;

        UISprite _tutorialTargetSprite = null;
        /// <summary>
        /// Set by ShowTutorialArrowToPortrait to the spot just above the targeted portrait, and
        /// exposed read-only through targetPortraitPos.
        /// </summary>
        Vector3 _targetPortraitPos = Vector3.zero;

        // 버프나 디버프는 사용후 다이렉션 종료까지 대기시간을 두는 시스템으로 쓰인다, 이때 사용되는 시간값
        float _skillRunWaitTime = 1.0f;

        // 이미지를 보여주는 튜토리얼 하나의 프리팹으로 모두 사용하려는 구조라, 안전함을 위해 처리 함 
        bool _isShowImage = false;

        // 튜토리얼 메시지가 왔는지 확인 하는 flag
        bool _isResponseMsg = false;
        bool _isCompleteResponseItemEqup = false;

        #endregion

        #region Contents Tutorial Data

        public TutorialNo currentTutorialNo
        {
            get { return _currentTutorialNo;}
            set { _currentTutorialNo = value; } 
        }

        public bool isOpenGambleDirection
        {
            get { return _isOpenGambleDirection; }
            set { _isOpenGambleDirection = value; }
        }

        public TutorialState tutorialState
        { 
            get { return _tutorialState;}
            set { _tutorialState = value; }
        }

        public TutorialMoveState tutorialMoveState
        {
            get { return _tutorialMoveState; }
            set { _tutorialMoveState = value; }
        }

        /// <summary>
        /// A -waitcombatresult line raises this before waiting for the Result state. The line
        /// lowers it again only when the stored result is something other than None.
        /// </summary>
        public bool isWaitTutorialResult
        { 
            get { return _isWaitTutorialResult;}
            set { _isWaitTutorialResult = value;}
        }

        public bool isRunTutorial
        {
            get { return _isRunTutorial; }
            set { _isRunTutorial = value; }
        }

        public bool isShowMoveableMark
        {
            get { return _isShowMoveableMark; }
            set { _isShowMoveableMark = value; }
        }

        public int tutorialTargetTile
        {
            get { return _tutorialTargetTile; }
            set { _tutorialTargetTile = value; }
        }

        public CreatureActivatior tutorialTargetCreature
        {
            get { return _tutorialTargetCreature; }
            set { _tutorialTargetCreature = value; }
        }

        public InGamePortrait tutorialTargetPortrait
        {
            get { return _tutorialTargetPortrait; }
            set { _tutorialTargetPortrait = value; }
        }

        public Vector3 targetPortraitPos
        {
            get { return _targetPortraitPos; }
        }

        public UISprite tutorialTargetSprite
        {
            get { return _tutorialTargetSprite; }
            set { _tutorialTargetSprite = value; }
        }

        public bool isShowImage
        {
            get { return _isShowImage; }
            set { _isShowImage = value; }
        }

        public TutorialFingerAnimation tutorialFingerAnimation
        {
            get { return _tutorialFingerAnimation; }
        }

        public bool isOpenDirection
        {
            get { return _isOpenDirection; }
            set { _isOpenDirection = value; }
        }

        public bool isResponseMsg
        {
        	get { return _isResponseMsg; }
        	set { _isResponseMsg = value; }
        }

        public bool isBigBossAppearComplete
        {
            get { return _isBigBossAppearComplete; }
            set { _isBigBossAppearComplete = value; }
        }

        /// <summary>
        /// Queries StorageScenario on every access instead of caching, so it reflects a completion
        /// recorded earlier in the same session.
        /// </summary>
        public bool isCompleteLastTutorial //마지막 튜토리얼량 RevengeBigBoss
        {
            get { return GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.RevengeBigboss); }
        }

        #endregion

        #region UI Setting & Util Functions

        /// <summary>
        /// Releases every delegate slot, the loaded script lines and the cached UI and target
        /// references, then runs MonoSingleton's own teardown.
        /// </summary>
        void OnDestroy()
        {
            if (_funcNoParamsDelegates != null)
            {
                for (int i = 0; i < _funcNoParamsDelegates.Length; i++)
                {
                    _funcNoParamsDelegates[i] = null;
                }
            }

            if (_funcParamsDelegates != null)
            {
                for (int i = 0; i < _funcParamsDelegates.Length; i++)
                {
                    _funcParamsDelegates[i] = null;
                }
            }

            if (_allLineTxt != null)
            {
                _allLineTxt.Clear();
            }

            _tutorialUI = null;
            _tutorialButton = null;
            _backCollider = null;
            _tutorialHelpText = null;
            _tutorialHelpTextLabel = null;
            _tutorialHelpTextBg = null;
            _focusUI = null;

            _tutorialTargetCreature = null;

            base.OnDestroy();
        }

        /// <summary>
        /// Set at the end of Initialize. Every later call returns at once, so the delegate tables
        /// and the UI prefab are built a single time per instance.
        /// </summary>
        bool _isInitialize = false; 

        /// <summary>
        /// 튜토리얼 초기화 (각각의 팝업 컨텐츠 열릴 시점에 호출해야 한다.)
        /// </summary>
        public void Initialize()
        {
            if (_isInitialize == true)
            {
                return;
            }

            // 튜토리얼 초기화는 한번만 되도록....
            if (_isInitialize == true)
            {
                return;
            }

            // 재귀 파라미터 방식으로 아래와 같은 함수들을 등록해서 사용
            if (_funcNoParamsDelegates == null)
            {
                // Sized by the enum's Count member, so every enum value below Count owns exactly
                // one slot and the cast to int is its index.
                _funcNoParamsDelegates = new funcNoParamsDelegate[(int)NoParamsFuncType.Count];
            }
            if (_funcParamsDelegates == null)
            {
                _funcParamsDelegates = new funcParamsDelegate[(int)ParamsFuncType.Count];
            }
            // Order matters when two groups register the same slot, because the later call wins.
            // CompleteTutorial is registered by both the common and the contents group to the same
            // method, so the result does not change.
            RegisterCommonFunc();
            RegisterInGameCallFuncs();
            RegisterContentsCallFuncs();

            // Instantiates the shared UI under the scene object named UI Root. Initialize
            // therefore has to run in a scene that contains it.
            _tutorialUI = ResourceLoader.CreatePrefab("SystemPrefab/", "TutorialUI", GameObject.Find("UI Root").transform);

            Transform arrowFind = _tutorialUI.transform.FindChild("Arrow");
            _tutorialArrow = arrowFind.gameObject;
            _tutorialArrowAlpha = arrowFind.GetComponent<TutorialArrowAlpha>();
            _tutorialArrowTweenPos = arrowFind.GetComponent<TweenPosition>();

            UISprite sprite = arrowFind.GetComponent<UISprite>();
            _tutorialArrowLocalSize = sprite.localSize;

            Transform arrowBgFind = _tutorialUI.transform.FindChild("ArrowBack");
            _tutorialArrowBG = arrowBgFind.gameObject;
            // Gives the arrow component the backdrop object so the two can be shown and hidden
            // together.
            _tutorialArrowAlpha.BG = _tutorialArrowBG;

            _tutorialFinger = _tutorialUI.transform.FindChild("Finger").gameObject;
            // The finger animation component is added at runtime rather than found on the prefab;
            // since Initialize runs once, one component is added.
            _tutorialFingerAnimation = _tutorialFinger.AddComponent<TutorialFingerAnimation>();
            _tutorialFingerLocalSize = _tutorialFinger.GetComponent<UISprite>().localSize;

            _tutorialButton = _tutorialUI.transform.FindChild("Button").GetComponent<UIButton>();
            _backCollider = _tutorialUI.transform.FindChild("BackCollider").gameObject;

            _tutorialHelpText = _tutorialUI.transform.FindChild("TutorialHelpText").gameObject;
            _tutorialHelpTextLabel = _tutorialHelpText.transform.FindChild("01_HelpTextLabel").GetComponent<UILabel>();
            _tutorialHelpTextBg = _tutorialHelpText.transform.FindChild("02_HelpTextBg").GetComponent<UISprite>();

            _focusUI = _tutorialUI.transform.FindChild("FocusUI").gameObject;

            _isInitialize = true;

        }

        #endregion

        #region Tutorial Process

        /// <summary>
        /// Starts a script, or drops the call. A call is dropped when the user has passed the
        /// tutorials (Bigboss files excepted), when fileName equals the previous file, or when a
        /// nonzero tutorialno equals the running one. Otherwise it records the number, sets the
        /// back collider and loads the lines from the TutorialData folder. It then remembers the
        /// file name and starts the line coroutine. Example: two back-to-back calls for the same
        /// file start only one run.
        /// </summary>
        public void RunTutorial(TutorialNo tutorialno, string fileName, bool isEnableBackCollider = true)
        {
            if (fileName.Contains("TutorialCombatBigboss") == false)
            {   // 마지막 튜토리얼까지 종료후에 그전에 튜토리얼이 호출되는 상황이면 모두 무시 
                // 예외 1) 빅보스전 튜토리얼은 실행 가능 
                if (GSingleton<StorageUser>.instance.isPassTutorial == true)
                {
                    return;
                }
            }

            // 직전에 호출된 튜토리얼이랑 동일한 내용 무시
            if (string.Equals(_lastPlayTutorial, fileName))
            {
                return;
            }

            //TutorialNo.None으로 호출한 경우 넘어감
            if (tutorialno != 0)
            {
                if (_currentTutorialNo == tutorialno)
                {
                    return;
                }
            }

            // Recorded before the coroutine starts, so a second call with the same number while
            // the script is running is rejected by the check above.
            _currentTutorialNo = tutorialno;

            Util.LOG.DebugInGame("RunTutorial() : TutorialNo = " + tutorialno + " , fileName = " + fileName);

            SetActiveBackCollider(isEnableBackCollider);

            // Reset to -1 because the coroutine pre-increments, so reading restarts at index 0 of
            // the freshly loaded lines.
            _curLineNum = -1;
            _allLineTxt = null;
            _allLineTxt = ReadLineTXT.LoadTxtForLines("TutorialData", fileName);

            // 튜토리얼 라인 많큼 분석 시작
            _lastPlayTutorial = fileName;
            // The coroutine runs on this MonoBehaviour, so it stops if this object is destroyed or
            // its GameObject is deactivated.
            StartCoroutine(RunTutorialSceneCoroutine());
        }

        /// <summary>
        /// 튜토리얼 전체 플로우 처리 (for 문에서 next 진행)
        /// </summary>
        /// <returns></returns>
        IEnumerator RunTutorialSceneCoroutine()
        {
            // Marks a run in progress for outside checks. The flag drops only after the loop
            // exits, whether through the last line, a decided combat result or an exit checkpoint.
            _isRunTutorial = true;
            // One cached 0.1-second wait is reused by every polling loop, so each wait tag tests
            // its condition about ten times a second rather than every frame.
            WaitForSeconds wfs0_1 = new WaitForSeconds(0.1f);
            bool checkFlag = true;

            while (checkFlag == true)
            {
                _curLineNum++;

                // 1 루프 마지막 라인 까지 분석했다면 loop를 탈출
                if (_curLineNum >= _allLineTxt.Count)
                {
                    break;
                }


                // 1라인 처리 시작
                string trimLine = _allLineTxt[_curLineNum].Trim();
                // Blank or whitespace-only lines are passed over at once, without any wait.
                if (string.IsNullOrEmpty(trimLine) == false)
                {
                    // Keeps the original casing because dialog names are handed to the popup as
                    // written. The tag checks below use a lowercased copy instead.
                    string upperLine = _allLineTxt[_curLineNum];

                    //// 1) 튜토리얼 파일내의 주석 처리 
                    if (upperLine.Contains(_comment) == true)
                    {
                        continue;
                    }


                    // 2) 라인에 대화창 열기가 있는지 검사 
                    if (upperLine.Contains(_openDialogTag))
                    {
                        ParseOpenDialog(upperLine);
                    }

                    // From here on the line is lowercased and trimmed. Function names, enum names
                    // and string parameters therefore reach every parser in lower case.
                    var line = upperLine.ToLower().Trim();

                    // 라인에 체킹할 튜토리얼 No 체킹이 있는지 검사  
                    if (line.Contains(_checkTutorialNoTag))
                    {
                        ParseCheckTutorialNo(line);
                    }
                    //// 3) 튜토리얼에 호출될 함수가 라인에 있으면 실행 
                    else if (line.Contains(_callFuncTag))
                    {
                        // Runs synchronously. A called function that starts its own coroutine,
                        // such as the list-viewer arrow helpers, returns before that work is done,
                        // so a following line that depends on its result needs a wait tag.
                        ParseFunctionTag(line);

                        //// for DEBUG test...
                        Util.LOG.DebugUI(line);
                    }
                    //// 4) 라인에 대기가 있는지 검사 
                    else if (line.Contains(_waitForSecTag))
                    {
                        // Example: -waitsec:0.25 parses to 0.25. The loop yields with processTime
                        // at 0.0, 0.1 and 0.2 and stops at about 0.3, so waits round up to the
                        // next tenth of a second. Text that does not parse gives 0 and no wait.
                        var waitSec = ParseWaitSecTag(line);
                        var processTime = 0.0f;
                        while (processTime < waitSec)
                        {
                            yield return wfs0_1;
                            processTime += 0.1f;
                        }
                    }
                    else if (line.Contains(_waitForCloseDialogSecTag))
                    {   //다이얼로그 창이 닫힐때까지 대기
                        // Polls the dialog popup singleton. A dialog that is already closed when
                        // this line is reached lets the script pass immediately.
                        while (DialogPopup.instance.isOpen == true)
                        {
                            yield return wfs0_1;
                        }
                    }
                    else if (line.Contains(_waitForTutorialState))
                    {   // 튜토리얼 스테이트 까지 대기

                        // Expects -waitfortutorialstate:name. The text after the first colon is
                        // compared with each lowercased TutorialState name from Move up to Count,
                        // and the first name it contains is taken, so an earlier enum name inside
                        // a later one matches the earlier. With no match the target stays None,
                        // and the line waits for the state to be None.
                        var splitStr = line.Trim().Split(':');
                        TutorialState targetState = TutorialState.None;

                        for (TutorialState state = TutorialState.Move; state < TutorialState.Count; state++)
                        {
                            if (splitStr[1].Contains(state.ToString().ToLower()) == true)
                            {
                                targetState = state;

                                break;
                            }
                        }

                        // 해당 튜토리얼 스테이트가 될때 까지 대기 
                        while (_tutorialState != targetState)
                        {
                            yield return wfs0_1;
                        }

                        // AfterTutorialUseSkill stored the delay, so after the skill state arrives
                        // the script pauses that much longer. The delay defaults to one second
                        // until the first skill use changes it.
                        if (targetState == TutorialState.AfterUseSkill)
                        {
                            yield return new WaitForSeconds(_skillRunWaitTime);
                        }
                    }
                    else if (line.Contains(_waitForTutorialMoveState))
                    {   // 튜토리얼 이동 스테이트 까지 대기

                        // Same lookup over TutorialMoveState, starting at FirstMove. An unmatched
                        // name leaves the target at None and waits for that.
                        var splitStr = line.Trim().Split(':');
                        TutorialMoveState targetMoveState = TutorialMoveState.None;

                        for (TutorialMoveState state = TutorialMoveState.FirstMove; state < TutorialMoveState.Count; state++)
                        {
                            if (splitStr[1].Contains(state.ToString().ToLower()) == true)
                            {
                                targetMoveState = state;

                                break;
                            }
                        }

                        // 해당 튜토리얼 스테이트가 될때 까지 대기 
                        while (_tutorialMoveState != targetMoveState)
                        {
                            yield return wfs0_1;
                        }
                    }
                    else if (line.Contains(_waitCombatResultTag))
                    {   // 튜토리얼 게임종료까지 대기
                        // Raised before waiting, so other code can see that a tutorial is holding
                        // on the combat result.
                        _isWaitTutorialResult = true;

                        // Waits until combat reaches its Result state. A result other than None
                        // ends the whole script here; a None result lets the script continue with
                        // the flag still raised.
                        while (GameHandler.data.combatState != CombatState.Result)
                        {
                            yield return wfs0_1;
                        }

                        if (GameHandler.data.resultState != ResultState.None)
                        {
                            isWaitTutorialResult = false;

                            break;
                        }
                    }
                    else if (line.Contains(_waitforclosetutorialbtn))
                    {   // 튜토리얼 버튼이 터치 될 때까지 대기
                        // The flag is raised by this line, not by the function that placed the
                        // overlay. An earlier -callfunc line must therefore have set up the
                        // overlay, and tapping it lowers the flag and releases this wait.
                        _isOpenTutorialButton = true;

                        while (_isOpenTutorialButton == true)
                        {
                            yield return wfs0_1;
                        }
                    }
                    else if (line.Contains(_waitforclosegambleTag))
                    {   // 가샤 튜토리얼의 방향성창이 닫힐때까지 대기 
                        // Released when the isOpenGambleDirection setter lowers the flag; a script
                        // raises it beforehand through SetGambleDirection.
                        while (_isOpenGambleDirection == true)
                        {
                            yield return wfs0_1;
                        }
                    }
                    else if (line.Contains(_waitforcloseImage))
                    {   // 이미지 창이 닫힐때까지 대기
                        // ShowImagePrefab raises this flag, and it must be lowered through the
                        // isShowImage setter before this line moves on.
                        while (_isShowImage == true)
                        {
                            yield return wfs0_1;
                        }
                    }
                    else if (line.Contains(_waitforcloseDirection))
                    {   // 방향성 창이 닫힐때 까지 대기
                        // Raised by EnableOpenDirection from a script and released through the
                        // isOpenDirection setter.
                        while (_isOpenDirection == true)
                        {
                            yield return wfs0_1;
                        }
                    }
                    else if (line.Contains(_waitforBossAppearTag))
                    {   // 대기하는 코드 : 빅보스가 등장하여 화면에 보일 때
                        // Reads the boss flag on GameHandler.direction, unlike the
                        // -waitforbigbossappear tag, which uses this class's own
                        // _isBigBossAppearComplete.
                        while (GameHandler.direction.isCompleteBossApeear == false)
                        {
                            yield return wfs0_1;
                        }
                    }
                    else if (line.Contains(_waitForResponseMsg))
                    {    // MSG 응답을 받을때 까지 대기
                        // Waits while the flag set by SetWaitForResponseMsg stays up, until the
                        // isResponseMsg setter clears it. If nothing raised the flag, the line
                        // passes at once.
                        while (_isResponseMsg == true)
                        {
                            yield return wfs0_1;
                        }
                    }
                    else if (line.Contains(_waitForTargetViewOpen) == true)
                    {
                        // When a target view is pending, waits until ContentsViewBase.currentView
                        // is that view; without one it goes straight to the callback step.
                        if (_targetConetentsView != null)
                        {
                            while (_targetConetentsView != ContentsViewBase.currentView)
                            {
                                yield return wfs0_1;
                            }
                        }

                        // The pending callback runs at most once, and all three pending fields are
                        // cleared afterwards. Each armed wait is therefore consumed by exactly one
                        // such line.
                        if (_callbackwaitTargetViewOpen != null)
                        {
                            _callbackwaitTargetViewOpen(_targetParameters);
                            _callbackwaitTargetViewOpen = null;
                        }
                        _targetConetentsView = null;
                        _targetParameters = null;
                    }
                    else if (line.Contains(_waitForBigBossApeear) == true)
                    {   // 빅 보스 등장 대기
                        // Cleared first, so a boss appearance signalled before this line is
                        // reached does not count. The line then checks every frame until the
                        // isBigBossAppearComplete setter raises it.
                        _isBigBossAppearComplete = false;

                        while (_isBigBossAppearComplete != true)
                        {
                            yield return null;
                        }
                    }
                    else if (line.Contains(_checkExitTutorial))
                    {   // 튜토리얼 라인에 체크하는 라인이 오면 중간에 튜토리얼을 중지하고 빠져나온다.
                        // Only at these checkpoints does a raised exit flag stop the script early.
                        // Elsewhere the flag is carried until the run ends, where it is still
                        // handled below.
                        if (_isExitTutorial == true)
                        {   // 중단 플래그가 켜져 있다면 
                            break;
                        }
                    }
                }
            }

            // 튜토리얼 완료 
            _isRunTutorial = false;
            // Reset before any follow-up starts, so RunTutorial's same-number guard cannot reject
            // the next script.
            _currentTutorialNo = TutorialNo.None;

            // Help text left open by the script is hidden however the run ended.
            if (_tutorialHelpText.activeSelf == true)
            {
                _tutorialHelpText.SetActive(false);
            }
            
            // 중단 루틴이 켜진 상태의 종료이면 
            if (_isExitTutorial == true)
            {
                _isExitTutorial = false;
                if (_runNextTutorial != null)
                {   // 후속 튜토리얼이 있다면 다시 튜토리얼 호출로 돌림 
                    // Starts the next script through RunTutorial, which begins a fresh coroutine;
                    // this one finishes right after.
                    _runNextTutorial();
                    _runNextTutorial = null;
                }
            }
        }

        /// <summary>
        /// 라인의 대화창 열기 실행
        /// </summary>
        /// <param name="line"></param>
        void ParseOpenDialog(string line)
        {
            // Format -opendialog:name. The text after the first colon keeps its casing, is trimmed
            // and loaded, and then the box opens. A line without a colon opens nothing.
            var splitStr = line.Trim().Split(':');
            if (splitStr.Length > 1)
            {
                DialogPopup.instance.LoadDialog(splitStr[1].Trim());
                DialogPopup.instance.OpenDialogBox(false);
            }
        }

        /// <summary>
        /// 주어진 라인 중에서 기다리는 시간 파라미터를 파싱하여 반환
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        float ParseWaitSecTag(string line)
        {
            // Splits on colons, so -waitsec:2 gives 2 and a bare -waitsec gives 0. float.TryParse
            // leaves 0 when the text is not a number.
            var splitStr = line.Trim().Split(':');
            float waitSec = 0.0f;

            if (splitStr.Length > 1)
            {
                float.TryParse(splitStr[1], out waitSec);
            }

            return waitSec;
        }

        void ParseCheckTutorialNo(string line)
        {
            // Expects -check_tutorialno:tutorialno_name and stores the result for later call
            // lines. The name must exactly equal a lowercased TutorialNo from CombatBigboss onward
            // for the cast to succeed. A line with no colon leaves the stored number unchanged.
            var splitStr = line.Trim().Split(':');
            if (splitStr.Length == 1)
            {
                return;
            }

            var splitStr2 = splitStr[1].Trim().Split('_');
            _checkTutorialNo = (TutorialNo)((int)GetParameterValue(splitStr2));
        }

        /// <summary>
        /// Splits the whole line on colons. Three parts call the parameter version; four parts add
        /// the completion check; any other count above one treats the second part as a
        /// parameterless name. Example: -callfunc:chargingenergy:int_0,int_2 becomes name
        /// chargingenergy with values 0 and 2. Since colons separate fields, no value may contain
        /// one.
        /// </summary>
        void ParseFunctionTag(string line)
        {
            var splitStr = line.Split(':');
            if (splitStr.Length == 1)
            {
                return;
            }

            if (splitStr.Length == 3)
            {
                SubParseParamFunc(splitStr[1].Trim(), splitStr[2].Trim(), null);
            }
            else if (splitStr.Length == 4)
            {
                SubParseParamFunc(splitStr[1].Trim(), splitStr[2].Trim(), splitStr[3].Trim());
            }
            else
            {
                SubParseNoParamFunc(splitStr[1]);
            }
        }

        void SubParseNoParamFunc(string funcName)
        {
            // Matches with Contains, so the given text triggers every NoParamsFuncType whose
            // lowercased name appears in it, in enum order, beginning at CloseTutorialHelpText.
            // One call line can therefore run several functions.
            for (NoParamsFuncType noParamsType = NoParamsFuncType.CloseTutorialHelpText; noParamsType < NoParamsFuncType.Count; noParamsType++)
            {
                if (funcName.Contains(noParamsType.ToString().ToLower()) == true)
                {
                    _funcNoParamsDelegates[(int)noParamsType]();
                }
            }
        }

        /// <summary>
        /// Matches the name exactly against each lowercased ParamsFuncType, builds one value per
        /// comma-separated piece and calls that slot. With a check segment, the call happens only
        /// when the segment contains check_tutorialno and the tutorial stored by the last
        /// -check_tutorialno line is completed. Any other check text skips the call.
        /// </summary>
        void SubParseParamFunc(string funcName, string paramterText, string checkText)
        {
            var parameterStr = paramterText.Trim().Split(',');

            for (ParamsFuncType paramsType = ParamsFuncType.ChargingEnergy; paramsType < ParamsFuncType.Count; paramsType++)
            {
                if (funcName.Equals(paramsType.ToString().ToLower()) == true)
                {
                    object[] parameterList = new object[parameterStr.Length];

                    for (int i = 0; i < parameterStr.Length; i++)
                    {
                        // Each piece is type_value split on underscores, and only the first two
                        // parts are used. So string_help_01 yields just help, and a value cannot
                        // contain an underscore.
                        var splitStr2 = parameterStr[i].Trim().Split('_');
                        parameterList[i] = GetParameterValue(splitStr2);
                    }

                    if (checkText == null)
                    {   // 따로 체크가 필요없는 튜토리얼 처리
                        _funcParamsDelegates[(int)paramsType](parameterList);
                    }
                    else
                    {   // 체크가 필요한 튜토리얼 처리
                        if (checkText.Contains("check_tutorialno") == true)
                        {
                            if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(_checkTutorialNo) == true)
                            {   // 특정 튜토리얼이 클리어 되었다면 
                                _funcParamsDelegates[(int)paramsType](parameterList);
                            }
                        }
                    }
                }
            }
        }

        System.Type GetParameterType(string[] strValues)
        {
            System.Type valueType = typeof(int);

            if (strValues[0].Equals("int") == true)
            {
                valueType = typeof(int);
            }
            else if (strValues[0].Equals("float") == true)
            {
                valueType = typeof(float);
            }

            return valueType;
        }

        /// <summary>
        /// Turns a type_value pair into a boxed value. int uses Convert.ToInt32, float uses
        /// float.TryParse (0 on bad text), string is taken as written, bool uses Convert.ToBoolean,
        /// and enum types are found by name. Receivers unbox with fixed casts, so the script's type
        /// must match: SetArrowToTabBtn casts its second value to float, so float_38 works and
        /// int_38 fails the cast. An unknown type returns null.
        /// </summary>
        object GetParameterValue(string[] strValues)
        {
            object getValue = null;

            if (strValues[0].Contains("int") == true)
            {
                getValue = System.Convert.ToInt32(strValues[1]);
            }
            else if (strValues[0].Contains("float") == true)
            {
                float floatTryValue = 0.0f;
                float.TryParse(strValues[1], out floatTryValue);

                getValue = floatTryValue;
            }
            else if (strValues[0].Contains("string") == true)
            {
                getValue = strValues[1];
            }
            else if (strValues[0].Contains("bool") == true)
            {
                getValue = System.Convert.ToBoolean(strValues[1]);
            }
            else if (strValues[0].Contains(_tutorialStateTypeTag))
            {   // 튜토리얼 스테이트 값 검출
                // Enum lookups take the first value in enum order whose lowercased name is
                // contained in the text. A value whose name contains an earlier value's name
                // therefore resolves to the earlier value.
                for (TutorialState state = TutorialState.Move; state < TutorialState.Count; state++)
                {
                    if (strValues[1].Contains(state.ToString().ToLower()))
                    {
                        getValue = state;
                        break;
                    }
                }
            }
            else if (strValues[0].Contains(_animTextTypeTag))
            {
                for (AnimTextType state = AnimTextType.StartGame; state < AnimTextType.Count; state++)
                {
                    if (strValues[1].Contains(state.ToString().ToLower()))
                    {
                        getValue = state;
                        break;
                    }
                }
            }
            else if (strValues[0].Contains(_combatStateTypeTag))
            {   
                for (CombatState state = CombatState.None; state < CombatState.Count; state++)
                {
                    if (strValues[1].Contains(state.ToString().ToLower()))
                    {
                        getValue = state;
                        break;
                    }
                }
            }
            else if (strValues[0].Contains(_scenarioEnumTag))
            {
                for (ScenarioNo state = ScenarioNo.Count; state < ScenarioNo.Count; state++)
                {
                    if (strValues[1].Contains(state.ToString().ToLower()))
                    {
                        getValue = state;
                        break;
                    }
                }
            }
            else if (strValues[0].Contains(_tutorialNoEnumTag))
            {
                // TutorialNo uses exact equality instead of Contains and searches only from
                // CombatBigboss upward.
                for (TutorialNo state = TutorialNo.CombatBigboss; state < TutorialNo.Count; state++)
                {
                    if (strValues[1].Equals(state.ToString().ToLower()))
                    {
                        getValue = state;
                        break;
                    }
                }
            }
            else if (strValues[0].Contains(_animTextTypeEnum))
            {   // 애니메이션 타입의 텍스트 타입 값 검출
                for (AnimTextType state = AnimTextType.StartGame; state < AnimTextType.Count; state++)
                {
                    if (strValues[1].Contains(state.ToString().ToLower()))
                    {
                        getValue = state;
                        break;
                    }
                }
            }

            return getValue;
        }

        #endregion

        #region Tutorial Util Functions

        /// <summary>
        /// Side-effect-free check of whether a tutorial is still pending on a screen, from
        /// completion records and rank; unlike CheckRunTutorial it starts nothing. FriendListViewer
        /// appears only here: it is true when TableDungeon gives the current dungeon an entry
        /// tutorial that is not yet completed.
        /// </summary>
        public bool IsHaveTutorial(TutorialUINo tutorialUINo)
        {
            bool isHaveTutorial = false;

            switch (tutorialUINo)
            {
                // The main view reports a pending tutorial only until FirstContents is complete;
                // the later main-view scripts chosen by CheckRunTutorial are not counted here.
                case TutorialUINo.MainUIView:
                    {   /// 모험 및 컨텐츠의 튜토리얼은 FirstContents 튜토리얼을 진행한 상황에서 진행 될 수 있다. 
                        // FirstContents가 미경과 하면
                        if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstContents) == false)
                        {
                            isHaveTutorial = true;
                        }
                    }
                    break;

                case TutorialUINo.CreatureContentsView:
                    {   /// 튜토리얼 2회차 플레이시 예외처리 
                        if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstCpGamble) == false)
                        {
                            isHaveTutorial = true;
                        }

                        if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstGemGamble) == false)
                        {
                            isHaveTutorial = true;
                        }

                        if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstCreatureDeck) == false)
                        {
                            isHaveTutorial = true;
                        }
                    }
                    break;

                case TutorialUINo.RegionListViewer:
                    {   /// 튜토리얼 2회차 플레이시 예외처리 
                        if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstCpGamble) == false)
                        {
                            isHaveTutorial = true;
                        }

                        if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstGemGamble) == false)
                        {
                            isHaveTutorial = true;
                        }
                    }
                    break;
                case TutorialUINo.ShopMainView:
                    {   /// 튜토리얼 2회차 플레이시 예외처리 
                        if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstCpGamble) == false)
                        {
                            isHaveTutorial = true;
                        }

                        if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstGemGamble) == false)
                        {
                            isHaveTutorial = true;
                        }

                        // Rank 6 or higher is the threshold for the item tutorial, the same value
                        // CheckRunTutorial uses before starting it.
                        if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.ItemTutorial) == false)
                        {
                            // 랭크 체크
                            if (GSingleton<StorageUser>.instance.rank >= 6)
                            {
                                isHaveTutorial = true;
                            }
                        }
                    }
                    break;

                case TutorialUINo.FriendListViewer:
                    {
                        // Each dungeon's entry tutorial is offered once: once completed it no
                        // longer counts, and a None result means the dungeon has none.
                        TutorialNo spendTutorialNo = TableDungeon.GetGameTutorialNo(GSingleton<StorageDungeon>.instance.currentDungeonNo);

                        if (spendTutorialNo != TutorialNo.None)
                        {   // 게임 진입 튜토리얼이 있다면 
                            
                            if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(spendTutorialNo) == true)
                            {   // 게임 진입 튜토리얼은 한번만 나와야 하므로 이렇게 한다. 

                            }
                            else
                            {   // 게임 튜토리얼 및 머시기 튜토리얼 진행 가능 
                                isHaveTutorial = true;
                            }
                        }
                    }
                    break;
            }

            return isHaveTutorial;

        }

        /// <summary>
        /// 화면 처리 단계에서 튜토리얼 진행 시키고 싶은 경우 처리
        /// </summary>
        /// <param name="tutorialUINo"></param>
        /// <returns></returns>
        public bool CheckRunTutorial(TutorialUINo tutorialUINo)
        {
            // Never changed, so false means no condition matched for this screen. Every branch
            // that starts a script returns true directly. The checks run top to bottom and the
            // first satisfied one wins, which fixes the order in which tutorials appear.
            bool runTutorial = false;


            switch (tutorialUINo)
            {
                case TutorialUINo.MainUIView:
                    {   // FirstContents 튜토리얼 시작
                        if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstContents) == false)
                        {
                            RunTutorial(TutorialNo.FirstContents, "TutorialContentsBegin", true);

                            return true;
                        }

                        {
                            int _dontRunTutorial = -1;
                            // Scans TutorialNo values by number from FirstCpGamble through
                            // FirstCreatureDeck and keeps the first incomplete one.
                            // TutorialContinue then runs with _continueTutorial set, which
                            // ContinueTutorial reads to choose the tab the arrow points at.
                            for (int i = (int)TutorialNo.FirstCpGamble; i <= (int)TutorialNo.FirstCreatureDeck; i++)
                            {
                                if (GSingleton<StorageScenario>.instance.IsCompletedTutorial((TutorialNo)i) == false)
                                {
                                    _dontRunTutorial = i;

                                    break;
                                }
                            }

                            if (_dontRunTutorial != -1)
                            {   // 진행 하지 않은 튜토리얼이 있다면 
                                _continueTutorial = (TutorialNo)_dontRunTutorial;
                                // Started with no number, so only the file-name guard applies: a
                                // TutorialContinue call straight after another TutorialContinue
                                // run is dropped.
                                RunTutorial(TutorialNo.None, "TutorialContinue", true);

                                return true;
                            }
                        }

                        // 예외처리 : FirstEnterDungeon 튜토리얼 진행 가능한지 검사 
                        if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstEnterDungeon) == false
                            && GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstCreatureDeck) == true)
                        {   // FirstEnterDungeon 튜토리얼 초반은 미완료이며 FirstCreatureDeck 튜토리얼 완료 상황이면 FirstEnterDungeon 튜토리얼 진행 가능 
                            // Returns true without starting anything while a script is already
                            // running, so no second run begins on top of it.
                            if (isRunTutorial == true)
                            {
                                return true;
                            }

                            // Two variants of the same tutorial: one script when the main view is
                            // current, another for any other current view.
                            if (ContentsViewBase.currentView.viewNo == ViewNo.MainUIView)
                            {
                                RunTutorial(TutorialNo.FirstEnterDungeon, "TutorialFirstEnterDungeon", true);
                            }
                            else
                            {
                                RunTutorial(TutorialNo.FirstEnterDungeon, "TutorialFirstEnterDungeon02", true);
                            }

                            return true;
                        }

                        // CombatShowElemental까지 안됐을 때
                        if ((GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CombatShowElemental) == false))
                        {
                            RunTutorial(TutorialNo.None, "TutorialDungeonContinue01", true);

                            return true;
                        }

                        // 예외처리
                        // CreatureLevelUp 튜토리얼 초반이 실행 안됐고 CombatShowElemental까지 된 상황일 때
                        if ((GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CreatureLevelUp) == false)
                            && (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CombatShowElemental) == true))
                        {
                            RunTutorial(TutorialNo.None, "TutorialContentsCreatureLevelUp01", true);

                            return true;
                        }

                        // CreatureEvolve튜토리얼이 되어있지 않고 (CreatureLevelup은 되어있는 상황)
                        if ((GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CreatureEvolve) == false)
                            && (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CreatureLevelUp) == true))
                        {
                            _continueTutorial = TutorialNo.CreatureEvolve;
                            RunTutorial(TutorialNo.None, "TutorialContinue", true);

                            return true;
                        }

                        // Picks a script from the inventory. If some creature has upgradePlus of
                        // at least 1 and some has skillLevel above 1, the combined exception
                        // script runs. With only the upgrade, CreatureSkillLevelUp is queued for
                        // the exception01 script; otherwise the normal reinforce script runs.
                        // Example: one creature at upgradePlus 2 with all skills at level 1 takes
                        // the middle path. The two flags may come from different creatures.
                        if ((GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CreatureReinforce) == false)
                            && (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CombatUseSkill) == true))
                        {
                            bool isLevel1Over = false;
                            bool isSkillLevel1Over = false;

                            foreach (CreatureData data in GSingleton<StorageUser>.instance.invenCreatures.Values)
                            {
                                if (1 <= data.upgradePlus)
                                {   // 강화 수치가 1이상인 크리쳐가 있으면
                                    isLevel1Over = true;
                                }

                                if (1 < data.skillLevel)
                                {   // 하나라도 1이상의 스킬류가 잇으면 
                                    isSkillLevel1Over = true;
                                }
                            }

                            if (isLevel1Over == true && isSkillLevel1Over == true)
                            {
                                RunTutorial(TutorialNo.None, "TutorialReinforceAndSkillUpException", true);
                            }
                            else if(isLevel1Over == true && isSkillLevel1Over != true)
                            {
                                _continueTutorial = TutorialNo.CreatureSkillLevelUp;
                                RunTutorial(TutorialNo.None, "TutorialReinforceAndSkillUpException01", true);
                            }
                                else
                            {   // 강화 된 크리쳐가 없을 때
                                RunTutorial(TutorialNo.CreatureReinforce, "TutorialContentsCreatureReinforce", true);
                            }
                            

                            return true;
                        }

                        if ((GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CreatureSkillLevelUp) == false)
                            && (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CreatureReinforce) == true))
                        {

                            bool isSkillLevel1Over = false;

                            foreach (CreatureData data in GSingleton<StorageUser>.instance.invenCreatures.Values)
                            {
                                if (1 < data.skillLevel)
                                {   // 하나라도 1이상의 스킬류가 잇으면 
                                    isSkillLevel1Over = true;
                                }
                            }

                            // If no creature's skill is above level 1, TutorialContinue runs, and
                            // ContinueTutorial then points at the inventory tab. Otherwise the
                            // second-part skill script runs directly.
                            if (isSkillLevel1Over != true)
                            {
                                _continueTutorial = TutorialNo.CreatureSkillLevelUp;
                                RunTutorial(TutorialNo.None, "TutorialContinue", true);
                            }
                            else
                            {
                                RunTutorial(TutorialNo.CreatureSkillLevelUp, "TutorialContentsSkillLevelUp02", true);
                            }

                            return true;
                        }

                        if ((GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CreatureMix) == false)
                            && (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CombatAuto) == true))
                        {
                            RunTutorial(TutorialNo.CreatureMix, "TutorialContentsCreatureMix", true);

                            return true;
                        }
                        // 아이템
                        if ((GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.ItemTutorial) == false))
                        {
                            // 랭크 체크
                            if (GSingleton<StorageUser>.instance.rank >= 6)
                            {
                                RunTutorial(TutorialNo.ItemGachaBegin, "TutorialItemGachaBegin", true);

                                return true;
                            }
                        }
                        // 아이템 장착
                        if ((GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.ItemEquipTutorial) == false))
                        {
                            // 랭크 체크
                            if (GSingleton<StorageUser>.instance.rank >= 6)
                            {
                                RunTutorial(TutorialNo.ItemEquipBegin, "TutorialItemEquipBegin", true);

                                return true;
                            }
                        }
                        // 콜로세움
                        if ((GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstPvP) == false))
                        {   // 5랭크 이상의 유저는 진행
                            // The PvP tutorial unlocks at the rank TableInitData reports for PvP
                            // entry 1.
                            if (TableInitData.GetOpenPvpRank(1) <= GSingleton<StorageUser>.instance.rank)
                            {
                                RunTutorial(TutorialNo.FirstPvP, "TutorialFirstPvP", true);

                                return true;
                            }
                        }
                        // 콜로세움엔드
                        if ((GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstPvPEnd) == false) 
                            && (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstPvP) == true) )
                        {
                            RunTutorial(TutorialNo.FirstPvPEnd, "TutorialFirstPvPEnd", true);

                            return true;
                        }
                    }
                    break;

                case TutorialUINo.CreatureContentsView:
                    {   // 크리처컨텐츠 뷰에서는 7,8,9,10 튜토을 진행 시킨다.

                        // Both gamble tutorials use one script file here and differ only in the
                        // number passed to RunTutorial.
                        if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstCpGamble) == false)
                        {
                            RunTutorial(TutorialNo.FirstCpGamble, "TutorialFirstGambleByCreature", true);

                            return true;
                        }

                        if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstGemGamble) == false)
                        {
                            RunTutorial(TutorialNo.FirstGemGamble, "TutorialFirstGambleByCreature", true);

                            return true;
                        }

                        if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstCreatureDeck) == false)
                        {
                            RunTutorial(TutorialNo.FirstCreatureDeck, "TutorialFirstCreatureDeck", true);

                            return true;
                        }

                        if ((GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CreatureLevelUp) == false)
                            && (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CombatShowElemental) == true))
                        {
                            RunTutorial(TutorialNo.CreatureLevelUp, "TutorialContentsCreatureLevelUp02", true);

                            return true;
                        }

                        if ((GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CreatureEvolve) == false)
                            && (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CreatureLevelUp) == true))
                        {
                            RunTutorial(TutorialNo.CreatureEvolve, "TutorialContentsCreatureEvolution", true);

                            return true;
                        }

                        // If no creature's skill is above level 1, the first skill script runs
                        // under CreatureSkillLevelUp. Otherwise the second-part script runs with
                        // no number, so the same-number guard does not apply to it.
                        if ((GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CreatureSkillLevelUp) == false)
                            && (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CreatureReinforce) == true))
                        {
                            bool isSkillLevel1Over = false;

                            foreach (CreatureData data in GSingleton<StorageUser>.instance.invenCreatures.Values)
                            {
                                if (1 < data.skillLevel)
                                {   // 하나라도 1이상의 스킬류가 잇으면 
                                    isSkillLevel1Over = true;
                                }
                            }

                            if (isSkillLevel1Over != true)
                            {
                                RunTutorial(TutorialNo.CreatureSkillLevelUp, "TutorialContentsSkillLevelUp", true);
                            }
                            else
                            {
                                RunTutorial(TutorialNo.None, "TutorialContentsSkillLevelUp02", true);
                            }

                            return true;
                        }

                        // 아이템 장착
                        if ((GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.ItemEquipTutorial) == false)
                            && (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.ItemTutorial) == true))
                        {
                            // 랭크 체크
                            if (GSingleton<StorageUser>.instance.rank >= 6)
                            {
                                RunTutorial(TutorialNo.ItemEquipTutorial, "TutorialItemEquip", true);

                                return true;
                            }
                        }
                    }
                    break;

                case TutorialUINo.RegionListViewer:
                    {   // 지역 리스트뷰어에서는 11, 12 튜토을 진행 시킨다.
                        if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstCpGamble) == false)
                        {
                            RunTutorial(TutorialNo.FirstCpGamble, "TutorialFirstGambleByDungeon", true);

                            return true;
                        }

                        if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstGemGamble) == false)
                        {
                            RunTutorial(TutorialNo.FirstGemGamble, "TutorialFirstGambleByDungeon", true);

                            return true;
                        }
                    }
                    break;

                case TutorialUINo.ShopMainView:
                    {
                        // The shop uses separate scripts for the CP and gem gambles, unlike the
                        // creature and region views.
                        if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstCpGamble) == false)
                        {
                            RunTutorial(TutorialNo.FirstCpGamble, "TutorialFirstGambleCp", true);

                            return true;
                        }

                        if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstGemGamble) == false)
                        {
                            RunTutorial(TutorialNo.FirstGemGamble, "TutorialFirstGambleGem", true);

                            return true;
                        }

                        if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.ItemTutorial) == false)
                        {
                            // 아이템뽑기
                            // 랭크 체크
                            if (GSingleton<StorageUser>.instance.rank >= 6)
                            {
                                RunTutorial(TutorialNo.ItemTutorial, "TutorialItemGacha", true);

                                return true;
                            }
                        }
                    }
                    break;
            }

            return runTutorial;

        }

        /// <summary>
        /// Called when a tutorial skill has been used. It hides the arrow, stores the delay and
        /// sets AfterUseSkill, which releases a -waitfortutorialstate:afteruseskill line; that line
        /// then pauses waitTime more seconds.
        /// </summary>
        public void AfterTutorialUseSkill(float waitTime)
        {
            HideTutorialArrow();
            _skillRunWaitTime = waitTime;
            _tutorialState = TutorialState.AfterUseSkill;
        }

        /// <summary>
        /// Returns both combat tutorial states to None, so a pending state wait for any other
        /// target keeps waiting.
        /// </summary>
        public void ReseTutorialState()
        {
            _tutorialState = TutorialState.None;
            _tutorialMoveState = TutorialMoveState.None;
        }

        public void CloseTutorialHelpText()
        {
            if (_tutorialHelpText != null)
            {
                _tutorialHelpText.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Calls the arrow component's HideDirect and deactivates the backdrop object.
        /// </summary>
        public void HideDirect()
        {
            _tutorialArrowAlpha.HideDirect();
            _tutorialArrowBG.SetActive(false);
        }

        /// <summary>
        /// Places the backdrop at arrowPos and the arrow gapY above it, then sets the tween to move
        /// from there to 5 units higher. Example: y 200 and gapY 38 put the backdrop at 200 and the
        /// arrow at 238, tweening between 238 and 243. isShowDirect goes to the arrow and also
        /// decides whether the backdrop is active.
        /// </summary>
        public void ShowTutorialArrow(Vector3 arrowPos, float gapY, bool isShowDirect)
        {
            _tutorialArrowBG.transform.localPosition = arrowPos;

            arrowPos.y = arrowPos.y + gapY;
            _tutorialArrowAlpha.transform.localPosition = arrowPos;

            Vector3 fromPos = arrowPos;
            _tutorialArrowTweenPos.from = fromPos;

            fromPos.y += 5f;
            _tutorialArrowTweenPos.to = fromPos;

            _tutorialArrowAlpha.ShowArrow(isShowDirect);
            _tutorialArrowBG.SetActive(isShowDirect);
        }

        /// <summary>
        /// Sets absolute Euler angles rather than adding to the current rotation;
        /// ResetArrowRotation passes zero to undo a script's ArrowChangeRotation.
        /// </summary>
        public void TutorialArrowRotation(Vector3 arrowRot)
        {
            _tutorialArrow.transform.localRotation = Quaternion.Euler(new Vector3(arrowRot.x, arrowRot.y, arrowRot.z));
        }

        /// <summary>
        /// Same placement and tween as ShowTutorialArrow, but visibility of arrow and backdrop is
        /// left untouched.
        /// </summary>
        public void MoveTutorialArrow(Vector3 arrowPos, float gapY)
        {
            _tutorialArrowBG.transform.localPosition = arrowPos;

            arrowPos.y = arrowPos.y + gapY;
            _tutorialArrowAlpha.transform.localPosition = arrowPos;

            Vector3 fromPos = arrowPos;
            _tutorialArrowTweenPos.from = fromPos;

            fromPos.y += 5f;
            _tutorialArrowTweenPos.to = fromPos;
        }

        /// <summary>
        /// Points at a blue-team creature's in-combat portrait, chosen by formation index. With a
        /// sprite it uses the portrait's top edge plus 10, otherwise 50 above its centre, and
        /// ShowTutorialArrow adds 5 more. Example: portrait y -300 with height 80 gives -300 + 40 +
        /// 10 = -250 and an arrow at -245. The finger is hidden first, so only one pointer shows.
        /// </summary>
        public void ShowTutorialArrowToPortrait(int formation, bool isShowDirect)
        {
            _tutorialFinger.SetActive(false);

            _tutorialTargetPortrait = GameHandler.data.blueTeamCreatures[formation].GetCreatureskill().portrait;
            _tutorialTargetSprite = _tutorialTargetPortrait.GetComponent<UISprite>();

            _targetPortraitPos = _tutorialTargetPortrait.transform.localPosition;

            UISprite sprite = _tutorialTargetPortrait.GetComponent<UISprite>();
            if (sprite != null)
            {   //+10
                Vector2 size = sprite.localSize;
                _targetPortraitPos.y = _targetPortraitPos.y + (size.y * 0.5f);

                _targetPortraitPos.y = _targetPortraitPos.y + 10.0f;
            }
            else
            {
                _targetPortraitPos.y = _targetPortraitPos.y + 50.0f;
            }

            ShowTutorialArrow(_targetPortraitPos, 5.0f, isShowDirect);
        }

        /// <summary>
        /// Hides through the arrow component only; the overlay button keeps its current state.
        /// </summary>
        public void HideTutorialArrow()
        {
            _tutorialArrowAlpha.HideArrow();
        }

        /// <summary>
        /// Returns false until Initialize has created the arrow.
        /// </summary>
        public bool IsOpenTutorialArrow()
        {
            if (_tutorialArrow == null)
            {
                return false;
            }

            return _tutorialArrow.activeSelf;
        }

        public void HideTutorialFinger()
        {
            _tutorialFingerAnimation.StopHandAnimation();
        }

        public void SetActiveBackCollider(bool isEnable)
        {
            // 백 컬라이더 find 체킹이 null 이라고 뜨는 버그가 있다. 
            if (_backCollider == null)
            {
                _backCollider = _tutorialUI.transform.FindChild("BackCollider").gameObject;
            }
            _backCollider.SetActive(isEnable);
        }

        /// <summary>
        /// Public wrapper so outside code can mark a tutorial complete through the same path that
        /// script calls use.
        /// </summary>
        public void SetCompleteTutorial(TutorialNo tutorialNo)
        {
            CompleteTutorial(tutorialNo);
        }

        #endregion

        #region  Tutorial Arrow & Finger Utils

        /// <summary>
        /// Animates the finger from tileId's position, through a locked point 15 units below it, to
        /// _tutorialTargetTile's position shifted 15 units down. Callers must therefore set
        /// _tutorialTargetTile first.
        /// </summary>
        void ShowTutorialFinger(int tileId)
        {
            Vector3 fromPos = GameHandler.data.GetTilePos(tileId);
            Vector3 lockedPos = fromPos;
            lockedPos.y -= 15.0f;

            Vector3 toPos = GameHandler.data.GetTileInfo(_tutorialTargetTile).transform.position;
            toPos.y -= 15.0f;

            _tutorialFingerAnimation.gameObject.SetActive(true);
            _tutorialFingerAnimation.StartFingerAnimation(fromPos, lockedPos, toPos);
        }

        #endregion

        #region Tutorial UI Button Utils

        /// <summary>
        /// Lays the overlay over originalBtn: it turns the back collider on, shows the arrow gapY
        /// above, moves the overlay to the button, copies its BoxCollider size, remembers the
        /// button and binds onClickFunc as the only handler. The target must carry a BoxCollider.
        /// With OnClickOriginalButton the real handlers run after closing; with OnClickEmptyButton
        /// the tap only closes the overlay.
        /// </summary>
        void SetTutorialButton(UIButton originalBtn, float gapY, EventDelegate.Callback onClickFunc)
        {
            if (originalBtn == null)
            {
                Util.LOG.DebugError("Err> TutorialHandler.cs : SetTutorialButton() : originalBtn is null");

                return;
            }

            SetActiveBackCollider(true);

            ShowTutorialArrow(originalBtn.transform.position, gapY, false);

            _tutorialButton.transform.position = originalBtn.transform.position;

            BoxCollider originCollider = originalBtn.GetComponent<BoxCollider>();
            Vector3 originSize = originCollider.size;

            BoxCollider TutorialCollider = _tutorialButton.GetComponent<BoxCollider>();
            TutorialCollider.size = originSize;

            // original button을 보관 해두고 click 시 원본 버튼을 터치하게 한다. 
            _originalButton = originalBtn;
            // Clearing first keeps handlers bound in earlier steps from firing on the next tap.
            _tutorialButton.onClick.Clear();
            EventDelegate.Add(_tutorialButton.onClick, onClickFunc);
            
            _tutorialButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Position-only variant for a point with no button under it. The overlay keeps whatever
        /// collider size it last had, and a tap just closes it.
        /// </summary>
        void SetTutorialButton(Vector3 arrowPos, float gapY)
        {
            SetActiveBackCollider(true);

            ShowTutorialArrow(arrowPos, gapY, false);

            _tutorialButton.transform.position = arrowPos;
            _originalButton = null;

            _tutorialButton.onClick.Clear();
            EventDelegate.Add(_tutorialButton.onClick, OnClickEmptyButton);

            _tutorialButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Closes the overlay, releasing any -waitforclosetutorialbtn line, then replays the real
        /// button's onClick handlers. While the gamble direction flag is up the close step does
        /// nothing, but the tap is still forwarded.
        /// </summary>
        void OnClickOriginalButton()
        {
            CloseTutorialButton();

            if (_originalButton != null)
            {
                // Cleared before the click runs: the view it opens may point the arrow at its own button.
                UIButton originalButton = _originalButton;
                _originalButton = null;
                EventDelegate.Execute(originalButton.onClick);
            }
        }

        /// <summary>
        /// Closes the overlay without touching the real button and, unlike CloseTutorialButton,
        /// without hiding the help text or checking the gamble flag.
        /// </summary>
        void OnClickEmptyButton()
        {
            _isOpenTutorialButton = false;
            HideTutorialArrow();

            _tutorialButton.gameObject.SetActive(false);
        }

        #endregion

        #region Functions about Commons

        /// <summary>
        /// Registrations used in every scene; Initialize calls this group first, so later groups
        /// can replace its slots.
        /// </summary>
        void RegisterCommonFunc()
        {
            RegisterNoParamFunc(CloseTutorialHelpText, NoParamsFuncType.CloseTutorialHelpText);
            RegisterNoParamFunc(HideArrow, NoParamsFuncType.HideArrow);

            RegisterParamFunc(this.ShowImagePrefab, ParamsFuncType.ShowImagePrefab);
            RegisterParamFunc(CompleteScenario, ParamsFuncType.CompleteScenario);
            RegisterParamFunc(CompleteTutorial, ParamsFuncType.CompleteTutorial);
            RegisterParamFunc(OpenTutorialHelpText, ParamsFuncType.OpenTutorialHelpText);
            RegisterParamFunc(ArrowChangeRotation, ParamsFuncType.ArrowChangeRotation);            
        }

        void HideArrow()
        {
            HideTutorialArrow();
        }

        /// <summary>
        /// Spawns an image prefab from EffectUI by name and raises _isShowImage for
        /// -waitforcloseimage. Because the script line was lowercased, the name arrives here in
        /// lower case.
        /// </summary>
        void ShowImagePrefab(params object[] parameters)
        {
            string imageName = (string)parameters[0];
            GameObject imageObject = ResourceLoader.CreatePrefab("EffectUI/", imageName + ".prefab");
            imageObject.AddComponent<ShowImagePrefab>();

            _isShowImage = true;

        }

        /// <summary>
        /// 튜토리얼 시나리오를 완료해서 컨텐츠를 연다. 
        /// </summary>
        /// <param name="parameters"></param>
        void CompleteScenario(params object[] parameters)
        {
            // Expects an int parameter with the scenario number, as in int_3, cast to ScenarioNo.
            ScenarioNo scenarioNo = (ScenarioNo)((int)parameters[0]);

            GSingleton<StorageScenario>.instance.CompleteScenario(scenarioNo);
        }

        /// <summary>
        /// 튜토리얼 No를 완료해서 컨텐츠를 연다. 
        /// </summary>
        /// <param name="parameters"></param>
        public void CompleteTutorial(params object[] parameters)
        {
            // Expects one int parameter with the tutorial's number, for example int_5 in a script.
            TutorialNo tutorialNo = (TutorialNo)((int)parameters[0]);

            GSingleton<StorageScenario>.instance.CompleteTutorial(tutorialNo);
        }

        /// <summary>
        /// Shows localized help text. Parameters are key (string), background visible (bool), x and
        /// y (float). A coordinate of 0 keeps the current value on that axis, so the text cannot be
        /// moved to exactly 0. Example: string_key,bool_true,float_0,float_-200 keeps x and sets y
        /// to -200.
        /// </summary>
        public void OpenTutorialHelpText(params object[] parameters)
        {
            // Cancels any pending Invoke calls on this component before showing new text.
            CancelInvoke();

            var StringKey = (string)parameters[0];
            var visiblepBg = (bool)parameters[1];
            var posX = (float)parameters[2];
            var posY = (float)parameters[3];

            // The key arrives lowercased and is cut at its first underscore by the parameter
            // parser. Keys used from scripts must therefore be lowercase and contain no
            // underscore.
            _tutorialHelpTextLabel.text = Localization.Get(StringKey);

            if (visiblepBg)
            {
                _tutorialHelpTextBg.enabled = true;
            }
            else
            {
                _tutorialHelpTextBg.enabled = false;
            }

            Vector3 _pos = _tutorialHelpText.transform.localPosition;

            if (posX != 0f)
            {
                _pos.x = posX;
            }

            if (posY != 0f)
            {
                _pos.y = posY;
            }

            _tutorialHelpText.transform.localPosition = _pos;

            _tutorialHelpText.SetActive(true);
        }

        /// <summary>
        /// Three parameters for the x, y and z Euler angles; each must be written as float_ in the
        /// script to pass the casts.
        /// </summary>
        void ArrowChangeRotation(params object[] parameters)
        {
            var rotX = (float)parameters[0];
            var rotY = (float)parameters[1];
            var rotZ = (float)parameters[2];

            Vector3 _rot = new Vector3(rotX, rotY, rotZ);

            TutorialArrowRotation(_rot);
        }
        #endregion

        #region CONTENTS

        public RegionSimpleInfo tutorialRegion
        {
            get { return _tutorialRegion; } 
        }

        /// <summary>
        /// Registrations for lobby and content screens. This group runs last in Initialize, so its
        /// entries win over any earlier registration of the same type.
        /// </summary>
        void RegisterContentsCallFuncs()
        {   
            RegisterNoParamFunc( GoToMainMenu, NoParamsFuncType.GoToMainMenu);
            RegisterNoParamFunc( ForceCloseTutorialButton, NoParamsFuncType.ForceCloseTutorialButton);
            RegisterNoParamFunc( CheckWithDirection, NoParamsFuncType.CheckWithDirection);
            RegisterNoParamFunc( HideContentArrow, NoParamsFuncType.HideContentArrow);
            RegisterNoParamFunc( ContinueTutorial, NoParamsFuncType.ContinueTutorial);
            RegisterNoParamFunc( EnableOpenDirection, NoParamsFuncType.EnableOpenDirection);
            RegisterNoParamFunc( SetGambleDirection, NoParamsFuncType.SetGambleDirection);
            RegisterNoParamFunc( ClearTutorialGuildJoin, NoParamsFuncType.ClearTutorialGuildJoin);
            RegisterNoParamFunc( OpenRecommendEventPopup, NoParamsFuncType.OpenRecommendEventPopup);
            RegisterNoParamFunc( SetWaitForResponseMsg, NoParamsFuncType.SetWaitForResponseMsg);
            RegisterNoParamFunc( CloseAllPopup, NoParamsFuncType.CloseAllPopup);
            RegisterNoParamFunc( ShowStoryArrow, NoParamsFuncType.ShowStoryArrow );
            RegisterNoParamFunc( SetArrowToGambleDirectionCloseButton, NoParamsFuncType.SetArrowToGambleDirectionCloseButton);
            RegisterNoParamFunc( CheeckEquipItemForHeroine, NoParamsFuncType.CheeckEquipItemForHeroine );
            

            RegisterParamFunc( SetArrowToTabBtn, ParamsFuncType.SetArrowToTabBtn);
            RegisterParamFunc( SetArrowToTopTabBtn, ParamsFuncType.SetArrowToTopTabBtn);
            RegisterParamFunc( SetArrowToViewButton, ParamsFuncType.SetArrowToViewButton);
            RegisterParamFunc( SetArrowToListViewer, ParamsFuncType.SetArrowToListViewer);
            RegisterParamFunc( SetArrowToFriendSeleteButton, ParamsFuncType.SetArrowToFriendSeleteButton);
            RegisterParamFunc( SetArrowToCreatureDeck, ParamsFuncType.SetArrowToCreatureDeck);
            RegisterParamFunc( SetArrowToCreaturePopupButton, ParamsFuncType.SetArrowToCreaturePopupButton);
            RegisterParamFunc( SetArrowToPortraitPopup, ParamsFuncType.SetArrowToPortraitPopup);
            RegisterParamFunc( SetArrowToInventory, ParamsFuncType.SetArrowToInventory);
            RegisterParamFunc( SetArrowToMaterialCreatureInInventory, ParamsFuncType.SetArrowToMaterialCreatureInInventory);
            RegisterParamFunc( SetArrowToCreatureInventoryByType, ParamsFuncType.SetArrowToCreatureInventoryByType);
            RegisterParamFunc( SetArrowToDungeonButton, ParamsFuncType.SetArrowToDungeonButton);
            RegisterParamFunc( SetArrowToEnterDungeon, ParamsFuncType.SetArrowToEnterDungeon);
            RegisterParamFunc( SetArrowToLevelUpAndEvolutionButton, ParamsFuncType.SetArrowToLevelUpAndEvolutionButton);
            RegisterParamFunc( SetArrowToSystemPopupButton, ParamsFuncType.SetArrowToSystemPopupButton);
            RegisterParamFunc( SetArrowToSkillLevelUpPopupDoneButton, ParamsFuncType.SetArrowToSkillLevelUpPopupDoneButton);
            RegisterParamFunc( SetArrowToRegion, ParamsFuncType.SetArrowToRegion);
            RegisterParamFunc( SetArrowToDungeon, ParamsFuncType.SetArrowToDungeon);
            RegisterParamFunc( SetArrowToEnterChTowerButton, ParamsFuncType.SetArrowToEnterChTowerButton);
            RegisterParamFunc( SetArrowToEnterBloodArenaButton, ParamsFuncType.SetArrowToEnterBloodArenaButton);
            RegisterParamFunc( SetArrowToChTowerListViewTouch, ParamsFuncType.SetArrowToChTowerListViewTouch);
            RegisterParamFunc( SetArrowToChTowerSweepButtonTouch, ParamsFuncType.SetArrowToChTowerSweepButtonTouch);
            RegisterParamFunc( SetArrowToChArenaRewardButtonTouch, ParamsFuncType.SetArrowToChArenaRewardButtonTouch) ;
            RegisterParamFunc( SetArrowToShopPopupTabButton, ParamsFuncType.SetArrowToShopPopupTabButton);
            RegisterParamFunc( SetArrowToListPopup, ParamsFuncType.SetArrowToListPopup);
            RegisterParamFunc( SetArrowToPopupCloseButton, ParamsFuncType.SetArrowToPopupCloseButton);
            RegisterParamFunc( SetArrowToViewTouch, ParamsFuncType.SetArrowToViewTouch);
            RegisterParamFunc( SetArrowToItemProtectionSlot, ParamsFuncType.SetArrowToItemProtectionSlot);
            RegisterParamFunc( SetArrowToItemEquipTarget, ParamsFuncType.SetArrowToItemEquipTarget);
            RegisterParamFunc( SetArrowToItemEquipButton, ParamsFuncType.SetArrowToItemEquipButton);
            RegisterParamFunc( SetArrowToItemPopupButton, ParamsFuncType.SetArrowToItemPopupButton);
            RegisterParamFunc( SetArrowToShopGambleButton, ParamsFuncType.SetArrowToShopGambleButton);

            RegisterParamFunc( CompleteTutorial, ParamsFuncType.CompleteTutorial);
            RegisterParamFunc( ClosePopup, ParamsFuncType.ClosePopup);
            RegisterParamFunc( RunUIDirection, ParamsFuncType.RunUIDirection);
            RegisterParamFunc( SetArrowToPos, ParamsFuncType.SetArrowToPos);
            RegisterParamFunc( EnableBackCollider, ParamsFuncType.EnableBackCollider);

            RegisterParamFunc( CheckMaterialCreature, ParamsFuncType.CheckMaterialCreature);
        }

        void GoToMainMenu()
        {
            ContentsViewBase.GetView(ViewNo.MainUIView).OpenView();
        }

        /// <summary>
        /// Public release of the overlay: it lowers the wait flag and hides the arrow and overlay
        /// even while the gamble direction flag is up, which CloseTutorialButton would refuse.
        /// </summary>
        public void ForceCloseTutorialButton()
        {
            _isOpenTutorialButton = false;
            HideTutorialArrow();

            _tutorialButton.gameObject.SetActive(false);
        }

        void CheckWithDirection()
        {
            UIPopupDirectionHandler.instance.CheckWithDirection();
        }

        void HideContentArrow()
        {
            HideTutorialArrow();
        }

        /// <summary>
        /// Set by CheckRunTutorial before it runs TutorialContinue, and read by ContinueTutorial
        /// when the script calls it.
        /// </summary>
        TutorialNo _continueTutorial;

        /// <summary>
        /// Points the overlay at the shop tab for the gamble and item tutorials, and at the
        /// inventory tab for the deck, evolve, equip and skill tutorials. Both use a 38-unit gap;
        /// any other value does nothing.
        /// </summary>
        void ContinueTutorial()
        {
            switch (_continueTutorial)
            {
                case TutorialNo.FirstCpGamble:
                case TutorialNo.FirstGemGamble:
                case TutorialNo.ItemTutorial:
                    SetArrowToTabBtn(ContentsTabView.Parts.ShopButton, 38.0f);
                    break;

                case TutorialNo.FirstCreatureDeck:
                case TutorialNo.CreatureEvolve:
                case TutorialNo.ItemEquipTutorial:
                case TutorialNo.CreatureSkillLevelUp:
                    SetArrowToTabBtn(ContentsTabView.Parts.InvenButton, 38.0f);
                    break;
            }
        }

        void EnableOpenDirection()
        {
            _isOpenDirection = true;
        }

        void SetGambleDirection()
        {
            _isOpenGambleDirection = true;
        }

        /// <summary>
        /// Marks GuildJoin complete by passing the enum straight through the params array.
        /// </summary>
        void ClearTutorialGuildJoin()
        {
            CompleteTutorial(TutorialNo.GuildJoin);
        }

        public void OpenRecommendEventPopup()
        {
            GSingleton<DirectionFlags>.instance.isRecommendEventPopup = true;
        }

        /// <summary>
        /// 서버에 메시지 응답을 받을 때까지 기다려야 하는 튜토리얼일 때 호출 됨
        /// ( 함수는 크리처 인벤 튜토리얼이 메시지 응답 후에 튜토리얼 진행해야 하는 상황에서 에러를 잡기 위해 만들어졌다.)
        /// </summary>
        public void SetWaitForResponseMsg()
        {
            // Arms -waitforresponsemsg; that line holds until something sets isResponseMsg back to
            // false.
            _isResponseMsg = true;
        }

        /// <summary>
        /// Closes every popup, and the chat view when it is open, leaving the screen clear for the
        /// next step.
        /// </summary>
        public void CloseAllPopup()
        {
            PopupBase.CloseAllPopup();

            if(ContentsViewBase._chatView.isOpen == true )
            {
                ContentsViewBase._chatView.CloseChat();
            }
        }

        public void ShowStoryArrow()
        {
            MainUIView mainuiview = (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);
            mainuiview.ShowStoryArrow();
        }

        /// <summary>
        /// Forwards the tap, so the real done button of the gamble popup still runs its own
        /// handlers.
        /// </summary>
        void SetArrowToGambleDirectionCloseButton()
        {
            GambleDirectionPopup popup = (GambleDirectionPopup)PopupBase.GetPopup(PopupUINo.GambleDirectionPopup);

            Vector3 pos = popup._done.transform.position;
            SetTutorialButton(popup._done, 10.0f, OnClickOriginalButton);
        }

        /// <summary>
        /// Finds the first inventory portrait among the start-setting select and enforce creatures,
        /// falling back to slot 0. If that creature already has itemEquipProtection above zero, the
        /// script is flagged to exit at its next -check_tutorialexit and the exception script is
        /// queued to follow.
        /// </summary>
        void CheeckEquipItemForHeroine()
        {
            List<int> selectTableIds = TableStartSetting.GetSelectCreatureNoList(1);
            selectTableIds.AddRange(TableStartSetting.GetEnforceCreatureNoList(1));

            CreatureInventory creatureInventory = (CreatureInventory)ContentsViewBase.GetAttachUI(AttachUINo.CreatureInventory);

            IconPortrait portrait = null;
            bool isGetSelectempTy = false;

            for (int i = 0; i < selectTableIds.Count; i++)
            {
                portrait = creatureInventory.GetPortraitByTableId(selectTableIds[i]);

                if (null != portrait)
                { // 튜토리얼 선택 크리처가 처음으로 있는 슬롯을 목표로 삼는다.
                    isGetSelectempTy = true;

                    break;
                }
            }

            if (isGetSelectempTy == false)
            {
                portrait = creatureInventory.GetPortrait(0);
            }

            if(portrait.creatureData.itemEquipProtection > 0)
            {
                _isExitTutorial = true;
                _runNextTutorial = new RunNextTutorial(RunItemEquipTutorialException);
            }
        }

        void RunItemEquipTutorialException()
        {
            RunTutorial(TutorialNo.ItemEquipTutorial, "TutorialItemEquipException", true);
        }

        /// <summary>
        /// Parameters are tab index (int) and gap (float); points at that button in the contents
        /// tab view and forwards the tap.
        /// </summary>
        void SetArrowToTabBtn(params object[] parameters)
        {
            SetActiveBackCollider(true);

            int tabIdx = (int)parameters[0];
            float gapY = (float)parameters[1];

            Transform trTab = ContentsViewBase._tabView.GetUIGameObject(tabIdx).transform;
            SetTutorialButton(trTab.GetComponent<UIButton>(), gapY, OnClickOriginalButton);
        }

        void SetArrowToTopTabBtn(params object[] parameters)
        {
            SetActiveBackCollider(true);

            int tabIdx = (int)parameters[0];
            float gapY = (float)parameters[1];

            UIButton tabButton = ContentsViewBase._contentsFrame.GetTabButtonByIndex(tabIdx);
                        
            SetTutorialButton(tabButton, gapY, OnClickOriginalButton);
        }

        /// <summary>
        /// Parameters are view number and button id (ints) and gap (float). The tap is not
        /// forwarded, so the real button's handlers never run.
        /// </summary>
        void SetArrowToViewTouch(params object[] parameters)
        {
            int viewNo = (int)parameters[0];
            int buttonId = (int)parameters[1];
            float gapY = (float)parameters[2];

            ContentsViewBase contentsView = ContentsViewBase.GetView((ViewNo)viewNo);
            Transform trTab = contentsView.GetUIGameObject(buttonId).transform;
            SetTutorialButton(trTab.GetComponent<UIButton>(), gapY, OnClickEmptyButton);
        }

        void SetArrowToViewButton(params object[] parameters)
        {
            SetActiveBackCollider(true);

            int viewNo = (int)parameters[0];
            int buttonId = (int)parameters[1];
            float gapY = (float)parameters[2];

            ContentsViewBase contentsView = ContentsViewBase.GetView((ViewNo)viewNo);
            Transform trTab = contentsView.GetUIGameObject(buttonId).transform;
            SetTutorialButton(trTab.GetComponent<UIButton>(), gapY, OnClickOriginalButton);
        }

        /// <summary>
        /// Defers the arrow until the list view has built its rows. It stores the callback in the
        /// shared _Callback_MakedSimpleinfo, and the wait coroutine calls it with the same
        /// parameters. Another deferred helper started before this one finishes replaces the
        /// callback.
        /// </summary>
        void SetArrowToListViewer(params object[] parameters)
        {   // 0: viewNo, 1 : index, 2 : gapY, 3: isdefualtview (optional)
            _Callback_MakedSimpleinfo = SetArrowToListViewerCallback;
            int viewNo = (int)parameters[0];
            ListViewerBase listViewerBase = (ListViewerBase)ContentsViewBase.GetView((ViewNo)viewNo);

            StartCoroutine(WaitListViewMakingSimpleInfo(listViewerBase, parameters));
        }

        /// <summary>
        /// Finds the child whose name contains 999_SimpleInfoParent and targets its child at index,
        /// counted in hierarchy order; index 0 is the first row object.
        /// </summary>
        void SetArrowToListViewerCallback(params object[] parameters)
        {
            int viewNo = (int)parameters[0];
            int index = (int)parameters[1];
            float gapY = (float)parameters[2];
            bool isdefualtview = false;
            if (4 <= parameters.Length)
            {
                isdefualtview = (bool)parameters[3];
            }

            ListViewerBase contentsView = (ListViewerBase)ContentsViewBase.GetView((ViewNo)viewNo);

            Transform trSimparentView = null;
            Transform tr = null;

            for (int i = 0; i < contentsView.transform.childCount; i++)
            {
                tr = contentsView.transform.GetChild(i);

                if (tr.name.Contains("999_SimpleInfoParent"))
                {
                    trSimparentView = tr;
                    break;
                }
            }

            Transform trTab = trSimparentView.GetChild(index);
            SetTutorialButton(trTab.GetComponent<UIButton>(), gapY, OnClickOriginalButton);
        }

        /// <summary>
        /// Same deferred pattern, but it targets the select button from the row's
        /// SupporterSimpleInfo under 999_FriendsListParent.
        /// </summary>
        void SetArrowToFriendSeleteButton(params object[] parameters)
        {   // 0: viewNo, 1 : index, 2 : gapY, 3: isdefualtview (optional)
            _Callback_MakedSimpleinfo = SetArrowToFriendSeletButtonCallback;
            int viewNo = (int)parameters[0];
            ListViewerBase listViewerBase = (ListViewerBase)ContentsViewBase.GetView((ViewNo)viewNo);

            StartCoroutine(WaitListViewMakingSimpleInfo(listViewerBase, parameters));
        }

        void SetArrowToFriendSeletButtonCallback(params object[] parameters)
        {
            int viewNo = (int)parameters[0];
            int index = (int)parameters[1];
            float gapY = (float)parameters[2];
            bool isdefualtview = false;
            if (4 <= parameters.Length)
            {
                isdefualtview = (bool)parameters[3];
            }

            ListViewerBase contentsView = (ListViewerBase)ContentsViewBase.GetView((ViewNo)viewNo);

            Transform trSimparentView = null;
            Transform tr = null;

            for (int i = 0; i < contentsView.transform.childCount; i++)
            {
                tr = contentsView.transform.GetChild(i);

                if (tr.name.Contains("999_FriendsListParent"))
                {
                    trSimparentView = tr;
                    break;
                }
            }

            UIButton _button = trSimparentView.GetChild(index).GetComponent<SupporterSimpleInfo>().GetSelectButton();
            SetTutorialButton(_button, gapY, OnClickOriginalButton);
        }

        /// <summary>
        /// Parameters are gap (float) and an optional creature table id (int). Without the id it
        /// targets GetNotMaterialFreePortrait; with it, the portrait for that table id replaces the
        /// default.
        /// </summary>
        void SetArrowToInventory(params object[] parameters)
        {
            SetActiveBackCollider(true);

            float gapY = (float)parameters[0];

            int inputTableId = -1;
            if(1 < parameters.Length)
            {
                inputTableId = (int)parameters[1];
            }

            CreatureInventory creatureInventory = (CreatureInventory)ContentsViewBase.GetAttachUI(AttachUINo.CreatureInventory);
            IconPortrait portrait = creatureInventory.GetNotMaterialFreePortrait();

            if(inputTableId != -1)
            {
                portrait = creatureInventory.GetPortraitByTableId(inputTableId);
            }

            SetTutorialButton(portrait.GetComponent<UIButton>(), gapY, OnClickOriginalButton);
        }

        /// <summary>
        /// Parameters are gap (float) and material index (int). Before CreatureLevelUp is complete,
        /// the material portrait at that index is used. After it, the first creature of tutorial
        /// reward list 11 is targeted; with more than 15 creatures, it is first put into the
        /// reinforce material slot and the inventory is refreshed and repositioned.
        /// </summary>
        void SetArrowToMaterialCreatureInInventory(params object[] parameters)
        {
            SetActiveBackCollider(true);

            float gapY = (float)parameters[0];
            int matIndex = (int)parameters[1];

            CreatureInventory creatureInventory = (CreatureInventory)ContentsViewBase.GetAttachUI(AttachUINo.CreatureInventory);
            IconPortrait portrait = creatureInventory.GetMaterialPortraitByIndex(matIndex);

            bool isLevelUp = GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CreatureLevelUp);
            if (isLevelUp == true)
            {
                int totalCreature = creatureInventory.GetThisTotalInventoryCreature();

                List<int> tableIds = TableTutorialReward.GetRewardNoList(11);

                if(INVENTORY_SIZE_OVER_15 < totalCreature && 0 < tableIds.Count)
                {   // 크리쳐 강화 재료 슬롯을 교체 한다.
                    // touch 튜토리얼을 재료로.. 
                    creatureInventory.SetReinforceMatSolt(tableIds[0]);
                    creatureInventory.RefreshAllDeckWithCheckState();
                        creatureInventory.ResetPosition();
                }
                
                portrait = creatureInventory.GetPortraitByTableId(tableIds[0]);
            }

            SetTutorialButton(portrait.GetComponent<UIButton>(), gapY, OnClickOriginalButton);
        }

        /// <summary>
        /// Parameters are gap (float), inventory type code (int) and index (int). The index is a
        /// material slot for type 4 and a table id for type 5; the other types ignore it.
        /// </summary>
        void SetArrowToCreatureInventoryByType(params object[] parameters)
        {
            SetActiveBackCollider(true);

            float gapY = (float)parameters[0];
            int inventoryType = (int)parameters[1];
            int index = (int)parameters[2];

            List<int> inputTableIds = null;

            CreatureInventory creatureInventory = (CreatureInventory)ContentsViewBase.GetAttachUI(AttachUINo.CreatureInventory);
            IconPortrait portrait = null;

            int totalCreature = creatureInventory.GetThisTotalInventoryCreature();
            switch (inventoryType)
            {  
                case INVENTORY_TYPE_NOT_TUTORIAL_FREECREATURE:  // 비 튜토리얼 프리 크리쳐 슬롯

                    portrait = creatureInventory.GetFreePortrait();
                    break;

                case INVENTORY_TYPE_STARTER:    // 스타터 크리쳐 슬롯

                    inputTableIds = TableStartSetting.GetSelectCreatureNoList(1);
                    portrait = creatureInventory.GetFreePortrait(inputTableIds);
                    break;

                // Same search as CheeckEquipItemForHeroine: the first select or enforce start
                // creature found in the inventory, else slot 0.
                case INVENTORY_TYPE_STARTER_AND_ENFORCECREATURE:    // 스타터 및 강화 재료 크리쳐 슬롯

                    inputTableIds = TableStartSetting.GetSelectCreatureNoList(1);
                    inputTableIds.AddRange(TableStartSetting.GetEnforceCreatureNoList(1));

                    bool isGetSelectempTy = false;

                    for (int i = 0; i < inputTableIds.Count; i++)
                    {
                        portrait = creatureInventory.GetPortraitByTableId(inputTableIds[i]);

                        if (null != portrait)
                        {
                            isGetSelectempTy = true;

                            break;
                        }
                    }

                    if (isGetSelectempTy == false)
                    {
                        portrait = creatureInventory.GetPortrait(0);
                    }
                    break;


                case INVENTORY_TYPE_MATERIAL:   // 재료 크리쳐 슬롯

                    portrait = creatureInventory.GetMaterialPortraitByIndex(index);

                    break;

                case INVENTORY_TYPE_TABLE_ID:

                    portrait = creatureInventory.GetPortraitByTableId(index);

                    break;

                case INVENTORY_TYPE_CREATURE_MIX_YOU:

                    portrait = creatureInventory.GetCreatureMixTutorialTargetPortrait(0);
                    
                    break;

                case INVENTORY_TYPE_CREATURE_MIX_YOURS:

                    portrait = creatureInventory.GetCreatureMixTutorialTargetPortrait(1);

                    break;
            }

            SetTutorialButton(portrait.GetComponent<UIButton>(), gapY, OnClickOriginalButton);
        }

        /// <summary>
        /// Parameters are gap (float) and a string naming the dungeon button: center, right or
        /// left, tested in that order.
        /// </summary>
        void SetArrowToDungeonButton(params object[] parameters)
        {
            SetActiveBackCollider(true);

            float gapY = (float)parameters[0];
            string dungeonType = (string)parameters[1];

            MainUIView mainView = (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);

            UIButton selectDungeonButton = null;

            if (dungeonType.Contains(TUTORIAL_CONTENTS_DUNGEON_CENTER))
            {
                selectDungeonButton = mainView.GetEnterStoryDungeonButton();
            }
            else if (dungeonType.Contains(TUTORIAL_CONTENTS_DUNGEON_RIGHT))
            {
                selectDungeonButton = mainView.GetEnterRightButton();
            }
            else if (dungeonType.Contains(TUTORIAL_CONTENTS_DUNGEON_LEFT))
            {
                selectDungeonButton = mainView.GetEnterLeftButton();
            }

            SetTutorialButton(selectDungeonButton, gapY, OnClickOriginalButton);
        }

        void SetArrowToEnterDungeon(params object[] parameters)
        {
            SetActiveBackCollider(true);

            float gapY = (float)parameters[0];

            SupporterSelectListViewer supporterView = (SupporterSelectListViewer)ContentsViewBase.GetView(ViewNo.SupporterSelectListViewer);
            SetTutorialButton(supporterView.GetEnterEnterDungeonButton(), gapY, OnClickOriginalButton);
        }

        /// <summary>
        /// Parameters are gap (float) and a type string. Both reinforce and mix use
        /// GetReinforceButton, on the Reinforce view and the Mix view respectively.
        /// </summary>
        void SetArrowToLevelUpAndEvolutionButton(params object[] parameters)
        {
            float gapY = (float)parameters[0];
            string typeName = (string)parameters[1];

            UIButton levelUpOrEvolBtn = null;

            if (typeName.Contains(TUTORIAL_CONTENTS_LEVELUP))
            {
                UpgradeView upgradeView = (UpgradeView)ContentsViewBase.GetView(ViewNo.Upgrade);
                levelUpOrEvolBtn = upgradeView.GetLevelUpButton();
            }
            else if (typeName.Contains(TUTORIAL_CONTENTS_EVOLUTION))
            {
                EvolutionView evolutionView = (EvolutionView)ContentsViewBase.GetView(ViewNo.Evolution);
                levelUpOrEvolBtn = evolutionView.GetEvolutionButton();
            }
            else if (typeName.Contains(TUTORIAL_CONTENTS_REINFORCE))
            {
                MixAndReinforceView mixAndReinforceView = (MixAndReinforceView)ContentsViewBase.GetView(ViewNo.Reinforce);
                levelUpOrEvolBtn = mixAndReinforceView.GetReinforceButton();
            }
            else if(typeName.Contains(TUTORIAL_CONTENTS_MIX))
            {
                MixAndReinforceView mixAndReinforceView = (MixAndReinforceView)ContentsViewBase.GetView(ViewNo.Mix);
                levelUpOrEvolBtn = mixAndReinforceView.GetReinforceButton();
            }

            SetTutorialButton(levelUpOrEvolBtn, gapY, OnClickOriginalButton);
        }

        /// <summary>
        /// Treats the current popup as a SystemPopup. When GetDoneButton returns null, no overlay
        /// is placed for this step.
        /// </summary>
        void SetArrowToSystemPopupButton(params object[] parameters)
        {
            SetActiveBackCollider(true);

            float gapY = (float)parameters[0];

            SystemPopup popup = (SystemPopup)PopupBase.current;

            UIButton btn = popup.GetDoneButton();
            if (null == btn)
            {
                return;
            }

            SetTutorialButton(btn, gapY, OnClickOriginalButton);
        }

        void SetArrowToSkillLevelUpPopupDoneButton(params object[] parameters)
        {
            float gapY = (float)parameters[0];

            // Treats the current popup as a SkillLevelUpPopup and returns without an overlay when
            // it has no done button.
            SkillLevelUpPopup popup = (SkillLevelUpPopup)PopupBase.current;

            UIButton btn = popup.GetDoneButton();
            if (null == btn)
            {
                return;
            }

            SetTutorialButton(btn, gapY, OnClickOriginalButton);
        }

        /// <summary>
        /// Parameters are formation (int) and gap (float); targets that formation's portrait in the
        /// creature deck.
        /// </summary>
        void SetArrowToCreatureDeck(params object[] parameters)
        {
            SetActiveBackCollider(true);

            int formation = (int)parameters[0];
            float gapY = (float)parameters[1];

            CreatureDeck deck = (CreatureDeck)ContentsViewBase.GetAttachUI(AttachUINo.CreatureDeck);

            AnimationPortrait portrait = deck.GetPortraitAnimation((Formation)formation);
            SetTutorialButton(portrait.GetComponent<UIButton>(), gapY, OnClickOriginalButton);
        }

        /// <summary>
        /// Parameters are popup number (int), gap (float) and button key (string, already
        /// lowercased by the script parser).
        /// </summary>
        void SetArrowToCreaturePopupButton(params object[] parameters)
        {
            int popupUINo = (int)parameters[0];
            float gapY = (float)parameters[1];
            string buttonKey = (string)parameters[2];

            CreaturePopup popup = (CreaturePopup)PopupBase.GetPopup((PopupUINo)popupUINo);

            UIButton btn = popup.GetPopupButton(buttonKey);
            if (null == btn)
            {
                return;
            }

            SetTutorialButton(btn, gapY, OnClickOriginalButton);
        }

        void SetArrowToPortraitPopup(params object[] parameters)
        {
            int popupUINo = (int)parameters[0];
            float gapY = (float)parameters[1];

            PortraitPopup popup = (PortraitPopup)PopupBase.GetPopup((PopupUINo)popupUINo);

            UIButton btn = popup.GetDoneButton();
            if (null == btn)
            {
                return;
            }

            SetTutorialButton(btn, gapY, OnClickOriginalButton);
        }

        /// <summary>
        /// Parameters are region number (int) and gap (float). It returns quietly when the world
        /// map has no button for the region.
        /// </summary>
        void SetArrowToRegion(params object[] parameters)
        {
            int regionNo = (int)parameters[0];
            float gapY = (float)parameters[1];

            WorldMapView worldMapView = (WorldMapView)ContentsViewBase.GetView(ViewNo.WorldMapView);

            UIButton btn = worldMapView.worldMap.GetRegionButton(regionNo);
            if (null == btn)
            {
                return;
            }

            SetTutorialButton(btn, gapY, OnClickOriginalButton);
        }

        void SetArrowToDungeon(params object[] parameters)
        {
            int regionNo = (int)parameters[0];
            int dungeonNo = (int)parameters[1];
            float gapY = (float)parameters[2];

            WorldMapView worldMapView = (WorldMapView)ContentsViewBase.GetView(ViewNo.WorldMapView);

            SetTutorialButton(worldMapView.worldMap.GetDungeonButton(regionNo, dungeonNo), gapY, OnClickOriginalButton);
        }

        void SetArrowToEnterChTowerButton(params object[] parameters)
        {
            float gapY = (float)parameters[0];

            ChallengeModeView view = (ChallengeModeView)ContentsViewBase.GetView(ViewNo.ChallengeModeView);
            if (null == view)
            {
                Util.LOG.DebugError("Err> ChallengeModeView is null");

                return;
            }

            SetTutorialButton(view.enterTowerButton, gapY, OnClickOriginalButton);
        }

        void SetArrowToEnterBloodArenaButton(params object[] parameters)
        {
            float gapY = (float)parameters[0];

            ChallengeModeView view = (ChallengeModeView)ContentsViewBase.GetView(ViewNo.ChallengeModeView);
            if (null == view)
            {
                Util.LOG.DebugError("Err> ChallengeModeView is null");

                return;
            }

            SetTutorialButton(view.enterArenaButton, gapY, OnClickOriginalButton);
        }

        /// <summary>
        /// Deferred like SetArrowToListViewer. The callback logs and returns when no row shows the
        /// given floor, and the tap never reaches the real reward button.
        /// </summary>
        void SetArrowToChTowerListViewTouch(params object[] parameters)
        {           
            _Callback_MakedSimpleinfo = SetArrowToChTowerListViewTouchCallback;

            int viewNo = (int)parameters[0];
            ListViewerBase listViewerBase = (ListViewerBase)ContentsViewBase.GetView((ViewNo)viewNo);

            StartCoroutine(WaitListViewMakingSimpleInfo(listViewerBase, parameters));
        }

        void SetArrowToChTowerListViewTouchCallback(params object[] parameters)
        {
            int viewNo = (int)parameters[0];
            int index = (int)parameters[1];
            float gapY = (float)parameters[2];

            ChallengeTowerListView view = (ChallengeTowerListView)ContentsViewBase.GetView((ViewNo)viewNo);

            ChallengeTowerSimpleInfo simpleInfo = view.GetChTowerFloorTransform(index);
            if (null == simpleInfo)
            {
                Util.LOG.DebugError("Err> TutorialHandler.cs : SetArrowToChTowerListViewTouchCallback() : no row shows floor " + index);

                return;
            }

            SetTutorialButton(simpleInfo.firstRewardButton, gapY, OnClickEmptyButton);
        }

        void SetArrowToChTowerSweepButtonTouch(params object[] parameters)
        {           
            float gapY = (float)parameters[0];

            ChallengeTowerListView view = (ChallengeTowerListView)ContentsViewBase.GetView(ViewNo.ChallengeTowerListView);

            SetTutorialButton(view.GetChTowerSweepButton(), gapY, OnClickEmptyButton);
        }

        void SetArrowToChArenaRewardButtonTouch(params object[] parameters)
        {
            int idx = (int)parameters[0];
            float gapY = (float)parameters[1];

            ChallengeArenaView view = (ChallengeArenaView)ContentsViewBase.GetView(ViewNo.ChallengeArenaView);

            UIButton button = view.GetButton(idx);
            if (null == button)
            {
                Util.LOG.DebugError("Err> TutorialHandlerFuncContents.cs : SetArrowToChArenaRewardButton() : button is null");

                return;
            }

            SetTutorialButton(button, gapY, OnClickEmptyButton);
        }

        /// <summary>
        /// Shared close for forwarded taps: releases the overlay wait and hides the arrow, overlay
        /// and help text. It does nothing at all while the gamble direction flag is up.
        /// </summary>
        void CloseTutorialButton()
        {
            if (_isOpenGambleDirection == true)
            {
                return;
            }

            _isOpenTutorialButton = false;

            HideTutorialArrow();
            _tutorialButton.gameObject.SetActive(false);
            CloseTutorialHelpText();
        }

        /// <summary>
        /// Parameter is the popup number (int) of the popup to close.
        /// </summary>
        void ClosePopup(params object[] parameters)
        {
            int popupType = (int)parameters[0];
            PopupBase popup = PopupBase.GetPopup((PopupUINo)popupType);

            popup.ClosePopup();
        }

        /// <summary>
        /// Parameter is a prefab path string, instantiated under the direction handler's transform.
        /// </summary>
        void RunUIDirection(params object[] parameters)
        {
            string prefabName = (string)parameters[0];
            ResourceLoader.CreatePrefab(prefabName, UIPopupDirectionHandler.instance.transform);
        }

        /// <summary>
        /// Parameters x, y and gap (all float) describe a fixed point with no button under it.
        /// </summary>
        void SetArrowToPos(params object[] parameters)
        {
            float xPos = (float)parameters[0];
            float yPos = (float)parameters[1];
            float gapY = (float)parameters[2];

            SetTutorialButton(new Vector3(xPos, yPos, 0.0f), gapY);
        }

        void EnableBackCollider(params object[] parameters)
        {
            bool isEnable = (bool)parameters[0];
            SetActiveBackCollider(isEnable);
        }

        /// <summary>
        /// Parameters are a type string and material index (int). It acts only for a mix type with
        /// more than 15 creatures, making entry matIndex of tutorial reward list 14 the reinforce
        /// material slot. Example: 20 creatures and matIndex 1 use the second entry.
        /// </summary>
        void CheckMaterialCreature(params object[] parameters)
        {
            string type = (string)parameters[0];
            int matIndex = (int)parameters[1];

            CreatureInventory creatureInventory = (CreatureInventory)ContentsViewBase.GetAttachUI(AttachUINo.CreatureInventory);
            int totalCreature = creatureInventory.GetThisTotalInventoryCreature();
            if (type.Contains(TUTORIAL_CONTENTS_MIX))
            {
                if (INVENTORY_SIZE_OVER_15 < totalCreature)
                {
                    // touch 튜토리얼을 재료로.. 
                    List<int> tableIds = TableTutorialReward.GetRewardNoList(14);
                    creatureInventory.SetReinforceMatSolt(tableIds[matIndex]);
                    creatureInventory.RefreshAllDeckWithCheckState();
                    creatureInventory.ResetPosition();
                }
            }
        }

        /// <summary>
        /// Parameters are tab index (int) and gap (float). It waits for the shop popup's list
        /// before pointing at the tab button with that index.
        /// </summary>
        void SetArrowToShopPopupTabButton(params object[] parameters)
        {   
            _Callback_MakedSimpleinfo = SetArrowToShopPopupTabButtonCallback;

            ListPopupBase listpopupbase = (ListPopupBase)PopupBase.GetPopup(PopupUINo.ShopPopup);

            StartCoroutine(WaitPopupListViewMakingSimpleInfo(listpopupbase, parameters));
        }

        void SetArrowToShopPopupTabButtonCallback(params object[] parameters)
        {
            int index = (int)parameters[0];
            float gapY = (float)parameters[1];

            ShopPopup shopPopup = (ShopPopup)PopupBase.GetPopup(PopupUINo.ShopPopup);

            SetTutorialButton(shopPopup._tabButtonList[index], gapY, OnClickOriginalButton);
        }

        /// <summary>
        /// The wait always polls the shop popup's list. The callback then looks up the popup named
        /// by parameter 0 and targets the row at parameter 1 under 999_SimpleInfoParent.
        /// </summary>
        void SetArrowToListPopup(params object[] parameters)
        {   // 0: viewNo, 1 : index, 2 : gapY, 3: isdefualtview (optional)
            _Callback_MakedSimpleinfo = SetArrowToListPopupCallback;

            ListPopupBase listpopupbase =(ListPopupBase)PopupBase.GetPopup(PopupUINo.ShopPopup);
            StartCoroutine(WaitPopupListViewMakingSimpleInfo(listpopupbase, parameters));
        }

        void SetArrowToListPopupCallback(params object[] parameters)
        {
            int viewNo = (int)parameters[0];
            int index = (int)parameters[1];
            float gapY = (float)parameters[2];

            ListPopupBase contentsView = (ListPopupBase)PopupBase.GetPopup((PopupUINo)viewNo);

            Transform trSimparentView = null;
            Transform tr = null;

            for (int i = 0; i < contentsView.transform.childCount; i++)
            {
                tr = contentsView.transform.GetChild(i);

                if (tr.name.Contains("999_SimpleInfoParent"))
                {
                    trSimparentView = tr;
                    break;
                }
            }

            Transform trTab = trSimparentView.GetChild(index);
            SetTutorialButton(trTab.GetComponent<UIButton>(), gapY, OnClickOriginalButton);
        }

        void SetArrowToPopupCloseButton(params object[] parameters)
        {
            int popupUINo = (int)parameters[0];
            float gapY = (float)parameters[1];

            PopupBase popup = PopupBase.GetPopup((PopupUINo)popupUINo);

            SetTutorialButton(popup.GetBasePartsButton(PopupBase.ButtonType.Cancel), gapY, OnClickOriginalButton);
        }

        void SetArrowToItemProtectionSlot(params object[] parameters)
        {
            float gapY = (float)parameters[0];

            CreaturePopup creaturePopup = (CreaturePopup)PopupBase.GetPopup(PopupUINo.CreaturePopup);

            SetTutorialButton(creaturePopup.itemProtectionButton, gapY, OnClickOriginalButton);
        }

        /// <summary>
        /// Derives the target item from tables: the last product in shop main list 23, that
        /// product's gacha index, then the first item the gacha can give. The overlay goes on that
        /// item's portrait in the equip view inventory.
        /// </summary>
        void SetArrowToItemEquipTarget(params object[] parameters)
        {
            float gapY = (float)parameters[0];
            
            List<int>productList = TableShopMain.GetProductNoList(23);
            int productNo = productList[productList.Count-1];
            int gachaNo = TableShop.GetItemIndex(productNo);
            List<int> getItemList= TableItemGachaRate.GetGetItemNoList(gachaNo);
            int targetItemNo = getItemList[0];
            
            ItemEquipView itemEquipView = (ItemEquipView)ContentsViewBase.GetView(ViewNo.ItemEquipView);
            ItemInventory itemInventory = (ItemInventory)itemEquipView.inventory;
            ItemPortrait itemPortrait = itemInventory.GetPortraitByTableId(targetItemNo);

            SetTutorialButton(itemPortrait.GetComponent<UIButton>(), gapY, OnClickOriginalButton);
        }

        void SetArrowToItemEquipButton(params object[] parameters)
        {
            float gapY = (float)parameters[0];
            
            ItemEquipView itemEquipView = (ItemEquipView)ContentsViewBase.GetView(ViewNo.ItemEquipView);

            SetTutorialButton(itemEquipView.doneButton, gapY, OnClickOriginalButton);
        }

        /// <summary>
        /// Parameters are layout part (int), forward flag (bool) and gap (float). The flag decides
        /// whether the tap reaches the real popup button.
        /// </summary>
        void SetArrowToItemPopupButton(params object[] parameters)
        {
            int partsList = (int)parameters[0];
            bool isCheckedEvent = (bool)parameters[1];
            float gapY = (float)parameters[2];

            ItemPopup popup = (ItemPopup)PopupBase.GetPopup(PopupUINo.ItemPopup);

            if(isCheckedEvent == true)
            {
                SetTutorialButton(popup.GetDefaultLayoutButton(partsList), gapY, OnClickOriginalButton);
            }
            else
            {
                SetTutorialButton(popup.GetDefaultLayoutButton(partsList), gapY, OnClickEmptyButton);
            }
        }

        void SetArrowToShopGambleButton(params object[] parameters)
        {
         	ShopItemView shopItemView = (ShopItemView)ContentsViewBase.GetView(ViewNo.ShopItemView);

            SetTutorialButton(shopItemView._gambleShopButton, (float)parameters[0], OnClickOriginalButton);
        }

        /// <summary>
        /// Polls every frame until the view reports its rows built or 10 seconds of real time pass,
        /// then runs and clears the pending callback either way. Stopwatch measures wall time, so a
        /// paused time scale does not stretch the limit.
        /// </summary>
        IEnumerator WaitListViewMakingSimpleInfo(ListViewerBase listViewerBase, params object[] parameters)
        {
            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();
            while (listViewerBase.IsMakeCompleteSimpleInfo() == false)
            {
                if (10 < stopwatch.Elapsed.TotalSeconds)
                {
                    break;
                }

                yield return null;
            }

            stopwatch.Stop();

            if (_Callback_MakedSimpleinfo != null)
            {
                _Callback_MakedSimpleinfo(parameters);
                _Callback_MakedSimpleinfo = null;
            }
        }

        /// <summary>
        /// Popup counterpart of the list wait, with the same 10-second wall-clock limit and the
        /// same shared callback.
        /// </summary>
        IEnumerator WaitPopupListViewMakingSimpleInfo(ListPopupBase listpopupBase, params object[] parameters)
        {   
            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();
            while (listpopupBase.IsMakeCompleteSimpleInfo() == false)
            {   
                if(10 < stopwatch.Elapsed.TotalSeconds )
                {
                    break;
                }

                yield return null;
            }

            stopwatch.Stop();

            if (_Callback_MakedSimpleinfo != null)
            {
                _Callback_MakedSimpleinfo(parameters);
                _Callback_MakedSimpleinfo = null;
            }
        }

        #endregion
        #region DUNGEON

     
        // Dungeon 튜토리얼은 화면에서 이벤트 종료 후에 튜토리얼이 발생한다.
        ContentsViewBase _targetConetentsView = null;
        /// <summary>
        /// Pending state for -waitfortargetviewopen: the view to wait for, the arguments, and the
        /// callback. All three are cleared when that line finishes.
        /// </summary>
        object[]_targetParameters = null;
        CallbackWaitTargetViewOpen _callbackwaitTargetViewOpen = null;

        /// <summary>
        /// Real button behind the overlay. OnClickOriginalButton reads it and clears it before
        /// replaying its handlers.
        /// </summary>
        UIButton _originalButton = null;
        RegionSimpleInfo _tutorialRegion = null;

        /// <summary>
        /// One pending callback shared by every deferred list helper; the wait coroutines call it
        /// once and then clear it.
        /// </summary>
        CallbackMakedSimpleinfo _Callback_MakedSimpleinfo = null;


        /// <summary>
        /// Registrations for combat scenes; Initialize runs this group between the common and the
        /// contents groups.
        /// </summary>
        void RegisterInGameCallFuncs()
        {
            RegisterNoParamFunc(CreateDungeonObject, NoParamsFuncType.CreateDungeonObject);
            RegisterNoParamFunc(CreateNpcEnemy, NoParamsFuncType.CreateNpcEnemy);
            RegisterNoParamFunc(CreatePlayer, NoParamsFuncType.CreatePlayer);
            RegisterNoParamFunc(CreateFriend, NoParamsFuncType.CreateFriend);
            RegisterNoParamFunc(ApplyLeaderSkill, NoParamsFuncType.ApplyLeaderSkill);
            RegisterNoParamFunc(ChangeTurn, NoParamsFuncType.ChangeTurn);
            RegisterNoParamFunc(SetPlayerTurnEffect, NoParamsFuncType.SetPlayerTurnEffect);
            RegisterNoParamFunc(SetEnemyTurnEffect, NoParamsFuncType.SetEnemyTurnEffect);
            RegisterNoParamFunc(CombatStateNone, NoParamsFuncType.CombatStateNone);
            RegisterNoParamFunc(ReviveAllPlayerCreature, NoParamsFuncType.ReviveAllPlayerCreature);
            RegisterNoParamFunc(DestroyAllDeadPlayer, NoParamsFuncType.DestroyAllDeadPlayer);
            RegisterNoParamFunc(RunResult, NoParamsFuncType.RunResult);
            RegisterNoParamFunc(ChargingEnergyAllPlayer, NoParamsFuncType.ChargingEnergyAllPlayer);
            RegisterNoParamFunc(ShowMoveableMark, NoParamsFuncType.ShowMoveableMark);
            RegisterNoParamFunc(ShowSelectTileMark, NoParamsFuncType.ShowSelectTileMark);
            RegisterNoParamFunc(CheckDeadEnemyFreeCombat, NoParamsFuncType.CheckDeadEnemyFreeCombat);
            RegisterNoParamFunc(ResetArrowRotation, NoParamsFuncType.ResetArrowRotation);
            RegisterNoParamFunc(CheckAutoButton, NoParamsFuncType.CheckAutoButton);

            RegisterParamFunc(ChargingEnergy, ParamsFuncType.ChargingEnergy);
            RegisterParamFunc(CreateInputPlayer, ParamsFuncType.CreateInputPlayer);
            RegisterParamFunc(CreateIntputListPlayers, ParamsFuncType.CreateIntputListPlayers);
            RegisterParamFunc(CreateInputDungeonObject, ParamsFuncType.CreateInputDungeonObject);
            RegisterParamFunc(OpenTalkBox, ParamsFuncType.OpenTalkBox);
            RegisterParamFunc(UseSkill, ParamsFuncType.UseSkill);
            RegisterParamFunc(UseSkillBySkillId, ParamsFuncType.UseSkillBySkillId);
            RegisterParamFunc(SetMoveTarget, ParamsFuncType.SetMoveTarget);
            RegisterParamFunc(SetMoveTargetHealPotion, ParamsFuncType.SetMoveTargetHealPotion);
            RegisterParamFunc(ShowArrowToHealPotion, ParamsFuncType.ShowArrowToHealPotion);
            RegisterParamFunc(ShowFingerToHealPotion, ParamsFuncType.ShowFingerToHealPotion);
            RegisterParamFunc(SetIndicateSkillBtn, ParamsFuncType.SetIndicateSkillBtn);
            RegisterParamFunc(SetTutorialState, ParamsFuncType.SetTutorialState);
            RegisterParamFunc(ShowAnimationText, ParamsFuncType.ShowAnimationText);
            RegisterParamFunc(ShowAllUI, ParamsFuncType.ShowAllUI);
            RegisterParamFunc(ChangeCombatState, ParamsFuncType.ChangeCombatState);
            RegisterParamFunc(PrintWarningMessage, ParamsFuncType.PrintWarningMessage);
            RegisterParamFunc(ShowAnimText, ParamsFuncType.ShowAnimText);
            RegisterParamFunc(DeadAllPlayerCreatureBySkill, ParamsFuncType.DeadAllPlayerCreatureBySkill);
            RegisterParamFunc(PreLoadCreature, ParamsFuncType.PreLoadCreature);   
            RegisterParamFunc(SetArrowToInGame, ParamsFuncType.SetArrowToInGame);
            RegisterParamFunc(ShowAutoButton, ParamsFuncType.ShowAutoButton);
            RegisterParamFunc(RunResult, ParamsFuncType.RunResult);
            RegisterParamFunc(SetHP, ParamsFuncType.SetHP);
        }

        /// <summary>
        /// Stores func in the slot for funcType, replacing any earlier entry. It can only be used
        /// after Initialize has created the arrays.
        /// </summary>
        public void RegisterNoParamFunc(funcNoParamsDelegate func, NoParamsFuncType funcType)
        {
            _funcNoParamsDelegates[(int)funcType] = func;
        }

        public void RegisterParamFunc(funcParamsDelegate func, ParamsFuncType funcType)
        {
            _funcParamsDelegates[(int)funcType] = func;
        }

        #region No Params func

        /// <summary>
        /// 던전내 오브젝트들 배치
        /// </summary>
        void CreateDungeonObject()
        {
            GameHandler.dungeon.CreateDungeonObject();
        }

        /// <summary>
        /// npc일 경우 크리처 배치 
        /// </summary>
        void CreateNpcEnemy()
        {
            GameHandler.creature.CreateEnemyCreaturesInStoryDungeon();
        }

        /// <summary>
        /// 플레이어 생성
        /// </summary>
        void CreatePlayer()
        {
            GameHandler.creature.CreatePlayerCreatureInGame();
        }

        /// <summary>
        /// 친구 생성 
        /// </summary>
        void CreateFriend()
        {
            GameHandler.creature.CreateFreindCreature();
        }

        /// <summary>
        /// 던전 리더의 스킬 적용
        /// </summary>
        void ApplyLeaderSkill()
        {
            CreatureSkill.UseLeaderSkillForTeam(TeamEnum.None);
        }

        /// <summary>
        /// 턴 바꾸기 (아이템 튜토리얼 때문에 추가)
        /// </summary>
        void ChangeTurn()
        {
            _changeCombatStateFunc(CombatState.ChangeTurn);
        }

        /// <summary>
        /// Switches to the player's turn: resets picking through the combat hook, clears every
        /// creature's combat data, sets the current team to BlueTeam, stops the attack arrows and
        /// shows the PlayerTurn text.
        /// </summary>
        void SetPlayerTurnEffect()
        {
            _resetPickingDataFunc();

            CreatureActivatior.ClearAllCreatureCombatData();   

            GameHandler.data.currentTeam = TeamEnum.BlueTeam;
            CreatureAttackArrow.StopArrowAnimationCurrentTeam();
            GameHandler.direction.ShowAnimationText(AnimTextType.PlayerTurn);
        }

        /// <summary>
        /// Mirror of SetPlayerTurnEffect for RedTeam, showing the EnemyTurn text.
        /// </summary>
        void SetEnemyTurnEffect()
        {
            _resetPickingDataFunc();

            CreatureActivatior.ClearAllCreatureCombatData();     

            GameHandler.data.currentTeam = TeamEnum.RedTeam;
            CreatureAttackArrow.StopArrowAnimationCurrentTeam();
            GameHandler.direction.ShowAnimationText(AnimTextType.EnemyTurn);
        }

        void CombatStateNone()
        {
            _changeCombatStateFunc(CombatState.None);
        }

        void ReviveAllPlayerCreature()
        {
            _ReviveAllPlayerCreatureFunc();
        }

        /// <summary>
        /// Empties the whole blue team list, living creatures included, nulling each entry before
        /// the Clear call.
        /// </summary>
        void DestroyAllDeadPlayer()
        {
            for (int i = 0; i < GameHandler.data.blueTeamCreatures.Count; i++ )
            {
                GameHandler.data.blueTeamCreatures[i] = null;
            }

            GameHandler.data.blueTeamCreatures.Clear();
        }

        /// <summary>
        /// 전투 결과 실행 
        /// </summary>
        void RunResult()
        {
            // Plays the ending for the result already stored in GameHandler.data; other states do
            // nothing. Defeat, draw and give-up productions run as coroutines on this object.
            switch (GameHandler.data.resultState)
            {
                case ResultState.Victory:
                    GameHandler.direction.ProduceWin();
                    break;

                case ResultState.Defeat:
                    StartCoroutine(GameHandler.direction.ProduceDefeatCoroutine());
                    break;

                case ResultState.Draw:
                    StartCoroutine(GameHandler.direction.ProduceDrawCoroutine());
                    break;

                case ResultState.Giveup:
                    StartCoroutine(GameHandler.direction.ProduceGiveupCoroutine());
                    break;

                case ResultState.Continue:
                    GameHandler.direction.ContinueGameByGEM();
                    break;
            }
        }

        /// <summary>
        /// 모든 크리처 스킬 충전
        /// </summary>
        void ChargingEnergyAllPlayer()
        {
            // Fully charges the skill energy of every creature in the blue team list.
            for (int i = 0; i < GameHandler.data.blueTeamCreatures.Count; i++)
            {
                GameHandler.data.blueTeamCreatures[i].GetCreatureskill().DirectChargeSkillEnergy(true);
            }
        }

        /// <summary>
        /// Needs _tutorialTargetCreature from SetMoveTarget or SetMoveTargetHealPotion; with no
        /// target it does nothing.
        /// </summary>
        void ShowMoveableMark()
        {
            if (_tutorialTargetCreature == null)
            {
                return;
            }

            TileHandler.ShowMovableMark(_tutorialTargetCreature, true);
            _isShowMoveableMark = true;
        }

        /// <summary>
        /// 타일 마크 보여주기 (플레이어 조종 타일)
        /// </summary>
        void ShowSelectTileMark()
        {
            Tile tileObj = GameHandler.data.GetTileInfo(_tutorialTargetTile);
            GameHandler.direction.ShowSelectedTileMark(tileObj, true);
        }

        void CheckDeadEnemyFreeCombat()
        {
            if (_checkDeadEnemyFreeCombatFunc != null)
            {
                _checkDeadEnemyFreeCombatFunc();
            }
        }

        /// <summary>
        /// 튜토리얼 화살표 위치 원복
        /// </summary>
        void ResetArrowRotation()
        {
            TutorialArrowRotation(Vector3.zero);
        }

        /// <summary>
        /// Closes the help text through GameHandler.tutorial when the dungeon UI's auto button step
        /// is anything other than none.
        /// </summary>
        void CheckAutoButton()
        {
            if(GameHandler.dungeonUI.autoButtonStepForTutorial != TutorialAutoButtonStep.none)
            {
                GameHandler.tutorial.CloseTutorialHelpText();
            }
        }
        #endregion

        #region Params func

        /// <summary>
        /// 해당 인덱스의 크리처 스킬 충전
        /// </summary>
        /// <param name="parameters"></param>
        void ChargingEnergy(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            // Parameters are team and index (ints). A team equal to (int)TeamEnum.BlueTeam picks
            // the blue list; any other value picks the red list.
            int team = (int)parameters[0];
            int index = (int)parameters[1];
            if (team == (int)TeamEnum.BlueTeam)
            {
                GameHandler.data.blueTeamCreatures[index].GetCreatureskill().DirectChargeSkillEnergy(true);
            }
            else
            {
                GameHandler.data.redTeamCreatures[index].GetCreatureskill().DirectChargeSkillEnergy(true);
            }
        }

        /// <summary>
        /// 해당 id의 크리처를 해당 formation으로 배치
        /// </summary>
        /// <param name="parameters"></param>
        void CreateInputPlayer(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            // Parameters are creature index, formation and level, all ints.
            int index = (int)parameters[0];
            Formation formation = (Formation)((int)parameters[1]);
            int level = (int)parameters[2];

            GameHandler.creature.CreatePlayerByTutorial(index, formation, level);
        }

        /// <summary>
        /// 크리처의 List구성을 입력 받아서 한번에 배치함
        /// </summary>
        /// <param name="parameters"></param>
        void CreateIntputListPlayers(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            // Every parameter must be an int; the list keeps the order written in the script.
            List<int> indexList = new List<int>();

            for (int i = 0; i < parameters.Length; i++)
            {
                indexList.Add((int)parameters[i]);
            }

            GameHandler.creature.CreatePlayerByTutorial(indexList);
        }

        void CreateInputDungeonObject(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }
            int tileInex = (int)parameters[0];
            int objectID = (int)parameters[1];
            
            // A tile of -1 asks for a random empty tile. If none is free, nothing is created.
            if(tileInex == -1)
            {
                tileInex = GameHandler.dungeon.GetRandomEmptyTile();
            }

            if (tileInex == -1)
            {
                return;
            }
            
            Tile targetTile = GameHandler.data.GetTileInfo(tileInex);
            Vector3 targetTilePos = targetTile.transform.position;
            TileObject targetObject = targetTile._tileObjectInfo;
            targetObject.CreateTileObject(tileInex, objectID, targetTilePos, GameHandler.dungeon.dungeonObjectRoot);
        }

        void OpenTalkBox(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            int team = (int)parameters[0];
            int index = (int)parameters[1];
            string stringId = (string)parameters[2];

            if (team == (int)TeamEnum.BlueTeam)
            {
                // Out-of-range indexes return quietly. The string id arrives lowercased from the
                // script parser.
                if (index > GameHandler.data.blueTeamCreatures.Count - 1)
                {
                    return;
                }

                GameHandler.data.blueTeamCreatures[index].OpenTalkBox(stringId);
            }
            else
            {
                if (index > GameHandler.data.redTeamCreatures.Count - 1)
                {
                    return;
                }

                GameHandler.data.redTeamCreatures[index].OpenTalkBox(stringId);
            }
        }

        /// <summary>
        /// 크리처의 현재 레벨의 스킬을 사용
        /// </summary>
        /// <param name="parameters"></param>
        void UseSkill(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            CloseTutorialHelpText();

            int team = (int)parameters[0];
            int index = (int)parameters[1];

            // 특정조건 에서 index에 -1이 들어오거나 아이템 튜토리얼시 값세팅이 안되는 문제로 return으로 막아둠
            if (index == -1 || index >= GameHandler.data.blueTeamCreatures.Count)
            {
                return;
            }

            if (team == (int)TeamEnum.BlueTeam)
            {
                GameHandler.data.blueTeamCreatures[index].GetCreatureskill().UseSkill(SkillUserType.Player);
            }
            else
            {
                GameHandler.data.redTeamCreatures[index].GetCreatureskill().UseSkill(SkillUserType.AI);
            }
        }

        /// <summary>
        /// 튜토리얼 스킬 강제 사용
        /// </summary>
        /// <param name="parameters"></param>
        void UseSkillBySkillId(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            CloseTutorialHelpText();

            // Parameters are team, index and skill id. Blue casts as SkillUserType.Player and red
            // as AI.
            int team = (int)parameters[0];
            int index = (int)parameters[1];
            int skillId = (int)parameters[2];

            CreatureActivatior creature = null;
            SkillUserType skillUser = SkillUserType.Player;
            if (team == (int)TeamEnum.BlueTeam)
            {
                creature = GameHandler.data.blueTeamCreatures[index];
                skillUser = SkillUserType.Player;
            }
            else
            {
                creature = GameHandler.data.redTeamCreatures[index];
                skillUser = SkillUserType.AI;
            }

            CreatureSkill skill = creature.GetCreatureskill();
            skill.UseSkillBySkillId(skillId, skillUser);
        }

        /// <summary>
        /// 해당 크리처의 위치를 해당 타일로 이동시킴
        /// </summary>
        /// <param name="parameters"></param>
        void SetMoveTarget(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            // Parameters are team, creature index and tile index. It records the target tile and
            // creature, puts the arrow on the tile with no gap, runs the finger from the
            // creature's first occupied tile to the target, and marks that starting tile.
            int team = (int)parameters[0];
            int creatureIndex = (int)parameters[1];
            int tileIndex = (int)parameters[2];

            _tutorialTargetTile = tileIndex;

            if (team == (int)TeamEnum.BlueTeam)
            {
                _tutorialTargetCreature = GameHandler.data.blueTeamCreatures[creatureIndex];
            }
            else
            {
                _tutorialTargetCreature = GameHandler.data.redTeamCreatures[creatureIndex];
            }

            // arrow
            Tile _tail = GameHandler.data.GetTileInfo(_tutorialTargetTile);
            Vector3 targetUIPosition = _tail.transform.localPosition;

            ShowTutorialArrow(targetUIPosition, 0, false);

            ShowTutorialFinger(_tutorialTargetCreature.GetCreatureGameData().tileIndexArray[0]);
            GameHandler.direction.ShowCurrentTileMark(_tutorialTargetCreature.GetCreatureGameData().tileIndexArray[0], true);
        }

        /// <summary>
        /// 포션 타일로 이동시키기
        /// </summary>
        /// <param name="parameters"></param>
        void SetMoveTargetHealPotion(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            int team = (int)parameters[0];
            int creatureIndex = (int)parameters[1];
            // The tile comes from the heal object search rather than from the script.
            int tileIndex = TileHandler.FindHealObjectTile();

            _tutorialTargetTile = tileIndex;

            if (team == (int)TeamEnum.BlueTeam)
            {
                _tutorialTargetCreature = GameHandler.data.blueTeamCreatures[creatureIndex];
            }
            else
            {
                _tutorialTargetCreature = GameHandler.data.redTeamCreatures[creatureIndex];
            }

            GameHandler.direction.ShowCurrentTileMark(_tutorialTargetCreature.GetCreatureGameData().tileIndexArray[0], true);
        }

        /// <summary>
        /// 이동할 타일 화살표 표시
        /// </summary>
        /// <param name="parameters"></param>
        void ShowArrowToHealPotion(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            int team = (int)parameters[0];
            int creatureIndex = (int)parameters[1];
            int tileIndex = TileHandler.FindHealObjectTile();

            if (tileIndex == -1)
            {
                return;
            }

            Tile tile = GameHandler.data.GetTileInfo(tileIndex);
            Vector3 targetUIPosition = tile.transform.localPosition;

            // The arrow sits 40 units above the potion tile; with no potion left there is no
            // arrow.
            ShowTutorialArrow(targetUIPosition, 40, false);
        }

        /// <summary>
        /// 이동해야 할 타일에 있는 크리처에 손가락 표시
        /// </summary>
        /// <param name="parameters"></param>
        void ShowFingerToHealPotion(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            int team = (int)parameters[0];
            int creatureIndex = (int)parameters[1];

            // The finger runs from this creature's first tile to _tutorialTargetTile, so
            // SetMoveTargetHealPotion must have set it. No remaining potion or no creature skips
            // the finger.
            CreatureActivatior creature = null;
            if (team == (int)TeamEnum.BlueTeam)
            {
                creature = GameHandler.data.blueTeamCreatures[creatureIndex];
            }
            else
            {
                creature = GameHandler.data.redTeamCreatures[creatureIndex];
            }

            // 타일에 포션이 다 사라졌으면 튜토리얼은 false
            int tileIndex = TileHandler.FindHealObjectTile();
            if (tileIndex == -1)
                return;

            // arrow
            Tile _tail = GameHandler.data.GetTileInfo(_tutorialTargetTile);
            Vector3 targetUIPosition = _tail.transform.localPosition;

            // finger
            if (creature == null)
            {
                return;
            }
            ShowTutorialFinger(creature.GetCreatureGameData().tileIndexArray[0]);
        }

        /// <summary>
        /// 해당 캐릭터의 포트레이트를 화살표로 표시
        /// </summary>
        /// <param name="parameters"></param>
        void SetIndicateSkillBtn(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            int formation = (int)parameters[0];
            ShowTutorialArrowToPortrait(formation, false);
        }

        /// <summary>
        /// Sets the state that -waitfortutorialstate lines poll, so a script can release one of its
        /// own later waits.
        /// </summary>
        void SetTutorialState(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            TutorialState tutorialState = (TutorialState)(int)parameters[0];
            _tutorialState = tutorialState;
        }

        /// <summary>
        /// 전투 방향성 텍스트 보여주기
        /// </summary>
        /// <param name="parameters"></param>
        void ShowAnimationText(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            GameHandler.direction.ShowAnimationText((AnimTextType)((int)parameters[0]));
        }

        /// <summary>
        /// Parameter is a show flag (bool), applied with the same 0.5 value to the top UI, the
        /// portraits and the boss portrait.
        /// </summary>
        void ShowAllUI(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            bool isShow = (bool)parameters[0];
            GameHandler.dungeonUI.ShowTopUI(isShow, 0.5f);
            GameHandler.dungeonUI.ShowPortraits(isShow, 0.5f);
            GameHandler.dungeonUI.ShowBossPortrait(isShow, 0.5f);
        }

        /// <summary>
        /// Parameter is a combat state number. It is forwarded only when the combat hook has been
        /// assigned.
        /// </summary>
        void ChangeCombatState(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            CombatState combatState = (CombatState)((int)parameters[0]);

            //전투 상태에 따른 델리게이트
            if (_changeCombatStateFunc != null)
            {
                _changeCombatStateFunc(combatState);
            }
        }

        /// <summary>
        /// 화면에 경고 메시지 UI 보여주기
        /// </summary>
        /// <param name="parameters"></param>
        void PrintWarningMessage(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            string stringId = (string)parameters[0];
            string output = Localization.Get(stringId);

            GameObject warningObject = ResourceLoader.CreatePrefab(
                                                                    Util.Path.GetEffectNGUIPath(),
                                                                    Util.Path.GetEffectNGUIPrefabName("ui_field_warning"),
                                                                    GameHandler.damage.fontRootDamage);
        }

        /// <summary>
        /// 놀이방 대화로 넓고/조이고, 몬스터 밀집해있는 연출 때 진행되는 항목
        /// </summary>
        /// <param name="parameters"></param>
        void ShowAnimText(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            AnimTextType animType = (AnimTextType)((int)parameters[0]);
            GameHandler.direction.ShowAnimationText(animType);
        }

        /// <summary>
        /// 횃불의 정화 튜토리얼에서 할퀴기 스킬을 사용 했을 때 네컴 격침 연출 (모두 뒀는데 반격은 할퀴기로 때려 잡는 연출이라고 생각하면 된다)
        /// </summary>
        /// <param name="parameters"></param>
        void DeadAllPlayerCreatureBySkill(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            int formation = (int)parameters[0];
            int skillId = (int)parameters[1];

            StartCoroutine(DeadAllPlayerCreatureCoroutine(formation, skillId));
        }

        /// <summary>
        /// Every blue creature loses its max HP, has its gauge synced and plays the hit for
        /// skillId, with ten times max HP passed as the shown damage. Creatures are 0.15 seconds
        /// apart, so four take about 0.6 seconds. Example: max HP 500 passes 5000.
        /// </summary>
        IEnumerator DeadAllPlayerCreatureCoroutine(int formation, int skillId)
        {
            CreatureActivatior caster = GameHandler.data.redTeamCreatures[formation];
            CreatureActivatior target = null;
            for (int i = 0; i < GameHandler.data.blueTeamCreatures.Count; i++)
            {
                target = GameHandler.data.blueTeamCreatures[i];
                target.DecreaseHP(target.GetCreatureGameData().maxHP);
                target.SyncHPGauge();
                target.UnderAttackBySkill(skillId);
                GameHandler.damage.ShowSkillDamage(skillId, target.transform.position, target.GetCreatureGameData().maxHP * 10, 0.75f);

                yield return new WaitForSeconds(0.15f);
            }
        }
        
        /// <summary>
        /// Every parameter is a creature table id (int); each creature's prefab is loaded in
        /// advance from its creature folder.
        /// </summary>
        void PreLoadCreature(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            int creatureTableID = -1;
            for(int i = 0; i < parameters.Length; i++)
            {
                creatureTableID = (int)parameters[i];
                string creatureFileName = TableCreature.GetResource(creatureTableID);
                ResourceLoader.LoadResource(
                                            Util.Path.GetCreatureFolder(creatureFileName),
                                            creatureFileName + ".prefab");
            }
        }

        /// <summary>
        /// 전투양식 꽂아숑 튜토리얼에서 사용하는 fixed 버튼 hardcoding
        /// </summary>
        /// <param name="parameters"></param> xpos, ypos, gapY
        void SetArrowToInGame(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            // Parameters x, y and gap (floats). gap is added here and again inside
            // ShowTutorialArrow: x 0, y 100 and gap 20 put the backdrop at 120 and the arrow at
            // 140, tweening to 145.
            float xpos = (float)parameters[0];
            float ypos = (float)parameters[1];
            float gapY = (float)parameters[2];
            Vector3 newPos = new Vector3(xpos, ypos + gapY, 0.0f);

            ShowTutorialArrow(newPos, gapY, false);
        }

        void ShowAutoButton(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            var isCheck = (bool)parameters[0];
            GameHandler.dungeonUI.ShowAutoButton(isCheck, 0.5f);
        }

        /// <summary>
        /// Parameter version of RunResult: the result state number comes from the script instead of
        /// GameHandler.data.
        /// </summary>
        public void RunResult(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            int resultState = (int)parameters[0];
            switch (resultState)
            {
                case (int)ResultState.Victory:
                    GameHandler.direction.ProduceWin();
                    break;

                case (int)ResultState.Defeat:
                    StartCoroutine(GameHandler.direction.ProduceDefeatCoroutine());
                    break;

                case (int)ResultState.Draw:
                    StartCoroutine(GameHandler.direction.ProduceDrawCoroutine());
                    break;

                case (int)ResultState.Giveup:
                    StartCoroutine(GameHandler.direction.ProduceGiveupCoroutine());
                    break;

                case (int)ResultState.Continue:
                    GameHandler.direction.ContinueGameByGEM();
                    break;
            }
        }

        /// <summary>
        /// Parameters are team and index (ints) and a fraction (float, 0 to 1). The amount passed
        /// to DecreaseHP is the floor of GetCreatureHp() times the fraction: 300 and 0.25 give 75.
        /// </summary>
        void SetHP(params object[] parameters)
        {
            if (CheckParameter(parameters) == false)
            {
                return;
            }

            TeamEnum teamType = (TeamEnum)((int)parameters[0]);
            int creatureIndex = (int)parameters[1];
            float setHpPercent = (float)parameters[2]; //0 ~ 1.0까지 받음 float

            CreatureActivatior tutorialTarget = null;
            if (teamType == TeamEnum.BlueTeam)
            {
                tutorialTarget = GameHandler.data.blueTeamCreatures[creatureIndex];
            }
            else
            {
                tutorialTarget = GameHandler.data.redTeamCreatures[creatureIndex];
            }

            if (tutorialTarget == null)
            {
                return;
            }

            float tempHp = tutorialTarget.GetCreatureHp() * setHpPercent;

            tutorialTarget.DecreaseHP(Mathf.FloorToInt(tempHp));
            tutorialTarget.SyncHPGauge();
        }

        #endregion

        /// <summary>
        /// Script calls always arrive with at least one element, because SubParseParamFunc makes
        /// one per comma-separated piece even for empty text. The check therefore only stops null
        /// or empty arrays coming from direct calls.
        /// </summary>
        bool CheckParameter(params object[] parameters)
        {
            if (parameters == null)
            {
                return false;
            }

            if (parameters.Length == 0)
            {
                return false;
            }
            return true;
        }

        #endregion

    }

}
