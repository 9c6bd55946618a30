/*
 * Holds one row of the gain table: fourteen tab-split columns converted to ints in fixed order,
 * with column 0 the key and columns 1-13 one value per way of gaining, exposed through read-only
 * properties.
 */
using System;

/// <summary>
/// One row of TableCreatureGain (TableData/118_CreatureGain).
/// </summary>
public class TableCreatureGainData
{
	protected int _no;
	protected int _gainGacha;
	protected int _gainCpGacha;
	protected int _gainEventGacha;
	protected int _gainBuyInVipShop;
	protected int _gainBuyInGuildShop;
	protected int _gainBuyInEventShop;
	protected int _gainEvolve;
	protected int _gainTowerReward;
	protected int _gainFusion;
	protected int _gainRaidReward;
	protected int _gainBuyInHardShop;
	protected int _gainSpecialRoulette;
	protected int _gainMixRecipe;

	/// <summary>
	/// Every column goes through Convert.ToInt32, so a non-numeric cell throws FormatException and
	/// a row shorter than fourteen columns throws IndexOutOfRangeException. Unlike the list tables,
	/// "-1" has no special meaning here and is stored as it is.
	/// </summary>
	public TableCreatureGainData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		// The column order must match the sheet exactly: if a column moves in the sheet, its value
		// silently lands in the neighbouring field.
		_gainGacha = Convert.ToInt32(splitData[1]);
		_gainCpGacha = Convert.ToInt32(splitData[2]);
		_gainEventGacha = Convert.ToInt32(splitData[3]);
		_gainBuyInVipShop = Convert.ToInt32(splitData[4]);
		_gainBuyInGuildShop = Convert.ToInt32(splitData[5]);
		_gainBuyInEventShop = Convert.ToInt32(splitData[6]);
		_gainEvolve = Convert.ToInt32(splitData[7]);
		_gainTowerReward = Convert.ToInt32(splitData[8]);
		_gainFusion = Convert.ToInt32(splitData[9]);
		_gainRaidReward = Convert.ToInt32(splitData[10]);
		_gainBuyInHardShop = Convert.ToInt32(splitData[11]);
		_gainSpecialRoulette = Convert.ToInt32(splitData[12]);
		_gainMixRecipe = Convert.ToInt32(splitData[13]);
	}

	public int no { get { return _no; } }
	public int gainGacha { get { return _gainGacha; } }
	public int gainCpGacha { get { return _gainCpGacha; } }
	public int gainEventGacha { get { return _gainEventGacha; } }
	public int gainBuyInVipShop { get { return _gainBuyInVipShop; } }
	public int gainBuyInGuildShop { get { return _gainBuyInGuildShop; } }
	public int gainBuyInEventShop { get { return _gainBuyInEventShop; } }
	public int gainEvolve { get { return _gainEvolve; } }
	public int gainTowerReward { get { return _gainTowerReward; } }
	public int gainFusion { get { return _gainFusion; } }
	public int gainRaidReward { get { return _gainRaidReward; } }
	public int gainBuyInHardShop { get { return _gainBuyInHardShop; } }
	public int gainSpecialRoulette { get { return _gainSpecialRoulette; } }
	public int gainMixRecipe { get { return _gainMixRecipe; } }
}
