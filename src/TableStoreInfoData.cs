/*
 * Holds one parsed store product row from five fixed columns: number, store type, price tier text,
 * price tier number and iOS product id. storeType is a ShopCategory cast from its integer without
 * a range check, and a row with fewer than five fields throws IndexOutOfRangeException.
 */
using System;
using Creatures;

/// <summary>
/// One row of TableStoreInfo (TableData/523_StoreInfo).
/// </summary>
public class TableStoreInfoData
{
	protected int _no;
	protected ShopCategory _storeType;
	protected string _priceTier;
	protected int _priceTierNo;
	protected string _productIdForIOS;

	public TableStoreInfoData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_storeType = (ShopCategory)Convert.ToInt32(splitData[1]);
		_priceTier = splitData[2];
		_priceTierNo = Convert.ToInt32(splitData[3]);
		_productIdForIOS = splitData[4];
	}

	public int no { get { return _no; } }
	public ShopCategory storeType { get { return _storeType; } }
	public string priceTier { get { return _priceTier; } }
	public int priceTierNo { get { return _priceTierNo; } }
	public string productIdForIOS { get { return _productIdForIOS; } }
}
