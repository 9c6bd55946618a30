/*
 * Shows the player's action and battle points, gold and gems in the top bar and keeps them
 * current. Initialize looks up child widgets in a dictionary keyed by the Parts values and wires
 * the purchase and charge buttons to open the shop popup on a category. Start fills every display
 * and launches a coroutine that runs once a second. Each tick asks StorageUser to recover AP and
 * BP, shows the time left or a max label, redraws a point display only when its value differs from
 * the last one drawn, and counts down the free gacha timers.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;

namespace Creatures
{
	public class TopUserInfoView : MonoBehaviour
	{
		private UIButton		_changeNickName		= null;
		private UILabel			_actionPoint		= null;
		private UISprite		_actionPointGauge	= null;
		private UILabel			_battlePoint		= null;
		private UISprite		_battlePointGauge	= null;
		private UILabel			_goldLabel			= null;
		private UIButton		_purchaseGold		= null;
		private UILabel			_gemLabel			= null;
		private UIButton		_purchaseGem		= null;
		private UISprite		_apIcon						= null;
		private UISprite		_bpIcon						= null;
		private UISprite		_goldIcon					= null;
		private UISprite		_gemIcon					= null;
		private UILabel			_apTime						= null;
		private UILabel			_bpTime						= null;
		
		private StorageUser _storageUser = null;
		
		/// <summary>
		/// Guards Initialize so the lookups and button handlers are set up only once.
		/// </summary>
		private bool _isInitialize = false;
		
		/// <summary>
		/// Values start at 1 and are cast to int to index _parts; a member with no matching key
		/// makes the dictionary indexer throw KeyNotFoundException.
		/// </summary>
		public	enum Parts
		{
			APLabel = 1,
			APProgress,
			ChargeAP,
			BPLabel,
			BPProgress,
			ChargeBP,
			Gold,
			PurchaseGold,
			Gem,
			PurchaseGem,
			APIcon,
			BPIcon,
			GoldIcon,
			GemIcon,
			APTime,
			BPTime,
			Count
		}
		
		private Dictionary<int, GameObject>			_parts		= new Dictionary<int, GameObject>();
		
		/// <summary>
		/// Last point values drawn; -1 makes the next comparison in the timer methods see a change.
		/// </summary>
		private int				_oldActionPoint				= -1;
		private int				_oldBattlePoint				= -1;
		
		/// <summary>
		/// A single cached wait object is yielded on every coroutine tick, so the loop creates no
		/// new one each second.
		/// </summary>
		private WaitForSeconds	_wfs						= new WaitForSeconds(1.0f);
		
		void Initialize()
		{
			if (_isInitialize) 
			{ 
				return;
			}
			_storageUser = GSingleton<StorageUser>.instance;
			
			// Replaces the empty dictionary made by the field initializer.
			_parts = UI.GetUIChildList<GameObject>(this.gameObject);
			
			_actionPoint		= _parts[(int)Parts.APLabel].GetComponent<UILabel>();
			_battlePoint		= _parts[(int)Parts.BPLabel].GetComponent<UILabel>();
			
			_actionPointGauge	= _parts[(int)Parts.APProgress].GetComponent<UISprite>();
			_battlePointGauge	= _parts[(int)Parts.BPProgress].GetComponent<UISprite>();
			
			_goldLabel			= _parts[(int)Parts.Gold].GetComponent<UILabel>();
			_gemLabel			= _parts[(int)Parts.Gem].GetComponent<UILabel>();
			
			_purchaseGold		= _parts[(int)Parts.PurchaseGold].GetComponent<UIButton>();
			_purchaseGem		= _parts[(int)Parts.PurchaseGem].GetComponent<UIButton>();
			
			
			EventDelegate.Add(_parts[(int)Parts.PurchaseGem].GetComponent<UIButton>().onClick, GoGemShop);
			EventDelegate.Add(_parts[(int)Parts.PurchaseGold].GetComponent<UIButton>().onClick, GoGoldShop);
			// Both charge buttons share GoApBpShop, so AP and BP open the same shop category.
			EventDelegate.Add(_parts[(int)Parts.ChargeAP].GetComponent<UIButton>().onClick, GoApBpShop);
			EventDelegate.Add(_parts[(int)Parts.ChargeBP].GetComponent<UIButton>().onClick, GoApBpShop);
			
	        _apIcon     = _parts[ (int)Parts.APIcon ].GetComponent<UISprite>();
	        _bpIcon     = _parts[ (int)Parts.BPIcon ].GetComponent<UISprite>();
	        _goldIcon   = _parts[ (int)Parts.GoldIcon ].GetComponent<UISprite>();
	        _gemIcon    = _parts[ (int)Parts.GemIcon ].GetComponent<UISprite>();
			_apTime		= _parts[ (int)Parts.APTime ].GetComponent<UILabel>();
			_bpTime		= _parts[ (int)Parts.BPTime ].GetComponent<UILabel>();
			
			_isInitialize = true;
		}
		
		private void GoGemShop()
		{
			// The cast throws InvalidCastException if the popup registered under ShopPopup is not
			// a ShopPopup.
			ShopPopup popup = (ShopPopup)PopupBase.GetPopup(PopupUINo.ShopPopup);
			
			popup.OpenPopup(ShopCategory.Charge, true);
		}
		
		private void GoGoldShop()
		{
			ShopPopup popup = (ShopPopup)PopupBase.GetPopup(PopupUINo.ShopPopup);
			
			popup.OpenPopup(ShopCategory.GoldShop, true);
		}
		
		private void GoApBpShop()
		{
			ShopPopup popup = (ShopPopup)PopupBase.GetPopup(PopupUINo.ShopPopup);
			
			popup.OpenPopup(ShopCategory.ApBp, true);
		}
		
		void Start()
		{
			if (_isInitialize == false)
			{
				Initialize();
				_isInitialize = true;
			}
			// RefreshData below sets both values again through UpdateActionPoint and
			// UpdateBattlePoint.
			_oldActionPoint = -1;
			_oldBattlePoint = -1;
			// An empty array takes the refresh-everything path in RefreshData, which also plays
			// each icon effect.
			RefreshData(new ItemType[0]);
			// Started by name, so StopCoroutine would need the same string to stop it.
			StartCoroutine("UpdatePoint");
		}
		
		public void RefreshSingleData(ItemType refreshType)
		{
			switch (refreshType)
			{
				case ItemType.Ap:
					UpdateActionPoint();
					// The icon effect plays after the label and gauge have been redrawn.
					UIDirectionHandler.APBPDirection(_apIcon, ItemType.Ap);
					break;
					
				case ItemType.Bp:
					UpdateBattlePoint();
					UIDirectionHandler.APBPDirection(_bpIcon, ItemType.Bp);
					break;
					
				case ItemType.Gem:
				// Retained gems show the same gem total as regular gems.
				case ItemType.RetentionGem:
					_gemLabel.text = UI.AddThousandComma(_storageUser.gem);
					UIDirectionHandler.TopUserInfoGoodsDirection(_gemIcon);
					break;
					
				case ItemType.Gold:
					_goldLabel.text = UI.AddThousandComma(_storageUser.gold);
					UIDirectionHandler.TopUserInfoGoodsDirection(_goldIcon);
					break;
					
				// Item types with no display here are ignored.
				default:
					break;
			}
		}
		
		public void RefreshData(params ItemType[] refreshTypes)
		{
			if (refreshTypes.Length == 0)
			{
				// Walks every ItemType value from Ap up to 66, and the switch skips types without
				// a display, so a type valued 67 or more is never refreshed on this path.
				for (ItemType index = ItemType.Ap ; (int)index < 67 ; index++)
				{
					RefreshSingleData(index);
				}
			}
			else
			{
				// Refreshes only the listed types, in order; a duplicate entry redraws and plays
				// its effect twice.
				for (int index = 0 ; index < refreshTypes.Length ; index++)
				{
					RefreshSingleData(refreshTypes[index]);
				}
			}
		}
		
		IEnumerator UpdatePoint()
		{
			// One pass per second until the object is deactivated or destroyed.
			while(true)
			{
				UpdateActionPointTime();
				UpdateBattlePointTime();
				FreeGemGachaCheck();
				FreeCpGachaCheck();
				
				yield return _wfs;
			}
		}
		
		private void UpdateActionPointTime()
		{
			// The result is used as seconds remaining: zero or less shows the max label and resets
			// the AP end time, and a larger value is shown as minutes and seconds.
			long time = _storageUser.UpdateActionPoint();
			
			if(0 >= time)
			{
				_apTime.text = Localization.Get("MAX ");
				GSingleton<StorageUser>.instance.ResetApEndTime();
				
				if(_oldActionPoint != _storageUser.actionPoint)
				{
					UpdateActionPoint();
				}
			}
			else
			{
				TimeSpan toTime = TimeSpan.FromSeconds(time);
				
				// Example: 125 seconds shows 2:05; TimeSpan.Minutes drops whole hours, so 3725
				// seconds also shows 2:05.
				_apTime.text = Util.Text.StringFormat(toTime.Minutes.ToString(), ":", toTime.Seconds.ToString("00"));
				
				// Redraws only when stored AP differs from the value UpdateActionPoint last
				// recorded.
				if(_oldActionPoint != _storageUser.actionPoint)
				{
					UpdateActionPoint();
				}
			}
		}
		
		private void UpdateBattlePointTime()
		{
			// Same flow as the AP timer, for battle points.
			long time = _storageUser.UpdateBattlePoint();
			
			if(0 >= time)
			{
				_bpTime.text = Localization.Get("MAX ");
				GSingleton<StorageUser>.instance.ResetBpEndTime();
				
				if(_oldBattlePoint != _storageUser.battlePoint)
				{
					UpdateBattlePoint();
				}
			}
			else
			{
				TimeSpan toTime = TimeSpan.FromSeconds(time);
				
				_bpTime.text = Util.Text.StringFormat(toTime.Minutes.ToString(), ":", toTime.Seconds.ToString("00"));
				
				if(_oldBattlePoint != _storageUser.battlePoint)
				{
					UpdateBattlePoint();
				}
			}
		}
		
		private void UpdateActionPoint()
		{
			_oldActionPoint = _storageUser.actionPoint;
			
			int max = TableUserRank.GetMaxAp(_storageUser.rank);
			
			StringBuilder builder = new StringBuilder();
			builder.Append(_storageUser.actionPoint.ToString());
			builder.Append("/");
			builder.Append(max.ToString());
			
			_actionPoint.text = builder.ToString();
			// Float division gives the fill; example: 30 AP with a max of 60 shows "30/60" and
			// fills half the gauge.
			_actionPointGauge.fillAmount = _storageUser.actionPoint / (float)max;
		}
		
		private void UpdateBattlePoint()
		{
			_oldBattlePoint = _storageUser.battlePoint;
			
			int max = TableUserRank.GetMaxBp(_storageUser.rank);
			
			StringBuilder builder = new StringBuilder();
			builder.Append(_storageUser.battlePoint.ToString());
			builder.Append("/");
			builder.Append(max.ToString());
			
			_battlePoint.text = builder.ToString();
			_battlePointGauge.fillAmount = _storageUser.battlePoint / (float)max;
		}
		
		private void FreeGemGachaCheck()
		{
			// Decrements once per tick, so once per second, and refreshes the menu icons once when
			// the timer reaches zero; a timer already at zero is left alone.
			if(0 < _storageUser.freeGemGachaTime)
			{
				_storageUser.freeGemGachaTime--;
				
				if(0 >= _storageUser.freeGemGachaTime)
				{
			        ContentsViewBase._tabView.MenuIconRefresh();
				}
			}
		}
		
		private void FreeCpGachaCheck()
		{
			// Same countdown for the free Cp gacha timer.
			if(0 < _storageUser.freeCpGachaTime)
			{
				_storageUser.freeCpGachaTime--;
				
				if(0 >= _storageUser.freeCpGachaTime)
				{
			        ContentsViewBase._tabView.MenuIconRefresh();
				}
			}
		}
	}
}
