/*
 * Plays a timed upgrade reveal for one creature, styled NORMAL, GREAT or SUPER. OpenDirection
 * clones the background prefab, caches its nodes by child index and starts two coroutines
 * together: RunAni for the animation, text, effects and sounds of each type, and DirectionGage for
 * a gauge that counts the gained experience through creature levels. Both lead to
 * ResultGambleDirection, reached when RunAni ends after about 6.5 s or earlier through Done or
 * Escape via StartEndDirection. It removes the main effect, fades to black, restores the music,
 * destroys the clone, may open the creature popup at max level, and closes.
 */
using UnityEngine;
using System.Collections;
using creatures;
using static creatures.Response;

namespace Creatures
{
    public class UpgradeDirectionPopup : PopupBase
    {
        /// <summary>
        /// These values are passed to GetPart in OnInitialize to fetch the clone parent and the
        /// skip button.
        /// </summary>
        public enum ChildParts
        {
            Direction = 3,
            Done = 4,
        }

        /// <summary>
        /// Each OpenDirection clones _upgradeBg under this parent. The clone is kept in
        /// _upgradebg_01 and destroyed in ResultGambleDirection.
        /// </summary>
        private GameObject _directionParent = null;
        /// <summary>
        /// Skip button, hidden at open and shown by RunAni one second in, unless the tutorial
        /// direction is open.
        /// </summary>
        private UIButton _done = null;
        public GameObject _upgradeBg = null;

        public AudioClip _gacha_levelup = null;
        public AudioClip _gacha_result_01 = null;
        public AudioClip _gacha_result_02 = null;
        public AudioClip _gacha_result_03 = null;

        private GameObject _renderTex_01 = null;
        private AudioSource _bgm_01 = null;
        private AudioSource _p_audio = null;
        private GameObject _upgradebg_01 = null;
        private GameObject _upGrade = null;
		/// <summary>
		/// Node that receives the lower effect prefab, which is spawned hidden and shown late in
		/// RunAni.
		/// </summary>
		private GameObject _effLower = null;
        private GameObject _illust = null;
		/// <summary>
		/// Type label and its background label, both set to the type name in RunAni.
		/// </summary>
		private UILocalize _upgrade_text = null;
		private UILocalize _upgrade_text_bg = null;
		private GameObject _upgrade_gague = null;
		private GameObject _upgrade_gague_bg = null;
		private GameObject _upgrade_gague_level = null;
		private GameObject _upgrade_gague_level_shadow = null;
		private GameObject _upgrade_gague_exp = null;

        private CreatureData _target = null;
        /// <summary>
        /// Experience to count into the gauge, already multiplied by the rate for the upgrade type.
        /// </summary>
        private float _gainExp = 0;
        private UpgradeType _upgradeType = UpgradeType.NORMAL_UPGRADE;

        public override void OnInitialize()
        {
            transform.GetComponent<BoxCollider>().enabled = true;

            _directionParent = GetPart<GameObject>(ChildParts.Direction);
            
            _done = GetPart<UIButton>(ChildParts.Done);
            // Clearing first means StartEndDirection is registered only once, even if
            // initialization runs again.
            _done.onClick.Clear();
            EventDelegate.Add(_done.onClick, StartEndDirection);
        }
        
        void Update()
		{
			// Escape skipping is off while the tutorial gamble direction is open, and whenever
			// Done is hidden. So it never fires before RunAni shows Done, after
			// ResultGambleDirection hides it, or during the tutorial direction.
			if(MonoSingleton<TutorialHandler>.instance.isOpenGambleDirection)
			{
				return;
			}

			if(!_done.gameObject.activeSelf)
			{
				return;
			}
			
			// Only on these platforms does Escape act as the skip, and it takes the same path as
			// clicking Done.
			if(Application.platform == RuntimePlatform.Android 
         		|| Application.platform == RuntimePlatform.WindowsPlayer
           			|| Application.platform == RuntimePlatform.WindowsEditor)
			{
				if(Input.GetKeyUp(KeyCode.Escape))
				{
					StartEndDirection();
				}
			}
		}
		
