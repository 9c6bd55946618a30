/*
 * Turns a server achievement into guild quest display data: func_no becomes an AchieveFunction,
 * tier becomes the table number, and the contents view type is looked up from that table row.
 */
namespace Creatures
{
	/// <summary>
	/// ギルドクエストシンプル情報用データ 
	/// </summary> 
	public class GuildQuestData : DataStructBase
	{
		public AchieveFunction funcNo;
		public int tableNo;
		public int value;
		public ContentsType contentsViewType;

		public GuildQuestData(creatures.Response.Achievement data)
		{
			funcNo   = (AchieveFunction)(data.func_no);
			tableNo  = data.tier;
			value    = data.value;
			contentsViewType = TableGuildQuest.GetContentsView(tableNo);
		}
	}
}
