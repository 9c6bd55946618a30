/*
 * Two popups for a guild creature level-up flow: one lets the player pick one of their own
 * creatures and send an upgrade request with a chat message, and the other shows another member's
 * request and lets the player pick creatures to donate to it. Both attach a creature inventory
 * popup when opened, hide creatures matching a set of hide types, and register their own
 * SelectCreature as the portrait callback, which reads the tapped portrait from
 * PortraitBase.current. The request popup keeps a single choice in _selectCreature, while the
 * support popup keeps a slot-number-to-creature-id dictionary alongside the inventory's
 * selectedCreatureIds list. Sending goes through SendGameServer with a response delegate that
 * updates the StorageUser singleton and the open views before closing the popup. Fields resolved
 * in OnInitialize are used by every later method.
 */
using System ;
using UnityEngine ;
using nw.SFS.Messages ;
using System.Collections.Generic ;
using AssistUtil ;

namespace Creatures 
{
		/// <summary>
		/// Popup for choosing one creature and sending it as a guild upgrade request, with an
		/// optional typed message.
		/// </summary>
		public class LevelUpRequestPopup : PopupBase
		{
			GameObject _creatureInfoGroup ;
			UIInput _input ;
			UIButton _SendButton ;

		IconPortrait _portrait;
		/// <summary>
		/// 성장 요청보낼 크리쳐 정보 
		/// </summary>
		Transform _animationPortraitParent;
		AnimationPortrait _animationCreature;
		UILabel _levelValueLabel;
		UILabel _costValueLabel;
		UILabel _hpValueLabel;
		UILabel _attackValueLabel;
		UILabel _defenseValueLabel;
		
		CreatureInventoryPopup _inventory;
		bool _isDeckView;
		/// <summary>
		/// The creature chosen for the request, or null when none is chosen; SendRequest and its
		/// response read its creatureId without a null check, and RefreshCreatureInfo disables the
		/// send button whenever it is null.
		/// </summary>
		CreatureData _selectCreature;

		/// <summary>
		/// Copied from the send button in OpenPopup so RefreshCreatureInfo can switch the button's
		/// UISprite between the normal and disabled names; both stay empty strings until the first
		/// open.
		/// </summary>
		string _normalButtonSprite = string.Empty;
		string _disableButtonSprite = string.Empty;
		
		#region ENUM
		enum Parts
		{
			
			InventoryPosition = 0,//크리쳐 인벤토리
			BaseCreatureInfo, //선택한 크리쳐 정보 
			Input,
			SendButton,
			
		}
		
		/// <summary>
		/// Indexes into UI.GetUIChildList results for the creature info group; 0 and 1 are used
		/// against the Transform list and 10 onward against the UILabel list, so by auto-increment
		/// DefenceValue is 14.
		/// </summary>
		enum CreatureInfoParts
		{
			PortraitPos = 0, 
			AnimationPortraitPos,
			LevelValue = 10,//숫자첫자리밑에 레벨값 여기까진 Resource-contents-dlg_basecreature.prefab 에서 부터 참조
			CostValue,
			HpValue,
			AttackValue,
			DefenceValue,
		}
		#endregion

		/// <summary>
		/// Resolves the popup's parts, hooks the send button to SendRequest, and creates the small
		/// portrait under the PortraitPos child, starting it hidden.
		/// </summary>
		public override void OnInitialize ()
		{
			_creatureInfoGroup = GetPart<GameObject>(Parts.BaseCreatureInfo);			
			_input = GetPart<UIInput>(Parts.Input);
			_SendButton = GetPart<UIButton> (Parts.SendButton);
			EventDelegate.Add (_SendButton.onClick, SendRequest);
			
			// The null check means a repeated initialize reuses the existing portrait rather than
			// instantiating a second prefab.
			if(null == _portrait) 
			{
				_portrait = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab" , UI.GetUIChildList<Transform>(_creatureInfoGroup)[(int)CreatureInfoParts.PortraitPos]).GetComponent<IconPortrait> () ;
			}
			_portrait.gameObject.SetActive(false);
			
			_animationPortraitParent=UI.GetUIChildList<Transform>(_creatureInfoGroup)[(int)CreatureInfoParts.AnimationPortraitPos];
			_levelValueLabel=UI.GetUIChildList<UILabel>(_creatureInfoGroup)[(int)CreatureInfoParts.LevelValue];
			_costValueLabel=UI.GetUIChildList<UILabel>(_creatureInfoGroup)[(int)CreatureInfoParts.CostValue];
			_hpValueLabel=UI.GetUIChildList<UILabel>(_creatureInfoGroup)[(int)CreatureInfoParts.HpValue];
			_attackValueLabel=UI.GetUIChildList<UILabel>(_creatureInfoGroup)[(int)CreatureInfoParts.AttackValue];
			_defenseValueLabel=UI.GetUIChildList<UILabel>(_creatureInfoGroup)[(int)CreatureInfoParts.DefenceValue];		
		}
		
	
		
