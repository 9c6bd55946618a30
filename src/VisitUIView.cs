using UnityEngine;
using Creatures;
using creatures;

/// <summary>
/// Another player's profile, from GET_USER_INFO: nickname, rank, guild and its mark, the PvP
/// record and the deck. Seen from guild chat by a master or sub-master, a member who is neither
/// also gets the guild management buttons (CHANGE_MEMBER_LEVEL). The close button goes back to
/// the previous view; the close-after function runs when this view closes.
/// </summary>
public class VisitUIView : ContentsViewBase
{
    private enum Parts
    {
        NickName = 1,
        Rank,
        GuildName,
        GuildMark,
        Win,
        Lose,
        DeckParent,
        GuildManageParent,
        CloseButton,
    }

    private IconPortrait[] _deckPortraits;
    private GameObject _guildManageParent;
    private UserData _user;
    private EventDelegate.Callback _closeAfterFunc;

    public override void OnInitialize()
    {
        var slots = UI.GetUIChildList<GameObject>(GetPart<GameObject>(Parts.DeckParent));
        _deckPortraits = new IconPortrait[slots.Count];
        for (int i = 0; i < slots.Count; ++i)
        {
            _deckPortraits[i] = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", slots[i].transform).GetComponent<IconPortrait>();
        }

        // The guild management buttons are numbered by the level each sends: 1 entrust the
        // guild, 2 promote, 3 demote, 4 remove from the guild.
        _guildManageParent = GetPart<GameObject>(Parts.GuildManageParent);
        foreach (var button in UI.GetUIChildList<UIButton>(_guildManageParent))
        {
            int changedLevel = button.Key;
            EventDelegate.Add(button.Value.onClick, () => RequestChangeMemberLevel(changedLevel));
        }

        EventDelegate.Add(GetPart<UIButton>(Parts.CloseButton).onClick, () => previousView.OpenView());
    }

    public override void CloseView()
    {
        base.CloseView();

        EventDelegate.Callback closeAfterFunc = _closeAfterFunc;
        _closeAfterFunc = null;

        if (null != closeAfterFunc)
        {
            closeAfterFunc();
        }
    }

    public void SetCloseAfterFunc(EventDelegate.Callback func)
    {
        _closeAfterFunc = func;
    }

    /// <summary>
    /// isGuildChat: seen from guild chat; isManageable: the viewer is a master or sub-master;
    /// isTargetManager: the visited member is one too, and so cannot be managed.
    /// </summary>
    public void SetVisitView(UserData user, FormationDeck deck, int guildMark, bool isGuildChat, bool isManageable, bool isTargetManager)
    {
        _user = user;

        GetPart<UILabel>(Parts.NickName).text = user._nickName;
        GetPart<UILabel>(Parts.Rank).text = "Rank. " + user._rank;
        GetPart<UILabel>(Parts.GuildName).text = user._guildName;
        GetPart<UISprite>(Parts.GuildMark).spriteName = "guild_mark_" + guildMark;
        GetPart<UILabel>(Parts.Win).text = user._win.ToString();
        GetPart<UILabel>(Parts.Lose).text = user._lose.ToString();

        for (int i = 0; i < _deckPortraits.Length; ++i)
        {
            CreatureData creature = i < deck.creaturesInDeck.Length ? deck.creaturesInDeck[i] : null;
            _deckPortraits[i].gameObject.SetActive(null != creature);

            if (null != creature)
            {
                _deckPortraits[i].SetPortrait(creature);
            }
        }

        bool isSelf = user._userId == GSingleton<StorageUser>.instance.userId;
        _guildManageParent.SetActive(isGuildChat && isManageable && false == isTargetManager && false == isSelf);
    }

    private void RequestChangeMemberLevel(int changedLevel)
    {
        Request request = new Request();
        request.user_id = _user._userId;
        request.changed_level = changedLevel;
        SendGameServer(C2S_Command.CHANGE_MEMBER_LEVEL, request, ResponseChangeMemberLevel);
    }

    /// <summary>
    /// The member list changed, so the guild home opens with it.
    /// </summary>
    private void ResponseChangeMemberLevel(Response msg)
    {
        GetView(ViewNo.GuildMain).OpenView();
    }
}
