/*
 * Holds guild raid, reward and guild ranking data and the list-row views that display it. Each
 * data class is filled once in its constructor, from a server response object or from table
 * lookups keyed by a reward table id. Each SimpleInfoBase subclass binds its widgets by part index
 * in OnInitialize. OnSetSimpleInfo then casts the incoming DataStructBase to its matching data
 * class and writes sprites and labels, so OnInitialize must run first. Rows for the player's own
 * guild get a lighter background. Reward rows map reward entries, by position, onto four slot
 * widgets built in advance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Creatures
{
/// <summary>
/// Row view for one guild raid ranking entry; OnSetSimpleInfo must receive a GuildRaidRankingData
/// or the cast throws InvalidCastException.
/// </summary>
public class GuildRaidRankingSimpleInfo : SimpleInfoBase
{
    /// <summary>
    /// Values are sequential part indexes starting at 0 (BackGround 0, Label_Ranking 1 …
    /// Label_RaidScore 8), so inserting a member shifts every later index passed to GetPart.
    /// </summary>
    private enum Parts
    {
        BackGround = 0,
        Label_Ranking,

        Spr_GuildMark,
        Spr_Medal,

        Label_Level,
        Label_GuildName,
        Label_MemberCount,
        Label_RaidBossLevel,
        Label_RaidScore
    }

    private UILabel _labelRanking;

    private UISprite _sprGuildMark;
    private UISprite _sprMealIcon;

    private UILabel _labelLevel;
    private UILabel _labelGuildName;
    private UILabel _labelMemberCount;
    private UILabel _labelRaidBossLevel;
    private UILabel _labelRaidScore;

    private UISprite _sprUserBg;
    private UISprite _sprRankingBg;
    private UISprite _sprSimpleInfoBg;

    protected override void OnInitialize()
    {
        // The background part is a container whose first three UISprite children are used as the
        // user, ranking and info backgrounds, in that order.
        GameObject backGroundObject = GetPart<GameObject>((int)Parts.BackGround);

        // The child list is queried once per field, and indexes 0 to 2 require at least three
        // sprites under the background object.
        _sprUserBg = UI.GetUIChildList<UISprite>(backGroundObject)[0];
        _sprRankingBg = UI.GetUIChildList<UISprite>(backGroundObject)[1];
        _sprSimpleInfoBg = UI.GetUIChildList<UISprite>(backGroundObject)[2];

        _labelRanking = GetPart<UILabel>((int)Parts.Label_Ranking);
        _sprGuildMark = GetPart<UISprite>((int)Parts.Spr_GuildMark);
        _sprMealIcon = GetPart<UISprite>((int)Parts.Spr_Medal);
        _labelLevel = GetPart<UILabel>((int)Parts.Label_Level);
        _labelGuildName = GetPart<UILabel>((int)Parts.Label_GuildName);
        _labelMemberCount = GetPart<UILabel>((int)Parts.Label_MemberCount);
        _labelRaidBossLevel = GetPart<UILabel>((int)Parts.Label_RaidBossLevel);
        _labelRaidScore = GetPart<UILabel>((int)Parts.Label_RaidScore);
    }

    protected override void OnSetSimpleInfo(DataStructBase data)
    {
        GuildRaidRankingData rankingData = (GuildRaidRankingData)data;

        // Ranks 1 to 3 show a medal sprite instead of a number; rank 2 pads to
        // "img_SimpleInfo_Rank_02" through D2, while rank 4 hides the medal and prints "4".
        if (rankingData._ranking >= 1 && rankingData._ranking <= 3)
        {
            _sprMealIcon.enabled = true;
            _sprMealIcon.spriteName = string.Format("img_SimpleInfo_Rank_{0:D2}", rankingData._ranking);
            _labelRanking.enabled = false;
        }
        else
        {
            _sprMealIcon.enabled = false;
            _labelRanking.enabled = true;
            _labelRanking.text = rankingData._ranking.ToString();
        }

        // The own guild is detected by comparing guild names against the stored user's guild data,
        // not by id.
        if (rankingData._guildName.Equals(GSingleton<StorageUser>.instance.guildData.name))
        {
            // The grey tint and the _04/_03 backgrounds mark the player's own guild, and the brown
            // tint with _02/_01 marks others; GuildRankingSimpleInfo uses the same scheme with
            // Color32 values.
            _sprUserBg.color = new Color(0.701f, 0.701f, 0.701f);
            _sprRankingBg.spriteName = "img_challengeReward_bg_04";
            _sprSimpleInfoBg.spriteName = "img_challengeReward_bg_03";
        }
        else
        {
            _sprUserBg.color = new Color(0.556f, 0.498f, 0.4f);
            _sprRankingBg.spriteName = "img_challengeReward_bg_02";
            _sprSimpleInfoBg.spriteName = "img_challengeReward_bg_01";
        }

        // D2 pads the mark number to two digits, so mark 7 becomes "icon_guildicon_07".
        _sprGuildMark.spriteName = string.Format("icon_guildicon_{0:D2}", rankingData._guildMark);
        _labelLevel.text = string.Format("LV.{0}", rankingData._guildLevel);
        _labelGuildName.text = rankingData._guildName;

        // The cap comes from GetGuildMaxMember(1) whatever _guildLevel is; with 5 members and a
        // cap of 30 this reads "05 / 30".
        _labelMemberCount.text = string.Format("{0:D2} / {1:D2}", rankingData._guildMemberCount, TableInitData.GetGuildMaxMember(1));
        // The localized format strings supply the surrounding text, and {0} receives the boss
        // level and the long damage value respectively.
        _labelRaidBossLevel.text = string.Format(Localization.Get("Cont_RaidBossLevel"), rankingData._guildRaidBossLevel);
        _labelRaidScore.text = string.Format(Localization.Get("Cont_RaidRankPoint"), rankingData._damage);
    }
}

/// <summary>
/// Flat copy of one server raid ranking entry, together with the viewer's own ranking passed in
/// separately.
/// </summary>
public class GuildRaidRankingData : DataStructBase
{
    public int _ranking;
    public int _guildMark;
    public int _guildMemberCount;
    public int _guildRaidBossLevel;
    public long _damage;

    /// <summary>
    /// Set from the constructor argument; GuildRaidRankingSimpleInfo does not read it.
    /// </summary>
    public int _playerRanking;

    public int _guildLevel = 1;
    public string _guildName = string.Empty;

    public GuildRaidRankingData(creatures.Response.GuildRaidRankInfo info, int playerRanking)
    {
        _ranking = info.ranking;
        _guildMark = info.guild_mark;
        _guildLevel = info.guild_level;
        _guildName = info.guild_name;
        _guildMemberCount = info.member_count;
        _guildRaidBossLevel = info.raid_boss_level;
        _damage = info.damage;
        _playerRanking = playerRanking;
    }
}

/// <summary>
/// One reward tier of the raid ranking reward table, built from the table row with the given id.
/// </summary>
public class GuildRaidRewardRankingData : DataStructBase
{
    public int _ranking;
    public RakingType _rankingType;
    public List<RaidRewardData> _rewardDataList;

    public GuildRaidRewardRankingData(int rewardTableID)
    {
        // For Rank tiers this is a place number; for Cumulate tiers the view multiplies it by 0.01
        // before showing it as a percentage.
        _ranking = TableGuildRaidRankingReward.GetRaidRankValue(rewardTableID);
        _rankingType = TableGuildRaidRankingReward.GetRaidRankType(rewardTableID);

        _rewardDataList = new List<RaidRewardData>();

        List<ItemType> typeList = TableGuildRaidRankingReward.GetItemTypeList(rewardTableID);
        List<int> rewardNoList = TableGuildRaidRankingReward.GetRaidRankRewardNoList(rewardTableID);
        List<int> rewardAmountList = TableGuildRaidRankingReward.GetRaidRewardAmountList(rewardTableID);

        // The type list alone decides how many entries are built; when the number or amount list
        // is shorter, those fields keep whatever RaidRewardData initializes them to.
        for (int i = 0; i < typeList.Count; i++)
        {
            RaidRewardData raidReward = new RaidRewardData();

            if (i < typeList.Count)
                raidReward._itemType = typeList[i];

            if (i < rewardNoList.Count)
                raidReward._rewardNo = rewardNoList[i];

            if (i < rewardAmountList.Count)
                raidReward._rewardAmount = rewardAmountList[i];

            _rewardDataList.Add(raidReward);
        }
    }
}

/// <summary>
/// Row view for a ranking reward tier: a medal or rank label, plus up to four reward slots.
/// </summary>
public class GuildRaidRewardRankingSimpleInfo : SimpleInfoBase
{
    /// <summary>
    /// Widgets of one reward slot, read from the children of the slot's root object; copied by
    /// value into the list.
    /// </summary>
    public struct RewardItemUI
    {
        /// <summary>
        /// These values index the child sprite list, except RewardValue (5), which indexes the
        /// separate UILabel child list; starting at 1 leaves child index 0 unbound.
        /// </summary>
        private enum ItemParts
        {
            CreatureIcon = 1,
            ItemIcon,
            curStar,
            maxStar,
            RewardValue
        }

        public UISprite _creatureIcon;
        public UISprite _itemIcon;
        public UISprite _curStar;
        public UISprite _maxStar;
        public UILabel _labelRewardValue;
        public GameObject _parent;

        public RewardItemUI(GameObject parent)
        {
            _parent = parent;
            // The sprite children need at least five entries (index 4) and the label children at
            // least six (index 5), or the constructor throws.
            _creatureIcon = UI.GetUIChildList<UISprite>(parent)[(int)ItemParts.CreatureIcon];
            _itemIcon = UI.GetUIChildList<UISprite>(parent)[(int)ItemParts.ItemIcon];
            _curStar = UI.GetUIChildList<UISprite>(parent)[(int)ItemParts.curStar];
            _maxStar = UI.GetUIChildList<UISprite>(parent)[(int)ItemParts.maxStar];
            _labelRewardValue = UI.GetUIChildList<UILabel>(parent)[(int)ItemParts.RewardValue];
        }

        /// <summary>
        /// Deactivating the root hides every widget of the slot at once; a null root is ignored.
        /// </summary>
        public void CloseUI()
        {
            if (_parent != null)
            {
                _parent.SetActive(false);
            }
        }

        public void OpenUI()
        {
            if (_parent != null)
            {
                _parent.SetActive(true);
            }
        }
    }

    /// <summary>
    /// RankingSprite starts at 1, so part 0 is not bound by this view.
    /// </summary>
    private enum Parts
    {
        RankingSprite = 1,
        RankingLabel,

        RewardItem_01,
        RewardItem_02,
        RewardItem_03,
        RewardItem_04
    }

    UISprite _spriteRanking;
    UILabel _labelRanking;

    /// <summary>
    /// Four slots in display order; OnSetSimpleInfo indexes this list by reward position, so a tier
    /// with more than four rewards would run past it.
    /// </summary>
    private List<RewardItemUI> _rewardItemUIList = new List<RewardItemUI>();

    protected override void OnInitialize()
    {
        _spriteRanking = GetPart<UISprite>((int)Parts.RankingSprite);
        _labelRanking = GetPart<UILabel>((int)Parts.RankingLabel);

        RewardItemUI tempItemUI = new RewardItemUI(GetPart<GameObject>((int)Parts.RewardItem_01));
        _rewardItemUIList.Add(tempItemUI);

        tempItemUI = new RewardItemUI(GetPart<GameObject>((int)Parts.RewardItem_02));
        _rewardItemUIList.Add(tempItemUI);

        tempItemUI = new RewardItemUI(GetPart<GameObject>((int)Parts.RewardItem_03));
        _rewardItemUIList.Add(tempItemUI);

        tempItemUI = new RewardItemUI(GetPart<GameObject>((int)Parts.RewardItem_04));
        _rewardItemUIList.Add(tempItemUI);
    }

    protected override void OnSetSimpleInfo(DataStructBase data)
    {
        GuildRaidRewardRankingData dataStorage = (GuildRaidRewardRankingData)data;

        // Rank tiers, for example: rank 2 shows the medal, rank 5 shows the localized "RankNumber"
        // text, and rank 10 or more also appends " Over".
        if (dataStorage._rankingType == RakingType.Rank)
        {
            if (dataStorage._ranking >= 1 && dataStorage._ranking <= 3)
            {
                _spriteRanking.enabled = true;
                _labelRanking.enabled = false;
                _spriteRanking.spriteName = string.Format("img_SimpleInfo_Rank_{0:D2}", dataStorage._ranking);
            }
            else
            {
                _spriteRanking.enabled = false;
                _labelRanking.enabled = true;
                // For ranking 10, StringFormat joins the localized rank text, a space and "Over";
                // ranking 7 only formats the localized rank text.
                if (dataStorage._ranking >= 10)
                {
                    _labelRanking.text = Util.Text.StringFormat(new string[] { Util.Localize.GetLocalizeText("RankNumber", dataStorage._ranking.ToString()), " ", "Over" });
                }
                else
                {
                    _labelRanking.text = string.Format(Localization.Get("RankNumber"), dataStorage._ranking.ToString());
                }
            }
        }
        else if (dataStorage._rankingType == RakingType.Cumulate)
        {
            // Cumulate tiers scale _ranking by 0.01 before formatting, so 150 becomes 1.5; any
            // other ranking type leaves both ranking widgets as the previous call set them.
            _spriteRanking.enabled = false;
            _labelRanking.enabled = true;
            _labelRanking.text = Util.Localize.GetLocalizeText("RankPercentage", dataStorage._ranking * 0.01f);
        }

        // Only slots that have a matching reward entry are updated; entries of type None hide
        // their slot and skip the rest of the loop body.
        for (int index = 0; index < dataStorage._rewardDataList.Count; index++)
        {
            if (dataStorage._rewardDataList[index]._itemType == ItemType.None)
            {
                _rewardItemUIList[index].CloseUI();
                continue;
            }

            _rewardItemUIList[index].OpenUI();

            // Creature and creature-item rewards show a portrait with current and max star sprites
            // and hide the amount label; the two differ only in which ATLAS setter fills them.
            if (dataStorage._rewardDataList[index]._itemType == ItemType.Creature)
            {
                _rewardItemUIList[index]._creatureIcon.gameObject.SetActive(true);
                _rewardItemUIList[index]._itemIcon.gameObject.SetActive(false);

                _rewardItemUIList[index]._curStar.gameObject.SetActive(true);
                _rewardItemUIList[index]._maxStar.gameObject.SetActive(true);
                _rewardItemUIList[index]._labelRewardValue.gameObject.SetActive(false);

                Util.ATLAS.SetCreaturePortraitImage(dataStorage._rewardDataList[index]._rewardNo,
                        _rewardItemUIList[index]._creatureIcon,
                        _rewardItemUIList[index]._curStar,
                        _rewardItemUIList[index]._maxStar);
            }
            else if (dataStorage._rewardDataList[index]._itemType == ItemType.CreatureItem)
            {
                _rewardItemUIList[index]._creatureIcon.gameObject.SetActive(true);
                _rewardItemUIList[index]._itemIcon.gameObject.SetActive(false);

                _rewardItemUIList[index]._curStar.gameObject.SetActive(true);
                _rewardItemUIList[index]._maxStar.gameObject.SetActive(true);
                _rewardItemUIList[index]._labelRewardValue.gameObject.SetActive(false);

                Util.ATLAS.SetItemPortraitImage(dataStorage._rewardDataList[index]._rewardNo,
                    _rewardItemUIList[index]._creatureIcon,
                    _rewardItemUIList[index]._curStar,
                    _rewardItemUIList[index]._maxStar);
            }
            else if (dataStorage._rewardDataList[index]._itemType == ItemType.GachaTicket ||
                     dataStorage._rewardDataList[index]._itemType == ItemType.ItemGachaTicket)
            {
                _rewardItemUIList[index]._creatureIcon.gameObject.SetActive(false);
                _rewardItemUIList[index]._itemIcon.gameObject.SetActive(true);

                _rewardItemUIList[index]._curStar.gameObject.SetActive(false);
                _rewardItemUIList[index]._maxStar.gameObject.SetActive(false);
                _rewardItemUIList[index]._labelRewardValue.gameObject.SetActive(true);
                _rewardItemUIList[index]._labelRewardValue.text = dataStorage._rewardDataList[index]._rewardAmount.ToString();
                _rewardItemUIList[index]._itemIcon.spriteName = TableShop.GetProductImage(dataStorage._rewardDataList[index]._rewardNo);
            }
            else
            {
                _rewardItemUIList[index]._creatureIcon.gameObject.SetActive(false);
                _rewardItemUIList[index]._itemIcon.gameObject.SetActive(true);

                _rewardItemUIList[index]._curStar.gameObject.SetActive(false);
                _rewardItemUIList[index]._maxStar.gameObject.SetActive(false);
                _rewardItemUIList[index]._labelRewardValue.gameObject.SetActive(true);
                _rewardItemUIList[index]._labelRewardValue.text = dataStorage._rewardDataList[index]._rewardAmount.ToString();
                _rewardItemUIList[index]._itemIcon.spriteName = Util.GameContents.GetItemTypeSpriteName(dataStorage._rewardDataList[index]._itemType, dataStorage._rewardDataList[index]._rewardNo);
            }
        }
    }
}

/// <summary>
/// One weekly damage-reward tier from TableRaidDamageReward, built by the same positional rule as
/// GuildRaidRewardRankingData.
/// </summary>
public class GuildRaidRewardWeeklyData : DataStructBase
{
    public string _damageDescription;
    public List<RaidRewardData> _rewardDataList;

    public GuildRaidRewardWeeklyData(int rewardTableID)
    {
        _damageDescription = TableRaidDamageReward.GetRaidRankRewardDescription(rewardTableID);

        _rewardDataList = new List<RaidRewardData>();

        List<ItemType> typeList = TableRaidDamageReward.GetItemTypeList(rewardTableID);
        List<int> rewardNoList = TableRaidDamageReward.GetDamageRankRewardNoList(rewardTableID);
        List<int> rewardAmountList = TableRaidDamageReward.GetDamageRankRewardAmountList(rewardTableID);

        // As in the ranking tier, the type list sets the count and shorter number or amount lists
        // leave later fields unset.
        for (int i = 0; i < typeList.Count; i++)
        {
            RaidRewardData raidReward = new RaidRewardData();

            if (i < typeList.Count)
                raidReward._itemType = typeList[i];

            if (i < rewardNoList.Count)
                raidReward._rewardNo = rewardNoList[i];

            if (i < rewardAmountList.Count)
                raidReward._rewardAmount = rewardAmountList[i];

            _rewardDataList.Add(raidReward);
        }
    }
}

/// <summary>
/// Row view for a weekly damage-reward tier: a damage description label plus up to four reward
/// slots.
/// </summary>
public class GuildRaidRewardWeeklySimpleInfo : SimpleInfoBase
{
    public struct RewardItemUI
    {
        /// <summary>
        /// Same slot layout as the ranking view's RewardItemUI, with the values written out
        /// explicitly.
        /// </summary>
        private enum Parts
        {
            CreatureIcon = 1,
            ItemIcon = 2,
            curStar = 3,
            maxStar = 4,
            RewardValue = 5
        }

        public UISprite _creatureIcon;
        public UISprite _itemIcon;
        public UISprite _curStar;
        public UISprite _maxStar;
        public UILabel _labelRewardValue;
        public GameObject _parent;

        public RewardItemUI(GameObject parent)
        {
            _parent = parent;
            _creatureIcon = UI.GetUIChildList<UISprite>(parent)[(int)Parts.CreatureIcon];
            _itemIcon = UI.GetUIChildList<UISprite>(parent)[(int)Parts.ItemIcon];
            _curStar = UI.GetUIChildList<UISprite>(parent)[(int)Parts.curStar];
            _maxStar = UI.GetUIChildList<UISprite>(parent)[(int)Parts.maxStar];
            _labelRewardValue = UI.GetUIChildList<UILabel>(parent)[(int)Parts.RewardValue];
        }

        public void OpenUI()
        {
            if (_parent != null) _parent.SetActive(true);
        }

        public void CloseUI()
        {
            if (_parent != null) _parent.SetActive(false);
        }
    }

    /// <summary>
    /// The damage label is part 0, and the four slots follow as parts 1 to 4.
    /// </summary>
    private enum Parts
    {
        DamageLabel = 0,

        RewardItem_01,
        RewardItem_02,
        RewardItem_03,
        RewardItem_04
    }

    private UILabel _labelDamage;

    private List<RewardItemUI> _rewardItemUIList = new List<RewardItemUI>();

    protected override void OnInitialize()
    {
        _labelDamage = GetPart<UILabel>((int)Parts.DamageLabel);

        RewardItemUI tempItemUI = new RewardItemUI(GetPart<GameObject>((int)Parts.RewardItem_01));
        _rewardItemUIList.Add(tempItemUI);

        tempItemUI = new RewardItemUI(GetPart<GameObject>((int)Parts.RewardItem_02));
        _rewardItemUIList.Add(tempItemUI);

        tempItemUI = new RewardItemUI(GetPart<GameObject>((int)Parts.RewardItem_03));
        _rewardItemUIList.Add(tempItemUI);

        tempItemUI = new RewardItemUI(GetPart<GameObject>((int)Parts.RewardItem_04));
        _rewardItemUIList.Add(tempItemUI);
    }

    protected override void OnSetSimpleInfo(DataStructBase data)
    {
        GuildRaidRewardWeeklyData dataStorage = (GuildRaidRewardWeeklyData)data;
        // The description text comes ready-made from the damage reward table and is shown
        // unchanged.
        _labelDamage.text = dataStorage._damageDescription;

        for (int index = 0; index < dataStorage._rewardDataList.Count; index++)
        {
            if (dataStorage._rewardDataList[index]._itemType == ItemType.None)
            {
                _rewardItemUIList[index].CloseUI();
                continue;
            }

            _rewardItemUIList[index].OpenUI();

            // Here only Creature uses the portrait path; CreatureItem falls through to the item
            // branch and shows an amount label.
            if (dataStorage._rewardDataList[index]._itemType == ItemType.Creature)
            {
                _rewardItemUIList[index]._creatureIcon.gameObject.SetActive(true);
                _rewardItemUIList[index]._itemIcon.gameObject.SetActive(false);

                _rewardItemUIList[index]._curStar.gameObject.SetActive(true);
                _rewardItemUIList[index]._maxStar.gameObject.SetActive(true);
                _rewardItemUIList[index]._labelRewardValue.gameObject.SetActive(false);
                _rewardItemUIList[index]._creatureIcon.spriteName = Util.GameContents.GetItemTypeSpriteName(dataStorage._rewardDataList[index]._itemType, dataStorage._rewardDataList[index]._rewardNo);

                // The current-star sprite name comes from the creature's grade and rarity, and the
                // max-star name pads the max rarity, so 5 gives
                // "img_contents_portrait_maxraritystar_05"; both are loaded from
                // "PortraitAtlas_01".
                Util.ATLAS.ChangeAtlasWithSprite(this._rewardItemUIList[index]._curStar, "PortraitAtlas_01", Util.GameContents.GetFixedStarImgNameForPortrait(TableCreature.GetGradeType(dataStorage._rewardDataList[index]._rewardNo), TableCreature.GetRarity(dataStorage._rewardDataList[index]._rewardNo)));
                Util.ATLAS.ChangeAtlasWithSprite(this._rewardItemUIList[index]._maxStar, "PortraitAtlas_01", string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreature.GetMaxRarity(dataStorage._rewardDataList[index]._rewardNo)));
            }
            else
            {
                _rewardItemUIList[index]._creatureIcon.gameObject.SetActive(false);
                _rewardItemUIList[index]._itemIcon.gameObject.SetActive(true);

                _rewardItemUIList[index]._curStar.gameObject.SetActive(false);
                _rewardItemUIList[index]._maxStar.gameObject.SetActive(false);
                _rewardItemUIList[index]._labelRewardValue.gameObject.SetActive(true);
                // Every non-creature slot shows its amount; only the icon source differs, as in
                // the ranking view.
                _rewardItemUIList[index]._labelRewardValue.text = dataStorage._rewardDataList[index]._rewardAmount.ToString();

                if (dataStorage._rewardDataList[index]._itemType == ItemType.GachaTicket ||
                     dataStorage._rewardDataList[index]._itemType == ItemType.ItemGachaTicket)
                {
                    _rewardItemUIList[index]._itemIcon.spriteName = TableShop.GetProductImage(dataStorage._rewardDataList[index]._rewardNo);
                }
                else
                {
                    _rewardItemUIList[index]._itemIcon.spriteName = Util.GameContents.GetItemTypeSpriteName(dataStorage._rewardDataList[index]._itemType, dataStorage._rewardDataList[index]._rewardNo);
                }
            }
        }
    }
}

/// <summary>
/// Guild ranking row data that exposes its private fields through read-write properties.
/// </summary>
public class GuildRankingData : DataStructBase
{
    public int guildId
    {
        get { return _guildId; }
        set { _guildId = value; }
    }

    public int guildRanking
    {
        get { return _guildRanking; }
        set { _guildRanking = value; }
    }

    public int guildMark
    {
        get { return _guildMark; }
        set { _guildMark = value; }
    }

    public int guildLevel
    {
        get { return _guildLevel; }
        set { _guildLevel = value; }
    }

    public string guildName
    {
        get { return _guildName; }
        set { _guildName = value; }
    }

    public string masterName
    {
        get { return _masterName; }
        set { _masterName = value; }
    }

    public bool guildPublic
    {
        get { return _guildPublic; }
        set { _guildPublic = value; }
    }

    public int guildMember
    {
        get { return _guildMember; }
        set { _guildMember = value; }
    }

    public int guildAbility1st
    {
        get { return _guildAbility1st; }
        set { _guildAbility1st = value; }
    }

    public int guildAbility2nd
    {
        get { return _guildAbility2nd; }
        set { _guildAbility2nd = value; }
    }


    int _guildId;
    int _guildRanking;
    int _guildMark;
    int _guildLevel;
    string _guildName;
    string _masterName;
    bool _guildPublic;
    int _guildMember;
    int _guildAbility1st;
    int _guildAbility2nd;

    public GuildRankingData(int guildId, int guildRanking, int guildMark, int guildLevel, string guildName, string masterName,
        bool guildPublic, int guildMember, int guildAbility1st, int guildAbility2nd)
    {
        _guildId = guildId;
        _guildRanking = guildRanking;
        _guildMark = guildMark;
        _guildLevel = guildLevel;
        _guildName = guildName;
        _masterName = masterName;
        _guildPublic = guildPublic;
        _guildMember = guildMember;

        // Ability ids missing from the ability table become 0, which the view treats as an empty
        // slot; for example, an id of 99 with no table row is stored as 0.
        Dictionary<int, TableGuildAbilityData> guildAbilityList = TableGuildAbility.GetSheet();

        if (guildAbilityList.ContainsKey(guildAbility1st))
            _guildAbility1st = guildAbility1st;
        else
            _guildAbility1st = 0;

        if (guildAbilityList.ContainsKey(guildAbility2nd))
            _guildAbility2nd = guildAbility2nd;
        else
            _guildAbility2nd = 0;
    }
}

/// <summary>
/// Row view for the general guild ranking list; the own guild is detected by id.
/// </summary>
public class GuildRankingSimpleInfo : SimpleInfoBase
{
    /// <summary>
    /// Backgrounds use parts 0 to 4 and content starts at 10, so parts 5 to 9 are not bound here.
    /// </summary>
    enum Parts
    {
        UserNameBackground = 0,
        RankingBackground = 1,
        SimpleInfoBackground = 2,

        AbilityBg1st = 3,
        AbilityBg2st = 4,

        GuildRanking = 10,
        GuildMark,
        GuildLevel,
        GuildName,
        MasterName,
        GuildPublic,
        GuildMember,
        Ability1st,
        Ability2nd
    }

    UISprite _userNameBG;
    UISprite _rankingBG;
    UISprite _simpleInfoBG;

    UISprite _abilityBg1;
    UISprite _abilityBg2;

    UILabel _guildRanking;
    UISprite _guildMark;
    UILabel _guildLevel;
    UILabel _guildName;
    UILabel _masterName;
    UILabel _guildPublic;
    UILabel _guildMember;

    UISprite _ability1st;
    UISprite _ability2nd;

    /// <summary>
    /// 178/255 ≈ 0.698 and 144/127/103 over 255 ≈ 0.565/0.498/0.404, close to the float colours in
    /// GuildRaidRankingSimpleInfo.
    /// </summary>
    Color _myColor = new Color32(178, 178, 178, 255);
    Color _userColor = new Color32(144, 127, 103, 255);

    /// <summary>
    /// Explicit cast of the shared _current; a non-null _current of another SimpleInfoBase type
    /// throws InvalidCastException.
    /// </summary>
    public static GuildRankingSimpleInfo current { get { return (GuildRankingSimpleInfo)_current; } }

    protected override void OnInitialize()
    {
        _userNameBG = GetPart<UISprite>(Parts.UserNameBackground);
        _rankingBG = GetPart<UISprite>(Parts.RankingBackground);
        _simpleInfoBG = GetPart<UISprite>(Parts.SimpleInfoBackground);

        _abilityBg1 = GetPart<UISprite>(Parts.AbilityBg1st);
        _abilityBg2 = GetPart<UISprite>(Parts.AbilityBg2st);

        _guildRanking = GetPart<UILabel>(Parts.GuildRanking);
        _guildMark = GetPart<UISprite>(Parts.GuildMark);
        _guildLevel = GetPart<UILabel>(Parts.GuildLevel);
        _guildName = GetPart<UILabel>(Parts.GuildName);
        _masterName = GetPart<UILabel>(Parts.MasterName);
        _guildPublic = GetPart<UILabel>(Parts.GuildPublic);
        _guildMember = GetPart<UILabel>(Parts.GuildMember);

        _ability1st = GetPart<UISprite>(Parts.Ability1st);
        _ability2nd = GetPart<UISprite>(Parts.Ability2nd);
    }

    protected override void OnSetSimpleInfo(DataStructBase pure)
    {
        GuildRankingData data = (GuildRankingData)pure;

        // Own-guild check compares ids with the stored user's guildId.
        if (data.guildId == GSingleton<StorageUser>.instance.guildId)
        {
            _userNameBG.color = _myColor;
            _rankingBG.spriteName = "img_challengeReward_bg_04";
            _simpleInfoBG.spriteName = "img_challengeReward_bg_03";
        }
        else
        {
            _userNameBG.color = _userColor;
            _rankingBG.spriteName = "img_challengeReward_bg_02";
            _simpleInfoBG.spriteName = "img_challengeReward_bg_01";
        }

        _guildRanking.text = data.guildRanking.ToString();
        _guildMark.spriteName = string.Format("icon_guildicon_{0:D2}", data.guildMark);
        _guildLevel.text = Util.Text.StringFormat(new string[] { "LV.", data.guildLevel.ToString() });
        _guildName.text = data.guildName;
        _masterName.text = data.masterName;

        if (data.guildPublic)
            _guildPublic.text = Localization.Get("PUBLIC");
        else
            _guildPublic.text = Localization.Get("PRIVATE");
        // Unlike the raid view, the cap comes from the guild's own level, for example "12/20".
        _guildMember.text = Util.Text.StringFormat(new string[] { data.guildMember.ToString(), "/", TableGuildLevel.GetMemberMaxCount(data.guildLevel).ToString() });

        // A positive ability id shows its icon; otherwise the icon is hidden and only then is the
        // slot background repainted with the own or other colour pair.
        if (0 < data.guildAbility1st)
        {
            _ability1st.gameObject.SetActive(true);
            _ability1st.spriteName = TableGuildAbility.GetAbilityicon(data.guildAbility1st);
        }
        else
        {
            _ability1st.gameObject.SetActive(false);

            if (data.guildId == GSingleton<StorageUser>.instance.guildId)
                _abilityBg1.spriteName = "img_challengeReward_bg_04";
            else
                _abilityBg1.spriteName = "img_challengeReward_bg_02";
        }

        if (0 < data.guildAbility2nd)
        {
            _ability2nd.gameObject.SetActive(true);
            _ability2nd.spriteName = TableGuildAbility.GetAbilityicon(data.guildAbility2nd);
        }
        else
        {
            _ability2nd.gameObject.SetActive(false);

            if (data.guildId == GSingleton<StorageUser>.instance.guildId)
                _abilityBg2.spriteName = "img_challengeReward_bg_04";
            else
                _abilityBg2.spriteName = "img_challengeReward_bg_02";
        }
    }
}

/// <summary>
/// Guild summary built from a server GuildInfo; the -1 and true defaults are replaced by the
/// constructor.
/// </summary>
public class GuildSimpleData : DataStructBase
{
    public string _name;

    public int _guildId = -1;

    public int _guildRanking;

    public int _memberCount = -1;

    public int _mark;

    /// <summary>
    /// Not assigned by the constructor, so it stays null unless set elsewhere.
    /// </summary>
    public string _masterLeagueIconName;

    public string _masterName;

    public bool _isPublic = true;

    public int _rankLimit;

    public int _ladderLimit;

    public int _guildLevel;

    public int _ability1st = -1;

    public int _ability2nd = -1;

    public GuildSimpleData(creatures.Response.GuildInfo info, int guildRanking)
    {
        _guildId = info.guild_id;
        _name = info.guild_name;
        _guildRanking = guildRanking;
        _mark = info.mark;
        _memberCount = info.member_count;
        _masterName = info.master_name;
        // The server's auto-joining flag is stored as the public flag.
        _isPublic = info.auto_joining;
        _rankLimit = info.rank_condition;
        _ladderLimit = info.ladder_score_condition;
        _guildLevel = info.level;
        // ability_slot must hold at least two entries, or indexing throws.
        _ability1st = info.ability_slot[0];
        _ability2nd = info.ability_slot[1];
    }
}
}
