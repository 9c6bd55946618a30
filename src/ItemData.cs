using UnityEngine;
using Core;
namespace Creatures
{
	///<summary>
	//CLASSNAME : ItemData.cs
	//CREATE DATE : 2014년 3월 7일 금요일
	//COMMENT : 특정 아이템의 정보
	///<summary> 
	public class ItemData: DataStructBase
	{
		public ItemData()
		{
		}

		public ItemData(int itemId, int tableIndex, int level, int exp = 0, int optionIndex = 0, bool isLock=false)
		{
			InitializeItem(itemId, tableIndex, level, exp, optionIndex, isLock);
		}

		public ItemData(creatures.Item data)
		{
			InitializeItem(data.item_id, data.item_data_id, data.level, data.exp, data.option_data_id, data.item_lock);
		}

		private int _itemId = -1;
		public int itemId
		{
			get { return _itemId; }
			set { _itemId = value; }
		}

		private int _tableIndex = -1;
		/// <summary>
		/// 테이블 인덱스
		/// </summary>
		public int tableIndex
		{
			get { return _tableIndex; }
			set { _tableIndex = value; }
		}

		private int _level = 1;
		/// <summary>
		/// 레벨
		/// </summary>
		public int level
		{
			get { return _level; }
			set { _level = value; }
		}

		private int _curLevelExp = 0;
		/// <summary>
		/// 현재 레벨에서의 획득경험치.
		/// </summary>
		public int curLevelExp
		{
			get { return _curLevelExp; }
			set { _curLevelExp = value; }
		}

		/// <summary>
		/// 추가효과 인덱스
		/// </summary>
		private int _optionIndex = -1;
		public int optionIndex
		{
			get { return _optionIndex; }
			set { _optionIndex = value; }
		}

		/// <summary>
		/// 아이템 락상태 유무
		/// </summary>
		private bool _isLock = false;
		public bool isLock
		{
			get { return _isLock; }
			set { _isLock = value; }
		}

		public string ItemName
		{
			get { return TableCreatureItem.GetName(_tableIndex); }
		}
		
		public CreatureItemType type
		{
			get { return TableCreatureItem.GetItemType(_tableIndex); }
		}


		private ItemOptionData _itemOptionData = null;
		public ItemOptionData itemOptionData
		{
			get { return _itemOptionData; }
		}
		
		/// <summary>
		/// Reuses the existing option object so holders of itemOptionData see the update.
		/// </summary>
		public void InitializeItem(int itemId, int tableIndex, int level, int exp, int optionIndex, bool isLock)
		{
			_itemId = itemId;
			_tableIndex = tableIndex;
			_level = level;
			_curLevelExp = exp;
			_optionIndex = optionIndex;
			_isLock = isLock;


			if (_itemOptionData == null)
			{
				_itemOptionData = new ItemOptionData(tableIndex, optionIndex, level);
			}
			else
			{
				_itemOptionData.UpdateItemOptionData(tableIndex, optionIndex, level);
			}
		}

		public void UpdateItemData()
		{
			InitializeItem(_itemId, _tableIndex, _level, _curLevelExp, _optionIndex, _isLock);
		}

		/// <summary>
		/// 아이템 종류 변경.
		/// </summary>
		/// <param name="tableIndex">Table index.</param>
		public ItemData ChangeItem(int tableIndex, int optionIndex)
		{
			// Resets level, experience and lock but does not refresh itemOptionData; call
			// UpdateItemData afterwards for that.
			_tableIndex = tableIndex;
			_level = 1;
			_curLevelExp = 0;
			_optionIndex = optionIndex;
			_isLock = false;

			return this;
		}

		/// <summary>
		/// 아이템 경험치 연산
		/// </summary>
		/// <param name="outlevel">Outlevel.</param>
		/// <param name="curLevelExp">Current level exp.</param>
		/// <param name="gainExp">Gain exp.</param>
		public int PostCalculateUpgrade(ref int outlevel, int curLevelExp, int gainExp)
		{
			// 경험치가 0 이하면 레벨, 경험치 변화는 없음.
			if (0 >= gainExp)
				return curLevelExp;

			// 획득 경험치에 현재 레벨 경험치 더함.
			gainExp += curLevelExp;

			int maxLevel = TableCreatureItem.GetItemMaxLevel(_tableIndex);
			// 최대레벨이라면 종료.
			if (_level >= maxLevel)
			{
				outlevel = maxLevel;
				return 0;
			}

			for (int i = outlevel; i < maxLevel+1; i++)
			{
				int returnValue = TableCreatureItem.GetExpFromExpTable(_tableIndex, i);

				// 획득 경험치보다 EXP 테이블의 값이 크면 그대로 종료.
				if (gainExp < returnValue)
					break; 
				
				gainExp -= returnValue;

				outlevel = outlevel + 1;
				
				if (outlevel > maxLevel)
				{
					outlevel = maxLevel;
				}
			}

			return gainExp;
		}
		
		/// <summary>
		/// 아이템 업그레이드
		/// </summary>
		/// <param name="gainExp">Gain exp.</param>
		public int Upgrade(int gainExp)
		{
			Debug.Log("before Level = " + _level);
			// Passes the field by ref, so the level changes in place as experience is spent.
			_curLevelExp = PostCalculateUpgrade(ref _level, _curLevelExp, gainExp);
			Debug.Log("_curLevelExp : " + _curLevelExp);
			Debug.Log("After upgrad Level = " + _level);

			return _level;
		}
				
		/// <summary>
		/// 아이템 진화
		/// 진화는 같은 인스턴스 객체를 사용하지만 기존데이터 TableIndex 값과 OptionIndex 는 바뀐다..
		/// </summary>
		/// <param name="evolutionTableIndex">Evolution table index.</param>
		public ItemData Evolution(int evolutionTableIndex, int evolutionOptionIndex)
		{
			return ChangeItem(evolutionTableIndex, evolutionOptionIndex);
		}

		/// <summary>
		/// 아이템 정보 객체 복제
		/// </summary>
		/// <returns>The clone.</returns>
		public ItemData Clone()
		{
			// The copy gets a fresh option object only if callers later call UpdateItemData; until
			// then itemOptionData is null.
			return new ItemData
			{
				itemId = this.itemId,
				tableIndex = this.tableIndex,
				level = this.level,
				curLevelExp = this.curLevelExp,
				_optionIndex = this._optionIndex,
				isLock = this.isLock,
			};
		}

        /// <summary>
        /// Experience is not copied into the returned item.
        /// </summary>
        public creatures.Item SwapItemData()
        {
            creatures.Item retItemData = new creatures.Item();
            retItemData.item_data_id = _tableIndex;
            retItemData.item_id = _itemId;
            retItemData.item_lock = _isLock;
            retItemData.level = level;
            retItemData.option_data_id = _optionIndex;
            return retItemData;
        }
	}
}
