/*
 * Renders one guild quest row. OnInitialize resolves parts and child widgets by list position,
 * records the full progress bar width and wires the info button. OnSetSimpleInfo reads the table
 * row for data.tableNo and sets title, reward, progress, donation and contribution; callers attach
 * the reward action through SetRewardButtonFunc. data.value is the progress, with -1 meaning the
 * reward was already received. Gold-donation quests show 0/1 or 1/1 and the gold still needed,
 * instead of a raw count.
 */
using UnityEngine;

namespace Creatures
{
	public class GuildQuestSimpleInfo : SimpleInfoBase
	{
		/// <summary>
		/// Values are composition keys. Info is pinned to 10, while the others run from 0 to 8.
		/// </summary>
		private enum Parts
		{
			Background,
			Title,
			Contetns,
			RewardButton,
			Prograss,
			CompleteLabel,
			Portrait,
			Contribution,
			DonationGold,
			Info = 10
		}

		private UILabel		_title;
		private UILabel		_contents;
		private UIButton	_rewardButton;
		private UILabel		_rewardLabel;
		private UILabel		_rewardCount;
		private UISprite	_rewardIcon;
		private GameObject	_progress;
		private UISprite	_progressBar;
		private UILabel		_progressCount;
		private UILabel		_completeLabel;
		private UILabel		_contribution;
		private GameObject  _donationGoldParent;
		private UILabel     _donationGoldLabel;
		private UISprite    _donationGoldIcon;
		private UILabel     _donationGoldValue;
		private UIButton    _infoButton;
		private ContentsType		_infoType;

		private ItemType				_rewardItemType;
		private int						_progressSizeX;

		public static GuildQuestSimpleInfo current { get { return _current as GuildQuestSimpleInfo; } }

		protected override void OnInitialize()
		{
			this._title = GetPart<UILabel>( Parts.Title );
			this._contents = GetPart<UILabel>( Parts.Contetns );

			this._rewardButton = GetPart<UIButton>( Parts.RewardButton );
			// Widgets are picked by index from per-type child lists, so these indices depend on
			// the prefab's child order under the reward button and progress parts.
			this._rewardLabel = UI.GetUIChildList<UILabel>(this._rewardButton.gameObject)[0];
			this._rewardCount = UI.GetUIChildList<UILabel>(this._rewardButton.gameObject)[1];
			this._rewardIcon = UI.GetUIChildList<UISprite>(this._rewardButton.gameObject)[2];

			this._progress = GetPart<GameObject>( Parts.Prograss );
			this._progressBar = UI.GetUIChildList<UISprite>(this._progress)[1];
			this._progressCount = UI.GetUIChildList<UILabel>(this._progress)[2];
			// The full bar width is captured once, and every refresh scales from it; scaling from
			// the current width would shrink the bar cumulatively.
			this._progressSizeX = this._progressBar.width;

			this._completeLabel = GetPart<UILabel>( Parts.CompleteLabel );

			this._contribution = GetPart<UILabel>( Parts.Contribution );

			// The DonationGold part is read both as a label and as the parent object holding the
			// gold icon and value.
			this._donationGoldLabel = GetPart<UILabel>( Parts.DonationGold );
			this._donationGoldParent = GetPart<GameObject>( Parts.DonationGold );
			this._donationGoldIcon = UI.GetUIChildList<UISprite>(_donationGoldParent)[0];
			this._donationGoldValue = UI.GetUIChildList<UILabel>(_donationGoldParent)[1];

			this._infoButton = GetPart<UIButton>(Parts.Info);
			// A click calls OnContentsView, which uses the _infoType stored by the latest
			// OnSetSimpleInfo.
			EventDelegate.Add(_infoButton.onClick, new EventDelegate.Callback(OnContentsView));
		}

		public void SetRewardButtonFunc( EventDelegate del )
		{
			// Clearing first keeps repeated calls from stacking handlers. SetCurrent is added
			// before del, so it is invoked ahead of the caller's handler.
			this._rewardButton.onClick.Clear();
			EventDelegate.Add( this._rewardButton.onClick, SetCurrent );
			EventDelegate.Add( this._rewardButton.onClick, del );
		}

