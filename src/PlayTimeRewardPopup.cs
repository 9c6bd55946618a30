/*
 * Shows the play-time reward board, with one button per TablePlayTimeReward row. OnInitialize
 * builds parallel per-row lists of child widgets and fills in the static content. OpenPopup
 * refreshes the board and starts a once-per-second coroutine that recomputes total play time and
 * marks each row as claimed, reachable or locked; ClosePopup stops it. A click calls GetReward,
 * which checks locally and then sends a request to the game server. ResponseGetReward marks the
 * row as claimed, applies each returned reward and copies the server's currency totals into
 * StorageUser.
 */
using System.Collections;
using System.Collections.Generic;
using static Util;
using UnityEngine;

namespace Creatures
{
	public class PlayTimeRewardPopup : PopupBase
	{
		/// <summary>
		/// Part ids for GetPart. The reward buttons are consecutive, so table row i uses button
		/// part 10 + i, and only six rows have a matching part.
		/// </summary>
		private enum Parts
		{
			PlayTime      = 1,

			RewardButton01  = 10,
			RewardButton02  = 11,
			RewardButton03  = 12,
			RewardButton04  = 13,
			RewardButton05  = 14,
			RewardButton06  = 15,
		}

		/// <summary>
		/// Positions used to pick each widget out of a reward button's child lists from
		/// UI.GetUIChildList.
		/// </summary>
		private enum ChildParts
		{
			Value       = 0,
			ShopIcon    = 1,
			Icon        = 2,
			Portrait    = 3,
			Time        = 4,
			CheckIcon   = 5,
			BackGround  = 6,
		}

		private UILabel _playTime;
		private AudioSource _audioSource;
		public AudioClip _basicClickSound;
		public AudioClip _getClickSound;
		
		/// <summary>
		/// Table row numbers in dictionary enumeration order. Position i here and in every list
		/// below refers to the same row and button.
		/// </summary>
		private List<int> _tableIndexList = new List<int>();
		private List<UIButton> _getRewardButtonList = new List<UIButton>();
		private List<UILabel> _valueList = new List<UILabel>();
		private List<UISprite> _shopIconList = new List<UISprite>();
		private List<UISprite> _iconList = new List<UISprite>();
		private List<GameObject> _portraitList = new List<GameObject>();
		private List<UILabel> _timeList = new List<UILabel>();
		private List<GameObject> _checkIconList = new List<GameObject>();
		private List<UISprite> _backgroundList = new List<UISprite>();
		/// <summary>
		/// Filled in OnInitialize from the first two buttons' backgrounds, so the prefab must lay
		/// out button 0 in the normal state and button 1 in the disabled state.
		/// </summary>
		string _normalSpriteName = string.Empty;
		string _disabledSpriteName = string.Empty;

		/// <summary>
		/// Row of the most recent claim request, read by the response handler. It stays -1 until
		/// the first claim.
		/// </summary>
		private int _lastGetRewardIndex = -1;
		/// <summary>
		/// One cached delay object, reused on every pass of the refresh loop.
		/// </summary>
		WaitForSeconds wfs = new WaitForSeconds(1f);

