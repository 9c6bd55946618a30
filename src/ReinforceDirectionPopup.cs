/*
 * Plays the full-screen reinforcement result sequence for a creature and then tears it down.
 * OpenDirection stores the base, sacrifice and reward creatures plus the outcome, then starts the
 * RunAni coroutine. RunAni instantiates the background prefab, fills its illustrations, runs timed
 * effects and sounds, and shows either the success or failure level digits. Both the natural end
 * of RunAni and a skip (Done button or Escape key) go through StartEndDirection, which stops
 * RunAni and runs ResultGambleDirection to fade out, destroy the background, restore the music and
 * close. The back-key block set on open is lifted in ClosePopup.
 */
using creatures;
using System;
using System.Collections;
using UnityEngine;

namespace Creatures
{
	public class ReinforceDirectionPopup : PopupBase
	{
	    public enum ChildParts
	    {
	        Direction = 3,
	        Done = 4
            
		}

        private GameObject _directionParent;
        private UIButton _done;

        private int _baseHp, _baseAttack, _baseDefense;
        private CreatureData _baseCreatureData;
        private int _sacrificeRarity;
        private CreatureData _sacrificeCreatureData;
        private int _rewardHp, _rewardAttack, _rewardDefense;
        private CreatureData _rewardCreatureData;
	    private bool _isReinforceSuccess;

        /// <summary>
        /// Prefab instantiated under the direction parent on each run; ResultGambleDirection later
        /// expects it to be that parent's first child.
        /// </summary>
        public GameObject _reinforceBg = null;
        public AudioClip _reinforce_start_01 = null;
        public AudioClip _reinforce_result_01 = null;
        public AudioClip _reinforce_result_02 = null;

        /// <summary>
        /// Whole percent shown in the failure text, derived from the raw value in OpenDirection.
        /// </summary>
        private int _bonusPercent;

        public override void OnInitialize()
		{
			GetComponent<BoxCollider>().enabled = true;

            _directionParent = GetPart<GameObject>(ChildParts.Direction);
            _done = GetPart<UIButton>(ChildParts.Done);
            // Clearing first keeps repeated initialisation from stacking several StartEndDirection
            // handlers on the Done button.
            _done.onClick.Clear();
            EventDelegate.Add(_done.onClick, StartEndDirection);
        }

		private void Update()
		{
			// While the tutorial holds the gamble direction open, or while Done is hidden (as it
			// is during any tutorial run), Escape cannot skip the sequence.
			if (MonoSingleton<TutorialHandler>.instance.isOpenGambleDirection)
				return;

			if (_done.gameObject.activeSelf == false)
				return;

			// Escape is checked only in the editors and on Android, where the hardware back button
			// arrives as KeyCode.Escape.
			if (Application.platform == RuntimePlatform.WindowsEditor
				|| Application.platform == RuntimePlatform.OSXEditor
				|| Application.platform == RuntimePlatform.Android)
			{
				if (Input.GetKeyUp(KeyCode.Escape))
				{
					StartEndDirection();
				}
			}
		}


		public void OpenDirection(CreatureData baseCreatureData, CreatureData sacrificeCreatureData, CreatureData rewardCreatureData, bool isReinforceSuccess, int bonusPercent)
		{
			base.OpenPopup(false);	
			// Blocks the shared back-key handling while the sequence plays; ClosePopup sets it
			// back to false.
			ContentsViewBase._backController.isNotBackKey = true;
			_done.gameObject.SetActive(true);

			_isReinforceSuccess = isReinforceSuccess;

			_baseCreatureData = baseCreatureData;
			_sacrificeRarity = TableCreature.GetRarity(sacrificeCreatureData.tableIndex);
			_sacrificeCreatureData = sacrificeCreatureData;

			_rewardCreatureData = rewardCreatureData;
            // Integer division drops the fraction: a bonusPercent of 2550 becomes 25, later shown
            // as "+25%".
            _bonusPercent = bonusPercent / 100;
			
			if (MonoSingleton<TutorialHandler>.instance.isRunTutorial)
			{
				_done.gameObject.SetActive(false);
			}
			// Started by name so that StopCoroutine("RunAni") in StartEndDirection can stop it;
			// Unity's string form of StopCoroutine only stops coroutines started by name.
			StartCoroutine("RunAni");
        }

