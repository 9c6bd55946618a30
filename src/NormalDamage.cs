/*
 * Builds one normal attack and computes its damage. A constructor records the attacker and target
 * and then calls BakeDamage once. BakeDamage fixes the direction, base damage, elemental rate,
 * evasion and critical state. The CalcDamage methods are then called on demand: attack, pierce (a
 * second creature hit by the same blow), counter, their weak-point variants and a plain base
 * value. Each method reads the creatures' current game data at call time. Attack and base also
 * refresh the combo multipliers through UpdateCombo.
 */
namespace Creatures
{
    public class NormalDamage : CreatureDamageBase
    {
        /// <summary>
        /// All instances share this counter. Both creating constructors post-increment it, so IDs
        /// run 0, 1, 2 and so on, while the copy constructor reuses the origin's ID.
        /// </summary>
        static int _ID_Counter = 0;

        /// <summary>
        /// Count equals 2, which is the number of members from Pierce upward; BaseDamage sits apart
        /// at -1.
        /// </summary>
        public enum Order
        {
            BaseDamage = -1,
            Pierce = 0,
            Critical,
            Count,
        }

        int _damageID;
        public int damageID { get { return _damageID; } }
        int _linkedID;
        public int linkedID { get { return _linkedID; } }

        AttackDir       _attackDir = AttackDir.Start;
        public AttackDir attackDir { get { return _attackDir; } }
        /// <summary>
        /// Mirrors the direction by subtracting its integer value from 8, so a direction with value
        /// 3 becomes 5.
        /// </summary>
        public AttackDir reverseDirection { get { return (AttackDir)(8 - (int)_attackDir); } }

        CreatureActivatior _pierceTarget;
        public CreatureActivatior pierceTarget { get { return _pierceTarget; } }

        bool    _isCounter; //역공인지 체크
        public bool isCounter { get { return _isCounter; } }

        bool    _isCritical;
        public bool isCritical { get { return _isCritical; } }

        bool    _isEvasion;
        public bool isEvasion { get { return _isEvasion; } }

        bool _isPlayerAI;
        public bool isPlayerAI { get { return _isPlayerAI; } }

        public float comboRate { get { return _comboRate; } }
        public float elementalRate { get { return _elementalRate; } }

        //-----------------------------------------------------------------------------------------------------
        public NormalDamage() { }
        /// <summary>
        /// The copy keeps the origin's ID, pierce target and critical flag, and bakes with isTest
        /// true so no new critical roll happens. Base damage and elemental rate are read again from
        /// the creatures' current data, and the combo rates start over from 1.
        /// </summary>
        public NormalDamage(NormalDamage origin) {
            Create(origin.attacker, origin.target);

            _damageID = origin.damageID;
            _pierceTarget = origin.pierceTarget;
            _isCritical = origin.isCritical;
            BakeDamage(origin.attackDir, origin.pierceTarget, origin.isCounter, origin.isEvasion, origin.isPlayerAI, true);
        }
        /// <summary>
        /// This constructor always passes a non-null pierceTarget. BakeDamage therefore skips the
        /// random critical roll, and only the global rule can make this damage critical.
        /// </summary>
        public NormalDamage(CreatureActivatior attacker, CreatureActivatior target, CreatureActivatior pierceTarget, AttackDir direction, bool isCounter, int linkedID)
        {
            _damageID = _ID_Counter++;
            _linkedID = linkedID;
            Create(attacker, target);
            _pierceTarget = pierceTarget;
            BakeDamage(direction, pierceTarget, isCounter, false, false, false); 
        }

        public NormalDamage(CreatureActivatior attacker, CreatureActivatior target, AttackDir direction, bool isCounter, bool isEvasion, bool isPlayerAI, bool isTest, int linkedID)
        {
            _damageID = _ID_Counter++;
            _linkedID = linkedID;
            Create(attacker, target);
            BakeDamage(direction, null, isCounter, isEvasion, isPlayerAI, isTest);
        }
        public override void Dispose()
        {
            base.Dispose();
            _pierceTarget = null;
        }
        