		public void OpenDirection(CreatureData target, UpgradeType type, int gainExp)
		{
            base.OpenPopup(false);
			// The back key stays disabled for the whole show; ClosePopup enables it again.
			ContentsViewBase._backController.isNotBackKey = true;

			_target = target;

            _done.gameObject.SetActive(false);

			int rate = TableInitData.GetEnforceRateTableNo(1);

			// Multiplier by type: GREAT 1.5, SUPER 2.0, and 1 for anything else. For example,
			// gainExp 50 with SUPER gives _gainExp 100.
			float gainRate = 1;

            if (type == UpgradeType.GREAT_UPGRADE)
            {
				gainRate = (float)1.5;
            }
            else if (type == UpgradeType.SUPER_UPGRADE)
            {
				gainRate = (float)2.0;
            }

			_gainExp = gainExp * gainRate;
            _upgradeType = type;

            // Canvus Parent
			_upgradebg_01 = NGUITools.AddChild(_directionParent, _upgradeBg);
			
			// Screen Fade
			Color colFrom = new Color(1.0F, 1.0F, 1.0F, 1.0F);
			Color colTo = new Color(1.0F, 1.0F, 1.0F, 0.0F);
			// Starts on opaque white and fades to clear over one second, revealing the freshly
			// cloned background.
			MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 1.0f);
			
			// Start Animation
			
			_bgm_01 = GameObject.Find("BGM").gameObject.transform.GetComponent<AudioSource>();
			_p_audio = transform.GetComponent<AudioSource>();
			// These lookups depend on the prefab's order. Child 3 is the animated group, whose
			// child 0 is the upgrade panel, and child 1 is the lower effect node. The panel's
			// child 0 is the type label (background label as its child 0), and child 1 is the
			// gauge, with background, level and exp as children 0 to 2.
			Transform _trans = _upgradebg_01.transform.GetChild(3).transform;
			_upGrade = _trans.GetChild(0).gameObject;
			_effLower = _upgradebg_01.transform.GetChild(1).gameObject;
			_illust = _upgradebg_01.transform.Find("Creature_Obj").gameObject.transform.GetChild(0).gameObject;
			
			Transform _upgragecontrol = _upGrade.transform;

			_upgrade_text = _upgragecontrol.GetChild(0).transform.GetComponent<UILocalize>();
			_upgrade_text_bg = _upgrade_text.transform.GetChild(0).transform.GetComponent<UILocalize>();

			_upgrade_gague = _upgragecontrol.GetChild(1).gameObject;
			_upgrade_gague_bg = _upgrade_gague.transform.GetChild(0).gameObject;
			_upgrade_gague_level = _upgrade_gague.transform.GetChild(1).gameObject;
			_upgrade_gague_level_shadow = _upgrade_gague_level.transform.GetChild(0).gameObject;
			_upgrade_gague_exp = _upgrade_gague.transform.GetChild(2).gameObject;

			// Both coroutines are started by name so that StartEndDirection can stop them with the
			// same strings.
			StartCoroutine("RunAni");
			StartCoroutine("DirectionGage");
		}

