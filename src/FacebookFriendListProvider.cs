/*
 * Gathers the player's Facebook friends and reports them to the game server as a chain of
 * callbacks. LoginForFriendList opens a wait collider, stores the caller's callback and starts a
 * platform login. On success, the player's own Facebook id is sent with FACEBOOK_LOGIN. The reply
 * saves the account and starts paging through the Graph API friends list. Pages are added to
 * _friendIdList until no next page is reported. The ids are then sent with the same command, and
 * the stored callback runs after the server answers. _nextOffset and _updateFriendListFunc carry
 * state between these steps.
 */
using UnityEngine;
using System.Collections.Generic;

using Facebook.MiniJSON;

namespace Creatures {
    public class FacebookFriendListProvider : FriendListProvider
    {
        /// <summary>
        /// A page number, not an item offset; RequestFacebookFriends multiplies it by the page
        /// size.
        /// </summary>
        int _nextOffset = 0;
        VoidCallback _updateFriendListFunc;
    
        public FacebookFriendListProvider() {
        }

        /// <summary>
        /// Linked means AccountInfo holds a non-empty Facebook id for the friend list.
        /// </summary>
        public override bool IsLinkedState() {
            return !string.IsNullOrEmpty(Creatures.GSingleton<Creatures.AccountInfo>.instance.facebookIdForFriendList);
        }

        public override void LoginForFriendList(VoidCallback updateFuncForFriendList) {
            AccountPlatform platform = AccountManager.GetAccountPlatform(creatures.Request.SnsType.FACEBOOK);
            // Without a Facebook platform, it returns before opening the collider or storing the
            // callback.
            if (platform == null) {
                return;
            }
            WaitCollider.Open(AccountManager.ACCOUNT_PROC_COLLIDER_KEY);
            _updateFriendListFunc = updateFuncForFriendList;
            platform.PlatformLoginForFriendList(DoLoginSucceedForFriendList);
        }

        void DoLoginSucceedForFriendList() {
            // An empty id stops the chain here, so the stored callback is not run.
            if (string.IsNullOrEmpty(Creatures.GSingleton<Creatures.AccountInfo>.instance.facebookIdForFriendList)) {
                Debug.LogError(" Err> Facebook ID for Friend List is null or empty");
                return;
            }

            Creatures.NetHandler handler = Creatures.NetSingleton<Creatures.GameNetHandler_Clone>.instance;
            creatures.Request req = new creatures.Request();
            // Convert.ToUInt64 throws FormatException if the stored id is not numeric.
            req.facebook_id = System.Convert.ToUInt64(Creatures.GSingleton<Creatures.AccountInfo>.instance.facebookIdForFriendList);
            handler.Send(creatures.C2S_Command.FACEBOOK_LOGIN, req, ResponseFBFriendLogin, true);
        }
        
        void ResponseFBFriendLogin(creatures.Response msg)
        {
            // A positive remain_time means the server refused; the seconds are shown as HH:MM:SS,
            // for example 3725 gives 01:02:05.
            if (0 < msg.remain_time) {
                string iationString = Localization.Get("Cont_FailConnectFacebookFriend");
                System.TimeSpan timespan = new System.TimeSpan(0, 0, (int)msg.remain_time);
                iationString = Util.Text.StringFormat( new string[]{iationString, "\n", timespan.Hours.ToString("00"), ":", timespan.Minutes.ToString("00"), ":", timespan.Seconds.ToString("00")});
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_FailConnectFacebookFriend", iationString);
            } else {
                // Saves the account, including the friend Facebook id, then restarts paging from
                // page 0.
                Creatures.GSingleton<Creatures.AccountInfo>.instance.WriteUserAccount();
                _nextOffset = 0;
                RequestFacebookFriends(_nextOffset);
            }
        }