		#region Open / Close
			/// <summary>
			/// Attaches the inventory under InventoryPosition, filters and wires it, then clears
			/// any previous selection so each open starts with an empty panel and a disabled send
			/// button.
			/// </summary>
			public override void OpenPopup (bool isIndependent = true)
			{
				base.OpenPopup (isIndependent);

			_inventory = (CreatureInventoryPopup)AddAttachUI(AttachUINo.CreatureInventoryPopup, GetPart<Transform>(Parts.InventoryPosition));
				_inventory.EnableAllPortrait();

				// 상한치인 크리쳐, 업그레이드중인 크리쳐 숨기기.
			List<int> hideIds = _inventory.GetHideCreatureIds(-1, InvenHideType.Upgrade,InvenHideType.Equipped,InvenHideType.MaxLevel,InvenHideType.Lock);
				_inventory.SetInvenType(true, hideIds.ToArray());
			
				_inventory.SetPortraitFunc(SelectCreature);
				_inventory.RefreshAllDeckWithCheckState();
				
				// Read before the RefreshCreatureInfo call below, which writes
				// _disableButtonSprite into the button sprite; reading afterwards would set an
				// empty sprite name on the first open.
				_normalButtonSprite = _SendButton.normalSprite;
				_disableButtonSprite = _SendButton.disabledSprite;
				
				// 생성 시 정보 초기화...
				_selectCreature = null;
				RefreshCreatureInfo(_selectCreature);
			}


			public override void ClosePopup ()
			{
				base.ClosePopup();
				
				
			}
			
			#endregion ////////////////////////////////////

	    	//제작할 대상 크리쳐 보여주기
		//크리쳐 인벤토리 포트레이트 생성 될때 불림 
		public void SelectCreature()
		{

			// Called by the inventory when a portrait is tapped; a tap with no current portrait
			// does nothing.
			if(null ==  PortraitBase.current)
			{
				return;
			}

			// States at or above Upgrade (portraits already requesting) ignore taps.
			if(PortraitBase.current.state >= PortraitState.Upgrade)
			{
				return;
			}
			
			// Every existing selection is cleared first so at most one portrait stays selected;
			// the tapped one is reselected below only when it becomes the new choice.
			_inventory.ResetSelected();
			_inventory.selectedCreatureIds.Clear();
			
			// Tapping the already chosen creature toggles it off: choose id 7, tap 7 again, and
			// the selection becomes null, the panel resets and the button is disabled.
			if (null != _selectCreature && PortraitBase.current.creatureId == _selectCreature.creatureId)
			{	//같은거 한번더 누르면 리셋
				_selectCreature = null;
				RefreshCreatureInfo(null);
			}
			else
			{
				_selectCreature = PortraitBase.current.creatureData;
				PortraitBase.current.SelectSlot(true);
				RefreshCreatureInfo(_selectCreature);
			}
		}