		IEnumerator DirectionGage()
		{
			UISprite gage = _upgrade_gague.GetComponent<UISprite>();
			UILabel level = _upgrade_gague_level.GetComponent<UILabel>();
			UILabel levelShadow = _upgrade_gague_level_shadow.GetComponent<UILabel>();
			UILabel exp = _upgrade_gague_exp.GetComponent<UILabel>();
			
			// Reads the normal level values (level, curLevelExp and the exp table), and the gauge
			// first shows the stored state unchanged.
			int curLevel = _target.level;
			int maxLevel = TableCreature.GetMaxLevel ( _target.tableIndex );
			float curExp = _target.curLevelExp;
			float nextExp = TableCreature.GetExpFromExpTable(_target.tableIndex, _target.level);
			
			int tableIndex = _target.tableIndex;
			
			gage.fillAmount = (float)curExp / nextExp;
			exp.text = string.Format("{0}/{1}", (int)curExp, (int)nextExp);
			level.text = curLevel.ToString();
			levelShadow.text = curLevel.ToString();

			// Holds the stored values for two seconds while the type animation starts, before
			// counting.
			yield return new WaitForSeconds(2.0f);

			// -1 marks nothing to add. A non-positive gain is set to zero so the tick computed
			// below cannot go negative.
			float curGatherExp = -1;

			if(_gainExp > 0)
			{
				curGatherExp = _gainExp;
			}
			else
			{
				_gainExp = 0;
			}

			while(true)
			{
				// At or above the max level, the gauge is pinned full with MAX and the rest of the
				// gain is dropped, which ends the loop.
				if(maxLevel <= curLevel)
				{
					curGatherExp = -1;
					gage.fillAmount = 1;
					exp.text = string.Format("MAX");
				}
				else
				{
					gage.fillAmount = (float)curExp / nextExp;
					exp.text = string.Format("{0}/{1}", (int)curExp, (int)nextExp);
				}

				// The remainder is a float that the final tick uses up exactly, so the loop runs
				// until nothing at all is left.
				if(curGatherExp <= 0)
				{
					break;
				}

				// Adds half the total gain per second, truncated to a whole number, with at least
				// 1 per frame. For example, _gainExp 1200 with a 0.0167 s frame gives 10 per
				// frame, which finishes in about 120 frames, roughly 2 s.
				float expTick = (int)(Time.deltaTime * (_gainExp * 0.5f));

				if(expTick < 1)
				{
					expTick = 1;
				}

				// Clamps the final tick to the remaining gain, including any fractional
				// part.
				if((curGatherExp - expTick) < 0)
				{
					expTick = curGatherExp;
				}

				curExp = curExp + expTick;
				curGatherExp = curGatherExp - expTick;

				// At most one level is gained per frame. Experience above the threshold carries
				// over to later frames, and the threshold for the new level is read from the
				// table.
				if(curExp >= nextExp)
				{
					curExp = curExp - nextExp;

					++curLevel;
					level.text = curLevel.ToString();
					levelShadow.text = curLevel.ToString();
					nextExp = TableCreature.GetExpFromExpTable(tableIndex, curLevel); 
				}

				yield return 0;
			}
		}