		IEnumerator RunAni()
		{
            Color colFrom_01 = new Color(0f, 0f, 0f, 1f);
            Color colTo_01 = new Color(0f, 0f, 0f, 0f);
            // Fades a black overlay out so the freshly built scene is revealed.
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom_01, colTo_01, 0.5f, 0f);

			AudioSource bgm_01 = GameObject.Find("BGM").gameObject.transform.GetComponent<AudioSource>();
			// Music is muted for the sequence and set back to 0.5 in ResultGambleDirection.
			bgm_01.volume = 0;

			AudioSource p_audio = transform.GetComponent<AudioSource>();

			// The prefab layout is relied on by child index below: Reinforce_Obj holds the base
			// illustration, sacrifice illustration and stone at 0 to 2, and Reinforce_Ui holds the
			// completion text, success info, failure info and the level-count group at 0 to 3.
			GameObject reinforceBg_01 = NGUITools.AddChild(_directionParent, _reinforceBg);
			reinforceBg_01.name = "reinforceBg_001";

			GameObject reinobj = reinforceBg_01.transform.FindChild("Reinforce_Obj").gameObject;
			GameObject reinui = reinforceBg_01.transform.FindChild("Reinforce_Ui").gameObject;

			GameObject illust_01 = reinobj.transform.GetChild(0).gameObject;
			GameObject illust_02 = reinobj.transform.GetChild(1).gameObject;
			GameObject stone_01 = reinobj.transform.GetChild(2).gameObject;

			GameObject complete_text = reinui.transform.GetChild(0).gameObject;
			UILocalize complete_text_01 = reinui.transform.GetChild(0).transform.GetComponent<UILocalize>();
			UILocalize complete_text_02 = complete_text.transform.GetChild(0).transform.GetComponent<UILocalize>();

			GameObject successinfo_01 = reinui.transform.GetChild(1).gameObject;
			UILabel c_name = successinfo_01.transform.GetChild(1).transform.GetComponent<UILabel>();
			
			string creature_name = TableCreature.GetName(_rewardCreatureData.tableIndex);

			GameObject failedinfo_01 = reinui.transform.GetChild(2).gameObject;

			GameObject reincount = reinui.transform.GetChild(3).gameObject;

			UIGrid grid = reinui.transform.GetChild(3).transform.GetComponent<UIGrid>();

        	UISprite plus = reincount.transform.GetChild(0).transform.GetComponent<UISprite>();
			UISprite plus_fg = plus.transform.GetChild(0).transform.GetComponent<UISprite>();
			UISprite plus_bg = plus.transform.GetChild(1).transform.GetComponent<UISprite>();

			UISprite lcount_01 = reincount.transform.GetChild(1).transform.GetComponent<UISprite>();
			UISprite lcount_02 = reincount.transform.GetChild(2).transform.GetComponent<UISprite>();

			UISprite lcount_01_fg = lcount_01.transform.GetChild(0).transform.GetComponent<UISprite>();
			UISprite lcount_01_bg = lcount_01.transform.GetChild(1).transform.GetComponent<UISprite>();
			UISprite lcount_02_fg = lcount_02.transform.GetChild(0).transform.GetComponent<UISprite>();
			UISprite lcount_02_bg = lcount_02.transform.GetChild(1).transform.GetComponent<UISprite>();

			Util.ATLAS.ChangeAtlasWithSprite(illust_01.transform.GetComponent<UISprite>(),
			TableCreature.GetIllustAtlasName(_baseCreatureData.tableIndex), TableCreature.GetIllustName(_baseCreatureData.tableIndex));

			Util.ATLAS.ChangeAtlasWithSprite(illust_02.transform.GetComponent<UISprite>(),
			TableCreature.GetIllustAtlasName(_sacrificeCreatureData.tableIndex), TableCreature.GetIllustName(_sacrificeCreatureData.tableIndex));

			stone_01.transform.GetComponent<UISprite>().spriteName = TableCreature.GetAppearImgName(_sacrificeCreatureData.tableIndex);

			reinforceBg_01.transform.GetComponent<Animator>().Play("ani_Reinforce_Bg_02");

