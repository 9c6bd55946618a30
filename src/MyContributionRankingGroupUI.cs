/*
 * Shows the player's own row in the personal contribution ranking: the rank as a medal or a
 * number, the nickname, player rank, damage score, a tip text and a portrait of the leader
 * creature. SetMyRaidRankingData fills it from a server row. SetDefaultMyRaidRankingData fills it
 * from local player data when the player is not in the list. OnInit must run first, since both
 * setters use the widgets it caches.
 */
using UnityEngine;

namespace Creatures
{
	public class MyContributionRankingGroupUI : UIBaseObject
	{
		UILabel			_labelRanking;
		UISprite		_sprMealIcon;
		UILabel			_labelNickName;
		UILabel			_labelRank;
		UILabel			_labelRaidScore;
		UILocalize		_uiLocalizeTip;

		UISprite		_sprUserCreatureIcon;
		UISprite		_sprMaxRairity;
		UISprite		_sprRairity;

		public override void OnInit()
		{
			// Each widget is taken by its Parts value as an index into the list that
			// UI.GetUIChildList returns for that type.
			_labelRanking = UI.GetUIChildList<UILabel>( this.gameObject )[(int)Parts.Label_Ranking];
			_sprMealIcon = UI.GetUIChildList<UISprite>( this.gameObject )[(int)Parts.MedalIcon];
			_labelNickName = UI.GetUIChildList<UILabel>( this.gameObject )[(int)Parts.Label_NickName];
			_labelRank = UI.GetUIChildList<UILabel>( this.gameObject )[(int)Parts.Label_Rank];
			_labelRaidScore = UI.GetUIChildList<UILabel>( this.gameObject )[(int)Parts.Label_RaidScore];
			_uiLocalizeTip = UI.GetUIChildList<UILocalize>( this.gameObject )[(int)Parts.Localize_Tip];

			// The portrait has its own child lists, indexed by PortraitParts.
			GameObject portraitObj = UI.GetUIChildList<GameObject>( this.gameObject )[ (int)Parts.Portrait ];
			_sprUserCreatureIcon = UI.GetUIChildList<UISprite>( portraitObj )[ (int)PortraitParts.CreatureIcon ];
			_sprMaxRairity = UI.GetUIChildList<UISprite>( portraitObj )[ (int)PortraitParts.MaxRairityImg ];
			_sprRairity = UI.GetUIChildList<UISprite>( portraitObj )[ (int)PortraitParts.RairityImg ];
		}

		/// <summary>
		/// These values are list indexes, not a count, and no member uses 4.
		/// </summary>
		enum Parts
		{
			Label_Ranking		= 1,		//랭킹
			MedalIcon			= 2,
			Label_NickName		= 3,		//닉네임
			Label_Rank			= 5,		//랭크
			Label_RaidScore		= 6,		//기여도 점수
			Portrait			= 7,		//크리처 초상화
			Localize_Tip		= 8,		//Tip 표시
		}

		enum PortraitParts
		{
			CreatureIcon,
			MaxRairityImg,
			RairityImg,
		}

		public void SetMyRaidRankingData( creatures.Response.UserRaidRankInfo info, bool curWeekUserRanking )
		{
			// Rankings 1 to 3 show a medal sprite instead of a number. For example, ranking 2
			// gives "img_SimpleInfo_Rank_02". Any other value, including 0 or a negative one,
			// shows the plain number.
			if (info.ranking >= 1 && info.ranking <= 3)
			{
				_sprMealIcon.enabled = true;
				_sprMealIcon.spriteName = string.Format( "img_SimpleInfo_Rank_{0:D2}", info.ranking );
				_labelRanking.enabled = false;
			}
			else
			{
				_sprMealIcon.enabled = false;
				_labelRanking.enabled = true;
				_labelRanking.text = info.ranking.ToString();
			}
			_labelNickName.text = info.nickname;
			_labelRank.text = string.Format( "Rank. {0}", info.rank );
			_labelRaidScore.text = info.damage.ToString();

			// Tip Localize
			if( curWeekUserRanking )
				_uiLocalizeTip.value = "Cont_DamageRankNotify";
			else
				_uiLocalizeTip.value = "Cont_DamageRankNotify2";

			// The portrait sprite, the rarity star and the max-rarity star all come from the
			// leader creature's table id. The max-rarity sprite name is padded to two digits, so 5
			// gives "maxraritystar_05".
			Util.ATLAS.ChangeAtlasWithSprite( _sprUserCreatureIcon, TableCreature.GetPotraitAtlasName( info.leader_creature_data_id ), TableCreature.GetPortraitName( info.leader_creature_data_id ) );
			Util.ATLAS.ChangeAtlasWithSprite( _sprRairity, "PortraitAtlas_01", Util.GameContents.GetFixedStarImgNameForPortrait( TableCreature.GetGradeType( info.leader_creature_data_id ), TableCreature.GetRarity( info.leader_creature_data_id ) ) );
			Util.ATLAS.ChangeAtlasWithSprite( _sprMaxRairity, "PortraitAtlas_01", string.Format( "img_contents_portrait_maxraritystar_{0:D2}", TableCreature.GetMaxRarity( info.leader_creature_data_id ) ) );
		}

		public void SetDefaultMyRaidRankingData( bool curWeekUserRanking )
		{
			_sprMealIcon.enabled = false;
			_labelRanking.enabled = true;
			_labelRanking.text = "-";
			// With no server row, the nickname and rank come from StorageUser, and the ranking and
			// score show "-" and "0".
			_labelNickName.text = GSingleton<StorageUser>.instance.nickName;
			_labelRank.text = string.Format( "Rank. {0}", GSingleton<StorageUser>.instance.rank );
			_labelRaidScore.text = "0";

			// Tip Localize
			if (curWeekUserRanking)
				_uiLocalizeTip.value = "Cont_DamageRankNotify";
			else
				_uiLocalizeTip.value = "Cont_DamageRankNotify2";

			// The portrait uses the first creature of the current formation deck, so the deck must
			// hold at least one creature.
			Util.ATLAS.ChangeAtlasWithSprite( _sprUserCreatureIcon, TableCreature.GetPotraitAtlasName(FormationDeck.current.creaturesInDeck[0].tableIndex), TableCreature.GetPortraitName(FormationDeck.current.creaturesInDeck[0].tableIndex) );
			Util.ATLAS.ChangeAtlasWithSprite( _sprRairity, "PortraitAtlas_01", Util.GameContents.GetFixedStarImgNameForPortrait( TableCreature.GetGradeType(FormationDeck.current.creaturesInDeck[0].tableIndex), TableCreature.GetRarity(FormationDeck.current.creaturesInDeck[0].tableIndex) ) );
			Util.ATLAS.ChangeAtlasWithSprite( _sprMaxRairity, "PortraitAtlas_01", string.Format( "img_contents_portrait_maxraritystar_{0:D2}", TableCreature.GetMaxRarity(FormationDeck.current.creaturesInDeck[0].tableIndex) ) );
		}
	}
}
