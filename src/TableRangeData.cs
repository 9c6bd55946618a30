/*
 * Parses a range row of ten integer cells: number, whole, then tile counts in the order LT, T, RT,
 * L, R, LB, B, RB.
 */
using System;

/// <summary>
/// One row of TableRange (TableData/119_Range).
/// </summary>
public class TableRangeData
{
	protected int _no;
	protected int _whole;
	protected int _tileLT;
	protected int _tileT;
	protected int _tileRT;
	protected int _tileL;
	protected int _tileR;
	protected int _tileLB;
	protected int _tileB;
	protected int _tileRB;

	/// <summary>
	/// Every cell is required and must be an integer: a short row throws IndexOutOfRangeException
	/// and text throws FormatException. There is no "-1" check here, so -1 is stored as an ordinary
	/// value.
	/// </summary>
	public TableRangeData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_whole = Convert.ToInt32(splitData[1]);
		_tileLT = Convert.ToInt32(splitData[2]);
		_tileT = Convert.ToInt32(splitData[3]);
		_tileRT = Convert.ToInt32(splitData[4]);
		_tileL = Convert.ToInt32(splitData[5]);
		_tileR = Convert.ToInt32(splitData[6]);
		_tileLB = Convert.ToInt32(splitData[7]);
		_tileB = Convert.ToInt32(splitData[8]);
		_tileRB = Convert.ToInt32(splitData[9]);
	}

	public int no { get { return _no; } }
	public int whole { get { return _whole; } }
	public int tileLT { get { return _tileLT; } }
	public int tileT { get { return _tileT; } }
	public int tileRT { get { return _tileRT; } }
	public int tileL { get { return _tileL; } }
	public int tileR { get { return _tileR; } }
	public int tileLB { get { return _tileLB; } }
	public int tileB { get { return _tileB; } }
	public int tileRB { get { return _tileRB; } }
}
