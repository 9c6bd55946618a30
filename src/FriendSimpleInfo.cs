using UnityEngine;
using Creatures;
using creatures;

/// <summary>
/// Friend row of the friend tabs: leader portrait, nickname and rank, and the buttons of the list
/// it stands in, told by the net type its data was tagged with: gift and battle (GET_FRIENDS),
/// friend request (GET_RECOMMEND_FRIENDS), cancel of a sent request (GET_REQUEST_FRIEND_LIST),
/// accept or reject (GET_RESPONSE_FRIEND_LIST) and remove (CHEAT, the remove list).
/// </summary>
public class FriendSimpleInfo : SimpleInfoBase
{
    private enum Parts
    {
        Background = 0,
        PortraitPos,
        NickName,
        Rank,
        GiftButton,
        BattleButton,
        RequestButton,
        CancelButton,
        AcceptButton,
        RejectButton,
        RemoveButton,
    }

    private IconPortrait _portrait;
    private UILabel _nickName;
    private UILabel _rank;
    private UIButton _giftButton;
    private UIButton _battleButton;
    private UIButton _requestButton;
    private UIButton _cancelButton;
    private UIButton _acceptButton;
    private UIButton _rejectButton;
    private UIButton _removeButton;

    private FriendSimpleData _friend;
    private System.Action<int> _battleFunc;
    private EventDelegate.Callback _endAction;

    protected override void OnInitialize()
    {
        _portrait = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", GetPart<GameObject>(Parts.PortraitPos).transform).GetComponent<IconPortrait>();
        _nickName = GetPart<UILabel>(Parts.NickName);
        _rank = GetPart<UILabel>(Parts.Rank);

        _giftButton = GetPart<UIButton>(Parts.GiftButton);
        EventDelegate.Add(_giftButton.onClick, () => Send(C2S_Command.PRESENT_FRIEND, ResponseGift));
        _battleButton = GetPart<UIButton>(Parts.BattleButton);
        EventDelegate.Add(_battleButton.onClick, OnBattle);
        _requestButton = GetPart<UIButton>(Parts.RequestButton);
        EventDelegate.Add(_requestButton.onClick, () => Send(C2S_Command.REQUEST_FRIEND, ResponseRequest));
        _cancelButton = GetPart<UIButton>(Parts.CancelButton);
        EventDelegate.Add(_cancelButton.onClick, () => Send(C2S_Command.DELETE_REQUEST_FRIEND, ResponseEnd));
        _acceptButton = GetPart<UIButton>(Parts.AcceptButton);
        EventDelegate.Add(_acceptButton.onClick, () => Send(C2S_Command.RESPONSE_FRIEND_ACCEPT, ResponseEnd));
        _rejectButton = GetPart<UIButton>(Parts.RejectButton);
        EventDelegate.Add(_rejectButton.onClick, () => Send(C2S_Command.RESPONSE_FRIEND_REJECT, ResponseEnd));
        _removeButton = GetPart<UIButton>(Parts.RemoveButton);
        EventDelegate.Add(_removeButton.onClick, ConfirmRemove);
    }

    protected override void OnSetSimpleInfo(DataStructBase data)
    {
        _friend = (FriendSimpleData)data;
        _userId = _friend.userID;

        if (0 < _friend.leaderCreatureTableID)
        {
            _portrait.SetPortraitFromTableIndex(_friend.leaderCreatureTableID);
        }

        _nickName.text = _friend.nickName;
        _rank.text = "Rank. " + _friend.userRank;

        C2S_Command netType = _friend.netType;
        _giftButton.gameObject.SetActive(C2S_Command.GET_FRIENDS == netType);
        _battleButton.gameObject.SetActive(C2S_Command.GET_FRIENDS == netType);
        _requestButton.gameObject.SetActive(C2S_Command.GET_RECOMMEND_FRIENDS == netType);
        _cancelButton.gameObject.SetActive(C2S_Command.GET_REQUEST_FRIEND_LIST == netType);
        _acceptButton.gameObject.SetActive(C2S_Command.GET_RESPONSE_FRIEND_LIST == netType);
        _rejectButton.gameObject.SetActive(C2S_Command.GET_RESPONSE_FRIEND_LIST == netType);
        _removeButton.gameObject.SetActive(C2S_Command.CHEAT == netType);

        // A gift can go again once the present time has passed the reset time, or when none was
        // ever sent; the same test as the send-all button of the friend list.
        _giftButton.isEnabled = _friend.presentTime >= TableInitData.GetFriendPresentResetTime(1) || _friend.presentTime <= 0;
    }

    /// <summary>
    /// The battle button asks func to start a friendly match with this friend.
    /// </summary>
    public void SetBattle(System.Action<int> func)
    {
        _battleFunc = func;
    }

    /// <summary>
    /// func runs after this row's cancel, accept, reject or remove is done; the lists reload with
    /// it.
    /// </summary>
    public void SetEndAction(EventDelegate.Callback func)
    {
        _endAction = func;
    }

    /// <summary>
    /// After a gift to every friend, no single gift can go again.
    /// </summary>
    public void SingleGift_Disable()
    {
        _giftButton.isEnabled = false;
    }

    private void OnBattle()
    {
        if (null != _battleFunc)
        {
            _battleFunc(_friend.userID);
        }
    }

    private void ConfirmRemove()
    {
        GlobalSystemPopup.OpenPopup();
        GlobalSystemPopup.SetPopup("Title_RemoveFriend", "Cont_RemoveFriend", true);
        GlobalSystemPopup.SetConfirmationFunc(() => Send(C2S_Command.DELETE_FRIEND, ResponseEnd));
    }

    private void Send(C2S_Command command, ResponseDelegate callBack)
    {
        Request request = new Request();
        request.user_id = _friend.userID;
        NetSingleton<GameNetHandler_Clone>.instance.Send(command, request, callBack, true);
    }

    private void ResponseGift(Response msg)
    {
        _friend.presentTime = 1;
        SingleGift_Disable();
    }

    private void ResponseRequest(Response msg)
    {
        _requestButton.isEnabled = false;
    }

    private void ResponseEnd(Response msg)
    {
        if (null != _endAction)
        {
            _endAction();
        }
    }
}