		//선택한 크리쳐 정보 갱신
		private void RefreshCreatureInfo(CreatureData creatureData)
		{			
			// Null clears the panel to placeholders and disables sending; otherwise the panel is
			// filled from creatureData and table lookups and sending is enabled.
			if(null == creatureData)
			{
			
				_portrait.ResetSlot();
				
				_portrait.gameObject.SetActive(false);
				
				/******초기화******/
				if(null != _animationCreature)
				{
					_animationCreature.gameObject.SetActive(false);
				}				
				_levelValueLabel.text="00/00";
				_costValueLabel.text="0";
				_hpValueLabel.text="0";
				_attackValueLabel.text="0";
				_defenseValueLabel.text="0";
				
				/**버튼 불능처리*/				
				_SendButton.enabled = false;
				_SendButton.GetComponent<UISprite> ().spriteName = _disableButtonSprite;
				
			}
			else //정보 채워넣기..
			{
				/***** MyCharacter *****/
				_portrait.SetPortrait(creatureData);
				_portrait.gameObject.SetActive(true);

				/***** AnimationUnitObject *****/
				if(null==_animationCreature)
				{
					// The animation portrait is created lazily on the first non-null refresh and
					// reused afterwards, which is why the null branch checks it before hiding it.
					_animationCreature = ResourceLoader.CreatePrefab("UI/", "AnimationPortrait.prefab" , _animationPortraitParent).GetComponent<AnimationPortrait> ();//여기의 크리쳐 
				}
				_animationCreature.SetPortrait(creatureData);
				_animationCreature.SetCreaturePrefabScale(new Vector3(0.8f,0.8f,0.8f));
				_animationCreature.gameObject.SetActive(true);				

				/***** Level *****/
				int nLevel=creatureData.level;		
				// The label shows current level against the table maximum for the creature's
				// tableIndex, passed to StringFormat as three pieces around "/".
				int Max = TableCreature.GetMaxLevel(creatureData.tableIndex);		
				_levelValueLabel.text=Util.Text.StringFormat(nLevel.ToString(),"/",Max.ToString());
				
				/***** Cost *****/
				_costValueLabel.text=(TableCreature.GetCost(creatureData.tableIndex)).ToString();
				
				/***** HP *****/
				_hpValueLabel.text =TableCreature.GetCreatureHP(creatureData, true, true, true).ToString();
				
				/***** Attack *****/
				_attackValueLabel.text=TableCreature.GetCreatureAttack(creatureData, true, true, true).ToString();
				
				/***** Defence *****/
				_defenseValueLabel.text=TableCreature.GetCreatureDef(creatureData, true, true, true).ToString();

				_SendButton.enabled = true;
				_SendButton.GetComponent<UISprite> ().spriteName = _normalButtonSprite;
			}
		}
		
		
	
		/// <summary>
		/// Builds the request message from the input, rejects it through two text checks with a
		/// three-second popup, and sends the request with the selected creature id.
		/// </summary>
		private void SendRequest()
		{
			string requestMessage = _input.value;
			requestMessage = requestMessage.Trim();
			
			// An empty or whitespace-only input is replaced by the localized default text before
			// the checks, so the default text is checked too.
			if (0 >= requestMessage.Length)
			{
				requestMessage = Localization.Get("Input_RequestCreature");
			}
			
			// Sending continues only when IsContainForbiddenWords returns true; a false result
			// shows the forbidden-word popup and stops.
			if(false == Util.Text.IsContainForbiddenWords(requestMessage))
			{
				InstancePopup.OpenAndSetPopup("Cont_ForbiddenWord", true, 3f);
				return;
			}

			// 글자수(char) 기준이 아닌 byte 길이 기준으로 메세지 길이를 검사함.
			if (false == Util.Text.IsStringCheckToByte(ChatType.RequestInput, requestMessage))
			{
				InstancePopup.OpenAndSetPopup("Cont_OverText", true, 3f);
				return;
			}
			
			if(string.IsNullOrEmpty(requestMessage)==true)				
			{
				requestMessage = Localization.Get("Input_RequestCreature");
			}	
			
			creatures.Request request = new creatures.Request() ;
			// Relies on a creature being chosen; RefreshCreatureInfo disables the button whenever
			// the selection is null.
			request.creature_id = _selectCreature.creatureId ;
			request.chat_ment = requestMessage;
			
			SendGameServer(creatures.C2S_Command.REQUEST_CREATURE_UPGRADE, request, new ResponseDelegate(ResponseRequestCreatureUpgrage), false);
		}
		