		IEnumerator RunAni()
		{
			// Muted for the show; ResultGambleDirection sets the volume back to 0.5.
			_bgm_01.volume = 0.0f;

			_upgradebg_01.name = "upgrade_001";

			// Illust On
			_upGrade.SetActive(true);

			// The illustration sprite gets the creature's atlas and illustration name from its
			// table row.
			Util.ATLAS.ChangeAtlasWithSprite( 
           		_illust.transform.GetComponent<UISprite>(), 
           		TableCreature.GetIllustAtlasName(_target.tableIndex), 
           		TableCreature.GetIllustName(_target.tableIndex)) ;

			// effect_lower
			GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_powerup_02.prefab", _effLower.transform);
			creature_eff_02.SetActive(false);

			Color colFrom = new Color(1.0F, 1.0F, 1.0F, 1.0F);
			Color colTo = new Color(1.0F, 1.0F, 1.0F, 0.0F);

            #region UpgradeType

			// Each branch follows the same timeline. They differ in animator clip, label text,
			// gauge sprites, shake height (5 for GREAT, 10 for SUPER, none for NORMAL) and result
			// sound. NORMAL sets only the gauge background sprite.
			if (_upgradeType == UpgradeType.GREAT_UPGRADE)
			{
				_upgradebg_01.transform.GetChild(3).transform.GetComponent<Animator>().Play("ani_Upgrade_Bg_02");

				_upgrade_text.value = "GREAT";
				_upgrade_text_bg.value = "GREAT";
				_upgrade_gague.transform.GetComponent<UISprite>().spriteName = "img_gague_great";
				_upgrade_gague_bg.transform.GetComponent<UISprite>().spriteName = "img_gague_great_bg";

				yield return new WaitForSeconds(1);

				// ResultGambleDirection finds and destroys this effect by the name _gacha_eff_01.
				// It sits 90 units below the clone's origin.
				GameObject creature_eff_01 = ResourceLoader.CreatePrefab ("EffectCombat/", "eff_creature_powerup_01.prefab", _upgradebg_01.transform);
                creature_eff_01.name = "_gacha_eff_01";
                creature_eff_01.transform.localPosition = new Vector3(0, -90, 0);

				Util.SOUND.PlaySound(_p_audio, _gacha_levelup, true);

				// The vertical shake lasts 2.6 s, spanning the wait and the flash below.
				iTween.ShakePosition(_upgrade_gague , iTween.Hash("y", 5f,"time", 2.6f));

				// During the tutorial direction, Done stays hidden, so the show plays to its end.
				if (!MonoSingleton<TutorialHandler>.instance.isOpenDirection)
				{
					_done.gameObject.SetActive(true);
				}

				yield return new WaitForSeconds((float)2.4);

				// Pairs a fade to opaque white with a fade back to clear, then waits 0.5 s before
				// the result sound.
				MonoSingleton<Directors>.instance.ScreenColorTo(colTo, colFrom, 0.5f, 0.0f);
				MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.5f, 0.5f);

				yield return new WaitForSeconds((float)0.5);

				Util.SOUND.PlaySound(_p_audio, _gacha_result_02, true);
            }
            else if (_upgradeType == UpgradeType.SUPER_UPGRADE)
            {
                _upgradebg_01.transform.GetChild(3).transform.GetComponent<Animator>().Play("ani_Upgrade_Bg_03");

				_upgrade_text.value = "SUPER";
				_upgrade_text_bg.value = "SUPER";
				_upgrade_gague.transform.GetComponent<UISprite>().spriteName = "img_gague_super";
				_upgrade_gague_bg.transform.GetComponent<UISprite>().spriteName = "img_gague_super_bg";

				yield return new WaitForSeconds(1);

				GameObject creature_eff_01 = ResourceLoader.CreatePrefab ("EffectCombat/", "eff_creature_powerup_01.prefab", _upgradebg_01.transform);
				creature_eff_01.name = "_gacha_eff_01";
				creature_eff_01.transform.localPosition = new Vector3(0, -90, 0);
				
				Util.SOUND.PlaySound(_p_audio, _gacha_levelup, true);

				iTween.ShakePosition(_upgrade_gague , iTween.Hash("y", 10f, "time",2.6f));

				if (!MonoSingleton<TutorialHandler>.instance.isOpenDirection)
				{
					_done.gameObject.SetActive(true);
				}

				yield return new WaitForSeconds((float)2.4);
				
				MonoSingleton<Directors>.instance.ScreenColorTo(colTo, colFrom, 0.5f, 0.0f);
				MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.5f, 0.5f);
				
				yield return new WaitForSeconds((float)0.5);
				
