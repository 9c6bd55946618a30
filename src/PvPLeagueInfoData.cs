/*
 * Carries one league table index, read by PvPLeagueInfoSimpleInfo.
 */
using UnityEngine;

namespace Creatures
{
	public class PvPLeagueInfoData : DataStructBase
	{
		public int _tableIndex = -1;
		
		public PvPLeagueInfoData(int leagueTableId)
		{
			_tableIndex = leagueTableId;
		}
	}
}
