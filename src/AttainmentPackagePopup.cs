/*
 * Shows one of two achievement-package tabs, rank-up or adventure, with its buy price and its list
 * of rewards. OnInitialize sorts the achievement-package table rows into the two tab lists once.
 * SetPopup picks the store package for the current nation and market, writes either the price or a
 * bought-out label, builds one entry per table row from the player's package data, and hands the
 * ordered list to the base list popup. The buy button leads to the shop.
 * ResponseAttainmentPackageData refreshes the stored package data from the server and re-renders
 * the tab held in _popupType.
 */
namespace Creatures {
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using creatures;

    public class AttainmentPackagePopup : ListPopupBase {
        private enum ChildParts {
            Title = 0,
            Content,
        }

        /// <summary>
        /// Indexes passed to GetPart. The two tab groups start at 10, apart from the fixed parts 0
        /// to 2.
        /// </summary>
        private enum Parts {
            Title = 0,
            BuyButton,
            Tooltip,
            RankUpGroup = 10, //tab 1
            AdventureGroup, //tab 2
        }

        /// <summary>
        /// The values 1 and 2 are the same package_type values that ResponseAttainmentPackageData
        /// uses to file server packages into the rank-up and adventure lists.
        /// </summary>
        public enum AttainmentPopupType {
            RankUpType = 1,//랭크업
            AdventureType = 2,//탐험패키지
        }

        //ChildParts List
        private UILabel _popupTitle;

        private UIButton _buyButton;
        private UILabel _buyPrice;

        private UILabel _popupTooltip;

        //ActiveObject
        private GameObject _rankUpGroup;

        private UILabel _rankUpTitle;
        private UILabel _rankUpContent;

        private GameObject _adventureGroup;

        private UILabel _adventureTitle;
        private UILabel _adventureContent;

        //---------------------------------------------------

        private List<int> _rankUpTableIndexList = new List<int>();
        /// <summary>
        /// Table row numbers for each tab, filled once in OnInitialize from each row's package
        /// type. Rows of any other type end up in neither list.
        /// </summary>
        private List<int> _adventureTableIndexList = new List<int>();

        /// <summary>
        /// Remembered so that ResponseAttainmentPackageData re-renders the same tab that SetPopup
        /// last showed.
        /// </summary>
        public AttainmentPopupType _popupType = AttainmentPopupType.RankUpType;
        public override void OnInitialize() {
            base.OnInitialize();

            _popupTitle = GetPart<UILabel>(Parts.Title);
            _buyButton = GetPart<UIButton>(Parts.BuyButton);
            // Clicking buy runs BuyPackage, which sends the player to the shop instead of
            // purchasing here.
            EventDelegate.Add(_buyButton.onClick, BuyPackage);
            // The price label is taken as the first UILabel under the buy button, so the prefab
            // must keep that label first.
            _buyPrice = UI.GetUIChildList<UILabel>(_buyButton.gameObject)[0];
            _popupTooltip = GetPart<UILabel>(Parts.Tooltip);

            //ActiveObject Setting
            _rankUpGroup = GetPart<GameObject>(Parts.RankUpGroup);
            // Each tab group must hold its title label first and its content label second.
            _rankUpTitle = UI.GetUIChildList<UILabel>(_rankUpGroup)[0];
            _rankUpContent = UI.GetUIChildList<UILabel>(_rankUpGroup)[1];
            _adventureGroup = GetPart<GameObject>(Parts.AdventureGroup);
            _adventureTitle = UI.GetUIChildList<UILabel>(_adventureGroup)[0];
            _adventureContent = UI.GetUIChildList<UILabel>(_adventureGroup)[1];

            //tableList Setting
            var sheet = TableAchievePackage.GetSheet();
            var sheetEnum = sheet.GetEnumerator();
            // Each row goes to a tab by its package type: star-count rows to adventure, user-rank
            // rows to rank-up.
            while(sheetEnum.MoveNext()) {
                PackageStandardType packageType = sheetEnum.Current.Value.packageType;
                switch(packageType) {
                    case PackageStandardType.AcquiredStarStandard:
                    _adventureTableIndexList.Add(sheetEnum.Current.Value.no);
                    break;
                    case PackageStandardType.UserRankStandard:
                    _rankUpTableIndexList.Add(sheetEnum.Current.Value.no);
                    break;
                }
            }
        }

        public override void OpenPopup(bool isIndependent) {
            base.OpenPopup(isIndependent);
        }

