/*
 * Holds one creature's state: ids, level and experience, transcendence level and experience, skill
 * levels, lock flag and equipped item numbers. It also computes level gains against the
 * TableCreature experience tables. Instances are filled through InitializeCreature, either from
 * plain arguments or from a server creatures.Creature. ChangeCreature and Evolution reset progress
 * for a new table index but keep the creature's identity and equipment. Upgrade passes _level by
 * reference into PostCalculateUpgrade, which raises it in place. ComposeItemDataList fills the
 * item list either from a given server list or by looking up each equipped item number in the user
 * inventory.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
	public class CreatureData : DataStructBase
	{
		/// <summary>
		/// -1 marks an id that has not been assigned; the parameterless constructor leaves it that
		/// way.
		/// </summary>
		private int _creatureId = -1;
		/// <summary>
		/// Key into TableCreature for name, element, race, type, maximum levels and experience
		/// tables.
		/// </summary>
		private int _tableIndex = -1;
		private int _level = 1;
		private int _transLevel;
		private int _skillLevel = 1;
		private int _curLevelExp;
		private int _curTransLevelExp;
		private int _upgradePlus;
		private int _reinforceBonusPercent;
		private bool _isLock;
        private int _skillUpgradeLevel;

		/// <summary>
		/// Item slot fields hold item numbers; IsItem and ComposeItemDataList treat 0 or less as an
		/// empty slot.
		/// </summary>
		private int _itemDedicated;
		private int _itemEquipWeapon;
		private int _itemEquipProtection;
		private int _itemEquipAccessory;
        private int _itemEquipRune;

		/// <summary>
		/// Filled only by ComposeItemDataList; the itemDataList getter hands out this same list
		/// object, so callers see any later refills.
		/// </summary>
		private List<ItemData> _itemDataList = new List<ItemData>();
		public int evolutionLev;

		public CreatureData ()
		{
		}

		public CreatureData (int creatureId, int tableIndex, int level, int skillLv = 1, int exp = 0, int reinforceLevel = 0, int reinforceBonusPercent = 0, bool isLock = false, 
            int transLevel = 0, int curTransLevelExp = 0,int skillUpgradeLevel = 0, int itemEquipDedicated = 0 , int itemEquipWeapon = 0, int itemEquipProtection = 0, int itemEquipAccessory = 0, int itemEquipRune = 0)
		{
			InitializeCreature(creatureId, tableIndex, level, skillLv, exp, reinforceLevel, reinforceBonusPercent, isLock, transLevel, curTransLevelExp, skillUpgradeLevel, itemEquipDedicated, itemEquipWeapon, itemEquipProtection, itemEquipAccessory, itemEquipRune);
		}

		public CreatureData (creatures.Creature data)
		{
			// The server creature's fields are mapped to InitializeCreature arguments; the
			// dedicated item slot always gets 0 on this path.
			InitializeCreature(data.creature_id, data.creature_data_id, data.level, data.skill_level, data.exp, data.plus_level,data.plus_bonus_rate,data.creature_lock,data.transcendence_level,data.transcendence_exp,data.skill_upgrade_level, 0, data.equip_item_id_weapon, data.equip_item_id_protection, data.equip_item_id_accessory, data.equip_item_id_rune);
		}

		public int creatureId {
			get {
				return _creatureId;
			}
			set {
				_creatureId = value;
			}
		}

		public int tableIndex {
			get {
				return _tableIndex;
			}
			set {
				_tableIndex = value;
			}
		}

		public int level {
			get {
				return _level;
			}
			set {
				_level = value;
			}
		}

        public int transLevel
        {
            get
            {
                return _transLevel;
            }
            set
            {
                _transLevel = value;
            }
        }

		public int skillLevel {
			get {
				return _skillLevel;
			}
			set {
				_skillLevel = value;
			}
		}

		public int curLevelExp {
			get {
				return _curLevelExp;
			}
			set {
				_curLevelExp = value;
			}
		}

        public int curTransLevelExp
        {
            get
            {
                return _curTransLevelExp;
            }
            set
            {
                _curTransLevelExp = value;
            }
        }

		public int upgradePlus {
			get {
				return _upgradePlus;
			}
			set {
				_upgradePlus = value;
			}
		}

		public int reinforceBonusPercent {
			get {
				return _reinforceBonusPercent;
			}
			set {
				_reinforceBonusPercent = value;
			}
		}

		public bool isLock {
			get {
				return _isLock;
			}
			set {
				_isLock = value;
			}
		}

        public int skillUpgradeLevel
        {
            get
            {
                return _skillUpgradeLevel;
            }
            set
            {
                _skillUpgradeLevel = value;
            }
        }

		public int itemDedicated {
			get {
				return _itemDedicated;
			}
			set {
				_itemDedicated = value;
			}
		}
		
		public int itemEquipWeapon {
			get {
				return _itemEquipWeapon;
			}
			set {
				_itemEquipWeapon = value;
			}
		}

		public int itemEquipProtection {
			get {
				return _itemEquipProtection;
			}
			set {
				_itemEquipProtection = value;
			}
		}

		public int itemEquipAccessory {
			get {
				return _itemEquipAccessory;
			}
			set {
				_itemEquipAccessory = value;
			}
		}

        public int itemEquipRune
        {
            get
            {
                return _itemEquipRune;
            }
            set
            {
                _itemEquipRune = value;
            }
        }

		/// <summary>
		/// True as soon as any one of the five slots holds a positive item number.
		/// </summary>
		public bool IsItem()
		{
			if (_itemDedicated > 0)
				return true;
			if (_itemEquipWeapon > 0)
				return true;
			if (_itemEquipProtection > 0)
				return true;
			if (_itemEquipAccessory > 0)
				return true;
            if (_itemEquipRune > 0)
                return true;

			return false;
		}

		public List<ItemData> itemDataList {
			get {
				return _itemDataList;
			}
		}

		/// <summary>
		/// These derived values are looked up in TableCreature on every read and are never cached.
		/// </summary>
		public string creatureName {
			get {
				return TableCreature.GetName(_tableIndex);
			}
		}

		public ElementalType elemental {
			get {
				return TableCreature.GetElemental(_tableIndex);
			}
		}

		public RaceType race {
			get {
				return TableCreature.GetRace(_tableIndex);
			}
		}

		public CreatureStatType type {
			get {
				return TableCreature.GetType(_tableIndex);
			}
		}

		/// <summary>
		/// 크리쳐 초기화
		/// </summary>
		public void InitializeCreature(int creatureId, int tableIndex, int level, int skillLv, int exp, int reinforceLevel, int reinforceBonusPercent, bool isLock, int transLevel, int curTransLevelExp, 
            int skillUpgradeLevel, int itemEquipDedicated, int itemEquipWeapon, int itemEquipProtection, int itemEquipAccessory, int itemEquipRune)
		{
			_creatureId = creatureId;
			_tableIndex = tableIndex;
			_level = level;
			_skillLevel = skillLv;
			_curLevelExp = exp;
			_upgradePlus = reinforceLevel;
			_reinforceBonusPercent = reinforceBonusPercent;
            _transLevel = transLevel;
            _curTransLevelExp = curTransLevelExp;
            _skillUpgradeLevel = skillUpgradeLevel;
			_itemDedicated = itemEquipDedicated;
			_itemEquipWeapon = itemEquipWeapon;
			_itemEquipProtection = itemEquipProtection;
			_itemEquipAccessory = itemEquipAccessory;
            _itemEquipRune = itemEquipRune;

			// Skill level has a floor of 1; for example, skillLv 0 or -2 is stored as 1.
			if (0 >= skillLv)
				_skillLevel = 1;

			_isLock = isLock;
		}

		/// <summary>
		/// Feeds the current fields back through InitializeCreature, so its only effect is to
		/// reapply the skill level floor.
		/// </summary>
		public void UpdateCreatureData()
		{
			InitializeCreature(_creatureId, _tableIndex, _level, _skillLevel, _curLevelExp, _upgradePlus, _reinforceBonusPercent, _isLock, _transLevel, _curTransLevelExp, _skillUpgradeLevel, _itemDedicated, _itemEquipWeapon, _itemEquipProtection, _itemEquipAccessory, _itemEquipRune);
		}

		/// <summary>
		/// Keeps creatureId, reinforcement, bonus, lock and equipment, and resets level,
		/// experience, skill and transcendence. It changes this object and returns it, not a copy.
		/// </summary>
		public CreatureData ChangeCreature(int tableIndex)
		{
			_tableIndex = tableIndex;
			_level = 1;
			_curLevelExp = 0;
			_skillLevel = 1;
            _transLevel = 0;
            _curTransLevelExp = 0;
            _skillUpgradeLevel = 0;
			return this;
		}

		/// <summary>
		/// Adds gainExp to curLevelExp and spends the total level by level from outlevel, reading
		/// the cost of each level from the table. For example, with outlevel 3, curLevelExp 50,
		/// gain 200 and costs of 100 at level 3, 120 at level 4 and 200 at level 5, the total 250
		/// becomes 150 at level 4, then 30 at level 5, and the loop stops and returns 30. The
		/// max-level check reads _level, not outlevel.
		/// </summary>
		public int PostCalculateUpgrade(ref int outlevel, int curLevelExp, int gainExp)
		{
			// Zero or negative gain leaves level and experience unchanged.
			if (gainExp <= 0)
				return curLevelExp;

			gainExp += curLevelExp;

			int maxLv = TableCreature.GetMaxLevel(_tableIndex);
			// A creature already at maximum level keeps nothing: outlevel is pinned to the maximum
			// and the returned experience is 0.
			if (_level >= maxLv)
			{
				outlevel = maxLv;				
				return 0;
			}
			for (int i = outlevel; i < maxLv + 1; ++i)
			{
				int expTable = TableCreature.GetExpFromExpTable(_tableIndex, i);
				if (gainExp < expTable)
					break;
				
				gainExp -= expTable;

				outlevel += 1;
				// The loop runs i up to maxLv inclusive, so the entry for the maximum level can
				// still be subtracted; this clamp keeps outlevel from going past the maximum.
				if (outlevel > maxLv)
					outlevel = maxLv;
			}
			return gainExp;
		}

        /// <summary>
        /// Same spending loop as PostCalculateUpgrade, but for transcendence and with long
        /// arithmetic. A non-positive gain is returned as it is, and outTranlevel is left
        /// untouched.
        /// </summary>
        public long PostCalculateTrans(ref int outTranlevel, long curTransLevelExp, long gainExp)
        {
            if (gainExp <= 0)
                return gainExp;

            gainExp += curTransLevelExp;
            int maxLv = TableCreature.GetMaxTrancendCount(_tableIndex);
            if (_transLevel >= maxLv)
            {
                outTranlevel = maxLv;
                return 0;
            }
            for (int i = outTranlevel; i < maxLv + 1; ++i)
            {
                long expTable = TableCreature.GetTransExpFromTransExpTable(_tableIndex, i);
                if (gainExp < expTable)
                    break;

                gainExp -= expTable;

                outTranlevel += 1;
                if (outTranlevel > maxLv)
                    outTranlevel = maxLv;
            }
            return gainExp;
        }

		public int Upgrade(int gainExp)
		{
			Debug.Log("before Level = "+ _level);

			// _level is passed by reference, so the loop raises it directly; the leftover
			// experience becomes the new current experience.
			_curLevelExp = PostCalculateUpgrade(ref _level, _curLevelExp, gainExp);

			Debug.Log("_curLevelExp : "+ _curLevelExp);
			Debug.Log("After upgrad Level = "+ _level);

			return _level;
		}

		/// <summary>
		/// Changes this instance in place through ChangeCreature.
		/// </summary>
		public CreatureData Evolution(int evolutionTableIndex )
		{
			return ChangeCreature(evolutionTableIndex);
		}

		/// <summary>
		/// Builds a new instance from the property values; the copy starts with its own empty item
		/// list.
		/// </summary>
		public CreatureData Clone()
		{
			return new CreatureData {
				creatureId = this.creatureId,
				tableIndex = this.tableIndex,
				level = this.level,
				skillLevel = this.skillLevel,
				curLevelExp = this.curLevelExp,
				upgradePlus = this.upgradePlus,
				reinforceBonusPercent = this.reinforceBonusPercent,
				isLock = this.isLock,
                transLevel = this.transLevel,
                curTransLevelExp = this.curTransLevelExp,
                skillUpgradeLevel = this.skillUpgradeLevel,
				itemEquipWeapon = this.itemEquipWeapon,
				itemEquipProtection = this.itemEquipProtection,
				itemEquipAccessory = this.itemEquipAccessory,
                itemEquipRune = this.itemEquipRune
			};
		}

		/// <summary>
		/// With a list, the items are built from the server data; without one, they are collected
		/// from the user inventory using the equipped item numbers.
		/// </summary>
		public void ComposeItemDataList(List<creatures.Item> itemList = null)
		{
			// Cleared first so that repeated calls replace the contents instead of adding to them.
			_itemDataList.Clear();

            if (null != itemList)
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    ItemData itemdata = new ItemData(itemList[i]);
                    _itemDataList.Add(itemdata);
                }
                // Returning here means the inventory lookups below run only when no list is
                // passed.
                return;
            }

			// Each slot is added only when its number is positive and the inventory has a matching
			// item; UpdateItemData runs on that item before it is added. The dedicated slot is not
			// looked up.
			if (this._itemEquipWeapon > 0 && null != StorageUser.instance.GetInvenItemDataAsNo(this._itemEquipWeapon))
			{
				ItemData itemWeapon = StorageUser.instance.GetInvenItemDataAsNo(this._itemEquipWeapon);
				itemWeapon.UpdateItemData();
				_itemDataList.Add(itemWeapon);
			}

			if (this._itemEquipProtection > 0 && null != StorageUser.instance.GetInvenItemDataAsNo(this._itemEquipProtection))
			{
				ItemData itemProtection = StorageUser.instance.GetInvenItemDataAsNo(this._itemEquipProtection);
				itemProtection.UpdateItemData();
				_itemDataList.Add(itemProtection);
			}

			if (this._itemEquipAccessory > 0 && null != StorageUser.instance.GetInvenItemDataAsNo(this._itemEquipAccessory))
			{
				ItemData itemAccessory = StorageUser.instance.GetInvenItemDataAsNo(this._itemEquipAccessory);
				itemAccessory.UpdateItemData();
				_itemDataList.Add(itemAccessory);
			}

            if (this._itemEquipRune > 0 && null != StorageUser.instance.GetInvenItemDataAsNo(this._itemEquipRune))
            {
                ItemData itemRune = StorageUser.instance.GetInvenItemDataAsNo(this._itemEquipRune);
                itemRune.UpdateItemData();
                _itemDataList.Add(itemRune);
            }
		}
	}
}
