/*
 * Plays the timed reveal of an item won from a draw and lets the player pay for another draw from
 * the same screen. OpenDirection stores the item, draw type and shop index, opens the popup and
 * starts runBg, which builds a background prefab, reveals the grade effect, star and sound, then
 * shows Done, the re-draw button and a clickable portrait. Skipping stops runBg and runs the
 * shorter RunSecond for the same item. A paid re-draw returns through ResponseBuyShopItem, which
 * stores the new item and also runs RunSecond. Done or the back key runs ResultGambleDirection,
 * which fades out, destroys the background, restores BGM volume and closes the popup.
 */
namespace Creatures
{
	using creatures;
	using System;
	using static Util;
	using System.Collections;
	using UnityEngine;

	public class ItemGambleDirectionPopup : PopupBase
	{
		/// <summary>
		/// Indexes passed to GetPart; 0 and 2 are not looked up by this class.
		/// </summary>
		enum ChildParts
		{
			GemButton = 1,
			Direction = 3,
			Done = 4,
			SkipButton = 5,
			Portrait = 6,
		}

		/// <summary>
		/// Indexes into the lists returned by GetUIChildList on the portrait object, one list per
		/// component type asked for.
		/// </summary>
		enum PortraitParts
		{
			Position = 0,
			Icon = 1,
			Value = 2,
		}

		/// <summary>
		/// Index of the cost label in the gem button's UILabel child list.
		/// </summary>
		enum ButtonParts
		{
			Cost = 12,
		}

		GameObject _directionParent;
		UIButton _done;
		UIButton _skipButton;

		GameObject _portrait;
		GameObject _portraitPos;
		UISprite _itemIcon;
		UILabel _itemValue;

		UIButton _btnReGambleByGem;
		UILabel _gemCost;

		/// <summary>
		/// Instantiated fresh under _directionParent by runBg and by RunSecond, so each reveal
		/// works on a new copy.
		/// </summary>
		public GameObject _itemBg; // 뽑기시 출력되는 백그라운드
		public AudioClip _gacha_enter;//제단 진입
		public AudioClip _gacha_summon_01; // 소환1
		public AudioClip _gacha_summon_02; // 소환2
		public AudioClip _gacha_result_01; // 결과_별2개이하
		public AudioClip _gacha_result_02; // 결과_별3~4개
		public AudioClip _gacha_result_03; // 결과_별5개이상

		/// <summary>
		/// Retry keeps the re-draw button hidden at the end of a reveal; any other type shows it
		/// unless the tutorial flag is set.
		/// </summary>
		GambleType _gambleType = GambleType.Retry;
		ItemData _itemData;

		/// <summary>
		/// Only its buyCostAmount is used, to fill _gemCost in OnInitialize; OpenDirection replaces
		/// that text for non-Retry draws.
		/// </summary>
		private TableShopData continueGemGambleData;

		/// <summary>
		/// Child of the current background copy, reassigned by runBg and RunSecond because the
		/// background is rebuilt each time; hidden while the charge shop is open.
		/// </summary>
		GameObject _effectLeaf;
		/// <summary>
		/// Shop product bought for a re-draw; OpenDirection sets it and it defaults to -1 there.
		/// </summary>
		int _continueShopIndex;

		/// <summary>
		/// Gates the Escape skip in Update. OpenDirection clears it, and runBg sets it only after
		/// its first second (outside the tutorial) and clears it again before the item is drawn.
		/// </summary>
		bool _isSkipGamble = true;