		/// <summary>
		/// Handles the server reply without reading msg: records the requested creature and the
		/// cooldown end in StorageUser, switches the guild request view to the request state and
		/// closes the popup.
		/// </summary>
		private void ResponseRequestCreatureUpgrage(creatures.Response msg)
		{
			// This id is later passed by the support popup's response handler to refresh the guild
			// request view.
			GSingleton<StorageUser>.instance.requestedCreatureId = _selectCreature.creatureId;

			// The cooldown end is local time plus the table's seconds, so a table value of 3600
			// gives one hour after the reply arrives.
			GSingleton<StorageUser>.instance.requestUpgradeCoolTime = DateTime.Now.AddSeconds(TableInitData.GetGuildEnforceRequestCooldown(1));
			
			//요청 모드로 전환!!
			GuildLevelUpRequest supportView =(GuildLevelUpRequest) ContentsViewBase.GetView(ViewNo.GuildRequestUpgradeView);
			supportView.SetViewState(_selectCreature);
			//popup닫기
			
			ClosePopup();
		}
	}
	
	
		/// <summary>
		/// Popup that shows one member's upgrade request and lets the player choose up to
		/// _maxFeedingCount creatures to donate, confirmed through a portrait popup before sending.
		/// </summary>
		public class LevelUpSupportPopup : PopupBase
		{
			GameObject _creatureInfoGroup;
			UILabel _donationCount;
			UISlider _donationGage;
			UILabel _requestUserName;
			UIButton _SendButton;
		GameObject _supportList;
		UISprite _guildMemberLevelIcon ;
		UILabel _requestMessage;
		UILabel _writeTime;
			
			IconPortrait _portrait;
			Transform _animationPortraitParent;
			AnimationPortrait _animationCreature;
		
		
		GameObject _noDataGObject; //등록 없습니다~
		
		CreatureInventoryPopup _inventory;
		bool _isDeckView;
		CreatureData _selectCreature;
		/// <summary>
		/// Set by SetPopup; SendRequest reads its chat id and user id, so SetPopup must run before
		/// a send is confirmed.
		/// </summary>
		RequestData _requestData;

		string _normalButtonSprite = string.Empty;
		string _disableButtonSprite = string.Empty;
		/// <summary>
		/// -1 until OnInitialize reads the table limit; it bounds both the slot numbers and the
		/// number of selections.
		/// </summary>
		int _maxFeedingCount = -1;

		#region ENUM
			enum Parts
			{
				InventoryPosition = 0,//크리쳐 인벤토리 
				BaseCreatureInfo, //선택한 크리쳐 정보 
				DonationGage,
				DonationCount,
				RequestUserName,
				SendButton,
				SupportList,
				GuildMemberLevelIcon,
				Message,
				Time,
				
				NoData = 55,//서포트 요청 등록된게 없습니다 
				
			}
			
			enum CreatureInfoParts
			{
				PortraitPos = 0, 
				AnimationPortraitPos,
				
			}
			
			/// <summary>
			/// Indexes into each support slot's children: the creature icon, the max-rarity star
			/// and the rarity star.
			/// </summary>
			enum SlotParts
			{
				CraetureIcon = 0,
				MaxRarity,
				Rarity
			}
			
			
			#endregion	
		/// <summary>
		/// Maps a slot number, from 1 to _maxFeedingCount, to the creature id shown there; slot
		/// numbers are also child indexes in _supportList, where child 0 is not a slot.
		/// </summary>
		Dictionary<int, int> _selectCreatureIdList = new Dictionary<int, int>();

		/// <summary>
		/// Read once in OnInitialize and used by Update to set the button's normalSprite; separate
		/// from _normalButtonSprite, which OpenPopup reads and RefreshCreatureInfo writes to the
		/// UISprite.
		/// </summary>
		string _normalSpriteName = string.Empty;
		string _disableSpriteName = string.Empty;

