/*
 * Runs the lucky ruby festival popup. RefrashInfo fills the labels from a server Response. The
 * done button then walks the player through sold-out, VIP-limit, gem and confirmation checks, and
 * a confirmed purchase goes through PurchaseManager to ResponseBuyLuckyRuby. That handler locks
 * the popup and starts the RubyCount coroutine, which rolls five digit sprites, settles them one
 * at a time from the ones digit upward, and then shows a reward popup. Confirming that popup
 * credits the gems held back during the roll and asks the server for fresh info, whose reply
 * returns to RefrashInfo and unlocks the popup again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using creatures;

namespace Creatures
{
	public class LuckyRubyFestivalPopup : PopupBase
	{
		#region enum

		private enum Parts
		{
			EventTime,
			RewardRuby,
			NumList,
			MyRuby,
			DoneButton,
			MyVip,
			RewardLogList,
		}

		/// <summary>
		/// Indexes into _numSprite: Num00 is the ones digit and Num04 the ten-thousands digit, so
		/// the display holds at most five digits.
		/// </summary>
		private enum NumParts
		{
			NumStart = 0,
			Num00 = NumStart,
			Num01,
			Num02,
			Num03,
			Num04,
			NumEnd = Num04,
		}
		
		private enum ChildParts
		{
			Label = 0,
		}
		#endregion

		#region UI
		private UILabel _eventTimeLabel;
		private UILabel _maxRewardRubyLabel;
		private GameObject _numListObj;
		private List<UISprite> _numSprite = new List<UISprite>();
		private UILabel _myRubyLabel;
		private UIButton _doneButton;
		private UILabel _doneRubyCost;
		private UILabel _myVipLabel;
		private GameObject _rewardLogList;
		private UILabel _rewardLogLabel;
		#endregion
		
		#region member
		/// <summary>
		/// Seconds each digit keeps rolling before it settles, and also the pause between the last
		/// digit settling and the reward popup.
		/// </summary>
		public float _countDelayTime = 1.0f;
		/// <summary>
		/// Shop table index of the product the button buys next; once the chain has no next product
		/// it holds the last bought index instead.
		/// </summary>
		private int _luckyRubyBuyTableIndex = 0;
		/// <summary>
		/// Purchases already made in the chain, compared against the VIP limit in DoneButtonClick.
		/// </summary>
		private int _luckyRubyBuyCount = 0;
		/// <summary>
		/// Reward from the latest purchase, held from the server reply until the reward popup is
		/// confirmed, so the gem total does not include it while the digits roll.
		/// </summary>
		private int _rewardRuby = 0;
		/// <summary>
		/// Set in RefrashInfo when no product follows the last one bought, which makes the button
		/// show the sold-out message.
		/// </summary>
		private bool _isluckyRubyComplete = false;
		#endregion

		#region Sound
		public AudioSource _audioRubyRoll;
		public AudioSource _audioRubyStop;
		public AudioSource _audioRubyResult;
		#endregion
		
		#region OverrideFunc
		public override void OnInitialize()
		{
			_isluckyRubyComplete = false;
			_eventTimeLabel	= GetPart<UILabel>(Parts.EventTime);
			_maxRewardRubyLabel	= GetPart<UILabel>(Parts.RewardRuby);
			_numListObj	= GetPart<GameObject>(Parts.NumList);
			// Clearing first keeps a repeated initialization from appending more than five
			// sprites.
			_numSprite.Clear();
			for(int i = (int)NumParts.NumStart; i <= (int)NumParts.NumEnd; ++i)
			{
				// Children of NumList are taken by position, so their order decides which digit
				// each sprite shows; child 0 becomes the ones digit in RubyCount.
				_numSprite.Add (UI.GetUIChildList<UISprite>(_numListObj)[i]);
			}
			_myRubyLabel = GetPart<UILabel>(Parts.MyRuby);
			_doneButton = GetPart<UIButton>(Parts.DoneButton);
			// Clearing before adding keeps a re-initialized popup from calling DoneButtonClick
			// twice per click.
			_doneButton.onClick.Clear();
			EventDelegate.Add(_doneButton.onClick, DoneButtonClick);
			_doneRubyCost = UI.GetUIChildList<UILabel>(_doneButton.gameObject)[(int)ChildParts.Label];
			_myVipLabel = GetPart<UILabel>(Parts.MyVip);
			_rewardLogList = GetPart<GameObject>(Parts.RewardLogList);
			_rewardLogLabel = UI.GetUIChildList<UILabel>(_rewardLogList)[(int)ChildParts.Label];
			for(int i = (int)NumParts.NumEnd; i >= (int)NumParts.NumStart; --i)
			{
				_numSprite[i].spriteName = "luckyruby_festival_num_" + "00";
			}
		}
		#endregion
		/// <summary>
		/// Applies a server info Response to the popup and re-enables the button and back key that
		/// ResponseBuyLuckyRuby turned off; it is also the callback of the request sent from
		/// ReFreashServerSend.
		/// </summary>
		public void RefrashInfo(Response msg)
		{
			//버튼 활성화
			ContentsViewBase._backController.isNotBackKey = false;
			_doneButton.isEnabled = true;
			// A last_buy_index of 0 means nothing has been bought yet, so the next product is the
			// first festival item from TableInitCost.
			if(0 == msg.last_buy_index)
			{
				_luckyRubyBuyTableIndex = TableInitCost.GetLuckyRubyFestivalItemFirstIndex(1);
			}
			else
			{
				// Chain index of the product after the last one bought; the buy count below is
				// this index minus the first festival index, e.g. a first index of 500 and a next
				// index of 503 give 3 purchases made.
				_luckyRubyBuyTableIndex = TableShop.GetProductChainIndex(msg.last_buy_index);
				// -1 means no product follows the last one bought; the last index is kept for the
				// cost and reward labels, and the popup is marked complete.
				if(_luckyRubyBuyTableIndex == -1)
				{
					_luckyRubyBuyTableIndex = msg.last_buy_index;
					_isluckyRubyComplete = true;
				}
			}
			
			//구매한 개수 
			_luckyRubyBuyCount = _luckyRubyBuyTableIndex - TableInitCost.GetLuckyRubyFestivalItemFirstIndex(1);
			
			//이벤트 기간
			System.DateTime startTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(msg.lucky_ruby_start_time).ToLocalTime();
			// Both times arrive as Unix seconds and are shown as dates only, in the device's local
			// time zone.
			System.DateTime endTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(msg.lucky_ruby_end_time).ToLocalTime();
			
			_eventTimeLabel.text = string.Format(" : {0:0000}.{1:00}.{2:00} ~ {3:0000}.{4:00}.{5:00}", startTime.Year, startTime.Month, startTime.Day,
			                          endTime.Year, endTime.Month, endTime.Day);

			
			//최대 보상 루비
			int maxRewardRuby = TableLuckyRubyFestival.GetAcquriedMaxRubyValue(TableShop.GetItemIndex(_luckyRubyBuyTableIndex));
			_maxRewardRubyLabel.text = maxRewardRuby.ToString();
			
			//보유 루비
			_myRubyLabel.text = GSingleton<StorageUser>.instance.gem.ToString();
			
			//하단 버튼 비용
			_doneRubyCost.text = TableShop.GetBuyCostAmount(_luckyRubyBuyTableIndex).ToString();

			//보유 VIP
			_myVipLabel.text = Util.Text.StringFormat("VIP ", GSingleton<StorageUser>.instance.vipLevel.ToString());
			
			//사용자 목록 
			GSingleton<StorageUser>.instance.luckyRubyLogList.AddRange(msg.lucky_ruby_log_list);
			// The label is rebuilt from the whole stored list, which keeps growing because each
			// Response's entries are appended to it.
			_rewardLogLabel.text = string.Empty;
			// Walking backwards puts the entry appended last at the top of the label.
			for(int i = GSingleton<StorageUser>.instance.luckyRubyLogList.Count-1; 0 <= i ; --i)
			{
				_rewardLogLabel.text += TableMessageParser.GetParsingMessage(54, GSingleton<StorageUser>.instance.luckyRubyLogList[i].parsing_string) + "\n";
			}
			
			if(0 < GSingleton<StorageUser>.instance.luckyRubyLogList.Count)
			{
				// The chat_id of the last entry is saved so ReFreashServerSend can send it with
				// the next info request.
				GSingleton<StorageUser>.instance.luckyRubyChatID = GSingleton<StorageUser>.instance.luckyRubyLogList[GSingleton<StorageUser>.instance.luckyRubyLogList.Count-1].chat_id;
			}
		}
		
		/// <summary>
		/// Checks run in a fixed order: sold out, then VIP purchase limit, then gem balance; only
		/// when all pass does the confirmation popup lead to UseRubyOk and the actual purchase.
		/// </summary>
		private void DoneButtonClick() 
		{
			//구매할 아이템이 없을 때
			if(true == _isluckyRubyComplete)
			{
				// Clears the stored flag, then has the main view refresh its event button so the
				// button can reflect it.
				GSingleton<StorageUser>.instance.IsGetLuckyRubyCount = false;
				MainUIView mainUI = (MainUIView)GetView(ViewNo.MainUIView);
				mainUI.RefreshLuckyRubyEventButton();
				
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughLuckyRubyFestivalChance", false);
				// Confirming the message closes this popup as well.
				GlobalSystemPopup.SetConfirmationFunc(ClosePopup);
				return;
			}

			//VIP 구매제한에 의해 더이상 구매할 수 없을 경우
			if(TableVipBenefit.GetVipLuckyRubyFestivalChallengeMaxCount(GSingleton<StorageUser>.instance.vipLevel) <= _luckyRubyBuyCount)
			{
				// Reached when purchases made meet the VIP level's maximum, e.g. a maximum of 3
				// blocks the button once _luckyRubyBuyCount reaches 3.
				GSingleton<StorageUser>.instance.IsGetLuckyRubyCount = false;
				MainUIView mainUI = (MainUIView)GetView(ViewNo.MainUIView);
				mainUI.RefreshLuckyRubyEventButton();
				
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughVipGrade", false);
				return;
			}
			//보유 루비가 체크 
			if(TableShop.GetBuyCostAmount(_luckyRubyBuyTableIndex) > GSingleton<StorageUser>.instance.gem)
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGem", true);
				// Confirming here opens the gem shop instead of buying.
				GlobalSystemPopup.SetConfirmationFunc(EnterGemShop);
				return;
			}
						
			// The localized text takes the cost as its first format argument.
			string description = string.Format(Localization.Get("Cont_LuckyRubyFestivalUseRuby"), TableShop.GetBuyCostAmount(_luckyRubyBuyTableIndex));
			GlobalSystemPopup.OpenPopup();
			GlobalSystemPopup.SetPopup("Title_Caution", description, true);
			GlobalSystemPopup.SetConfirmationFunc(UseRubyOk);
		}
		private void UseRubyOk()
		{
			// The purchase reply is handled by ResponseBuyLuckyRuby.
			GSingleton<PurchaseManager>.instance.ProductBuy(_luckyRubyBuyTableIndex,ResponseBuyLuckyRuby);
		}
		
		private void ResponseBuyLuckyRuby(Response msg)
		{
			// Only a first reward of type 4 starts the roll; any other reply leaves the popup
			// unchanged, with the button still enabled.
			if(4 == msg.rewards[0].type)
			{
				// Disabling the button also makes ClosePopup refuse to close until RefrashInfo
				// enables it again.
				ContentsViewBase._backController.isNotBackKey = true;
				_doneButton.isEnabled = false;
				_rewardRuby = msg.rewards[0].value;

				GSingleton<StorageUser>.instance.gem = msg.server_gem - _rewardRuby; // 서버에서 보내준 보석에 롤링 보석을 뺀 수치를 추후 더해줌.
				ContentsViewBase._topUserInfo.RefreshData();
				
				_myRubyLabel.text = GSingleton<StorageUser>.instance.gem.ToString();

				// The coroutine is started by name, so renaming RubyCount requires changing this
				// string too.
				StartCoroutine("RubyCount");
			}
			
		}
		
		/// <summary>
		/// Plays a clip either looped with Play or once with PlayOneShot, and does nothing when the
		/// source or its clip is missing.
		/// </summary>
		void PlaySound(AudioSource ado, bool isLoop)
		{
			//옵션에서 껏으면 재생하지 않음.
			if( false == GSingleton<StorageGameOption>.instance.isSfxOn) return;
			if(ado == null)return;
			if(ado.clip == null)return;
			ado.loop = isLoop;
			//음악 비정상종료에 의해 중복될 경우 배경과 겹치기도 하니 반복음은 PlayOneShot으로 재생하지 않는다.
			if(false == ado.loop)
			{
				ado.PlayOneShot(ado.clip);
			}
			else 					ado.Play();
		}
		
		void StopSound(AudioSource ado)
		{
			if(ado == null)return;
			if(ado.clip == null)return;
			ado.Stop();
		}
		
		/// <summary>
		/// Rolls the digits in five stages: each stage randomizes the unsettled positions the
		/// reward uses, shows 00 on unused ones, then settles the lowest unsettled digit. For 352
		/// the size is 3, so stages one to three each roll for _countDelayTime and settle 2, 5 and
		/// 3 with a stop sound; stages four and five end after one frame, play no stop sound and
		/// settle 0.
		/// </summary>
		IEnumerator RubyCount()
		{
			int soundCount = 0;
			// The digit count decides how many positions roll and how many stop sounds play.
			int rewardRubySize = _rewardRuby.ToString().Length;
			float delaytime = _countDelayTime;
			PlaySound(_audioRubyRoll, true);		
			while(0 < delaytime)
			{
				for(int i = (int)NumParts.NumStart; i <= (int)NumParts.NumEnd; ++i)
				{
					if(rewardRubySize > i)
						_numSprite[i].spriteName = Util.Text.StringFormat("luckyruby_festival_num_0", UnityEngine.Random.Range(0, 9).ToString());
					else
						_numSprite[i].spriteName = "luckyruby_festival_num_00";
				}
				delaytime -= Time.deltaTime;
				yield return null;
			}			
			
			if(soundCount < rewardRubySize)
				PlaySound(_audioRubyStop, false );
			soundCount++;
			
			// Index 0 takes the ones digit; later stages take the tens, hundreds and so on by
			// dividing by powers of ten before the modulo.
			int spriteNum = _rewardRuby % 10;
			_numSprite[0].spriteName = Util.Text.StringFormat("luckyruby_festival_num_0", spriteNum.ToString());
			
			delaytime = _countDelayTime;
			while(0 < delaytime)
			{
				for(int i = (int)NumParts.Num01; i <= (int)NumParts.NumEnd; ++i)
				{
					if(rewardRubySize > i)
						_numSprite[i].spriteName = Util.Text.StringFormat("luckyruby_festival_num_0", UnityEngine.Random.Range(0, 9).ToString());
					else
						_numSprite[i].spriteName = "luckyruby_festival_num_00";
				}
				delaytime -= Time.deltaTime;
				// When the reward has no digit at this position, the loop ends after one frame
				// instead of waiting the full delay.
				if(1 >= rewardRubySize)
				{
					delaytime = 0f;
				}
				
				yield return null;
			}
			
			if(soundCount < rewardRubySize)
				PlaySound(_audioRubyStop, false );
			soundCount++;
			
			spriteNum = _rewardRuby/10 % 10;
			_numSprite[(int)NumParts.Num01].spriteName = Util.Text.StringFormat("luckyruby_festival_num_0", spriteNum.ToString());
			
			delaytime = _countDelayTime;
			while(0 < delaytime)
			{
				for(int i = (int)NumParts.Num02; i <= (int)NumParts.NumEnd; ++i)
				{
					if(rewardRubySize > i)
						_numSprite[i].spriteName = Util.Text.StringFormat("luckyruby_festival_num_0", UnityEngine.Random.Range(0, 9).ToString());
					else
						_numSprite[i].spriteName = "luckyruby_festival_num_00";
				}
				delaytime -= Time.deltaTime;
				if(2 >= rewardRubySize)
				{
					delaytime = 0f;
				}
				yield return null;
			}
			
			if(soundCount < rewardRubySize)
				PlaySound(_audioRubyStop, false );
			soundCount++;
			
			spriteNum = _rewardRuby/100 % 10;
			_numSprite[(int)NumParts.Num02].spriteName = Util.Text.StringFormat("luckyruby_festival_num_0", spriteNum.ToString());
			
			delaytime = _countDelayTime;
			while(0 < delaytime)
			{
				for(int i = (int)NumParts.Num03; i <= (int)NumParts.NumEnd; ++i)
				{
					if(rewardRubySize > i)
						_numSprite[i].spriteName = Util.Text.StringFormat("luckyruby_festival_num_0", UnityEngine.Random.Range(0, 9).ToString());
					else
						_numSprite[i].spriteName = "luckyruby_festival_num_00";
				}
				delaytime -= Time.deltaTime;
				if(3 >= rewardRubySize)
				{
					delaytime = 0f;
				}
				yield return null;
			}
			
			if(soundCount < rewardRubySize)
				PlaySound(_audioRubyStop, false );
			soundCount++;
			
			spriteNum = _rewardRuby/1000 % 10;
			_numSprite[(int)NumParts.Num03].spriteName = Util.Text.StringFormat("luckyruby_festival_num_0", spriteNum.ToString());
			delaytime = _countDelayTime;
			while(0 < delaytime)
			{
				if(rewardRubySize > (int)NumParts.Num04)
					_numSprite[(int)NumParts.Num04].spriteName = Util.Text.StringFormat("luckyruby_festival_num_0", UnityEngine.Random.Range(0, 9).ToString());
				else
					_numSprite[(int)NumParts.Num04].spriteName = "luckyruby_festival_num_00";
				delaytime -= Time.deltaTime;
				if(4 >= rewardRubySize)
				{
					delaytime = 0f;
				}
				yield return null;
			}
			
			// The looping roll sound stops only after the last position has finished rolling.
			StopSound(_audioRubyRoll);
			
			if(soundCount < rewardRubySize)
				PlaySound(_audioRubyStop, false );
			soundCount++;
			
			spriteNum = _rewardRuby/10000 % 10;
			_numSprite[(int)NumParts.Num04].spriteName = Util.Text.StringFormat("luckyruby_festival_num_0", spriteNum.ToString());

			// Waits one more delay before the result sound and the reward popup.
			yield return new WaitForSeconds(_countDelayTime);
			PlaySound(_audioRubyResult, false );

			PortraitPopup rewardPopup = (PortraitPopup)GetPopup(PopupUINo.PortraitSmallPopup);
			rewardPopup.OpenPopup(true);
			rewardPopup.SetPopupLabel("Title_GetReward", "Cont_GetReward");
			// The reward gems are credited only when this popup is confirmed.
			rewardPopup.SetConfirmationFunc(ReFreashServerSend);
			string spriteName = Util.GameContents.GetItemTypeSpriteName(ItemType.Gem);
			rewardPopup.SetSlotFromSprite(spriteName, _rewardRuby, 0);

		}
		
		/// <summary>
		/// Adds back the reward that ResponseBuyLuckyRuby subtracted, then requests fresh festival
		/// info with the saved chat id; RefrashInfo handles the reply.
		/// </summary>
		private void ReFreashServerSend()
		{
			GSingleton<StorageUser>.instance.gem += _rewardRuby;
			ContentsViewBase._topUserInfo.RefreshData();
			
			Request request = new Request();
			request.chat_id = GSingleton<StorageUser>.instance.luckyRubyChatID;
			SendGameServer(C2S_Command.GET_LUCKY_RUBY_INFO, request, RefrashInfo, false);
		}
		
		public override void OpenPopup(bool isIndependent) 
		{
			base.OpenPopup(isIndependent);
			
		}
		
		/// <summary>
		/// Closing is refused while the button is disabled, which covers the whole roll from the
		/// purchase reply until RefrashInfo runs.
		/// </summary>
		public override void ClosePopup() 
		{
			if(false == _doneButton.isEnabled)
				return;
			base.ClosePopup();
		}
	}	
}
