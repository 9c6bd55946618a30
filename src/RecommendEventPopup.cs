using Creatures;

/// <summary>
/// The recommend event: the player types the nickname of the player who recommended the game
/// and sends it (RECOMMEND_USER). Below the event's rank MainUIView shows a notice instead.
/// </summary>
public class RecommendEventPopup : PopupBase
{
    private enum Parts
    {
        NickNameInput = 1,
        SendButton,
    }

    private UIInput _nickNameInput;

    public override void OnInitialize()
    {
        _nickNameInput = GetPart<UIInput>(Parts.NickNameInput);
        EventDelegate.Add(GetPart<UIButton>(Parts.SendButton).onClick, SendRecommend);
    }

    private void SendRecommend()
    {
        if (string.IsNullOrEmpty(_nickNameInput.value))
        {
            return;
        }

        creatures.Request request = new creatures.Request();
        request.search_friend_nickname = _nickNameInput.value;
        SendGameServer(creatures.C2S_Command.RECOMMEND_USER, request, ResponseRecommend, false);
    }

    private void ResponseRecommend(creatures.Response msg)
    {
        if (0 != msg.error_code)
        {
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_RecommendEvent", msg.error_code.ToString(), false);
            return;
        }

        ClosePopup();
        GlobalSystemPopup.OpenPopup();
        GlobalSystemPopup.SetPopup("Title_RecommendEvent", "Cont_RecommendEventComplete", false);
    }
}