		/// <summary>
		/// Resolves parts, hooks the send button to OpenCheckPopup rather than sending directly,
		/// creates the hidden portrait and reads the donation slot limit.
		/// </summary>
		public override void OnInitialize ()
			{
				_creatureInfoGroup = GetPart<GameObject>(Parts.BaseCreatureInfo);
				_donationCount = GetPart<UILabel>(Parts.DonationCount);
				_donationGage = GetPart<UISlider>(Parts.DonationGage);
				_requestUserName = GetPart<UILabel>(Parts.RequestUserName);
				_SendButton = GetPart<UIButton> (Parts.SendButton);

				EventDelegate.Add (_SendButton.onClick, OpenCheckPopup);
				_supportList = GetPart<GameObject>(Parts.SupportList);
				
			_guildMemberLevelIcon = GetPart<UISprite> (Parts.GuildMemberLevelIcon) ;

			_requestMessage = GetPart<UILabel> (Parts.Message) ;
				
			_writeTime = GetPart<UILabel> (Parts.Time) ;
			
			_normalSpriteName = _SendButton.normalSprite;
	                _disableSpriteName = _SendButton.disabledSprite;

				if(null == _portrait) 
				{
					_portrait = ResourceLoader.CreatePrefab("UI/" , "Portrait.prefab" , UI.GetUIChildList<Transform>(_creatureInfoGroup)[(int)CreatureInfoParts.PortraitPos]).GetComponent<IconPortrait> () ;
				}
				_portrait.gameObject.SetActive(false);
				
				_animationPortraitParent=UI.GetUIChildList<Transform>(_creatureInfoGroup)[(int)CreatureInfoParts.AnimationPortraitPos];
				
				_maxFeedingCount = TableInitData.GetGuildEnforceSupportMaxCount(1);

				_noDataGObject = GetPart<GameObject>(Parts.NoData);
				_noDataGObject.SetActive(false);


			}
			
		
			#region Open / Close
			/// <summary>
			/// Like the request popup's open, but also refreshes the inventory with an empty deck
			/// array, resets its position, clears the slot dictionary and hides every slot's
			/// visuals.
			/// </summary>
			public override void OpenPopup (bool isIndependent = true)
			{
				base.OpenPopup (isIndependent);
				
				
				_inventory = (CreatureInventoryPopup)AddAttachUI(AttachUINo.CreatureInventoryPopup, GetPart<Transform>(Parts.InventoryPosition));
				_inventory.RefreshInventory(new FormationDeck[0]);
				_inventory.EnableAllPortrait();

				// 상한치인 크리쳐, 업그레이드중인 크리쳐 숨기기.
				List<int> hideIds = _inventory.GetHideCreatureIds(-1, InvenHideType.Upgrade,InvenHideType.Equipped,InvenHideType.MaxLevel,InvenHideType.Lock);
				_inventory.SetInvenType(true, hideIds.ToArray());
				
				_inventory.SetPortraitFunc(SelectCreature);
				_inventory.RefreshAllDeckWithCheckState();
				_inventory.ResetPosition();
				
				_normalButtonSprite = _SendButton.normalSprite;
				_disableButtonSprite = _SendButton.disabledSprite;
				
				// 생성 시 정보 초기화...
				_selectCreature = null;
				_selectCreatureIdList.Clear();

				// Slot children are reached at i + 1, matching the 1-based slot numbers in
				// SelectCreature; with a limit of 3, children 1, 2 and 3 are hidden.
				for (int i = 0; i < TableInitData.GetGuildEnforceSupportMaxCount (1); i++) {
					GameObject slot = UI.GetUIChildList<GameObject> (_supportList) [i + 1];

					UI.GetUIChildList<GameObject> (slot) [(int)SlotParts.CraetureIcon].SetActive (false);
					UI.GetUIChildList<GameObject> (slot) [(int)SlotParts.Rarity].SetActive (false);
					UI.GetUIChildList<GameObject> (slot) [(int)SlotParts.MaxRarity].SetActive (false);
				}
				
				// 서포트 할 크리쳐 목록에 아무 정보도 없을 경우
				if(_inventory.creatureIds.Count==0)
				{
					_noDataGObject.SetActive(true);			
				}
				else
				{
					_noDataGObject.SetActive(false);
				}
			}
			