			// Timeline: 1 s before the start sound and effect, 4.5 s of effect, a white flash,
			// then 0.6 s before the result is shown.
			yield return new WaitForSeconds(1f);
			
			Util.SOUND.PlaySound(p_audio, _reinforce_start_01);

			GameObject rein_eff = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_powerup_01.prefab", reinui.transform);
			rein_eff.transform.position = new Vector3(0f, 120f, 0f);
			yield return new WaitForSeconds(4.5f);

            Color colFrom_02 = new Color(1f, 1f, 1f, 0f);
            Color colTo_02 = new Color(1f, 1f, 1f, 1f);
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom_02, colTo_02, 0.5f, 0f);
			MonoSingleton<Directors>.instance.ScreenColorTo(colTo_02, colFrom_02, 0.5f, 0.6f);
			
			yield return new WaitForSeconds(0.6f);

			if(_isReinforceSuccess == true)
			{
                reinforceBg_01.transform.GetComponent<Animator>().Play("ani_Reinforce_Bg_success");
				complete_text.SetActive(true);
				successinfo_01.SetActive(true);
				reincount.SetActive(true);
				
                int lcount_ten = 0;
                // Splits the reward level into sprite digits: upgradePlus 12 gives tens 1 and
                // units 2, selecting img_reinforce_01 and img_reinforce_02.
                int lcount = _rewardCreatureData.upgradePlus % 10;

				if(_rewardCreatureData.upgradePlus >= 10)
				{
                    lcount_ten = _rewardCreatureData.upgradePlus / 10;
				}
				else
				{
					// Below 10 the tens digit is hidden and the units digit and plus sign have
					// their x halved, moving each halfway toward the group's origin; upgradePlus 7
					// shows only the 7.
					lcount_01.gameObject.SetActive(false);
					lcount_01_fg.gameObject.SetActive(false);
					lcount_01_bg.gameObject.SetActive(false);

                    Vector3 my_pos = lcount_02.gameObject.transform.localPosition;
                    my_pos.x = my_pos.x / 2f;

                    lcount_02.gameObject.transform.localPosition = my_pos;

                    Vector3 my_pos02 = plus.gameObject.transform.localPosition;
                    my_pos02.x = my_pos02.x / 2f;

                    plus.gameObject.transform.localPosition = my_pos02;
				}

                // The tens sprites are still assigned when hidden, using lcount_ten 0.
                lcount_01_fg.spriteName = "img_reinforce_0" + lcount_ten;
                lcount_01_bg.spriteName = "img_reinforce_0" + lcount_ten + "_giow";
                lcount_02_fg.spriteName = "img_reinforce_0" + lcount;
                lcount_02_bg.spriteName = "img_reinforce_0" + lcount + "_giow";
				
                plus_fg.spriteName = "img_reinforce_plus";
                plus_bg.spriteName = "img_reinforce_plus_glow";

				complete_text_01.value = "UpGradeSuccess";
				complete_text_02.value = "UpGradeSuccess";

				c_name.text = creature_name;
				
				Util.SOUND.PlaySound(p_audio, _reinforce_result_01);
				
				yield return new WaitForSeconds(5f);
			}
			else
			{
				reinforceBg_01.transform.GetComponent<Animator>().Play("ani_Reinforce_Bg_failed");
				failedinfo_01.SetActive(true);
				reincount.SetActive(true);
				complete_text.SetActive(true);

                // The failure view shows the level one above upgradePlus: upgradePlus 9 gives 10,
                // so tens 1 and units 0.
                int new_reinforceLevel = _rewardCreatureData.upgradePlus + 1;
                int lcount_ten = 0;
                int lcount = new_reinforceLevel % 10;

				if(_rewardCreatureData.upgradePlus + 1 >= 10)
				{
                    lcount_ten = new_reinforceLevel/ 10;
				}
				else
				{
					// Here only the tens sprites are hidden, not their parent, and the grid is
					// told to lay out inactive children too before repositioning.
					lcount_01_fg.gameObject.SetActive(false);
					lcount_01_bg.gameObject.SetActive(false);

					grid.hideInactive = false;
					grid.enabled = true;
					grid.Reposition();
				}

                lcount_01_fg.spriteName = "img_reinforce_0" + lcount_ten + "_destroy_01";
                lcount_01_bg.spriteName = "img_reinforce_0" + lcount_ten + "_destroy_02";
                lcount_02_fg.spriteName = "img_reinforce_0" + lcount + "_destroy_01";
                lcount_02_bg.spriteName = "img_reinforce_0" + lcount + "_destroy_02";
				
                plus_fg.spriteName = "img_reinforce_plus_destroy";
                plus_bg.spriteName = "img_reinforce_plus_destroy";

				complete_text_01.value = "UpGradeFailed";
				complete_text_02.value = "UpGradeFailed";

				UILabel complete_text_03 = failedinfo_01.transform.GetChild(3).transform.GetComponent<UILabel>();
				// Shows the bonus as a whole percent, for example "+25%".
				complete_text_03.text = "+" + _bonusPercent.ToString() + "%";

				Util.SOUND.PlaySound(p_audio, _reinforce_result_02);
				
				yield return new WaitForSeconds(5.5f);
			}

