using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The Facebook friends to invite, reached from InviteSNSFriendsListPopup once Facebook is
/// signed in: on opening it asks Facebook for the invitable friends and shows a row (photo,
/// name, check box) for each under part 999. A failed request shows Facebook's error.
/// </summary>
public class FacebookFriendListPopup : PopupBase
{
    private const int FriendListPart = 999;

    private GameObject _friendListParent;
    private List<GameObject> _rows = new List<GameObject>();

    public override void OnInitialize()
    {
        _friendListParent = GetPart<GameObject>(FriendListPart);
    }

    public override void OpenPopup(bool isIndependent)
    {
        base.OpenPopup(isIndependent);

        foreach (GameObject row in _rows)
        {
            Destroy(row);
        }

        _rows.Clear();
        FB.API("/me/invitable_friends?fields=name,picture", Facebook.HttpMethod.GET, ResultInvitableFriends);
    }

    private void ResultInvitableFriends(FBResult result)
    {
        if (false == string.IsNullOrEmpty(result.Error))
        {
            ClosePopup();
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("!", result.Error, false);
            return;
        }

        var dict = (Dictionary<string, object>)MJson.Deserialize(result.Text);

        foreach (Dictionary<string, object> entry in (List<object>)dict["data"])
        {
            var picture = (Dictionary<string, object>)((Dictionary<string, object>)entry["picture"])["data"];

            InviteSNSFriendsSimpleInfoData data = new InviteSNSFriendsSimpleInfoData();
            data._friendName = (string)entry["name"];
            data._thumbNailPath = (string)picture["url"];

            GameObject row = ResourceLoader.CreatePrefab("UI/SimpleInfo/", "InviteSNSFriendsSimpleInfo", _friendListParent.transform);
            row.name = string.Format("{0:D3}_InviteSNSFriendsSimpleInfo", _rows.Count);
            row.GetComponent<InviteSNSFriendsSimpleInfo>().SetSimpleInfo(data);
            _rows.Add(row);
        }
    }
}
