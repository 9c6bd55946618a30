/*
 * Fills a guild summary row from GuildSimpleData: mark sprite, name, master, member count against
 * the level's maximum, public or private text, level, and up to two ability icons. Each set first
 * blanks the text fields through ResetSimpleInfo, and disabling the object blanks them again. The
 * join button is given the click list of the base info button. SetSimpleInfoFuncUnit reads
 * _joinButton, so it depends on OnInitialize having found the parts.
 */
using UnityEngine;

namespace Creatures
{
	public class GuildSimpleInfo : SimpleInfoBase
	{
		public static GuildSimpleInfo current
		{
			get{ return _current as GuildSimpleInfo; }
		}

		private UISprite _guildMarkImage;
		private UILabel _guildNameLabel;
		private UISprite _masterLeagueIcon;
		private UILabel _masterNameLabel;
		private UILabel _memberLabel;
		private UILabel _isPublicLabel;
		private UIButton _joinButton;

		public GuildSimpleData _currentGuildData;

		private UILabel _guildLevel;
		private UISprite _ability1st;
		private UISprite _ability2nd;

		public enum Parts{
			GuildMarkImage = 1,
			GuildName,
			MasterLeagueIcon,
			MasterName,
			Member,
			isPublic,
			JoinButton,
			/// <summary>
			/// Numbering jumps to 10 here, so GuildLevel, Ability1st and Ability2nd map to parts
			/// 10, 11 and 12.
			/// </summary>
			GuildLevel = 10,
			Ability1st,
			Ability2nd
		}

		void OnDisable()
		{
			ResetSimpleInfo();
		}

		//초기화.
		protected override void OnInitialize ()
		{
			_guildMarkImage = GetPart<UISprite>(Parts.GuildMarkImage);
			_guildNameLabel = GetPart<UILabel>(Parts.GuildName);
			_masterLeagueIcon = GetPart<UISprite>(Parts.MasterLeagueIcon);
			_masterNameLabel = GetPart<UILabel>(Parts.MasterName);
			_memberLabel = GetPart<UILabel>(Parts.Member);
			_isPublicLabel = GetPart<UILabel>(Parts.isPublic);
			_joinButton = GetPart<UIButton>(Parts.JoinButton);

			_guildLevel = GetPart<UILabel>(Parts.GuildLevel);
			_ability1st = GetPart<UISprite>(Parts.Ability1st);
			_ability2nd = GetPart<UISprite>(Parts.Ability2nd);
		}

		//정보 갱신.
		public void Refresh()
		{
			// Passes the stored _currentGuildData back through SetSimpleInfo so the row is redrawn
			// from the same data.
			SetSimpleInfo(_currentGuildData);
		}

		protected override void OnSetSimpleInfo (DataStructBase data)
		{
			_currentGuildData = data as GuildSimpleData;
			ResetSimpleInfo();

			// If the data is null or is not a GuildSimpleData, the row stays blank after the reset
			// above.
			if(_currentGuildData == null){
				return;
			}

			// D2 pads the mark to two digits, so mark 3 gives icon_guildicon_03 while 123 stays
			// icon_guildicon_123.
			_guildMarkImage.spriteName = string.Format("icon_guildicon_{0:D2}", _currentGuildData._mark);
			_guildNameLabel .text = _currentGuildData._name;
			_masterNameLabel.text = _currentGuildData._masterName.ToString();
			_memberLabel.text = Util.Localize.GetLocalizeText("GuildMemberCount", _currentGuildData._memberCount, TableGuildLevel.GetMemberMaxCount(_currentGuildData._guildLevel));
			string privateMessage = string.Empty;
			if(_currentGuildData._isPublic == true){
				privateMessage = Localization.Get("PUBLIC");
			}else{
				privateMessage = Localization.Get("PRIVATE");
			}
			_isPublicLabel.text = privateMessage;

			_guildLevel.text = Util.Text.StringFormat("LV.", _currentGuildData._guildLevel.ToString());

			//1st Ability
			bool passResult = TableGuildAbility.GetSheet().ContainsKey(_currentGuildData._ability1st);
			// An ability id that is not in the ability sheet hides its icon. An id that is present
			// shows the icon name the table returns for it.
			if(passResult == true){
				_ability1st.gameObject.SetActive(true);
				_ability1st.spriteName = TableGuildAbility.GetAbilityicon(_currentGuildData._ability1st);
			}else{
				_ability1st.gameObject.SetActive(false);
			}
			//2nd Ability
			passResult = TableGuildAbility.GetSheet().ContainsKey(_currentGuildData._ability2nd);
			if(passResult == true){
				_ability2nd.gameObject.SetActive(true);
				_ability2nd.spriteName = TableGuildAbility.GetAbilityicon(_currentGuildData._ability2nd);
			}else{
				_ability2nd.gameObject.SetActive(false);
			}

		}

		public override void SetSimpleInfoFuncUnit (EventDelegate.Callback func)
		{
			base.SetSimpleInfoFuncUnit (func);
			_joinButton.onClick.Clear();
			// After clearing its own entries, the join button takes the very list object of
			// _infoFuncButton. Both buttons then run the callbacks the base call set up.
			_joinButton.onClick = _infoFuncButton.onClick;
		}
		
		public void ResetSimpleInfo()
		{
			// Clears only the mark and the four text labels. The level and ability icons keep
			// their last values until the next non-null set overwrites them.
			_guildMarkImage.spriteName = null;
			_guildNameLabel.text = string.Empty;
			_masterNameLabel.text = string.Empty;
			_memberLabel.text = string.Empty;
			_isPublicLabel.text = string.Empty;
		}
	
	}
}
