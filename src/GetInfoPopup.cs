/*
 * Fills a popup for one creature or one item with its portrait, star sprites, name and how many
 * the user holds, then lists where it can be obtained. SetPopup reads the creature or item tables
 * for the display fields. It then builds one entry per drop region, resolved to the world that
 * region belongs to, and appends one entry for each gain route the gain table flags. The finished
 * list goes to the base list popup for drawing. OpenGetInfoPopup stores a flag that SetPopup
 * copies into every gain entry, so it must run before SetPopup for that flag to be current.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Creatures
{

public class GetInfoPopup : ListPopupBase {

    /// <summary>
    /// Values are passed to GetPart to fetch each UI part by position, starting at 0.
    /// </summary>
    enum Parts {
        Icon = 0,
        Rarity,
        MaxRarity,
        Name,
        FeedCount,
        DoneButton,
        NoData,
    }

    UISprite _icon;
    UISprite _rarity;
    UISprite _maxRarity;

    UILabel _name;
    UILabel _feedCount;

    UIButton _doneButton;

    GameObject _noData;
    /// <summary>
    /// Set by OpenGetInfoPopup and copied into each gain entry built by SetPopup; it stays false
    /// until first set.
    /// </summary>
    bool _isOpenByDirection;

    // Use this for initialization
	override public void OnInitialize() {
        base.OnInitialize();

        SetSimpleInfoGap(55, 1);
        _icon = GetPart<UISprite>(Parts.Icon);
        _rarity = GetPart<UISprite>(Parts.Rarity);
        _maxRarity = GetPart<UISprite>(Parts.MaxRarity);

        _name = GetPart<UILabel>(Parts.Name);
        _feedCount = GetPart<UILabel>(Parts.FeedCount);

        _doneButton = GetPart<UIButton>(Parts.DoneButton);
        // The done button closes the popup through the base class's ClosePopup.
        EventDelegate.Add(_doneButton.onClick, ClosePopup);

        _noData = GetPart<GameObject>(Parts.NoData);
        // Hidden at start; SetPopup shows it again only when the built list is empty.
        _noData.SetActive(false);
	}

    public void OpenGetInfoPopup(bool isIndependent, bool isOpenByDirection)
    {
        _isOpenByDirection = isOpenByDirection;
        OpenPopup(isIndependent);
    }

    /// <summary>
    /// index is a creature table index when isCreature is true and an item table index otherwise;
    /// the same index keys every table read below.
    /// </summary>
    public void SetPopup(int index, bool isCreature=true)
    {
        if (isCreature)
        {
            Util.ATLAS.ChangeAtlasWithSprite(_icon, TableCreature.GetPotraitAtlasName(index), TableCreature.GetPortraitName(index));
            _rarity.spriteName = Util.GameContents.GetFixedStarImgNameForPortrait(TableCreature.GetGradeType(index), TableCreature.GetRarity(index));
            // The max-rarity sprite name is padded to two digits, so a max rarity of 5 gives a
            // name ending in "_05".
            _maxRarity.spriteName = string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreature.GetMaxRarity(index));

            _name.text = TableCreature.GetName(index);
            // Counts owned creatures by scanning every inventory creature whose tableIndex
            // matches; with no matches, the label shows 0.
            int count = 0;
            foreach (CreatureData data in GSingleton<StorageUser>.instance.invenCreatures.Values)
            {
                if (data.tableIndex != index)
                    continue;
                count++;
            }
            _feedCount.text = Util.Text.StringFormat("HaveNumber", " : ", count.ToString());
        }
        else // ITEM INFO
        {
            Util.ATLAS.ChangeAtlasWithSprite(_icon, TableCreatureItem.GetItemPotraitAtlasName(index), TableCreatureItem.GetItemPotraitName(index));
            _rarity.spriteName = Util.GameContents.GetFixedStarImgNameForPortrait(TableCreatureItem.GetItemGradeType(index), TableCreatureItem.GetItemRarity(index));
            _maxRarity.spriteName = string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreatureItem.GetMaxRarity(index));

            _name.text = TableCreatureItem.GetName(index);
            // For items the storage returns the held count directly instead of scanning.
            int count = GSingleton<StorageUser>.instance.GetInvenItemCount(index);
            _feedCount.text = Util.Text.StringFormat("HaveNumber", " : ", count.ToString());
        }

        List<GetInfoData> _getInfoList = new List<GetInfoData>();

        #region GetSourceList

        // -1 means there is no drop info row, and the whole drop section is skipped.
        int drop_info_no = -1;
        if( isCreature )
        {
            drop_info_no = TableCreature.GetCreatureDropInfoNo(index);
        }
        else
        {
            drop_info_no = TableCreatureItem.GetItemDropInfoNo(index);
        }
        
        if (drop_info_no != -1)
        {
            List<int> dropWorldList = TableCreatureDropInfo.GetDropWorldList(drop_info_no);
            List<int> dropRegionList = TableCreatureDropInfo.GetDropRegionList(drop_info_no);

            int worldNo = -1;
            int startRegionNo = -1;
            // For each drop region, every listed drop world's regions are searched for a match so
            // the entry knows which world it belongs to.
            for (int i = 0; i < dropRegionList.Count; ++i)
            {
                for (int j = 0; j < dropWorldList.Count; ++j)
                {
                    startRegionNo = TableWorld.GetStartRegionNo(dropWorldList[j]);
                    // Region k of a world is taken as startRegionNo + k. A drop region matches if
                    // it equals the world's start region or the linked region of one of its
                    // regions. The break leaves only this k loop, so the world loop keeps running
                    // over the remaining worlds.
                    for (int k = 0; k < TableWorld.GetRegionCount(dropWorldList[j]); ++k)
                    {
                        //region, linkedregion 비교하여 하나가 같으면,
                        //해당하는 월드넘버를 가져와서 바로 저장한다.

                        
                        if (dropRegionList[i] == startRegionNo || dropRegionList[i] == TableRegion.GetLinkedRegionNo(startRegionNo + k))
                        {
                            worldNo = dropWorldList[j];
                            break;
                        }
                    }
                }

                // Advent regions skip the lookup result and use the start advent world from the
                // init table.
                if (TableRegion.GetType(dropRegionList[i]) == RegionType.Advent)
                {
                    worldNo = TableInitData.GetStartAdventWorldNo(1);
                }

                GetInfoData getInfoData = new GetInfoData(index, worldNo, dropRegionList[i]);

                // Ruins entries go to the front and all others to the back, so several ruins end
                // up in reverse order: regions [A ruins, B, C ruins] give [C, A, B].
                if (TableRegion.GetType(dropRegionList[i]) == RegionType.Ruins) {
                    _getInfoList.Insert(0, getInfoData);
                } else {
                    _getInfoList.Add(getInfoData);
                }
            }
        }
        #endregion


        #region GetGainList

        // Gain routes are appended after all drop entries, in the fixed order of the checks below;
        // a zero table value means the route is absent.
        int gain_info_no = -1;
        if (isCreature)
        {
            gain_info_no = TableCreature.GetCreatureGainInfoNo(index);
        }
        else
        {
            gain_info_no = TableCreatureItem.GetItemGainInfoNo(index);
        }
        if (gain_info_no != -1)
        {
            if (TableCreatureGain.GetGainGacha(gain_info_no) != 0)
            {
                _getInfoList.Add(new GetInfoData(GainType.GainPrimiumGacha, -1, isCreature, _isOpenByDirection));
            }

            if (TableCreatureGain.GetGainCpGacha(gain_info_no) != 0)
            {
                _getInfoList.Add(new GetInfoData(GainType.GainCpGacha, -1, isCreature, _isOpenByDirection));
            }

            if (TableCreatureGain.GetGainEventGacha(gain_info_no) != 0)
            {
                _getInfoList.Add(new GetInfoData(GainType.GainEventGacha, -1, isCreature, _isOpenByDirection));
            }

            if (TableCreatureGain.GetGainBuyInVipShop(gain_info_no) != 0)
            {
                _getInfoList.Add(new GetInfoData(GainType.GainBuyInVipShop, -1, isCreature, _isOpenByDirection));
            }

            if (TableCreatureGain.GetGainBuyInGuildShop(gain_info_no) != 0)
            {
                _getInfoList.Add(new GetInfoData(GainType.GainBuyInGuildShop, -1, isCreature, _isOpenByDirection));
            }

            if (TableCreatureGain.GetGainBuyInEventShop(gain_info_no) != 0)
            {
                _getInfoList.Add(new GetInfoData(GainType.GainBuyInEventShop, -1, isCreature, _isOpenByDirection));
            }

            // Evolve and tower reward pass the table value itself as the entry's second argument;
            // every other route passes -1.
            if (TableCreatureGain.GetGainEvolve(gain_info_no) != 0)
            {
                _getInfoList.Add(new GetInfoData(GainType.GainEvolve, TableCreatureGain.GetGainEvolve(gain_info_no), isCreature, _isOpenByDirection));
            }

            if (TableCreatureGain.GetGainTowerReward(gain_info_no) != 0)
            {
                _getInfoList.Add(new GetInfoData(GainType.GainTowerReward, TableCreatureGain.GetGainTowerReward(gain_info_no), isCreature, _isOpenByDirection));
            }

            if (TableCreatureGain.GetGainFusion(gain_info_no) != 0)
            {
                _getInfoList.Add(new GetInfoData(GainType.GainFusion, -1, isCreature, _isOpenByDirection));
            }

            if (TableCreatureGain.GetGainRaidReward(gain_info_no) != 0)
            {
                _getInfoList.Add(new GetInfoData(GainType.GainBuyInRaid, -1, isCreature, _isOpenByDirection));
            }

            if (TableCreatureGain.GetGainBuyInHardShop(gain_info_no) != 0)
            {
                _getInfoList.Add(new GetInfoData(GainType.GainBuyInHardShop, -1, isCreature, _isOpenByDirection));
            }

            if (TableCreatureGain.GetGainSpecialRoulette(gain_info_no) != 0)
            {
                _getInfoList.Add(new GetInfoData(GainType.GainSpecialRoulette, -1, isCreature, _isOpenByDirection));
            }

            if (TableCreatureGain.GetGainMixRecipe(gain_info_no) != 0)
            {
                _getInfoList.Add(new GetInfoData(GainType.GainMixRecipe, -1, isCreature, _isOpenByDirection));
            }

        }


        #endregion

        // The notice is shown for an empty list and hidden otherwise, because the same popup can
        // be reused for another index.
        if (_getInfoList.Count <= 0) {
            _noData.SetActive(true);
        } else {
            _noData.SetActive(false);
        }

        // Hands the finished list to the base class, which refreshes the list view.
        SetDataListWithRefresh(ListPopupType.GetInfoSimpleInfo, _getInfoList);
    }
}

} // end namespace