		public override void OnInitialize()
		{
			_audioSource = transform.GetComponent<AudioSource>();
			_playTime = GetPart<UILabel>(Parts.PlayTime);

			Dictionary<int, TablePlayTimeRewardData> dictionary = TablePlayTimeReward.GetSheet();
			foreach (TablePlayTimeRewardData tableData in dictionary.Values)
				_tableIndexList.Add(tableData.no);
            
			for (int i = 0; i < _tableIndexList.Count; i++)
			{
				// Table row i maps to button part RewardButton01 + i.
				UIButton getRewardButton = GetPart<UIButton>((int)Parts.RewardButton01 + i);
				// Binds the button by method name, and fills GetReward's single int parameter with
				// this row's table number.
				EventDelegate e = new EventDelegate(this, "GetReward");
				e.parameters[0].value = _tableIndexList[i];
				EventDelegate.Add(getRewardButton.onClick, e);
				_getRewardButtonList.Add(getRewardButton);

				_valueList.Add(UI.GetUIChildList<UILabel>(getRewardButton.gameObject)[(int)ChildParts.Value]);
				_shopIconList.Add(UI.GetUIChildList<UISprite>(getRewardButton.gameObject)[(int)ChildParts.ShopIcon]);
				_iconList.Add(UI.GetUIChildList<UISprite>(getRewardButton.gameObject)[(int)ChildParts.Icon]);
				_portraitList.Add(UI.GetUIChildList<GameObject>(getRewardButton.gameObject)[(int)ChildParts.Portrait]);
				_timeList.Add(UI.GetUIChildList<UILabel>(getRewardButton.gameObject)[(int)ChildParts.Time]);
				_checkIconList.Add(UI.GetUIChildList<GameObject>(getRewardButton.gameObject)[(int)ChildParts.CheckIcon]);
				_backgroundList.Add(UI.GetUIChildList<UISprite>(getRewardButton.gameObject)[(int)ChildParts.BackGround]);
			}

			// Read before the loop below sets every background to the disabled sprite; otherwise
			// the normal sprite name would be lost.
			_normalSpriteName = _backgroundList[0].spriteName;
			_disabledSpriteName = _backgroundList[1].spriteName;

			for (int i = 0; i < _tableIndexList.Count; i++)
			{
				_valueList[i].text = Util.Text.StringFormat("x", TablePlayTimeReward.GetPlayTimeRewardAmount(_tableIndexList[i]).ToString());
				
				// Picks one of three visuals. Creatures and creature items get a spawned portrait
				// prefab with its button disabled, gacha tickets use the icon sprite, and every
				// other type uses the shop icon; the other two are hidden.
				if (TablePlayTimeReward.GetPlayTimeRewardType(_tableIndexList[i]) == ItemType.Creature)
				{
					_portraitList[i].SetActive(true);
					IconPortrait creature = ResourceLoader.CreatePrefab("UI", "Portrait", _portraitList[i].transform).GetComponent<IconPortrait>();
					creature.SetPortraitFromTableIndex(TablePlayTimeReward.GetPlayTimeRewardNo(_tableIndexList[i]));
					creature.GetComponent<UIButton>().isEnabled = false;

					_iconList[i].gameObject.SetActive(false);
					_shopIconList[i].gameObject.SetActive(false);
				}
				else if(TablePlayTimeReward.GetPlayTimeRewardType(_tableIndexList[i]) == ItemType.CreatureItem)
				{
					_portraitList[i].SetActive(true);
					ItemPortrait item = ResourceLoader.CreatePrefab("UI", "ItemPortrait", _portraitList[i].transform).GetComponent<ItemPortrait>();
					item.SetPortraitFromTableIndex(TablePlayTimeReward.GetPlayTimeRewardNo(_tableIndexList[i]));
					item.GetComponent<UIButton>().isEnabled = false;

					_iconList[i].gameObject.SetActive(false);
					_shopIconList[i].gameObject.SetActive(false);
				}
				else if(TablePlayTimeReward.GetPlayTimeRewardType(_tableIndexList[i]) == ItemType.GachaTicket ||
						TablePlayTimeReward.GetPlayTimeRewardType(_tableIndexList[i]) == ItemType.ItemGachaTicket )
				{
					_iconList[i].gameObject.SetActive(true);
					_iconList[i].spriteName = TablePlayTimeReward.GetRewardImage(_tableIndexList[i]);

					_portraitList[i].SetActive(false);
					_shopIconList[i].gameObject.SetActive(false);
				}
				else
				{
					_shopIconList[i].gameObject.SetActive(true);
					_shopIconList[i].spriteName = TablePlayTimeReward.GetRewardImage(_tableIndexList[i]);

					_iconList[i].gameObject.SetActive(false);
					_portraitList[i].SetActive(false);
				}

				// The table's required play time is in seconds, so integer division gives whole
				// minutes: 150 s shows as 2.
				_timeList[i].text = Util.Localize.GetLocalizeText("Min", TablePlayTimeReward.GetNeedPlayTime(_tableIndexList[i]) / 60);
				_checkIconList[i].SetActive(false);
				// Every row starts locked; Refresh sets the real state when the popup opens.
				_backgroundList[i].spriteName = _disabledSpriteName;
			}
		}

		public override void OpenPopup(bool isIndependent)
		{
			base.OpenPopup(isIndependent);
			Refresh();
			// Started by name so that StopCoroutine("PlayTimeCheck") in ClosePopup can stop it.
			StartCoroutine("PlayTimeCheck");
		}

