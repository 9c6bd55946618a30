/*
 * Holds one parsed shop product. Seventeen tab-separated columns are read by fixed position into
 * typed fields, and the enum columns are cast directly from their integers. Only productName and
 * productToolTip change after construction, through ChangeLocalizeData.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableShop (TableData/521_Shop).
/// </summary>
public class TableShopData
{
	protected int _no;
	protected ItemType _item;
	protected int _itemIndex;
	protected int _itemValue;
	protected ItemType _buyCostType;
	protected int _buyCostAmount;
	protected string _productName;
	protected string _productToolTip;
	protected string _productImage;
	/// <summary>
	/// _productBackGround, _productBadgeShow and _productBonusValue have properties but no static
	/// getter in TableShop; callers reach them through TableShop.GetData.
	/// </summary>
	protected string _productBackGround;
	protected ProductBadgeShow _productBadgeShow;
	protected string _productBonusValue;
	protected string _saleType;
	protected ShopCategory _linkedShop;
	protected ProductType _shopEventGroup;
	protected int _productChainIndex;
	protected int _storeTableId;

	/// <summary>
	/// Needs at least seventeen fields; a shorter row throws IndexOutOfRangeException, and
	/// non-numeric text in a number or enum column throws FormatException.
	/// </summary>
	public TableShopData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_item = (ItemType)Convert.ToInt32(splitData[1]);
		_itemIndex = Convert.ToInt32(splitData[2]);
		_itemValue = Convert.ToInt32(splitData[3]);
		_buyCostType = (ItemType)Convert.ToInt32(splitData[4]);
		_buyCostAmount = Convert.ToInt32(splitData[5]);
		_productName = splitData[6];
		_productToolTip = splitData[7];
		_productImage = splitData[8];
		_productBackGround = splitData[9];
		_productBadgeShow = (ProductBadgeShow)Convert.ToInt32(splitData[10]);
		_productBonusValue = splitData[11];
		_saleType = splitData[12];
		_linkedShop = (ShopCategory)Convert.ToInt32(splitData[13]);
		_shopEventGroup = (ProductType)Convert.ToInt32(splitData[14]);
		_productChainIndex = Convert.ToInt32(splitData[15]);
		_storeTableId = Convert.ToInt32(splitData[16]);
	}

	public int no { get { return _no; } }
	public ItemType item { get { return _item; } }
	public int itemIndex { get { return _itemIndex; } }
	public int itemValue { get { return _itemValue; } }
	public ItemType buyCostType { get { return _buyCostType; } }
	public int buyCostAmount { get { return _buyCostAmount; } }
	public string productName { get { return _productName; } }
	public string productToolTip { get { return _productToolTip; } }
	public string productImage { get { return _productImage; } }
	public string productBackGround { get { return _productBackGround; } }
	public ProductBadgeShow productBadgeShow { get { return _productBadgeShow; } }
	public string productBonusValue { get { return _productBonusValue; } }
	public string saleType { get { return _saleType; } }
	public ShopCategory linkedShop { get { return _linkedShop; } }
	public ProductType shopEventGroup { get { return _shopEventGroup; } }
	public int productChainIndex { get { return _productChainIndex; } }
	public int storeTableId { get { return _storeTableId; } }

	/// <summary>
	/// Expects at least two texts after the row number was removed; with only one, reading index 1
	/// throws ArgumentOutOfRangeException after the name was already replaced.
	/// </summary>
	public void ChangeLocalizeData(List<string> localizeString)
	{
		_productName = localizeString[0];
		_productToolTip = localizeString[1];
	}
}
