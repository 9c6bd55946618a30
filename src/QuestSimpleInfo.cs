/*
 * Draws one daily-quest row from a QuestData. The TableDailyQuest row supplies the title,
 * description, reward and target, and the row shows a reward icon or portrait, a progress bar with
 * a count, and either a reward button or a completion label. OnInitialize caches the widgets and
 * the bar's full width and wires the info button to OnContentsView. SetRewardButtonFunc gives the
 * reward button its action, and each OnSetSimpleInfo recomputes every visual from the data. A
 * portrait prefab made for a creature or creature-item reward is kept in _portraitObject and
 * destroyed on the next call.
 */
using UnityEngine;

namespace Creatures
{
	public class QuestSimpleInfo : SimpleInfoBase
	{
		#region ENUM

		/// <summary>
		/// Background through Portrait count up implicitly from 0 to 6, while Info is pinned at 10.
		/// </summary>
		private enum Parts
		{
			Background		= 0,
			Title,					// text
			Contetns,				// text

			RewardButton,
			Prograss,
			CompleteLabel,
			
			Portrait,

			Info			= 10,
		}

		#endregion

		private UILabel			_title;
		private UILabel			_contents;
		
		private UIButton		_rewardButton;
		private UILabel			_rewardLabel;
		private UILabel			_rewardCount;
		private UISprite		_rewardIcon;

		private GameObject		_progress;
		private UISprite		_progressBar;
		private UILabel			_progressCount;

		private UILabel			_completeLabel;

		private UIButton		_infoButton;
		private ContentsType	_infoType;

		private ItemType		_rewardItemType;

		private GameObject		_portraitObject;
		
		/// <summary>
		/// The bar's full width, read once at initialization; every fill width is scaled from it.
		/// </summary>
		private int				_progressSizeX;

		#region Util Properties
 
		/// <summary>
		/// Casts the shared _current from the base class to this type, so the cast throws if it
		/// holds another subclass.
		/// </summary>
		public static QuestSimpleInfo current
		{
			get { return (QuestSimpleInfo)_current; }
		}
		#endregion
		
		#region SimpleInfoBase overrides.
		
		protected override void OnInitialize()
		{
			_title		= GetPart<UILabel>(Parts.Title);
			_contents	= GetPart<UILabel>(Parts.Contetns);

			_rewardButton	= GetPart<UIButton>(Parts.RewardButton);
			_rewardLabel	= UI.GetUIChildList<UILabel>(_rewardButton.gameObject)[0];
			_rewardCount	= UI.GetUIChildList<UILabel>(_rewardButton.gameObject)[1];
			_rewardIcon		= UI.GetUIChildList<UISprite>(_rewardButton.gameObject)[2];

			_progress		= GetPart<GameObject>(Parts.Prograss);
			_progressBar	= UI.GetUIChildList<UISprite>(_progress)[1];
			_progressCount	= UI.GetUIChildList<UILabel>(_progress)[2];
			_progressSizeX	= _progressBar.width;

			_completeLabel	= GetPart<UILabel>(Parts.CompleteLabel);

			_infoButton		= GetPart<UIButton>(Parts.Info);
			EventDelegate.Add(_infoButton.onClick, OnContentsView);
		}

		public void SetRewardButtonFunc(EventDelegate del)
		{
			// Clearing first stops repeated calls from stacking handlers. SetCurrent is added
			// before del, so it has run by the time the caller's delegate runs.
			_rewardButton.onClick.Clear();
			EventDelegate.Add(_rewardButton.onClick, SetCurrent);
			EventDelegate.Add(_rewardButton.onClick, del);
		}

