/*
 * Turns a server Achievement into quest data. The tier becomes the TableDailyQuest index, which
 * also supplies the contents view type.
 */
using static creatures.Response;

namespace Creatures
{
	public class QuestData : DataStructBase
	{
		public AchieveFunction	funcNo;
		public int				tableNo;
		public int				value;

		public ContentsType		contentsViewType;

		public QuestData(Achievement data)
		{
			this.funcNo	= (AchieveFunction)data.func_no;
			this.tableNo	= data.tier;
			this.value		= data.value;
			this.contentsViewType	= TableDailyQuest.GetContentsView(this.tableNo);
		}
	}
}
