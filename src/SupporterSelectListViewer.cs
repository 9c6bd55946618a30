/*
 * Shows the pre-dungeon screen for the current dungeon. The player picks a supporter from the
 * server friend list plus table-defined bots, toggles up to four paid buffs, sweeps with tickets,
 * or starts a single or repeated battle. OnInitialize binds UI parts and click handlers. Each
 * OpenView then sends a friend request, fills in the dungeon details and rebuilds the icon lists.
 * EnterDungeon runs every precondition before it sends ENTER_DUNGEON. ResponseEnterDungeon stores
 * the result, and a delayed StartInGame fades out and changes scene. The StorageUser and
 * StorageDungeon singletons hold state shared with other screens, mainly userBuffList,
 * friendCreature and the IsRepetitionBattle flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameDataArrange;
using static Util;

//===================================================
//作  成  日:  2014/03/09
//概      要:  ダンジョン開始前に助っ人選択を行うビューワ
//===================================================
namespace Creatures
{
    public class SupporterSelectListViewer : ListViewerBase
    {
        /// <summary>
        /// UI上のパーツ(UIコントロールなど)
        /// </summary>
        public enum Parts
        {
            /// <summary>
            /// Values are grouped in blocks and continue implicitly inside each block: APCost is 2,
            /// DeckPos 3, TenSweepButton 12, SweepQuestionButton 14, DropList 27. Every lookup
            /// passes one of these to GetPart.
            /// </summary>
            StartButton = 1,
            APCost,
            DeckPos,
            BuffHelpButton,
            UserBuffGroup,

            OneSweepButton = 11,
            TenSweepButton,
            SweepTicketCount,
            SweepQuestionButton,

            DungeonMapImg = 21,
            DungeonName,
            DungeonElemental,
            DungeonAreaCount,
            StarGroup,
            ApperarList,
            DropList,

            RepetitionGroup = 30
        }

        /// <summary>
        /// Keys into the per-button child lookups: GoldCost picks the UILabel child with key 0, and
        /// CheckIcon picks the GameObject child with key 1.
        /// </summary>
        enum BuffChildParts
        {
            GoldCost = 0,
            CheckIcon,
        }

        /// <summary>
        /// Keys into the child lookups of the repetition group. OneBattleButton (0) and
        /// RepetitionBattleButton (10) index the UIButton lookup, and OneCostAP (1) indexes the
        /// UILabel lookup.
        /// </summary>
        enum RepetitionBattle
        {
            OneBattleButton = 0,
            OneCostAP,
            RepetitionBattleButton = 10
        }

        private const string ICON_ATLAS_NAME = "Launched_IconAtlas";
        private UIButton _startButton;
        private UILabel _costAP;
        private Transform _deckParent;
        /// <summary>
        /// The supporter currently highlighted in the list, or null when none is chosen. OpenView
        /// resets it and SelectHireFriend toggles it.
        /// </summary>
        private FriendSimpleData _selecetedData;

        private CreatureDeck _deck;
        /// <summary>
        /// Set only after the server accepts ENTER_DUNGEON; from then on EnterDungeon returns
        /// immediately, so one instance cannot start a second entry.
        /// </summary>
        private bool _isStart;
        /// <summary>
        /// Built once in OnInitialize from the dummy friend table and appended after the server
        /// friends on every list refresh.
        /// </summary>
        private List<FriendSimpleData> _hireBotList = new List<FriendSimpleData>();

        /// <summary>
        /// Buff product ids for the current dungeon, indexed by buff button position. OpenView
        /// reads indexes 0 to 3, so the table list must hold at least four entries.
        /// </summary>
        private List<int> _buffList = new List<int>();
        private GameObject _userBuffGroup;
        private List<UIButton> _buffButtonList = new List<UIButton>();
        private List<GameObject> _buffCheckIconList = new List<GameObject>();
        private List<UILabel> _buffGoldCostList = new List<UILabel>();
        private UIButton _buffHelpButton;

        private UIButton _oneSweepButton;
        private UIButton _tenSweepButton;
        private UILabel _sweepTicketCount;
        private UIButton _sweepHelpButton;

        private UISprite _dungeonMapImg;
        private UILabel _dungeonName;
        private UISprite _dungeonElemental;
        private UILabel _dungeonAreaCount;
        private Dictionary<int, UISprite> _starGroup;
        private GameObject _appearCreatureList;
        private GameObject _dropCreatureList;

        private GameObject _repetitionGroup;
        private UIButton _oneBattleButton;
        private UILabel _oneCostAP;
        private UIButton _repetitionBattleButton;
        /// <summary>
        /// -1 marks "not set"; RepetitionUISetting checks this before comparing against the stored
        /// repetition count.
        /// </summary>
        private int _repetitionCount = -1;

        private int _repetitionCancelTime = 3;
        private WaitForSeconds wfs_1 = new WaitForSeconds(1f);


        /// <summary>
        /// 使う編成デッキを取得する
        /// </summary>
        public CreatureDeck deck
        {
            get { return _deck; }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialize()
        {
            // The base initialization runs first so that GetPart lookups below can resolve.
            base.OnInitialize();

            SetSimpleInfoGap(53, 1);

            // スタートボタンを取得
            _startButton = GetPart<UIButton>(Parts.StartButton);
            // The start button and the one-battle button both route to EnterDungeon; EnterDungeon
            // later clears only this button's handlers.
            EventDelegate.Add(_startButton.onClick, EnterDungeon);

            // APコストスプライトを取得
            _costAP = GetPart<UILabel>(Parts.APCost);

            // 使うデッキの親Transformを取得する
            _deckParent = GetPart<Transform>(Parts.DeckPos);

            // ダミーフレンド取得
            Dictionary<int, TableDummyFriendData> gbd = TableDummyFriend.GetSheet();
            // Each dummy friend row becomes a FriendSimpleData whose rank is copied from the
            // player's rank at initialization time, so later rank changes do not reach the bots.
            foreach (var item in gbd.Values)
            {
                FriendSimpleData fer = new FriendSimpleData(new creatures.Response.FriendInfo()
                {
                    leader_creature_data_id = item.leaderCreature,
                    nickname = item.name,
                    rank = GSingleton<StorageUser>.instance.rank,
                    user_id = item.no
                });
                // Marking bots as non-users makes EnterDungeon treat them as guests, built locally
                // instead of being fetched by user id.
                fer.isUser = false;
                _hireBotList.Add(fer);
            }

            // ダンジョンバフを初期化
            if (!GSingleton<StorageUser>.instance.IsRepetitionBattle)
            {
                // Chosen buffs are wiped unless a repetition battle is running, so an auto-loop
                // keeps the same buffs run after run.
                GSingleton<StorageDungeon>.instance.userBuffList.Clear();
            }

            _userBuffGroup = GetPart<GameObject>(Parts.UserBuffGroup);

            _buffButtonList.Clear();
            _buffCheckIconList.Clear();
            _buffGoldCostList.Clear();

            // Exactly four buff buttons are wired. NGUI's EventDelegate binds BuffButtonClick by
            // its name string with the loop index as its argument, so renaming that method
            // silently breaks the buttons.
            for (int i = 0; i < 4; i++)
            {
                EventDelegate ed = new EventDelegate(this, "BuffButtonClick");
                ed.parameters[0].value = i;

                // The three lists are filled in step, so index i in each refers to the same buff
                // button.
                _buffButtonList.Add(UI.GetUIChildList<UIButton>(_userBuffGroup)[i]);
                _buffGoldCostList.Add(UI.GetUIChildList<UILabel>(_buffButtonList[i].gameObject)[(int) BuffChildParts.GoldCost]);
                _buffCheckIconList.Add(UI.GetUIChildList<GameObject>(_buffButtonList[i].gameObject)[(int) BuffChildParts.CheckIcon]);
                EventDelegate.Add(_buffButtonList[i].onClick, ed);
            }

            _buffHelpButton = GetPart<UIButton>(Parts.BuffHelpButton);
            EventDelegate.Add(_buffHelpButton.onClick, OpenBuffPopup);

            _oneSweepButton = GetPart<UIButton>(Parts.OneSweepButton);
            EventDelegate.Add(_oneSweepButton.onClick, StartOneSweep);
            // Both sweep buttons get their localized ticket-count caption once here; only the
            // remaining ticket label changes later.
            UI.GetUIChildList<UILabel>(_oneSweepButton.gameObject)[0].text = Localize.GetLocalizeText("SweepTicketCount", 1);
            _tenSweepButton = GetPart<UIButton>(Parts.TenSweepButton);
            EventDelegate.Add(_tenSweepButton.onClick, StartTenSweep);
            UI.GetUIChildList<UILabel>(_tenSweepButton.gameObject)[0].text = Localize.GetLocalizeText("SweepTicketCount", 10);
            _sweepTicketCount = GetPart<UILabel>(Parts.SweepTicketCount);
            _sweepHelpButton = GetPart<UIButton>(Parts.SweepQuestionButton);
            EventDelegate.Add(_sweepHelpButton.onClick, OpenSweepHelpPopup);

            _dungeonMapImg = GetPart<UISprite>(Parts.DungeonMapImg);
            _dungeonName = GetPart<UILabel>(Parts.DungeonName);
            _dungeonElemental = GetPart<UISprite>(Parts.DungeonElemental);
            _dungeonAreaCount = GetPart<UILabel>(Parts.DungeonAreaCount);
            // The star sprites are looked up later by keys 1 to 3.
            _starGroup = UI.GetUIChildList<UISprite>(GetPart<GameObject>(Parts.StarGroup));
            _appearCreatureList = GetPart<GameObject>(Parts.ApperarList);
            _dropCreatureList = GetPart<GameObject>(Parts.DropList);

            // Reset on every initialization so that a stale count from an earlier run is not
            // compared in RepetitionUISetting.
            _repetitionCount = -1;
            _repetitionGroup = GetPart<GameObject>(Parts.RepetitionGroup);
            _oneBattleButton = UI.GetUIChildList<UIButton>(_repetitionGroup)[(int) RepetitionBattle.OneBattleButton];
            EventDelegate.Add(_oneBattleButton.onClick, EnterDungeon);
            _oneCostAP = UI.GetUIChildList<UILabel>(_repetitionGroup)[(int) RepetitionBattle.OneCostAP];
            _repetitionBattleButton = UI.GetUIChildList<UIButton>(_repetitionGroup)[(int) RepetitionBattle.RepetitionBattleButton];
            // The repetition button first asks for confirmation through RepetitionBattleCheckPopup
            // instead of entering directly.
            EventDelegate.Add(_repetitionBattleButton.onClick, RepetitionBattleCheckPopup);
        }

        /// <summary>
        /// 画面を開く
        /// </summary>
        public override void OpenView()
        {
            // Base open runs before the friend request and the part refresh below.
            base.OpenView();

            // The friend request is asynchronous; ResponseGetFriends refreshes the supporter list
            // whenever the reply arrives, after the rest of OpenView has run.
            GetFaceBookFriends();

            // 今回編成済みのパーティがあった場合はクリアしてしまう
            _selecetedData = null;

            //使うデッキをインスタンス化してAttach
            _deck = (CreatureDeck)AddAttachUI(AttachUINo.CreatureDeck, _deckParent);

            // ダンジョン情報
            int currentDungeonNo = GSingleton<StorageDungeon>.instance.currentDungeonNo;
            // A cost of 0 shows "Free"; any other cost is formatted once and written to both the
            // start-button label and the one-battle label so they always agree.
            if (TableDungeon.GetReqAp(GSingleton<StorageDungeon>.instance.currentDungeonNo) == 0)
            {
                _oneCostAP.text = _costAP.text = "Free";
            }
            else
            {
                _oneCostAP.text = _costAP.text = Text.StringFormat("x", TableDungeon.GetReqAp(GSingleton<StorageDungeon>.instance.currentDungeonNo).ToString());
            }

            // Reloaded on every open because the dungeon may differ from the previous visit.
            _buffList = TableDungeon.GetDungeonBuffList(GSingleton<StorageDungeon>.instance.currentDungeonNo);
            if (!GSingleton<StorageUser>.instance.IsRepetitionBattle)
            {
                GSingleton<StorageDungeon>.instance.userBuffList.Clear();
            }
            for (int i = 0; i < 4; i++)
            {
                _buffButtonList[i].GetComponent<UISprite>().spriteName = TableShop.GetProductImage(_buffList[i]);
                _buffGoldCostList[i].text = TableShop.GetBuyCostAmount(_buffList[i]).ToString();

                // Each check icon is hidden first. Because the list was just cleared outside
                // repetition mode, the Contains test can only re-show icons during a repetition
                // battle, keeping icon state and userBuffList in sync.
                _buffCheckIconList[i].SetActive(false);
                if (GSingleton<StorageUser>.instance.IsRepetitionBattle &&
                    GSingleton<StorageDungeon>.instance.userBuffList.Contains(_buffList[i]))
                {
                    _buffCheckIconList[i].SetActive(true);
                }
            }

            _dungeonMapImg.spriteName = UIFindFileName.GetDungeonMapIllust(TableDungeon.GetElemental(currentDungeonNo));
            _dungeonName.text = TableDungeon.GetDungeonName(currentDungeonNo);
            _dungeonElemental.spriteName = UIFindFileName.GetElementalIconFileName(TableDungeon.GetElemental(currentDungeonNo));
            _dungeonAreaCount.text = TableDungeon.GetAreaCount(currentDungeonNo).ToString();
            _sweepTicketCount.text = Text.StringFormat("x", GSingleton<StorageUser>.instance.sweep_ticket.ToString());

            // Advent regions hide the stars entirely; other region types show three stars lit up
            // to the stored clear count.
            if(TableRegion.GetType(GSingleton<StorageDungeon>.instance.currentRegionNo) == RegionType.Advent)
            {
                GetPart<GameObject>(Parts.StarGroup).SetActive(false);
            } else {
                GetPart<GameObject>(Parts.StarGroup).SetActive(true);

                // A dungeon with no entry counts as 0 stars. For example, a count of 2 leaves
                // stars 1 and 2 in colour and turns star 3 grayscale.
                int clearStarCount = 0;
                if (GSingleton<StorageUser>.instance.starCountList.ContainsKey(currentDungeonNo))
                {
                    clearStarCount = GSingleton<StorageUser>.instance.starCountList[currentDungeonNo];
                }

                for (int i = 1; i <= 3; i++)
                {
                    if (i <= clearStarCount)
                    {
                        Util.ATLAS.ChangeAtlasGrayscale(_starGroup[i], "UI/UIGrayscaleAtlas/", false);
                    }
                    else
                    {
                        Util.ATLAS.ChangeAtlasGrayscale(_starGroup[i], "UI/UIGrayscaleAtlas/", true);
                    }
                    // スターデータを画像名に反映させる
                    switch (TableRegion.GetType(GSingleton<StorageDungeon>.instance.currentRegionNo))
                    {
                        case RegionType.Normal:
                            _starGroup[i].spriteName = "icon_worldstar_nomal_small";
                            break;
                        case RegionType.Hard:
                            _starGroup[i].spriteName = "icon_worldstar_hard_small";
                            break;
                        case RegionType.Hell:
                            _starGroup[i].spriteName = "icon_worldstar_hell_small";
                            break;
                        default:
                            _starGroup[i].spriteName = "icon_worldstar_nomal_small";
                            break;
                    }
                }
            }

            //出現モンスターリストの再生成
            int count = _appearCreatureList.transform.childCount;
            // Child 0 is taken every time because each removed child is detached from its parent
            // first. Destroy is deferred to the end of the frame, so without the detach
            // GetChild(0) would return the same object again and UIGrid would still lay out doomed
            // icons.
            for (int i = 0; i < count; i++)
            {
                Transform item = _appearCreatureList.transform.GetChild(0);
                item.parent = null;
                Object.Destroy(item.gameObject);
            }

            // A creature id that appears several times gets only one portrait, the first
            // occurrence.
            List<int> l_appearList = TableDungeonInfoReference.GetDungeonAppearList(currentDungeonNo);
            List<int> awokedCreatureId = new List<int>();
            for (int i = 0; i < l_appearList.Count; i++ )
            {
                if( awokedCreatureId.Contains( l_appearList[i] ) == true )
                {
                    continue;
                }
                awokedCreatureId.Add(l_appearList[i]);

                // Portraits are created under the grid and shrunk to 55 percent before the grid is
                // repositioned below.
                IconPortrait iconPortrait = ResourceLoader.CreatePrefab("UI", "Portrait", _appearCreatureList.transform).GetComponent<IconPortrait>();
                iconPortrait.SetPortraitFromTableIndex(l_appearList[i], -1);
                iconPortrait.SetScale(0.55f, 0.55f);
            }

            // Repositioning must follow all additions, and resetting the scroll view puts the list
            // back at its start.
            _appearCreatureList.GetComponent<UIGrid>().Reposition();
            _appearCreatureList.GetComponent<UIScrollView>().ResetPosition();

            //ドロップリストの再生成
            count = _dropCreatureList.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                Transform item = _dropCreatureList.transform.GetChild(0);
                item.parent = null;
                Object.Destroy(item.gameObject);
            }
            // The two lists run in parallel: l_dropTypeList[i] gives the kind of l_dropList[i].
            // Type 0 is a creature, type 1 is an item, and any other type adds nothing.
            List<int> l_dropList = TableDungeonInfoReference.GetDungeonDropList(currentDungeonNo);
            List<int> l_dropTypeList = TableDungeonInfoReference.GetDungeonDropTypeList(currentDungeonNo);
            // Deduplication is by id alone, so a later entry is skipped whenever its id was
            // already seen, whatever its type.
            List<int> awokedDropDropId = new List<int>();

            for (int i = 0; i < l_dropList.Count; i++)
            {
                if( awokedDropDropId.Contains( l_dropList[i] ) == true )
                {
                    continue;
                }
                awokedDropDropId.Add( l_dropList[i] );

                if (l_dropTypeList[i] == 0)
                {
                    IconPortrait iconPortrait = ResourceLoader.CreatePrefab("UI", "Portrait", _dropCreatureList.transform).GetComponent<IconPortrait>();
                    iconPortrait.SetPortraitFromTableIndex(l_dropList[i], -1);
                    iconPortrait.SetScale(0.55f, 0.55f);

                    // Tapping the icon calls OpenCreaturePopup by name with a level-1 CreatureData
                    // built from the table id.
                    EventDelegate ed = new EventDelegate(this, "OpenCreaturePopup");
                    ed.parameters[0].value = new CreatureData(-1, l_dropList[i], 1);
                    iconPortrait.SetSlotCallFunc(ed);
                }
                else if (l_dropTypeList[i] == 1)
                {
                    ItemPortrait itemPortrait = ResourceLoader.CreatePrefab("UI", "ItemPortrait", _dropCreatureList.transform).GetComponent<ItemPortrait>();
                    itemPortrait.SetPortraitFromTableIndex(l_dropList[i], -1, 0);
                    itemPortrait.SetScale(0.55f, 0.55f);

                    // Tapping an item icon calls OpenItemPopup by name with a count-1 ItemData
                    // built from the table id.
                    EventDelegate ed = new EventDelegate(this, "OpenItemPopup");
                    ed.parameters[0].value = new ItemData(-1, l_dropList[i], 1, 0);
                    itemPortrait.SetSlotCallFunc(ed);
                }
            }

            _dropCreatureList.GetComponent<UIGrid>().Reposition();
            _dropCreatureList.GetComponent<UIScrollView>().ResetPosition();

            // The VIP level decides how many tickets one sweep may consume; ten-sweep needs at
            // least 10.
            int vipMaxCount = TableVipBenefit.GetVipSweepTicketConsumeMaxCount(GSingleton<StorageUser>.instance.vipLevel);
            
            int starCount = 0;
            // A dungeon with no star entry throws from the dictionary indexer; the catch treats
            // that as 0 stars and writes the message to the console.
            try{
                starCount = GSingleton<StorageUser>.instance.starCountList[GSingleton<StorageDungeon>.instance.currentDungeonNo];
            } catch (System.Exception ex) {
                starCount = 0;
                System.Console.WriteLine (ex.Message);
            }

            // Sweeping needs the RevengeBigboss tutorial done and all 3 stars. For example, 3
            // stars with a VIP maximum of 5 enables one-sweep only, while 2 stars disables both
            // buttons.
            if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.RevengeBigboss) && 3 <= starCount)
            {
                _oneSweepButton.isEnabled = true;
                if (vipMaxCount >= 10)
                {
                    _tenSweepButton.isEnabled = true;
                }
                else
                {
                    _tenSweepButton.isEnabled = false;
                }
            }
            else
            {
                _oneSweepButton.isEnabled = false;
                _tenSweepButton.isEnabled = false;
            }

            // 繰り返し戦闘
            RepetitionUISetting();
        }

        /// <summary>
        /// ダンジョンクリアバフ
        /// </summary>
        /// <param name="buttonIndex"></param>
        private void BuffButtonClick(int buttonIndex)
        {
            // チェックボックスの表示判定
            if (_buffCheckIconList[buttonIndex].activeSelf)
            {
                // The visible icon is the source of truth: when it is shown, the buff is in
                // userBuffList and gets removed; otherwise it is added. No duplicate check is
                // made, because the icon state that OpenView sets up matches the list contents.
                _buffCheckIconList[buttonIndex].SetActive(false);

                GSingleton<StorageDungeon>.instance.userBuffList.Remove(_buffList[buttonIndex]);
            }
            else
            {
                _buffCheckIconList[buttonIndex].SetActive(true);

                GSingleton<StorageDungeon>.instance.userBuffList.Add(_buffList[buttonIndex]);
            }
        }

        /// <summary>
        /// FBの助っ人リスト取得依頼
        /// </summary>
        private void GetFaceBookFriends()
        {
            creatures.Request request = new creatures.Request();
            // The reply is routed to ResponseGetFriends, which rebuilds the supporter list.
            request.serial = 1;
            NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.GET_FRIENDS, request, this.ResponseGetFriends);
        }


        /// <summary>
        /// FBの助っ人が返ってきた時の処理
        /// </summary>
        /// <param name="msg"></param>
        private void ResponseGetFriends(creatures.Response msg)
        {
            // StorageUser converts and stores the server friend data; the returned list is then
            // shown ahead of the bots.
            List<FriendSimpleData> friend = GSingleton<StorageUser>.instance.SetFriendList(msg.friend_info_list);
            SetFriendDataListWithRefresh(friend);
            MonoSingleton<TutorialHandler>.instance.isResponseMsg = false;
        }

        /// <summary>
        /// 雇う助っ人をセレクトする
        /// </summary>
        public void SelectHireFriend()
        {
            // Runs when a list entry is tapped, with SupporterSimpleInfo.current being that entry.
            // Every other entry is deselected; the tapped one toggles. Tapping the selected friend
            // clears the selection, and tapping an unselected one selects it.
            foreach (SupporterSimpleInfo item in _simpleInfoList)
            {
                var isSelectHireList = (item.gameObject == SupporterSimpleInfo.current.gameObject);

                // リストの中にクリックしたフレンドがいなかったら非選択状態にする
                if (!isSelectHireList)
                {
                    item.SelectedSimpleInfo(false);
                    continue;
                }

                //クリックしたFriendが選択中だったら、解除
                if (_selecetedData == item.infoData)
                {
                    item.SelectedSimpleInfo(false);
                    _selecetedData = null;
                    // Dropping the stored friendCreature keeps a guest built by an earlier
                    // EnterDungeon from being carried into the next run.
                    GSingleton<StorageDungeon>.instance.friendCreature = null;
                    continue;
                }

                item.SelectedSimpleInfo(true);
                _selecetedData = (FriendSimpleData)item.infoData;
                
            }
        }

        private void EnterApBpShop()
        {
            // Confirmation target of the not-enough-AP popups; opens the shop on its AP/BP
            // category.
            ShopPopup shopPopup = (ShopPopup) PopupBase.GetPopup(PopupUINo.ShopPopup);
            shopPopup.OpenPopup(ShopCategory.ApBp);
        }

        private void EnterChargeShop()
        {
            // Confirmation target of the not-enough-gold popups; opens the shop on its gold
            // category.
            ShopPopup shopPopup = (ShopPopup)PopupBase.GetPopup(PopupUINo.ShopPopup);
            shopPopup.OpenPopup(ShopCategory.GoldShop);
        }

        /// <summary>
        /// ダンジョンへと遷移するための処理
        /// </summary>
        public void EnterDungeon()
        {
            // Once the server has accepted an entry, further taps do nothing.
            if (_isStart)
                return;

            // AP不足である
            if (GSingleton<StorageUser>.instance.actionPoint < TableDungeon.GetReqAp(GSingleton<StorageDungeon>.instance.currentDungeonNo))
            {
                // Every failing check in this method follows the same pattern: it switches off
                // repetition battle and refreshes the repetition UI before showing its popup, so
                // any failed check also ends an auto-loop.
                if (GSingleton<StorageUser>.instance.IsRepetitionBattle)
                {
                    GSingleton<StorageUser>.instance.IsRepetitionBattle = false;
                    RepetitionUISetting();
                }
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughAp", true);
                GlobalSystemPopup.SetConfirmationFunc(this.EnterApBpShop);

                return;
            }

            // インベントリが満杯
            if (GSingleton<StorageUser>.instance.IsInvenOver())
            {
                // A full inventory stops entry; confirming the popup calls EnterCreatureInven.
                if (GSingleton<StorageUser>.instance.IsRepetitionBattle)
                {
                    GSingleton<StorageUser>.instance.IsRepetitionBattle = false;
                    RepetitionUISetting();
                }
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_OverInven", "Cont_OverInven", true);
                GlobalSystemPopup.SetConfirmationFunc(this.EnterCreatureInven);
                    return;
            }

            // フレンド選択している場合
            if (_selecetedData != null && _selecetedData.isBotPlayer &&
                TableInitCost.GetDummyFriendJoinGold(1) * (GSingleton<StorageUser>.instance.rank * 0.1) > GSingleton<StorageUser>.instance.gold)
            {
                // A bot supporter costs the base join gold scaled by rank times 0.1. For example,
                // a base of 1000 at rank 25 needs 2500 gold, and the check fails when gold is
                // lower.
                if (GSingleton<StorageUser>.instance.IsRepetitionBattle)
                {
                    GSingleton<StorageUser>.instance.IsRepetitionBattle = false;
                    RepetitionUISetting();
                }
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGold", true);
                GlobalSystemPopup.SetConfirmationFunc(this.EnterChargeShop);

                return;
            }

            // ダンジョンバフが指定されている場合
            if (0 < GSingleton<StorageDungeon>.instance.userBuffList.Count)
            {
                // Every selected buff's shop price is summed. For example, buffs costing 300 and
                // 500 need 800 gold.
                int totalCost = 0;
                for (int i = 0; i < GSingleton<StorageDungeon>.instance.userBuffList.Count; i++)
                {
                    totalCost += TableShop.GetBuyCostAmount(GSingleton<StorageDungeon>.instance.userBuffList[i]);
                }

                // コストオーバーしていた
                if (totalCost > GSingleton<StorageUser>.instance.gold)
                {
                    if (GSingleton<StorageUser>.instance.IsRepetitionBattle)
                    {
                        GSingleton<StorageUser>.instance.IsRepetitionBattle = false;
                        RepetitionUISetting();
                    }
                    GlobalSystemPopup.OpenPopup();
                    GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGold", true);
                    GlobalSystemPopup.SetConfirmationFunc(this.EnterChargeShop);

                    return;
                }
            }

            // The deck cost and duplicate-creature checks show a caution popup with no
            // confirmation action and leave the player on this screen.
            if (FormationDeck.current.IsCostOverCheck())
            {
                if (GSingleton<StorageUser>.instance.IsRepetitionBattle)
                {
                    GSingleton<StorageUser>.instance.IsRepetitionBattle = false;
                    RepetitionUISetting();
                }
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_CostOver", false);

                return;
            }

            if (FormationDeck.current.IsDuplicationCheckForGameStart())
            {
                if (GSingleton<StorageUser>.instance.IsRepetitionBattle)
                {
                    GSingleton<StorageUser>.instance.IsRepetitionBattle = false;
                    RepetitionUISetting();
                }
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_DuplicationCreature", false);

                return;
            }

            // The request is built only after every check above has passed.
            creatures.Request request = new creatures.Request();
            request.dungeon_info = new creatures.Request.Dungeon();
            request.dungeon_info.region_id = GSingleton<StorageDungeon>.instance.currentRegionNo;
            request.dungeon_info.dungeon_id = GSingleton<StorageDungeon>.instance.currentDungeonNo;
            request.dungeon_info.dungeon_type = (int)TableRegion.GetType(GSingleton<StorageDungeon>.instance.currentRegionNo);
            // -1 means no supporter. It stays -1 whenever a repetition battle is running, so
            // repeated runs never send a supporter even if one is selected.
            request.dungeon_info.friend_user_id = -1;
            if (_selecetedData != null && !GSingleton<StorageUser>.instance.IsRepetitionBattle)
            {
                // Guest以外のユーザーの場合
                if (0 < _selecetedData.userID && _selecetedData.isUser)
                {
                    // Only a real user with a positive id is sent by id; the server then returns
                    // that friend's leader in the response.
                    request.dungeon_info.friend_user_id = _selecetedData.userID;
                }
                else
                {
                    // Guestの場合
                    request.dungeon_info.friend_user_id = 0;

                    // Guestはダンジョンに入ってからExcelから生成する
                    int guestNo = _selecetedData.leaderCreatureTableID;
                    int guestLevel = GSingleton<StorageUser>.instance.rank;
                    if (guestLevel > TableCreature.GetMaxLevel(guestNo))
                    {
                        guestLevel = TableCreature.GetMaxLevel(guestNo);
                    }
                    GSingleton<StorageDungeon>.instance.friendCreature = new CreatureData(0, guestNo, guestLevel);
                }
            }

            request.user_buff_list = GSingleton<StorageDungeon>.instance.userBuffList;

            // A fresh request may have no read_data list yet, so one is created before the slots
            // are added.
            if( request.read_data == null )
            {
                request.read_data = new List<creatures.Request.ReadData>();
            }
            FormationDeck formation = FormationDeck.current;
            // Walks every formation slot from Leader up to, but not including, Max, and skips
            // empty slots. Each filled slot reports its computed base stats and levels to the
            // server.
            for (Formation l_slot = Formation.Leader; l_slot < Formation.Max; ++l_slot)
            {
                CreatureData data = formation.GetCreatureData(l_slot);
                if (data == null)
                    continue;

                creatures.Request.ReadData read_data = new creatures.Request.ReadData();
                read_data.creature_id = data.creatureId;
                read_data.attack = Util.GameContents.GetCreatureBaseAttack(data);
                read_data.defence = Util.GameContents.GetCreatureBaseDefense(data);
                read_data.hp = Util.GameContents.GetCreatureBaseHp(data);
                read_data.critical = Util.GameContents.GetCreatureCriticalChance(data);
                read_data.level = data.level;
                read_data.plus_level = data.upgradePlus;
                read_data.transcendence_level = data.transLevel;

                request.read_data.Add(read_data);
            }

            SendGameServer(creatures.C2S_Command.ENTER_DUNGEON, request, this.ResponseEnterDungeon, false);

            // クリアしないとボタンが消えてしまうので
            _startButton.onClick.Clear();
        }

        /// <summary>
        /// 返答を受けてダンジョン開始
        /// </summary>
        /// <param name="msg">返答</param>
        private void ResponseEnterDungeon(creatures.Response msg)
        {
            // A Hacked error only shows a warning; _isStart stays false and nothing is stored.
            if (msg.error_code == (int)creatures.ErrorCode.Hacked)
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_DetectHackWarning", "Cont_EnterDungeonHack", false);

                return;
            }

            // Set before the data is stored so that any EnterDungeon call from here on returns at
            // once.
            _isStart = true;

            // データを保存する
            StorageDungeon dungeonData = GSingleton<StorageDungeon>.instance;
            // A leader returned by the server replaces friendCreature. When none is returned, the
            // guest built locally in EnterDungeon (if any) is kept.
            if (msg.dungeon_info.friend_leader_creature != null)
            {
                dungeonData.friendCreature = new CreatureData(msg.dungeon_info.friend_leader_creature);
                dungeonData.friendCreature.ComposeItemDataList(msg.dungeon_info.friend_leader_creature_item);
            }
            dungeonData.SetCurrentDungeonData(dungeonData.currentRegionNo, dungeonData.currentDungeonNo, msg.dungeon_info.area_data_ids, msg.dungeon_info.dropped_creature, msg.dungeon_info.dropped_item);
            GSingleton<StorageDungeon>.instance.lastViewNo = ViewNo.SupporterSelectListViewer;

            // 通知登録
            if(GSingleton<StorageGameOption>.instance.isPushOn)
            {
                // gapNow is max AP minus current AP plus this dungeon's cost. For example, max
                // 100, current 60 and cost 10 give 50, and sendMin is 50 times chargeApTime. A gap
                // of 0 or less cancels the AP notification instead.
                int gapNow = TableUserRank.GetMaxAp(GSingleton<StorageUser>.instance.rank) - GSingleton<StorageUser>.instance.actionPoint + TableDungeon.GetReqAp(GSingleton<StorageDungeon>.instance.currentDungeonNo);
                int sendMin = gapNow * GSingleton<StorageUser>.instance.chargeApTime;
                if(0 < gapNow)
                {
                    ServiceModule.AddLocalPushActionPoint(sendMin);
                }
                else
                {
                    ServiceModule.CancelLocalPushActionPoint();
                }
            }

            // The region is written to PlayerPrefs for every type. The per-type save fields are
            // updated only for Normal, Hard and Hell, and the save runs afterwards for all types.
            PlayerPrefs.SetInt("CreaturesLastRegionNo",GSingleton<StorageDungeon>.instance.currentRegionNo);
            if(TableRegion.GetType(GSingleton<StorageDungeon>.instance.currentRegionNo) == RegionType.Normal)
            {
                GSingleton<UserSaveGameData>.instance.lastPlayNormalRegionIndex = GSingleton<StorageDungeon>.instance.currentRegionNo;
            }
            else if(TableRegion.GetType(GSingleton<StorageDungeon>.instance.currentRegionNo) == RegionType.Hard)
            {
                GSingleton<UserSaveGameData>.instance.lastPlayHardRegionIndex = GSingleton<StorageDungeon>.instance.currentRegionNo;
            }
            else if(TableRegion.GetType(GSingleton<StorageDungeon>.instance.currentRegionNo) == RegionType.Hell)
            {
                GSingleton<UserSaveGameData>.instance.lastPlayHellRegionIndex = GSingleton<StorageDungeon>.instance.currentRegionNo;
            }
            GSingleton<UserSaveGameData>.instance.Save();

            // Invoke looks up StartInGame by name after half a second, so renaming that method
            // breaks the scene change.
            Invoke("StartInGame", 0.5f);
        }

        private void StartInGame()
        {
            //チュートリアルだったら、別途専用のダンジョンシーンを途中から
            if (MonoSingleton<TutorialHandler>.instance.IsHaveTutorial(TutorialUINo.FriendListViewer))
            {
                // Both branches start the same coroutine and differ only in the processor type
                // that the dungeon scene will read.
                GSingleton<StorageDungeon>.instance.dungeonProcessorType = DungeonProcessorType.TutorialDungeon;
                StartCoroutine(GoToDungeonCoroutine());
            }
            else
            {
                GSingleton<StorageDungeon>.instance.dungeonProcessorType = DungeonProcessorType.StoryDungeon;
                StartCoroutine(GoToDungeonCoroutine());
            }
        }

        private IEnumerator GoToDungeonCoroutine()
        {
            // Fades from transparent black to opaque black over 0.1 s, waits the same 0.1 s, then
            // changes scene, so the switch happens behind a fully dark screen.
            Color colFrom = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            Color colTo = new Color(0.0f, 0.0f, 0.0f, 1.0f);
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.1f, 0f);
            Directors._isFadeOut = true;
            yield return new WaitForSeconds(0.1f);
            SceneChanger.ChangeScene(SceneList.Dungeon);
        }


        /// <summary>
        /// 助っ人データリストを使って助っ人表示を再作成
        /// </summary>
        /// <param name="dataList">助っ人データリスト</param>
        public void SetFriendDataListWithRefresh(List<FriendSimpleData> dataList)
        {
            // A new list is built so the caller's list is left untouched, with server friends
            // first and bots after them.
            List<FriendSimpleData> lists = new List<FriendSimpleData>();
            lists.AddRange(dataList);
            lists.AddRange(this._hireBotList);
            this.SetDataListWithRefresh<FriendSimpleData>(ResponsePacketType.SupporterSimpleInfo, lists);
        }

        private void OpenBuffPopup()
        {
            // The popup is opened first and then filled with the current dungeon's buff details.
            BuffHelpPopup popUp = (BuffHelpPopup)PopupBase.GetPopup(PopupUINo.BuffHelpPopup);
            popUp.OpenPopup();
            popUp.SetPopup(GSingleton<StorageDungeon>.instance.currentDungeonNo);
        }

        private void StartOneSweep()
        {
            // Sweep count 1 matches the caption set in OnInitialize.
            SendSweepDugeonClear(1);
        }

        private void StartTenSweep()
        {
            // Sweep count 10 matches the ten-sweep caption; the button is enabled only when the
            // VIP maximum allows 10.
            SendSweepDugeonClear(10);
        }

        private void OpenSweepHelpPopup()
        {
            HelpPopup popup = (HelpPopup)PopupBase.GetPopup(PopupUINo.HelpPopup);
            popup.OpenPopup(false);
            popup.SetPopup("Title_SweepTicketInfo", "Cont_SweepTicketInfo");
        }

        /// <summary>
        /// Reached through the name-based delegate set on creature drop icons in OpenView.
        /// </summary>
        private void OpenCreaturePopup(CreatureData data)
        {
            CreaturePopup popup = PopupBase.GetPopup(PopupUINo.CreaturePopup).GetComponent<CreaturePopup>();
            popup.OpenPopup(data, CreaturePopupStyle.LAYOUT_INFO);
        }

        private void OpenItemPopup(ItemData data)
        {
            // Reached through the name-based delegate set on item drop icons in OpenView.
            ItemPopup popup = PopupBase.GetPopup(PopupUINo.ItemPopup).GetComponent<ItemPopup>();
            popup.OpenPopup(data, true, ItemPopupStyle.INFO, ITEMPOPUP_SIMPLEINFO_TYPE.INFO);
        }

        public void SendSweepDugeonClear(int sweep_count)
        {
            // The AP needed is the dungeon cost times the sweep count. For example, a cost of 8
            // needs 8 AP for one sweep and 80 for ten. Unlike EnterDungeon, a failed check here
            // leaves the repetition flag alone.
            if (sweep_count == 1)
            {
                // AP不足である
                if (GSingleton<StorageUser>.instance.actionPoint < TableDungeon.GetReqAp(GSingleton<StorageDungeon>.instance.currentDungeonNo))
                {
                    GlobalSystemPopup.OpenPopup();
                    GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughAp", true);
                    GlobalSystemPopup.SetConfirmationFunc(this.EnterApBpShop);

                    return;
                }
            }
            else
            {
                // AP不足である
                if (GSingleton<StorageUser>.instance.actionPoint < TableDungeon.GetReqAp(GSingleton<StorageDungeon>.instance.currentDungeonNo) * sweep_count)
                {
                    GlobalSystemPopup.OpenPopup();
                    GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughAp", true);
                    GlobalSystemPopup.SetConfirmationFunc(this.EnterApBpShop);

                    return;
                }
            }

            // インベントリが満杯
            if (GSingleton<StorageUser>.instance.IsInvenOver())
            {
                // The same full-inventory check as EnterDungeon, before anything is sent.
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_OverInven", "Cont_OverInven", true);
                GlobalSystemPopup.SetConfirmationFunc(this.EnterCreatureInven);
                return;
            }

            // Unlike the enter request, the sweep request also carries the current world number.
            creatures.Request request = new creatures.Request();
            creatures.Request.SweepDungeon sweepDungeon = new creatures.Request.SweepDungeon();
            sweepDungeon.dungeon_id = GSingleton<StorageDungeon>.instance.currentDungeonNo;
            sweepDungeon.dungeon_type = (int)TableRegion.GetType(GSingleton<StorageDungeon>.instance.currentRegionNo);
            sweepDungeon.region_id = GSingleton<StorageDungeon>.instance.currentRegionNo;
            sweepDungeon.sweep_count = sweep_count;
            sweepDungeon.world_id = GSingleton<StorageDungeon>.instance.currentWorldNo;
            request.sweep_dungeon_info = sweepDungeon;
            NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.SWEEP_DUNGEON, request, this.ResponseSweepDugeonClear);
        }

        public void ResponseSweepDugeonClear(creatures.Response msg)
        {
            // The result popup shows the server response. Afterwards the guild experience is
            // updated only when the player belongs to a guild, and the remaining-ticket label is
            // redrawn.
            SweepTicketPopup popup = (SweepTicketPopup)PopupBase.GetPopup(PopupUINo.SweepTicketPopup);
            popup.OpenPopup();
            popup.SetResponseData(msg);


            if (0 < GSingleton<StorageUser>.instance.guildId)
            {
                GSingleton<StorageUser>.instance.guildData.guildExp = msg.server_guild_exp;
            }
            _sweepTicketCount.text = Text.StringFormat("x", GSingleton<StorageUser>.instance.sweep_ticket.ToString());
        }

        public FriendSimpleData GetSelectFriend()
        {
            return _selecetedData;
        }

        /// <summary>
        /// 繰り返しボタンの表示設定
        /// </summary>
        private void RepetitionUISetting()
        {
            // The repetition controls exist only for Normal, Hard and Hell regions after the
            // RevengeBigboss tutorial; in that case they replace the start button and its AP
            // label.
            if(TableRegion.GetType(GSingleton<StorageDungeon>.instance.currentRegionNo) == RegionType.Normal ||
                TableRegion.GetType(GSingleton<StorageDungeon>.instance.currentRegionNo) == RegionType.Hard ||
                TableRegion.GetType(GSingleton<StorageDungeon>.instance.currentRegionNo) == RegionType.Hell)
            {
                if(GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.RevengeBigboss))
                {
                    _repetitionGroup.SetActive( true );
                    _startButton.gameObject.SetActive( false );
                    _costAP.gameObject.SetActive( false );

                    if( GSingleton<StorageUser>.instance.IsRepetitionBattle )
                    {
                        // During a repetition battle, the auto-loop popup is closed first when the
                        // count has been set and has reached the stored repetition count; the
                        // countdown is then started either way.
                        if( _repetitionCount != -1 && _repetitionCount <= GSingleton<StorageUser>.instance.repetitionCount &&
                            ((AutoLoopSystemPopup)PopupBase.GetPopup(PopupUINo.AutoLoopSystemPopup)).isOpen) {
                            ((AutoLoopSystemPopup)PopupBase.GetPopup(PopupUINo.AutoLoopSystemPopup)).ClosePopup();
                        }
                        ((AutoLoopSystemPopup)PopupBase.GetPopup(PopupUINo.AutoLoopSystemPopup)).StartCountDown();
                    }
                    else
                    {
                        // Outside repetition mode, a still-open auto-loop popup is closed.
                        if(((AutoLoopSystemPopup)PopupBase.GetPopup(PopupUINo.AutoLoopSystemPopup)).isOpen)
                        {
                            ((AutoLoopSystemPopup)PopupBase.GetPopup(PopupUINo.AutoLoopSystemPopup)).ClosePopup();
                        }
                    }

                    return;
                }
            }
            // Any other region type, or an unfinished tutorial, falls through to the plain start
            // button. Advent regions always end up here.
            _repetitionGroup.SetActive( false );
            _startButton.gameObject.SetActive( true );
            _costAP.gameObject.SetActive( true );
        }

        /// <summary>
        /// 繰り返し戦闘開始確認ポップ
        /// </summary>
        private void RepetitionBattleCheckPopup()
        {
            // Repetition needs all 3 stars; a dungeon with no star entry gets the same
            // not-enough-stars popup as one with fewer than 3.
            if (GSingleton<StorageUser>.instance.starCountList.ContainsKey(GSingleton<StorageDungeon>.instance.currentDungeonNo))
            {
                int starCount = GSingleton<StorageUser>.instance.starCountList[GSingleton<StorageDungeon>.instance.currentDungeonNo];
                if (3 > starCount)
                {
                    GlobalSystemPopup.OpenPopup();
                    GlobalSystemPopup.SetPopup("Title_NotEnoughStars", "Cont_NotEnoughStars");
                
                    return;
                }

                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_AutoLoop", "Cont_AutoLoopNotify", true);
                // Only confirming this popup reaches RepetitionStartGame.
                GlobalSystemPopup.SetConfirmationFunc(this.RepetitionStartGame);
            }
            else
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_NotEnoughStars", "Cont_NotEnoughStars");
            }
        }

        /// <summary>
        /// 繰り返し戦闘開始
        /// </summary>
        private void RepetitionStartGame()
        {
            // The flag is set before EnterDungeon so that no supporter is sent and the chosen
            // buffs survive later opens; any failed check in EnterDungeon clears it again.
            GSingleton<StorageUser>.instance.IsRepetitionBattle = true;
           
            EnterDungeon();
        }

        /// <summary>
        /// 繰り返し戦闘のキャンセル
        /// </summary>
        private void RepetitionCancel()
        {
            if (GSingleton<StorageUser>.instance.IsRepetitionBattle)
            {
                // StopCoroutine with a string stops only coroutines that were started with the
                // same name string.
                StopCoroutine("RepetitionBattleCancelDelay");

                GSingleton<StorageUser>.instance.IsRepetitionBattle = false;
                // Refreshing the UI after clearing the flag closes an open auto-loop popup and
                // restores the normal controls.
                RepetitionUISetting();
            }
        }

        public UIButton GetEnterEnterDungeonButton()
        {
            return this._startButton;
        }
    }
}