			/// <summary>
			/// Fills the header from a request: name, rank icon, message, elapsed time and donation
			/// progress, then passes data._creatureId to SetPortraitFromTableIndex and shows the
			/// returned CreatureData in the info panel.
			/// </summary>
			public void SetPopup(RequestData data)
			{
				_requestData = data;
				//타이틀(지원요청한 이름)
				_requestUserName.text = data._userName;
				
				//계급장
				if((int)data._guildMemberLevel > 0 )
				{
					_guildMemberLevelIcon.spriteName = "icon_guild_member_class_"+data._guildMemberLevel.ToString().ToLower();
				}
				else
				{
					_guildMemberLevelIcon.spriteName = string.Empty;
				}
				
				//요청 메세지 
				_requestMessage.text=data._requestMessage;
				
				//몇일 몇시간전에 작성했습니다 
				TimeSpan tempSpan ;
				// Now minus (now minus _writeTime seconds) is about _writeTime seconds: 90000
				// gives 1 day 1 hour and shows DaysAgo with 1, 3000 gives 50 minutes and shows
				// MinsAgo with 50, and under 60 shows 0 minutes.
				tempSpan = DateTime.Now.Subtract(DateTime.Now.AddSeconds(-data._writeTime));
				
				
				if(tempSpan.Days>0)
				{
					_writeTime.text= Util.Localize.GetLocalizeText("DaysAgo", tempSpan.Days);
				}
				else if(tempSpan.Hours>0)
				{
					_writeTime.text= Util.Localize.GetLocalizeText("HoursAgo", tempSpan.Hours);
				}
				else
				{
					_writeTime.text= Util.Localize.GetLocalizeText("MinsAgo", tempSpan.Minutes);
				}
				
				
				/***** Storage,RequestCount *****/
				int maxRequestCount = TableInitData.GetGuildEnforceRequestMaxCount(1);
				// Progress is count over the table maximum; 2 of 5 shows "2/5" and a gauge of 0.4,
				// and the float cast keeps 2/5 from truncating to 0.
				_donationCount.text=string.Format("{0}/{1}", data._requestCount,maxRequestCount);
				_donationGage.value=data._requestCount/(float)maxRequestCount;
				
			
			/***** MyCharacter *****/
			RefreshCreatureInfo(_portrait.SetPortraitFromTableIndex(data._creatureId,1));
				}
			
			public override void ClosePopup ()
			{
				base.ClosePopup();
				
				
			}
			/// <summary>
			/// Sets the send button from the slot dictionary alone: disabled with the disabled
			/// sprite while no slot is filled, enabled otherwise, overriding the enable done in
			/// RefreshCreatureInfo.
			/// </summary>
			public void Update()
			{
				
				if(0>=_selectCreatureIdList.Count)
				{
					_SendButton.enabled = false;
					_SendButton.normalSprite = _disableSpriteName;
				}
				else
				{
					_SendButton.enabled = true;
					_SendButton.normalSprite = _normalSpriteName;
				}
			}
			#endregion ////////////////////////////////////	
			
