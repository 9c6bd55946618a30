/*
 * Shows one friend row of an invite list. InviteSNSFriendsSimpleInfoData carries the friend's name
 * and thumbnail path. InviteSNSFriendsSimpleInfo sets the name at once, loads the thumbnail in a
 * coroutine, and flips a check mark on each click.
 */
using UnityEngine;

namespace Creatures
{
	public class InviteSNSFriendsSimpleInfoData : DataStructBase
	{
		public bool _isCheckInvite;
		public string _friendName = string.Empty;
		public string _thumbNailPath = string.Empty;

		public InviteSNSFriendsSimpleInfoData(){}
	}
		
	public class InviteSNSFriendsSimpleInfo : SimpleInfoBase
	{
		private UITexture _uiTexThumbnail;
		private UILabel _labelUserName;
		private UISprite _sprCheckMark;
		private UIButton _buttonCheckInvite;

		private bool _isCheck = false;

		public enum Parts : int
		{
			Photo = 1,
			UserName,
			CheckMark,
		}

		protected override void OnInitialize ()
		{
			_uiTexThumbnail = GetPart<UITexture>(Parts.Photo);
			_labelUserName = GetPart<UILabel>(Parts.UserName);
			_sprCheckMark = GetPart<UISprite>(Parts.CheckMark);
			// The button comes from the same part as the check mark sprite, so tapping the mark
			// itself toggles it.
			_buttonCheckInvite = GetPart<UIButton>(Parts.CheckMark);

			EventDelegate.Add(_buttonCheckInvite.onClick, OnCheckInvite);

			// Rows start unchecked because _isCheck begins false.
			_sprCheckMark.enabled = _isCheck;
		}

		protected override void OnSetSimpleInfo (DataStructBase data)
		{
			InviteSNSFriendsSimpleInfoData profileData = data as InviteSNSFriendsSimpleInfoData;
			_labelUserName.text = profileData._friendName;

			// The texture is set once the download has finished.
			WWW www = new WWW(profileData._thumbNailPath);
			StartCoroutine(SetThumbnail(www));
		}

		private System.Collections.IEnumerator SetThumbnail(WWW www)
		{
			// Yielding the WWW object suspends the coroutine until the download is done, so the
			// texture read below is the finished one.
			yield return www;
			_uiTexThumbnail.mainTexture = www.texture;
		}

		private void OnCheckInvite()
		{
			// The choice lives only in this row's _isCheck, so two clicks bring it back to
			// unchecked.
			_isCheck = !_isCheck;
			_sprCheckMark.enabled = _isCheck;
		}
	}

}
