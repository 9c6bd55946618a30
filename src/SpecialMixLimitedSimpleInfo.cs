/*
 * Shows one limited-time special mix recipe in a list row: its date range, the time left, five
 * required material creatures, the resulting creature and the shop price. OnInitialize must run
 * first, because it creates the five portrait icons that OnSetSimpleInfo later fills in slot order
 * from the recipe data. OnSetSimpleInfo also searches the player's inventory for a creature
 * matching each material slot. It stores the picked ids in _mixInvenId, which the mixInvenId
 * property exposes. The mix button is enabled only when five ids were found, and clicking it runs
 * the callback passed to SetSimpleInfoFuncUnit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Creatures
{
    public class SpecialMixLimitedSimpleInfo : SimpleInfoBase
    {
        /// <summary>
        /// GetPart looks parts up by these values, which start at 1, so reordering or inserting
        /// members changes which part each field receives.
        /// </summary>
        private enum Parts
        {
            MixTime = 1,
            RemainTime,
            PortraitPos1,
            PortraitPos2,
            PortraitPos3,
            PortraitPos4,
            PortraitPos5,
            Illust,
            RarityStarList,
            Name,
            MixButton,
            ValueLabel,
            Icon,
        }

        private UILabel _mixTime;
        private UILabel _remainTime;
        /// <summary>
        /// Portrait icons in slot order: index i shows material i of the recipe and is disabled
        /// when no inventory creature matches it.
        /// </summary>
        private List<IconPortrait> _mixPortrait = new List<IconPortrait>();
        /// <summary>
        /// Inventory creature ids picked for the mix, one per matched slot, in slot order;
        /// unmatched slots add no entry.
        /// </summary>
        private List<int> _mixInvenId = new List<int>();
        private IconPortrait _mixPortrait_02;
        private IconPortrait _mixPortrait_03;
        private IconPortrait _mixPortrait_04;
        private IconPortrait _mixPortrait_05;
        private UISprite _resultIllustImage;
        private Transform _resultRarityStar;
        private UILabel _resultName;
        private UIButton _mixButton;
        private UILabel _valueLabel;
        private UISprite _iconSprite;

        public List<int> mixInvenId{get{return _mixInvenId;}}

        protected override void OnInitialize()
        {
            _mixTime = GetPart<UILabel>(Parts.MixTime);
            _remainTime = GetPart<UILabel>(Parts.RemainTime);

            // The five adds must stay in this order so list indexes 0 to 4 line up with
            // PortraitPos1 to PortraitPos5 and with the recipe's material indexes.
            _mixPortrait.Add(ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", GetPart<Transform>(Parts.PortraitPos1)).GetComponent<IconPortrait>());
            _mixPortrait.Add(ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", GetPart<Transform>(Parts.PortraitPos2)).GetComponent<IconPortrait>());
            _mixPortrait.Add(ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", GetPart<Transform>(Parts.PortraitPos3)).GetComponent<IconPortrait>());
            _mixPortrait.Add(ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", GetPart<Transform>(Parts.PortraitPos4)).GetComponent<IconPortrait>());
            _mixPortrait.Add(ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", GetPart<Transform>(Parts.PortraitPos5)).GetComponent<IconPortrait>());

            _resultIllustImage = GetPart<UISprite>(Parts.Illust);
            _resultRarityStar = GetPart<Transform>(Parts.RarityStarList);
            _resultName = GetPart<UILabel>(Parts.Name);
            _mixButton = GetPart<UIButton>(Parts.MixButton);
            _valueLabel = GetPart<UILabel>(Parts.ValueLabel);
            _iconSprite = GetPart<UISprite>(Parts.Icon);
        }
        
        protected override void OnSetSimpleInfo(DataStructBase data)
        {
            // Cleared first because the row may be bound to another recipe, and the matching loop
            // below checks this list to avoid picking a creature twice.
            _mixInvenId.Clear();

            // Throws InvalidCastException if the row is given any other data type.
            SpecialMixLimitedSimpleData mixData = (SpecialMixLimitedSimpleData)data;

            // Month and day are printed without zero padding, so month 3 and day 5 appear as 3 and
            // 5.
            _mixTime.text = mixData._startTime.Year + ". " + mixData._startTime.Month + ". " + mixData._startTime.Day + "  ~  " + mixData._endTime.Year + ". " + mixData._endTime.Month + ". " + mixData._endTime.Day;

            // Picks the largest nonzero unit: 1 day 5 hours shows 1 under DaysLeft, 3 hours 20
            // minutes shows 3 under HoursLeft, and 45 minutes shows 45 under MinsLeft. A negative
            // remaining time falls through to the minutes branch with a value of zero or less.
            if(mixData._remainTime.Days >= 1)
            {
                _remainTime.text = Util.Localize.GetLocalizeText("DaysLeft", mixData._remainTime.Days);
            }
            else if(mixData._remainTime.Hours >= 1)
            {
                _remainTime.text = Util.Localize.GetLocalizeText("HoursLeft", mixData._remainTime.Hours);                
            }
            else
            {
                _remainTime.text = Util.Localize.GetLocalizeText("MinsLeft", mixData._remainTime.Minutes);
            }
            
            CreatureData portrait1 = new CreatureData();
            CreatureData portrait2 = new CreatureData();
            CreatureData portrait3 = new CreatureData();
            CreatureData portrait4 = new CreatureData();
            CreatureData portrait5 = new CreatureData();

            // Reads indexes 0 to 4 of the three recipe lists, so each must hold at least five
            // entries; evolution level is fixed at 1 for every displayed material.
            portrait1.tableIndex = mixData._mixMaterial[0];
            portrait1.level = mixData._requireCreatureLevel[0];
            portrait1.evolutionLev = 1;
            portrait1.upgradePlus = mixData._requireUpgradeTier[0];

            portrait2.tableIndex = mixData._mixMaterial[1];
            portrait2.level = mixData._requireCreatureLevel[1];
            portrait2.evolutionLev = 1;
            portrait2.upgradePlus = mixData._requireUpgradeTier[1];

            portrait3.tableIndex = mixData._mixMaterial[2];
            portrait3.level = mixData._requireCreatureLevel[2];
            portrait3.evolutionLev = 1;
            portrait3.upgradePlus = mixData._requireUpgradeTier[2];

            portrait4.tableIndex = mixData._mixMaterial[3];
            portrait4.level = mixData._requireCreatureLevel[3];
            portrait4.evolutionLev = 1;
            portrait4.upgradePlus = mixData._requireUpgradeTier[3];

            portrait5.tableIndex = mixData._mixMaterial[4];
            portrait5.level = mixData._requireCreatureLevel[4];
            portrait5.evolutionLev = 1;
            portrait5.upgradePlus = mixData._requireUpgradeTier[4];

            _mixPortrait[0].SetPortrait(portrait1);
            _mixPortrait[1].SetPortrait(portrait2);
            _mixPortrait[2].SetPortrait(portrait3);
            _mixPortrait[3].SetPortrait(portrait4);
            _mixPortrait[4].SetPortrait(portrait5);

            // The callback is bound by the method name string, with this slot's CreatureData as
            // its argument, so renaming OpenCreaturePopup would break every portrait tap.
            EventDelegate portraitF1 = new EventDelegate(this, "OpenCreaturePopup");
            portraitF1.parameters[0].value = portrait1;
            _mixPortrait[0].SetSlotCallFunc(portraitF1);

            EventDelegate portraitF2 = new EventDelegate(this, "OpenCreaturePopup");
            portraitF2.parameters[0].value = portrait2;
            _mixPortrait[1].SetSlotCallFunc(portraitF2);

            EventDelegate portraitF3 = new EventDelegate(this, "OpenCreaturePopup");
            portraitF3.parameters[0].value = portrait3;
            _mixPortrait[2].SetSlotCallFunc(portraitF3);

            EventDelegate portraitF4 = new EventDelegate(this, "OpenCreaturePopup");
            portraitF4.parameters[0].value = portrait4;
            _mixPortrait[3].SetSlotCallFunc(portraitF4);

            EventDelegate portraitF5 = new EventDelegate(this, "OpenCreaturePopup");
            portraitF5.parameters[0].value = portrait5;
            _mixPortrait[4].SetSlotCallFunc(portraitF5);

            string illustName = TableCreature.GetIllustAtlasName(mixData._mixResult);
            string illustSpriteName = TableCreature.GetIllustName(mixData._mixResult);

            Util.ATLAS.ChangeAtlasWithSprite(_resultIllustImage, illustName, illustSpriteName);

            int resultRarity = TableCreature.GetRarity(mixData._mixResult);

            // Only the star child at index rarity minus one stays active: rarity 3 shows child 2
            // and hides the rest, while a rarity of 0 or above the child count leaves no star
            // shown.
            for(int i = 0; i < _resultRarityStar.childCount; i++)
            {
                if( resultRarity == i + 1 )
                {
                    _resultRarityStar.GetChild(i).gameObject.SetActive(true);
                    Util.GameContents.GetOneStarImgName(TableCreature.GetGradeType(mixData._mixResult), _resultRarityStar.GetChild(i));
                }
                else
                {
                    _resultRarityStar.GetChild(i).gameObject.SetActive(false);
                }
            }

            _resultName.text = TableCreature.GetName(mixData._mixResult);

            // For each slot, candidates are inventory creatures with the same table index, level
            // and upgrade tier that were not already picked for an earlier slot. Two slots asking
            // for the same creature therefore get two different inventory creatures: with A and B
            // owned, slot 0 takes one and slot 1 can take only the other.
            for(int i = 0; i < mixData._mixMaterial.Count; i++)
            {
                List<int> compareInvenId = new List<int>();

                foreach(CreatureData comparePartner in GSingleton<StorageUser>.instance.invenCreatures.Values)
                {
                    if(comparePartner.tableIndex == mixData._mixMaterial[i])
                    {
                        if(comparePartner.level == mixData._requireCreatureLevel[i])
                        {
                            if(comparePartner.upgradePlus == mixData._requireUpgradeTier[i])
                            {
                                if(!_mixInvenId.Contains(comparePartner.creatureId))
                                {
                                    compareInvenId.Add(comparePartner.creatureId);
                                }
                            }
                        }
                    }
                }
                
                // No candidate: the slot's portrait is disabled and nothing is added, which leaves
                // _mixInvenId short of five and keeps the mix button off.
                if(compareInvenId.Count == 0)
                {
                    _mixPortrait[i].EnablePortrait(false);
                    _mixPortrait[i].EnableMaxLevelIcon(false);
                    continue;
                }

                _mixInvenId.Add(compareInvenId[0]);
                // This is the position in _mixInvenId, not the slot index i, because skipped slots
                // add no entry.
                int currentCompare = _mixInvenId.Count - 1;

                // The first candidate is the default. Each unlocked candidate that is not in the
                // current formation deck overwrites the pick, so the last such one wins; if every
                // candidate is locked or in the deck, the first stays.
                foreach(int compareId in compareInvenId)
                {
                    if(!GSingleton<StorageUser>.instance.GetCreatureDataAsNo(compareId).isLock)
                    {
                        if(!FormationDeck.current.IsInDeck(compareId))
                        {
                            _mixInvenId[currentCompare] = compareId;
                        }
                    }
                }                
            }

            // The currency icon and price come from the recipe's shop entry; the price is shown
            // with thousands separators.
            _iconSprite.spriteName = Util.GameContents.GetItemTypeSpriteName(TableShop.GetBuyCostType(mixData._shopIndex), -1);
            _valueLabel.text = UI.AddThousandComma(TableShop.GetBuyCostAmount(mixData._shopIndex));

            // Five picks means every material slot found a creature.
            if(_mixInvenId.Count < 5)
            {
                _mixButton.isEnabled = false;
            }
            else
            {
                _mixButton.isEnabled = true;
            }
        }

        /// <summary>
        /// After the base class sets up its info button, the mix button's click list is replaced by
        /// that button's list object, so a mix click runs the callback passed in here.
        /// </summary>
        public override void SetSimpleInfoFuncUnit(EventDelegate.Callback func)
        {
            base.SetSimpleInfoFuncUnit(func);

            _mixButton.onClick.Clear();
            _mixButton.onClick = _infoFuncButton.onClick;
        }

        /// <summary>
        /// Reached only through the portrait EventDelegates; it opens the creature popup in the
        /// info layout for the bound material.
        /// </summary>
        void OpenCreaturePopup(CreatureData data)
        {
            CreaturePopup popup = PopupBase.GetPopup(PopupUINo.CreaturePopup).GetComponent<CreaturePopup>();

            popup.OpenPopup(data, CreaturePopupStyle.LAYOUT_INFO);
        }
    }
}