		/// <summary>
		/// 아이템 획득 연출 팝업 초기화
		/// </summary>
		public override void OnInitialize()
		{
			BoxCollider box = transform.GetComponent<BoxCollider>();
			box.enabled = true;

			_directionParent = GetPart<GameObject>(ChildParts.Direction);

			_done = GetPart<UIButton>(ChildParts.Done);
			// Clearing first leaves StartEndDirection as the only handler on Done.
			_done.onClick.Clear();
			_done.gameObject.SetActive(false);
			EventDelegate.Add(_done.onClick, StartEndDirection);

			_skipButton = GetPart<UIButton>(ChildParts.SkipButton);
			_skipButton.gameObject.SetActive(false);
			EventDelegate.Add(_skipButton.onClick, SkipDirection);

			_portrait = GetPart<GameObject>(ChildParts.Portrait);
			_portrait.gameObject.SetActive(false);

			_portraitPos = _portrait.GetUIChildList<GameObject>()[(int)PortraitParts.Position];
			_itemIcon = _portrait.GetUIChildList<UISprite>()[(int)PortraitParts.Icon];
			_itemValue = _portrait.GetUIChildList<UILabel>()[(int)PortraitParts.Value];

			_itemIcon.gameObject.SetActive(false);
			_itemValue.gameObject.SetActive(false);

			// Looks up the re-draw shop row through the TableInitCost entry for key 1; the same
			// key is checked again in ResponseBuyShopItem.
			continueGemGambleData = TableShop.GetData(TableInitCost.GetContinueItemGachaGem(1));

			_btnReGambleByGem = GetPart<UIButton>(ChildParts.GemButton);
			EventDelegate.Add(_btnReGambleByGem.onClick, RequestGemGamble);
			_gemCost = _btnReGambleByGem.gameObject.GetUIChildList<UILabel>()[(int)ButtonParts.Cost];
			_gemCost.text = continueGemGambleData.buyCostAmount.ToString();
		}

		// 백키 이벤트
		void Update()
		{
			if (MonoSingleton<TutorialHandler>.instance.isOpenGambleDirection)
				return;

			// Done stays hidden for the whole reveal, so this branch covers the animation; Escape
			// outside the skip window does nothing.
			if (_done.gameObject.activeSelf == false)
			{
				if (Input.GetKeyDown(KeyCode.Escape) && _isSkipGamble == true)
				{
					SkipDirection();
				}

				return;
			}

			switch (Application.platform)
			{
				case RuntimePlatform.Android: // Android
				case RuntimePlatform.WindowsEditor: // Window Editor
				case RuntimePlatform.OSXEditor: // OSX Editor
					{
						if (Input.GetKeyDown(KeyCode.Escape))
						{
							// The item popup is checked first because the portrait opens it above
							// this popup.
							ItemPopup itemPopup = PopupBase.GetPopup(PopupUINo.ItemPopup) as ItemPopup;

							if (itemPopup.isOpen)
							{
								itemPopup.ClosePopup();
							}
							else
							{
								ShopPopup storyEnterPopup = PopupBase.GetPopup(PopupUINo.ShopPopup) as ShopPopup;

								if (storyEnterPopup.isOpen)
								{
									storyEnterPopup.ClosePopup();
								}
								else
								{
									StartEndDirection();
								}
							}
						}
					}
					break;
			}
		}

		/// <summary>
		/// 아이템 재뽑기 요청
		/// </summary>
		public void RequestGemGamble()
		{
			if (_gambleType == GambleType.EventGamble)
			{
                if (false == Util.GameContents.LackGoodsCheck(((_continueShopIndex))))
                {
					ShopPopup storyEnterPopup = PopupBase.GetPopup(PopupUINo.ShopPopup) as ShopPopup;
					storyEnterPopup.OpenPopup(ShopCategory.Charge, true);
					storyEnterPopup.SetCloseAfterFunc(ShowLeafEffect);
					_effectLeaf.SetActive(false);
					return;
				}
				PurchaseManager.instance.ProductBuy(_continueShopIndex, ResponseBuyShopItem, -1, 0);
			}
			else
			{
				if (TableShop.GetBuyCostAmount(_continueShopIndex) > StorageUser.instance.gem)
				{
					ShopPopup storyEnterPopup = PopupBase.GetPopup(PopupUINo.ShopPopup) as ShopPopup;
					storyEnterPopup.OpenPopup(ShopCategory.Charge, true);
					storyEnterPopup.SetCloseAfterFunc(ShowLeafEffect);
					_effectLeaf.SetActive(false);
					return;
				}

				PurchaseManager.instance.ProductBuy(_continueShopIndex, ResponseBuyShopItem, -1, 0);
			}
		}
		/// <summary>
		/// Runs after the charge shop closes, undoing the hide done in RequestGemGamble.
		/// </summary>
		void ShowLeafEffect()
        {
			_effectLeaf.SetActive(true);
        }

