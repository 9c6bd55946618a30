/*
 * Carries one league table index for a season reward entry.
 */
using UnityEngine;

namespace Creatures
{
	public class PvPSeasonRewardData : DataStructBase
	{
		public int _tableIndex = -1;
		
		public PvPSeasonRewardData(int leagueTableId)
		{
			_tableIndex = leagueTableId;
		}
	}
}