		protected override void OnSetSimpleInfo(DataStructBase pure)
		{
			QuestData data = (QuestData)pure;
			TableDailyQuestData tableData = TableDailyQuest.GetData(data.tableNo);
			
			_title.text		= tableData.name;
			_contents.text	= tableData.description;

			// Shown again on every call because the completed case below hides it.
			_rewardButton.gameObject.SetActive(true);
			_rewardItemType = tableData.rewardType;

			// Runs before any branch, so a reused row that switches from a creature reward to
			// another type does not keep the old portrait.
			if (_portraitObject != null)
			{
				Object.Destroy(_portraitObject);
				_portraitObject = null;
			}
			
			if (_rewardItemType == ItemType.Creature)
			{
				_completeLabel.gameObject.SetActive(false);
				// A new portrait prefab is instantiated under the Portrait part; the previous one is destroyed above.
				IconPortrait iconPortrait =  ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", GetPart<GameObject>(Parts.Portrait).transform).GetComponent<IconPortrait>();
				iconPortrait.SetPortraitFromTableIndex(tableData.rewardNo);
				_portraitObject = iconPortrait.gameObject;
			}
			else if (_rewardItemType == ItemType.CreatureItem)
			{
				_completeLabel.gameObject.SetActive(false);
				ItemPortrait itemPortrait = ResourceLoader.CreatePrefab("UI/", "ItemPortrait.prefab", GetPart<GameObject>(Parts.Portrait).transform).GetComponent<ItemPortrait>();
				itemPortrait.SetPortraitFromTableIndex(tableData.rewardNo);
				_portraitObject = itemPortrait.gameObject;
			}
			else if(_rewardItemType == ItemType.GachaTicket || _rewardItemType == ItemType.ItemGachaTicket)
			{
				// Ticket rewards use the shop product image, while other non-portrait rewards use
				// the generic sprite for their item type.
				_rewardIcon.spriteName = TableShop.GetProductImage(tableData.rewardNo);
				_completeLabel.gameObject.SetActive(false);
			}
			else
			{			
				_rewardIcon.spriteName = Util.GameContents.GetItemTypeSpriteName(_rewardItemType);
				_completeLabel.gameObject.SetActive(false);
			}
			
			_rewardCount.text = Util.Text.StringFormat("x", tableData.rewardAmount.ToString());
			
			//
			// Prograss
			// 진행도 체크해서 보상 받기가 가능하면 enable처리 한다.
			_progressBar.gameObject.SetActive(true);
			// Progress is a percentage. For example, value 3 with functionValue 5 gives 60, so a
			// 200-wide bar is set to 120. A functionValue of 0 with a positive value divides to
			// infinity and takes the full-width branch.
			float progress = (data.value / ((float)tableData.functionValue)) * 100f;

			if(progress >= 100f)
			{
				// 100퍼 이상이 되었을때 fill을 100% 채워준다.
				_progressBar.width = _progressSizeX;
			}
			else
			{
				_progressBar.width = (int)(_progressSizeX * (progress / 100f));
			}
			
			// A value of zero or less hides the bar, including -1, which the block below shows
			// again.
			if(data.value <= 0)
			{
				_progressBar.gameObject.SetActive(false);
			}
			
			_progressCount.text = Util.Text.StringFormat(data.value.ToString(), "/", tableData.functionValue.ToString());

			// The count reads functionValue/functionValue and the bar is forced full, overriding
			// the hide above. The reward button is hidden here rather than disabled.
			if(data.value == -1)
			{
				// 완료 가능한 퀘스트
				_rewardButton.gameObject.SetActive(false);
				_completeLabel.gameObject.SetActive(true);
				_progressCount.text = Util.Text.StringFormat(tableData.functionValue.ToString(), "/", tableData.functionValue.ToString());
				_progressBar.gameObject.SetActive(true);
				_progressBar.width = _progressSizeX;
			}
			else if(tableData.functionValue > data.value)
			{
				// The button is enabled only once the value reaches the target: 4 of 5 leaves it
				// disabled, while 5 of 5 enables it.
				_rewardButton.isEnabled = false;
			}
			else
			{
				_rewardButton.isEnabled = true;
			}

			// Info 체크
			_infoType = data.contentsViewType;
			// Links of type noLink hide the info button; any other type shows it.
			if(_infoType == ContentsType.noLink)
			{
				_infoButton.gameObject.SetActive(false);
			}
			else
			{
				_infoButton.gameObject.SetActive(true);
			}
		}

		#endregion SimpleInfoBase overrides.

		private void OnContentsView()
		{
			// Guards against being reached with noLink anyway, in which case nothing happens.
			if(_infoType == ContentsType.noLink)
				return;

			QuestLinkController.instance.GoLink(_infoType);
		}
	}
}
