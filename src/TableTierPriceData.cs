/*
 * Holds one parsed tier price row: the tier number and four float prices read from fixed columns.
 */
using System;

/// <summary>
/// One row of TableTierPrice (TableData/524_TierPrice).
/// </summary>
public class TableTierPriceData
{
	protected int _no;
	protected float _currencyKRW;
	protected float _currencyUSD;
	protected float _currencyTWD;
	protected float _currencyVND;

	public TableTierPriceData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		// Convert.ToSingle parses with the current culture's number format, so the decimal
		// separator expected in these cells follows the device's culture.
		_currencyKRW = Convert.ToSingle(splitData[1]);
		_currencyUSD = Convert.ToSingle(splitData[2]);
		_currencyTWD = Convert.ToSingle(splitData[3]);
		_currencyVND = Convert.ToSingle(splitData[4]);
	}

	public int no { get { return _no; } }
	public float currencyKRW { get { return _currencyKRW; } }
	public float currencyUSD { get { return _currencyUSD; } }
	public float currencyTWD { get { return _currencyTWD; } }
	public float currencyVND { get { return _currencyVND; } }
}