		/// <summary>
		/// 아이템 방향 연출 오픈
		/// </summary>
		public void OpenDirection(GambleType type, ItemData data, int continueShopIndex = -1)
		{
			_itemData = data;
			_gambleType = type;
			this._continueShopIndex = continueShopIndex;

			OpenPopup(false);
			ContentsViewBase._backController.isNotBackKey = true;

			_skipButton.gameObject.SetActive(false);
			// Skipping stays off until runBg has run for one second.
			_isSkipGamble = false;

			if (_gambleType == GambleType.Retry)
			{
				_btnReGambleByGem.gameObject.SetActive(false);

			}
			else
			{
				_btnReGambleByGem.gameObject.SetActive(false);
				// Cost text is refreshed for this draw's product so it is correct when runBg later
				// shows the button.
				_gemCost.text = TableShop.GetBuyCostAmount(_continueShopIndex).ToString();
			}

			// 첫 아이템 뽑기로 연출 나올 때 Retry 버튼 안나오도록 처리
			if (MonoSingleton<TutorialHandler>.instance.isOpenGambleDirection)
			{
				_btnReGambleByGem.gameObject.SetActive(false);
				// Calls HideDirect on the tutorial handler during the first guided draw.
				MonoSingleton<TutorialHandler>.instance.HideDirect();
			}

			StartCoroutine(runBg());
		}

		/// <summary>
		/// Invoked by name through the EventDelegate built in SetPortrait, so renaming it breaks
		/// that binding.
		/// </summary>
		void OpenItemPopup(ItemData data)
		{
			ItemPopup itemPopup = PopupBase.GetPopup(PopupUINo.ItemPopup).GetComponent<ItemPopup>();
			itemPopup.OpenPopup(data, true, ItemPopupStyle.INFO_NOGETINFO, ITEMPOPUP_SIMPLEINFO_TYPE.INFO);
		}

		/// <summary>
		/// Full reveal of about 7.1 seconds in five waits (1.0, 1.0, 2.6, 1.0, 1.5). First it fades
		/// from white, mutes BGM and builds the background. It then opens the skip window, plays
		/// the summon sound and effect, and closes the window. It fills the stone, illustration and
		/// type, fades again, then plays the grade effect, star and result sound. Last it shows the
		/// buttons and portrait.
		/// </summary>
		IEnumerator runBg()
		{
			Color colFrom = new Color(1, 1, 1, 1);
			Color colTo = new Color(1, 1, 1, 0);
			MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 1.0f, 0.0f);

			//bgm
			AudioSource bgm_01 = GameObject.Find("BGM").gameObject.transform.GetComponent<AudioSource>();
			// BGM stays muted until ResultGambleDirection sets it back to 0.5.
			bgm_01.volume = 0f;
			AudioSource p_audio = transform.GetComponent<AudioSource>();

			GameObject creaturebg_01;
			creaturebg_01 = NGUITools.AddChild(_directionParent, _itemBg);
			creaturebg_01.name = "itemgamblebg_001";

			// Child 1 of the background is the parent that receives the grade effect.
			GameObject effLower = creaturebg_01.transform.GetChild(1).gameObject;

			Util.SOUND.PlaySound(p_audio, _gacha_enter, true);

			creaturebg_01.transform.GetComponent<Animator>().Play("ani_Creature_Bg_up_01");

			// Kept so RequestGemGamble can hide it while the charge shop is open.
			_effectLeaf = creaturebg_01.transform.
				FindChild("Creatuer_fg").FindChild("Creture_Bg_eff_02_01").gameObject;

			yield return new WaitForSeconds(1.0f);

			if (MonoSingleton<TutorialHandler>.instance.isRunTutorial == false)
			{
				_skipButton.gameObject.SetActive(true);
				_isSkipGamble = true;
			}

			// Relies on the child order under Creature_Obj: child 0 is the illustration and child
			// 2 the stone.
			GameObject illust = creaturebg_01.transform.Find("Creature_Obj").gameObject.transform.GetChild(0).gameObject;
			GameObject stone = creaturebg_01.transform.Find("Creature_Obj").gameObject.transform.GetChild(2).gameObject;

			// Children 0 to 7 of the illustration are the star objects; a rarity of n uses child
			// n-1. Children 8 and 9 are the name and type labels.
			GameObject star_01 = illust.transform.GetChild(0).gameObject;
			GameObject star_02 = illust.transform.GetChild(1).gameObject;
			GameObject star_03 = illust.transform.GetChild(2).gameObject;
			GameObject star_04 = illust.transform.GetChild(3).gameObject;
			GameObject star_05 = illust.transform.GetChild(4).gameObject;
			GameObject star_06 = illust.transform.GetChild(5).gameObject;
			GameObject star_07 = illust.transform.GetChild(6).gameObject;
			GameObject star_08 = illust.transform.GetChild(7).gameObject;