		public override void ClosePopup()
		{
			base.ClosePopup();

			MainUIView mainUIView = ((MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView));
			if (mainUIView != null)
				mainUIView.RefreshSpecialBox();

			StopCoroutine("PlayTimeCheck");
		}

		void Refresh()
		{
			// Total seconds are the stored play time plus the current session stopwatch,
			// truncated. Example: 3000 + 125.7 gives 3125, shown as 52 min.
			int playTime = GSingleton<StorageUser>.instance.playTime + (int)GSingleton<StorageUser>.instance.getNowPlayTime.Elapsed.TotalSeconds;
			_playTime.text = Util.Localize.GetLocalizeText("Min", playTime / 60);

			for (int i = 0; i < _tableIndexList.Count; i++)
			{
				// A claimed row shows the check icon and the normal background, and its
				// press-scale feedback is turned off.
				if (GSingleton<StorageUser>.instance.playTimeGetRewards.Contains(_tableIndexList[i]))
				{
					_checkIconList[i].SetActive(true);
					_backgroundList[i].spriteName = _normalSpriteName;
					_getRewardButtonList[i].GetComponent<UIButtonScale>().enabled = false;
				}
				else
				{
					_checkIconList[i].SetActive(false);

					// An unclaimed row is lit once the total reaches the row's requirement.
					// Example: a requirement of 1800 with a total of 3125 gives the normal sprite.
					if (playTime >= TablePlayTimeReward.GetNeedPlayTime(_tableIndexList[i]))
					{
						_backgroundList[i].spriteName = _normalSpriteName;
					}
					else
					{
						_backgroundList[i].spriteName = _disabledSpriteName;
					}
				}
			}
		}

		/// <summary>
		/// Loops until ClosePopup stops it, refreshing the time label and row states every second.
		/// </summary>
		IEnumerator PlayTimeCheck()
		{
			while (true)
			{
				Refresh();
				yield return wfs;
			}
		}

		/// <summary>
		/// 보상 받기
		/// </summary>
		void GetReward(int tableIndex)
		{
			// A click on a row that is already claimed is ignored without any sound or message.
			if (GSingleton<StorageUser>.instance.playTimeGetRewards.Contains(tableIndex))
				return;

			// Uses the same total as Refresh. When the time is not yet reached, it plays the plain
			// click sound and shows a caution popup, and sends no request.
			if (GSingleton<StorageUser>.instance.playTime + (int)GSingleton<StorageUser>.instance.getNowPlayTime.Elapsed.TotalSeconds < TablePlayTimeReward.GetNeedPlayTime(tableIndex))
			{
				Util.SOUND.PlaySound(_audioSource, _basicClickSound);
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughPlayTime", false);
				return;
			}

			Util.SOUND.PlaySound(_audioSource, _getClickSound);
			// The response handler reads this field rather than the message, so only the most
			// recently clicked row is recorded.
			_lastGetRewardIndex = tableIndex;
			creatures.Request msg = new creatures.Request();
			msg.receive_reward_index = tableIndex;
			SendGameServer(creatures.C2S_Command.RECEIVE_PLAY_TIME_REWARD, msg, ResponseGetReward, false);
		}

