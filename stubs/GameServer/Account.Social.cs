// Stand-in for the game's servers: a player's friends, friend requests and mail.
using System;
using System.Collections.Generic;

using Creatures;
using creatures;

namespace GameServer
{
    public partial class Account
    {
        /// <summary>
        /// The client shows the friend count against 30.
        /// </summary>
        public const int FriendMax = 30;
        /// <summary>
        /// The client drops mail held seven days (MailData.IsOverKeepingTime).
        /// </summary>
        public static readonly TimeSpan MailKeepTime = TimeSpan.FromDays(7);
        /// <summary>
        /// No table says what a friend's present holds: one action point.
        /// </summary>
        public const ItemType PresentItemType = ItemType.Ap;
        public const int PresentValue = 1;

        static long _nextMailId = 1;

        /// <summary>
        /// Made by the stand-in, not by a client: it accepts friend requests at once and is never
        /// online.
        /// </summary>
        public bool isStandInPlayer;
        public readonly HashSet<int> friendIds = new HashSet<int>();
        /// <summary>
        /// Friend requests this player sent, and those sent to this player.
        /// </summary>
        public readonly HashSet<int> requestedIds = new HashSet<int>();
        public readonly HashSet<int> requesterIds = new HashSet<int>();
        /// <summary>
        /// When this player last sent a present to each friend.
        /// </summary>
        public readonly Dictionary<int, DateTime> presentTimes = new Dictionary<int, DateTime>();
        public readonly List<SentMail> mails = new List<SentMail>();

        public class SentMail
        {
            public Response.Mail mail;
            public DateTime sentTime;
        }

        /// <summary>
        /// A friend's present: message 37 of 181_MessageParser, whose sender, title and text the
        /// client takes from the table and the text's words (the friend's nickname) from content.
        /// </summary>
        public const int PresentMessageNo = 37;
        /// <summary>
        /// A tutorial's reward: message 24 of 181_MessageParser.
        /// </summary>
        public const int TutorialRewardMessageNo = 24;

        public void AddMail(int messageNo, string words, ItemType itemType, int itemValue)
        {
            var mail = new Response.Mail();
            mail.mail_id = _nextMailId++;
            mail.type = messageNo;
            mail.title = string.Empty;
            mail.content = words;
            mail.item_type.Add((int)itemType);
            mail.item_value.Add(itemValue);
            mails.Add(new SentMail { mail = mail, sentTime = DateTime.UtcNow });
        }

        /// <summary>
        /// Mail kept for MailKeepTime, its date the seconds it is still kept: the mail row shows
        /// it as the time left (DaysLeft, HoursLeft, MinsLeft).
        /// </summary>
        public List<SentMail> KeptMails()
        {
            mails.RemoveAll(sent => DateTime.UtcNow - sent.sentTime >= MailKeepTime);
            foreach (SentMail sent in mails) sent.mail.date = (long)(sent.sentTime + MailKeepTime - DateTime.UtcNow).TotalSeconds;
            return mails;
        }
    }
}
