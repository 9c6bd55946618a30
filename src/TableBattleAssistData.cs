/*
 * Parses one tab-split row of the battle assist sheet. Column 0 holds an integer number, and
 * columns 1 to 8 hold eight float rates in the order vsFire, vsWater, vsForest, vsLight, vsDark,
 * vsNeutral, comboRate, comboEnergyCharge.
 */
using System;

/// <summary>
/// One row of TableBattleAssist (TableData/121_BattleAssist).
/// </summary>
public class TableBattleAssistData
{
	protected int _no;
	protected float _vsFire;
	protected float _vsWater;
	protected float _vsForest;
	protected float _vsLight;
	protected float _vsDark;
	protected float _vsNeutral;
	protected float _comboRate;
	protected float _comboEnergyCharge;

	public TableBattleAssistData(string[] splitData)
	{
		// The number is parsed with Convert.ToInt32 without a culture, which handles plain digits.
		_no = Convert.ToInt32(splitData[0]);
		// Floats are parsed with the invariant culture so a cell such as 1.5 reads the same on a
		// device whose locale uses a comma as the decimal mark. A row with fewer than nine cells
		// throws IndexOutOfRangeException.
		_vsFire = Convert.ToSingle(splitData[1], System.Globalization.CultureInfo.InvariantCulture);
		_vsWater = Convert.ToSingle(splitData[2], System.Globalization.CultureInfo.InvariantCulture);
		_vsForest = Convert.ToSingle(splitData[3], System.Globalization.CultureInfo.InvariantCulture);
		_vsLight = Convert.ToSingle(splitData[4], System.Globalization.CultureInfo.InvariantCulture);
		_vsDark = Convert.ToSingle(splitData[5], System.Globalization.CultureInfo.InvariantCulture);
		_vsNeutral = Convert.ToSingle(splitData[6], System.Globalization.CultureInfo.InvariantCulture);
		_comboRate = Convert.ToSingle(splitData[7], System.Globalization.CultureInfo.InvariantCulture);
		_comboEnergyCharge = Convert.ToSingle(splitData[8], System.Globalization.CultureInfo.InvariantCulture);
	}

	public int no { get { return _no; } }
	public float vsFire { get { return _vsFire; } }
	public float vsWater { get { return _vsWater; } }
	public float vsForest { get { return _vsForest; } }
	public float vsLight { get { return _vsLight; } }
	public float vsDark { get { return _vsDark; } }
	public float vsNeutral { get { return _vsNeutral; } }
	public float comboRate { get { return _comboRate; } }
	public float comboEnergyCharge { get { return _comboEnergyCharge; } }
}