			UILabel c_name = illust.transform.GetChild(8).gameObject.transform.GetComponent<UILabel>();
			UILabel creatureTypeName = illust.transform.GetChild(9).gameObject.transform.GetComponent<UILabel>();

			string item_name = TableCreatureItem.GetName(_itemData.tableIndex);
			c_name.text = item_name;
			int rarity = TableCreatureItem.GetItemRarity(_itemData.tableIndex);

			yield return new WaitForSeconds(1.0f);
			Util.SOUND.PlaySound(p_audio, _gacha_summon_02, true);

			var creature_eff_01 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_01.prefab", creaturebg_01.transform);
			creature_eff_01.transform.position = new Vector3(0, 111f, 0);

			yield return new WaitForSeconds(2.6f);

			// Past this point the item's sprites are set, so skipping is closed off.
			_skipButton.gameObject.SetActive(false);
			_isSkipGamble = false;

			System.Text.StringBuilder sbIcon = new System.Text.StringBuilder();
			int stonegrade = (int)TableCreatureItem.GetItemGradeType(_itemData.tableIndex);
			sbIcon.Append("icon_drop_itembox_");
			// D2 pads the grade number to two digits, so grade 3 gives "icon_drop_itembox_03".
			sbIcon.AppendFormat("{0:D2}", stonegrade);
			stone.transform.GetComponent<UISprite>().spriteName = sbIcon.ToString();

			string atlasName = TableCreatureItem.GetItemIllustAtlasName(_itemData.tableIndex);
			string illustName = TableCreatureItem.GetItemIllustName(_itemData.tableIndex);

			Util.ATLAS.ChangeAtlasWithSprite(illust.transform.GetComponent<UISprite>(), atlasName, illustName);

			string creature_type_name = TableCreatureItem.GetItemType(_itemData.tableIndex).ToString();
			creatureTypeName.text = Localization.Get(creature_type_name);

			yield return new WaitForSeconds(1.0f);

			MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 1.0f, 0.0f);
			creaturebg_01.transform.GetComponent<Animator>().Play("ani_Creature_Bg_up_02");

			illust.SetActive(true);

			CreatureItemGrade grade = TableCreatureItem.GetItemGradeType(_itemData.tableIndex);
			// The four checks are independent; a grade that matches none of them gets no effect.
			if (grade == CreatureItemGrade.GradeNormal)
			{
				var creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_light.prefab", effLower.transform);
				creature_eff_02.name = "_gacha_eff_02";
			}
			if (grade == CreatureItemGrade.GradeHero)
			{
				var creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_water.prefab", effLower.transform);
				creature_eff_02.name = "_gacha_eff_02";
			}
			if (grade == CreatureItemGrade.GradeUnique)
			{
				var creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_dark.prefab", effLower.transform);
				creature_eff_02.name = "_gacha_eff_02";
			}
			if (grade == CreatureItemGrade.GradeLegend)
			{
				var creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_fire.prefab", effLower.transform);
				creature_eff_02.name = "_gacha_eff_02";
			}

			// Passes the star object for this rarity, for example rarity 3 gives child 2, which is
			// star_03 activated just below.
			Util.GameContents.GetOneStarImgName(TableCreatureItem.GetItemGradeType(_itemData.tableIndex), illust.transform.GetChild((rarity - 1)));
			// Result sound by rarity: 1 to 2 use _gacha_result_01, 3 to 4 use _gacha_result_02, 5
			// to 8 use _gacha_result_03; other values show no star and play no sound.
			if (rarity == 1)
			{
				star_01.SetActive(true);
				Util.SOUND.PlaySound(p_audio, _gacha_result_01, true);
			}
			if (rarity == 2)
			{
				star_02.SetActive(true);
				Util.SOUND.PlaySound(p_audio, _gacha_result_01, true);
			}
			if (rarity == 3)
			{
				star_03.SetActive(true);
				Util.SOUND.PlaySound(p_audio, _gacha_result_02, true);
			}
			if (rarity == 4)
			{
				star_04.SetActive(true);
				Util.SOUND.PlaySound(p_audio, _gacha_result_02, true);
			}
			if (rarity == 5)
			{
				star_05.SetActive(true);
				Util.SOUND.PlaySound(p_audio, _gacha_result_03, true);
			}
			if (rarity == 6)
			{
				star_06.SetActive(true);
				Util.SOUND.PlaySound(p_audio, _gacha_result_03, true);
			}
			if (rarity == 7)
			{
				star_07.SetActive(true);
				Util.SOUND.PlaySound(p_audio, _gacha_result_03, true);
			}
			if (rarity == 8)
			{
				star_08.SetActive(true);
				Util.SOUND.PlaySound(p_audio, _gacha_result_03, true);
			}
			illust.transform.GetChild(8).gameObject.SetActive(true);
			illust.transform.GetChild(9).gameObject.SetActive(true);

