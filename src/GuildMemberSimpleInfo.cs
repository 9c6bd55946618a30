/*
 * Fills one guild member row from a UserData. OnInitialize resolves the parts and creates a
 * portrait prefab under the creature image part once; OnSetSimpleInfo then updates the widgets for
 * each record. A null or non-UserData record blanks the main labels and sets _userId to -1. The
 * donation and received labels exist only when the composition holds the Donation part, so both
 * are null-checked before use. The logged-in user's own row gets its own background, and its check
 * icon can also be set from the stored today-attendance flag.
 */
using UnityEngine;
using System;

namespace Creatures
{
    public class GuildMemberSimpleInfo : SimpleInfoBase
    {
        /// <summary>
        /// Values are composition keys for GetPart. Donation and Recieved may be absent from a
        /// row's composition.
        /// </summary>
        public enum Parts
        {
            Background,
            CreatureImg,
            UserNameLabel,
            RankValueLabel,
            Donation,
            Recieved,
            GuildPosition,
            LastLogoutTime,
            CheckIcon
        }

        protected UISprite		_backgroundSprite;
        protected IconPortrait	_portrait;
        protected UILabel		_userNameLabel;
        protected UILabel		_rankValueLabel;
        protected UILabel		_donationLabel;
        protected UILabel		_receivedLabel;
        protected UISprite		_guildPosition;
        protected UILabel		_lastLogoutTime;	// 最終ログイン.
        protected GameObject	_checkIcon;			// チェックアイコン用.

        public static GuildMemberSimpleInfo current { get { return _current as GuildMemberSimpleInfo; } }

        protected override void OnInitialize()
        {
            this._backgroundSprite = this.GetPart<UISprite>(Parts.Background);

            //クリーチャー
            this._portrait = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", this.GetPart<GameObject>(Parts.CreatureImg).transform).GetComponent<IconPortrait>();

            this._userNameLabel = this.GetPart<UILabel>(Parts.UserNameLabel);
            this._rankValueLabel = this.GetPart<UILabel>(Parts.RankValueLabel);

            // Only the Donation key is checked; the Recieved part is read whenever Donation is
            // present.
            if (composition.ContainsKey((int)Parts.Donation))
            {
                this._donationLabel = this.GetPart<UILabel>(Parts.Donation);
                this._receivedLabel = this.GetPart<UILabel>(Parts.Recieved);
            }
            this._guildPosition = this.GetPart<UISprite>(Parts.GuildPosition);
            this._lastLogoutTime = this.GetPart<UILabel>(Parts.LastLogoutTime);
            this._checkIcon = this.GetPart<GameObject>(Parts.CheckIcon);
        }

        protected override void OnSetSimpleInfo(DataStructBase data)
        {
            UserData rData = data as UserData;
            
            if(rData == null)
            {
                // Reached for null and, because the cast uses as, for any other record type. The
                // position sprite, background and check icon keep their previous values.
                this._userId = -1;
                this._rankValueLabel.text = string.Empty;
                if (null != this._donationLabel)
                {
                    this._donationLabel.text = string.Empty;
                    this._receivedLabel.text = string.Empty;
                }
                _portrait.SetPortraitFromTableIndex(-1, -1);
                this._userNameLabel.text = string.Empty;
                this._lastLogoutTime.text = string.Empty;
            }else
            {
                this._userId = rData._userId;
                this._rankValueLabel.text = Util.Text.StringFormat(new string[] {"Rank. ", rData._rank.ToString()});
                this._portrait.SetPortraitFromTableIndex(rData._leaderCreatureTableId, -1);
                if (null != this._donationLabel)
                {
                    this._donationLabel.text = UI.AddThousandComma(rData._guildActivityEXP);
                    this._receivedLabel.text = UI.AddThousandComma(rData._guildDonationGold);
                }
                this._userNameLabel.text = rData._nickName;

                //ギルド役職
                if ((int) rData._memberLevel > 0)
                {
                    this._guildPosition.spriteName = "icon_guild_member_class_" + rData._memberLevel.ToString().ToLower();
                }
                else
                {
                    this._guildPosition.spriteName = string.Empty;
                }

                //最終ログイン日時
				if (0L < rData._lastLogoutTime)
                {
                    // The value goes straight into TimeSpan.FromSeconds, so it is read as elapsed
                    // seconds rather than a timestamp. Zero or less shows the Online text instead.
                    TimeSpan span = TimeSpan.FromSeconds(rData._lastLogoutTime);
                    this._lastLogoutTime.text = AttendanceTimeString(span);
                }
                else
                {
                    this._lastLogoutTime.text = Localization.Get("Online");
                }

                //本日参加チェック.
                if (rData._isGuildAttended)
                {
                    this._checkIcon.SetActive(true);
                }
                else
                {
                    this._checkIcon.SetActive(false);
                }


                //自分がいた場合
                if(this._userId == GSingleton<StorageUser>.instance.userId)
                {
                    this._backgroundSprite.spriteName = "img_simpleinfo_02_my";

                    //本日参加してたらチェック
                    if (GSingleton<StorageUser>.instance.guildData.isTodayAttendance)
                    {
                        this._checkIcon.SetActive(true);
                    }
                }
                else
                {
                    this._backgroundSprite.spriteName = "img_simpleinfo_02";
                }
            }
        }

        /// <summary>
        /// Shows only the largest whole unit. For example, 90000 seconds is 1 day 1 hour and gives
        /// the days text with 1, 5400 seconds gives the hours text with 1, and 59 seconds gives the
        /// minutes text with 0.
        /// </summary>
        private string AttendanceTimeString(TimeSpan timeSpan)
        {
            string elapsed = string.Empty;

            if (1 <= timeSpan.Days)
            {
                elapsed = Util.Localize.GetLocalizeText("DaysAgo", new object[]{ timeSpan.Days });
            }
            else if (1 <= timeSpan.Hours)
            {
                elapsed = Util.Localize.GetLocalizeText("HoursAgo", new object[]{ timeSpan.Hours });
            }
            else
            {
                elapsed = Util.Localize.GetLocalizeText("MinsAgo", new object[]{ timeSpan.Minutes });
            }

            return elapsed;
        }
    }
}
