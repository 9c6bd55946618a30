/*
 * Shows another user's creature deck with their ladder win and loss counts and, for a guild
 * manager, buttons that change that user's guild rank. OnInitializeFormationView must run first,
 * because it looks up the labels, parents and buttons that SetDeckView and the request methods
 * use. SetDeckView stores the shown user. Each request method sends CHANGE_MEMBER_LEVEL for that
 * user and records the rank it asked for, and ResponseChangeMemberLevel reads that record to
 * choose which view opens next.
 */
using UnityEngine;
using creatures;

namespace Creatures
{
    public class UserCreatureFormationView : CreatureFormationViewBase
    {
        public enum Parts
        {
            UserInfo,
            LadderWinScore,
            LadderLoseScore,
            GuildManageParent,
            CreatureInfoParent,
            TeamCost,

        }

        //UserData
        UserData _userData;

        //Deck
        FormationDeck _creatureDeck;
        Transform _creatureDeckParent;
        Transform _guildManageParent;
        UIButton _removerButton;
        UIButton _entrust;//위임
        UIButton _promote;//승급
        UIButton _demote;//강등

        UILabel _winLabel;
        UILabel _loseLabel;

        /// <summary>
        /// Rank asked for by the last request; ResponseChangeMemberLevel uses it to pick the
        /// follow-up view.
        /// </summary>
        GuildMemberLevel _thisUserMemberLevel;

        public override void OnInitializeFormationView()
        {
            _creatureDeckParent = GetPart<Transform>(Parts.CreatureInfoParent);
            _guildManageParent = GetPart<Transform>(Parts.GuildManageParent);
            _winLabel = GetPart<UILabel>(Parts.LadderWinScore);
            _loseLabel = GetPart<UILabel>(Parts.LadderLoseScore);

            // The four management buttons are taken by fixed child indices 1 to 4, so reordering
            // the children under the guild manage parent binds the handlers to other buttons.
            var tempUIList = UI.GetUIChildList<UIButton>(_guildManageParent.gameObject);

            _removerButton = tempUIList[1];
            _entrust = tempUIList[2];
            _promote = tempUIList[3];
            _demote = tempUIList[4];

            EventDelegate.Add(_removerButton.onClick, RequestRemoveMember);
            EventDelegate.Add(_entrust.onClick, RequestEntrustMember);
            EventDelegate.Add(_promote.onClick, RequestPromoteMember);
            EventDelegate.Add(_demote.onClick, RequestDemoteMember);

            _guildManageParent.gameObject.SetActive(true);
        }

        public void SetDeckView(UserData user, FormationDeck deck, bool isManageGuild = false)
        {
            // Managing the local player's own entry is never offered: the buttons stay hidden even
            // when the caller asks for them.
            if (user._userId == StorageUser.instance.userId)
                isManageGuild = false;
            SetCreatureByFormationDeck(deck);

            _guildManageParent.gameObject.SetActive(isManageGuild);
            _userData = user;

            _loseLabel.text = user._lose.ToString();
            _winLabel.text = user._win.ToString();
        }

        public void RequestRemoveMember()
        {
            var req = new Request();
            req.user_id = _userData._userId;
            // The code pairs each changed_level it sends with a rank: 4 with Kickout here, 2 with
            // Officer, 3 with Normal and 1 with Master.
            req.changed_level = 4;
            SendGameServer(C2S_Command.CHANGE_MEMBER_LEVEL, req, ResponseChangeMemberLevel);

            _thisUserMemberLevel = GuildMemberLevel.Kickout;
        }

        public void RequestPromoteMember()
        {
            var req = new Request();
            req.user_id = _userData._userId;
            req.changed_level = 2;
            SendGameServer(C2S_Command.CHANGE_MEMBER_LEVEL, req, ResponseChangeMemberLevel);

            _thisUserMemberLevel = GuildMemberLevel.Officer;
        }

        public void RequestDemoteMember()
        {
            var req = new Request();
            Debug.LogWarning("target User Id : " + _userData._userId);
            req.user_id = _userData._userId;
            req.changed_level = 3;
            SendGameServer(C2S_Command.CHANGE_MEMBER_LEVEL, req, ResponseChangeMemberLevel);

            _thisUserMemberLevel = GuildMemberLevel.Normal;
        }

        public void RequestEntrustMember()
        {
            var req = new Request();
            Debug.LogWarning("target User Id : " + _userData._userId);
            req.user_id = _userData._userId;
            req.changed_level = 1;
            SendGameServer(C2S_Command.CHANGE_MEMBER_LEVEL, req, ResponseChangeMemberLevel);

            _thisUserMemberLevel = GuildMemberLevel.Master;
        }

        public override void OpenView()
        {
            base.OpenView();
        }

        public override void CloseView()
        {
            base.CloseView();
        }

        /// <summary>
        /// The response content is not read. After an entrust (Master) the guild main view opens;
        /// after any other change this view closes and the view it was opened from comes back.
        /// </summary>
        void ResponseChangeMemberLevel(Response msg)
        {
            if (_thisUserMemberLevel == GuildMemberLevel.Master)
                GetView(ViewNo.GuildMain).OpenView();
            else
            {
                CloseView();
                previousView.OpenView();
            }
        }
    }
}
