// ----------------------------------------------------------
// GuildActivityLogSimpleInfo.cs
// 作成:2015/03/26
// 概要:ギルドアクティビティログのシンプル情報
// ----------------------------------------------------------
using UnityEngine;

namespace Creatures
{
	public class GuildActivityLogSimpleInfo : SimpleInfoBase
	{
		private enum Parts
		{
			Message,
			WriteTime
		}

		private UILabel _message = null;
		private UILabel _writeTime = null;

		public static GuildActivityLogSimpleInfo current { get { return _current as GuildActivityLogSimpleInfo; } }

		protected override void OnInitialize()
		{
			this._message = this.GetPart<UILabel>( Parts.Message );
			this._writeTime = this.GetPart<UILabel>( Parts.WriteTime );
		}

		protected override void OnSetSimpleInfo( DataStructBase data )
		{
			GuildActivityLogData rData = data as GuildActivityLogData;
			this._message.text = rData._message;

			System.DateTime unixTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
			// The write time is seconds after the epoch. ToLocalTime treats this unspecified-kind
			// DateTime as UTC and shifts it to local time.
			System.DateTime localDateTime = unixTime.AddSeconds(rData._writeTime).ToLocalTime();

			System.TimeSpan sa = System.DateTime.Now.Subtract(localDateTime);
			
			// Only the largest unit is shown. For example, 1 day 5 hours gives the days text with
			// 1, and 2 hours 40 minutes gives the hours text with 2. Anything under an hour falls
			// through to minutes, including 0 minutes. A write time later than now has no positive
			// day or hour part, so it also falls through to minutes.
			if (sa.Days > 0)
			{
				this._writeTime.text = Util.Localize.GetLocalizeText("DaysAgo", new object[]{ sa.Days });
			}
			else if (sa.Hours > 0)
			{
				this._writeTime.text = Util.Localize.GetLocalizeText("HoursAgo", new object[]{ sa.Hours });
			}
			else
			{
				this._writeTime.text = Util.Localize.GetLocalizeText("MinsAgo", new object[]{ sa.Minutes });
			}
		}
	}
}
