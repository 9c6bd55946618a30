/*
 * Holds one row of arena ranking data as a plain record with no logic of its own. The constructor
 * takes all eight values in a fixed order, and each property reads or replaces its backing field
 * without checks. ChallengeArenaRankingSimpleInfo casts its DataStructBase argument to this type
 * and copies the values into labels, except userTime, which it never shows.
 */
using UnityEngine;



namespace Creatures
{
	// 챌린지 아레나 리스트 표시.
	
	public class ArenaRankingData :
		DataStructBase
	{
		
		/// <summary>
		/// userId is compared against StorageUser's userId to decide whether the row gets the
		/// highlighted style.
		/// </summary>
		private int _userId;
		private int _userRanking;
		private int _userRank;
		private string _userName;
		private int _userKill;
		private int _userWave;
		private int _userTime;
		private int _userScore;
		
		/// <summary>
		/// Arguments are positional and mostly int, so swapping two of them (for example kill and
		/// wave) still compiles but shows wrong values.
		/// </summary>
		public ArenaRankingData(int userId, int userRanking, int userRank, string userName, int userKill, int userWave, int userTime, int userScore)
		{
			_userId = userId;
			_userRanking = userRanking;
			_userRank = userRank;
			_userName = userName;
			_userKill = userKill;
			_userWave = userWave;
			_userTime = userTime;
			_userScore = userScore;
		}

		public int userId
		{
			get { return _userId; }
			set { _userId = value; }
		}

		public int userRanking
		{
			get { return _userRanking; }
			set { _userRanking = value; }
		}
		
		public int userRank
		{
			get { return _userRank; }
			set { _userRank = value; }
		}
		
		public string userName
		{
			get { return _userName; }
			set { _userName = value; }
		}
		
		public int userKill
		{
			get { return _userKill; }
			set { _userKill = value; }
		}
		
		public int userWave
		{
			get { return _userWave; }
			set { _userWave = value; }
		}
		
		public int userTime
		{
			get { return _userTime; }
			set { _userTime = value; }
		}
		
		public int userScore
		{
			get { return _userScore; }
			set { _userScore = value; }
		}
	}
}