		void ResponseGetReward(creatures.Response msg)
		{
            if (_lastGetRewardIndex != -1)
            { 
                // The row is marked locally before Refresh, so its check icon appears at once.
                GSingleton<StorageUser>.instance.playTimeGetRewards.Add(_lastGetRewardIndex);            
            }

			Refresh();
            
			// Equipment and box rewards go only to AddReward. Creature and item gacha rewards are
			// added and then play the gamble direction popup, built from the reward's creature or
			// item data; a missing payload is logged and only the popup is skipped. All other
			// types fall to the else branch.
			for (int i = 0; i < msg.rewards.Count; i++)
			{
				if (msg.rewards[i].type == (int)REWARD_TYPE.MYROOMEQUIP ||
					msg.rewards[i].type == (int)REWARD_TYPE.EQUIP_BOX)
				{
					GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
				}
                else if (msg.rewards[i].type == (int)REWARD_TYPE.GACHA_CREATURE)
                {
                    GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
                    
                    if (msg.rewards[i].creature == null)
                    {
                        Debug.LogError("PushEventRewardSimpleInof.cs > Reward creature is null.");
                        continue;
                    }

                    CreatureData data = new CreatureData(msg.rewards[i].creature.creature_id, 
											msg.rewards[i].creature.creature_data_id, 
											msg.rewards[i].creature.level, 
											msg.rewards[i].creature.skill_level,
											msg.rewards[i].creature.exp, 
											msg.rewards[i].creature.plus_level, 
											msg.rewards[i].creature.plus_bonus_rate,
											false);

                    GambleDirectionPopup dirPopup = PopupBase.GetPopup(PopupUINo.GambleDirectionPopup) as GambleDirectionPopup;
                    dirPopup.OpenDirection(GambleType.NoRetry, data, 0);
                }
                else if (msg.rewards[i].type == (int)REWARD_TYPE.GACHA_ITEM)
                {
                    GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);

                    if (msg.rewards[i].item == null)
                    {
                        Debug.LogError("PushEventRewardSimpleInof.cs > Reward item is null.");
                        continue;
                    }

                    ItemData data = new ItemData(msg.rewards[i].item);
                    ItemGambleDirectionPopup dirPopup = PopupBase.GetPopup(PopupUINo.ItemGambleDirectionPopup) as ItemGambleDirectionPopup;
					dirPopup.OpenDirection(GambleType.NoRetry, data);
                }
				else
				{
					if((REWARD_TYPE)msg.rewards[i].type == REWARD_TYPE.GOLD)
					{
						// Warns when current gold plus this reward reaches the limit returned by
						// TableInitData. Gold is not added here; the total is replaced from the
						// server below.
						if ( TableInitData.GetUserGoldMaxLimit( 1 ) <= GSingleton<StorageUser>.instance.gold + msg.rewards[i].value )
						{
							InstancePopup.OpenAndSetPopup("CannotTakeGold", true, 3.0f);
						}
					}
                    // Slot-increase rewards raise the matching slot count by the reward value.
                    // Other types in this branch change nothing locally apart from the server
                    // totals.
                    if ((REWARD_TYPE)msg.rewards[i].type == REWARD_TYPE.INC_CREATURE_SLOT)
                    {
                        GSingleton<StorageUser>.instance.AddCreatureSlot(msg.rewards[i].value);
                    }
                    else if ((REWARD_TYPE)msg.rewards[i].type == REWARD_TYPE.INC_ITEM_WEAPON_SLOT)
                    {
                        GSingleton<StorageUser>.instance.AddItemWeaponSlot(msg.rewards[i].value);
                    }
                    else if ((REWARD_TYPE)msg.rewards[i].type == REWARD_TYPE.INC_ITEM_PROTECTION_SLOT)
                    {
                        GSingleton<StorageUser>.instance.AddItemProtectionSlot(msg.rewards[i].value);
                    }
                    else if ((REWARD_TYPE)msg.rewards[i].type == REWARD_TYPE.INC_ITEM_ACCSSORY_SLOT)
                    {
                        GSingleton<StorageUser>.instance.AddItemAccessorySlot(msg.rewards[i].value);
                    }
                    else if ((REWARD_TYPE)msg.rewards[i].type == REWARD_TYPE.INC_ITEM_RUNE_SLOT)
                    {
                        GSingleton<StorageUser>.instance.AddItemRuneSlot(msg.rewards[i].value);
                    }
				}
			}
						
			// The currency totals are overwritten with the server's values after the loop, so the
			// gold check above compared against the gold held before the claim.
			GSingleton<StorageUser>.instance.gold = msg.server_gold;
			GSingleton<StorageUser>.instance.gem = msg.server_gem;
			GSingleton<StorageUser>.instance.creaturePoint = msg.server_cp;
			GSingleton<StorageUser>.instance.actionPoint = msg.server_ap;
			GSingleton<StorageUser>.instance.battlePoint = msg.server_bp;
			GSingleton<StorageUser>.instance.sweep_ticket = msg.server_sweep_ticket;
			
			// Redraws the top user-info bar with the currency values just copied in.
			ContentsViewBase._topUserInfo.RefreshData();
			
			// Casts the current view to MainUIView to refresh its new-item markers, so this
			// expects the main UI to be the current view.
			InstancePopup.OpenAndSetPopup("Cont_GetReward", true, 1.5f);
			((MainUIView)ContentsViewBase.currentView).RefreshNewIcon();
		}
	}
}
