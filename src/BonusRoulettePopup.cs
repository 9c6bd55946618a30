/*
 * Drives a popup with two ten-piece prize wheels, a basic one and a time-limited special one, and
 * animates a spin that stops on the piece the server picked. OnInitialize has to run first: it
 * finds every widget by child index and wires every button. SetPopup and UpdatePopup take a server
 * response, decide which wheel to show, and fill in its pieces, dates, countdown and point gauge.
 * A start button goes through cost checks and a purchase or free-spin request to
 * ResponseBuyRoulette, which stores the response, locks input and arms the spin. Update then runs
 * three rotation phases in turn; the last one applies the stored rewards, unlocks input and asks
 * the server for fresh special-wheel data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using creatures;

namespace Creatures
{
    public class BonusRoulettePopup : PopupBase
    {
		#region UI Param
		/// <summary>
		/// Indices passed to GetPart for the popup's top-level widgets; the numbers must match the
		/// part order set up for this popup.
		/// </summary>
		private enum Parts
		{
			BasicRouletteGroup = 0,		    // 일반 룰렛 그룹
			SpecialRouletteGroup = 1,	    // 스페셜 룰렛 그룹
			BasicRouletteButton = 2,	    // 일반 룰렛 버튼
			SpecialRouletteButton = 3,	    // 스페셜 룰렛 버튼
			SelectRouletteButtonSprite = 4,	// 선택 룰렛 버튼 스프라이트
		}

        /// <summary>
        /// Child indices shared by the basic and special wheel groups, read with UI.GetUIChildList
        /// on each group. No member uses 6, so that child is never looked up. FirstContentsLabel
        /// and SpecialRewardGroup are read only from the special group, and the basic group keeps
        /// its SecondContentsLabel child as a plain GameObject.
        /// </summary>
        private enum CommonChildParts
		{
			TitleLabel = 0,				    // 제목 라벨
			TurnTableGroup = 1,			    // 룰렛 그룹
            FreeStartButton = 2,		    // 무료 시작 버튼
            StartButton = 3,		        // 시작 버튼
            FirstContentsLabel = 4,		    // 첫 번째 내용 라벨
            SecondContentsLabel = 5,	    // 두 번째 내용 라벨
			BackgroundAnimator = 7,		    // 배경 애니메이션
			SpecialRewardGroup = 8,		    // 특별 보상 그룹
        }

		/// <summary>
		/// Child indices inside each wheel piece; SpecialPoint is read only for special-wheel
		/// pieces.
		/// </summary>
		private enum TurnTableChildParts
		{
			Icon = 0,		        // 아이콘 스프라이트
			Value = 1,	            // 보상 수치
            Portrait = 2,		    // 보상별 초상화 부모
            Background = 3,		    // 배경
			SpecialPoint = 4,		// 특별 포인트
        }

		/// <summary>
		/// Child indices inside the special wheel's point-reward panel.
		/// </summary>
		private enum SpecialRewardChildParts
		{
			SpecialPoint = 0,		        // 포인트 수치
			SpecialPointProgressBar = 1,	// 포인트 게이지 바
			TimeLeftLabel = 2,		        // 남은 시간 수치
            RewardButton = 3,		        // 보상 버튼
            RewardCreatureInfoButton = 4,	// 보상 크리처 정보 버튼
			RewardButtonBackground = 5,		// 보상 버튼 배경
        }

		/// <summary>
		/// Child indices under the point-reward button itself rather than under the panel.
		/// </summary>
		private enum SpecialRewardButtonChildParts
		{
			PortraitPosition = 0,	// 초상화 위치
			GetRewardEffect = 1,	// 보상 획득 이펙트
		}
		#endregion // UI Param

        /// <summary>
        /// Number of pieces on each wheel. It sizes every per-piece array, and _angle is 360
        /// divided by this count.
        /// </summary>
        private const int ROULETTE_PIECE_COUNT = 10;

        private enum RouletteType
        {
            BasicRoulette = 0,
            SpecialRoulette = 1,
        }
        /// <summary>
        /// Clip played on _p_audio when a spin is armed; the source is stopped when the
        /// deceleration phase ends.
        /// </summary>
        public AudioClip _roulettePlaySound;
        private AudioSource _p_audio = null;
                #region Find Object
        private GameObject _basicRouletteGroup = null;
        private GameObject _specialRouletteGroup = null;
        private UIButton _changeBasicRouletteButton = null;
        private UIButton _changeSpecialRouletteButton = null;
        private GameObject _selectRouletteButtonSprite = null;

        private UILabel _basicTitleLabel = null;
        private GameObject _basicTurnTableGroup = null;
        private UIButton _basicFreeStartButton = null;
        private UIButton _basicStartButton = null;
        private GameObject _basicFreeContents = null;
        private Animator _basicBackgroundAnimator = null;
        private UILabel _specialTitleLabel = null;
        private GameObject _specialTurnTableGroup = null;
        private UIButton _specialFreeStartButton = null;
        private UIButton _specialStartButton = null;
        private UILabel _specialFirstContentsLabel = null;
        private UILabel _specialSecondContentsLabel = null;
        private Animator _specialBackgroundAnimator = null;
        private GameObject _specialRewardGroup = null;

        private UILabel _specialRewardPointLabel = null;
        private UISprite _specialRewardPointProgressBar = null;
        private UILabel _specialRewardTimeLeftLabel = null;
        private UIButton _specialRewardButton = null;
        private UIButton _specialRewardInfoButton = null;
        private UISprite _specialRewardButtonBackground = null;
        private GameObject _specialRewardPortraitPosition = null;
        private GameObject _specialRewardGetEffect = null;
        private IconPortrait _specialRewardCreaturePortrait = null;
        private ItemPortrait _specialRewardItemPortrait = null;

        /// <summary>
        /// Per-piece widgets of the basic wheel, indexed by piece number, which is the same number
        /// the server sends as roulette_reward_no.
        /// </summary>
        UISprite[] _basicRewardIconArray = new UISprite[ROULETTE_PIECE_COUNT];
        UILabel[] _basicRewardValueArray = new UILabel[ROULETTE_PIECE_COUNT];
        GameObject[] _basicBackgroundArray = new GameObject[ROULETTE_PIECE_COUNT];

        /// <summary>
        /// Per-piece widgets of the special wheel, indexed like the basic arrays; the point array
        /// holds each piece's point label.
        /// </summary>
        UISprite[] _specialRewardIconArray = new UISprite[ROULETTE_PIECE_COUNT];
        UILabel[] _specialRewardValueArray = new UILabel[ROULETTE_PIECE_COUNT];
        GameObject[] _specialBackgroundArray = new GameObject[ROULETTE_PIECE_COUNT];
        UILabel[] _specialPointArray = new UILabel[ROULETTE_PIECE_COUNT];
        #endregion

        /// <summary>
        /// Table index of the current special wheel, copied from the server. It stays -1 until
        /// SetSpecialRoulette or UpdateSpecialRoulette runs, and OpenCreatureInfoPopup ignores
        /// values of zero or below.
        /// </summary>
        private int _specialRouletteIndex = -1;
        /// <summary>
        /// Point total reported by the server, compared with the table's buy point before a point
        /// reward can be requested.
        /// </summary>
        private int _specialRoulettePoint = -1;
        /// <summary>
        /// Full width of the point gauge as laid out in the prefab, captured once so every later
        /// ratio scales from it.
        /// </summary>
        private int _pointProgressBarMaxSize = -1;

        /// <summary>
        /// Which wheel is on screen. It selects the plate, animator, target field and buttons used
        /// by the spin, and the popup titles used for rewards.
        /// </summary>
        private RouletteType _rouletteType = RouletteType.BasicRoulette;
        private bool _isSpecialRoulette = false;
        /// <summary>
        /// Copied from the server's free_special_roulette flag. When true, the special start skips
        /// the confirmation and the balance check and buys the retry product.
        /// </summary>
        private bool _isRetrySpecialRoulette = false;
        /// <summary>
        /// Set when a gacha-ticket reward is turned into a direction popup.
        /// </summary>
        public CreatureData _rewardCreatureData = null;
        public ItemData _rewardItemData = null;

        /// <summary>
        /// Server response kept from the moment a spin is armed until the deceleration phase ends,
        /// when its rewards are applied and it is cleared.
        /// </summary>
        private Response _responseMSG = null;
        /// <summary>
        /// True from the moment a spin is armed until its rewards have been applied.
        /// </summary>
        private bool _isRoulette = false;
        private RouletteType _isRouletteType = RouletteType.BasicRoulette;

        /// <summary>
        /// Degrees per piece. The target angle is the piece index times this value, so piece 3 sits
        /// at 108 degrees.
        /// </summary>
        private float _angle = 36.0f; // 360˚ / 숫자개수
        /// <summary>
        /// Phase flags read by Update. Each phase clears its own flag before setting the next, so
        /// at most one of them is true at a time.
        /// </summary>
        private bool _isFixedRotation = false;
        private bool _isCorrectionRotation = false;
        private bool _isReductionRotation = false;
        /// <summary>
        /// Plate z angle, in degrees, at which the chosen piece should end up.
        /// </summary>
        private float _targetAngle = 0.0f;
        /// <summary>
        /// Frame counter shared by the fixed and correction phases. Each phase resets it to 0 when
        /// it ends, so the next phase counts from zero.
        /// </summary>
        private int _rotationCount = 0;
        /// <summary>
        /// Piece index picked by the server; after the stop it also selects which piece background
        /// is lit.
        /// </summary>
        private int _targetIndex = -1;
        /// <summary>
        /// Per-frame rotation, which only ever changes on z; the deceleration phase lowers z each
        /// frame.
        /// </summary>
        private Vector3 _rotateVec = Vector3.zero;
        /// <summary>
        /// Starting per-frame step, 720 divided by the frame rate, so one second of steps makes two
        /// full turns.
        /// </summary>
        private float _criteriaAngle = 0.0f;
        /// <summary>
        /// Forward angle left for the correction phase, chosen so that the deceleration ends on the
        /// target.
        /// </summary>
        private float _correctionAngle = 0.0f;
        /// <summary>
        /// Amount by which the per-frame step drops on each deceleration frame.
        /// </summary>
        private float _reductionAngel = 0.0f;
        /// <summary>
        /// Number of frames the deceleration is planned to last, which is four seconds' worth at
        /// the game frame rate.
        /// </summary>
        private int _reductionRotationCount = 0;
        /// <summary>
        /// Turntable group being spun, set to the basic or the special one when a spin is armed.
        /// </summary>
        private GameObject _rotaryPlate;
        /// <summary>
        /// Amount by which the background animator's speed drops on each deceleration frame.
        /// </summary>
        private float _reductionSpeed = 0.0f;
        private Animator _leafAnimator;
        /// <summary>
        /// Animator speed at the start of a spin. Over the deceleration it falls by 4 and is
        /// clamped at 1.
        /// </summary>
        private float _leafAnimationSpeed = 5.0f;
        /// <summary>
        /// Piece GameObjects of each turntable keyed by child index. OnInitialize replaces them,
        /// and the build methods use them to find each piece's portrait anchor.
        /// </summary>
        private Dictionary<int, GameObject> _basicTurnTableChildParts = new Dictionary<int, GameObject>();
        private Dictionary<int, GameObject> _specialTurnTableChildParts = new Dictionary<int, GameObject>();

        /// <summary>
        /// Table index of the last creature or item reward, read by the info popups opened from the
        /// reward portrait.
        /// </summary>
        private int _rewardTableIndex = -1;

        public override void OnInitialize()
        {
            // Audio source on this same GameObject, used for the spin sound.
            _p_audio = transform.GetComponent<AudioSource>();

            _basicRouletteGroup = GetPart<GameObject>(Parts.BasicRouletteGroup);
            _specialRouletteGroup = GetPart<GameObject>(Parts.SpecialRouletteGroup);

            _changeBasicRouletteButton = GetPart<UIButton>(Parts.BasicRouletteButton);
            // Wheel switch buttons: the basic one changes the view locally, while the special one
            // goes through a server request first.
            EventDelegate.Add(_changeBasicRouletteButton.onClick, OpenBasicRoulette);

            _changeSpecialRouletteButton = GetPart<UIButton>(Parts.SpecialRouletteButton);
            EventDelegate.Add(_changeSpecialRouletteButton.onClick, OpenSpecialRoulette);

            _selectRouletteButtonSprite = GetPart<GameObject>(Parts.SelectRouletteButtonSprite);

            // The child lookups below rely on the index layout in CommonChildParts.
            Dictionary<int, GameObject> childList = UI.GetUIChildList<GameObject>(_basicRouletteGroup);
            _basicTitleLabel = childList[(int)CommonChildParts.TitleLabel].GetComponent<UILabel>();
            _basicTurnTableGroup = childList[(int)CommonChildParts.TurnTableGroup];
            _basicFreeStartButton = childList[(int)CommonChildParts.FreeStartButton].GetComponent<UIButton>();
            // The free and paid basic buttons share one handler, which uses the stored free-spin
            // flag to decide which request to send.
            EventDelegate.Add(_basicFreeStartButton.onClick, StartBasicRoulette);
            _basicStartButton = childList[(int)CommonChildParts.StartButton].GetComponent<UIButton>();
            EventDelegate.Add(_basicStartButton.onClick, StartBasicRoulette);
            _basicFreeContents = childList[(int)CommonChildParts.SecondContentsLabel];
            _basicBackgroundAnimator = childList[(int)CommonChildParts.BackgroundAnimator].GetComponent<Animator>();
            // On the paid button, child sprite 0 gets the cost currency icon and child label 1
            // gets the "x" amount, both from the shop row of the gem roulette product.
            UI.GetUIChildList<UISprite>(_basicStartButton.gameObject)[0].spriteName = Util.GameContents.GetItemTypeSpriteName(TableShop.GetBuyCostType(TableInitCost.GetUseRouletteGem(1)));
            UI.GetUIChildList<UILabel>(_basicStartButton.gameObject)[1].text = Util.Text.StringFormat("x", TableShop.GetBuyCostAmount(TableInitCost.GetUseRouletteGem(1)).ToString());

            childList = UI.GetUIChildList<GameObject>(_specialRouletteGroup);
            _specialTitleLabel = childList[(int)CommonChildParts.TitleLabel].GetComponent<UILabel>();
            _specialTurnTableGroup = childList[(int)CommonChildParts.TurnTableGroup];
            _specialFreeStartButton = childList[(int)CommonChildParts.FreeStartButton].GetComponent<UIButton>();
            // Both special start buttons go through the confirmation step, which skips straight to
            // the purchase on a retry spin.
            EventDelegate.Add(_specialFreeStartButton.onClick, OpenSpecialRouletteCheckPopup);
            _specialStartButton = childList[(int)CommonChildParts.StartButton].GetComponent<UIButton>();
            EventDelegate.Add(_specialStartButton.onClick, OpenSpecialRouletteCheckPopup);
            _specialFirstContentsLabel = childList[(int)CommonChildParts.FirstContentsLabel].GetComponent<UILabel>();
            _specialSecondContentsLabel = childList[(int)CommonChildParts.SecondContentsLabel].GetComponent<UILabel>();
            _specialBackgroundAnimator = childList[(int)CommonChildParts.BackgroundAnimator].GetComponent<Animator>();
            UI.GetUIChildList<UISprite>(_specialStartButton.gameObject)[0].spriteName = Util.GameContents.GetItemTypeSpriteName(TableShop.GetBuyCostType(TableInitCost.GetUseSpecialRouletteGem(1)));
            UI.GetUIChildList<UILabel>(_specialStartButton.gameObject)[1].text = Util.Text.StringFormat("x", TableShop.GetBuyCostAmount(TableInitCost.GetUseSpecialRouletteGem(1)).ToString());
            _specialRewardGroup = childList[(int)CommonChildParts.SpecialRewardGroup];

            _basicTurnTableChildParts = UI.GetUIChildList<GameObject>(_basicTurnTableGroup);
            // Fills the per-piece arrays by child key, from 0 to Count-1. The keys must run from 0
            // without gaps, and more than ROULETTE_PIECE_COUNT pieces would index past the arrays.
            for (int i = 0; i < _basicTurnTableChildParts.Count; ++i)
            {
                _basicRewardIconArray[i] = UI.GetUIChildList<UISprite>(_basicTurnTableChildParts[i])[(int)TurnTableChildParts.Icon];
                _basicRewardValueArray[i] = UI.GetUIChildList<UILabel>(_basicTurnTableChildParts[i])[(int)TurnTableChildParts.Value];
                _basicBackgroundArray[i] = UI.GetUIChildList<GameObject>(_basicTurnTableChildParts[i])[(int)TurnTableChildParts.Background];
            }

            _specialTurnTableChildParts = UI.GetUIChildList<GameObject>(_specialTurnTableGroup);
            for (int i = 0; i < _specialTurnTableChildParts.Count; ++i)
            {
                _specialRewardIconArray[i] = UI.GetUIChildList<UISprite>(_specialTurnTableChildParts[i])[(int)TurnTableChildParts.Icon];
                _specialRewardValueArray[i] = UI.GetUIChildList<UILabel>(_specialTurnTableChildParts[i])[(int)TurnTableChildParts.Value];
                _specialBackgroundArray[i] = UI.GetUIChildList<GameObject>(_specialTurnTableChildParts[i])[(int)TurnTableChildParts.Background];
                _specialPointArray[i] = UI.GetUIChildList<UILabel>(_specialTurnTableChildParts[i])[(int)TurnTableChildParts.SpecialPoint];
            }

            // The point-reward panel: its button claims the point reward, and the info button
            // shows the reward's details.
            childList = UI.GetUIChildList<GameObject>(_specialRewardGroup);
            _specialRewardPointLabel = childList[(int)SpecialRewardChildParts.SpecialPoint].GetComponent<UILabel>();
            _specialRewardPointProgressBar = childList[(int)SpecialRewardChildParts.SpecialPointProgressBar].GetComponent<UISprite>();
            _specialRewardTimeLeftLabel = childList[(int)SpecialRewardChildParts.TimeLeftLabel].GetComponent<UILabel>();
            _specialRewardButton = childList[(int)SpecialRewardChildParts.RewardButton].GetComponent<UIButton>();
            EventDelegate.Add(_specialRewardButton.onClick, GetSpecialPointReward);
            _specialRewardInfoButton = childList[(int)SpecialRewardChildParts.RewardCreatureInfoButton].GetComponent<UIButton>();
            EventDelegate.Add(_specialRewardInfoButton.onClick, OpenCreatureInfoPopup);
            _specialRewardButtonBackground = childList[(int)SpecialRewardChildParts.RewardButtonBackground].GetComponent<UISprite>();
            // The portrait anchor and the get-reward effect are children of the reward button, not
            // of the panel.
            _specialRewardPortraitPosition = UI.GetUIChildList<GameObject>(_specialRewardButton.gameObject)[(int)SpecialRewardButtonChildParts.PortraitPosition];
            _specialRewardGetEffect = UI.GetUIChildList<GameObject>(_specialRewardButton.gameObject)[(int)SpecialRewardButtonChildParts.GetRewardEffect];

            {
                // A creature portrait and an item portrait are both created once under the same
                // anchor and start hidden; SetSpecialRoulette shows the one that matches the
                // reward type. If the prefab lacks the component, the field stays null and the
                // hide is skipped.
                _specialRewardCreaturePortrait = ResourceLoader.CreatePrefab("UI", "Portrait.prefab", _specialRewardPortraitPosition.transform).GetComponent<IconPortrait>();
                if (null != _specialRewardCreaturePortrait)
                {
                    _specialRewardCreaturePortrait.gameObject.SetActive(false);
                }
            }
            {
                _specialRewardItemPortrait = ResourceLoader.CreatePrefab("UI", "ItemPortrait.prefab", _specialRewardPortraitPosition.transform).GetComponent<ItemPortrait>();
                if (null != _specialRewardItemPortrait)
                {
                    _specialRewardItemPortrait.gameObject.SetActive(false);
                }
            }

            // Read before any gauge update changes the width, so it holds the prefab's full width.
            _pointProgressBarMaxSize = _specialRewardPointProgressBar.width;
        }

        public override void OpenPopup(bool isIndependent)
        {
            // Only forwards to the base class; the wheel content is filled separately through
            // SetPopup.
            base.OpenPopup(isIndependent);
        }
    

        public void SetPopup(Response msg)
        {
            // The do/while(false) block provides a single break exit. A null response or no
            // remaining special time disables the special button and forces the basic wheel.
            // Otherwise the special button is enabled and the current wheel choice is kept, so the
            // special wheel appears only after OpenSpecialRoulette has selected it.
            do
            {
                if ((null == msg) || (0 >= msg.special_roulette_remain_time))
                {
                    _isSpecialRoulette = false;
                    _changeSpecialRouletteButton.isEnabled = false;
                    _rouletteType = RouletteType.BasicRoulette;
                    break;
                }
                _isSpecialRoulette = true;
                _changeSpecialRouletteButton.isEnabled = true;
            } while (false);

            // Full build of pieces, portraits and labels, unlike UpdatePopup, which refreshes only
            // state.
            if (RouletteType.BasicRoulette == _rouletteType)
            {
                SetBasicRoulette();
            }
            else
            {
                SetSpecialRoulette(msg);
            }
        }

        private void UpdatePopup(Response msg)
        {
            // Uses the same gating as SetPopup and runs after a spin. The Update variants leave
            // the wheel pieces as they are and refresh only buttons, dates, the countdown and
            // points.
            do
            {
                if ((null == msg) || (0 >= msg.special_roulette_remain_time))
                {
                    _isSpecialRoulette = false;
                    _changeSpecialRouletteButton.isEnabled = false;
                    _rouletteType = RouletteType.BasicRoulette;
                    break;
                }
                _isSpecialRoulette = true;
                _changeSpecialRouletteButton.isEnabled = true;
            } while (false);

            if (RouletteType.BasicRoulette == _rouletteType)
            {
                UpdateBasicRoulette();
            }
            else
            {
                UpdateSpecialRoulette(msg);
            }
        }

        /// <summary>
        /// 회전 수행.
        /// </summary>
        private void Update()
        {
            // The three phases are checked in this order within one frame. When a phase finishes
            // and sets the next flag, the next phase runs in that same frame.
            if (_isFixedRotation)
            {
                FixedRotation();
            }
            if (_isCorrectionRotation)
            {
                CorrectionRotation();
            }
            if (_isReductionRotation)
            {
                ReductionRotation();
            }
        }

        /// <summary>
        /// 고정치만큼 회전.
        /// </summary>
        private void FixedRotation()
        {
            // Spins at the full step for gameFPS frames, which is one second; at 60 fps the step
            // is 12 degrees and the plate turns 720 degrees.
            _rotaryPlate.transform.Rotate(_rotateVec, Space.Self);
            _rotationCount++;
            if (_rotationCount >= GSingleton<FpsManager>.instance.gameFPS)
            {
                _rotationCount = 0;
                _isFixedRotation = false;

                // 타겟 각도에 따른 보정값 구하기.
                var currentAngle = _rotaryPlate.transform.rotation.eulerAngles.z;
                // Forward distance from the current angle to the target, wrapping past 360.
                // Example: current 350 and target 108 give 360 - 350 + 108 = 118. If the two are
                // equal, the result is a full 360.
                if (currentAngle < _targetAngle)
                {
                    _correctionAngle = _targetAngle - currentAngle;
                }
                else
                {
                    _correctionAngle = 360.0f - currentAngle + _targetAngle;
                }

                // Predicts how far the deceleration phase will turn: the first step plus every
                // reduced step after it. At 60 fps the step is 12 and the drop 12/240 = 0.05, so
                // the sum is 12 + 11.95 + ... + 0.05 = 1446 degrees. Only the part beyond whole
                // turns matters, 1446 % 360 = 6, so 6 is taken off the correction.
                var correctionCriteria = _criteriaAngle;
                var subtractionCriteria = _criteriaAngle;
                for (int i = 0; i < _reductionRotationCount; ++i)
                {
                    subtractionCriteria -= _reductionAngel;
                    correctionCriteria += subtractionCriteria;
                }
                _correctionAngle -= correctionCriteria % 360.0f;

                // 완벽히 정지하지 않도록 16˚의 오차값을 넣는다.
                int absoluteFactor = UnityEngine.Random.Range(0, 16);
                int factor = UnityEngine.Random.Range(0, 2);
                if (0 == factor)
                {
                    absoluteFactor *= -1;
                }

                _correctionAngle -= absoluteFactor;

                // A correction of zero or below is wrapped to a forward angle; for example, -5
                // becomes 355.
                if (0.0f >= _correctionAngle)
                {
                    _correctionAngle = 360.0f - Math.Abs(_correctionAngle);
                }

                _isCorrectionRotation = true;
            }
        }

        /// <summary>
        /// 보정값 만큼 회전하여 타겟 각도에 도달.
        /// </summary>
        private void CorrectionRotation()
        {
            // Integer division of the rounded correction by the whole-degree step gives how many
            // full steps fit. Example: a correction of 102 with a step of 12 gives 8.
            var correctionFactor = Mathf.FloorToInt(Mathf.RoundToInt(_correctionAngle) / Mathf.FloorToInt(_criteriaAngle));

            _rotationCount++;
            // Frames 1 to correctionFactor rotate a full step; the next frame rotates only the
            // remainder and hands over to deceleration. With 102 and 12, eight steps make 96, then
            // 102 - 8 * 12 = 6. With the 1446 degrees of deceleration the plate turns 1548 from
            // where the fixed phase ended, and 1548 % 360 = 108, the angle of piece 3.
            if (_rotationCount > correctionFactor)
            {
                _rotationCount = 0;
                _isCorrectionRotation = false;
                var lastCorrection = _correctionAngle - correctionFactor * _criteriaAngle;
                _rotaryPlate.transform.Rotate(new Vector3(0.0f, 0.0f, lastCorrection), Space.Self);
                _isReductionRotation = true;
            }
            else
            {
                _rotaryPlate.transform.Rotate(_rotateVec, Space.Self);
            }
        }

        /// <summary> 
        /// 감소값 만큼 회전하여 감속.
        /// </summary>
        private void ReductionRotation()
        {
            // Rotates by the current step and then lowers it, so at 60 fps the steps run 12,
            // 11.95, and so on. The animator slows over the same frames: 5 minus 4/240 per frame
            // reaches 1 after about 240 frames.
            _rotaryPlate.transform.Rotate(_rotateVec, Space.Self);
            _rotateVec.z -= _reductionAngel;
            _leafAnimator.speed -= _reductionSpeed;

            if (1.0f >= _leafAnimator.speed)
            {
                _leafAnimator.speed = 1.0f;
            }

            // Stops once the step falls below one drop, which happens right after the final small
            // step has been applied.
            if (_reductionAngel > _rotateVec.z)
            {
                // After the stop, the order is: sound off, target piece lit, animator back to 1,
                // then back key and buttons unlocked, then rewards from the stored response shown
                // and that response cleared.
                _p_audio.Stop();
                _isReductionRotation = false;
                if (RouletteType.BasicRoulette == _rouletteType)
                {
                    _basicBackgroundArray[_targetIndex].SetActive(true);
                }
                else
                {
                    _specialBackgroundArray[_targetIndex].SetActive(true);
                }

                _leafAnimator.speed = 1.0f;

                ContentsViewBase._backController.isNotBackKey = false;
                _cancelButton.isEnabled = true;
                _changeBasicRouletteButton.isEnabled = true;
                _changeSpecialRouletteButton.isEnabled = true;
                if (RouletteType.BasicRoulette == _rouletteType)
                {
                    _basicStartButton.isEnabled = true;
                    _basicFreeStartButton.isEnabled = true;
                }
                else
                {
                    _specialRewardButton.isEnabled = true;
                    _specialRewardInfoButton.isEnabled = true;
                    _specialStartButton.isEnabled = true;
                    _specialFreeStartButton.isEnabled = true;
                }

                ApplyRouletteReward(_responseMSG);
                _responseMSG = null;

                ContentsViewBase._topUserInfo.RefreshData();
                ((MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView)).RefreshNewIcon();
                // Spin finished. Fresh special-wheel data is requested and handled by UpdatePopup,
                // which switches the view back to the basic wheel if the special period has ended.
                _isRoulette = false;
                // 스페셜 룰렛 정보 갱신 요청
                Request msg = new Request();
                msg.serial = 1;

                NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.GET_SPECIAL_ROULETTE_INFO, msg, UpdatePopup);
            }
        }
        
        // 일반 뽑기
        private void SetBasicRoulette()
        {
            // Moves the selection highlight onto the basic switch button and shows only the basic
            // group.
            _selectRouletteButtonSprite.transform.localPosition = _changeBasicRouletteButton.transform.localPosition;
            _selectRouletteButtonSprite.SetActive(true);

            _basicRouletteGroup.SetActive(true);
            _specialRouletteGroup.SetActive(false);

            
            // Exactly one of the free and paid buttons is shown, according to the user's free
            // daily flag.
            _basicFreeStartButton.gameObject.SetActive(GSingleton<StorageUser>.instance.isFreeDailyRoulette);
            _basicStartButton.gameObject.SetActive(false == GSingleton<StorageUser>.instance.isFreeDailyRoulette);
            
            _basicFreeContents.SetActive(false);

            // The drop-rate table is read for the free product when a free spin is available and
            // for the gem product otherwise, so the two can show different pieces.
            var product_id = TableInitCost.GetUseRouletteGem(1);
            if (GSingleton<StorageUser>.instance.isFreeDailyRoulette)
            {
                _basicFreeContents.SetActive(true);
                product_id = TableInitCost.GetUseRouletteFree(1);
            }

            TableItemDropRateData dropRateData = TableItemDropRate.GetData(TableShop.GetItemIndex(product_id));
            // Pieces are filled in list order and the loop stops at the first None, so pieces
            // after it keep whatever they showed before. For portrait types and tickets the amount
            // list holds a table or product index, not a count, which is why the label is fixed to
            // "x1".
            for (int i = 0; i < dropRateData.getItemTypeList.Count; ++i)
            {
                ItemType itemType = dropRateData.getItemTypeList[i];
                if (ItemType.None == itemType)
                {
                    break;
                }

                _basicRewardIconArray[i].gameObject.SetActive(true);
                switch (itemType)
                {
                    case ItemType.Creature:
                        {
                            _basicRewardIconArray[i].gameObject.SetActive(false);
                            // Old portraits under the piece's anchor are removed before a new one
                            // is created, so repeated builds don't stack them.
                            UI.RemoveAllChildObject(UI.GetUIChildList<Transform>(_basicTurnTableChildParts[i])[(int)TurnTableChildParts.Portrait]);
                            IconPortrait iconPortrait = ResourceLoader.CreatePrefab("UI", "Portrait.prefab", UI.GetUIChildList<Transform>(_basicTurnTableChildParts[i])[(int)TurnTableChildParts.Portrait]).GetComponent<IconPortrait>();
                            iconPortrait.InitSlot();
                            iconPortrait.SetPortraitFromTableIndex(dropRateData.getItemAmountList[i]);
                            _basicRewardValueArray[i].text = "x1";
                        }
                        break;

                    case ItemType.CreatureItem:
                        {
                            _basicRewardIconArray[i].gameObject.SetActive(false);
                            UI.RemoveAllChildObject(UI.GetUIChildList<Transform>(_basicTurnTableChildParts[i])[(int)TurnTableChildParts.Portrait]);
                            ItemPortrait iconPortrait = ResourceLoader.CreatePrefab("UI", "ItemPortrait.prefab", UI.GetUIChildList<Transform>(_basicTurnTableChildParts[i])[(int)TurnTableChildParts.Portrait]).GetComponent<ItemPortrait>();
                            iconPortrait.InitSlot();
                            iconPortrait.SetPortraitFromTableIndex(dropRateData.getItemAmountList[i]);
                            _basicRewardValueArray[i].text = "x1";
                        }
                        break;

                    case ItemType.GachaTicket:
                    case ItemType.ItemGachaTicket:
                        _basicRewardIconArray[i].spriteName = TableShop.GetProductImage(dropRateData.getItemAmountList[i]);
                        _basicRewardValueArray[i].text = "x1";
                        break;

                    default:
                        // Other types show the type's sprite and the amount from the list; for
                        // example, 500 shows "x500".
                        _basicRewardIconArray[i].spriteName = Util.GameContents.GetItemTypeSpriteName(itemType);
                        _basicRewardValueArray[i].text = Util.Text.StringFormat("x", dropRateData.getItemAmountList[i].ToString());
                        break;
                }
            }
        }

        private void UpdateBasicRoulette()
        {
            // Same view and button switch as SetBasicRoulette, without rebuilding the pieces.
            _selectRouletteButtonSprite.transform.localPosition = _changeBasicRouletteButton.transform.localPosition;
            _selectRouletteButtonSprite.SetActive(true);

            _basicRouletteGroup.SetActive(true);
            _specialRouletteGroup.SetActive(false);

            
            _basicFreeStartButton.gameObject.SetActive(GSingleton<StorageUser>.instance.isFreeDailyRoulette);
            _basicStartButton.gameObject.SetActive(false == GSingleton<StorageUser>.instance.isFreeDailyRoulette);
            
            _basicFreeContents.SetActive(false);

            var product_id = TableInitCost.GetUseRouletteGem(1);
            if (GSingleton<StorageUser>.instance.isFreeDailyRoulette)
            {
                _basicFreeContents.SetActive(true);
                product_id = TableInitCost.GetUseRouletteFree(1);
            }
        }

        // 스페셜 룰렛
        private void SetSpecialRoulette(Response msg)
        {
            // With no remaining time a caution popup is shown and nothing on the wheel changes.
            if (0 >= msg.special_roulette_remain_time)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_SpecialRouletteRestrict", false);

                return;
            }

            _selectRouletteButtonSprite.transform.localPosition = _changeSpecialRouletteButton.transform.localPosition;
            _selectRouletteButtonSprite.SetActive(true);

            _basicRouletteGroup.SetActive(false);
            _specialRouletteGroup.SetActive(true);

            // The server's free-spin flag decides which start button is shown and how the start
            // path charges.
            _isRetrySpecialRoulette = msg.free_special_roulette;
            _specialFreeStartButton.gameObject.SetActive(_isRetrySpecialRoulette);
            _specialStartButton.gameObject.SetActive(false == _isRetrySpecialRoulette);

            // Server dates are seconds since the Unix epoch. The epoch DateTime has Unspecified
            // kind, which ToLocalTime treats as UTC. The label reads year.month.day ~
            // year.month.day without zero padding.
            DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            DateTime roulletStartTime = startTime.AddSeconds(msg.special_roulette_start_date).ToLocalTime();
            DateTime roulletEndTime = startTime.AddSeconds(msg.special_roulette_end_date).ToLocalTime();
            _specialSecondContentsLabel.text = Util.Text.StringFormat(roulletStartTime.Year.ToString(), ".", roulletStartTime.Month.ToString(), ".", roulletStartTime.Day.ToString(), " ~ ", roulletEndTime.Year.ToString(), ".", roulletEndTime.Month.ToString(), ".", roulletEndTime.Day.ToString());

            // The span equals the remaining seconds, apart from the gap between the two Now reads.
            // Example: 90000 s is 1 day 1 hour and shows 1 day, 5400 s shows 1 hour, 1800 s shows
            // 30 minutes, and anything under 60 s shows 0 minutes.
            DateTime localTimeLeft = DateTime.Now.AddSeconds(msg.special_roulette_remain_time);
            TimeSpan totalTimeLeft = localTimeLeft - DateTime.Now;
            if (totalTimeLeft.Days >= 1)
            {
                _specialRewardTimeLeftLabel.text = Util.Localize.GetLocalizeText("DaysLeft", totalTimeLeft.Days);
            }
            else if (totalTimeLeft.Hours >= 1)
            {
                _specialRewardTimeLeftLabel.text = Util.Localize.GetLocalizeText("HoursLeft", totalTimeLeft.Hours);
            }
            else
            {
                _specialRewardTimeLeftLabel.text = Util.Localize.GetLocalizeText("MinsLeft", totalTimeLeft.Minutes);
            }

            _specialRouletteIndex = msg.special_roulette_index;
            TableSpecialRouletteRewardData tableData = TableSpecialRouletteReward.GetData(_specialRouletteIndex);

            // Only creature and creature-item rewards get a portrait; for other types both hidden
            // portraits stay as they are.
            switch (tableData.rewardItem)
            {
                case ItemType.Creature:
                    {
                        _specialRewardCreaturePortrait.gameObject.SetActive(true);
                        _specialRewardCreaturePortrait.InitSlot();
                        _specialRewardCreaturePortrait.SetPortraitFromTableIndex(tableData.rewardItemNo);
                    }
                    break;

                case ItemType.CreatureItem:
                    {
                        _specialRewardItemPortrait.gameObject.SetActive(true);
                        _specialRewardItemPortrait.InitSlot();
                        _specialRewardItemPortrait.SetPortraitFromTableIndex(tableData.rewardItemNo);
                    }
                    break;
            }

            _specialRoulettePoint = msg.server_special_roulette_point;

            _specialRewardPointLabel.text = Util.Text.StringFormat(_specialRoulettePoint.ToString(), "/", tableData.buyPoint.ToString(), "P");
            _specialRewardPointProgressBar.enabled = true;
            _specialRewardGetEffect.SetActive(false);
            _specialRewardButtonBackground.GetComponent<UISprite>().spriteName = "WorldMap_bg_01";
            // Gauge fill is the points over the table's buy point, as a percentage. Example: 30 of
            // 120 gives 25, so a full width of 200 becomes 50. At 100 or more the bar is full and
            // the effect and alternate background are used. With a buy point of 0 and positive
            // points, the float division gives infinity and takes the full branch.
            float pointRatio = _specialRoulettePoint / (float)tableData.buyPoint * 100.0f;
            if (100.0f <= pointRatio)
            {
                _specialRewardPointProgressBar.width = _pointProgressBarMaxSize;
                _specialRewardGetEffect.SetActive(true);
                _specialRewardButtonBackground.GetComponent<UISprite>().spriteName = "WorldMap_bg_06";
            }
            else
            {
                _specialRewardPointProgressBar.width = (int)(_pointProgressBarMaxSize * (pointRatio / 100.0f));
            }
            // With no points the bar sprite is disabled rather than drawn at zero width.
            if (0 >= _specialRoulettePoint)
            {
                _specialRewardPointProgressBar.enabled = false;
            }
            
            // Pieces are filled like the basic wheel, up to the first None. Here portraits and
            // tickets take their index from rouletteItemNoList and their count from
            // rouletteItemAmountList.
            for (int i = 0; i < tableData.rouletteItemTypeList.Count; ++i)
            {
                ItemType itemType = tableData.rouletteItemTypeList[i];
                if (ItemType.None == itemType)
                {
                    break;
                }

                _specialRewardIconArray[i].gameObject.SetActive(true);
                switch (itemType)
                {
                    case ItemType.Creature:
                        {
                            _specialRewardIconArray[i].gameObject.SetActive(false);
                            UI.RemoveAllChildObject(UI.GetUIChildList<Transform>(_specialTurnTableChildParts[i])[(int)TurnTableChildParts.Portrait]);
                            IconPortrait iconPortrait = ResourceLoader.CreatePrefab("UI", "Portrait.prefab", UI.GetUIChildList<Transform>(_specialTurnTableChildParts[i])[(int)TurnTableChildParts.Portrait]).GetComponent<IconPortrait>();
                            iconPortrait.InitSlot();
                            iconPortrait.SetPortraitFromTableIndex(tableData.rouletteItemNoList[i]);
                            _specialRewardValueArray[i].text = Util.Text.StringFormat("x", tableData.rouletteItemAmountList[i].ToString());
                        }
                        break;

                    case ItemType.CreatureItem:
                        {
                            _specialRewardIconArray[i].gameObject.SetActive(false);
                            UI.RemoveAllChildObject(UI.GetUIChildList<Transform>(_specialTurnTableChildParts[i])[(int)TurnTableChildParts.Portrait]);
                            ItemPortrait iconPortrait = ResourceLoader.CreatePrefab("UI", "ItemPortrait.prefab", UI.GetUIChildList<Transform>(_specialTurnTableChildParts[i])[(int)TurnTableChildParts.Portrait]).GetComponent<ItemPortrait>();
                            iconPortrait.InitSlot();
                            iconPortrait.SetPortraitFromTableIndex(tableData.rouletteItemNoList[i]);
                            _specialRewardValueArray[i].text = Util.Text.StringFormat("x", tableData.rouletteItemAmountList[i].ToString());
                        }
                        break;

                    case ItemType.GachaTicket:
                    case ItemType.ItemGachaTicket:
                        _specialRewardIconArray[i].spriteName = TableShop.GetProductImage(tableData.rouletteItemNoList[i]);
                        _specialRewardValueArray[i].text = Util.Text.StringFormat("x", tableData.rouletteItemAmountList[i].ToString());
                        break;

                    // Retry pieces show a localized word instead of a count.
                    case ItemType.RetryRoulette:
                        _specialRewardIconArray[i].spriteName = Util.GameContents.GetItemTypeSpriteName(itemType);
                        _specialRewardValueArray[i].text = Localization.Get("Retry");
                        break;

                    default:
                        _specialRewardIconArray[i].spriteName = Util.GameContents.GetItemTypeSpriteName(itemType);
                        _specialRewardValueArray[i].text = Util.Text.StringFormat("x", tableData.rouletteItemAmountList[i].ToString());
                        break;
                }

                // Each piece shows its point value with a "P" suffix, or nothing when the value is
                // zero or negative.
                if (0 < tableData.rouletteItemPointList[i])
                {
                    _specialPointArray[i].text = Util.Text.StringFormat(tableData.rouletteItemPointList[i].ToString(), "P");
                }
                else
                {
                    _specialPointArray[i].text = string.Empty;
                }
            }
        }

        private void UpdateSpecialRoulette(Response msg)
        {
            // Same as SetSpecialRoulette, except that it leaves the pieces and the reward
            // portraits alone.
            if (0 >= msg.special_roulette_remain_time)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_SpecialRouletteRestrict", false);

                return;
            }

            _selectRouletteButtonSprite.transform.localPosition = _changeSpecialRouletteButton.transform.localPosition;
            _selectRouletteButtonSprite.SetActive(true);

            _basicRouletteGroup.SetActive(false);
            _specialRouletteGroup.SetActive(true);

            _isRetrySpecialRoulette = msg.free_special_roulette;
            _specialFreeStartButton.gameObject.SetActive(_isRetrySpecialRoulette);
            _specialStartButton.gameObject.SetActive(false == _isRetrySpecialRoulette);

            DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            DateTime roulletStartTime = startTime.AddSeconds(msg.special_roulette_start_date).ToLocalTime();
            DateTime roulletEndTime = startTime.AddSeconds(msg.special_roulette_end_date).ToLocalTime();
            _specialSecondContentsLabel.text = Util.Text.StringFormat(roulletStartTime.Year.ToString(), ".", roulletStartTime.Month.ToString(), ".", roulletStartTime.Day.ToString(), " ~ ", roulletEndTime.Year.ToString(), ".", roulletEndTime.Month.ToString(), ".", roulletEndTime.Day.ToString());

            DateTime localTimeLeft = DateTime.Now.AddSeconds(msg.special_roulette_remain_time);
            TimeSpan totalTimeLeft = localTimeLeft - DateTime.Now;
            if (totalTimeLeft.Days >= 1)
            {
                _specialRewardTimeLeftLabel.text = Util.Localize.GetLocalizeText("DaysLeft", totalTimeLeft.Days);
            }
            else if (totalTimeLeft.Hours >= 1)
            {
                _specialRewardTimeLeftLabel.text = Util.Localize.GetLocalizeText("HoursLeft", totalTimeLeft.Hours);
            }
            else
            {
                _specialRewardTimeLeftLabel.text = Util.Localize.GetLocalizeText("MinsLeft", totalTimeLeft.Minutes);
            }

            _specialRouletteIndex = msg.special_roulette_index;
            TableSpecialRouletteRewardData tableData = TableSpecialRouletteReward.GetData(_specialRouletteIndex);

            _specialRoulettePoint = msg.server_special_roulette_point;

            _specialRewardPointLabel.text = Util.Text.StringFormat(_specialRoulettePoint.ToString(), "/", tableData.buyPoint.ToString(), "P");
            _specialRewardPointProgressBar.enabled = true;
            _specialRewardGetEffect.SetActive(false);
            _specialRewardButtonBackground.GetComponent<UISprite>().spriteName = "WorldMap_bg_01";
            float pointRatio = _specialRoulettePoint / (float)tableData.buyPoint * 100.0f;
            if (100.0f <= pointRatio)
            {
                _specialRewardPointProgressBar.width = _pointProgressBarMaxSize;
                _specialRewardGetEffect.SetActive(true);
                _specialRewardButtonBackground.GetComponent<UISprite>().spriteName = "WorldMap_bg_06";
            }
            else
            {
                _specialRewardPointProgressBar.width = (int)(_pointProgressBarMaxSize * (pointRatio / 100.0f));
            }
            if (0 >= _specialRoulettePoint)
            {
                _specialRewardPointProgressBar.enabled = false;
            }
        }

        private void ApplyRouletteReward(Response msg)
        {
            // Each reward in the server list is shown in turn, and a null list throws. Plain
            // currency rewards are not added to StorageUser here; on the spin path,
            // ResponseBuyRoulette has already set the balances from the server totals.
            ItemType itemType = ItemType.None;
            PortraitPopup portraitPopup = null;
            for (int i = 0; i < msg.rewards.Count; ++i)
            {
                itemType = (ItemType)msg.rewards[i].type;
                switch (itemType)
                {
                    case ItemType.GachaTicket:
                        {
                            // A gacha ticket becomes a creature built from the reward's creature
                            // fields. MainUIView.OpenRoulettePopup is registered as the direction
                            // popup's close-after callback.
                            CreatureData creatureData = new CreatureData(msg.rewards[i].creature.creature_id
                                                                         , msg.rewards[i].creature.creature_data_id
                                                                         , msg.rewards[i].creature.level
                                                                         , msg.rewards[i].creature.skill_level
                                                                         , msg.rewards[i].creature.exp
                                                                         , msg.rewards[i].creature.plus_level
                                                                         , msg.rewards[i].creature.plus_bonus_rate
                                                                         , false
                                                                         , 0, 0, 0, 0, 0, 0, 0, 0);
                            GambleDirectionPopup popup = (GambleDirectionPopup)PopupBase.GetPopup(PopupUINo.GambleDirectionPopup);
                            popup.OpenDirection(GambleType.NoRetry, creatureData, 0);
                            _rewardCreatureData = creatureData;
                            popup.SetCloseAfterFunc(((MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView)).OpenRoulettePopup);
                            GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
                        }
                        break;
                    case ItemType.ItemGachaTicket:
                        {
                            // Item tickets follow the same flow with an item built from the
                            // reward's item fields, passing -1 to the direction where the creature
                            // path passes 0.
                            ItemData itemData = new ItemData(msg.rewards[i].item.item_id, msg.rewards[i].item.item_data_id, msg.rewards[i].item.level, msg.rewards[i].item.exp,
                                                        msg.rewards[i].item.option_data_id, msg.rewards[i].item.item_lock);

                            ItemGambleDirectionPopup popup = (ItemGambleDirectionPopup)PopupBase.GetPopup(PopupUINo.ItemGambleDirectionPopup);
                            popup.OpenDirection(GambleType.NoRetry, itemData, -1);
                            _rewardItemData = itemData;
                            popup.SetCloseAfterFunc(((MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView)).OpenRoulettePopup);
                            GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
                        }
                        break;
                    case ItemType.Creature:
                        {
                            // Creature rewards open the small portrait popup, with a title that
                            // depends on the open wheel. The table index is kept for a later info
                            // popup.
                            portraitPopup = (PortraitPopup)PopupBase.GetPopup(PopupUINo.PortraitSmallPopup);
                            portraitPopup.OpenPopup(true);
                            if (RouletteType.BasicRoulette == _rouletteType)
                            {
                                portraitPopup.SetPopupLabel("Title_RouletteUse", "Cont_SpecialRouletteAcquire", string.Empty, false);
                            }
                            else
                            {
                                portraitPopup.SetPopupLabel("Title_SpecialRouletteUse", "Cont_SpecialRouletteAcquire", string.Empty, false);
                            }
                            _rewardTableIndex = msg.rewards[i].creature.creature_data_id;
                            portraitPopup.SetPortraitFromTable(msg.rewards[i].creature.creature_data_id);
                            GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
                        }
                        break;

                    case ItemType.CreatureItem:
                        {
                            portraitPopup = (PortraitPopup)PopupBase.GetPopup(PopupUINo.PortraitSmallPopup);
                            portraitPopup.OpenPopup(true);
                            if (RouletteType.BasicRoulette == _rouletteType)
                            {
                                portraitPopup.SetPopupLabel("Title_RouletteUse", "Cont_SpecialRouletteAcquire", string.Empty, false);
                            }
                            else
                            {
                                portraitPopup.SetPopupLabel("Title_SpecialRouletteUse", "Cont_SpecialRouletteAcquire", string.Empty, false);
                            }
                            _rewardTableIndex = msg.rewards[i].item.item_data_id;
                            // Tapping the item slot opens item details built from
                            // _rewardTableIndex.
                            portraitPopup.SetSlotCallfunc(OpenItemPopupForPortratPopup);
                            portraitPopup.SetPortraitFromTableItem(msg.rewards[i].item.item_data_id);
                            GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
                        }
                        break;

                    case ItemType.RetryRoulette:
                        // A retry result returns at once, so any rewards listed after it are not
                        // shown.
                        return;

                    default:
                        {
                            string msgStirng = Localization.Get("Cont_SpecialRouletteAcquire");
                            // Gold that would reach the cap switches to the cannot-take text.
                            // Example: cap 1000, gold 950, reward 100 gives 1050 >= 1000. Only the
                            // basic wheel uses that text; the special wheel always passes the
                            // acquire key.
                            if (ItemType.Gold == itemType && TableInitData.GetUserGoldMaxLimit(1) <= GSingleton<StorageUser>.instance.gold + msg.rewards[i].value)
                            {
                                msgStirng = Localization.Get("Cont_CannotTakeGold");
                            }
                            portraitPopup = (PortraitPopup)PopupBase.GetPopup(PopupUINo.PortraitSmallPopup);
                            portraitPopup.OpenPopup(true);
                            if (RouletteType.BasicRoulette == _rouletteType)
                            {
                                portraitPopup.SetPopupLabel("Title_RouletteUse", msgStirng, string.Empty, false);
                            }
                            else
                            {
                                portraitPopup.SetPopupLabel("Title_SpecialRouletteUse", "Cont_SpecialRouletteAcquire", string.Empty, false);
                            }
                            string sprite = Util.GameContents.GetItemTypeSpriteName(itemType);
                            // The reward value is shown as the count next to the type's sprite.
                            portraitPopup.SetSlotFromSprite(Util.GameContents.GetItemTypeSpriteName(itemType), msg.rewards[i].value);
                            portraitPopup.RefreshPortrait(1);
                        }
                        break;
                }
            }
        }

        private void OpenCreaturePopupForPortraitPopup()
        {
            // Opens creature details for the stored reward table index, with id -1 and level 1.
            CreaturePopup popup = (CreaturePopup)PopupBase.GetPopup(PopupUINo.CreaturePopup);
            popup.OpenPopup(new CreatureData(-1, _rewardTableIndex, 1, 1, 0, 0, 0, false, 0, 0, 0, 0, 0, 0, 0, 0), CreaturePopupStyle.LAYOUT_INFO);
        }

        private void OpenItemPopupForPortratPopup()
        {
            // Item counterpart, built from _rewardTableIndex with id -1 and level 1.
            ItemPopup popup = (ItemPopup)PopupBase.GetPopup(PopupUINo.ItemPopup);
            popup.OpenPopup(new ItemData(-1, _rewardTableIndex, 1, 0, 0, false), true, ItemPopupStyle.INFO, ITEMPOPUP_SIMPLEINFO_TYPE.INFO);
        }

        // 일반 룰렛 회전 시작
        private void StartBasicRoulette()
        {
            // A free spin sends DAILY_ROULETTE directly. Otherwise LackGoodsCheck on the gem
            // product decides: false leads to the not-enough popup, whose confirm calls
            // EnterGoldShop; true leads to a confirmation, whose confirm buys the spin.
            if (GSingleton<StorageUser>.instance.isFreeDailyRoulette)
            {
                Request msg = new Request();
                msg.serial = 1;

                NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.DAILY_ROULETTE, msg, ResponseFreeRolette);
            }
            else
            {
                if (!Util.GameContents.LackGoodsCheck(TableInitCost.GetUseRouletteGem(1)))
                {
                    // 골드를 사용해야 이용 가능합니다.
                    GlobalSystemPopup.OpenPopup();
                    GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGold", true);
                    GlobalSystemPopup.SetConfirmationFunc(EnterGoldShop);
                }
                else
                {
                    GlobalSystemPopup.OpenPopup();
                    GlobalSystemPopup.SetPopup("Title_Caution", "Cont_UseGemNotification", true);
                    GlobalSystemPopup.SetConfirmationFunc(GetGoldRoulette);
                }
            }
        }

        private void GetGoldRoulette()
        {
            // The purchase result goes to ResponseBuyRoulette, which arms the spin.
            GSingleton<PurchaseManager>.instance.ProductBuy(TableInitCost.GetUseRouletteGem(1), ResponseBuyRoulette);
        }

        // 스페셜 룰렛 회전 시작
        private void StartSpecialRoulette()
        {
            // Retry spins buy the retry product with no balance check. Normal spins check the
            // special gem product first and stop with a not-enough-gem popup, whose confirm calls
            // EnterGemShop.
            int useGem = 0;
            if (_isRetrySpecialRoulette)
            {
                useGem = TableInitCost.GetRetrySpecialRoulette(1);
            }
            else
            {
                useGem = TableInitCost.GetUseSpecialRouletteGem(1);
                if (!Util.GameContents.LackGoodsCheck(useGem))
                {
                    GlobalSystemPopup.OpenPopup();
                    GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGem", true);
                    GlobalSystemPopup.SetConfirmationFunc(EnterGemShop);

                    return;
                }
            }

            GSingleton<PurchaseManager>.instance.ProductBuy(useGem, ResponseBuyRoulette);
        }

        private void OpenSpecialRouletteCheckPopup()
        {
            // Retry spins start without confirmation. Otherwise the confirmation text carries the
            // cost, and when gold already meets the cap a notice is appended after a blank line.
            if (_isRetrySpecialRoulette)
            {
                StartSpecialRoulette();
            }
            else
            {
                string msg = Util.Localize.GetLocalizeText("Cont_SpecialRouletteUseExplain", TableShop.GetBuyCostAmount(TableInitCost.GetUseSpecialRouletteGem(1)));
                if (TableInitData.GetUserGoldMaxLimit(1) <= GSingleton<StorageUser>.instance.gold)
                {
                    msg = Util.Text.StringFormat(msg, "\n\n", Localization.Get("Cont_CannotAcquiredGold"));
                }
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", msg, true);
                GlobalSystemPopup.SetConfirmationFunc(StartSpecialRoulette);
            }
        }

        private void ResponseFreeRolette(Response msg)
        {
            // The free flag is cleared locally before the spin is armed, so later view refreshes
            // show the paid button. Then the main view's special box is refreshed if that view
            // exists.
            GSingleton<StorageUser>.instance.isFreeDailyRoulette = false;
            ResponseBuyRoulette(msg);

            MainUIView mainUIView = (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);
            if (null != mainUIView)
            {
                mainUIView.RefreshSpecialBox();
            }
        }

        // 룰렛 회전 준비
        private void ResponseBuyRoulette(Response msg)
        {
            // The response is kept for the end of the spin. Input is locked (back key, cancel,
            // wheel switches and the open wheel's buttons), and ReductionRotation re-enables all
            // of it.
            _responseMSG = msg;

            ContentsViewBase._backController.isNotBackKey = true;
            _cancelButton.isEnabled = false;
            _changeBasicRouletteButton.isEnabled = false;
            _changeSpecialRouletteButton.isEnabled = false;
            if (RouletteType.BasicRoulette == _rouletteType)
            {
                _basicStartButton.isEnabled = false;
                _basicFreeStartButton.isEnabled = false;
            }
            else
            {
                _specialStartButton.isEnabled = false;
                _specialFreeStartButton.isEnabled = false;
                _specialRewardButton.isEnabled = false;
                _specialRewardInfoButton.isEnabled = false;
            }

            // Old highlights are cleared, and the plate, animator and target are chosen from the
            // open wheel. The basic wheel uses roulette_reward_no; the special wheel uses
            // special_roulette_reward_no.
            if (RouletteType.BasicRoulette == _rouletteType)
            {
                for (int i = 0; i < _basicBackgroundArray.Length; ++i)
                {
                    _basicBackgroundArray[i].SetActive(false);
                }
                _rotaryPlate = _basicTurnTableGroup;
                _leafAnimator = _basicBackgroundAnimator;
                _targetIndex = msg.roulette_reward_no;
            }
            else
            {
                for (int i = 0; i < _specialBackgroundArray.Length; ++i)
                {
                    _specialBackgroundArray[i].SetActive(false);
                }
                _rotaryPlate = _specialTurnTableGroup;
                _leafAnimator = _specialBackgroundAnimator;
                _targetIndex = msg.special_roulette_reward_no;
            }
            _targetAngle = _targetIndex * _angle;
            
            // The spin plan is derived from the frame rate. At 60 fps: 240 deceleration frames, a
            // starting step of 720 / 60 = 12 by integer division, a drop of 0.05 per frame, and an
            // animator drop of 4 / 240 per frame.
            _reductionRotationCount = GSingleton<FpsManager>.instance.gameFPS * 4;
            _correctionAngle = 0.0f;
            _criteriaAngle = 720 / GSingleton<FpsManager>.instance.gameFPS;
            _rotateVec.z = _criteriaAngle;
            _reductionAngel = _criteriaAngle / _reductionRotationCount;

            _leafAnimator.speed = _leafAnimationSpeed;
            _reductionSpeed = 4.0f / _reductionRotationCount;
            // Arms the first phase; Update takes over on the following frames.
            _isFixedRotation = true;
            _isRoulette = true;

            // Balances are replaced with the server's totals from the response.
            GSingleton<StorageUser>.instance.gem = msg.server_gem;
            GSingleton<StorageUser>.instance.gold = msg.server_gold;
            GSingleton<StorageUser>.instance.actionPoint = msg.server_ap;
            GSingleton<StorageUser>.instance.creaturePoint = msg.server_cp;
            GSingleton<StorageUser>.instance.battlePoint = msg.server_bp;

            // 사운드 플레이 
            Util.SOUND.PlaySound(_p_audio, _roulettePlaySound, false);
        }

        private void GetSpecialPointReward()
        {
            // Client-side check against the table's buy point before asking the server.
            if ( TableSpecialRouletteReward.GetBuyPoint(_specialRouletteIndex) > _specialRoulettePoint)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "kInsufficientRoulettePoint", false);

                return;
            }

            // 포인트를 루복으로 사용하지 않기 때문에 단지 리스폰스를 수신하도록 한다.
            Request msg = new Request();
            msg.serial = 1;

            // The reply is handled by ResponseSpecialPointReward.
            NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.BUY_SPECIAL_ROULETTE_ITEM, msg, ResponseSpecialPointReward);
        }

        private void ResponseSpecialPointReward(Response msg)
        {
            // This error code shows the period-restricted caution and leaves the gauge as it was.
            if (msg.error_code == 520)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_SpecialRouletteRestrict", false);

                return;
            }

            // The gauge is refreshed with the same steps as SetSpecialRoulette, using the wheel
            // index stored earlier. The rewards are then shown directly, without a spin.
            TableSpecialRouletteRewardData tableData = TableSpecialRouletteReward.GetData(_specialRouletteIndex);

            _specialRoulettePoint = msg.server_special_roulette_point;

            _specialRewardPointLabel.text = Util.Text.StringFormat(_specialRoulettePoint.ToString(), "/", tableData.buyPoint.ToString(), "P");
            _specialRewardPointProgressBar.enabled = true;
            _specialRewardGetEffect.SetActive(false);
            _specialRewardButtonBackground.GetComponent<UISprite>().spriteName = "WorldMap_bg_01";
            float pointRatio = _specialRoulettePoint / (float)tableData.buyPoint * 100.0f;
            if (100.0f <= pointRatio)
            {
                _specialRewardPointProgressBar.width = _pointProgressBarMaxSize;
                _specialRewardGetEffect.SetActive(true);
                _specialRewardButtonBackground.GetComponent<UISprite>().spriteName = "WorldMap_bg_06";
            }
            else
            {
                _specialRewardPointProgressBar.width = (int)(_pointProgressBarMaxSize * (pointRatio / 100.0f));
            }
            if (0 >= _specialRoulettePoint)
            {
                _specialRewardPointProgressBar.enabled = false;
            }

            ApplyRouletteReward(msg);
        }

        // 일반 룰렛 창 열기
        private void OpenBasicRoulette()
        {
            // The basic view is switched locally, without a server request.
            _rouletteType = RouletteType.BasicRoulette;
            SetBasicRoulette();
        }

        // 스페셜 룰렛 창 열기
        private void OpenSpecialRoulette()
        {
            // The type is set before the request, so SetPopup builds the special wheel when time
            // remains and falls back to basic otherwise.
            _rouletteType = RouletteType.SpecialRoulette;

            Request msg = new Request();
            msg.serial = 1;

            NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.GET_SPECIAL_ROULETTE_INFO, msg, SetPopup);
        }

        private void OpenCreatureInfoPopup()
        {
            // Zero or the initial -1 means no special wheel has been loaded yet.
            if ( 0 >= _specialRouletteIndex )
            {
                return;
            }

            TableSpecialRouletteRewardData tableData = TableSpecialRouletteReward.GetData(_specialRouletteIndex);

            switch (tableData.rewardItem)
            {
                case ItemType.Creature:
                    {
                        // The creature path needs the portrait to hold data and uses the
                        // portrait's table index, while the item path uses the table's reward
                        // number directly. Other reward types do nothing.
                        if (null == _specialRewardCreaturePortrait.creatureData)
                        {
                            break;
                        }

                        CreatureData creatureData = new CreatureData(-1, _specialRewardCreaturePortrait.creatureTableIndex, 1, 1, 0, 0, 0, false, 0, 0, 0, 0, 0, 0, 0, 0);
                        CreaturePopup creaturePopup = PopupBase.GetPopup(PopupUINo.CreaturePopup).GetComponent<CreaturePopup>();
                        creaturePopup.OpenPopup(creatureData, CreaturePopupStyle.LAYOUT_CREATUREBOOK);
                    }
                    break;

                case ItemType.CreatureItem:
                    {
                        ItemData itemData = new ItemData(-1, tableData.rewardItemNo, 1, 1, 0, false);
                        ItemPopup itemPopup = PopupBase.GetPopup(PopupUINo.ItemPopup).GetComponent<ItemPopup>();
                        itemPopup.OpenPopup(itemData, true, ItemPopupStyle.INFO, ITEMPOPUP_SIMPLEINFO_TYPE.INFO);
                    }
                    break;
            }
        }
    }
}
