using UnityEngine;

using creatures;

namespace Creatures
{
	// 현재 추가 적용되고 있는 스킬의 정보, 버프, debuff 정보를 담고 있다.
	public class BuffData
	{
		/// <summary>
		/// Clamped at 0 by CheckMinusValue.
		/// </summary>
		public int _attack;														// 현재 추가로 적용되고 있는 어택 파워
		public int _defense;													// 현재 추가로 적용되고 있는 디펜스
		public int _criticalChance;												// 현재 추가로 적용되고 있는 critical chance
		public float _criticalRatio;											// 현재 추가로 적용되고 있는 critical ratio
		public int _addMaxHp;													// 현재 추가로 적용되고 있는 max hp
		public float _damageIncreaseCombo;										// 현재 추가로 적용되고 있는 Combo 증가 데미지
		public float _skillDamageIncreaseMulti;				// 현재 추가로 적용되고 있는 스킬 Multiple 추가 데미지
		public float _resultCriticalDamageMulti;								// 현재 추가로 적용되고 있는 크리티컬 추가 데미지
		
		public float _damageReduceRatio;										// 현재 추가로 적용되고 있는 데미지 감소 비율(1이 100%)
		public float _healInterruptRatio;										// 현재 추가로 적용되고 있는 회복 저해 비율(1이 100%)
		public int _hpBarrier;													// 현재 추가로 적용되고 있는 보호막(HP)
		public int _gaugeBarrier;												// 현재 추가로 적용되고 있는 보호막(Gauge)
		
		public BuffData()
		{
			_attack					= 0;
			_defense				= 0;
			_criticalChance			= 0;
			_criticalRatio			= 0.0f;
			_addMaxHp				= 0;
			_damageIncreaseCombo	= 0.0f;
			_damageReduceRatio		= 0.0f;
			_healInterruptRatio		= 0.0f;
			_hpBarrier				= 0;
			_gaugeBarrier			= 0;
            _skillDamageIncreaseMulti = 0.0f;
            _resultCriticalDamageMulti = 0.0f;
		}
		
		/// <summary>
		/// Puts every bonus back to its zero state, the same as a new instance.
		/// </summary>
		public void ResetData()
		{
			_attack					= 0;
			_defense				= 0;
			_criticalChance			= 0;
			_criticalRatio			= 0.0f;
			_addMaxHp				= 0;
			_damageIncreaseCombo	= 0.0f;
			_damageReduceRatio		= 0.0f;
			_healInterruptRatio		= 0.0f;
			_hpBarrier				= 0;
			_gaugeBarrier			= 0;
            _skillDamageIncreaseMulti = 0.0f;
            _resultCriticalDamageMulti = 0.0f;
		}
		
		/// <summary>
		/// Floors every bonus at 0 so a debuff cannot push a stat below zero. For example, 5 attack
		/// minus an 8 debuff becomes 0, not -3. Values have no upper limit here.
		/// </summary>
		public void CheckMinusValue()
		{
			if (_attack < 0)
			{
				_attack = 0;
			}
			
			if (_defense < 0)
			{
				_defense = 0;
			}
			
			if (_criticalChance < 0)
			{
				_criticalChance = 0;
			}
			
			if (_criticalRatio < 0.0f)
			{
				_criticalRatio = 0.0f;
			}
			
			if (_addMaxHp < 0)
			{
				_addMaxHp = 0;
			}
			
			if (_damageIncreaseCombo < 0.0f)
			{
				_damageIncreaseCombo = 0.0f;
			}

            if (_skillDamageIncreaseMulti < 0.0f)
            {
                _skillDamageIncreaseMulti = 0.0f;
            }

			if (_damageReduceRatio < 0.0f)
			{
				_damageReduceRatio = 0.0f;
			}
			
			if (_healInterruptRatio < 0.0f)
			{
				_healInterruptRatio = 0.0f;
			}

            if (_resultCriticalDamageMulti < 0.0f)
            {
                _resultCriticalDamageMulti = 0.0f;
            }

			if (_hpBarrier < 0)
			{
				_hpBarrier = 0;
			}
			
			if (_gaugeBarrier < 0)
			{
				_gaugeBarrier = 0;
			}
		}
	}
}
