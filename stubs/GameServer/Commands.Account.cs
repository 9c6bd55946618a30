// Stand-in for the game's servers: the account commands of the options screen (coupons, moving a guest account to another device) and the tutorials' completion and rewards.
using System;
using System.Collections.Generic;

using Creatures;
using creatures;

namespace GameServer
{
    public partial class Commands
    {
        /// <summary>
        /// How long a migration code lasts; the game's tables hold no such value.
        /// </summary>
        const int GuestSerialHours = 24;

        /// <summary>
        /// Migration codes (nine digits, as MigrationCodeInputPopup takes them): the account each
        /// moves and until when.
        /// </summary>
        readonly Dictionary<string, (int userId, DateTime expiry)> _guestSerials = new Dictionary<string, (int userId, DateTime expiry)>();

        /// <summary>
        /// What the login lets the options show: the account buttons (coupon, migration code) and
        /// the info pages; and the lobby the SNS friend invite.
        /// </summary>
        static Response.OptionView OptionView()
        {
            var view = new Response.OptionView();
            view.option_view = 1;
            view.info_view = 1;
            view.sns_friend_view = 1;
            return view;
        }

        /// <summary>
        /// The stand-in issues no coupons: every code is unknown.
        /// </summary>
        [Command(C2S_Command.COUPON_CHECK)]
        void CouponCheck(Session session, Request request, Response response)
        {
            response.error_code = (int)(string.IsNullOrEmpty(request.coupon_code) ? ErrorCode.kEmptyCouponCode : ErrorCode.kInvalidCouponCode);
        }

        /// <summary>
        /// A new migration code for the player's account, replacing any earlier one.
        /// </summary>
        [Command(C2S_Command.GET_GUEST_SERIAL)]
        void GetGuestSerial(Session session, Request request, Response response)
        {
            foreach (string old in new List<string>(_guestSerials.Keys))
                if (_guestSerials[old].userId == session.account.userId) _guestSerials.Remove(old);
            string serial;
            do serial = Account.random.Next(100000000, 1000000000).ToString();
            while (_guestSerials.ContainsKey(serial));
            _guestSerials[serial] = (session.account.userId, DateTime.UtcNow.AddHours(GuestSerialHours));
            response.guest_serial = serial;
        }

        /// <summary>
        /// The account a live migration code moves, or its fault.
        /// </summary>
        Account GuestOfSerial(string serial, Response response)
        {
            (int userId, DateTime expiry) guest;
            if (string.IsNullOrEmpty(serial))
                response.error_code = (int)ErrorCode.kEmptyGuestSerial;
            else if (!_guestSerials.TryGetValue(serial, out guest))
                response.error_code = (int)ErrorCode.kInvalidGuestSerial;
            else if (DateTime.UtcNow > guest.expiry)
                response.error_code = (int)ErrorCode.kExpiredGuestSerial;
            else
                return _accountsByUserId[guest.userId];
            return null;
        }

        /// <summary>
        /// Shows whose account a code moves (user id, nickname, rank).
        /// </summary>
        [Command(C2S_Command.VERIFY_GUEST_SERIAL)]
        void VerifyGuestSerial(Session session, Request request, Response response)
        {
            Account guest = GuestOfSerial(request.guest_serial, response);
            if (guest == null) return;
            response.guest_info = new Response.Guest();
            response.guest_info.user_id = guest.userId;
            response.guest_info.nickname = guest.nickname;
            response.guest_info.rank = guest.rank;
        }

        /// <summary>
        /// Moves the account of a live code (base_user_id) to this device's id (sns_id): the id
        /// logs into it from now on, and the ids it had before no longer do; the code is used up.
        /// </summary>
        [Command(C2S_Command.CHANGE_GUEST)]
        void ChangeGuest(Session session, Request request, Response response)
        {
            Request.Guest move = request.guest_info;
            string serial = null;
            foreach (KeyValuePair<string, (int userId, DateTime expiry)> code in _guestSerials)
                if (move != null && code.Value.userId == move.base_user_id) serial = code.Key;
            Account guest = serial == null ? null : GuestOfSerial(serial, response);
            if (guest == null)
            {
                if (response.error_code == 0) response.error_code = (int)ErrorCode.kInvalidGuestSerial;
                return;
            }
            if (string.IsNullOrEmpty(move.sns_id))
            {
                response.error_code = (int)ErrorCode.kFieldMissing;
                return;
            }
            foreach (string snsId in new List<string>(_accountsBySnsId.Keys))
                if (_accountsBySnsId[snsId] == guest) _accountsBySnsId.Remove(snsId);
            _accountsBySnsId[move.sns_id] = guest;
            _guestSerials.Remove(serial);
        }

        /// <summary>
        /// Records a finished tutorial (tutorial_no, a TutorialNo) in the account, for my info's
        /// clear_tutorial. Its first clear mails the tutorial's reward creatures (210_TutorialReward),
        /// one mail each. The client reads no answer.
        /// </summary>
        [Command(C2S_Command.CLEAR_TUTORIAL)]
        void ClearTutorial(Session session, Request request, Response response)
        {
            if (session.account.clearedTutorials.Contains(request.tutorial_no))
                return;
            session.account.clearedTutorials.Add(request.tutorial_no);
            TableRow reward = TableFile.Get("210_TutorialReward").Find(request.tutorial_no);
            if (reward != null)
                foreach (int creatureDataId in reward.Ints("rewardNoList"))
                    session.account.AddMail(Account.TutorialRewardMessageNo, string.Empty, ItemType.Creature, creatureDataId);
        }
    }
}
