/*
 * Holds one parsed row of the creature mix table: seven tab-separated columns read by fixed
 * position, with the number in column 0, five integer columns after it, and an icon name in column
 * 6.
 */
using System;
using UnityEngine;

namespace Creatures
{
	public class TableCreatureMixData  
	{

		protected int _no = 0;

		protected int _requireCreatureLevel = 0;

		protected int _requireUpgradeTier = 0;

		protected int _requireSkillLevel = 0;

		protected int _resultRate = 0;

		protected int _remixResultRate = 0;

		protected string _creatureStoneIconName = "";


		/// <summary>
		/// Needs at least seven columns or indexing throws; integer columns go through
		/// Convert.ToInt32, which throws FormatException on non-numeric text.
		/// </summary>
		public TableCreatureMixData(string[] splitData)  
		{
			_no = System.Convert.ToInt32(splitData[0]);
			_requireCreatureLevel = System.Convert.ToInt32(splitData[1]);
			_requireUpgradeTier = System.Convert.ToInt32(splitData[2]);
			_requireSkillLevel = System.Convert.ToInt32(splitData[3]);
			_resultRate = System.Convert.ToInt32(splitData[4]);
			_remixResultRate = System.Convert.ToInt32(splitData[5]);
			_creatureStoneIconName = splitData[6];
		}
		 

		public int no { get { return _no; } }

		public int requireCreatureLevel { get { return _requireCreatureLevel; } }

		public int requireUpgradeTier { get { return _requireUpgradeTier; } }

		public int requireSkillLevel { get { return _requireSkillLevel; } }

		public int resultRate { get { return _resultRate; } }

		public int remixResultRate { get { return _remixResultRate; } }

		public string creatureStoneIconName { get { return _creatureStoneIconName; } }

	}
}
