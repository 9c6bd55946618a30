/*
 * Shows the challenge tower as a scrolling list of floors and runs the sweep that collects gold
 * from cleared floors. OpenView asks the server for tower info. ResponseTowerInfo stores the reply
 * in StorageUser, builds the floor list with the top floor first, binds it to the base list
 * viewer, fills the labels and sweep button, and scrolls to the floor to play. Update then moves
 * the background at a quarter of the scroll movement. A sweep goes through GetSweepReward,
 * RequestSweepReward and StartSweepTower, then NowPositionSet, FirstSweepEffect and
 * MoveProgressTowerNo, which lights floors, scrolls, shows the gold popup and gives input back.
 */
using creatures;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{
	public class ChallengeTowerListView : ListViewerBase
	{
		/// <summary>
		/// Keys passed to GetPart in OnInitialize to fetch the view's scene parts.
		/// </summary>
		private enum Parts
		{
			SweepBackground,
			Background,
			SweepTransform,
			BackCollider,
		}

		private enum SweepParts
		{
			SweepButton,
			TowerSession = 2,
			TowerCount = 3
		}

		private const int TOWER_WIAT_COLLIDER = 112;

		private UIScrollView _uiScrollView;
		private GameObject _sweepBackground;
		private Transform _background;
		private UISprite _spriteBackground;
		private UIButton _sweepButton;
		private UILabel _towerSessionLable;
		private UILabel _towerCountLabel;
		private GameObject _backCollider;
		/// <summary>
		/// Target scroll offset, in units of _simpleinfoSize per row plus a fixed 19; set by
		/// ResponseTowerInfo and NowPositionSet.
		/// </summary>
		private float _nowPosition;
		/// <summary>
		/// Offset of the bottom-most scroll position plus _basePositionY; the background parallax
		/// is measured from it.
		/// </summary>
		private float _maxPositionY;
		private List<DungeonSimpleData> _towerList = new List<DungeonSimpleData>();
		/// <summary>
		/// Sweep results stay -1 until StartSweepTower stores them; MoveProgressTowerNo uses them
		/// at the end of the animation.
		/// </summary>
		private int _gainGold = -1;
		private int _serverGold = -1;
		private float _basePositionY = 165.0f;
		private int _showCount = 3;
		/// <summary>
		/// Gates Update so the background isn't moved before the first layout has been set.
		/// </summary>
		private bool _isCheck = false;
		private float _lastScrollViewPositionY = 0.0f;
		private float _simpleinfoSize = 100.0f;
		/// <summary>
		/// Reused for each background position so Update doesn't build a new vector; x and z stay
		/// zero.
		/// </summary>
		private Vector3 _tempVector3 = Vector3.zero;

		public float nowPosition
		{
			get
			{
				return this.
					_nowPosition;
			}
		}

		public float basePositionY
		{
			get
			{
				return this._basePositionY;
			}
		}

		public override void OnInitialize()
		{
			base.OnInitialize();

			base.isListAnimation = false;

			_uiScrollView = base._simpleViewParent.GetComponent<UIScrollView>();
			// Stops the list from scrolling past its bottom end.
			_uiScrollView.BottomStop = true;

			_sweepBackground = GetPart<GameObject>(Parts.SweepBackground);
			_background = GetPart<Transform>(Parts.Background);
			_spriteBackground = _background.gameObject.GetUIChildList<UISprite>()[0];
			// Grows the background with the tower size, e.g. 50 dungeons give 50 * 15 + 1000 =
			// 1750.
			_spriteBackground.height = TableRegion.GetDungeonCount(TableInitData.GetStartChallengeTowerRegionNo(1)) * 15 + 1000;

			Transform sweepTransform = GetPart<Transform>(Parts.SweepTransform);
			_sweepButton = sweepTransform.gameObject.GetUIChildList<UIButton>()[0];
			// Picks the labels by their index in the sweep part's child list, so reordering those
			// children breaks this.
			_towerSessionLable = sweepTransform.gameObject.GetUIChildList<UILabel>()[2];
			_towerCountLabel = sweepTransform.gameObject.GetUIChildList<UILabel>()[3];
			_backCollider = GetPart<GameObject>(Parts.BackCollider);
		}

		public override void OpenView()
		{
			base.isListClear = false;
			base.OpenView();

			creatures.Request reqCommand = new creatures.Request();

			// The reply is handled by ResponseTowerInfo.
			NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.GET_CHALLENGE_TOWER_INFO, reqCommand, ResponseTowerInfo);
		}


		private void ResponseTowerInfo(creatures.Response msg)
		{
			GSingleton<StorageUser>.instance.progressTowerNo = msg.challenge_tower_progress_index;
			GSingleton<StorageUser>.instance.towerEnterCount = msg.challenge_tower_enter_count;
			GSingleton<StorageUser>.instance.sweepTowerCount = msg.challenge_tower_sweep_count;
			GSingleton<StorageUser>.instance.towerEnterBuyCount = msg.challenge_tower_enter_count_buy_count;
			GSingleton<StorageUser>.instance.towerResetTime = msg.challenge_tower_reward_reset_time;
			GSingleton<StorageUser>.instance.towerRewardIndex = msg.challenge_tower_reward_id;
			// Cleared before refilling, so the stored list holds only this reply's entries.
			GSingleton<StorageUser>.instance.enterTowerInfoList.Clear();

			for (int i = 0; i < msg.challenge_tower_info_list.Count; i++)
			{
				GSingleton<StorageUser>.instance.enterTowerInfoList.Add(msg.challenge_tower_info_list[i]);
			}

			_contentsFrame.DisableBackground();

			RegionSimpleData region = new RegionSimpleData(TableInitData.GetStartChallengeTowerRegionNo(1));

			_towerList.Clear();

			int nDungeonNo = region.regionData.startDungeonNo;
			int clearCount = 0;

			// Follows the linked-dungeon chain from the region's start, and stops early when a
			// link is negative.
			for (int i = 0; i < region.regionData.dungeonCount; i++)
			{
				if (0 > nDungeonNo)
				{
					break;
				}

				DungeonSimpleData data = new DungeonSimpleData(nDungeonNo);
				
				// Dungeon numbers are compared with the progress number: equal is the floor to
				// play, higher is locked, lower is cleared and counted.
				if (data.dungeonData.no == GSingleton<StorageUser>.instance.progressTowerNo)
				{
					data.state = DungeonState.New;
				}
				else if (data.dungeonData.no > GSingleton<StorageUser>.instance.progressTowerNo)
				{
					data.state = DungeonState.Lock;
				}
				else
				{
					data.state = DungeonState.Cleared;
					++clearCount;
				}

				// Inserting at the front leaves the highest floor at index 0 and the first floor
				// last.
				_towerList.Insert(0, data);

				nDungeonNo = TableDungeon.GetLinkedDungeonNo(nDungeonNo);
			}

			//가장 상위층 추가
			DungeonSimpleData topFloorData = new DungeonSimpleData(_towerList[0].dungeonData.linkedDungeonNo);
			// Adds a row for the dungeon linked after the highest floor; this reads _towerList[0],
			// so the region must have at least one dungeon.
			_towerList.Insert(0, topFloorData);

			base.SetDataListWithRefresh<DungeonSimpleData>(ListViewerBase.ResponsePacketType.ChallengeTowerSimpleInfo, _towerList);
			base.SetSimpleInfoFunc(new EventDelegate.Callback(this.OpenTowerView));

			// Cleared first so reopening the view doesn't stack a second handler.
			this._sweepButton.onClick.Clear();
			EventDelegate.Add(this._sweepButton.onClick, new EventDelegate.Callback(this.GetSweepReward));

			this._backCollider.SetActive(false);

			if (GSingleton<StorageUser>.instance.towerResetTime >= 0)
			{
				// The day difference equals the whole days in the reset seconds, e.g. 200000
				// seconds gives 2; a negative value shows the no-change text instead.
				this._towerSessionLable.text = Util.Localize.GetLocalizeText("ChTw_ChangeDate", (System.DateTime.Now.AddSeconds(GSingleton<StorageUser>.instance.towerResetTime) - System.DateTime.Now).Days);
			}
			else
			{
				this._towerSessionLable.text = Localization.Get("ChTw_NoChangePlan");
			}

			// Allowed tries are the base count plus the VIP bonus, e.g. 5 + 2 = 7; with 3 used the
			// label gets 4 and 7.
			int enterCount = TableInitData.GetChTwTryCount(1) + TableVipBenefit.GetVipChTwCountAdd(GSingleton<StorageUser>.instance.vipLevel);

			this._towerCountLabel.text = Util.Localize.GetLocalizeText("ChTw_NowTryCount", enterCount - GSingleton<StorageUser>.instance.towerEnterCount, enterCount);

			// Sweep is offered only when at least one floor is cleared and no sweep has been used
			// yet.
			if (0 < clearCount)
			{
				if (GSingleton<StorageUser>.instance.sweepTowerCount == 0)
				{
					this._sweepButton.isEnabled = true;
				}
				else
				{
					this._sweepButton.isEnabled = false;
				}
			}
			else
			{
				this._sweepButton.isEnabled = false;
			}

			int playFloorNo = 0;

			int lastPlayDungeonNo = -1;

			// -1 means no floor was played yet, so the current progress floor is used.
			if (GSingleton<StorageDungeon>.instance.lastPlayChallengeTowerNo == -1)
			{
				lastPlayDungeonNo = GSingleton<StorageUser>.instance.progressTowerNo;
			}
			else
			{
				lastPlayDungeonNo = GSingleton<StorageDungeon>.instance.lastPlayChallengeTowerNo;
			}

			bool findLockDungeonNo = false;

			if(lastPlayDungeonNo != -1)
			{
				for (int i = 0; i < this._towerList.Count; i++)
				{
					if(lastPlayDungeonNo == this._towerList[i].dungeonData.no &&
					   this._towerList[i].state == DungeonState.Lock)
					{
						findLockDungeonNo = true;
						break;
					}
				}
			}

			// A last-played floor that is now locked, or none at all, falls back to the first
			// floor marked New.
			if(lastPlayDungeonNo == -1 || findLockDungeonNo == true)
			{
				for (int i = 0; i < this._towerList.Count; i++)
				{
					if (this._towerList[i].state == DungeonState.New)
					{
						lastPlayDungeonNo = this._towerList[i].dungeonData.no;
						break;
					}
				}
			}

			if(lastPlayDungeonNo == -1)
			{
				// With no floor found, the list is scrolled to its bottom end.
				playFloorNo = _towerList.Count;
			}
			else
			{
				for (int i = 0; i < this._towerList.Count; i++)
				{
					if(lastPlayDungeonNo == this._towerList[i].dungeonData.no)
					{
						// One-based row number counted from the top.
						playFloorNo = i + 1;
						break;
					}
				}
			}

			// Example with 21 rows and row 10: 10 * 100 - 300 = 700, below the 1600 limit and
			// above 200, so 700 + 19 = 719. Rows 1 to 5 give 200 or less and snap to 0.
			_nowPosition = (playFloorNo * _simpleinfoSize) - (_simpleinfoSize * _showCount);
			float heightPosition = ((_towerList.Count - 5) * _simpleinfoSize);

			if (_nowPosition > heightPosition)
			{
				_nowPosition = heightPosition;
			}
			else if (_nowPosition <= (_simpleinfoSize * (_showCount - 1)))
			{
				_nowPosition = 0.0f;
			}

			_nowPosition += 19.0f;

			// With 21 rows this is 1600 + 165 = 1765.
			_maxPositionY = heightPosition + _basePositionY;

			// The clip offset and the transform move in opposite directions by the same amount, so
			// the content stays in place while the window moves; 719 gives a y of 884.
			this._uiScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, _nowPosition * -1);
			this._uiScrollView.transform.localPosition = new Vector3(0.0f, Mathf.Abs(_nowPosition + _basePositionY), 0.0f);

			// Same formula as Update: with y 884 the background sits at -(1765 - 884) * 0.25 =
			// -220.25.
			this._background.localPosition = new Vector3(0.0f, -((_maxPositionY - this._uiScrollView.transform.localPosition.y) * 0.25f), 0.0f);

			this._lastScrollViewPositionY = this._uiScrollView.gameObject.transform.localPosition.y;

			this._isCheck = true;
		}

		public override void CloseView()
		{
			base.CloseView();

			// Drops leftover drag momentum so the list doesn't keep sliding after the view closes.
			this._uiScrollView.currentMomentum = Vector3.zero;
		}

		private void Update()
		{
			if (this._isCheck)
			{
				// Recomputes only when the scroll position changed since the last frame.
				if (this._lastScrollViewPositionY != this._uiScrollView.gameObject.transform.localPosition.y)
				{
					float backgroundScroll = this._uiScrollView.gameObject.transform.localPosition.y - this._maxPositionY;

					backgroundScroll *= 0.25f;

					this._tempVector3.y = backgroundScroll;
					this._background.localPosition = this._tempVector3;

					this._lastScrollViewPositionY = this._uiScrollView.gameObject.transform.localPosition.y;
				}
			}
		}

		private void GetSweepReward()
		{
			// A sweep was already used, so a caution is shown instead; confirming opens
			// EnterCreatureInven.
			if (GSingleton<StorageUser>.instance.sweepTowerCount > 0)
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughTryCount", true);
				GlobalSystemPopup.SetConfirmationFunc(new EventDelegate.Callback(this.EnterCreatureInven));
				return;
			}

			// Gold exactly at the limit blocks the sweep; only equality is checked here.
			if (TableInitData.GetUserGoldMaxLimit(1) == GSingleton<StorageUser>.instance.gold)
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_OverInven", "Cont_CantUseSweepTower", false);
				return;
			}

			GlobalSystemPopup.OpenPopup();
			GlobalSystemPopup.SetPopup("Title_GoldCollect", "Cont_GoldCollect", true);
			GlobalSystemPopup.SetConfirmationFunc(new EventDelegate.Callback(this.RequestSweepReward));
		}

		private void RequestSweepReward()
		{
			// Removes the handler so the button can't send again while the request is pending; it
			// is added back only in ResponseTowerInfo.
			this._sweepButton.onClick.Clear();

			creatures.Request reqCommand = new creatures.Request();
			reqCommand.serial = 1;

			this.SendGameServer(C2S_Command.SWEEP_CHALLENGE_TOWER, reqCommand, this.StartSweepTower, false);
		}

		private void StartSweepTower(creatures.Response msg)
		{
			this._gainGold = msg.sweep_dungeon_result.gain_gold;
			this._serverGold = msg.server_gold;

			// Guild experience is updated only when the user belongs to a guild.
			if (0 < GSingleton<StorageUser>.instance.guildId)
			{
				GSingleton<StorageUser>.instance.guildData.guildExp = msg.server_guild_exp;
			}

			// Back key, a blocking collider and the hidden sweep button keep input locked until
			// MoveProgressTowerNo ends.
			_backController.isNotBackKey = true;

			this._backCollider.SetActive(true);

			this._sweepButton.gameObject.SetActive(false);

			this._sweepBackground.GetComponent<UIPanel>().alpha = 1.0f;
			TweenAlpha.Begin(this._sweepBackground, 0.3f, 0.0f);

			// Turns off the spring animation so it doesn't move the panel while the coroutines set
			// positions directly.
			if (null != this._uiScrollView.GetComponent<SpringPanel>())
			{
				this._uiScrollView.GetComponent<SpringPanel>().enabled = false;
			}

			this._uiScrollView.currentMomentum = Vector3.zero;

			this.NowPositionSet();
		}

		private void NowPositionSet()
		{
			// Jumps to the bottom of the list first, e.g. 21 rows give 1619 and a y of 1784.
			float heightPosition = ((_towerList.Count - 5) * _simpleinfoSize);
			heightPosition += 19.0f;

			this._uiScrollView.transform.localPosition = new Vector3(0.0f, Mathf.Abs(heightPosition + this._basePositionY), 0.0f);
			this._uiScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, heightPosition * -1);

			int playFloorNo = 0;

			if (GSingleton<StorageUser>.instance.progressTowerNo == -1)
			{
				playFloorNo = _towerList.Count;
			}
			else
			{
				for (int i = 0; i < this._towerList.Count; i++)
				{
					if (GSingleton<StorageUser>.instance.progressTowerNo == this._towerList[i].dungeonData.no)
					{
						// Counts one row below the progress row, e.g. index 8 gives 10, then 700 +
						// 19 = 719 as in ResponseTowerInfo.
						playFloorNo = i + 2;
						break;
					}
				}
			}

			_nowPosition = (playFloorNo * _simpleinfoSize) - (_simpleinfoSize * _showCount);

			float heightTmpPosition = ((_towerList.Count - 5) * _simpleinfoSize);

			if (_nowPosition > heightTmpPosition)
			{
				_nowPosition = heightTmpPosition;
			}
			else if (_nowPosition <= (_simpleinfoSize * (_showCount - 1)))
			{
				_nowPosition = 0.0f;
			}

			_nowPosition += 19.0f;

			// Unity can't start a coroutine on an inactive object, so the effect is skipped then.
			if (isActiveAndEnabled)
			{
				StartCoroutine("FirstSweepEffect");
			}
		}

		private IEnumerator FirstSweepEffect()
		{
			yield return new WaitForSeconds(0.2f);

			float testY = this._uiScrollView.GetComponent<UIPanel>().clipOffset.y;

			// Starts at the last row, which is the first floor, and walks upward.
			int simpleInfoIndex = _simpleInfoList.Count - 1;

			int floorIndex = 0;

			this._isCheck = true;

			int targetFloor = TableDungeon.GetLinkedDungeonNo(GSingleton<StorageUser>.instance.progressTowerNo);

			// The floor count to light is the region's dungeon count when the progress floor has
			// no link, else the progress dungeon's name read as a number.
			if (TableDungeon.GetLinkedDungeonNo(GSingleton<StorageUser>.instance.progressTowerNo) == -1)
			{
				targetFloor = TableRegion.GetDungeonCount(TableInitData.GetStartChallengeTowerRegionNo(1));
			}
			else
			{
				targetFloor = UI.ToInt(TableDungeon.GetDungeonName(GSingleton<StorageUser>.instance.progressTowerNo));
			}

			//7층 넘으면 8층만 끔
			if(targetFloor > 7)
			{
				targetFloor = 7;
			}
			else
			{
				targetFloor --;
			}

			while (floorIndex < targetFloor)
			{
				// Lights floors in order 1, 2, 3 by matching each row's floor number; the row
				// index wraps to the end after reaching 0.
				if (_simpleInfoList[simpleInfoIndex].GetComponent<ChallengeTowerSimpleInfo>().GetFloorInt() - 1 == floorIndex)
				{
					_simpleInfoList[simpleInfoIndex].GetComponent<ChallengeTowerSimpleInfo>().ShowTestEffect();
					++floorIndex;
				}

				if ((simpleInfoIndex - 1) == -1)
				{
					simpleInfoIndex = _simpleInfoList.Count - 1;
				}
				else
				{
					--simpleInfoIndex;
				}

				// After the first floor lights, the scroll coroutine runs alongside the remaining
				// lighting.
				if (1 == floorIndex)
				{
					StartCoroutine("MoveProgressTowerNo");
				}
				yield return new WaitForSeconds(0.1f);
			}
		}

		private IEnumerator MoveProgressTowerNo()
		{
			float testY = this._uiScrollView.GetComponent<UIPanel>().clipOffset.y;

			int plusY = 2;

			int simpleInfoIndex = _simpleInfoList.Count - 1;

			this._isCheck = true;

			int oldTestY = 0;
			int floorInt = 0;

			// Scrolls upward from the current offset toward -_nowPosition with a step that grows
			// 2, 3, 4 per 0.02 seconds.
			while (testY < -_nowPosition)
			{
				this._uiScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0.0f, testY);
				this._uiScrollView.transform.localPosition = new Vector3(0.0f, Mathf.Abs(Mathf.Abs(testY) + _basePositionY), 0.0f);

				// Turns the offset into a floor number, e.g. max 1765 and offset -1619 give (1765
				// - 1619 + 200) / 100 = 3.46, truncated to 3.
				oldTestY = (int)((System.Math.Abs(_maxPositionY) - System.Math.Abs(testY) + 200.0f) / 100.0f);
				
				if (_simpleInfoList[simpleInfoIndex].GetComponent<ChallengeTowerSimpleInfo>().GetFloorInt() == oldTestY)
				{
					floorInt = _simpleInfoList[simpleInfoIndex].GetComponent<ChallengeTowerSimpleInfo>().GetFloorInt() - 1;
					_simpleInfoList[simpleInfoIndex].GetComponent<ChallengeTowerSimpleInfo>().ShowTestEffect();

					if ((simpleInfoIndex - 1) == -1)
					{
						simpleInfoIndex = _simpleInfoList.Count - 1;
					}
					else
					{
						--simpleInfoIndex;
					}
				}

				testY += plusY;
				++plusY;

				yield return new WaitForSeconds(0.02f);
			}

			// Snaps to the exact target, since the growing steps usually overshoot it.
			this._uiScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, _nowPosition * -1);
			this._uiScrollView.transform.localPosition = new Vector3(0.0f, Mathf.Abs(_nowPosition + _basePositionY), 0.0f);

			yield return new WaitForSeconds(0.5f);

			_backController.isNotBackKey = false;

			this._backCollider.SetActive(false);

			this._sweepButton.gameObject.SetActive(true);

			// Shown again but disabled, because the sweep has now been used.
			this._sweepButton.isEnabled = false;

			// Limits the shown gain to the room left below the gold cap, e.g. cap 1000, gold 900
			// and gain 300 show 100.
			if (TableInitData.GetUserGoldMaxLimit(1) <= GSingleton<StorageUser>.instance.gold + this._gainGold)
			{
				_gainGold = TableInitData.GetUserGoldMaxLimit(1) - UI.ToInt(GSingleton<StorageUser>.instance.gold);
			}

			PortraitPopup popup = (PortraitPopup)(PopupBase.GetPopup(PopupUINo.PortraitSmallPopup));
			popup.OpenPopup(true);
			popup.SetPopupLabel(
				"Title_GoldCollectDone",
				"Cont_GoldCollectDone",
				string.Empty,
				false);
			popup.SetSlotFromSprite(Util.GameContents.GetItemTypeSpriteName(ItemType.Gold, -1), _gainGold, 0);
			popup.RefreshPortrait(1);

			// Gold is set to the server's value whatever gain was displayed.
			GSingleton<StorageUser>.instance.gold = this._serverGold;

			_topUserInfo.RefreshData(ItemType.Gold);
		}

		public void AgainTower()
		{
			// Asks for friend info on the current dungeon; the reply opens ChallengeTowerView like
			// a row tap does.
			Request req = new Request();
			req.get_challenge_tower_friend_info = new Request.GetChallengeTowerFriendInfo();
			req.get_challenge_tower_friend_info.dungeon_id = GSingleton<StorageDungeon>.instance.currentDungeonNo;

			this.SendGameServer(C2S_Command.GET_CHALLENGE_TOWER_FRIEND_INFO,
								req, this.ResponseTowerRankingList, false);
		}

		private void GetRankingList()
		{
			// Reads the data of the row that was just tapped.
			var data = (DungeonSimpleData)SimpleInfoBase.current.infoData;
			
			Request req = new Request();
			req.get_challenge_tower_friend_info = new Request.GetChallengeTowerFriendInfo();
			req.get_challenge_tower_friend_info.dungeon_id = data.dungeonNo;

			this.SendGameServer(C2S_Command.GET_CHALLENGE_TOWER_FRIEND_INFO, 
								req, this.ResponseTowerRankingList, false);
		}

		private void ResponseTowerRankingList(creatures.Response msg)
		{
			ChallengeTowerView view = (ChallengeTowerView)(ContentsViewBase.GetView(ViewNo.ChallengeTowerView));
			// Opened before SetFriend so the view is shown when the friend data arrives.
			view.OpenView();
			view.SetFriend(msg);
		}

		private void OpenTowerView()
		{
			var data = (DungeonSimpleData)SimpleInfoBase.current.infoData;
			// Rows with no linked dungeon ignore taps.
			if (data.dungeonData.linkedDungeonNo == -1)
			{
				return;
			}

			// Cleared and New floors load the ranking, and locked floors show a caution.
			if (data.state != DungeonState.Lock)
			{
				this.GetRankingList();
			}
			else
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "kCannotEnterFloor", false);
			}
		}

		/// <summary>
		/// Returns the first row whose floor matches, or null when no row shows that floor.
		/// </summary>
		public ChallengeTowerSimpleInfo GetChTowerFloorTransform(int floor)
		{
			ChallengeTowerSimpleInfo simpleInfo = null;
			Transform tempTransform = null;
			
			for (int i = 0; i < this._simpleInfoList.Count; i++)
			{
				simpleInfo = this._simpleInfoList[i].GetComponent<ChallengeTowerSimpleInfo>();
				if (simpleInfo.GetFloorInt() == floor)
				{
					tempTransform = simpleInfo.gameObject.transform;
					break;
				}
			}

			// After a miss simpleInfo still holds the last row checked, so the match is tested
			// through tempTransform.
			return null != tempTransform ? simpleInfo : null;
		}

		public UIButton GetChTowerSweepButton()
		{
			if (null != this._sweepButton)
			{
				return this._sweepButton;
			}
			return null;
		}
	}
}