				Util.SOUND.PlaySound(_p_audio, _gacha_result_03, true);
            }
            else
            {
                _upgradebg_01.transform.GetChild(3).transform.GetComponent<Animator>().Play("ani_Upgrade_Bg_01");

                _upgrade_text.value = "NORMAL";
				_upgrade_text_bg.value = "NORMAL";
				_upgrade_gague_bg.transform.GetComponent<UISprite>().spriteName = "img_gague_normal_bg";
				
				yield return new WaitForSeconds(1);

				GameObject creature_eff_01 = ResourceLoader.CreatePrefab ("EffectCombat/", "eff_creature_powerup_01.prefab", _upgradebg_01.transform);
				creature_eff_01.name = "_gacha_eff_01";
				creature_eff_01.transform.localPosition = new Vector3(0, -90, 0);
				
				Util.SOUND.PlaySound(_p_audio, _gacha_levelup, true);

				if (!MonoSingleton<TutorialHandler>.instance.isOpenDirection)
				{
					_done.gameObject.SetActive(true);
				}

				yield return new WaitForSeconds((float)2.4);
				
				MonoSingleton<Directors>.instance.ScreenColorTo(colTo, colFrom, 0.5f, 0.0f);
				MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.5f, 0.5f);
				
				yield return new WaitForSeconds((float)0.5);

                Util.SOUND.PlaySound(_p_audio, _gacha_result_01, true);
            }

			#endregion

			// Timeline: 1 + 2.4 + 0.5 + 0.5 + 2.1 = 6.5 s before the result starts on its own.
			yield return new WaitForSeconds((float)0.5);

			// The lower effect, created hidden at the start, appears now, 60 units below its
			// parent's origin.
			creature_eff_02.SetActive(true);
			creature_eff_02.transform.localPosition = new Vector3(0, -60, 0);

			yield return new WaitForSeconds((float)2.1);

            StartCoroutine("ResultGambleDirection");
        }

		private void StartEndDirection()
		{
			// Stopping by the names used in OpenDirection halts both the timeline and the gauge
			// count before the result tears the clone down.
			StopCoroutine("RunAni");
			StopCoroutine("DirectionGage");

			StartCoroutine("ResultGambleDirection");
		}
		
        private IEnumerator ResultGambleDirection()
        {
            // Hiding Done also turns off the Escape path in Update, so no further skip can start
            // the result again.
            _done.gameObject.SetActive(false);
            
            // sound
            AudioSource bgm_01 = GameObject.Find("BGM").gameObject.transform.GetComponent<AudioSource>();
            
            // Screen Fade
            Color colFrom = new Color(0.0F/255.0F, 0.0F/255.0F, 0.0F/255.0F, 0.0F);
            Color colTo = new Color(0.0F/255.0F, 0.0F/255.0F, 0.0F/255.0F, 1.0F);
            
            // Fades to opaque black and back. The 0.5 s wait lets the first fade run before the
            // music is restored and the clone destroyed.
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.5f, 0.0f);
            MonoSingleton<Directors>.instance.ScreenColorTo(colTo, colFrom, 0.5f, 0.5f);
            
            // Looks up the main effect by the name RunAni gave it and destroys it ahead of the
            // clone.
            Transform eff1 = _upgradebg_01.transform.Find("_gacha_eff_01");
            GameObject del_Eff1 = eff1.gameObject;
            Destroy(del_Eff1);

            yield return new WaitForSeconds((float)0.5);
            
            bgm_01.volume = 0.5f;

            Destroy(_upgradebg_01);

            // Outside the tutorial direction, a creature whose level has reached GetMaxLevel is
            // sent to its popup before this one closes.
            if (!MonoSingleton<TutorialHandler>.instance.isOpenDirection && _target.level >= TableCreature.GetMaxLevel(_target.tableIndex))
            {
                IsMaxLevelToBackView();
            }

            yield return new WaitForSeconds((float)0.5);
            
            ClosePopup();
            
            System.GC.Collect();
        }

        public override void ClosePopup()
        {
			// Every close leaves the tutorial direction flag false and the back key enabled,
			// undoing what OpenDirection set.
			if(MonoSingleton<TutorialHandler>.instance.isOpenDirection)
			{
				MonoSingleton<TutorialHandler>.instance.isOpenDirection = false;
			}

			ContentsViewBase._backController.isNotBackKey = false;

            base.ClosePopup();
        }

        private void IsMaxLevelToBackView()
        {
            // Records the max level for the creature's table row, pops the top open view, reopens
            // the one beneath it, and shows CreaturePopup. openViewList must hold at least two
            // views.
            GSingleton<DirectionFlags>.instance.AddMaxLevel(_target.tableIndex);
            GSingleton<StorageUser>.instance.creatureMaxLevelData.SetChangeBookData(_target.tableIndex);

            ContentsViewBase.openViewList.RemoveAt(ContentsViewBase.openViewList.Count - 1);
            ContentsViewBase.openViewList[ContentsViewBase.openViewList.Count - 1].OpenView();

            CreaturePopup popup = (CreaturePopup)PopupBase.GetPopup(PopupUINo.CreaturePopup);
            popup.OpenPopup(_target);
        }
    }
}
