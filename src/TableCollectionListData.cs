/*
 * Parses one tab-split collection row into eight values in column order: entry number, creature
 * number, place, shown flag, element, rarity, grade and race.
 */
using System;
using Creatures;

/// <summary>
/// One row of TableCollectionList (TableData/124_CollectionList).
/// </summary>
public class TableCollectionListData
{
	protected int _no;
	protected int _collectionCreatureNo;
	protected int _collectionSort;
	protected int _collectionOnFunction;
	protected ElementalType _sortFilterElemental;
	protected int _sortFilterRarity;
	protected CreatureGrade _sortFilterGrade;
	protected SortRace _sortFilterRace;

	public TableCollectionListData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_collectionCreatureNo = Convert.ToInt32(splitData[1]);
		_collectionSort = Convert.ToInt32(splitData[2]);
		_collectionOnFunction = Convert.ToInt32(splitData[3]);
		// The enum columns are read as integers and cast without a range check, so any integer in
		// the sheet is accepted.
		_sortFilterElemental = (ElementalType)Convert.ToInt32(splitData[4]);
		// Rarity is kept as a plain int, unlike the other filter columns.
		_sortFilterRarity = Convert.ToInt32(splitData[5]);
		_sortFilterGrade = (CreatureGrade)Convert.ToInt32(splitData[6]);
		_sortFilterRace = (SortRace)Convert.ToInt32(splitData[7]);
	}

	public int no { get { return _no; } }
	public int collectionCreatureNo { get { return _collectionCreatureNo; } }
	public int collectionSort { get { return _collectionSort; } }
	public int collectionOnFunction { get { return _collectionOnFunction; } }
	public ElementalType sortFilterElemental { get { return _sortFilterElemental; } }
	public int sortFilterRarity { get { return _sortFilterRarity; } }
	public CreatureGrade sortFilterGrade { get { return _sortFilterGrade; } }
	public SortRace sortFilterRace { get { return _sortFilterRace; } }
}
