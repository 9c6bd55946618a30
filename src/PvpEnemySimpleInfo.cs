/*
 * Shows one PvP opponent's ladder entry: nickname, rank, guild name, ladder points, league icon
 * and guild emblem. OnInitialize caches the widgets by part index. OnSetSimpleInfo clears them,
 * stores the LadderUserData in _currentLadderData and fills them, and Refresh replays that stored
 * data through SetSimpleInfo. EnablePvPEnemySimpleInfo rewrites the same fields from
 * _currentLadderData before showing or hiding three labels, so data must already have been set.
 */
using UnityEngine;

namespace Creatures
{
	public class PvpEnemySimpleInfo : SimpleInfoBase
	{
		/// <summary>
		/// The part indexes start at 4; these numbers are what GetPart resolves.
		/// </summary>
		public enum Parts
		{
			UserName			= 4,
			RankingValueLabel	= 5,
			GuildNameLabel		= 6,
			LadderValueLabel	= 7,
			RankIcon			= 8,
			GuildEmblem			= 9,
		}

		private UILabel		_rankingValueLabel;
		private UILabel		_userNameLabel;
		private UILabel		_guildNameLabel;
		private UILabel		_ladderValueLabel;
		private UISprite	_rankIcon;
		private UISprite	_guildEmblem;

		/// <summary>
		/// Kept after drawing so that Refresh and EnablePvPEnemySimpleInfo can redraw. It is null
		/// when the last data given was null.
		/// </summary>
		public LadderUserData _currentLadderData;

		#region SimpleInfoBase overrides.

		protected override void OnInitialize()
		{
			_userNameLabel		= GetPart<UILabel>(Parts.UserName);
			_rankingValueLabel	= GetPart<UILabel>(Parts.RankingValueLabel);
			_guildNameLabel		= GetPart<UILabel>(Parts.GuildNameLabel);
			_ladderValueLabel	= GetPart<UILabel>(Parts.LadderValueLabel);
			_rankIcon			= GetPart<UISprite>(Parts.RankIcon);
			_guildEmblem		= GetPart<UISprite>(Parts.GuildEmblem);
		}

		public void Refresh()
		{
			ResetSimpleInfo();
			// Redraws from the stored entry. The reset runs here and again inside OnSetSimpleInfo.
			SetSimpleInfo(_currentLadderData);
		}

		protected override void OnSetSimpleInfo(DataStructBase data)
		{
			ResetSimpleInfo();

			// A null entry passes the cast and returns after the reset, leaving the texts and rank
			// icon empty. Data of any other type throws.
			_currentLadderData = (LadderUserData)data;
			if(_currentLadderData == null)
				return;

			_userNameLabel.text		= _currentLadderData._nickName;
			_rankingValueLabel.text	= _currentLadderData._rank.ToString();
			_guildNameLabel.text	= _currentLadderData._guildName;
			_ladderValueLabel.text	= _currentLadderData._ladderPoint.ToString();
			_rankIcon.spriteName	= TableLeague.GetIconName(_currentLadderData._league);
			// The emblem number is padded to two digits, so icon 7 gives icon_guildicon_07 and
			// icon 12 gives icon_guildicon_12.
			_guildEmblem.spriteName	= string.Format("icon_guildicon_{0:D2}", _currentLadderData._guildIcon);
		}

		public void EnablePvPEnemySimpleInfo(bool flag)
		{
			_userNameLabel.text		= _currentLadderData._nickName;
			_rankingValueLabel.text	= _currentLadderData._rank.ToString();
			_guildNameLabel.text	= _currentLadderData._guildName;
			_ladderValueLabel.text	= _currentLadderData._ladderPoint.ToString();
			_rankIcon.spriteName	= TableLeague.GetIconName(_currentLadderData._league);
			_guildEmblem.spriteName	= string.Format("icon_guildicon_{0:D2}", _currentLadderData._guildIcon);
			
			// Only the name, rank and ladder labels follow the flag. The guild name, rank icon and
			// emblem keep their state.
			_userNameLabel.enabled		= flag;
			_rankingValueLabel.enabled	= flag;
			_ladderValueLabel.enabled	= flag;
		}

		public void ResetSimpleInfo()
		{
			// Clears every label and the rank icon; the guild emblem sprite is left as it was.
			_userNameLabel.text		= string.Empty;
			_rankingValueLabel.text	= string.Empty;
			_guildNameLabel.text	= string.Empty;
			_ladderValueLabel.text	= string.Empty;
			_rankIcon.spriteName	= string.Empty;
		}
		#endregion SimpleInfoBase overrides.
	}
}
