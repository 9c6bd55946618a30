/*
 * Mail list row view that looks up its labels and marks as numbered parts, then fills them from a
 * MailData in OnSetSimpleInfo.
 */
using UnityEngine;

namespace Creatures
{
	public class MailSimpleInfo : SimpleInfoBase 
	{
		/// <summary>
		/// Some values are set explicitly: Background 0, UserName 2, InputTime 3, MailTitle 4,
		/// NewMark 6, ReadMark 7.
		/// </summary>
		public enum Parts
		{
			Background,
			UserName = 2,
			InputTime,
			MailTitle,
			NewMark = 6,
			ReadMark
		}

		UILabel _userName;
		UILabel _inputTime;
		Util.DFTime _receivedTime = new Util.DFTime();
		UILabel _mailTitle;
		GameObject _newMark;
		GameObject _readMark;

		static public MailSimpleInfo current
		{
			get { return (MailSimpleInfo)_current; }
		}

		protected override void OnInitialize()
		{
			_newMark = GetPart<GameObject>(Parts.NewMark);

			_userName = GetPart<UILabel>(Parts.UserName);
			_inputTime = GetPart<UILabel>(Parts.InputTime);
			
			_mailTitle = GetPart<UILabel>(Parts.MailTitle);
			_newMark = GetPart<GameObject>(Parts.NewMark);
			_readMark = GetPart<GameObject>(Parts.ReadMark);	
		}

		protected override void OnSetSimpleInfo(DataStructBase data)
		{
			// The data must be a MailData, or this cast throws InvalidCastException.
			MailData d = (MailData)data;

			System.TimeSpan timeSpan = d.GetAddedTime();

			_newMark.SetActive(d.isNew);
			_readMark.SetActive(!d.isNew);

			
			if (d.isInfinifyMail)
			{
				_inputTime.text = string.Empty;
			}
			else
			{
				// Shows the largest nonzero unit of elapsed time: 1 day 5 hours shows 1 with
				// DaysLeft, 0 days 3 hours shows 3 with HoursLeft, and under an hour shows
				// minutes.
				if (0 < timeSpan.Days)
				{
					_inputTime.text = Util.Localize.GetLocalizeText("DaysLeft", new object[] { timeSpan.Days });
				}
				else
				{
					if (0 < timeSpan.Hours)
					{
						_inputTime.text = Util.Localize.GetLocalizeText("HoursLeft", new object[] { timeSpan.Hours });
					}
					else
					{
						_inputTime.text = Util.Localize.GetLocalizeText("MinsLeft", new object[] { timeSpan.Minutes });
					}
				}
			}


			// Numbers above 1 take the sender and title from the message table. Otherwise the
			// title is split on '|', so "A|B" gives user name A and title B, while a title without
			// '|' is shown whole and the user name is left as it was.
			if (1 < d.parsingMsgTableNo)
			{
				_userName.text = TableMessageParser.GetFromNickName(d.parsingMsgTableNo);
				_mailTitle.text = TableMessageParser.GetTitle(d.parsingMsgTableNo);				
			}
			else
			{
				string[] keywords = d.title.Split(new char[] { '|' });
				if (2 > keywords.Length)
				{
					_mailTitle.text = d.title;
				}
				else
				{
					_userName.text = keywords[0];
					_mailTitle.text = keywords[1];
				}
			}
		}
	}
}