        void RequestFacebookFriends(int offset) {
            if (offset < 0) {
                WaitCollider.Close(AccountManager.ACCOUNT_PROC_COLLIDER_KEY);
                Debug.LogError(" Err> invalid friends offset : " + ToString());
                return;
            }
            // Page 0 starts a fresh list; later pages only add to it.
            if (offset == 0) {
                _friendIdList.Clear();
            }
            // The next page number is stored before the request so that ResultFriends can continue
            // from it.
            _nextOffset = offset + 1;
            // The item offset is page times page size; with a page size of 25, page 2 asks from
            // item 50.
            FB.API("/me/friends?fields=id,name&limit=" + DEFAULT_FRIENDS_PAGE_SIZE + "&offset=" + (offset * DEFAULT_FRIENDS_PAGE_SIZE), Facebook.HttpMethod.GET, ResultFriends);	
        }

        void ResultFriends(FBResult result)
        {
            if (string.IsNullOrEmpty(result.Error)) {
                ulong fid =0;

                var dict = MJson.Deserialize(result.Text) as Dictionary<string, object>;
                List<object> data = (List<object>) dict["data"];
                
                for (int i = 0; i < data.Count; i++) {
                    Dictionary<string, object> entry = (Dictionary<string, object>) data[i];        
                    // Ids that fail to parse are logged and skipped; the rest of the page is still
                    // collected.
                    if (ulong.TryParse((string)entry["id"], out fid))
                    {
                        _friendIdList.Add(fid);
                    } else {
                        Debug.LogError(" Err> ulong parse failed... : " + entry["id"]);
                    }
                }
                
                object pagingValue;
                // Another page is requested only when the response's paging object has a "next"
                // entry; otherwise the collected list is sent.
                Dictionary<string, object> paging = dict.TryGetValue("paging", out pagingValue) ? pagingValue as Dictionary<string, object> : null;
                if (paging != null && paging.ContainsKey("next")) {
                    RequestFacebookFriends(_nextOffset);
                } else {
                    SendFacebookFriendList();
                }
                
            } else {
                // On a Graph API error, it closes the collider and shows the raw error text.
                WaitCollider.Close(AccountManager.ACCOUNT_PROC_COLLIDER_KEY);
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("!", result.Error);
            }
        }
        
        void SendFacebookFriendList() {
            // With no friends collected, the server call is skipped and the callback runs straight
            // away.
            if (_friendIdList.Count > 0) {
                Creatures.NetHandler handler = Creatures.NetSingleton<Creatures.GameNetHandler_Clone>.instance;
                creatures.Request req = new creatures.Request();
                req.facebook_ids = new List<ulong>();
                req.facebook_id = System.Convert.ToUInt64(Creatures.GSingleton<Creatures.AccountInfo>.instance.facebookIdForFriendList);

                for (int i = 0; i < _friendIdList.Count; i++) {
                    req.facebook_ids.Add(_friendIdList[i]);
                }
                // Uses the same command as the login step, now with the friend ids attached.
                handler.Send(creatures.C2S_Command.FACEBOOK_LOGIN, req, RecvFacebookFriendList, true);
            } else {
                if (_updateFriendListFunc != null) {
                    _updateFriendListFunc();
                }
            }
        }
        
        void RecvFacebookFriendList(creatures.Response msg) {
            // Same refusal handling as ResponseFBFriendLogin; the callback runs only when
            // remain_time is 0 or less.
            if (0 < msg.remain_time) {
                string iationString = Localization.Get("Cont_FailConnectFacebookFriend");
                System.TimeSpan timespan = new System.TimeSpan(0, 0, (int)msg.remain_time);
                iationString = Util.Text.StringFormat( new string[]{iationString, "\n", timespan.Hours.ToString("00"), ":", timespan.Minutes.ToString("00"), ":", timespan.Seconds.ToString("00")});
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_FailConnectFacebookFriend", iationString);
            } else {
                if (_updateFriendListFunc != null) {
                    _updateFriendListFunc();
                }
            }
        }
    }
}
