/*
 * Shows one ladder ranking entry. LadderUserData copies a player's rank, league, guild and score
 * from either of two server response types. LadderSimpleInfo writes those fields into cached
 * labels and sprites and gives the local player's row its own background. Each draw clears the
 * text labels first and stops early on null data.
 */
using UnityEngine;

namespace Creatures
{
    public class LadderUserData : DataStructBase
    {
        public int _rank;
        
        public int _userId = -1;
        public int _leaderCreatureDataId = -1;
        public string _nickName = string.Empty;
        

        public string _guildName = string.Empty;
        public int _guildIcon = -1;

        public int _ranking;
        public int _ladderPoint;
        public int _league;

        /// <summary>
        /// The duel snapshot carries no leader creature id or ranking, so this constructor leaves
        /// them at -1 and 0.
        /// </summary>
        public LadderUserData(creatures.Response.DuelSnapshot.DuelerInfo duelerInfo)
        {
            _userId = duelerInfo.user_id;
            _guildName = duelerInfo.guild_name;
            _guildIcon = duelerInfo.guild_mark;
            _ladderPoint = duelerInfo.ladder_score;
            _league = duelerInfo.league;
            _nickName = duelerInfo.nickname;
            _rank = duelerInfo.rank;
        }

        /// <summary>
        /// Fills the same fields as the duel constructor, plus the leader creature id and the
        /// ranking.
        /// </summary>
        public LadderUserData(creatures.Response.UserInfo userinfo)
        {
            _userId = userinfo.user_id;
            _leaderCreatureDataId = userinfo.leader_creature_data_id;
            _guildName = userinfo.guild_name;
            _guildIcon = userinfo.guild_mark;
            _ladderPoint = userinfo.ladder_score;
            _league = userinfo.league;
            _nickName = userinfo.nickname;
            _rank = userinfo.rank;
            _ranking = userinfo.ranking;
        }
    }

    public class LadderSimpleInfo : SimpleInfoBase
    {
        /// <summary>
        /// Works only while the base _current holds a LadderSimpleInfo; a non-null object of
        /// another type makes the cast throw.
        /// </summary>
        public static LadderSimpleInfo current { get { return (LadderSimpleInfo)_current; } }

        /// <summary>
        /// Part keys start at zero in declaration order, so reordering the members changes which
        /// part each one fetches.
        /// </summary>
        public enum Parts
        {
            Backgroun,
            LeagueIcon,
            LadderRanking,
            UserNameLabel,
            RankLabel,
            GuildName,
            GuildIcon,
            LadderPoint,
        }
        
        // UI
        private UISprite        _backgroundSprite;
        private UILabel         _rankingLabel;
        private UISprite        _leagueIcon;
        private UILabel         _rankLabel;
        private UILabel         _userNameLabel;
        private UILabel         _guildNameLabel;
        private UISprite        _guildIcon;
        private UILabel         _ladderPoint;

        // Data
        public LadderUserData _currentData;
        /// <summary>
        /// Reads through _currentData, so a non-null entry must have been set first.
        /// </summary>
        public int userId { get { return _currentData._userId; } }
        protected override void OnInitialize()
        {
            _backgroundSprite   = GetPart<UISprite>(Parts.Backgroun);
            _rankingLabel       = GetPart<UILabel>(Parts.LadderRanking);
            _leagueIcon         = GetPart<UISprite>(Parts.LeagueIcon);
            _rankLabel          = GetPart<UILabel>(Parts.RankLabel);
            _userNameLabel      = GetPart<UILabel>(Parts.UserNameLabel);
            _guildNameLabel     = GetPart<UILabel>(Parts.GuildName);
            _guildIcon          = GetPart<UISprite>(Parts.GuildIcon);
            _ladderPoint        = GetPart<UILabel>(Parts.LadderPoint);
        }

        /// <summary>
        /// Clears the labels, then passes the cached entry back to the base SetSimpleInfo.
        /// </summary>
        public void Refresh()
        {
            ResetSimpleInfo();
            SetSimpleInfo(_currentData);
        }

        protected override void OnSetSimpleInfo(DataStructBase data)
        {

            ResetSimpleInfo();

            _currentData = (LadderUserData)data;
            if (_currentData == null)
            {
                return;
            }

            _userId = _currentData._userId;
            
            // Comparing the entry with the stored local user id picks the highlighted background
            // for the player's own row.
            if(userId == GSingleton<StorageUser>.instance.userId)
            {
                // 본인
                _backgroundSprite.spriteName = "img_simpleinfo_02_my";
            }
            else
            {
                // 본인 아님
                _backgroundSprite.spriteName = "img_simpleinfo_02";
            }

            _rankingLabel.text = _currentData._ranking.ToString();
            _leagueIcon.spriteName = TableLeague.GetIconName(_currentData._league);

            _rankLabel.text = Util.Text.StringFormat("Rank. ", _currentData._rank.ToString());
            _userNameLabel.text = _currentData._nickName;

            _guildNameLabel.text = _currentData._guildName;
            
            string iconName = string.Empty;
            // Only a positive guild mark gets a sprite. The format {0:D2} pads to two digits, so
            // mark 7 becomes icon_guildicon_07, while 0 or the default -1 leaves the sprite name
            // empty.
            if (0 < _currentData._guildIcon)
            {
                iconName = string.Format("icon_guildicon_{0:D2}", _currentData._guildIcon);
            }
            _guildIcon.spriteName = iconName;

            _ladderPoint.text = _currentData._ladderPoint.ToString();
        }


        /// <summary>
        /// Clears only the four text labels; the sprites and the rank label keep their values until
        /// the next non-null draw.
        /// </summary>
        public void ResetSimpleInfo()
        {
            _userNameLabel.text = string.Empty;
            _rankingLabel.text = string.Empty;
            _guildNameLabel.text = string.Empty;
            _ladderPoint.text = string.Empty;
        }
    }
}
