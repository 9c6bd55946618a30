/*
 * Binds one shop row to a small shop cell. OnSetSimpleInfo reads the ShopItemDataSmall and its
 * TableShop row, then sets the background, name, price and currency icon, badges, bonus labels and
 * sold-out mark. For creature products it also shows a portrait, created on first need, and a
 * question button that opens a creature popup. Two coroutines redraw the shared _leftTime label:
 * one counts down to the item's own end time, the other to the purchase bonus end.
 * SetFirstPurchaseNumber must follow SetSimpleInfo, because it reads infoData and redoes the
 * first-purchase badge and bonus checks with the new number.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TableMixRecipeDefine;

namespace Creatures
{
	public class ShopItemSimpleInfoSmall : SimpleInfoBase
	{
		/// <summary>
		/// Values are keys into the composition dictionary that the base class builds. Bonus
		/// restarts at 10, so keys 6 to 9 are not read here, and the later members follow as 11 to
		/// 17 (SoldOut 11, LeftTime 12, QuestionButton 13, RaidIcon 14, BestIcon 15, FirstIcon 16,
		/// Bonus02 17).
		/// </summary>
		private enum Parts
		{
			Background = 0,
			FirstTitle,
			Price,
			Currency,
			ExchangeIcon,
			ItemIcon,

			Bonus = 10,
			SoldOut,
			LeftTime,
			QuestionButton,
			
			RaidIcon,
			BestIcon,
			FirstIcon,
			Bonus02,
		}
		
		/// <summary>
		/// Indexes the child list of the raid icon, not the cell's own composition.
		/// </summary>
		private enum SurvParts
		{
			RaidText = 0,
		}

		private UISprite			_backgroundImg;
		private UILabel				_firstTitle;
		private UILabel				_price;
		private UILabel				_currency;
		private UISprite			_exchangeIcon;
		private UISprite			_itemIcon;
		private UILabel				_bonus;
		private UISprite			_soldout;
		private UILabel				_leftTime;
		/// <summary>
		/// Created on first need in OnSetSimpleInfo and reused afterwards. It stays null for cells
		/// that never showed a creature with a positive itemIndex.
		/// </summary>
		private IconPortrait		_portrait;
		private UIButton			_questionButton;
		private UISprite			_raidIcon;
		private UILabel				_raidText;
		
		private UILabel				_bonus2_Icon;
		
		private GameObject			_best_Icon;
		private GameObject			_first_Icon;

		/// <summary>
		/// Atlas the item icon had at initialization. It is restored for non-ticket products,
		/// because the ticket branch swaps the atlas and cells are rebound.
		/// </summary>
		private UIAtlas				_baseAtlasItemIcon;
		
		/// <summary>
		/// -1 means no creature has been bound, and OpenCreaturePopup does nothing then.
		/// </summary>
		private int					creatureNo = -1;
		
		/// <summary>
		/// Stays -1 until SetFirstPurchaseNumber runs; the first-purchase badge check compares the
		/// stored first_purchase_index entries against it.
		/// </summary>
		private int first_purchase_number = -1;

		protected override void OnInitialize ()
		{
			this._backgroundImg		= this.GetPart<UISprite>(Parts.Background);
			this._firstTitle		= this.GetPart<UILabel>(Parts.FirstTitle);
			this._price				= this.GetPart<UILabel>(Parts.Price);
			this._currency			= this.GetPart<UILabel>(Parts.Currency);
			this._exchangeIcon		= this.GetPart<UISprite>(Parts.ExchangeIcon);
			this._itemIcon			= this.GetPart<UISprite>(Parts.ItemIcon);
			this._bonus				= this.GetPart<UILabel>(Parts.Bonus);
			this._soldout			= this.GetPart<UISprite>(Parts.SoldOut);
			this._leftTime			= this.GetPart<UILabel>(Parts.LeftTime);
			this._questionButton	= this.GetPart<UIButton>(Parts.QuestionButton);

			// CreatureRaid
			this._raidIcon			= this.GetPart<UISprite>(Parts.RaidIcon);
			
			_best_Icon = GetPart<GameObject>(Parts.BestIcon);
			_first_Icon = GetPart<GameObject>(Parts.FirstIcon);
			_bonus2_Icon = this.GetPart<UILabel>(Parts.Bonus02);
			
			
			// Takes the child with key 0 under the raid icon, so _raidIcon must be assigned before
			// this line.
			this._raidText = UI.GetUIChildList<UILabel>(_raidIcon.gameObject)[(int)SurvParts.RaidText];

			this._baseAtlasItemIcon = this._itemIcon.atlas;
		}

		/// <summary>
		/// The portrait only receives the delegate if it already exists, so calling this before
		/// OnSetSimpleInfo has created it leaves the portrait without a click handler.
		/// </summary>
		public override void SetSimpleInfoFuncUnit (EventDelegate del)
		{
			base.SetSimpleInfoFuncUnit(del);
			
			if (null != _portrait)
			{
				this._portrait.SetSlotCallFunc(del);
			}
		}
		
		public override void SetSimpleInfoFuncUnit(EventDelegate.Callback func)
		{
			base.SetSimpleInfoFuncUnit(func);
			
			if (null != _portrait)
			{
				this._portrait.SetSlotCallFunc(new EventDelegate(func));
			}
		}
		
		/// <summary>
		/// Remaining bonus seconds are the stored purchase_bonus_end_date minus the seconds elapsed
		/// since purchase_bonus_end_data_time; multiplying Ticks by 0.0000001 turns 100-nanosecond
		/// ticks into seconds. Example: an end value of 7200 with 600 seconds elapsed gives 6600
		/// seconds, which is 1 hour 50 minutes, so the label shows HoursLeft with 1. The label
		/// refreshes every second.
		/// </summary>
		public IEnumerator UpdateBonus02LeftTime()
		{
			WaitForSeconds waitTime = new WaitForSeconds(1f);
			while (true) 
			{
				DateTime endTime = DateTime.Now;
				long time = (long)((endTime - GSingleton<StorageUser>.instance.purchase_bonus_end_data_time).Ticks * 0.0000001f);
				long value_time = GSingleton<StorageUser>.instance.purchase_bonus_end_date - time;
				DateTime fixedDateTime = DateTime.Now.AddSeconds(value_time);
				TimeSpan ts = fixedDateTime - DateTime.Now;
				// Only the largest whole unit is shown: 1 day 5 hours reads as DaysLeft with 1,
				// and 45 minutes reads as MinsLeft with 45.
				if (ts.Days >= 1)
				{
					_leftTime.text = Util.Localize.GetLocalizeText("DaysLeft", ts.Days);
				}
				else if (ts.Hours >= 1)
				{
					_leftTime.text = Util.Localize.GetLocalizeText("HoursLeft", ts.Hours);
				}
				else
				{
					_leftTime.text = Util.Localize.GetLocalizeText("MinsLeft", ts.Minutes);
				}
				if (0 > ts.Minutes)
				{
					break;
				}
				yield return waitTime;
			}
			yield return null;
		}
		/// <summary>
		/// Counts down to the bound item's _time every half second. It reads infoData once at
		/// start, so a rebind needs the coroutine restarted; OnSetSimpleInfo does that by stopping
		/// it by name first.
		/// </summary>
		public IEnumerator UpdateLeftTime()
		{
			WaitForSeconds waitTime = new WaitForSeconds(0.5f);
			ShopItemDataSmall shopItemData = (ShopItemDataSmall)this.infoData;
			
			while (true)
			{				
				
				TimeSpan ts = shopItemData._time - DateTime.Now;
				if (ts.Days >= 1)
				{
					_leftTime.text = Util.Localize.GetLocalizeText("DaysLeft", ts.Days);
				}
				else if (ts.Hours >= 1)
				{
					_leftTime.text = Util.Localize.GetLocalizeText("HoursLeft", ts.Hours);
				}
				else
				{
					_leftTime.text = Util.Localize.GetLocalizeText("MinsLeft", ts.Minutes);
				}
				
				if (0 > ts.Minutes)
				{
					
					break;
				}

				yield return waitTime;
			}
			yield return null;
		}

		/// <summary>
		/// Sets every part on each call because cells are reused: icons, labels and coroutines left
		/// from the previous product are reset or restarted here.
		/// </summary>
		protected override void OnSetSimpleInfo (DataStructBase data)
		{
			ShopItemDataSmall info = (ShopItemDataSmall)data;
			TableShopData tableData = TableShop.GetData(info._tableNo);

			// CreatureRaid: for RaidType icon
			string rawTableIndex = "" + info._tableNo;
			// Compares the table number as text against four fixed entries. The first pair shows
			// the fixed raid icon, the second pair shows the limit icon, and any other number
			// hides it.
			if (rawTableIndex == "521000404" ||
				rawTableIndex == "521000405")
			{
				_raidIcon.gameObject.SetActive(true);
				_raidIcon.spriteName = "icon_raid_type_fixed";
				_raidText.text = Localization.Get("Fixed");
			}
			else if (rawTableIndex == "521000406" ||
						rawTableIndex == "521000407")
			{
				_raidIcon.gameObject.SetActive(true);
				_raidIcon.spriteName = "icon_raid_type_limite";
				_raidText.text = Localization.Get("Limit");
			}
			else
			{
				_raidIcon.gameObject.SetActive(false);
			}
			
			switch (tableData.productBadgeShow)
			{
				case ProductBadgeShow.None:
				{
					_best_Icon.SetActive(false);
					_first_Icon.SetActive(false);
					break;
				}
				case ProductBadgeShow.Recommand:
				{
					_best_Icon.SetActive(true);
					_first_Icon.SetActive(false);
					break;
				}
				case ProductBadgeShow.First:
				{
					//항상 최초 한번만
					_best_Icon.SetActive(false);
					
					// The badge shows unless first_purchase_number appears in the stored list, and
					// an empty list always shows it. Before SetFirstPurchaseNumber runs the number
					// is -1, so only a stored -1 would match.
					if(GSingleton<StorageUser>.instance.first_purchase_index.Count > 0)
					{
						bool isOn = true;
						for(int i = 0; i < GSingleton<StorageUser>.instance.first_purchase_index.Count; i++)
						{
							if(GSingleton<StorageUser>.instance.first_purchase_index[i] == first_purchase_number)
							{
								isOn = false;
								break;
							}
						}
						_first_Icon.SetActive(isOn);
					}
					else 
					{
						_first_Icon.SetActive(true);
					}
					break;
				}
			}			
			
			this._backgroundImg.spriteName	= tableData.productBackGround;
			this._firstTitle.text			= tableData.productName;
			// Default price text; the Cash branch below replaces it with the market price.
			this._price.text				= UI.AddThousandComma(tableData.buyCostAmount);

			this._exchangeIcon.gameObject.SetActive(true);
			this._questionButton.gameObject.SetActive(false);

			if (ItemType.Gem == tableData.buyCostType)
			{
				this._exchangeIcon.spriteName = "icon_gem";      
			}
			else if (ItemType.Gold == tableData.buyCostType)
			{
				this._exchangeIcon.spriteName = "icon_gold";
			}
			else if (ItemType.GuildGold == tableData.buyCostType)
			{
				this._exchangeIcon.spriteName = "icon_gold";
			}
			else if (ItemType.Gp == tableData.buyCostType)
			{
				this._exchangeIcon.spriteName = "icon_gp";
			}
			else if (ItemType.Cp == tableData.buyCostType)
			{
				this._exchangeIcon.spriteName = "icon_cp";
			}
			else if (ItemType.SweepTicket == tableData.buyCostType)
			{
				this._exchangeIcon.spriteName = "icon_sweepticket";
			}
			else if (ItemType.Token == tableData.buyCostType)
			{
				this._exchangeIcon.spriteName = "icon_token";
			}
			else if (ItemType.DC == tableData.buyCostType)
			{
				this._exchangeIcon.spriteName = "icon_crystal";
			}
			else if (ItemType.AD == tableData.buyCostType)
			{
				this._exchangeIcon.spriteName = "icon_ad";
			}
			else if (ItemType.RP == tableData.buyCostType)
			{
				this._exchangeIcon.spriteName = "icon_rp";
			}
			else if (ItemType.Cash == tableData.buyCostType)
			{
				// The tier string is split on "Tier" and the first remaining piece becomes a
				// column number, e.g. "Tier5" gives 5. A non-numeric piece makes Convert.ToInt32
				// throw. With no pieces, the comma-formatted price and the exchange icon stay as
				// set above.
				string regionInPriceTier = TableStoreInfo.GetPriceTier(tableData.buyCostAmount);
				
				string[] seperatedTier = regionInPriceTier.Split(new string[] { "Tier" }, StringSplitOptions.RemoveEmptyEntries);
				if (seperatedTier.Length > 0)
				{
					int colInStringPriceTable = Convert.ToInt32(seperatedTier[0]);
					
					float convertedPrice;
					convertedPrice = GSingleton<PurchaseManager>.instance.GetMarketCurrencyPrice(colInStringPriceTable);
					// Prices under 1 keep their raw float text; larger ones go through
					// GetNumberWithQ.
					if (convertedPrice < 1f)
					{
						_price.text = convertedPrice.ToString();
					}
					else
					{
						_price.text = GSingleton<PurchaseManager>.instance.GetNumberWithQ(convertedPrice);
					}

					_currency.text = GSingleton<PurchaseManager>.instance.GetMarketCurrencyText();
					_exchangeIcon.gameObject.SetActive(false);
				}

			}
			else
			{
				this._exchangeIcon.gameObject.SetActive(false);
			}

			if (ItemType.GachaTicket == tableData.item ||
				ItemType.ItemGachaTicket == tableData.item)
			{
				Util.ATLAS.ChangeAtlasWithSprite(this._itemIcon, "UI/UIGrayscaleAtlas", "Launched_IconAtlas", tableData.productImage);
				// Ticket images come from another atlas, so the size is forced to 60 by 60 here.
				this._itemIcon.width = _itemIcon.height = 60;				
			}
			else
			{
				this._itemIcon.atlas = _baseAtlasItemIcon;
				this._itemIcon.spriteName = tableData.productImage;
			}

			this._bonus.gameObject.SetActive(false);
			// A single space marks no bonus value; any other text shows the bonus label.
			if (" " != tableData.productBonusValue)
			{
				this._bonus.text = Util.Text.StringFormat("+", tableData.productBonusValue);
				this._bonus.gameObject.SetActive(true);
			}
			
			this._soldout.gameObject.SetActive(info._isSoldOut);

			// Stopping by name first keeps a rebound cell from running duplicate timers on
			// _leftTime. Unity's string form only stops coroutines started with the same string,
			// which every start in this file uses.
			StopCoroutine("UpdateLeftTime");
			StopCoroutine("UpdateBonus02LeftTime");

			if (info._isTimeLimitItem)
			{
				this._leftTime.gameObject.SetActive(true);
				ShopItemDataSmall isPopUp = (ShopItemDataSmall)this.infoData;
				// An item flagged _isPopUpOut shows the label but gets no countdown from here.
				if(!isPopUp._isPopUpOut)
				{
				StartCoroutine("UpdateLeftTime");
				}
			}
			else
			{
				this._leftTime.gameObject.SetActive(false);
			}
			
			//구매 추가 보너스 표시. 첫 보너스 있을시 까지 떨군다.
			
			_bonus2_Icon.gameObject.SetActive(false);
			  
			// The extra bonus percent is shown only when the first-purchase badge is hidden and
			// the item is Gem or RetentionGem. It also starts the bonus countdown, which writes
			// the same _leftTime label as UpdateLeftTime.
			if(!_first_Icon.activeSelf)
			{
				if (ItemType.Gem == tableData.item || ItemType.RetentionGem == tableData.item)
				{
					if( GSingleton<StorageUser>.instance.purchase_bonus_percent > 0)//추가 보너스 운영 의도라면 서버에서 0 % 로 줌..
					{
						_bonus2_Icon.gameObject.SetActive(true);
						_bonus2_Icon.text = GSingleton<StorageUser>.instance.purchase_bonus_percent + "%";
						
						this._leftTime.gameObject.SetActive(true);
						StartCoroutine("UpdateBonus02LeftTime");
					}		
				}
			}
			
			// Hidden up front so that non-creature products never show a portrait left by an
			// earlier bind.
			if (null != this._portrait)
			{
				this._portrait.gameObject.SetActive(false);
			}

			if (ItemType.Creature == tableData.item)
			{
				this._questionButton.gameObject.SetActive(true);
				EventDelegate.Add(this._questionButton.onClick, OpenCreaturePopup);
				this.creatureNo = tableData.itemIndex;

				// Sold-out creatures drop the click handler and the portrait, then return before
				// any portrait is created.
				if (info._isSoldOut)
				{
					this._questionButton.onClick.Clear();
					this._questionButton.gameObject.SetActive(false);
					if (null != this._portrait)
					{
						this._portrait.SetPortrait(null);
						this._portrait.gameObject.SetActive(false);
					}

					return;
				}



				if (0 < tableData.itemIndex)
				{
					// Created once under the ItemIcon part with its collider off, then rescaled to
					// 0.8 and refilled on each bind.
					if (null == this._portrait)
					{
						Transform portraitPos = this.GetPart<Transform>(Parts.ItemIcon);
						this._portrait = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", portraitPos).GetComponent<IconPortrait>();
						this._portrait.collider.enabled = false;
					}

					this._portrait.gameObject.SetActive(true);
					this._portrait.transform.localScale = new Vector3(0.8f, 0.8f);
					this._portrait.SetPortraitFromTableIndex(tableData.itemIndex);
				}
			}
		}

		void OpenCreaturePopup()
		{
			if (-1 == this.creatureNo)
			{
				return;
			}
			
			// Builds a CreatureData from creatureNo with the remaining arguments fixed, then opens
			// the shared creature popup in its book layout.
			CreatureData data = new CreatureData(-1, this.creatureNo, 1, 1, 0,0,0,false, 0,0,0,0,0,0,0,0);
			
			CreaturePopup popup = (CreaturePopup)PopupBase.GetPopup(PopupUINo.CreaturePopup);
			popup.OpenPopup(data, CreaturePopupStyle.LAYOUT_CREATUREBOOK);
		}

		/// <summary>
		/// Re-runs the badge and bonus checks from OnSetSimpleInfo, because those ran with the old
		/// number. It requires a prior SetSimpleInfo, since infoData is cast and read here.
		/// </summary>
		public void SetFirstPurchaseNumber(int _value)
		{
			first_purchase_number = _value;
			
			ShopItemDataSmall info = (ShopItemDataSmall)this.infoData;
			TableShopData tableData = TableShop.GetData(info._tableNo);
			
			switch (tableData.productBadgeShow)
			{
				case ProductBadgeShow.None:
				{
					
					break;
				}
				case ProductBadgeShow.Recommand:
				{
					// already checked in OnSetSimpleInfo
					break;
				}
				case ProductBadgeShow.First:
				{
					//항상 최초 한번만
					_best_Icon.SetActive(false);
					
					if(GSingleton<StorageUser>.instance.first_purchase_index.Count > 0)
					{
						bool isOn = true;
						for(int i = 0; i < GSingleton<StorageUser>.instance.first_purchase_index.Count; i++)
						{
							if(GSingleton<StorageUser>.instance.first_purchase_index[i] == first_purchase_number)
							{
								isOn = false;
								break;
							}
						}
						_first_Icon.SetActive(isOn);
					}
					else 
					{
						_first_Icon.SetActive(true);
					}
					break;
				}
			}	

			//구매 추가 보너스 표시. 첫 보너스 있을시 까지 떨군다.
			
			_bonus2_Icon.gameObject.SetActive(false);
			
			if(!_first_Icon.activeSelf)
			{
				if (ItemType.Gem == tableData.item || ItemType.RetentionGem == tableData.item)
				{
					if(GSingleton<StorageUser>.instance.purchase_bonus_percent > 0)//추가 보너스 운영 의도라면 서버에서 0 % 로 줌..
					{
						_bonus2_Icon.gameObject.SetActive(true);
						
						_bonus2_Icon.text = GSingleton<StorageUser>.instance.purchase_bonus_percent + "%";
						
						this._leftTime.gameObject.SetActive(true);
						StartCoroutine("UpdateBonus02LeftTime");
					}		
				}
			}
		}
	}
};
