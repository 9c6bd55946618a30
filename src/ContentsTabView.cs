/*
 * Drives the main content tab bar. Each child button is keyed by a number that doubles as a
 * ViewNo, and MenuIconRefresh binds each button to that view and sets its new, lock and full
 * markers from user storage. Initialize works only once: it first records in StorageUser the ranks
 * at which guild, PvP, advent and ruins content unlocks, which the lock checks then read.
 * SetSelectIcon lights the select sprite of the button that owns a given view. _parts is filled by
 * MenuIconRefresh, or lazily by SetSelectIcon.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{
	public class ContentsTabView : MonoBehaviour {
		
		/// <summary>
		/// Keys of the children inside each tab button, as returned by UI.GetUIChildList for that
		/// button.
		/// </summary>
		public enum ButtonParts {
			NewIcon = 1,
			Label,
			LockIcon,
			BackSprite,
			SelectSprite,
			InvenFull,
		}
		
		/// <summary>
		/// Keys of the tab buttons under this object; MenuIconRefresh also casts each key to ViewNo
		/// to find the view it opens.
		/// </summary>
		public enum Parts {
			MainButton = 1,
			InvenButton = 31,
			ShopButton = 41,
			PVPButton = 51,
			GuildButton = 61,
			QuestButton = 101,
		}
		
		private Dictionary<int, GameObject> _parts = null;
		
		private bool _isInit = false;
		
		public void Awake() {
		}
		
		public void Initialize()
		{
			// Later calls return at once, so ranks are scanned and icons built only on the first
			// call.
			if(_isInit)
				return;
			
			// Scans rank rows 1 through the table count. When a content appears at several ranks,
			// the highest of them is kept, because later rows overwrite earlier ones.
			for(int i=1; i<=TableUserRank.GetTableCount(); ++i)
			{
				switch(TableUserRank.GetUnlockContents(i))
				{
				case GameContents.GuildMenu:
					GSingleton<StorageUser>.instance.unlockGuildRank = i;
					break;
				case GameContents.PvpMenu:
					GSingleton<StorageUser>.instance.unlockPvpRank = i;
					break;
				case GameContents.AdventMenu:
					GSingleton<StorageUser>.instance.unlockAdventRank = i;
					break;
				case GameContents.RuinsMenu:
					GSingleton<StorageUser>.instance.unlockRuinsRank = i;
					break;
				}
			}
			
			MenuIconRefresh();
			
			_isInit = true;
		}
		
		public void DeactiveNewButton(GameObject button)
		{
			Dictionary<int, GameObject> parts = UI.GetUIChildList<GameObject>(button);
			parts[(int)ButtonParts.NewIcon].SetActive(false);
		}
		
		/// <summary>
		/// Rebinds every button from scratch, then applies per-button overrides; where an override
		/// clears onClick, its handler replaces the default one.
		/// </summary>
		public void MenuIconRefresh()
		{
			_parts = UI.GetUIChildList<GameObject>(gameObject);
			
			foreach(var part in _parts) {
				ContentsViewBase view = ContentsViewBase.GetView((ViewNo)part.Key);
				// Each button first opens the view with its own key, then hides its own new icon
				// through DeactiveNewButton, which receives the button as a parameter.
				part.Value.GetComponent<UIButton>().onClick.Clear();
				EventDelegate.Add(part.Value.GetComponent<UIButton>().onClick, view.OpenView);
				EventDelegate tutorialEvent = new EventDelegate(this, "DeactiveNewButton");
				tutorialEvent.parameters[0] = UI.MakeParameter(part.Value, typeof(GameObject));
				EventDelegate.Add(part.Value.GetComponent<UIButton>().onClick, tutorialEvent);
			}
			
			// A full inventory shows the full marker and hides the new icon. Otherwise the new
			// icon is only switched on, when any new creature or equipment list is non-empty.
			if(GSingleton<StorageUser>.instance.IsInvenOver()) {
				var invenBtnChildList = UI.GetUIChildList<GameObject>(_parts[(int)Parts.InvenButton]);
				invenBtnChildList[(int)ButtonParts.InvenFull].SetActive(true);
				invenBtnChildList[(int)ButtonParts.NewIcon].SetActive(false);
			}
			else {
				var invenBtnChildList = UI.GetUIChildList<GameObject>(_parts[(int)Parts.InvenButton]);
				invenBtnChildList[(int)ButtonParts.InvenFull].SetActive(false);
				if (0 < GSingleton<StorageUser>.instance.newCreatureList.Count)
					invenBtnChildList[(int)ButtonParts.NewIcon].SetActive(true);
				
				if(GSingleton<StorageUser>.instance.newWeaponList.Count > 0 || 
					GSingleton<StorageUser>.instance.newProtectionList.Count > 0 || 
					GSingleton<StorageUser>.instance.newAccesaryList.Count > 0|| 
					GSingleton<StorageUser>.instance.newRuneList.Count > 0)
					
					invenBtnChildList[(int)ButtonParts.NewIcon].SetActive(true);
			}
			
			// Any free gacha timer at zero or below, or an available advent shop at a high enough
			// rank, lights the shop's new icon; its click is rebound to open only the shop view.
			if(GSingleton<StorageUser>.instance.freeCpGachaTime <= 0 ||
                GSingleton<StorageUser>.instance.freeGemGachaTime <= 0 ||
                GSingleton<StorageUser>.instance.freeGemItemGachaTime <= 0 ||
				(TableInitData.GetOpenAdventRank(1) <= GSingleton<StorageUser>.instance.rank &&
				GSingleton<StorageUser>.instance.IsGetAdventShop)) {
				UIButton button = _parts[(int)Parts.ShopButton].GetComponent<UIButton>();  
				button.onClick.Clear();
				EventDelegate.Add(button.onClick, ContentsViewBase.GetView(ViewNo.ShopItemView).OpenView);
				var shopBtnChildList = UI.GetUIChildList<GameObject>(button.gameObject);
				shopBtnChildList[(int)ButtonParts.NewIcon].SetActive(true);
			}
			else {
				var shopBtnChildList = UI.GetUIChildList<GameObject>(_parts[(int)Parts.ShopButton]);
				shopBtnChildList[(int)ButtonParts.NewIcon].SetActive(false);
			}
			
			// Below the PvP unlock rank, the button is grayed, shows a lock and opens a lock popup
			// on click instead of its view.
			if(GSingleton<StorageUser>.instance.rank < GSingleton<StorageUser>.instance.unlockPvpRank) {
				var pvpBtnChildList = UI.GetUIChildList<GameObject>(_parts[(int)Parts.PVPButton]);
				pvpBtnChildList[(int)ButtonParts.LockIcon].SetActive(true);
				pvpBtnChildList[(int)ButtonParts.BackSprite].GetComponent<UISprite>().color = Color.gray;
				_parts[(int)Parts.PVPButton].GetComponent<UIButton>().onClick.Clear();
				EventDelegate ed = new EventDelegate(this, "ContentLockPopup");
				ed.parameters[0].value = GSingleton<StorageUser>.instance.unlockPvpRank;
				ed.parameters[1].value = "Title_LockPvp";
				ed.parameters[2].value = "Cont_LockPvp";
				EventDelegate.Add(_parts[(int)Parts.PVPButton].GetComponent<UIButton>().onClick, ed);
			}
			else {
				var pvpBtnChildList = UI.GetUIChildList<GameObject>(_parts[(int)Parts.PVPButton]);
				pvpBtnChildList[(int)ButtonParts.LockIcon].SetActive(false);
				pvpBtnChildList[(int)ButtonParts.BackSprite].GetComponent<UISprite>().color = Color.white;
				EventDelegate ed = new EventDelegate(this, "ContentLockPopup");
				EventDelegate.Remove(_parts[(int)Parts.PVPButton].GetComponent<UIButton>().onClick, ed);
			}
			
			// The guild button is locked only when the rank is too low and the user also has no
			// guild, so a member below the unlock rank keeps access.
			if(GSingleton<StorageUser>.instance.rank < GSingleton<StorageUser>.instance.unlockGuildRank
				&& 0 >= GSingleton<StorageUser>.instance.guildId) {
				var guildBtnChildList = UI.GetUIChildList<GameObject>(_parts[(int)Parts.GuildButton]);
				guildBtnChildList[(int)ButtonParts.LockIcon].SetActive(true);
				guildBtnChildList[(int)ButtonParts.BackSprite].GetComponent<UISprite>().color = Color.gray;
				_parts[(int)Parts.GuildButton].GetComponent<UIButton>().onClick.Clear();
				EventDelegate ed = new EventDelegate(this, "ContentLockPopup");
				ed.parameters[0].value = GSingleton<StorageUser>.instance.unlockGuildRank;
				ed.parameters[1].value = "Title_LockGuild";
				ed.parameters[2].value = "Cont_LockGuild";
				EventDelegate.Add(_parts[(int)Parts.GuildButton].GetComponent<UIButton>().onClick, ed);
			}
			else {
				var guildBtnChildList = UI.GetUIChildList<GameObject>(_parts[(int)Parts.GuildButton]);
				guildBtnChildList[(int)ButtonParts.LockIcon].SetActive(false);
				guildBtnChildList[(int)ButtonParts.BackSprite].GetComponent<UISprite>().color = Color.white;
				EventDelegate ed = new EventDelegate(this, "ContentLockPopup");
				EventDelegate.Remove(_parts[(int)Parts.GuildButton].GetComponent<UIButton>().onClick, ed);
				
				// Once the first guild tutorial is done, the new icon shows only while a raid is
				// open; before that, it always shows.
				if(GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstGuild)) {
					if(GSingleton<StorageUser>.instance.isRaidOpen == false) {
						guildBtnChildList[(int)ButtonParts.NewIcon].SetActive(false);
					} else {
						guildBtnChildList[(int)ButtonParts.NewIcon].SetActive(true);
					}
				}
				else {
					guildBtnChildList[(int)ButtonParts.NewIcon].SetActive(true);
				}							
			}
		}
		
		/// <summary>
		/// When a temporary view was added, drops the last entry of openViewList and clears the
		/// flag so this happens once.
		/// </summary>
		public void SetSelectIcon(ViewNo viewNo) {
			if(ContentsViewBase.isAddTempView) {
				ContentsViewBase.isAddTempView = false;
				ContentsViewBase.openViewList.RemoveAt(ContentsViewBase.openViewList.Count-1);
			}
			
			if(null == _parts) {
				_parts = UI.GetUIChildList<GameObject>(gameObject);
			}
			
			Dictionary<int, GameObject> childList = null;
			// Clears every select sprite first, so at most one is lit; views with no case below
			// leave none lit.
			foreach(KeyValuePair<int, GameObject> part in _parts) {
				childList = UI.GetUIChildList<GameObject>(part.Value);
				childList[(int)ButtonParts.SelectSprite].SetActive(false);
			}
			
			switch(viewNo) {
			case ViewNo.MainUIView:
				childList = UI.GetUIChildList<GameObject>(_parts[(int)Parts.MainButton]);
				childList[(int)ButtonParts.SelectSprite].SetActive(true);
				break;
				
			case ViewNo.Creature:
			case ViewNo.Upgrade:
			case ViewNo.Evolution:
			case ViewNo.Mix:
			case ViewNo.Reinforce:
				childList = UI.GetUIChildList<GameObject>(_parts[(int)Parts.InvenButton]);
				childList[(int)ButtonParts.SelectSprite].SetActive(true);
				break;
				
			case ViewNo.GuildMain:
			case ViewNo.GuildListViewer:
			case ViewNo.GuildAbilityView:
			case ViewNo.GuildRaidView:
			case ViewNo.GuildMemberListViewer:
			case ViewNo.GuildRequestUpgradeView:
				childList = UI.GetUIChildList<GameObject>(_parts[(int)Parts.GuildButton]);
				childList[(int)ButtonParts.SelectSprite].SetActive(true);
				break;
				
			case ViewNo.PVP:
			case ViewNo.LeagueMyListViewer:
			case ViewNo.LeagueTopListViewer:
			case ViewNo.BattleRecordListViewer:
				childList = UI.GetUIChildList<GameObject>(_parts[(int)Parts.PVPButton]);
				childList[(int)ButtonParts.SelectSprite].SetActive(true);
				break;
				
			case ViewNo.ShopItemView:
				childList = UI.GetUIChildList<GameObject>(_parts[(int)Parts.ShopButton]);
				childList[(int)ButtonParts.SelectSprite].SetActive(true);
				break;
				
			default:
				break;
			}
		}
		
		/// <summary>
		/// Shows a system popup with the given title and content keys; MenuIconRefresh binds it by
		/// name with its three parameters set.
		/// </summary>
		private void ContentLockPopup(int rank, string title, string content) {
			GlobalSystemPopup.OpenPopup();
			GlobalSystemPopup.SetPopup(title, content, false);
		}
		
		/// <summary>
		/// Returns null when no button has that key; _parts must already be filled by
		/// MenuIconRefresh or SetSelectIcon.
		/// </summary>
		public GameObject GetUIGameObject(int number)
		{
			GameObject target = null;
			_parts.TryGetValue(number, out target);
			return target;
		}
	}
}