        public void SetPopup(AttainmentPopupType popupType, Response.AchievePackage packageData) {
            _popupType = popupType;
            // -1 means no package was found. It stays -1 for any nation not handled below, and
            // SetPopup then returns before touching the UI.
            int indexNo = -1;
            if(_popupType == AttainmentPopupType.RankUpType) {
                // Korea splits on the market platform (ONE store or the other build), while TWN
                // and PG share one lookup. Every lookup is called with 1.
                switch(CreaturesConfig.serviceNation) {
                    case ServiceNations.KOR:
                    if(CreaturesConfig.MarketPlatform == MarketPlatform.ONE) {
                        indexNo = TableInitCost.GetOneStoreGrownupPackageNo(1);
                    } else {
                        indexNo = TableInitCost.GetKorGoogleGrownUpPackageNo(1);
                    }
                    break;
                    case ServiceNations.Global:
                    indexNo = TableInitCost.GetGlobalGrownUpPackageNo(1);
                    break;
                    case ServiceNations.TWN:
                    case ServiceNations.PG:
                    indexNo = TableInitCost.GetPgGrownUpPackageNo(1);
                    break;
                }

                // Opening the rank-up tab clears the storage flag that asks the player to buy the
                // rank-up package again.
                if(GSingleton<StorageUser>.instance.isHaveToBuyRankupPackage) {//랭크업 재구매를 처리하기 위해 조건을 변경함
                    GSingleton<StorageUser>.instance.isHaveToBuyRankupPackage = false;
                }
            } else if(_popupType == AttainmentPopupType.AdventureType) {
                switch(CreaturesConfig.serviceNation) {
                    case ServiceNations.KOR:
                    if(CreaturesConfig.MarketPlatform == MarketPlatform.ONE) {
                        indexNo = TableInitCost.GetOneStoreAdventurePackageNo(1);
                    } else {
                        indexNo = TableInitCost.GetKorGoogleAdventurePackageNo(1);
                    }
                    break;
                    case ServiceNations.Global:
                    indexNo = TableInitCost.GetGlobalAdventurePackageNo(1);
                    break;
                    case ServiceNations.TWN:
                    case ServiceNations.PG:
                    indexNo = TableInitCost.GetPgAdventurePackageNo(1);
                    break;
                }
                // Opening the adventure tab clears the matching buy-again flag for the adventure
                // package.
                if(GSingleton<StorageUser>.instance.isHaveToBuyAdventurPackage) {//용사의 결심 재구입을 처리하기 위해 조건을 변경함
                    GSingleton<StorageUser>.instance.isHaveToBuyAdventurPackage = false;
                }
            }

            if(indexNo == -1) {
                return;
            }

            // The package's buy cost is mapped to a store price-tier string. The string is split
            // on "Tier" with empty pieces dropped, and the first piece is parsed as the tier
            // number; for example "Tier3" gives ["3"] and tier 3. If no piece remains, the price
            // label keeps its previous text.
            string tier = TableStoreInfo.GetPriceTier(TableShop.GetBuyCostAmount(indexNo));
            string[] sliceWord = { "Tier" };
            string[] strArray = tier.Split(sliceWord, System.StringSplitOptions.RemoveEmptyEntries);
            if(strArray.Length > 0) {
                int tierNumber = System.Convert.ToInt32(strArray[0]);
                float price = GSingleton<PurchaseManager>.instance.GetMarketCurrencyPrice(tierNumber);
                // Prices under 1 are written with plain ToString, e.g. 0.99. Larger prices go
                // through GetNumberWithQ. Both follow the market currency text and a space.
                if(price < 1) {
                    _buyPrice.text = Util.Text.StringFormat(GSingleton<PurchaseManager>.instance.GetMarketCurrencyText(), " ", price.ToString());
                } else {
                    _buyPrice.text = Util.Text.StringFormat(GSingleton<PurchaseManager>.instance.GetMarketCurrencyText(), " ", GSingleton<PurchaseManager>.instance.GetNumberWithQ(price));
                }
            }

            // Null package data means this package has not been bought, so the button stays
            // enabled. Otherwise the button is disabled and the price just written is replaced by
            // the bought-out text.
            if(packageData == null) {
                _buyButton.isEnabled = true;
            } else {
                _buyButton.isEnabled = false;
                _buyPrice.text = Localization.Get("BuyOut");
            }

            List<AttainmentPackageSimpleData> tempAttainmentPackageList = new List<AttainmentPackageSimpleData>();
            List<AttainmentPackageSimpleData> tempAttainmentPackageSubList = new List<AttainmentPackageSimpleData>();
            // These two flags carry over between loop iterations and are recomputed only when
            // packageData exists. Without package data, every entry is built as not received and
            // not complete.
            bool tempRewardReceived = false; //보상 획득 여부
            bool tempIsComplete = false; //완료 여부
            AttainmentPackageSimpleData tempAttainPackageData = null;
            if(_popupType == AttainmentPopupType.RankUpType) {
                _rankUpGroup.SetActive(true);
                _adventureGroup.SetActive(false);

                _popupTitle.text = Localization.Get("Title_GrownUpPackage");
                _rankUpTitle.text = Localization.Get("Title_GrownUpPackage");
                _rankUpContent.text = Localization.Get("Cont_GrownUpPackageInfo");
                _popupTooltip.text = Localization.Get("Cont_PackageRewardInfo");

                for(int i = 0; i < _rankUpTableIndexList.Count; i++) {
                    if(packageData != null) {
                        // Received means the row number is in the server's received_rewards.
                        // Complete means the row's standard value is at most achieve_value: with
                        // achieve_value 30, a standard of 30 is complete and 31 is not.
                        if(packageData.received_rewards.Contains(_rankUpTableIndexList[i])) {
                            tempRewardReceived = true;
                        } else {
                            tempRewardReceived = false;
                        }

                        if(TableAchievePackage.GetPackageStandardValue(_rankUpTableIndexList[i]) <= packageData.achieve_value) {
                            tempIsComplete = true;
                        } else {
                            tempIsComplete = false;
                        }
                    }

                    tempAttainPackageData = new AttainmentPackageSimpleData(_popupType,
                        _rankUpTableIndexList[i],
                        TableAchievePackage.GetPackageStandardValue(_rankUpTableIndexList[i]),
                        tempRewardReceived,
                        tempIsComplete,
                        TableAchievePackage.GetPackageItemTypeList(_rankUpTableIndexList[i]),
                        TableAchievePackage.GetPackageItemValueList(_rankUpTableIndexList[i]),
                        TableAchievePackage.GetPackageItemIndexList(_rankUpTableIndexList[i])
                        );

                    // Entries that are reached and flagged complete go to the sub list, which
                    // later lands after all other entries. Everything else goes to the main list,
                    // and so does every entry when there is no package data.
                    if(packageData != null) {
                        //달성 했지만 받지 않은 항목들
                        if(tempAttainPackageData._value <= packageData.achieve_value) {
                            if(tempAttainPackageData._isComplte) {
                                tempAttainmentPackageSubList.Add(tempAttainPackageData);
                            } else {
                                tempAttainmentPackageList.Add(tempAttainPackageData);
                            }
                        } else {    //달성하지 못했지만 보상은 다 받을 수 있는 항목들
                            tempAttainmentPackageList.Add(tempAttainPackageData);
                        }
                    } else {
                        tempAttainmentPackageList.Add(tempAttainPackageData);
                    }
                }
            } else if(_popupType == AttainmentPopupType.AdventureType) {
                _rankUpGroup.SetActive(false);
                _adventureGroup.SetActive(true);

                _popupTitle.text = Localization.Get("Title_AdventurePackage");
                _adventureTitle.text = Localization.Get("Title_AdventurePackage");
                _adventureContent.text = Localization.Get("Cont_AdventurePackageInfo");
                _popupTooltip.text = Localization.Get("Cont_PackageRewardInfo");

                for(int i = 0; i < _adventureTableIndexList.Count; i++) {
                    if(packageData != null) {
                        if(packageData.received_rewards.Contains(_adventureTableIndexList[i])) {
                            tempRewardReceived = true;
                        } else {
                            tempRewardReceived = false;
                        }

                        if(TableAchievePackage.GetPackageStandardValue(_adventureTableIndexList[i]) <= packageData.achieve_value) {
                            tempIsComplete = true;
                        } else {
                            tempIsComplete = false;
                        }
                    }

                    tempAttainPackageData = new AttainmentPackageSimpleData(_popupType,
                        _adventureTableIndexList[i],
                        TableAchievePackage.GetPackageStandardValue(_adventureTableIndexList[i]),
                        tempRewardReceived,
                        tempIsComplete,
                        TableAchievePackage.GetPackageItemTypeList(_adventureTableIndexList[i]),
                        TableAchievePackage.GetPackageItemValueList(_adventureTableIndexList[i]),
                        TableAchievePackage.GetPackageItemIndexList(_adventureTableIndexList[i])
                        );

                    if(packageData != null) {
                        //완료시 구분방법
                        if(tempAttainPackageData._value <= packageData.achieve_value) {
                            if(tempAttainPackageData._isComplte) {
                                tempAttainmentPackageSubList.Add(tempAttainPackageData);
                            } else {
                                tempAttainmentPackageList.Add(tempAttainPackageData);
                            }
                        } else {
                            tempAttainmentPackageList.Add(tempAttainPackageData);
                        }
                    } else {
                        tempAttainmentPackageList.Add(tempAttainPackageData);
                    }
                }
            }

            // Both lists are sorted by _value ascending before the sub list is appended. The
            // result is unfinished entries by standard value, then finished ones by standard
            // value. List.Sort is not stable, so entries with equal values may come in any order.
            tempAttainmentPackageList.Sort(new AttainmentPackageListSort());
            tempAttainmentPackageSubList.Sort(new AttainmentPackageListSort());

            for(int i = 0; i < tempAttainmentPackageSubList.Count; i++) {
                tempAttainmentPackageList.Add(tempAttainmentPackageSubList[i]);
            }
            SetSimpleInfoGap(78, 1);

            // The combined list replaces the base list popup's data and redraws its rows.
            SetDataListWithRefresh(ListPopupType.AttainmentPackageSimpleInfo, tempAttainmentPackageList);

            // The main UI view's special box is refreshed only when that view exists.
            MainUIView mainUIView = (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);
            if(mainUIView != null)
                mainUIView.RefreshSpecialBox();
        }
        
