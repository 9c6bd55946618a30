/*
 * Runs the challenge tower entry screen. OnInitialize looks up the UI parts and click handlers
 * once, and each OpenView fills them from the dungeon chosen in StorageDungeon: the boss and
 * creature portraits, the clear-rank glow, gold per grade, the first-clear reward, four buff
 * toggles and the remaining tries. The buff toggles edit StorageDungeon.userBuffList, which
 * StartGame checks against the user's gold and sends with the enter request. StartGame runs a
 * chain of checks that can stop at a popup, then sends ENTER_CHALLENGE_TOWER. ResponseEnterTower
 * stores the returned dungeon data, and half a second later StartInGame fades out and changes to
 * the dungeon scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Creatures{
	public class ChallengeTowerView : ContentsViewBase
	{
		/// <summary>
		/// Keys passed to GetPart. Numbering starts at 1 and each later member follows in order, so
		/// inserting a member shifts the value of every part after it.
		/// </summary>
		private enum Parts{
			DeckPosition = 1,
			FloorLabel,
			BossPortrait,
			PotraitPos_01,
			PotraitPos_02,
			PotraitPos_03,
			PotraitPos_04,
			PotraitPos_05,
			PotraitPos_06,
			FloorInfo,
			ClearRewardFirst,
			ClearRewardRepeat,
			BackgroundPosition,
			UserBuffGroup,
			BuffHelpButton,
			StartButton,
		}

		/// <summary>
		/// Used as indices into the child lists of the first-clear reward object. One enum indexes
		/// lists of different component types (UISprite, UILabel, GameObject), so each list must be
		/// long enough for the member used with it, e.g. RewardCount (4) needs at least five
		/// UILabel children.
		/// </summary>
		private enum RewardFirstChildParts{
			CreatureIcon,
			Rarity,
			MaxRarity,
			ItemIcon,
			RewardCount,
			CheckIcon,
		}

		/// <summary>
		/// Starts at 1, so index 0 of the repeat reward's GameObject and UILabel child lists is
		/// never read here.
		/// </summary>
		private enum RewardRepeatChildParts{
			RankBg01 = 1,
			RankBg02,
			RankBg03,
			GoldCount01,
			GoldCount02,
			GoldCount03,
		}

		/// <summary>
		/// Indices 1 and 2 into the floor info's UILabel children; label 0 is not used by this
		/// view.
		/// </summary>
		private enum FloorInfoChildParts{
			FriendValue = 1,
			FloorTip,
		}

		/// <summary>
		/// Indexes children of each buff button: UILabel 0 is the gold cost and GameObject 1 is the
		/// check mark.
		/// </summary>
		private enum BuffChildParts{
			GoldCost,
			CheckIcon,
		}

		//ダンジョン編成クリエ
		private CreatureDeck _deck;
		//ゲームスタート
		private UIButton _startButton;
		/// <summary>
		/// First UILabel under the start button; SetEnterButton writes the remaining and maximum
		/// tries into it.
		/// </summary>
		private UILabel _startLimit;
		//フロア名
		private UILabel _floorLabel;

		//ボスの画像 ポートレート
		private UISprite _bossPortrait;

		//フロア内の出現クリエ達のポートレート
		private List<GameObject> _portraitPos = new List<GameObject>();

		//背景が表示される位置のTransform
		private Transform _backgroundPosition;
		//背景
		private GameObject _towerBackground;

		//データ読み込んだ時保存しとくバフのリスト
		private List<int> _buffList = new List<int>();
		//買うバフのボタンリスト
		private List<UIButton> _buffButtonList = new List<UIButton>();
		//←のリストに対応するチェックマーク
		private List<GameObject> _buffCheckIconList = new List<GameObject>();
		//バフボタン(セグメント)のゴールド料金のラベル
		private List<UILabel> _buffGoldCostList = new List<UILabel>();
		//バフヘルプボタン
		private UIButton _buffHelpButton;

		private GameObject _floorInfo;
		private UILabel _friendValueLabel;
		private UILabel _floorTipLabel;

		private GameObject _userBuffGroup;

		/// <summary>
		/// First-clear reward group; its children are split out in OnInitialize by
		/// RewardFirstChildParts.
		/// </summary>
		private GameObject _clearReward;

		private UISprite _rewardCreatureIcon;
		private UISprite _rewardRarity;
		private UISprite _rewardMaxRarity;
		private UISprite _rewardItemIcon;
		private UILabel _rewardCount;

		private GameObject _checkIcon;

		private GameObject _repeatReward;

		private UILabel _goldCountBronze;
		private UILabel _goldCountSliver;
		private UILabel _goldCountGold;
		/// <summary>
		/// Three rank glow objects; the entry at clear grade minus one is lit in OpenView.
		/// </summary>
		private List<GameObject> _rankBgList = new List<GameObject>();

		/// <summary>
		/// Reset to -1 on each OpenView and set to the reward item number only when the first-clear
		/// reward is a creature or creature item.
		/// </summary>
		private int _craetureIndex = -1;

		/// <summary>
		/// Caches every part and registers the click handlers. It must run before OpenView, which
		/// only writes into these cached references.
		/// </summary>
		public override void OnInitialize ()
		{
			_startButton = GetPart<UIButton>(Parts.StartButton);
			EventDelegate.Add(_startButton.onClick, StartGame);
			// The label is taken from the button's children, so the button prefab must hold at
			// least one UILabel.
			_startLimit = UI.GetUIChildList<UILabel>(_startButton.gameObject)[0];

			//フロア名
			_floorLabel = GetPart<UILabel>(Parts.FloorLabel);
			//背景
			_backgroundPosition = GetPart<Transform>(Parts.BackgroundPosition);

			//ボスポートレート
			_bossPortrait = GetPart<UISprite>(Parts.BossPortrait);
			//フロア一覧のポートレート
			_portraitPos.Clear();{
				// Slot order here is the order in which OpenView places creature portraits.
				_portraitPos.Add(GetPart<GameObject>(Parts.PotraitPos_01));
				_portraitPos.Add(GetPart<GameObject>(Parts.PotraitPos_02));
				_portraitPos.Add(GetPart<GameObject>(Parts.PotraitPos_03));
				_portraitPos.Add(GetPart<GameObject>(Parts.PotraitPos_04));
				_portraitPos.Add(GetPart<GameObject>(Parts.PotraitPos_05));
				_portraitPos.Add(GetPart<GameObject>(Parts.PotraitPos_06));
			}
			//フロア情報
			_floorInfo = GetPart<GameObject>(Parts.FloorInfo);
			// The child list is fetched once for each field, and both fields read from the same
			// UILabel list.
			_friendValueLabel = UI.GetUIChildList<UILabel>(_floorInfo)[(int)FloorInfoChildParts.FriendValue];
			_floorTipLabel = UI.GetUIChildList<UILabel>(_floorInfo)[(int)FloorInfoChildParts.FloorTip];

			//価値上げ情報
			GSingleton<StorageDungeon>.instance.userBuffList.Clear();
			_userBuffGroup = GetPart<GameObject>(Parts.UserBuffGroup);
			_buffButtonList.Clear();
			_buffCheckIconList.Clear();
			_buffGoldCostList.Clear();
			// Builds four toggle buttons. Each EventDelegate binds BuffButtonClick by name with
			// its first parameter fixed to i, so a click on the third button calls
			// BuffButtonClick(2). Buttons are taken from the buff group's UIButton children in
			// list order.
			for(int i = 0;i < 4;i++){
				EventDelegate ed = new EventDelegate(this, "BuffButtonClick");
				ed.parameters[0].value = i;
				_buffButtonList.Add(UI.GetUIChildList<UIButton>(_userBuffGroup)[i]);
				_buffGoldCostList.Add(UI.GetUIChildList<UILabel>(_buffButtonList[i].gameObject)[(int)BuffChildParts.GoldCost]);
				_buffCheckIconList.Add(UI.GetUIChildList<GameObject>(_buffButtonList[i].gameObject)[(int)BuffChildParts.CheckIcon]);
				EventDelegate.Add(_buffButtonList[i].onClick, ed);
			}
			_buffHelpButton = GetPart<UIButton>(Parts.BuffHelpButton);
			EventDelegate.Add(_buffHelpButton.onClick, OpenBuffPopup);

			//クリア初回報酬
			_clearReward = GetPart<GameObject>(Parts.ClearRewardFirst);
			_rewardCreatureIcon = UI.GetUIChildList<UISprite>(_clearReward)[(int)RewardFirstChildParts.CreatureIcon];
			_rewardRarity = UI.GetUIChildList<UISprite>(_clearReward)[(int)RewardFirstChildParts.Rarity];
			_rewardMaxRarity = UI.GetUIChildList<UISprite>(_clearReward)[(int)RewardFirstChildParts.MaxRarity];
			_rewardItemIcon = UI.GetUIChildList<UISprite>(_clearReward)[(int)RewardFirstChildParts.ItemIcon];
			_rewardCount = UI.GetUIChildList<UILabel>(_clearReward)[(int)RewardFirstChildParts.RewardCount];
			//報酬受け取り状態チェック
			_checkIcon = UI.GetUIChildList<GameObject>(_clearReward)[(int)RewardFirstChildParts.CheckIcon];
			// Hidden until OpenView finds that the first reward was already gained.
			_checkIcon.SetActive(false);

			//クリア繰り返し報酬
			_repeatReward = GetPart<GameObject>(Parts.ClearRewardRepeat);
			//ランクに応じた光背景
			_rankBgList.Clear();
			// RankBg01 to RankBg03 go in at list indices 0 to 2, which line up with clear grades 1
			// to 3.
			_rankBgList.Add(UI.GetUIChildList<GameObject>(_repeatReward)[(int)RewardRepeatChildParts.RankBg01]);
			_rankBgList.Add(UI.GetUIChildList<GameObject>(_repeatReward)[(int)RewardRepeatChildParts.RankBg02]);
			_rankBgList.Add(UI.GetUIChildList<GameObject>(_repeatReward)[(int)RewardRepeatChildParts.RankBg03]);
			_goldCountBronze = UI.GetUIChildList<UILabel>(_repeatReward)[(int)RewardRepeatChildParts.GoldCount01];
			_goldCountSliver = UI.GetUIChildList<UILabel>(_repeatReward)[(int)RewardRepeatChildParts.GoldCount02];
			_goldCountGold = UI.GetUIChildList<UILabel>(_repeatReward)[(int)RewardRepeatChildParts.GoldCount03];
		}

		/// <summary>
		/// Rebuilds the whole screen for StorageDungeon.currentDungeonNo each time it opens. Values
		/// from an earlier open are reset or overwritten here.
		/// </summary>
		public override void	OpenView(){
			base.OpenView();
			_craetureIndex = -1;
			//表示に必要な物を取得
			DungeonSimpleData data = new DungeonSimpleData(GSingleton<StorageDungeon>.instance.currentDungeonNo);

			//編成
			_deck = AddAttachUI(AttachUINo.CreatureDeck, GetPart<Transform>(Parts.DeckPosition)) as CreatureDeck;

			//最終ボスのポートレート
			int lastArea = data.dungeonData.lastAreaNoList[0];
			List<int> bossNoList = TableArea.GetCreatureNoList(lastArea);
			Util.ATLAS.ChangeAtlasWithSprite(_bossPortrait, TableCreature.GetIngamePotraitAtlasName(bossNoList[0]), TableCreature.GetInGamePortraitName(bossNoList[0]));

			//チャレンジタワーに出現するクリエのポートレート
			List<int> creatureList = new List<int> ();
			// Collects creature numbers from every area without duplicates, in order of first
			// appearance, e.g. areas with [3,5] and [5,7] give [3,5,7].
			foreach(int areaID in data.dungeonData.areaNoList){
				List<int> areaCreatureList = TableArea.GetCreatureNoList(areaID);
				foreach (var item in areaCreatureList) {
					if(!creatureList.Contains(item)){
						creatureList.Add(item);
					}
				}
			}
			// Every slot is emptied first. Only the first six creatures get a portrait, and slots
			// past the list's end stay empty.
			for(int i = 0;_portraitPos.Count > i;i++){
				//先にポートレートを全部消す
				UI.RemoveAllChildObject(_portraitPos[i]);
				if(i < creatureList.Count){
					IconPortrait portrait = ResourceLoader.CreatePrefab("UI", "Portrait", _portraitPos[i].transform).GetComponent<IconPortrait>();
					portrait.SetPortraitFromTableIndex(creatureList[i]);
				}
			}
			// Falls back to a newly constructed info object when the user's enter list has no
			// entry for this dungeon.
			creatures.Response.ChallengeTowerInfo enterCTInfo = new creatures.Response.ChallengeTowerInfo();
			foreach(var tInfo in GSingleton<StorageUser>.instance.enterTowerInfoList){
				if(data.dungeonData.no == tInfo.challenge_tower_dungeon_id){
					enterCTInfo = tInfo;
					break;
				}
			}

			//クリアランクの光表示
			foreach(var item in _rankBgList){
				item.SetActive(false);
			}
			// Grade 0 lights no glow. Otherwise grade g lights _rankBgList[g-1], e.g. grade 3
			// lights the third entry.
			if(enterCTInfo.challenge_tower_clear_grade != 0){
				_rankBgList[enterCTInfo.challenge_tower_clear_grade - 1].SetActive(true);
			}

			//獲得ゴールドを表示する
			_goldCountGold.text = data.dungeonData.goldGradeGold.ToString();
			_goldCountSliver.text = data.dungeonData.silverGradeGold.ToString();
			_goldCountBronze.text = data.dungeonData.bronzeGradeGold.ToString();

			//挑戦ボタン設定
			SetEnterButton();

			//フロア名
			_floorLabel.text = Util.Localize.GetLocalizeText("ChallengeTowerFloor", data.dungeonData.dungeonName);
			// The old background is destroyed before the new prefab is created, so reopening the
			// view does not stack backgrounds.
			if(null != _towerBackground)UnityEngine.Object.Destroy(_towerBackground);
			_towerBackground = ResourceLoader.CreatePrefab("UI/", data.dungeonData.fieldIllustImg + ".prefab", _backgroundPosition);
			//使用できるバフ
			_buffList = data.dungeonData.dungeonBuffList;

			//フロア情報
			//初回報酬情報
			_floorTipLabel.text = data.dungeonData.dungeonDescription;
			// Buff choices are dropped on every open, matching the check marks hidden in the loop
			// below.
			GSingleton<StorageDungeon>.instance.userBuffList.Clear();
			// The reward is looked up by the user's towerRewardIndex and an order taken from the
			// dungeon name read as a number minus one, e.g. name "5" gives order 4.
			ItemType itemType = TableChallengeTowerRewardSet.GetChTwItemTypeByOrder(GSingleton<StorageUser>.instance.towerRewardIndex, UI.ToInt(data.dungeonData.dungeonName) - 1);
			int itemNo = TableChallengeTowerRewardSet.GetChTwItemNoByOrder(GSingleton<StorageUser>.instance.towerRewardIndex, UI.ToInt(data.dungeonData.dungeonName) - 1);
			string itemCount = TableChallengeTowerRewardSet.GetChTwItemAmountByOrder(GSingleton<StorageUser>.instance.towerRewardIndex, UI.ToInt(data.dungeonData.dungeonName) - 1).ToString();
			// Each button gets its product image and gold cost and starts unchecked.
			for(int i = 0;i < 4;i++){
				_buffButtonList[i].GetComponent<UISprite>().spriteName = TableShop.GetProductImage(_buffList[i]);
				_buffGoldCostList[i].text = TableShop.GetBuyCostAmount(_buffList[i]).ToString();
				_buffCheckIconList[i].SetActive(false);
			}

			//報酬表示
			if(itemType == ItemType.Creature){
				_rewardItemIcon.gameObject.SetActive(false);
				_rewardCount.gameObject.SetActive(false);
				_rewardCreatureIcon.gameObject.SetActive(true);
				_rewardRarity.gameObject.SetActive(true);
				_rewardMaxRarity.gameObject.SetActive(true);
				_craetureIndex = itemNo;
				Util.ATLAS.SetCreaturePortraitImage(itemNo, _rewardCreatureIcon, _rewardRarity, _rewardMaxRarity);
			}else if(itemType == ItemType.CreatureItem){
				_rewardItemIcon.gameObject.SetActive(false);
				_rewardCount.gameObject.SetActive(false);
				_rewardCreatureIcon.gameObject.SetActive(true);
				_rewardRarity.gameObject.SetActive(true);
				_rewardMaxRarity.gameObject.SetActive(true);
				_craetureIndex = itemNo;
				Util.ATLAS.SetItemPortraitImage(itemNo, _rewardCreatureIcon, _rewardRarity, _rewardMaxRarity);
			}else if(itemType == ItemType.GachaTicket || itemType == ItemType.ItemGachaTicket){
				_rewardItemIcon.gameObject.SetActive(true);
				_rewardCount.gameObject.SetActive(true);
				_rewardCreatureIcon.gameObject.SetActive(false);
				_rewardRarity.gameObject.SetActive(false);
				_rewardMaxRarity.gameObject.SetActive(false);
				_rewardItemIcon.spriteName = TableShop.GetProductImage(itemNo);
				_rewardCount.text = Util.Text.StringFormat("x", itemCount);
			}else{
				_rewardItemIcon.gameObject.SetActive(true);
				_rewardCount.gameObject.SetActive(true);
				_rewardCreatureIcon.gameObject.SetActive(false);
				_rewardRarity.gameObject.SetActive(false);
				_rewardMaxRarity.gameObject.SetActive(false);
				_rewardItemIcon.spriteName = Util.GameContents.GetItemTypeSpriteName(itemType, -1);
				_rewardCount.text = Util.Text.StringFormat("x", itemCount);
			}
			//チェックマーク表示
			if(enterCTInfo.gain_first_reward){
				_checkIcon.SetActive(true);
			}else{
				_checkIcon.SetActive(false);
			}
		}

		//挑戦ボタン
		private void SetEnterButton(){
			//挑戦可能回数
			int maxCount = TableInitData.GetChTwTryCount( 1 ) + TableVipBenefit.GetVipChTwCountAdd( GSingleton<StorageUser>.instance.vipLevel );

			//現在の挑戦回数 / 本日可能回数
			_startLimit.text = Util.Localize.GetLocalizeText("ChTw_NowTryCount", maxCount-GSingleton<StorageUser>.instance.towerEnterCount, maxCount);

			if(maxCount <= GSingleton<StorageUser>.instance.towerEnterCount){
				_startButton.isEnabled = false;
			}else{
				_startButton.isEnabled = true;
			}
		}

		/// <summary>
		/// Shows the tower friend count from a server response next to the user's friend_count.
		/// </summary>
		public void SetFriend(creatures.Response msg){
			//フレンド状況
			_friendValueLabel.text = Util.Localize.GetLocalizeText("Cont_ChTw_FriendsCount", msg.challenge_tower_frined_count, GSingleton<StorageUser>.instance.friend_count);
		}

		//ダンジョンにいこう
		private void StartGame(){
			DungeonSimpleData data = new DungeonSimpleData(GSingleton<StorageDungeon>.instance.currentDungeonNo);

			//挑戦可能回数 -使用回数
			if( ( TableInitData.GetChTwTryCount( 1 ) + TableVipBenefit.GetVipChTwCountAdd( GSingleton<StorageUser>.instance.vipLevel ) ) <= GSingleton<StorageUser>.instance.towerEnterCount ){
				//まだ購入ストックがあるか
				if( ( TableVipBenefit.GetVipChTwCountRecharge( GSingleton<StorageUser>.instance.vipLevel ) - GSingleton<StorageUser>.instance.towerEnterBuyCount ) > 0 ){
					string cont = Util.Localize.GetLocalizeText("Cont_NotEnoughTryCountVip", TableShop.GetBuyCostAmount( TableInitCost.GetChTwTryCountRecharge( 1 ) ));
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup("Title_Caution", cont, true);
					GlobalSystemPopup.SetConfirmationFunc(EnterReCount);
					return;
				}else{
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughTryCount", false);
					return;
				}
			}

			//インベントリ満タンか
			if (GSingleton<StorageUser>.instance.IsInvenOver())
			{
				// Confirming opens the creature inventory.
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_OverInven", "Cont_OverInven", true);
				GlobalSystemPopup.SetConfirmationFunc(EnterCreatureInven);
				return;
			}

			//クリアバフ購入に必要なゴールドが足りているか
			if(0 < GSingleton<StorageDungeon>.instance.userBuffList.Count){
				// Adds up the shop cost of each chosen buff, e.g. buffs costing 100 and 300 need
				// 400 gold. Confirming opens the gold shop.
				int buffValue = 0;
				for(int index = 0;GSingleton<StorageDungeon>.instance.userBuffList.Count > index;index++){
					buffValue += TableShop.GetBuyCostAmount(GSingleton<StorageDungeon>.instance.userBuffList[index]);
				}
				if(buffValue > GSingleton<StorageUser>.instance.gold){
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGold", true);
					GlobalSystemPopup.SetConfirmationFunc(EnterChargeShop);
					return;
				}
			}

			//コスト超過チェック
			if (FormationDeck.current.IsCostOverCheck())
			{
				// Cost and duplicate failures show a popup with no follow-up action.
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "Cont_CostOver", false);
				return;
			}
			//バトル編成のクリエ重複状態をチェック
			if (FormationDeck.current.IsDuplicationCheckForGameStart())
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "Cont_DuplicationCreature", false);
				return;
			}

			// The start region comes from the init table with key 1 and is stored here so
			// ResponseEnterTower can pass it on.
			GSingleton<StorageDungeon>.instance.currentRegionNo = TableInitData.GetStartChallengeTowerRegionNo(1);
			creatures.Request req = new creatures.Request();
			req.challenge_tower_info = new creatures.Request.ChallengeTower();
			req.challenge_tower_info.dungeon_id = GSingleton<StorageDungeon>.instance.currentDungeonNo;
			req.challenge_tower_info.region_id = TableInitData.GetStartChallengeTowerRegionNo(1);
			req.challenge_tower_info.dungeon_type = (int)TableRegion.GetType( TableInitData.GetStartChallengeTowerRegionNo(1) );
			req.user_buff_list = GSingleton<StorageDungeon>.instance.userBuffList;

			//小細工受付の為の処理(ReadData)
			if (req.read_data == null) {
				// Builds the list if the request does not already hold one.
				req.read_data = new List<creatures.Request.ReadData>();
			}
			FormationDeck deck = FormationDeck.current;
			CreatureData cd = null;
			// Walks the formation slots from Leader to Joker inclusive and skips empty ones. Each
			// filled slot adds one entry with the creature's base stats, level, plus level and
			// transcendence level.
			for(Formation pos = Formation.Leader ; pos <= Formation.Joker ; pos++) {
				cd = deck.GetCreatureData(pos);
				if (null == cd) {
					continue;
				}
				creatures.Request.ReadData readData = new creatures.Request.ReadData();
				readData.creature_id = cd.creatureId;
				readData.attack = Util.GameContents.GetCreatureBaseAttack(cd);
				readData.defence = Util.GameContents.GetCreatureBaseDefense(cd);
				readData.hp = Util.GameContents.GetCreatureBaseHp(cd);
				readData.critical = Util.GameContents.GetCreatureCriticalChance(cd);
				readData.level = cd.level;
				readData.plus_level = cd.upgradePlus;
				readData.transcendence_level = cd.transLevel;
				req.read_data.Add(readData);
			}

			// The reply is handled by ResponseEnterTower.
			SendGameServer(creatures.C2S_Command.ENTER_CHALLENGE_TOWER, req, ResponseEnterTower, false);

			// Removes the StartGame listener after sending, so more clicks do not send another
			// request.
			_startButton.onClick.Clear();
		}

		/// <summary>
		/// Error code 600 shows a warning popup and returns before any dungeon state or try count
		/// is changed.
		/// </summary>
		private void ResponseEnterTower(creatures.Response msg){
			if(msg.error_code == 600){
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_DetectHackWarning", "Cont_EnterChallengeTowerHack", false);
				return;
			}
			//マルチダンジョンストレージ
			StorageDungeon dt = GSingleton<StorageDungeon>.instance;
			// The friend leader creature is copied only when the response contains one.
			if(null != msg.dungeon_info.friend_leader_creature){
				dt.friendCreature = new CreatureData(msg.dungeon_info.friend_leader_creature);
			}
			dt.SetCurrentDungeonData(dt.currentRegionNo,
			                              dt.currentDungeonNo,
			                              msg.dungeon_info.area_data_ids,
			                              msg.dungeon_info.dropped_creature,
			                              msg.dungeon_info.dropped_item);

			GSingleton<StorageDungeon>.instance.lastPlayChallengeTowerNo = GSingleton<StorageDungeon>.instance.currentDungeonNo;
			// Counts the try locally. The 0.5 second delay before StartInGame uses Unity's Invoke,
			// which calls the method by name.
			GSingleton<StorageUser>.instance.towerEnterCount++;
			Invoke("StartInGame", 0.5f);
		}

		/// <summary>
		/// Stores the view to return to, the region type used by the reward screen and the
		/// processor type, so the dungeon scene runs as a tower run. Then it starts the fade
		/// coroutine.
		/// </summary>
		private void StartInGame(){
			//ダンジョンへ
			//この前のビュー
			GSingleton<StorageDungeon>.instance.lastViewNo = ViewNo.ChallengeTowerView;
			//タワーを記録(ダンジョンクリア後の報酬画面用)
			GSingleton<StorageDungeon>.instance.lastRegion = RegionType.ChallengeTower;
			//ダンジョンのプロセッサーを設定
			GSingleton<StorageDungeon>.instance.dungeonProcessorType = DungeonProcessorType.ChallengeTowerDungeon;

			StartCoroutine(GoToDungeonCoroutine());
		}

		//ダンジョンにジャンプするコルーチン
		private IEnumerator GoToDungeonCoroutine()
		{
			//背景をフェードアウトに
			Color colFrom = new Color(0f, 0f, 0f, 0f);
			// Fades from transparent to opaque black over 0.1 seconds and waits 0.2 seconds, so
			// the screen is fully dark before the scene changes.
			Color colTo = new Color(0f, 0f, 0f, 1f);
			MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.1f, 0f);
			Directors._isFadeOut = true;
			yield return new WaitForSeconds(0.2f);

			//遷移
			SceneChanger.ChangeScene(SceneList.Dungeon);
		}

		/// <summary>
		/// The check mark's active state decides the toggle. Unchecking removes this button's buff
		/// number from userBuffList and checking adds it, so the list always matches the visible
		/// check marks.
		/// </summary>
		private void BuffButtonClick(int buttonIndex){
			if(_buffCheckIconList[buttonIndex].activeSelf){
				_buffCheckIconList[buttonIndex].SetActive(false);
				GSingleton<StorageDungeon>.instance.userBuffList.Remove(_buffList[buttonIndex]);
			}else{
				_buffCheckIconList[buttonIndex].SetActive(true);
				GSingleton<StorageDungeon>.instance.userBuffList.Add(_buffList[buttonIndex]);
			}
		}

		private void OpenBuffPopup(){
			// The popup is filled for the current dungeon number.
			BuffHelpPopup popup = PopupBase.GetPopup(PopupUINo.BuffHelpPopup) as BuffHelpPopup;
			popup.OpenPopup(true);
			popup.SetPopup(GSingleton<StorageDungeon>.instance.currentDungeonNo);
		}

		private void EnterApBpShop(){
			ShopPopup popup = PopupBase.GetPopup(PopupUINo.ShopPopup) as ShopPopup;
			popup.OpenPopup(ShopCategory.ApBp, true);
		}

		private void EnterChargeShop(){
			// Opened from the not-enough-gold popup in StartGame.
			ShopPopup popup = PopupBase.GetPopup (PopupUINo.ShopPopup) as ShopPopup;
			popup.OpenPopup (ShopCategory.GoldShop, true);
		}

		private void EnterReCount(){
			//チャレンジタワーの再チャレンジ回数を購入
			GSingleton<PurchaseManager>.instance.ProductBuy(TableInitCost.GetChTwTryCountRecharge(1), ResponseReCount);
		}

		private void ResponseReCount(creatures.Response msg){
			// Any nonzero error shows the code as popup text and stops without changing counters.
			if (msg.error_code != 0)
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", msg.error_code.ToString (), false);
				return;
			}

			// The server's gem and try counters replace the local values, and SetEnterButton then
			// recomputes the label and the enabled state.
			GSingleton<StorageUser>.instance.gem = msg.server_gem;
			_topUserInfo.RefreshData(ItemType.Gem);
			GSingleton<StorageUser>.instance.towerEnterCount = msg.challenge_tower_enter_count;
			GSingleton<StorageUser>.instance.towerEnterBuyCount = msg.challenge_tower_enter_count_buy_count;
			SetEnterButton();

			GlobalSystemPopup.OpenPopup();
			GlobalSystemPopup.SetPopup("Title_Notice", "Cont_TryCountRechargingSuccess", true);
		}
	}
}
