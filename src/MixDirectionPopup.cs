/*
 * Plays the animated result of a creature mix, then lets the player close it or pay gems to mix
 * again. OpenDirection stores the base, sacrifice and reward creatures and starts the RunAni
 * coroutine, which builds the mix background, shows the reward and enables the Done and ReMix
 * buttons. Done or the back key goes through StartEndDirection, which stops RunAni and runs
 * ResultGambleDirection to tear down, return to the previous view and open the reward's
 * CreaturePopup. ReMixButton does the same teardown at once and hands the creature to the Mix
 * view. The back key stays blocked from OpenDirection until ClosePopup.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using creatures;

namespace Creatures
{
	public class MixDirectionPopup : PopupBase
	{
		private GameObject _directionParent;

		private UIButton _done;

		private CreatureData _baseCreatureData;
		private CreatureData _sacrificeCreatureData;
		private CreatureData _rewardCreatureData;

		private int _baseRarity;
		private int _sacrificeRarity;
		/// <summary>
		/// Rarity of the reward creature. It selects the star object, the star sprite child and the
		/// result sound in RunAni.
		/// </summary>
		private int _rewardRarity;

		public GameObject _mixBg;
		public AudioClip _mix_start_01;
		public AudioClip _mix_result_01;
		public AudioClip _mix_result_02;
		public AudioClip _mix_result_03;

		private UIButton m_ReMixButton;

		/// <summary>
		/// When true (a recipe mix), ReMix stays hidden and RunAni ends the direction on its own
		/// 3.5 seconds after the result appears.
		/// </summary>
		private bool recipe_creature = false;

		private UILabel m_ReMixCost;

		/// <summary>
		/// Set through ReMixCrature. When it is non-null, ReMix sends it to the Mix view instead of
		/// the reward. Nothing here clears it, so once set it is reused by every later remix.
		/// </summary>
		private CreatureData _ReMixCreatureData = null;

		/// <summary>
		/// Kept so StartEndDirection and ReMixButton can stop the running animation. This keeps a
		/// recipe auto-end from starting a second end sequence.
		/// </summary>
		private IEnumerator _runAniRoutine;

		/// <summary>
		/// Indices passed to GetPart. Skip, Done and ReMix follow Direction as 4, 5 and 6.
		/// </summary>
		public enum ChildParts
		{
			GemCost = 0,

			Direction = 3,
			Skip,
			Done,
			ReMix
		};

		public override void OnInitialize ()
		{
			BoxCollider b = transform.GetComponent<BoxCollider>();
			b.enabled = true;
			_directionParent = GetPart<GameObject>(ChildParts.Direction);

			_done = GetPart<UIButton>(ChildParts.Done);
			// Cleared first so that StartEndDirection is the only Done handler, even if
			// initialization runs more than once.
			_done.onClick.Clear();

			EventDelegate.Add(_done.onClick, new EventDelegate.Callback(this.StartEndDirection));

			m_ReMixButton = GetPart<UIButton>(ChildParts.ReMix);
			EventDelegate.Add(m_ReMixButton.onClick, new EventDelegate.Callback(this.ReMixButton));
			m_ReMixButton.gameObject.SetActive(false);

			Dictionary<int, UILabel> gemCostLabels = UI.GetUIChildList<UILabel>(m_ReMixButton.gameObject);

			// The cost label is the first UILabel found under the ReMix button.
			m_ReMixCost = gemCostLabels[0];



			UIButton skip_button = GetPart<UIButton>(ChildParts.Skip);
			skip_button.gameObject.SetActive(false);
		}

		void Update ()
		{
			// The back key is ignored during the tutorial's gamble direction. It is also ignored
			// until RunAni has shown Done, which is hidden again while the end sequence runs.
			if(MonoSingleton<TutorialHandler>.instance.isOpenGambleDirection == true)
				return;

			if(this._done.gameObject.activeSelf == false)
				return;

			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WSAPlayerX86)
			{
				if(Input.GetKeyDown(KeyCode.Escape))
				{
					// If the gem shop was opened from ReMix, the back key closes the shop first.
					// Otherwise it ends the direction.
					if(((ShopPopup)GetPopup(PopupUINo.ShopPopup)).isOpen == true)
						((ShopPopup)GetPopup(PopupUINo.ShopPopup)).ClosePopup();
					else
						StartEndDirection();
				}
			}
		}

		public void OpenDirection(CreatureData baseCreatureData, CreatureData sacrificeCreatureData, CreatureData rewardCreatureData, bool _recipe_check)
		{
			base.OpenPopup(false);

			m_ReMixButton.gameObject.SetActive(false);

			// Blocks the shared back-key handling while the direction plays. ClosePopup releases
			// it.
			ContentsViewBase._backController.isNotBackKey = true;

			this.recipe_creature = _recipe_check;

			this._baseCreatureData = baseCreatureData;
			this._baseRarity = TableCreature.GetRarity(baseCreatureData.tableIndex);

			this._sacrificeCreatureData = sacrificeCreatureData;
			this._sacrificeRarity = TableCreature.GetRarity(sacrificeCreatureData.tableIndex);

			this._rewardCreatureData = rewardCreatureData;
			this._rewardRarity = TableCreature.GetRarity(rewardCreatureData.tableIndex);

			if(recipe_creature == true)
			{
				m_ReMixButton.gameObject.SetActive(false);
			}
			else if(MonoSingleton<TutorialHandler>.instance.isRunTutorial == true)
			{
				m_ReMixButton.gameObject.SetActive(false);
			}else {
				// Label reads "x" plus the gem price of the remix rate for the base creature's
				// rarity. ReMixButton charges this same amount.
				m_ReMixCost.text = "x";

				m_ReMixCost.text += TableShop.GetBuyCostAmount(
					TableCreatureMix.GetRemixResultRate(
						TableCreature.GetRarity(baseCreatureData.tableIndex)
					)
				);
			}

			// The first mix in the tutorial marks CreatureMix complete. Done is hidden here, but
			// RunAni enables it again when the result appears.
			if(MonoSingleton<TutorialHandler>.instance.isOpenDirection == true) {
				MonoSingleton<TutorialHandler>.instance.SetCompleteTutorial(TutorialNo.CreatureMix);
				MonoSingleton<TutorialHandler>.instance.HideDirect();

				_done.gameObject.SetActive(false);
			}

			_runAniRoutine = RunAni();
			StartCoroutine(_runAniRoutine);
		}

		IEnumerator RunAni()
		{
			Color colFrom_01 = new Color(0f, 0f, 0f, 1f);
			Color colTo_01 = new Color(0f, 0f, 0f, 0f);

			// Fades in from opaque black over 0.5 seconds. BGM is muted until one of the end paths
			// restores it to 0.5.
			MonoSingleton<Directors>.instance.ScreenColorTo(colFrom_01, colTo_01, 0.5f);

			AudioSource bgm_01 = GameObject.Find("BGM").gameObject.transform.GetComponent<AudioSource>();
			bgm_01.volume = 0f;
			AudioSource p_audio	= transform.GetComponent<AudioSource>();

			// The background is instantiated under _directionParent. Both end paths later fetch it
			// as child 0 and destroy it.
			GameObject mixBg_01	= NGUITools.AddChild(_directionParent, this._mixBg);
			mixBg_01.name = "mixBg_001";

			// Expected layout under Creature_Obj: children 0–2 are the reward, base and sacrifice
			// illustrations, and 3–4 are the base and sacrifice stones. The reward illustration
			// holds stars 0–7, the name label at 8 and the race label at 9.
			GameObject reinobj = mixBg_01.transform.FindChild("Creature_Obj").gameObject;

			GameObject illust_01 = reinobj.transform.GetChild(0).gameObject;
			GameObject illust_02 = reinobj.transform.GetChild(1).gameObject;
			GameObject illust_03 = reinobj.transform.GetChild(2).gameObject;

			GameObject stone_01 = reinobj.transform.GetChild(3).gameObject;
			GameObject stone_02 = reinobj.transform.GetChild(4).gameObject;

			GameObject star_01 = illust_01.transform.GetChild(0).gameObject;
			GameObject star_02 = illust_01.transform.GetChild(1).gameObject;
			GameObject star_03 = illust_01.transform.GetChild(2).gameObject;
			GameObject star_04 = illust_01.transform.GetChild(3).gameObject;
			GameObject star_05 = illust_01.transform.GetChild(4).gameObject;
			GameObject star_06 = illust_01.transform.GetChild(5).gameObject;

			GameObject star_07 = illust_01.transform.GetChild(6).gameObject;
			GameObject star_08 = illust_01.transform.GetChild(7).gameObject;

			GameObject effLower = mixBg_01.transform.GetChild(1).gameObject;

			// 결과 크리쳐만 결과!!
			Util.ATLAS.ChangeAtlasWithSprite(illust_01.transform.GetComponent<UISprite>(), TableCreature.GetIllustAtlasName(_rewardCreatureData.tableIndex),						TableCreature.GetIllustName(_rewardCreatureData.tableIndex));
			Util.ATLAS.ChangeAtlasWithSprite(illust_02.transform.GetComponent<UISprite>(), TableCreature.GetIllustAtlasName(_baseCreatureData.tableIndex),						TableCreature.GetIllustName(_baseCreatureData.tableIndex));
			Util.ATLAS.ChangeAtlasWithSprite(illust_03.transform.GetComponent<UISprite>(), TableCreature.GetIllustAtlasName(_sacrificeCreatureData.tableIndex),						TableCreature.GetIllustName(_sacrificeCreatureData.tableIndex));

			stone_01.transform.GetComponent<UISprite>().spriteName = TableCreature.GetAppearImgName(_baseCreatureData.tableIndex);
			stone_02.transform.GetComponent<UISprite>().spriteName = TableCreature.GetAppearImgName(_sacrificeCreatureData.tableIndex);

			UILabel c_name		= (illust_01.transform.GetChild(8).gameObject.transform).GetComponent<UILabel>();
			UILabel ctype_name	= (illust_01.transform.GetChild(9).gameObject.transform).GetComponent<UILabel>();

			string creature_name 		= TableCreature.GetName(_rewardCreatureData.tableIndex);
			string creature_type_name 	= TableCreature.GetRace(_rewardCreatureData.tableIndex).ToString();
			c_name.text		= creature_name;
			ctype_name.text	= creature_type_name;

			// Timeline from here: 1 s wait, start sound, 3.2 s wait, white flash, then the result.
			// That makes about 5.2 s before the stars appear.
			mixBg_01.transform.GetComponent<Animator>().Play("ani_Mix_Bg_02");

			yield return new WaitForSeconds(1f);

			Util.SOUND.PlaySound(p_audio, this._mix_start_01, true);

			yield return new WaitForSeconds(3.2f);

			Color colFrom_02	= new Color(1f, 1f, 1f, 1f);
			Color colTo_02		= new Color(1f, 1f, 1f, 0f);

			// Stone 1 switches to the reward image. The screen goes to white over 0.5 s, then
			// fades back after a 0.5 s delay, so the swap below happens at full white.
			stone_01.transform.GetComponent<UISprite>().spriteName = TableCreature.GetAppearImgName(_rewardCreatureData.tableIndex);
			MonoSingleton<Directors>.instance.ScreenColorTo(colTo_02, colFrom_02, 0.5f);
			MonoSingleton<Directors>.instance.ScreenColorTo(colFrom_02, colTo_02, 0.5f, 0.5f);

			yield return new WaitForSeconds(0.5f);

			// Only the reward illustration stays visible. Both stones and the other two
			// illustrations are hidden.
			illust_01.SetActive(true);
			illust_02.SetActive(false);
			illust_03.SetActive(false);

			stone_01.SetActive(false);
			stone_02.SetActive(false);

			yield return new WaitForSeconds(0.5f);

			mixBg_01.transform.GetComponent<Animator>().Play("ani_Mix_Bg_03");


			// Elements other than the five listed spawn no effect. Each effect is parented to
			// child 1 of the background.
			ElementalType type = TableCreature.GetElemental(_rewardCreatureData.tableIndex);
			if(type == ElementalType.Fire)
			{
				GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_fire.prefab", effLower.transform);
				creature_eff_02.name = "_gacha_eff_02";
			}
			if(type == ElementalType.Water)
			{
				GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_water.prefab", effLower.transform);
				creature_eff_02.name = "_gacha_eff_02";
			}
			if(type == ElementalType.Forest)
			{
				GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_forest.prefab", effLower.transform);
				creature_eff_02.name = "_gacha_eff_02";
			}
			if(type == ElementalType.Light)
			{
				GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_light.prefab", effLower.transform);
				creature_eff_02.name = "_gacha_eff_02";
			}
			if(type == ElementalType.Dark)
			{
				GameObject creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_dark.prefab", effLower.transform);
				creature_eff_02.name = "_gacha_eff_02";
			}

			// Assumes _rewardRarity is 1 to 8. For example, rarity 3 uses child 2, the same object
			// as star_03 below.
			Util.GameContents.GetOneStarImgName(TableCreature.GetGradeType(_rewardCreatureData.tableIndex), illust_01.transform.GetChild(_rewardRarity - 1));

			// Sounds: rarity 1–2 play result_01, rarity 3 plays result_02, and rarity 4–8 play
			// result_03.
			if(_rewardRarity == 1)
			{
				star_01.SetActive(true);
				Util.SOUND.PlaySound(p_audio, this._mix_result_01, true);
			}
			if(_rewardRarity == 2)
			{
				star_02.SetActive(true);
				Util.SOUND.PlaySound(p_audio, this._mix_result_01, true);
			}
			if(_rewardRarity == 3)
			{
				star_03.SetActive(true);
				Util.SOUND.PlaySound(p_audio, this._mix_result_02, true);
			}
			if(_rewardRarity == 4)
			{
				star_04.SetActive(true);
				Util.SOUND.PlaySound(p_audio, this._mix_result_03, true);
			}
			if(_rewardRarity == 5)
			{
				star_05.SetActive(true);
				Util.SOUND.PlaySound(p_audio, this._mix_result_03, true);
			}
			if(_rewardRarity == 6)
			{
				star_06.SetActive(true);
				Util.SOUND.PlaySound(p_audio, this._mix_result_03, true);
			}
			if(_rewardRarity == 7)
			{
				star_07.SetActive(true);
				Util.SOUND.PlaySound(p_audio, this._mix_result_03, true);
			}

			if(_rewardRarity == 8)
			{
				star_08.SetActive(true);
				Util.SOUND.PlaySound(p_audio, this._mix_result_03, true);
			}

			illust_01.transform.GetChild(8).gameObject.SetActive(true);
			illust_01.transform.GetChild(9).gameObject.SetActive(true);

			_done.gameObject.SetActive(true);

			// ReMix appears only for non-recipe mixes outside the tutorial, which matches the cost
			// setup in OpenDirection.
			if(recipe_creature == true)
			{
				m_ReMixButton.gameObject.SetActive(false);
			}
			else if(MonoSingleton<TutorialHandler>.instance.isRunTutorial == true)
			{
				m_ReMixButton.gameObject.SetActive(false);
			}else {
				m_ReMixButton.gameObject.SetActive(true);
			}

			if(MonoSingleton<TutorialHandler>.instance.isRunTutorial == true) {
				MonoSingleton<TutorialHandler>.instance.SetActiveBackCollider(false);
			}

			yield return new WaitForSeconds(3.5f);

			// Recipe results close on their own. Other results wait for Done, the back key or
			// ReMix.
			if(recipe_creature == true)
			{
				StartEndDirection();
				yield break;
			}
		}

		public override void ClosePopup()
		{
			// Resets the tutorial direction flag and the back-key block so both are clear
			// whichever path closes the popup.
			if(MonoSingleton<TutorialHandler>.instance.isOpenDirection == true)
				MonoSingleton<TutorialHandler>.instance.isOpenDirection = false;

			ContentsViewBase._backController.isNotBackKey = false;
			m_ReMixButton.gameObject.SetActive(false);
			base.ClosePopup();
		}

		private void StartEndDirection(){

			// Stopping RunAni first prevents its pending recipe auto-end from calling this method
			// a second time.
			if(_runAniRoutine != null)
				StopCoroutine(_runAniRoutine);
			StartCoroutine(this.ResultGambleDirection());
		}

		void ReMixButton()
		{
			int _Rarity = TableCreature.GetRarity(_baseCreatureData.tableIndex);
			int _rarity = TableCreatureMix.GetRemixResultRate(_Rarity);

			// Example: if the price is 50 and the gems are 40, the charge shop opens and the
			// direction stays on screen. Equal gems are enough.
			if(TableShop.GetBuyCostAmount(_rarity) > GSingleton<StorageUser>.instance.gem)
			{
				ShopPopup _shoppopup = (ShopPopup)GetPopup(PopupUINo.ShopPopup);
				_shoppopup.OpenPopup(ShopCategory.Charge, true);
				return;
			}

			if(_runAniRoutine != null)
				StopCoroutine(_runAniRoutine);
			StopCoroutine(this.ResultGambleDirection());
			_done.gameObject.SetActive(false);
			AudioSource bgm_01 = GameObject.Find("BGM").gameObject.transform.GetComponent<AudioSource>();
			AudioSource p_audio	= transform.GetComponent<AudioSource>();
			
			// Immediate version of ResultGambleDirection. It does not wait, so the background is
			// destroyed while the fade is still running, and the previous view is not reopened.
			GameObject mixBg_01	= _directionParent.transform.GetChild(0).gameObject;
			
			Color colFrom_01 = new Color(0f, 0f, 0f, 0f);
			Color colTo_01 = new Color(0f, 0f, 0f, 1f);
			MonoSingleton<Directors>.instance.ScreenColorTo(colFrom_01, colTo_01, 0.5f);
			MonoSingleton<Directors>.instance.ScreenColorTo(colTo_01, colFrom_01, 0.5f, 0.5f);
			
			bgm_01.volume = 0.5f;
			
			GameObject.Destroy(mixBg_01);
			
			GC.Collect();
			
			// Set to false here but true in ResultGambleDirection; this is the only difference in
			// how the two paths leave the flag.
			_isNotCheckAchievementDirection = false;
			ClosePopup();
			
			MixAndReinforceView _mixview = (MixAndReinforceView)ContentsViewBase.GetView(ViewNo.Mix);
			// The Mix view continues with the creature set by ReMixCrature if there is one, and
			// otherwise with this mix's reward.
			if( _ReMixCreatureData != null )
			{
				_mixview.ReMixCreature(_ReMixCreatureData);
			}
			else
			{
				_mixview.ReMixCreature(_rewardCreatureData);
			}
		}

		public void ReMixCrature( CreatureData _data )
		{
			// Overrides which creature ReMix sends to the Mix view.
			_ReMixCreatureData = _data;
		}

		private IEnumerator ResultGambleDirection() 
		{
			// Buttons are hidden first, which also disables the back key in Update during the
			// teardown.
			_done.gameObject.SetActive(false);
			m_ReMixButton.gameObject.SetActive(false);

			AudioSource bgm_01 = GameObject.Find("BGM").gameObject.transform.GetComponent<AudioSource>();
			AudioSource p_audio	= transform.GetComponent<AudioSource>();

			GameObject mixBg_01	= _directionParent.transform.GetChild(0).gameObject;

			Color colFrom = new Color(0f, 0f, 0f, 0f);
			Color colTo = new Color(0f, 0f, 0f, 1f);
			// Fades to black over 0.5 s and back over the next 0.5 s. The wait below lets the
			// destroy and the view switch happen while the screen is black.
			MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.5f);
			MonoSingleton<Directors>.instance.ScreenColorTo(colTo, colFrom, 0.5f, 0.5f);

			yield return new WaitForSeconds(0.5f);

			bgm_01.volume = 0.5f;

			GameObject.Destroy(mixBg_01);

			ContentsViewBase._tabView.MenuIconRefresh();

			// Runs while the screen is black, so the previous view and the reward popup appear as
			// the fade clears.
			IsMaxLevelToBackView();

			yield return new WaitForSeconds(0.5f);

			GC.Collect();

			// Set to true here but false in ReMixButton; this is the only difference in how the
			// two paths leave the flag.
			_isNotCheckAchievementDirection = true;

			ClosePopup();
		}

		void IsMaxLevelToBackView()
		{
			// Pops the top view and reopens the new top, so openViewList needs at least two
			// entries. For example, [A, B, C] becomes [A, B] and B.OpenView() runs.
			ContentsViewBase.openViewList.RemoveAt(ContentsViewBase.openViewList.Count-1);
			ContentsViewBase.openViewList[ContentsViewBase.openViewList.Count-1].OpenView();

			CreaturePopup _popup = (CreaturePopup)GetPopup(PopupUINo.CreaturePopup);
			_popup.OpenPopup(_rewardCreatureData);
		}
	}
}