        #region Bake Damage
        /// <summary>
        /// With no target, the method leaves every default in place. An evasion returns before the
        /// elemental rate and the critical logic, so an evaded hit keeps an elemental rate of 1 and
        /// is never critical.
        /// </summary>
        void BakeDamage(AttackDir attackDir, CreatureActivatior pierceTarget, bool isCounter, bool isEvasion, bool isPlayerAI, bool isTest)
        {
            if (null == _target)
                return;

            _attackDir = attackDir;
            _baseDamage = _attacker.GetCreatureGameData().attack;

            _isCounter = isCounter;
            _isEvasion = isEvasion;
            if (isEvasion) return;

            //속성 데미지 보정
            _elementalRate = GetElementalRate(_attacker.GetCreatureGameData().elemental, _target.GetCreatureGameData().elemental);

            //크리티컬 계산
            if (false == isTest && false == isCounter && null == pierceTarget)
            {

                // A roll of 0 never crits. Otherwise the hit crits when criticalChance is nonzero
                // and at least the roll; for example, a chance of 2500 succeeds on rolls 1 through
                // 2500.
                int Probability = Util.RANDOM.GetRandomInGame(0, 10000);
                if (Probability != 0)
                {
                     if (_attacker.GetCreatureGameData().criticalChance != 0 &&
                 _attacker.GetCreatureGameData().criticalChance >= Probability)
                     {
                         _isCritical = true;
                     }
                }
            }

            //크리티컬 100% 이동룰 처리
            if (GameHandler.rule._isEnableCriticalDamage)
            {
                // This game rule forces a critical hit even on counters, pierce hits and test
                // bakes.
                _isCritical = true;
            }
        }
        #endregion Bake Damage

        /// <summary>
        /// The target's comboPoint drives both multipliers. _comboRate changes only when the combo
        /// is above 1, otherwise it keeps its previous value. _comboRateIncrease is reset to 1 on
        /// every call, then gains the leader bonus and the guild bonus when the combo reaches each
        /// threshold. For example, a combo of 3 with a leader threshold of 3 and a 0.1 bonus gives
        /// 1.1.
        /// </summary>
        public void UpdateCombo()
        {
            //콤보 계산
            int combo = 0;
            if (null != _target)
            {
                combo = _target.comboPoint;
                if (combo > 1)
                {
                    _comboRate = TableBattleAssist.GetComboRate(combo);
                }
            }

            _comboRateIncrease = 1f;

            if (_attacker.GetCreatureskill().activeCombo <= combo)
            {
                _comboRateIncrease += _attacker.GetCreatureGameData().buffDataLeader._damageIncreaseCombo;
            }

            if (_attacker.GetCreatureskill().activeComboByGuildAbility <= combo)
            {
                _comboRateIncrease += _attacker.GetCreatureGameData().buffDataGuild._damageIncreaseCombo; //길드
            }
        }

        /// <summary>
        /// Order of steps: attack, times combo, minus defense, times elemental, times combo
        /// increase, then buff reduction, then critical, then the creature and item abilities,
        /// which produce the integer result. For example, attack 100, combo 1.2 and defense 30 give
        /// 90; with elemental 1.5 that is 135, and with an increase of 1.1 it is 148.5 before
        /// reductions.
        /// </summary>
        public int CalcDamageAttack()
        {
            if (isEvasion) return 0;

            float damage = 0f;
            int resultDamageInt = 0;

            UpdateCombo();

            damage = _attacker.GetCreatureGameData().attack; //최초 가격값을 넣는다..
            damage *= _comboRate; //콤보


            //추가 관통 " 공격력 * 비율 - 방어력 * (1.0 - 비율)"
            //비율은 Range(0, 1f)
            //추가 관통이 붙으면 아이템의 장착 옵션을 삭제해야한다.
            //장착 옵션 타입 상수 : ItemOptionType.Pierce

            int value = _attacker.GetItemAbility().GetAbilityTableIndex(ItemOptionType.Pierce);
            // A Pierce item option lets only (1 - ratio) of the defense count; for example, a
            // ratio of 0.4 and defense 30 subtract 18 instead of 30.
            if (value != -1)
            {
                damage -= _target.GetCreatureGameData().defense * (1f - TableCreatureItemAbility.GetItemBaseRatio(value));
            }
            else
            {
                damage -= _target.GetCreatureGameData().defense;
            }
            damage *= _elementalRate; //속성 데미지 보정
            damage *= _comboRateIncrease; //스킬,에이전트,버프 콤보


            // The reduction rewrites damage by reference before the critical step, so the critical
            // multiplier scales the already reduced value.
            GameHandler.skillFunc.SKILLDAMAGE_FORMULA_BuffDamageReduce(_target, ref damage);

            //크리티컬 계산
            if (_isCritical)
            {
                //캐스팅에 의한 크리티컬 대미지 증가 계산
                float criticalDamageMulti =
                    1f + (attacker.GetCreatureGameData().buffDataLeader._resultCriticalDamageMulti +
                          attacker.GetCreatureGameData().buffDataGuild._resultCriticalDamageMulti);

                // The critical multiplier is 1 plus the leader and guild buffs, raised to the
                // table default when lower. For example, buffs of 0.2 give 1.2, which becomes 1.5
                // if the default is 1.5.
                if (criticalDamageMulti < TableInitData.GetDefaultCriticalRate(1))
                {
                    criticalDamageMulti = TableInitData.GetDefaultCriticalRate(1);
                }
                
                damage *= criticalDamageMulti; 
            }

            //크리쳐 어빌리티8392 //타입에 대한 결과값 곱치기 (공격)
            resultDamageInt = _attacker.GetCreatureAbility().UseCreatureAbilityByAttack(_target.GetCreatureGameData().raceType, damage);

            //아이템 어빌리티 (특정 종족 대한 데미지 증가)
            resultDamageInt = _attacker.GetItemAbility().UseItemAbilityIncreaseDamageByTarget(_target.GetCreatureGameData().raceType, resultDamageInt);

            //아이템 능력치 결과 데미지로 뿌리기
            resultDamageInt = _attacker.GetItemAbility().UseItemAbilityDamageValue(resultDamageInt);
          
            // Defense larger than attack can drive the result to zero or below. This floor
            // guarantees that a non-evaded hit deals at least 1.
            if (resultDamageInt <= 0)
            {
                resultDamageInt = 1;
            }
            
            return resultDamageInt;
        }

