namespace Creatures
{
    /// <summary>
    /// 스킬 추가 수치 형태
    /// </summary>
    public enum SkillSecondaryType
    {
        /// <summary>
        /// None is 0; every later effect takes an implicit value in declaration order, so inserting
        /// or reordering a member renumbers every effect after it. The compound names join two
        /// effects, such as HealRatio with AtkValue, under one value of their own. Count must stay
        /// last.
        /// </summary>
        None = 0,
        AllStat,                    /// 전체 스탯
        AtkRatio,                   /// 공격력
        Bind,                       /// 속박
        CriticalRatio,              /// 크리티컬 확률
        DamageMulti,                /// 데미지 추가 배수
        DamageValue,                /// 데미지 추가
        DefValue,                   /// 방어력 추가
        Disarmament,                /// 무장해제
        DotValue,                   /// 도트
        HealRatio,                  /// 힐 증가율
        HealValue,                  /// 힐 추가
        HotRatio,                   /// 도트힐 증가율
        HotValue,                   /// 도트힐 추가
        Stun,                       /// 스턴
        KnockBack,                  /// 넉백
        Exp,                        /// 경험치 추가
        Gold,                       /// 골드 추가
        CriticalDamage,             /// 크리티컬 데미지
        DamageIncrease,             /// 데미지 증가
        DamageReduce,               /// 피해 데미지 감소
        Counter,                    /// 반격 발동
        Evasion,                    /// 회피 확률 증가
        Fighter,                    /// 투사 스킬 동작
        Pierce,                     /// 정해진 속성 관통 속성만 관통 가능.
        RecoveryIncrease,           /// 회복 효과 증가
        Revive,                     /// 부활
        MoveRestricrion,            /// 이동 제한 영구적
        JumpMove,                   /// 점프 이동
        DefRatio,                   /// 방어력
        HpRatio,                    /// HP 증가율
        SkillFullCharge,            /// 턴 스킬 1칸만 채워짐
        SkillPlusValue,             /// 추가 수치
        ReduceLvValue,              /// 용량을 이후 감소
        PlusScoreRatio,             /// 점수 배율 획득
        IncreaseDamageByTarget,     /// 속성 별 데미지 증가
        ReduceByTarget,             /// 속성 별 데미지 감소
        AddDamageMultiByTarget,     /// 속성 별 데미지 추가 배율
        EnergyChargeValue,          /// 턴 충전 수치
        DamageMultiAndRecovery,     /// 우선 사용시 데미지 추가, 후에 회복 차단.
        CriticalDamageMulti,        /// 크리 데미지 배율 증가
        HpValue,                    /// HP 추가
        IgnoreDefDamageValue,       /// 방어 무시 데미지 추가
        IgnoreDefDamageMulti,       /// 방어 무시 데미지 추가 증가
        AtkValue,                   /// 공격력 추가
        HealInterruptRatio,         /// 회복 방해
        Dispell,                    /// 버프 행위 못함
        Cure,                       /// 회복제 사용 불가
        BarrierValue,               /// 보호막 추가
        BarrierRatio,               /// 보호막 증가율
        /// <summary>
        /// AtkRatioAndDefValue has no comment but still takes the next implicit value.
        /// </summary>
        AtkRatioAndDefValue,
        HealRatioAndAtkValueByTarget,   /// 힐 증가 및 능력치 증가
        HealRatioAndDefValueByTarget,   /// 힐 증가 및 능력치 증가
        HealRatioAndBarrierValueByTarget,   /// 힐 증가 및 능력치 증가
        HealRatioAndHotValueByTarget,   /// 힐 증가 및 능력치 증가
        HealRatioAndCureByTarget,   /// 힐 증가 및 능력치 증가
        HealRatioAndEnergyChargeValueByTarget,  /// 힐 증가 및 턴 충전
        BarrierRatioAndEnergyChargeValueByTarget,   /// 보호막 증가 및 턴 충전
        BarrierValueAndCureByTarget,
        BarrierRatioAndAtkValueByTarget,
        BarrierRatioAndDefValueByTarget,
        DamageMultiAndAtkValueByTarget,     /// 속성에 따른 추가 능력치 증가
        DamageMultiAndDefValueByTarget,     /// 속성에 따른 추가 능력치 증가
        DamageMultiAndHealInterruptRatioByTarget,   /// 속성에 따른 추가 힐 방해 증가
        DamageValueAndHealInterruptRatioByTarget,   /// 속성에 따른 추가 힐 방해 증가
        DamageMultiAndDotValueByTarget,             /// 속성에 따른 추가 독 힐 증가
        DamageMultiAndDispellByTarget,
        DamageValueAndDispellByTarget,
        DamageMultiAndEnergyChargeValueByTarget,
        SkillDamageIncreaseMulti,   /// 이 스킬일 때 배율 증가.
        HpRatioAndAtkValue,         /// 추가 수치, 증가 증가율
        HpRatioAndDefValue,         /// 추가 수치, 증가 증가율
        HpRatioAndHotValue,         /// 추가 수치, 증가 증가율
        CriticalRatioAndAtkValue,   /// 추가 수치, 크리티컬 확률
        CriticalRatioAndCriticalDamageMulti,   /// 추가 수치, 크리티컬 데미지
        DamageReduceAndAtkValue,                /// 추가 수치, 데미지 감소율
        DamageReduceAndDefValue,                /// 추가 수치, 데미지 감소율
        DamageReduceAndHotValue,                /// 추가 수치, 데미지 감소율
        DamageIncreaseAndAtkValue,              /// 추가 수치, 데미지 증가율
        DamageIncreaseAndDefValue,              /// 추가 수치, 데미지 증가율
        DamageIncreaseAndHotValue,              /// 추가 수치, 데미지 증가율
        DamageIncreaseByGuild,      /// 길드원 수에 비례한 데미지 증가.
        WeakPointCounter,           /// 약점 반격
        WeakPointPierce,            /// 약점 관통
        Count,
    }
}
