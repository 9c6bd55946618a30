/*
 * Runs the guild screen where a player asks guild members for support creatures to level up one of
 * their own creatures. On open it builds the guild tab bar, then SetViewState picks one of two
 * panels. With no pending request it shows the select panel, with a cooldown countdown driven by
 * the UpdateTimer coroutine. With a requested creature it shows that creature's stats and asks the
 * game server for the creatures received so far, which drive the experience gauges and the
 * predicted level. One button either levels up with the received support or, when nothing has
 * arrived, goes through a confirm, recheck and cancel sequence; the server callbacks share
 * _creatureData, _supportList and _receivedCount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using creatures;

namespace Creatures
{
	public class GuildLevelUpRequest : ListViewerBase 
	{
		/// <summary>
		/// Indexes of the three top-level groups, fetched through GetPart in OnInitialize.
		/// </summary>
		private enum Parts
		{
			CreatureInfoGroup = 0,
			CreatureSelectGroup,
			ReceivedGroup, 
		}
		
		/// <summary>
		/// PortraitPos and AnimationPortraitPos index the Transform child list of the info group,
		/// while LevelValue through DefenceValue index its UILabel child list, starting at 10 and
		/// counting up by one.
		/// </summary>
		private enum CreatureInfoParts
		{
			PortraitPos = 0,
			AnimationPortraitPos = 1,
			LevelValue = 10,
			CostValue,
			HpValue,
			AttackValue,
			DefenceValue,
		}
		
		private enum CreatureSelectParts
		{
			DescLabel = 0,
			CoolTimeLabel,
			CreatureSelectButton,
		}
		
		/// <summary>
		/// Used as indexes into both the UISprite and the GameObject child lists of each received
		/// slot.
		/// </summary>
		private enum SlotParts
		{
			CraetureIcon = 0,
			MaxRarity,
			Rarity,
		}

		/// <summary>
		/// Each entry indexes the child list of the component type it is fetched with in
		/// OnInitialize, so the numbers are only meaningful per type.
		/// </summary>
		private enum ReceivedSlotParts
		{
			ExpGage = 0,
			BackGage,
			ExpLabel,
			LevelUpButton,
			ReceivedSlotGroup,
		}
		
		private GameObject 							_creatureInfoGroup		= null;
		private GameObject 							_creatureSelectGroup	= null;
		private GameObject 							_receivedGroup			= null;
		
		private IconPortrait						_portrait				= null;
		private Transform							_animationPortraitParent= null;
		private AnimationPortrait 					_animationCreature		= null;
		private UILabel								_levelValueLabel		= null;
		private UILabel								_costValueLabel			= null;
		private UILabel								_hpValueLabel			= null;
		private UILabel								_attackValueLabel		= null;
		private UILabel								_defenseValueLabel		= null;
		
		private GameObject							_descObj				= null;
		private UILabel								_coolTime				= null;
		private UIButton							_selectButton			= null;

		private UISlider							_expCurGage				= null;		
		private UISlider							_expPreGage				= null;		
		private UILabel								_expLabel				= null;		
		private UIButton							_levelUpButton			= null;		
		private GameObject							_receivedSlotList		= null;
		
		/// <summary>
		/// Cooldown end time taken from StorageUser; the select button stays disabled until
		/// DateTime.Now passes it.
		/// </summary>
		private System.DateTime 					_coolTimeTimer;
		private bool								_isCoolTime;
		
		private CreatureData						_creatureData			= null;
		/// <summary>
		/// Creatures received for the current request, rebuilt on each received-list response and
		/// read by CalculateSupportedGainExp.
		/// </summary>
		private List<CreatureData>					_supportList			= new List<CreatureData>();
		/// <summary>
		/// Received count from the last response, -1 until the first one arrives; LevelUpButton
		/// treats exactly 0 as the cancel case.
		/// </summary>
		private int									_receivedCount			= -1;

		//=============================================================
		//
		// 길드 관리 > 레벨업 요청 화면
		//
		//=============================================================
		
		public override void OnInitialize()
		{
			base.OnInitialize();
			SetSimpleInfoGap(95, 1);
			this._creatureInfoGroup   = GetPart<GameObject>(Parts.CreatureInfoGroup);
			this._creatureSelectGroup = GetPart<GameObject>(Parts.CreatureSelectGroup);
			this._receivedGroup       = GetPart<GameObject>(Parts.ReceivedGroup);

			// The portrait prefab is created once under the PortraitPos child and kept hidden
			// until a creature is shown.
			this._portrait = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", UI.GetUIChildList<Transform>(_creatureInfoGroup)[(int)CreatureInfoParts.PortraitPos]).GetComponent<IconPortrait>();
			this._portrait.gameObject.SetActive(false);

			this._animationPortraitParent= UI.GetUIChildList<Transform>(_creatureInfoGroup)[(int)CreatureInfoParts.AnimationPortraitPos];

			this._levelValueLabel	= UI.GetUIChildList<UILabel>(_creatureInfoGroup)[(int)CreatureInfoParts.LevelValue];
			this._costValueLabel	= UI.GetUIChildList<UILabel>(_creatureInfoGroup)[(int)CreatureInfoParts.CostValue];
			this._hpValueLabel		= UI.GetUIChildList<UILabel>(_creatureInfoGroup)[(int)CreatureInfoParts.HpValue];
			this._attackValueLabel	= UI.GetUIChildList<UILabel>(_creatureInfoGroup)[(int)CreatureInfoParts.AttackValue];
			this._defenseValueLabel	= UI.GetUIChildList<UILabel>(_creatureInfoGroup)[(int)CreatureInfoParts.DefenceValue];
			
			this._descObj						= UI.GetUIChildList<GameObject>(_creatureSelectGroup)[(int)CreatureSelectParts.DescLabel];
			this._coolTime						= UI.GetUIChildList<UILabel>(_creatureSelectGroup)[(int)CreatureSelectParts.CoolTimeLabel];
			this._selectButton					= UI.GetUIChildList<UIButton>(_creatureSelectGroup)[(int)CreatureSelectParts.CreatureSelectButton];
			EventDelegate.Add(this._selectButton.onClick, new EventDelegate.Callback(this.OpenLevelUpRequestPopup));

			this._expCurGage					= UI.GetUIChildList<UISlider>(_receivedGroup)[(int)ReceivedSlotParts.ExpGage];
			this._expPreGage					= UI.GetUIChildList<UISlider>(_receivedGroup)[(int)ReceivedSlotParts.BackGage];
			this._expLabel						= UI.GetUIChildList<UILabel>(_receivedGroup)[(int)ReceivedSlotParts.ExpLabel];
			this._levelUpButton					= UI.GetUIChildList<UIButton>(_receivedGroup)[(int)ReceivedSlotParts.LevelUpButton];
			this._receivedSlotList				= UI.GetUIChildList<GameObject>(_receivedGroup)[(int)ReceivedSlotParts.ReceivedSlotGroup];	
			// The same button serves both level up and cancel; LevelUpButton chooses by
			// _receivedCount.
			EventDelegate.Add(this._levelUpButton.onClick, new EventDelegate.Callback(this.LevelUpButton));
		}

		public override void OpenView()
		{
			base.OpenView();

			// The delegates below line up with these five tab names by position; the last one is
			// null because the request tab is this view, and the raid tab goes through
			// GetRaidViewData so its data is fetched first.
			ContentsViewBase._contentsFrame.OpenTabFrame(4, new string[] { "Tab_Guild", "Tab_GuildAbility", "Tab_Raid", "Tab_MEMBER", "Tab_Request" });
			ContentsViewBase._contentsFrame.SetTabdelegate(new EventDelegate.Callback[]
			{
				ContentsViewBase.GetView(ViewNo.GuildMain).OpenView,
				ContentsViewBase.GetView(ViewNo.GuildAbilityView).OpenView,
				GetRaidViewData,
				ContentsViewBase.GetView(ViewNo.GuildMemberListViewer).OpenView,
				null,
			});

			if (GSingleton<StorageUser>.instance.isRaidOpen)
			{
				// Counting from zero in the tab list above, index 2 is Tab_Raid.
				_contentsFrame.ShowNewIcon(2);
			}

			// A value of zero or less here means no creature is waiting for support.
			SetViewState(GSingleton<StorageUser>.instance.requestedCreatureId);
		}		

		//길드 공격전 정보 가져오기
		private void GetRaidViewData()
		{
			Request param				= new Request();
			param.serial				= 1;

			// The raid view opens only after GET_RAIDS answers; ResponseGetRaid hands the data
			// over and then opens it.
			SendGameServer(C2S_Command.GET_RAIDS, param, ResponseGetRaid, false);
		}

		private void ResponseGetRaid(Response msg)
		{
			ContentsViewBase.GetView<RaidView>(ViewNo.GuildRaidView).ResponseGetRaid(msg);
			ContentsViewBase.GetView<RaidView>(ViewNo.GuildRaidView).OpenView();
		}
	

		public void SetViewState(int creatureId)
		{
			// Only positive ids are looked up; the -1 stored by the upgrade and cancel responses
			// falls into the empty state.
			if(0 < creatureId)
			{
				CreatureData creatureData = GSingleton<StorageUser>.instance.GetCreatureDataAsNo(creatureId);
				SetViewState(creatureData);
			}
			else
			{
				SetViewState(null);
			}
		}

		public void SetViewState(CreatureData creatureData)
		{	
			// The open guild request list is refreshed in both states.
			RefreshRequestList();

			if(creatureData == null)
			{
				this._creatureData = null;
				this._creatureSelectGroup	.SetActive(true);
				this._receivedGroup			.SetActive(false);

				_coolTimeTimer = GSingleton<StorageUser>.instance.requestUpgradeCoolTime;
				
				// A positive span means the cooldown is still running; for example, an end of
				// 10:05:00 with now at 10:02:30 gives 150000 ms, so the countdown starts and the
				// button is disabled.
				var timeSpan = _coolTimeTimer.Subtract(System.DateTime.Now);

				if(timeSpan.TotalMilliseconds > 0)
				{
					StartCoroutine("UpdateTimer");
					_descObj.gameObject			.SetActive(false);	
					_coolTime.gameObject		.SetActive(true);	
					_selectButton.enabled		= false;
					// The sprite is swapped by hand together with enabled so the button also looks
					// disabled.
					_selectButton.GetComponent<UISprite>().spriteName = _selectButton.disabledSprite;
				}
				else
				{
					_descObj.gameObject			.SetActive(true);	
					_coolTime.gameObject		.SetActive(false);	
					_selectButton.enabled		= true;
					_selectButton.GetComponent<UISprite>().spriteName = _selectButton.normalSprite;						
				}
				
				SetCreatureInfo(null);
			}
			else
			{
				this._creatureData = creatureData;
				this._creatureSelectGroup	.SetActive(false);
				this._receivedGroup			.SetActive(true);			
				
				SetCreatureInfo(creatureData);
				// The info panel first shows current stats; the received-list response later
				// overwrites the level label with the predicted level.
				RequestRecievedCreatureList();
			}
		}
		
		private void RefreshRequestList()
		{
			var requestList = new List<RequestData>();
			// Walks guildChatList through IDictionaryEnumerator and keeps only support request
			// messages whose _requestCount is below the table maximum, so requests that have
			// reached the maximum drop out of the list.
			var enumerator = (IDictionaryEnumerator)StorageUser.instance.guildChatList.GetEnumerator();
			while(enumerator.MoveNext())
			{
				var chatItem = (ChatData)enumerator.Value;
				if(chatItem.parsingType == MessageParsingType.SupportRequest)
				{
					var requestItem = new RequestData(chatItem);					
					if(TableInitData.GetGuildEnforceRequestMaxCount(1) > requestItem._requestCount )
					{
						requestList.Add(requestItem);
					}
				}
			}			
			
			SetDataListWithRefresh(ResponsePacketType.RequestSimpleInfo, requestList);
			SetSimpleInfoFunc(null);
		}
		
		IEnumerator UpdateTimer()
		{
			// One WaitForSeconds is reused for every one-second tick.
			var waitTime = new WaitForSeconds(1f);
			
			_isCoolTime = true;

			var timeSpan = _coolTimeTimer.Subtract(System.DateTime.Now);
			while(true)
			{
				timeSpan = _coolTimeTimer.Subtract(System.DateTime.Now);
				if(timeSpan.TotalMilliseconds > 0)
				{
					// For example, 3725 seconds left shows as 01:02:05.
					_coolTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
				}
				else
				{
					// On expiry this restores the same state as the no-cooldown branch of
					// SetViewState, then ends the coroutine.
					_isCoolTime = false;
					_descObj.gameObject			.SetActive(true);	
					_coolTime.gameObject		.SetActive(false);	
					_selectButton.enabled		= true;
					_selectButton.GetComponent<UISprite>().spriteName = _selectButton.normalSprite;
					break;
				}
				
				yield return waitTime;
			}
		}

		private void OpenLevelUpRequestPopup()
		{
			(PopupBase.GetPopup(PopupUINo.LevelUpRequestPopup) as LevelUpRequestPopup).OpenPopup(false);
		}
		
		private void SetCreatureInfo(CreatureData creatureData)
		{
			if (creatureData == null)
			{
				this._portrait.ResetSlot();
				this._portrait.gameObject.SetActive(false);
				if (null != this._animationCreature)
					this._animationCreature.gameObject.SetActive(false);
				// The color is reset because the received-list response may have turned the level
				// label red.
				this._levelValueLabel.color = Color.white;
				this._levelValueLabel.text = "00/00";
				this._costValueLabel.text = "0";
				this._hpValueLabel.text = "0";
				this._attackValueLabel.text = "0";
				this._defenseValueLabel.text = "0";
			}
			else
			{
				this._portrait.SetPortrait(creatureData);
				this._portrait.gameObject.SetActive(true);
				
				if (null == this._animationCreature)
				{
					// Created on first use and reused for every later creature.
					this._animationCreature = ResourceLoader.CreatePrefab("UI/", "AnimationPortrait.prefab", this._animationPortraitParent).GetComponent<AnimationPortrait>();
				}
				this._animationCreature.SetPortrait(creatureData);
				this._animationCreature.SetCreaturePrefabScale(new Vector3(0.8f, 0.8f, 0.8f));
				this._animationCreature.gameObject.SetActive(true);
				
				int actualLevel = creatureData.level;
				int limitLevel = TableCreature.GetMaxLevel(creatureData.tableIndex);
				
				// Shows current level over table maximum, for example 35/60.
				this._levelValueLabel.text = Util.Text.StringFormat(actualLevel.ToString(), "/", limitLevel.ToString());

				this._costValueLabel.text = TableCreature.GetCost(creatureData.tableIndex).ToString();
				this._hpValueLabel.text = TableCreature.GetCreatureHP(creatureData, true, true, true).ToString();
				this._attackValueLabel.text = TableCreature.GetCreatureAttack(creatureData, true, true, true).ToString();
				this._defenseValueLabel.text = TableCreature.GetCreatureDef(creatureData, true, true, true).ToString();
			}
		}
				
		private void RequestRecievedCreatureList()
		{
			Request param					= new Request();
			param.serial					= 1;
			
			SendGameServer(C2S_Command.GET_RECEIVED_SUPPORT_CREATURES, param, ResponseGetReceivedSupportCreatures, false);
		}
				
		private void ResponseGetReceivedSupportCreatures(Response msg)
		{
			// The count also decides the button label: 0 offers cancelling the request, anything
			// else offers the level up.
			_receivedCount = msg.received_creatures.Count;

			if(_receivedCount == 0)
			{
				UI.GetUIChildList<UILabel>(_levelUpButton.gameObject)[0].text = Localization.Get("Request_Cancel");
			}
			else
			{
				UI.GetUIChildList<UILabel>(_levelUpButton.gameObject)[0].text = Localization.Get("Request_Levelup");
			}

			_supportList.Clear();

			for(int i = 0; i < _receivedCount; ++i)
			{
				CreatureData creatureData = new CreatureData(msg.received_creatures[i]);
				_supportList.Add(creatureData);
			}

			// Ten slots are filled in order starting from child index 1, and slots past
			// _receivedCount are hidden; creatures beyond ten get no slot but are still in
			// _supportList and counted in the experience.
			for(int i = 0; i < 10; ++i)
			{
				GameObject slot = UI.GetUIChildList<GameObject>(_receivedSlotList)[i + 1];
				if(i < _receivedCount)
				{
					Util.ATLAS.ChangeAtlasWithSprite(UI.GetUIChildList<UISprite>(slot)[(int)SlotParts.CraetureIcon]	, TableCreature.GetPotraitAtlasName(msg.received_creatures[i].creature_data_id), TableCreature.GetPortraitName(msg.received_creatures[i].creature_data_id));
					Util.ATLAS.ChangeAtlasWithSprite(UI.GetUIChildList<UISprite>(slot)[(int)SlotParts.Rarity]		, "PortraitAtlas_01", Util.GameContents.GetFixedStarImgNameForPortrait(TableCreature.GetGradeType( msg.received_creatures[i].creature_data_id), TableCreature.GetRarity(       msg.received_creatures[i].creature_data_id) ));
					Util.ATLAS.ChangeAtlasWithSprite(UI.GetUIChildList<UISprite>(slot)[(int)SlotParts.MaxRarity]	, "PortraitAtlas_01", string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreature.GetMaxRarity(msg.received_creatures[i].creature_data_id)));
					UI.GetUIChildList<GameObject>(slot)[(int)SlotParts.CraetureIcon].SetActive(true);
					UI.GetUIChildList<GameObject>(slot)[(int)SlotParts.MaxRarity]	.SetActive(true);
					UI.GetUIChildList<GameObject>(slot)[(int)SlotParts.Rarity]		.SetActive(true);
				}
				else
				{
					UI.GetUIChildList<GameObject>(slot)[(int)SlotParts.CraetureIcon].SetActive(false);
					UI.GetUIChildList<GameObject>(slot)[(int)SlotParts.MaxRarity]	.SetActive(false);
					UI.GetUIChildList<GameObject>(slot)[(int)SlotParts.Rarity]		.SetActive(false);
				}
			}

			// With need 1000, current 400 and gain 750, the current gauge gets 0.4, the preview
			// gauge 1.15 and the label reads 1150/1000.
			int gainExp = CalculateSupportedGainExp();
			float needExp = (TableCreature.GetExpFromExpTable(_creatureData.tableIndex, _creatureData.level));
			float curExp = _creatureData.curLevelExp;
			float nextExp = curExp + gainExp;

			// A negative table value marks a creature already at max level, so both gauges are
			// filled.
			if(needExp < 0.0f) // Max 일때.
			{
				_expLabel.text = "Max";
				_expCurGage.value = 1.0f;
				_expPreGage.value = 1.0f;
            }
			else
			{
				_expCurGage.value = curExp / needExp;
				_expPreGage.value = nextExp / needExp;

				_expLabel.text = string.Format("{0}/{1}", nextExp, needExp);
			}

			// 받은 서포트 레벨업 계산.
			int resultLevel = _creatureData.level;
			// PostCalculateUpgrade updates resultLevel by ref from the current experience and the
			// gain; any change from the stored level turns the label red.
			_creatureData.PostCalculateUpgrade(ref resultLevel, _creatureData.curLevelExp, gainExp);
			
			int limit = TableCreature.GetMaxLevel(_creatureData.tableIndex);
			
			// 레벨이 오르면, 레벨 라벨을 빨간색으로 보여준다.
			if(resultLevel != _creatureData.level)
			{
				_levelValueLabel.color = Color.red;
			}
			else
			{
				_levelValueLabel.color = Color.white;
			}

			this._levelValueLabel.text = Util.Text.StringFormat(resultLevel.ToString(), "/", limit.ToString());
		}
		
		/// <summary>
		/// Each support adds basicExp * (1 + 0.1 * (level - 1)) * (1.1, plus 0.2 if its elemental
		/// matches the main creature's). For example, basicExp 100 at level 11 gives 200, times 1.3
		/// is 260 when the elemental matches, otherwise 220. The float sum is truncated to int only
		/// at the end.
		/// </summary>
		private int CalculateSupportedGainExp()
		{
			float resultExpGain = 0.0f;
			
			ElementalType mainSoulType	= _creatureData.elemental;
			float mainSoulPowerRate		= 1.1f;
			
			for(int i = 0; i < _supportList.Count; ++i)
			{
				var receivedData = _supportList[i];
				// Null entries add nothing.
				if(receivedData == null)
					continue;
				
				float addRate			= receivedData.elemental == mainSoulType ? 0.2f : 0.0f;
				float basicExp			= TableCreature.GetBasicExp(receivedData.tableIndex);
				float supportLevel		= receivedData.level;
				float supportLevelRate	= basicExp + (supportLevel - 1.0f) * 0.1f * basicExp;
				
				resultExpGain			+= (supportLevelRate * (mainSoulPowerRate + addRate));
			}
			
			return (int)(resultExpGain);
		}
		
		private void LevelUpButton()
		{
			// With nothing received the button means cancel, and the confirmation runs
			// SendRequestCancel.
			if(_receivedCount == 0)
			{
				GlobalSystemPopup.OpenPopup();	
				GlobalSystemPopup.SetPopup("Title_CancelRespondToLevelUP", "Cont_CancelRespondToLevelUp", true);
				GlobalSystemPopup.SetConfirmationFunc(SendRequestCancel);
				
				return;
			}

			Request param							= new Request();
			param.serial							= 1;
			
			// The server performs the upgrade with the received support; the request carries only
			// the serial.
			SendGameServer(C2S_Command.UPGRADE_RECEIVED_SUPPORT_CREATURE, param, ResponseUpgradeReceivedSupportCreature, false);
		}
		
		private void ResponseUpgradeReceivedSupportCreature(Response msg)
		{
			CreatureData creatureData		= StorageUser.instance.GetCreatureDataAsNo(msg.upgrade_creature.creature_id);
			var upgradeDirectionPopup		= PopupBase.GetPopup(PopupUINo.UpgradeDirectionPopup) as UpgradeDirectionPopup;
			// The direction popup is opened with the gain recomputed from _supportList, before the
			// stored creature's level, skill level and experience are overwritten from the
			// response.
			upgradeDirectionPopup.OpenDirection(_creatureData, msg.upgrade_type, CalculateSupportedGainExp());
			
			creatureData.level				= msg.upgrade_creature.level;
			creatureData.skillLevel			= msg.upgrade_creature.skill_level;
			creatureData.curLevelExp		= msg.upgrade_creature.exp;
			
			// Clearing the request id and passing null returns to the select panel, which reads
			// the cooldown again from StorageUser.
			StorageUser.instance.requestedCreatureId = -1;
			SetViewState(null);
		}

		private void SendRequestCancel()
		{
			Request param					= new Request();
			param.serial					= 1;
			
			// Cancelling first re-fetches the received creatures, since support may have arrived
			// after the screen loaded.
			SendGameServer(C2S_Command.GET_RECEIVED_SUPPORT_CREATURES, param, ResponseGetSupportCreatures, false);		
		}

		private void ResponseGetSupportCreatures(Response msg)
		{			
			// If anything has arrived the cancel is refused, and confirming the notice reloads the
			// received list so the button switches to level up.
			if(0 < msg.received_creatures.Count)
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_UnableRequestCancel", "Cont_UnableRequestCancel", false);
				GlobalSystemPopup.SetConfirmationFunc(RequestRecievedCreatureList);
				
				return;
			}

			Request param					= new Request();
			param.serial					= 1;
			
			// Cancel is sent only when the fresh list is empty.
			SendGameServer(C2S_Command.CANCEL_REQUESTED_CREATURE_UPGRADE, param, ResponseRequestCancel, false);

		}
		
		private void ResponseRequestCancel(Response msg)
		{
			_coolTimeTimer						= StorageUser.instance.requestUpgradeCoolTime;
			// As after an upgrade, clearing the id and showing the empty state brings back the
			// select panel and its cooldown.
			StorageUser.instance.requestedCreatureId= -1;
			SetViewState(null);
		}
	}
}