        /// <summary>
        /// Returns 0 with no pierce target, and 1 when the attacker has no Pierce option. The
        /// formula is attack times the option's multiplier, minus the pierce target's defense
        /// scaled by (1 - ratio). For example, attack 100, multiplier 0.5, defense 20 and ratio
        /// 0.25 give 35. Combo and critical do not apply here.
        /// </summary>
        public int CalcDamagePierce()
        {
            if (null == _pierceTarget)
            {
                return 0;
            }

            float damage = 0f;
            int resultDamageInt = 0;

            
            int value = _attacker.GetItemAbility().GetAbilityTableIndex(ItemOptionType.Pierce);
            if (value == -1)
            {
                return 1;
            }
            damage = _attacker.GetCreatureGameData().attack * TableCreatureItemAbility.GetItemBaseMulti(value);
            damage -= _pierceTarget.GetCreatureGameData().defense * (1f - TableCreatureItemAbility.GetItemBaseRatio(value));

            // Clamping before the elemental step means a weak elemental rate can still shrink this
            // minimum of 1 below 1, until the final integer floor.
            if (damage <= 0f)
            {
                damage = 1f;
            }
            damage *= _elementalRate; //속성 데미지 보정

            //스킬 데미지 감쇠: BUFF DAMAGE REDUCE
            GameHandler.skillFunc.SKILLDAMAGE_FORMULA_BuffDamageReduce(_pierceTarget, ref damage);

            //크리쳐 어빌리티8392 //타입에 대한 결과값 곱치기 (공격)
            resultDamageInt = _attacker.GetCreatureAbility().UseCreatureAbilityByAttack(_pierceTarget.GetCreatureGameData().raceType, damage);

            //아이템 어빌리티 (특정 종족 대한 데미지 증가)
            resultDamageInt = _attacker.GetItemAbility().UseItemAbilityIncreaseDamageByTarget(_pierceTarget.GetCreatureGameData().raceType, resultDamageInt);

            //아이템 능력치 결과 데미지로 뿌리기
            resultDamageInt = _attacker.GetItemAbility().UseItemAbilityDamageValue(resultDamageInt);

            if (resultDamageInt <= 0)
            {
                resultDamageInt = 1;
            }

            return resultDamageInt;
        }

        /// <summary>
        /// The ability is checked on _target, while CalcDamagePierce computes its damage against
        /// _pierceTarget. The method returns 0 when that ability is absent; otherwise it floors
        /// pierce damage times the ratio, with a minimum of 1.
        /// </summary>
        public int CalcDamageWeakPointPierce()
        {
            int damageInt = 0;
            
            if (_target.GetCreatureAbility().HasAbility(SkillSecondaryType.WeakPointPierce) )
            {
                float multi = _target.GetCreatureAbility().GetAbilityRatio(SkillSecondaryType.WeakPointPierce);
                damageInt = UnityEngine.Mathf.FloorToInt(CalcDamagePierce() * multi);
                if (damageInt <=0 )
                {
                    damageInt = 1;
                }
            }
            
            return damageInt;
        }