			// After the result hold (5 s on success, 5.5 s on failure) the sequence ends itself
			// the same way as a skip.
			StartEndDirection();
		}

		public override void ClosePopup()
		{
			// Clears the tutorial's open-direction flag if set, then restores the back key before
			// the base close.
			if (MonoSingleton<TutorialHandler>.instance.isOpenDirection)
			{
				MonoSingleton<TutorialHandler>.instance.isOpenDirection = false;
			}

			ContentsViewBase._backController.isNotBackKey = false;
			base.ClosePopup();
		}

		private void StartEndDirection()
		{
			// Stopping RunAni first keeps it from reaching its own StartEndDirection call after a
			// skip, which would start a second teardown.
			StopCoroutine("RunAni");
			StartCoroutine("ResultGambleDirection");
		}

		private IEnumerator ResultGambleDirection()
		{
			// Hiding Done stops both the button and the Escape path in Update from re-entering
			// during teardown.
			_done.gameObject.SetActive(false);

			AudioSource bgm_01 = GameObject.Find("BGM").gameObject.transform.GetComponent<AudioSource>();

			// Assumes the background built by RunAni is the parent's first child; it is destroyed
			// below.
			GameObject reinforceBg_01 = _directionParent.transform.GetChild(0).gameObject;
			GameObject illust = reinforceBg_01.transform.Find("Reinforce_Obj").gameObject.transform.GetChild(0).gameObject;
			
			Color colFrom = new Color(0f, 0f, 0f, 0f);
            Color colTo = new Color(0f, 0f, 0f, 1f);
            // The 0.5 s wait before the destroy matches the first fade's 0.5 argument and the
            // second fade's 0.5 delay.
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.5f, 0f);
			MonoSingleton<Directors>.instance.ScreenColorTo(colTo, colFrom, 0.5f, 0.5f);
			
			yield return new WaitForSeconds(0.5f);
       
			bgm_01.volume = 0.5f;

			Destroy(reinforceBg_01);

			// When the reward has reached the maximum tier for its rarity, the reinforce view is
			// left through IsMaxLevelToBackView.
			if (_rewardCreatureData.upgradePlus >= TableCreatureUpgrade.GetMaxUpgradeTier(TableCreature.GetRarity(_rewardCreatureData.tableIndex)))
			{
				IsMaxLevelToBackView();
			}
			ContentsViewBase._tabView.MenuIconRefresh();

			yield return new WaitForSeconds(0.5f);

			// Forces a garbage collection after the background prefab is destroyed, then closes
			// the popup.
			System.GC.Collect();
			Util.LOG.DebugInGame("System.GC.Collect()");
			ClosePopup();
		}

        private void IsMaxLevelToBackView()
        {
            // Pops the top entry of the shared open-view list and reopens the one beneath, then
            // shows the reward creature in CreaturePopup; the list must hold at least two views or
            // the index goes out of range.
            ContentsViewBase.openViewList.RemoveAt(ContentsViewBase.openViewList.Count - 1);
            ContentsViewBase.openViewList[ContentsViewBase.openViewList.Count - 1].OpenView();
            var popup = (CreaturePopup)GetPopup(PopupUINo.CreaturePopup);
            popup.OpenPopup(_rewardCreatureData);
        }
    }
}
