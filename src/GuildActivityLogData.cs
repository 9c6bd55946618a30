// ----------------------------------------------------------
// GuildActivityLogData.cs
// 作成:2015/03/26
// 概要:ギルドアクティビティログのデータ
// ----------------------------------------------------------
namespace Creatures
{
	/// <summary>
	/// Holds one activity log entry. _writeTime is in Unix seconds, and GuildActivityLogSimpleInfo
	/// turns it into an elapsed-time label.
	/// </summary>
	public class GuildActivityLogData : DataStructBase
	{
		public long		_chatId;
		public string	_message;
		public long		_writeTime;

		public GuildActivityLogData( long chatId, string message, long writeTime )
		{
			this._chatId = chatId;
			this._message = message;
			this._writeTime = writeTime;
		}
	}
}
