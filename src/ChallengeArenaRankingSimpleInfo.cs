/*
 * Draws one row of the challenge arena ranking from an ArenaRankingData. OnInitialize caches three
 * background sprites and six labels. OnSetSimpleInfo gives the row its own name tint and
 * background sprites when its userId equals StorageUser's userId, then writes ranking, rank, name,
 * kills, wave and score as text.
 */
using UnityEngine;


namespace Creatures
{
	// 챌린지 아레나 리스트 표시.
	
	public class ChallengeArenaRankingSimpleInfo : SimpleInfoBase
	{
		
		/// <summary>
		/// No member has the value 8, and the score label is part 9, so these numbers must match
		/// the part indices set up in the prefab.
		/// </summary>
		enum Parts
		{
			UserNameBackground 		= 0,
			RankingBackground		= 1,
			SimpleInfoBackground	= 2,
			RankingLabel			= 3,
			RankLabel				= 4,
			NameLabel				= 5,
			KillLabel				= 6,
			WaveLabel				= 7,
			ScoreLabel				= 9,
			InfoButton				= 10,
		}
		
		public static ChallengeArenaRankingSimpleInfo current	{
			get 
			{ 
				return (ChallengeArenaRankingSimpleInfo)_current; 
			}
		}
		
		/// <summary>
		/// The first tint marks the row of the user held in StorageUser; the second is used for
		/// every other row.
		/// </summary>
		Color _myColor = new Color32 (178, 178, 178, 255);
		Color _userColor = new Color32 (144, 127, 103, 255);
		
		UISprite _userNameBG;
		UISprite _rankingBG;
		UISprite _simpleInfoBG;
		UILabel _userRanking;
		UILabel _userRank;
		UILabel _userName;
		UILabel _userKill;
		UILabel _userWave;
		UILabel _userScore;
		
		protected override void OnInitialize ()
		{
			_userNameBG = GetPart<UISprite> (Parts.UserNameBackground);
			_rankingBG = GetPart<UISprite> (Parts.RankingBackground);
			_simpleInfoBG = GetPart<UISprite> (Parts.SimpleInfoBackground);
			_userRanking = GetPart<UILabel> (Parts.RankingLabel);
			_userRank = GetPart<UILabel> (Parts.RankLabel);
			_userName = GetPart<UILabel> (Parts.NameLabel);
			_userKill = GetPart<UILabel> (Parts.KillLabel);
			_userWave = GetPart<UILabel> (Parts.WaveLabel);
			_userScore = GetPart<UILabel> (Parts.ScoreLabel);

		}
		
		protected override void OnSetSimpleInfo (DataStructBase pure)
		{
			ArenaRankingData challengeArenaRankingData = (ArenaRankingData)pure;
			
			// Stores the id in the _userId field inherited from the base class, which this type
			// does not declare.
			_userId = challengeArenaRankingData.userId;
			
			if (challengeArenaRankingData.userId == GSingleton<Creatures.StorageUser>.instance.userId) {
				_userNameBG.color = _myColor;
				_rankingBG.spriteName = "img_challengeReward_bg_04";
				_simpleInfoBG.spriteName = "img_challengeReward_bg_03";
			} else {
				_userNameBG.color = _userColor;
				_rankingBG.spriteName = "img_challengeReward_bg_02";
				_simpleInfoBG.spriteName = "img_challengeReward_bg_01";				
			}
			
			_userRanking.text = challengeArenaRankingData.userRanking.ToString ();
			_userRank.text = challengeArenaRankingData.userRank.ToString ();
			_userName.text = challengeArenaRankingData.userName;
			_userKill.text = challengeArenaRankingData.userKill.ToString ();
			_userWave.text = challengeArenaRankingData.userWave.ToString ();

			_userScore.text = challengeArenaRankingData.userScore.ToString ();
		
		}
	}
}