		protected override void OnSetSimpleInfo(DataStructBase pure)
		{
			GuildQuestData data = pure as GuildQuestData;

			TableGuildQuestData tableData = TableGuildQuest.GetData(data.tableNo);

			this._title.text = tableData.name;
			this._contents.text = tableData.description;

			this._rewardButton.gameObject.SetActive(true);
			// クエスト報酬
			_rewardItemType = tableData.guildRewardType;
			// Creature and CreatureItem rewards replace the portrait part's children with a newly
			// created portrait, using rewardAmount as the table index. Other types show a count
			// and an icon on the reward button.
			if (_rewardItemType == ItemType.Creature)
			{
				// 完了ラベル非表示.
				this._completeLabel.gameObject.SetActive(false);
				UI.RemoveAllChildObject(this.GetPart<GameObject>(Parts.Portrait).transform);
				IconPortrait icon = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", this.GetPart<GameObject>(Parts.Portrait).transform).GetComponent<IconPortrait>();
				
				icon.SetPortraitFromTableIndex(tableData.rewardAmount, -1);
				
				icon.gameObject.SetActive(true);
			}else if (_rewardItemType == ItemType.CreatureItem)
			{
				UI.RemoveAllChildObject(this.GetPart<GameObject>(Parts.Portrait).transform);
				ItemPortrait icon = ResourceLoader.CreatePrefab("UI/", "ItemPortrait.prefab", this.GetPart<GameObject>(Parts.Portrait).transform).GetComponent<ItemPortrait>();

				icon.SetPortraitFromTableIndex(tableData.rewardAmount, -1,0,0);
				
				icon.gameObject.SetActive(true);
			}
			else
			{
				// 数表記.
				this._rewardCount.text = Util.Text.StringFormat(new string[]{"x",tableData.rewardAmount.ToString()} );
				// アイコン更新.
				if( _rewardItemType == ItemType.GachaTicket || _rewardItemType == ItemType.ItemGachaTicket)
				{
					// Gacha ticket rewards take their icon from the shop table through rewardNo
					// rather than from the item type.
					this._rewardIcon.spriteName = TableShop.GetProductImage(tableData.rewardNo);
				}
				else
				{
					this._rewardIcon.spriteName = Util.GameContents.GetItemTypeSpriteName(_rewardItemType, -1);
				}
				this._completeLabel.gameObject.SetActive(false);
			}

			// ギルド寄付の場合、表示内容変化.
			if(tableData.questFunction == GuildQuestFunction.DonateGold)
			{
				this._donationGoldLabel.text = Localization.Get("RemainDonationGold");
				this._donationGoldIcon.gameObject.SetActive(true);
				this._donationGoldValue.gameObject.SetActive(true);
				this._donationGoldParent.SetActive(true);
				this._donationGoldValue.text = UI.AddThousandComma(data.value);

				if(tableData.functionValue <= data.value)
				{
					this._progressCount.text = "1/1";
					this._progressBar.gameObject.SetActive(true);
					this._progressBar.width  = this._progressSizeX;
					this._donationGoldLabel.text = Localization.Get("NotRemainDonationGold");
					this._donationGoldIcon.gameObject.SetActive(false);
					this._donationGoldValue.gameObject.SetActive(false);
				}
				else
				{
					this._progressCount.text = "0/1";
					this._progressBar.gameObject.SetActive(true);
					
					// For example, a target of 10000 with 2500 donated gives pct 25, a bar a
					// quarter of the full width, 0/1, and 7,500 remaining.
					float pct = (data.value / (float)tableData.functionValue) * 100;
					if( pct >= 100 )	this._progressBar.width = this._progressSizeX;
					else				this._progressBar.width = (int)( this._progressSizeX * ( pct / 100 ) );
					
					// Zero or negative progress hides the bar instead of drawing it at zero width.
					if(data.value <= 0) this._progressBar.gameObject.SetActive(false);
					
					this._donationGoldValue.text = UI.AddThousandComma(tableData.functionValue - data.value);
				}
			}else
			{
				this._donationGoldParent.SetActive(false);
				// 進捗バー更新.
				this._progressBar.gameObject.SetActive(true);
				
				// For example, 3 of 10 gives pct 30 and a width of (int)(full * 0.3). Values at or
				// above the target clamp to the full width.
				float pct = (data.value / (float)tableData.functionValue) * 100;
				if( pct >= 100 )	this._progressBar.width = this._progressSizeX;
				else				this._progressBar.width = (int)( this._progressSizeX * ( pct / 100 ) );

				if(data.value <= 0) this._progressBar.gameObject.SetActive(false);

				// 進捗数値更新.
				this._progressCount.text = Util.Text.StringFormat(new string[]{data.value.ToString(),"/",tableData.functionValue.ToString()} );
			}

			// 受取済み.
			if( data.value == -1 )
			{
				// This overrides the progress set above: value -1 would otherwise hide the bar and
				// show -1, so the bar is forced full and the count reads target/target, or 1/1 for
				// donation quests.
				this._rewardButton.gameObject.SetActive(false);
				this._completeLabel.gameObject.SetActive(true);
				if(tableData.questFunction == GuildQuestFunction.DonateGold)
				{
					this._progressCount.text = "1/1";
					this._donationGoldLabel.text = Localization.Get("NotRemainDonationGold");
					this._donationGoldIcon.gameObject.SetActive(false);
					this._donationGoldValue.gameObject.SetActive(false);
				}
				else
				{
					this._progressCount.text = Util.Text.StringFormat( new string[] { tableData.functionValue.ToString(), "/", tableData.functionValue.ToString() } );
				}
				this._progressBar.gameObject.SetActive(true);
				this._progressBar.width = this._progressSizeX;
			}
			// 達成未達成.
			else if( tableData.functionValue > data.value )
			{
				// 未達成.
				this._rewardButton.isEnabled = false;
			}
			else
			{
				// 達成済み.
				this._rewardButton.isEnabled = true;
			}

			// 貢献度更新.
			this._contribution.text = Util.Text.StringFormat(new string[]{"x",UI.AddThousandComma(tableData.guildExpValue)} );


			//各機能へ飛べるか
			this._infoType = data.contentsViewType;
			// The info button is shown only when the quest has a linked contents view.
			if(this._infoType == ContentsType.None)
			{
				this._infoButton.gameObject.SetActive(false);
			}
			else
			{
				this._infoButton.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// 各機能へ飛ぶ
		/// </summary>
		private void OnContentsView()
		{
			// Returns without navigating when no contents view is set.
			if(_infoType == ContentsType.None) return;

			MonoSingleton<QuestLinkController>.instance.GoLink(_infoType);
		}
	}
}
