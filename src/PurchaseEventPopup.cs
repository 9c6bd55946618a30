/*
 * Shows progress and rewards for one event chosen by PurchaseEventType: gem purchase, gem use,
 * attendance, event gacha, or a rank event with its own panel. OpenPurchaseEventPopup sizes the
 * list's clip region, shows the banner and titles, and sends the matching request with
 * ResponseOpenPopup as the callback. That response sets _achieveCount and _totalCount, draws the
 * gauge and remaining time, and builds the reward list ordered by whether each reward is still to
 * act on. ReActiveEventPopup redraws the gauge from those stored counts, and ClosePopup hides both
 * groups so the next open shows only one.
 */
using UnityEngine;
using System.Collections.Generic;
using NorreNor;
using System;
using creatures;

namespace Creatures
{
    public class PurchaseEventPopup : ListPopupBase
    {
        /// <summary>
        /// Part keys used to look children up; each group's children have their own numbered key
        /// set below.
        /// </summary>
        enum Parts
        {
            Label_Title = 1,
            SimpleInfo = 2,
            BaseEventGroup = 11,
            RankEvnetGroup = 21
        }

        enum SimpleInfoParts
        {
            Label_ItemInfo = 1,
            Texture_ItemBg = 2
        }

        enum BaseEventParts
        {
            Label_Tooltip_Gauge = 1,
            Sprite_Gauge = 2,
            Label_GaugeCount = 3,
            Label_EventLeftDay = 4,
            Label_Tooltip_List = 5,
            NoData = 6
        }

        enum RankEventParts
        {
            Label_Rank_Title = 1,
            Label_Rank_EventLeftDay = 2,
            Rank_NoData = 3
        }

        /// <summary>
        /// Achieved count from the most recent response, capped at the total for attendance and
        /// gacha events.
        /// </summary>
        public int achieveCount { get { return _achieveCount; } }

        UILabel _title;
        UILabel _titleBanner;
        UITexture _uiTextureBanner;

        GameObject _baseEventGroup;
        GameObject _rankEventGroup;

        /// <summary>
        /// Clip region settings packed as x = width, y = height and z = centre y, then unpacked by
        /// OpenPurchaseEventPopup.
        /// </summary>
        Vector3 _baseEventPos = new Vector3(420, 270, -99);
        Vector3 _rankEventPos = new Vector3(420, 370, -49);

        UILabel _tooltipGauge;
        UISprite _gauge;
        UILabel _gaugeCount;
        UILabel _eventLeftDay;
        UILabel _tooltipItemList;
        GameObject _noData;

        UILabel _rankTitle;
        UILabel _rankEventLeftDay;
        GameObject _rankNoData;

        public UITexture _textureBanner;
        public PurchaseEventType _eventType;

        /// <summary>
        /// _gaugeWidth is the gauge sprite's full width at start, scaled by _achieveCount over
        /// _totalCount.
        /// </summary>
        int _gaugeWidth;
        int _achieveCount;
        int _totalCount;

        /// <summary>
        /// Reused buffer for sorting event entries by reward count, so each response does not
        /// allocate a new list.
        /// </summary>
        List<creatures.Response.EventInfo> _tempEventInfoList = new List<creatures.Response.EventInfo>();