        /// <summary>
        /// The counter value is (attack - defense) times elemental, then times the attacker's
        /// Counter item multiplier. It ignores combo, critical and evasion, and any negative
        /// intermediate value is caught by the final floor of 1.
        /// </summary>
        public int CalcDamageCounter()
        {
            float damage = 0f;
            int resultDamageInt = 0;

            damage = (_attacker.GetCreatureGameData().attack - _target.GetCreatureGameData().defense) * _elementalRate;

            //스킬 데미지 감쇠: BUFF DAMAGE REDUCE
            GameHandler.skillFunc.SKILLDAMAGE_FORMULA_BuffDamageReduce(_target, ref damage);

            //물리 반격 계산
            damage *= _attacker.GetItemAbility().GetAbilityMulti(ItemOptionType.Counter);

            //크리쳐 어빌리티 //타입에 대한 결과값 곱치기 (공격)
            resultDamageInt = _attacker.GetCreatureAbility().UseCreatureAbilityByAttack(_target.GetCreatureGameData().raceType, damage);

            //아이템 어빌리티 (특정 종족 대한 데미지 증가)
            resultDamageInt = _attacker.GetItemAbility().UseItemAbilityIncreaseDamageByTarget(_target.GetCreatureGameData().raceType, resultDamageInt);

            //아이템 능력치 결과 데미지로 뿌리기
            resultDamageInt = _attacker.GetItemAbility().UseItemAbilityDamageValue(resultDamageInt);

            if (resultDamageInt <= 0)
            {
                resultDamageInt = 1;
            }

            return resultDamageInt;
        }

        /// <summary>
        /// Returns 0 when the target lacks WeakPointCounter; otherwise it floors counter damage
        /// times the ability ratio, with a minimum of 1.
        /// </summary>
        public int CalcDamageWeakPointCounter()
        {
            int damageInt = 0;
            
            if (_target.GetCreatureAbility().HasAbility(SkillSecondaryType.WeakPointCounter))
            {
                float multi = _target.GetCreatureAbility().GetAbilityRatio(SkillSecondaryType.WeakPointCounter);
                damageInt = UnityEngine.Mathf.FloorToInt(CalcDamageCounter() * multi);
                if (damageInt <=0)
                {
                    damageInt = 1;
                }
            }
            
            return damageInt;
        }

        /// <summary>
        /// The flag only chooses which HP method on the target receives the counter damage.
        /// </summary>
        public void ApplyCounterDamage(bool isApplyGaugeHP)
        {
            int damage = CalcDamageCounter();
            
            if (isApplyGaugeHP)
            {
                _target.DecreaseHPGauge(damage);
            }
            else
            {
                _target.DecreaseHP(damage);
            }
        }
        
        //약점 반격관련
        public void ApplyCounterDamageWeakPoint(bool isApplyGaugeHP)
        {
            // Unlike CalcDamageWeakPointCounter, this method still applies 1 damage when the
            // target lacks the ability, because the floor runs outside the check.
            int damage = 0;
            if (_target.GetCreatureAbility().HasAbility(SkillSecondaryType.WeakPointCounter))
            {
                float multi = _target.GetCreatureAbility().GetAbilityRatio(SkillSecondaryType.WeakPointCounter);
                damage = UnityEngine.Mathf.FloorToInt(CalcDamageCounter() * multi);
            }
            
            if (damage <=0)
            {
                damage = 1;
            }
            
            if (isApplyGaugeHP)
            {
                _target.DecreaseHPGauge(damage);
            }
            else
            {
                _target.DecreaseHP(damage);
            }
        }
        
        /// <summary>
        /// Gives attack times the combo rate only, with no defense, elemental, buff or critical
        /// step, floored and at least 1. For example, attack 100 with combo 1.25 gives 125. It also
        /// resets _comboRateIncrease through UpdateCombo.
        /// </summary>
        public int CalcDamageBase()
        {
            if (isEvasion) return 0;

            float damage = 0f;

            UpdateCombo();

            damage = _attacker.GetCreatureGameData().attack; //최초 가격값을 넣는다..
            damage *= _comboRate; //콤보

            if (damage <= 0f)
            {
                damage = 1f;
            }

            return UnityEngine.Mathf.FloorToInt(damage);
        }
    }
}
