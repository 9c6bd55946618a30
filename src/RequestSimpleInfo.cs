namespace Creatures
{
    /// <summary>
    /// A guildmate's level-up request in the guild's request tab: who asks, the message, the
    /// creatures received of the most; its button opens LevelUpSupportPopup to give some.
    /// </summary>
    public class RequestSimpleInfo : SimpleInfoBase
    {
        private enum Parts
        {
            UserName,
            Message,
            RequestCount,
            SupportButton,
        }

        private RequestData _request;

        protected override void OnInitialize()
        {
            EventDelegate.Add(GetPart<UIButton>(Parts.SupportButton).onClick, OpenSupportPopup);
        }

        protected override void OnSetSimpleInfo(DataStructBase data)
        {
            _request = (RequestData)data;
            GetPart<UILabel>(Parts.UserName).text = _request._userName;
            GetPart<UILabel>(Parts.Message).text = _request._requestMessage;
            GetPart<UILabel>(Parts.RequestCount).text = string.Format("{0}/{1}", _request._requestCount, TableInitData.GetGuildEnforceRequestMaxCount(1));
            // A player does not give to his own request.
            GetPart<UIButton>(Parts.SupportButton).gameObject.SetActive(_request.userId != GSingleton<StorageUser>.instance.userId);
        }

        private void OpenSupportPopup()
        {
            LevelUpSupportPopup popup = PopupBase.GetPopup<LevelUpSupportPopup>(PopupUINo.LevelUpSupportPopup);
            popup.OpenPopup(false);
            popup.SetPopup(_request);
        }
    }
}
