/*
 * Friend-invite popup offering Facebook and, only in the VNM service, Zalo. The Facebook button
 * routes by service nation: VNM and SEA use a native invite, PG opens the friend list popup
 * directly, and any other nation goes through FB.Init, a login if needed, and then the friend list
 * popup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{
	public class InviteSNSFriendsListPopup : PopupBase 
	{
		enum Parts
		{
			Btn_Facebook = 0,
			Btn_Zalo,
		}

		UIButton _buttonFacebook;
		UIButton _buttonZalo;

		List<string> _selectedUserNames = new List<string>();

		public List<string> selectedUserNames { get { return _selectedUserNames; } }

		public override void OnInitialize()
		{
			_buttonFacebook = base.GetPart<UIButton>((int)Parts.Btn_Facebook);
			EventDelegate.Add (_buttonFacebook.onClick, new EventDelegate.Callback (OnClickFacebook));

			_buttonZalo = base.GetPart<UIButton>((int)Parts.Btn_Zalo);
			EventDelegate.Add (_buttonZalo.onClick, new EventDelegate.Callback (OnClickZalo));

			// VNM 이 아닌 버전은 Zalo 버튼 비활성.
			if (CreaturesConfig.serviceNation != ServiceNations.VNM)
           	{
				// With Zalo hidden, the Facebook button is moved to x 0 in world space.
				Vector3 pos = _buttonFacebook.transform.position;
				pos.x = 0f;
				_buttonFacebook.transform.position = pos;
				_buttonZalo.gameObject.SetActive (false);
			}
		}

		public override void OpenPopup(bool isIndependent = true)
		{
			base.OpenPopup (isIndependent);

			// The native invite setup runs on each open for VNM and SEA, the same nations whose
			// Facebook button uses the native invite.
			if (CreaturesConfig.serviceNation == ServiceNations.VNM 
				|| CreaturesConfig.serviceNation == ServiceNations.SEA)
			{
				ServiceModule.NativeLog (" Log> Open Invite Friends Popup");
				OblerexNativeProxy.InitializeOpenInviteFriendsPopup ();
			}
		}


		// Invite Friend
		void OnClickFacebook()
		{
			if (CreaturesConfig.serviceNation == ServiceNations.VNM 
				|| CreaturesConfig.serviceNation == ServiceNations.SEA) 
			{
				OblerexNativeProxy.InviteFriendsFacebook ();
			}
			else if (CreaturesConfig.serviceNation == ServiceNations.PG) 
			{
				OpenFacebookFriendListPopup ();
			}
			else 
			{
				FacebookLogin ();
			}
		}

		void OnClickZalo()
		{
			OblerexNativeProxy.InviteFriendsZalo ();
		}

		// FB 리스트 이용 시
		void FacebookLogin()
		{
			FB.Init (OnInitComplete);
		}

		void OnInitComplete()
		{
			// Already Login Caching.
			if (FB.IsLoggedIn) 
			{
				OpenFacebookFriendListPopup ();
			}
			// Need Login
			else 
			{
				// Reached only when not already logged in; the login asks for the user_friends
				// permission and reports to LoginCallBack.
				FB.Login ("user_friends", LoginCallBack);
			}

		}

		void LoginCallBack (FBResult result)
		{
			if (result.Error != null) 
				Debug.Log (" >>> Error : " + result.Error);
			else if (!FB.IsLoggedIn)
				Debug.Log (" >>> Login Cancelled by Player");
			else 
			{
				Debug.Log (" >>> Login was Successful!");
				OpenFacebookFriendListPopup ();
			}
		}

		void OpenFacebookFriendListPopup()
		{
			// This popup closes before the friend list popup opens.
			ClosePopup ();
			FacebookFriendListPopup popup = (FacebookFriendListPopup)GetPopup (PopupUINo.FacebookFriendListPopup);
			popup.OpenPopup (false);
		}
	}
}