			//제작할 대상 크리쳐 보여주기 - 크리쳐 인벤토리 포트레이트 생성 될때 불림 
			public void SelectCreature()
			{
			// Toggles the tapped portrait in a multi-select list tied to the numbered slots; a
			// missing portrait or a state at or above Upgrade is ignored.
			if(null ==  PortraitBase.current)
				{
					return;
				}
				
			if(PortraitBase.current.state >= PortraitState.Upgrade)
				{
					return;
				}
			
			
			// Deselect path: removes the id from the inventory list, unselects the portrait and
			// frees the one slot holding that id, hiding its icons.
			if (_inventory.selectedCreatureIds.Contains (PortraitBase.current.creatureId) == true)
			{
				_inventory.selectedCreatureIds.Remove(PortraitBase.current.creatureId);
				PortraitBase.current.SelectSlot(false);
				for(int i = 1; i <= _maxFeedingCount; i ++)
				{
					if(_selectCreatureIdList.ContainsKey(i) && _selectCreatureIdList[i] == PortraitBase.current.creatureId)
					{
						GameObject slot = UI.GetUIChildList<GameObject>(_supportList)[i];
						UI.GetUIChildList<GameObject> (slot) [(int)SlotParts.CraetureIcon].SetActive (false);
						UI.GetUIChildList<GameObject> (slot) [(int)SlotParts.Rarity].SetActive (false);
						UI.GetUIChildList<GameObject> (slot) [(int)SlotParts.MaxRarity].SetActive (false);
						_selectCreatureIdList.Remove(i);
						break;
					}
				}
			}
			else
			{
				// When the limit is reached a new tap is ignored; with a limit of 3 and three
				// chosen, a fourth tap does nothing.
				if (_inventory.selectedCreatureIds.Count >= _maxFeedingCount)
				{
					return;
				}
				
				_inventory.selectedCreatureIds.Add(PortraitBase.current.creatureId);
				PortraitBase.current.SelectSlot(true);

				// The lowest free slot number is used, so with slots 1 and 3 filled and 2 freed,
				// the next creature goes into slot 2.
				int slot = 0;
				for(int i = 1; i <= _maxFeedingCount; i ++)
				{
					if(!_selectCreatureIdList.ContainsKey(i))
					{
						_selectCreatureIdList.Add(i, PortraitBase.current.creatureId);
						slot = i;
						break;
					}
				}

				GameObject slot_gameObject= UI.GetUIChildList<GameObject>(_supportList)[slot];
				// Slot visuals come from the creature's table index; the max-rarity sprite name
				// uses two digits, so a max rarity of 5 gives the suffix 05.
				Util.ATLAS.ChangeAtlasWithSprite(UI.GetUIChildList<UISprite>(slot_gameObject)[(int)SlotParts.CraetureIcon], TableCreature.GetPotraitAtlasName(PortraitBase.current.creatureTableIndex), TableCreature.GetPortraitName(PortraitBase.current.creatureTableIndex));
				UI.GetUIChildList<UISprite>(slot_gameObject)[(int)SlotParts.Rarity].spriteName = Util.GameContents.GetFixedStarImgNameForPortrait(TableCreature.GetGradeType(PortraitBase.current.creatureTableIndex), TableCreature.GetRarity(PortraitBase.current.creatureTableIndex));
				UI.GetUIChildList<UISprite>(slot_gameObject)[(int)SlotParts.MaxRarity].spriteName = string.Format("img_contents_portrait_maxraritystar_{0:D2}",  TableCreature.GetMaxRarity(PortraitBase.current.creatureTableIndex));
				UI.GetUIChildList<GameObject> (slot_gameObject) [(int)SlotParts.CraetureIcon].SetActive (true);
				UI.GetUIChildList<GameObject> (slot_gameObject) [(int)SlotParts.Rarity].SetActive (true);
				UI.GetUIChildList<GameObject> (slot_gameObject) [(int)SlotParts.MaxRarity].SetActive (true);
			}
		}
			
		//선택한 크리쳐 정보 갱신
		private void RefreshCreatureInfo(CreatureData creatureData)
		{
			// Unlike the request popup's version this has no null branch, so it needs a non-null
			// creatureData; it shows both portraits at 0.8 scale and enables the button.
			_portrait.SetPortrait(creatureData);
			_portrait.gameObject.SetActive(true);
			
			/***** AnimationUnitObject *****/
			if(null==_animationCreature)
			{
				_animationCreature = ResourceLoader.CreatePrefab("UI/", "AnimationPortrait.prefab" , _animationPortraitParent).GetComponent<AnimationPortrait> ();//여기의 크리쳐 
			}
			_animationCreature.SetPortrait(creatureData);
			_animationCreature.SetCreaturePrefabScale(new Vector3(0.8f,0.8f,0.8f));
			_animationCreature.gameObject.SetActive(true);
			
			/***** Level *****/
			int nLevel=creatureData.level;		
			int Max = TableCreature.GetMaxLevel(creatureData.tableIndex);		

			/**** 버튼 가능처리 *****/
			_SendButton.enabled = true;									
			_SendButton.GetComponent<UISprite> ().spriteName = _normalButtonSprite;

		
		}


