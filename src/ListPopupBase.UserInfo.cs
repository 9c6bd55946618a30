namespace Creatures
{
    /// <summary>
    /// The member of ListPopupBase that shows a listed player's profile.
    /// </summary>
    public partial class ListPopupBase
    {
        /// <summary>
        /// Asks the server for the profile of the row clicked last and shows it in the visit view.
        /// </summary>
        protected void RequestUserInfo()
        {
            creatures.Request msg = new creatures.Request();
            msg.user_id = SimpleInfoBase.current.userId;

            SendGameServer(creatures.C2S_Command.GET_USER_INFO, msg, ResponseGetUserInfo);
        }

        private void ResponseGetUserInfo(creatures.Response msg)
        {
            UserData user = new UserData(msg.user_info);
            user._userId = SimpleInfoBase.current.userId;
            FormationDeck creatures = new FormationDeck(msg.user_info.creature_list);

            VisitUIView view = ContentsViewBase.GetView(ViewNo.VisitUIView) as VisitUIView;
            view.OpenView();
            view.SetVisitView(user, creatures, msg.user_info.guild_mark, false, false, false);
        }
    }
}