			yield return new WaitForSeconds(1.5f);

			//첫번째 뽑기 연출 시 버튼 노출 처리
			if (MonoSingleton<TutorialHandler>.instance.isOpenGambleDirection)
			{
				_btnReGambleByGem.gameObject.SetActive(false);
			}
			else
			{
				//첫 뽑기인 경우는 새로고침을 막고 두번째 뽑기부터 새로고침이 생기도록 처리
				if (_gambleType != GambleType.Retry)
				{
					_btnReGambleByGem.gameObject.SetActive(true);
				}
			}

			// Showing Done moves Update from skip handling to back-key closing.
			_done.gameObject.SetActive(true);

			SetPortrait();
		}

		/// <summary>
		/// 아이템 초상화
		/// </summary>
		private void SetPortrait()
		{
			if (_itemData == null)
				return;

			_portrait.SetActive(true);

			_portraitPos.RemoveAllChildObject();

			ItemPortrait itemPortrait = ResourceLoader.CreatePrefab("UI", "ItemPortrait.prefab", _portraitPos.transform).GetComponent<ItemPortrait>();
			itemPortrait.gameObject.layer = _portraitPos.layer;
			itemPortrait.SetItemPortrait(_itemData);
			EventDelegate showItemPopup = new EventDelegate(this, "OpenItemPopup");
			// The item is stored in the delegate now, so each re-draw needs this method to build a
			// new one.
			showItemPopup.parameters[0].value = _itemData;
			itemPortrait.SetSlotCallFunc(showItemPopup);
		}

		/// <summary>
		/// 아이템 방향 연출 오픈
		/// </summary>
		void SecondGambleDirect(GambleType type, ItemData data)
		{
			_itemData = data;
			_gambleType = type;

			StartCoroutine(RunSecond());
		}

		/// <summary>
		/// Short reveal of about 1.5 seconds. It hides the end-state buttons, replaces the
		/// background and fills all item visuals at once. It plays ani_Creature_Bg_up_03, then
		/// ani_Creature_Bg_up_02 with the grade effect, star and sound, then shows the buttons and
		/// portrait. It leaves the BGM volume and the skip state as they are.
		/// </summary>
		IEnumerator RunSecond()
		{
			Color colFrom = new Color(1, 1, 1, 1);
			Color colTo = new Color(1, 1, 1, 0);
			MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 1f, 0);

			_btnReGambleByGem.gameObject.SetActive(false);
			_done.gameObject.SetActive(false);
			_portrait.SetActive(false);

			AudioSource p_audio = transform.GetComponent<AudioSource>();
			Util.SOUND.PlaySound(p_audio, _gacha_summon_01, true);

			// Removing the old background leaves the new copy as the child that
			// ResultGambleDirection later reads as child 0.
			_directionParent.RemoveAllChildObject();

			GameObject creaturebg_01;
			creaturebg_01 = NGUITools.AddChild(_directionParent, _itemBg);
			creaturebg_01.name = "itemgamblebg_001";

			_effectLeaf = creaturebg_01.transform.
				FindChild("Creatuer_fg").FindChild("Creture_Bg_eff_02_01").gameObject;
			int rarity = TableCreatureItem.GetItemRarity(_itemData.tableIndex);

			GameObject illust = creaturebg_01.transform.Find("Creature_Obj").gameObject.transform.GetChild(0).gameObject;
			GameObject stone = creaturebg_01.transform.Find("Creature_Obj").gameObject.transform.GetChild(2).gameObject;

			GameObject star_01 = illust.transform.GetChild(0).gameObject;
			GameObject star_02 = illust.transform.GetChild(1).gameObject;
			GameObject star_03 = illust.transform.GetChild(2).gameObject;
			GameObject star_04 = illust.transform.GetChild(3).gameObject;
			GameObject star_05 = illust.transform.GetChild(4).gameObject;
			GameObject star_06 = illust.transform.GetChild(5).gameObject;
			GameObject star_07 = illust.transform.GetChild(6).gameObject;
			GameObject star_08 = illust.transform.GetChild(7).gameObject;

			GameObject effLower = creaturebg_01.transform.GetChild(1).gameObject;

			UILabel c_name = illust.transform.GetChild(8).gameObject.transform.GetComponent<UILabel>();
			UILabel creatureTypeName = illust.transform.GetChild(9).gameObject.transform.GetComponent<UILabel>();

			string creature_name = TableCreatureItem.GetName(_itemData.tableIndex);

			System.Text.StringBuilder sbIcon = new System.Text.StringBuilder();
			int stonegrade = (int)TableCreatureItem.GetItemGradeType(_itemData.tableIndex);
			sbIcon.Append("icon_drop_itembox_");
			sbIcon.AppendFormat("{0:D2}", stonegrade);
			stone.transform.GetComponent<UISprite>().spriteName = sbIcon.ToString();

			Util.ATLAS.ChangeAtlasWithSprite(illust.transform.GetComponent<UISprite>(),
				TableCreatureItem.GetItemIllustAtlasName(_itemData.tableIndex),
				TableCreatureItem.GetItemIllustName(_itemData.tableIndex));

			c_name.text = creature_name;
			string creature_type_name = TableCreatureItem.GetItemType(_itemData.tableIndex).ToString();
			creatureTypeName.text = Localization.Get(creature_type_name);

			creaturebg_01.transform.GetComponent<Animator>().Play("ani_Creature_Bg_up_03");

			yield return new WaitForSeconds(1.0f);

			creaturebg_01.transform.GetComponent<Animator>().Play("ani_Creature_Bg_up_02");

			illust.SetActive(true);

			CreatureItemGrade grade = TableCreatureItem.GetItemGradeType(_itemData.tableIndex);
			if (grade == CreatureItemGrade.GradeNormal)
			{
				var creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_light.prefab", effLower.transform);
				creature_eff_02.name = "_gacha_eff_02";
			}
			if (grade == CreatureItemGrade.GradeHero)
			{
				var creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_water.prefab", effLower.transform);
				creature_eff_02.name = "_gacha_eff_02";
			}
			if (grade == CreatureItemGrade.GradeUnique)
			{
				var creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_dark.prefab", effLower.transform);
				creature_eff_02.name = "_gacha_eff_02";
			}
			if (grade == CreatureItemGrade.GradeLegend)
			{
				var creature_eff_02 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_fire.prefab", effLower.transform);
				creature_eff_02.name = "_gacha_eff_02";
			}

			// Same star and sound mapping by rarity as in runBg.
			Util.GameContents.GetOneStarImgName(TableCreatureItem.GetItemGradeType(_itemData.tableIndex), illust.transform.GetChild((rarity - 1)));
			if (rarity == 1)
			{
				star_01.SetActive(true);
				Util.SOUND.PlaySound(p_audio, _gacha_result_01, true);
			}
			if (rarity == 2)
			{
				star_02.SetActive(true);
				Util.SOUND.PlaySound(p_audio, _gacha_result_01, true);
			}
			if (rarity == 3)
			{
				star_03.SetActive(true);
				Util.SOUND.PlaySound(p_audio, _gacha_result_02, true);
			}
			if (rarity == 4)
			{
				star_04.SetActive(true);
				Util.SOUND.PlaySound(p_audio, _gacha_result_02, true);
			}
			if (rarity == 5)
			{
				star_05.SetActive(true);
				Util.SOUND.PlaySound(p_audio, _gacha_result_03, true);
			}
			if (rarity == 6)
			{
				star_06.SetActive(true);
				Util.SOUND.PlaySound(p_audio, _gacha_result_03, true);
			}
			if (rarity == 7)
			{
				star_07.SetActive(true);
				Util.SOUND.PlaySound(p_audio, _gacha_result_03, true);
			}
			if (rarity == 8)
			{
				star_08.SetActive(true);
				Util.SOUND.PlaySound(p_audio, _gacha_result_03, true);
			}
			illust.transform.GetChild(8).gameObject.SetActive(true);
			illust.transform.GetChild(9).gameObject.SetActive(true);

			yield return new WaitForSeconds(0.5f);

			//첫번째 뽑기 연출시 버튼 보여지지 않도록 처리
			if (MonoSingleton<TutorialHandler>.instance.isOpenGambleDirection)
			{
				_btnReGambleByGem.gameObject.SetActive(false);
			}
			else
			{
				//첫 뽑기인 경우는 새로고침을 막고 두번째 뽑기부터 새로고침이 생기도록 처리
				if (_gambleType != GambleType.Retry)
				{
					_btnReGambleByGem.gameObject.SetActive(true);
				}
			}

			_done.gameObject.SetActive(true);

			SetPortrait();
		}

		/// <summary>
		/// StopAllCoroutines halts runBg at whatever step it reached; RunSecond then rebuilds the
		/// scene from a fresh background for the same item and draw type.
		/// </summary>
		void SkipDirection()
		{
			_isSkipGamble = false;
			_skipButton.gameObject.SetActive(false);
			StopAllCoroutines();

			SecondGambleDirect(_gambleType, _itemData);
		}

		/// <summary>
		/// 아이템 획득
		/// </summary>
		void StartEndDirection()
		{
			ShopPopup storyEnterPopup = PopupBase.GetPopup(PopupUINo.ShopPopup) as ShopPopup;

			if (storyEnterPopup.isOpen)
			{
				storyEnterPopup.ClosePopup();
			}

			StartCoroutine(ResultGambleDirection());
		}

		/// <summary>
		/// About one second in total. It fades to black over 0.5 seconds and hides the illustration
		/// after 0.1. At 0.5 it restores BGM to 0.5 and destroys the background. It then fades back
		/// over 0.5 seconds, collects garbage and closes the popup.
		/// </summary>
		IEnumerator ResultGambleDirection()
		{
			_btnReGambleByGem.gameObject.SetActive(false);
			_done.gameObject.SetActive(false);
			_portrait.SetActive(false);

			// This local hides the field of the same name and fetches the same part again through
			// GetPart.
			GameObject _directionParent = GetPart<GameObject>(ChildParts.Direction);

			AudioSource bgm_01 = GameObject.Find("BGM").gameObject.transform.GetComponent<AudioSource>();

			AudioSource p_audio = transform.GetComponent<AudioSource>();

			// Assumes child 0 is the background built by the latest reveal.
			GameObject creaturebg_01 = _directionParent.transform.GetChild(0).gameObject;
			GameObject illust = creaturebg_01.transform.Find("Creature_Obj").gameObject.transform.GetChild(0).gameObject;

			Color colFrom = new Color(0, 0, 0, 0);
			Color colTo = new Color(0, 0, 0, 1);
			MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.5f, 0.0f);

			yield return new WaitForSeconds(0.1f);

			illust.SetActive(false);

			yield return new WaitForSeconds(0.4f);
			bgm_01.volume = 0.5f;
			Destroy(creaturebg_01);

			MonoSingleton<Directors>.instance.ScreenColorTo(colTo, colFrom, 0.5f, 0.0f);
			yield return new WaitForSeconds(0.5f);

			GC.Collect();

			Debug.Log("Get Gacha : " + _itemData.itemId);
			ClosePopup();
		}

		/// <summary>
		/// 보석 소모 후 다시 생성
		/// </summary>
		private void ResponseBuyShopItem(Response msg)
		{
			if (TableInitCost.GetContinueItemGachaGem(1) == PurchaseManager.lastPurchaseItemNo
				|| TableInitData.GetEventGachaShopNo(1) == PurchaseManager.lastPurchaseItemNo)
			{
				Item resultItem = msg.rewards[0].item;

				ItemData data = StorageUser.instance.AddItem(resultItem);
				// 새로 획득한 크리쳐 아이템일 경우 읽지 않음 마크 추가
				StorageUser.instance.AddCreatureItemForNewMark(resultItem);
				StorageUser.instance.gem = msg.server_gem;

				SecondGambleDirect(_gambleType, data);

				ContentsViewBase._topUserInfo.RefreshSingleData(ItemType.Gem);
			}
		}

		/// <summary>
		/// Clears the tutorial flag so later openings behave normally. It also releases the
		/// back-key flag set in OpenDirection before closing the popup.
		/// </summary>
		public override void ClosePopup()
		{
			if (MonoSingleton<TutorialHandler>.instance.isOpenGambleDirection)
			{
				MonoSingleton<TutorialHandler>.instance.isOpenGambleDirection = false;
			}

			ContentsViewBase._backController.isNotBackKey = false;

			base.ClosePopup();
		}
	}
}