		/// <summary>
		/// Opens the portrait confirmation popup with SendRequest as its confirm action, then
		/// places each selected creature at consecutive positions 0, 1, 2 in selection order.
		/// </summary>
		private void OpenCheckPopup()
		{
			PortraitPopup popup =(PortraitPopup)PopupBase.GetPopup(PopupUINo.PortraitLargePopup);
						popup.OpenPopup(true);
						popup.SetConfirmationFunc(SendRequest);
						popup.SetPopupLabel("Title_DonationCreature","Cont_CautionRequestLvUp1",string.Empty,true);
						int tableListIndex = 0;	
						for(int i = 0; i <  _inventory.selectedCreatureIds.Count; i++)
						{		 
							popup.SetPortraitFromMyCreature(_inventory.selectedCreatureIds[i],tableListIndex);
							tableListIndex++;
						}
						
		}

		/// <summary>
		/// Builds the support request from the selected ids and the stored request; if any selected
		/// creature is locked, a popup is shown and nothing is sent.
		/// </summary>
		private void SendRequest()
		{
			creatures.Request request = new creatures.Request() ;			
			request.support_creature_info = new creatures.Request.SupportCreatureInfo();
			request.support_creature_info.creature_ids = new List<int>();
			
			for(int i = 0; i <  _inventory.selectedCreatureIds.Count; i++)
			{		
				if(GSingleton<StorageUser>.instance.GetCreatureDataAsNo(_inventory.selectedCreatureIds[i]).isLock)
				{
					InstancePopup.OpenAndSetPopup("LockCreature_Plural", true,1);
					return;
				}
				
				request.support_creature_info.creature_ids.Add(_inventory.selectedCreatureIds[i]);
				
			}
			
			request.support_creature_info.chat_id=_requestData._chatId;
			request.support_creature_info.target_user_id=_requestData.userId;
			
			
			SendGameServer(creatures.C2S_Command.SUPPORT_CREATURE_UPGRADE, request, new ResponseDelegate(ResponseSupportCreatureUpgrade), false);
		}
		
		/// <summary>
		/// On reply, removes each donated creature from StorageUser's sort list and inventory,
		/// re-sorts with the last sort type and order, then refreshes whichever views are open and
		/// closes the popup.
		/// </summary>
		private void ResponseSupportCreatureUpgrade(creatures.Response msg)
		{
			for(int i=0; i<_inventory.selectedCreatureIds.Count; i++)
			{			
				GSingleton<StorageUser>.instance.creatureSort.Remove(GSingleton<StorageUser>.instance.GetCreatureDataAsNo(_inventory.selectedCreatureIds[i]));
				GSingleton<StorageUser>.instance.invenCreatures.Remove(_inventory.selectedCreatureIds[i]);		
			}		
			
			GSingleton<StorageUser>.instance.creatureSort.Sort(new SortCreatures(GSingleton<StorageUser>.instance.lastSortType, GSingleton<StorageUser>.instance.lastSortOrder));
			
			if (ContentsViewBase.currentView.viewNo == ViewNo.GuildRequestUpgradeView) 
			{
				GuildLevelUpRequest supportView = (GuildLevelUpRequest)ContentsViewBase.GetView(ViewNo.GuildRequestUpgradeView);
				// Uses the creature id stored by the request popup's response, not the request
				// shown in this popup.
				supportView.SetViewState (GSingleton<StorageUser>.instance.requestedCreatureId);
			}

			if(ContentsViewBase._chatView.isOpen)
			{
				ContentsViewBase._chatView.RefreshChat(ChattingView.ChatType.GuildChat);
			}
				
			// The creature view is reopened only when it is the current view, so its list reflects
			// the removed creatures.
			if(ContentsViewBase.currentView == ContentsViewBase.GetView(ViewNo.Creature))
			{
				((CreatureContentsView)ContentsViewBase.GetView(ViewNo.Creature)).OpenView();
			}
			
			ContentsViewBase._tabView.MenuIconRefresh();

			ClosePopup();
		}
		
	}
}