        private void BuyPackage() {
            // This popup closes before the shop opens on its charge category; the purchase itself
            // happens in the shop.
            ClosePopup();
            var shop = (ShopPopup)PopupBase.GetPopup(PopupUINo.ShopPopup);
            shop.OpenPopup(ShopCategory.Charge, false);
        }

        private void RequestBuyPackage(Response msg) {
            Request request = new Request();
            request.serial = 1;
            // Requests achievement-package data from the game server with serial 1. The reply goes
            // to ResponseAttainmentPackageData.
            SendGameServer(C2S_Command.GET_ACHIEVE_PACKAGE, request, ResponseAttainmentPackageData, false);
        }

        private void ResponseAttainmentPackageData(Response msg) {
            // Both stored lists are cleared and rebuilt from the reply: package_type 1 goes to
            // rank-up, 2 goes to adventure, and any other type is dropped.
            GSingleton<StorageUser>.instance.rankupPackageDataList.Clear();
            GSingleton<StorageUser>.instance.adventurePackageDataList.Clear();
            for(int i = 0; i < msg.buy_package_info.Count; i++) {
                if(msg.buy_package_info[i].package_type == 1) {
                    GSingleton<StorageUser>.instance.rankupPackageDataList.Add(msg.buy_package_info[i]);
                } else if(msg.buy_package_info[i].package_type == 2) {
                    GSingleton<StorageUser>.instance.adventurePackageDataList.Add(msg.buy_package_info[i]);
                }
            }

            // The last package in the current tab's list is taken as the player's package data. An
            // empty list leaves null, which SetPopup shows as not bought.
            Response.AchievePackage package = null;
            if(_popupType == AttainmentPopupType.RankUpType) {
                if(GSingleton<StorageUser>.instance.rankupPackageDataList.Count > 0) {
                    package = GSingleton<StorageUser>.instance.rankupPackageDataList[GSingleton<StorageUser>.instance.rankupPackageDataList.Count - 1];
                }
                GSingleton<StorageUser>.instance.isHaveToBuyRankupPackage = false;
            } else if(_popupType == AttainmentPopupType.AdventureType) {
                if(GSingleton<StorageUser>.instance.adventurePackageDataList.Count > 0) {
                    package = GSingleton<StorageUser>.instance.adventurePackageDataList[GSingleton<StorageUser>.instance.adventurePackageDataList.Count - 1];
                }
                GSingleton<StorageUser>.instance.isHaveToBuyAdventurPackage = false;
            }
            // Re-renders the current tab with the fresh server data.
            SetPopup(_popupType, package);
        }

        /// <summary>
        /// Orders entries by _value ascending, so values 30, 10, 20 become 10, 20, 30. Equal values
        /// compare as 0.
        /// </summary>
        private class AttainmentPackageListSort : IComparer<AttainmentPackageSimpleData> {
            public int Compare(AttainmentPackageSimpleData x, AttainmentPackageSimpleData y) {
                if(x._value > y._value) {
                    return 1;
                } else if(x._value < y._value) {
                    return -1;
                } else {
                    return 0;
                }
            }
        }
    }
}