        public override void OnInitialize()
        {
            base.OnInitialize();
            SetSimpleInfoGap(76, 1);

            _title = GetPart<UILabel>(Parts.Label_Title);

            GameObject simpleInfoPart = GetPart<GameObject>(Parts.SimpleInfo);

            // Children of the info part are keyed by SimpleInfoParts values and read the same way
            // as the groups below.
            Dictionary<int, GameObject> tempList = UI.GetUIChildList<GameObject>(simpleInfoPart);

            _titleBanner = (UILabel)tempList[(int)SimpleInfoParts.Label_ItemInfo].GetComponent(typeof(UILabel));
            _uiTextureBanner = (UITexture)tempList[(int)SimpleInfoParts.Texture_ItemBg].GetComponent(typeof(UITexture));

            _baseEventGroup = GetPart<GameObject>(Parts.BaseEventGroup);
            _rankEventGroup = GetPart<GameObject>(Parts.RankEvnetGroup);

            Dictionary<int, GameObject> temp = UI.GetUIChildList<GameObject>(_baseEventGroup);
            Dictionary<int, GameObject> tempRank = UI.GetUIChildList<GameObject>(_rankEventGroup);

            _tooltipGauge = (UILabel)temp[(int)BaseEventParts.Label_Tooltip_Gauge].GetComponent(typeof(UILabel));

            _gauge = (UISprite)temp[(int)BaseEventParts.Sprite_Gauge].GetComponent(typeof(UISprite));
            // Taken before anything resizes the gauge, so it is the full width used by every later
            // calculation.
            _gaugeWidth = _gauge.width;
            _gaugeCount = (UILabel)temp[(int)BaseEventParts.Label_GaugeCount].GetComponent(typeof(UILabel));

            _eventLeftDay = (UILabel)temp[(int)BaseEventParts.Label_EventLeftDay].GetComponent(typeof(UILabel));

            _tooltipItemList = (UILabel)temp[(int)BaseEventParts.Label_Tooltip_List].GetComponent(typeof(UILabel));

            _noData = temp[(int)BaseEventParts.NoData];

            _rankTitle = (UILabel)tempRank[(int)RankEventParts.Label_Rank_Title].GetComponent(typeof(UILabel));
            _rankEventLeftDay = (UILabel)tempRank[(int)RankEventParts.Label_Rank_EventLeftDay].GetComponent(typeof(UILabel));
            _rankNoData = tempRank[(int)RankEventParts.Rank_NoData];

            // For the VNM and SEA service nations, the rank event's remaining-time label is hidden
            // for the popup's lifetime.
            if (CreaturesConfig.serviceNation == ServiceNations.VNM || CreaturesConfig.serviceNation == ServiceNations.SEA)
            {
                _rankEventLeftDay.gameObject.SetActive(false);
            }

            // The gauge, remaining time and both groups start hidden until an open picks a group
            // and a response fills it.
            _gauge.gameObject.SetActive(false);
            _eventLeftDay.gameObject.SetActive(false);

            _baseEventGroup.SetActive(false);
            _rankEventGroup.SetActive(false);
        }

        /// <summary>
        /// Opens the popup for eventType, shows the banner texture when it has one, sets the titles
        /// and sends the matching request. The counts are filled later in ResponseOpenPopup.
        /// </summary>
        public void OpenPurchaseEventPopup(UITexture uitexture, PurchaseEventType eventType)
        {
            base.OpenPopup(false);

            if (null != scrollView)
            {                
                if (eventType == PurchaseEventType.RankEvent)
                {
                    // baseClipRegion is centre x, centre y, width and height. The rank event gets
                    // a 420 by 370 region centred at y = -49; every other event gets 420 by 270
                    // centred at y = -99.
                    scrollView.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, _rankEventPos.z, _rankEventPos.x, _rankEventPos.y);
                }
                else
                {                    
                    scrollView.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, _baseEventPos.z, _baseEventPos.x, _baseEventPos.y);
                }
            }

            // Scrolls the list back to the start so a reopened popup does not keep its last
            // position.
            scrollView.ResetPosition();

            _textureBanner = uitexture;
            _eventType = eventType;

            // A missing texture hides the banner instead of showing an empty one.
            if (uitexture.mainTexture != null)
            {
                _uiTextureBanner.mainTexture = uitexture.mainTexture;
                _uiTextureBanner.gameObject.SetActive(true);
            }
            else
            {
                _uiTextureBanner.gameObject.SetActive(false);
            }

            
            Request msg = new Request();
            msg.serial = 1;

