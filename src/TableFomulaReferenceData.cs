/*
 * Parses one line into three integers from columns 0 to 2, read back through read-only properties;
 * Convert.ToInt32 throws FormatException on a cell that is not a number.
 */
using System;

/// <summary>
/// One row of TableFomulaReference (TableData/122_FomulaReference).
/// </summary>
public class TableFomulaReferenceData
{
	protected int _no;
	protected int _upgradeMaterialNo;
	protected int _upgradeMulti;

	public TableFomulaReferenceData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_upgradeMaterialNo = Convert.ToInt32(splitData[1]);
		_upgradeMulti = Convert.ToInt32(splitData[2]);
	}

	public int no { get { return _no; } }
	public int upgradeMaterialNo { get { return _upgradeMaterialNo; } }
	public int upgradeMulti { get { return _upgradeMulti; } }
}