            // The rank event shows its own group and needs only the title and reward heading. The
            // other types share the base group, which has the gauge, time and list heading.
            if (_eventType == PurchaseEventType.RankEvent)
            {
                _baseEventGroup.SetActive(false);
                _rankEventGroup.SetActive(true);

                _title.text = Localization.Get("Title_AchieveEventRank");
                _titleBanner.text = Localization.Get("Title_AchieveEventRank");
                _rankTitle.text = _tooltipGauge.text = Localization.Get("Cont_AchieveEventRank\u200B\u200BReward");

                NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.GET_USER_RANK_ACHIEVE_EVENT_REWARD_INFO, msg, ResponseOpenPopup);
            }
            else
            {
                _rankEventGroup.SetActive(false);
                _baseEventGroup.SetActive(true);

                switch (_eventType)
                {
                    case PurchaseEventType.PurchaseGemEvent:
                        {
                            _title.text = Localization.Get("Title_PurchaseEventChargeRuby");
                            _titleBanner.text = Localization.Get("Title_PurchaseEventChargeRuby");
                            _tooltipGauge.text = Localization.Get("Cont_PurchaseEventCurrentChargeRuby");
                            _tooltipItemList.text = Localization.Get("Cont_PurchaseEventCurrentChargeRubyReward");
                            NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.GET_ACCUMULATE_PURCHASE_EVENT_REWARD_INFO, msg, ResponseOpenPopup);
                        }
                        break;
                    case PurchaseEventType.UseGemEvent:
                        {
                            _title.text = Localization.Get("Title_PurchaseEventConsumeRuby");
                            _titleBanner.text = Localization.Get("Title_PurchaseEventConsumeRuby");
                            _tooltipGauge.text = Localization.Get("Cont_PurchaseEventCurrentConsumeRuby");
                            _tooltipItemList.text = Localization.Get("Cont_PurchaseEventCurrentConsumeRubyReward");
                            NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.GET_ACCUMULATE_USE_EVENT_REWARD_INFO, msg, ResponseOpenPopup);
                        }
                        break;
                    case PurchaseEventType.AttendanceEvent:
                        {
                            _title.text = Localization.Get("Title_AchieveEventAttendance");
                            _titleBanner.text = Localization.Get("Title_AchieveEventAttendance");
                            _tooltipGauge.text = Localization.Get("Cont_AchieveEventAttendance");
                            _tooltipItemList.text = Localization.Get("Cont_AchieveEventAttendanceReward");
                            NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.GET_ATTENDANCE_EVENT_REWARD_INFO, msg, ResponseOpenPopup);
                        }
                        break;
                    case PurchaseEventType.EventGacha:
                        {
                            _title.text = Localization.Get("Title_AchieveEventGacha");
                            _titleBanner.text = Localization.Get("Title_AchieveEventGacha");
                            _tooltipGauge.text = Localization.Get("Cont_AchieveEventGacha");
                            _tooltipItemList.text = Localization.Get("Cont_AchieveEventGachaReward");
                            NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.GET_EVENT_GACHA_REWARD_INFO, msg, ResponseOpenPopup);
                        }
                        break;
                }

                // Placeholder values shown while the request is pending.
                _gaugeCount.text = string.Format("{0}/{1}", 0, 0);
                _eventLeftDay.text = string.Format(Localization.Get("DaysLeft"), 0);
            }
        }

        /// <summary>
        /// Stops any scroll momentum so the list does not keep moving, then hides the gauge, time
        /// and both groups as at initialization.
        /// </summary>
        public override void ClosePopup()
        {
            base.ClosePopup();
            
            scrollView.currentMomentum = Vector3.zero;            
            
            _gauge.gameObject.SetActive(false);
            _eventLeftDay.gameObject.SetActive(false);

            _baseEventGroup.SetActive(false);
            _rankEventGroup.SetActive(false);
        }


        /// <summary>
        /// Handles each request sent from OpenPurchaseEventPopup. _eventType decides which lists of
        /// the message are read, so it must still match the request.
        /// </summary>
        private void ResponseOpenPopup(Response msg)
        {
            int infoCount = 0;
            // Rank, attendance and gacha events send their entries in event_info; gem purchase and
            // gem use send them in purchase_event_info.
            if (_eventType == PurchaseEventType.RankEvent || _eventType == PurchaseEventType.AttendanceEvent || _eventType == PurchaseEventType.EventGacha)
            {
                infoCount = msg.event_info.Count;
            }
            else
            {
                infoCount = msg.purchase_event_info.Count;
            }

            // With no entries, the rank group shows its no-data object. The base group shows a
            // zero gauge, 0/0 and its no-data object. Both return without building a list.
            if (infoCount == 0)
            {
                if (_eventType == PurchaseEventType.RankEvent)
                {
                    _rankEventLeftDay.text = string.Format(Localization.Get("DaysLeft"), 0);
                    _rankNoData.SetActive(true);
                    return;
                }
                else
                {
                    if (msg.purchase_event_info.Count == 0)
                    {
                        _gauge.width = 0;
                        _gaugeCount.text = string.Format("{0}/{1}", 0, 0);
                        _eventLeftDay.text = string.Format(Localization.Get("DaysLeft"), 0);
                        _noData.SetActive(true);
                        return;
                    }
                }
            }

            TimeSpan t;

            if (_eventType == PurchaseEventType.RankEvent)
            {
                _achieveCount = msg.event_achieve_count;
                _rankNoData.SetActive(false);
                // Remaining time arrives in seconds and is shown in the largest whole unit: 90000
                // s gives 1 day, 5400 s gives 1 hour and 1800 s gives 30 minutes.
                t = TimeSpan.FromSeconds(msg.remain_event_end_date);
                string strRemainTime = string.Empty;

                if (1 <= t.Days)
                    strRemainTime = Util.Localize.GetLocalizeText("DaysLeft", new object[] { t.Days });
                else if (1 <= t.Hours)
                    strRemainTime = Util.Localize.GetLocalizeText("HoursLeft", new object[] { t.Hours });
                else
                    strRemainTime = Util.Localize.GetLocalizeText("MinsLeft", new object[] { t.Minutes });

                _rankEventLeftDay.text = strRemainTime;

            }
            else
            {
                _noData.SetActive(false);
                // Attendance and gacha entries are copied and sorted by reward_count, so the last
                // one holds the largest target, which becomes the total. For example, counts 3, 7
                // and 5 give a total of 7, and an achieved count of 9 is capped to 7.
                if (_eventType == PurchaseEventType.AttendanceEvent || _eventType == PurchaseEventType.EventGacha)
                {
                    _tempEventInfoList.Clear();
                    _tempEventInfoList.AddRange(msg.event_info);
                    _tempEventInfoList.Sort((eventinfo01, eventinfo02) => eventinfo01.reward_count.CompareTo(eventinfo02.reward_count));

                    _totalCount = _tempEventInfoList[_tempEventInfoList.Count - 1].reward_count;
                    _achieveCount = msg.event_achieve_count;

                    if (_achieveCount > _totalCount)
                    {
                        _achieveCount = _totalCount;
                    }
                }
                else
                {
                    // Gem events take the total from the last purchase entry as received, without
                    // sorting, and take the achieved count without a cap.
                    _totalCount = msg.purchase_event_info[msg.purchase_event_info.Count - 1].reward_count;
                    _achieveCount = msg.purchase_event_achieve_count;
                }

                // At zero, the gauge sprite is disabled rather than drawn at zero width.
                if (_achieveCount == 0)
                {
                    _gauge.enabled = false;                    
                }
                else
                {
                    _gauge.enabled = true;
                    // Scales the full width by progress: 3 of 7 on a 300-wide gauge gives 3/7 *
                    // 300 = 128.57, truncated to 128. Progress over the total is clamped to the
                    // full width.
                    _gauge.width = (int)((_achieveCount / (float)_totalCount) * _gaugeWidth);
                    if (_gauge.width > _gaugeWidth) 
                    {
                        _gauge.width = _gaugeWidth;
                    }
                }

                _gaugeCount.text = string.Format("{0} / {1}", _achieveCount, _totalCount);

                // Attendance and gacha use the event end time, while the gem events use the
                // purchase end time; the unit choice below matches the rank branch.
                if(_eventType == PurchaseEventType.AttendanceEvent || _eventType == PurchaseEventType.EventGacha)
                {
                    t = TimeSpan.FromSeconds(msg.remain_event_end_date);
                }
                else
                {
                    t = TimeSpan.FromSeconds(msg.remain_purchase_end_date);
                }

                string strRemainTime = string.Empty;

                if (1 <= t.Days)
                    strRemainTime = Util.Localize.GetLocalizeText("DaysLeft", new object[] { t.Days });
                else if (1 <= t.Hours)
                    strRemainTime = Util.Localize.GetLocalizeText("HoursLeft", new object[] { t.Hours });
                else
                    strRemainTime = Util.Localize.GetLocalizeText("MinsLeft", new object[] { t.Minutes });

                _eventLeftDay.text = strRemainTime;

                _gauge.gameObject.SetActive(true);
                _eventLeftDay.gameObject.SetActive(true);
            }

            // The first list collects rewards still to act on, meaning reached and receivable or
            // not yet reached. The second collects rewards reached but not receivable, which end
            // up after the first.
            List<PurchaseEventRewardSimpleData> tempEventDataListCannotClear = new List<PurchaseEventRewardSimpleData>();
            List<PurchaseEventRewardSimpleData> tempEventDataListCannotClearIng = new List<PurchaseEventRewardSimpleData>();

            if (_eventType == PurchaseEventType.RankEvent || _eventType == PurchaseEventType.AttendanceEvent)
            {
                for (int i = 0; i < msg.event_info.Count; i++)
                {
                    // Entries with an empty reward_list are skipped.
                    if (msg.event_info[i].reward_list.Count > 0)
                    {
						// Each entry's _rewardNo is compared with _achieveCount to choose its
						// list.
						PurchaseEventRewardSimpleData tempData = new PurchaseEventRewardSimpleData(_eventType, msg.event_info[i].reward_count, msg.event_info[i].is_enable_receive, msg.event_info[i].reward_list);
                        if (tempData._rewardNo <= _achieveCount) 
						{
							if(tempData._isEnableReceive)
							{
								tempEventDataListCannotClear.Add(tempData);
							}
							else
							{
								tempEventDataListCannotClearIng.Add(tempData);
							}
                        }
                        else
                        {
                            tempEventDataListCannotClear.Add(tempData);
                        }
                    }
                }
            }
            else if (_eventType == PurchaseEventType.EventGacha)
            {
                for (int i = 0; i < msg.event_info.Count; i++)
                {
                    if (msg.event_info[i].reward_list.Count > 0)
                    {
                        PurchaseEventRewardSimpleData tempData = new PurchaseEventRewardSimpleData(_eventType, msg.event_info[i].reward_count, msg.event_info[i].is_enable_receive, msg.event_info[i].reward_list);
                        if (tempData._rewardNo <= _achieveCount)
                        {
                            if (tempData._isEnableReceive)
                            {
                                tempEventDataListCannotClear.Add(tempData);
                            }
                            else
                            {
                                tempEventDataListCannotClearIng.Add(tempData);
                            }
                        }
                        else
                        {
                            tempEventDataListCannotClear.Add(tempData);
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < msg.purchase_event_info.Count; i++)
                {
                    if (msg.purchase_event_info[i].reward_list.Count > 0)
                    {
						// Gem entries pass reward_no and reward_count to a different constructor
						// overload than the event entries above.
						PurchaseEventRewardSimpleData tempData = new PurchaseEventRewardSimpleData(_eventType, msg.purchase_event_info[i].reward_no, msg.purchase_event_info[i].reward_count,msg.purchase_event_info[i].is_enable_receive, msg.purchase_event_info[i].reward_list);
                        if (tempData._rewardNo <= _achieveCount) 
						{
							if(tempData._isEnableReceive)
							{
								tempEventDataListCannotClear.Add(tempData);
							}
							else
							{
								tempEventDataListCannotClearIng.Add(tempData);
							}
                        }
                        else
                        {
                            tempEventDataListCannotClear.Add(tempData);
                        }
                    }
                }
            }
			
			
			// Both lists are sorted ascending by _rewardNo, then the second is appended. With an
			// achieved count of 3, rewards 1 (reached, not receivable), 2 (receivable) and 5 (not
			// reached) show in the order 2, 5, 1.
			tempEventDataListCannotClear.Sort(new EventListSort());
			tempEventDataListCannotClearIng.Sort(new EventListSort());

			for (int i = 0; i < tempEventDataListCannotClearIng.Count; i++) 
			{
				tempEventDataListCannotClear.Add( tempEventDataListCannotClearIng[i] );
			}			
			
			// Sets the list's item gap before the data is pushed, then refreshes the list with the
			// merged rewards.
			SetSimpleInfoGap(78, 1);
			SetDataListWithRefresh(ListPopupType.PurchaseEventRewardSimpleInfo, tempEventDataListCannotClear);
        }

        /// <summary>
        /// Redraws the gauge and count text from the stored counts without a new request, using the
        /// same width scaling and clamp as ResponseOpenPopup. The rank event has no gauge and is
        /// left unchanged.
        /// </summary>
        public void ReActiveEventPopup()
        {
            if (_eventType != PurchaseEventType.RankEvent)
            {
                _gauge.width = (int)((_achieveCount / (float)_totalCount) * _gaugeWidth);
                if (_gauge.width > _gaugeWidth)
                {
                    _gauge.width = _gaugeWidth;
                }

                _gaugeCount.text = string.Format("{0}/{1}", _achieveCount, _totalCount);
            }
        }

        /// <summary>
        /// Orders rewards ascending by _rewardNo and returns 0 for equal numbers. List.Sort is not
        /// stable, so the relative order of equal entries is not kept.
        /// </summary>
        class EventListSort : IComparer<PurchaseEventRewardSimpleData>
        {
            public int Compare(PurchaseEventRewardSimpleData x, PurchaseEventRewardSimpleData y)
            {
                if ((x)._rewardNo > (y)._rewardNo)
                {
                    return 1;
                }
                else if ((x)._rewardNo < (y)._rewardNo)
                {
                    return -1;
                }

                return 0;
            }
        }
    }
}
