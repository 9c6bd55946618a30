/*
 * Models one attack between an attacker and a target creature, holding the base damage and three
 * multipliers that subclasses fill in and read. Create must run first to set the two creatures.
 * Dispose clears those references again. GetElementalRate is a static helper that looks up the
 * elemental multiplier for an attacker and defender element pair.
 */
using System;

namespace Creatures
{
    public class CreatureDamageBase : IDisposable
    {
        protected CreatureActivatior _attacker;
        protected CreatureActivatior _target;

        protected float _baseDamage;
        public float baseDamage { get { return _baseDamage; } }
        /// <summary>
        /// The three rates start at 1, so multiplying damage by one of them changes nothing until a
        /// subclass assigns a real value.
        /// </summary>
        protected float _comboRate = 1f;
        protected float _elementalRate = 1f;
        protected float _comboRateIncrease = 1f;

        public CreatureActivatior attacker { get { return _attacker; } }
        public CreatureActivatior target { get { return _target; } }

        /// <summary>
        /// Dispose only drops the two creature references; it releases nothing else.
        /// </summary>
        public virtual void Dispose()
        {
            _attacker = null;
            _target = null;
        }

        protected virtual void Create(CreatureActivatior attacker, CreatureActivatior target)
        {
            _attacker = attacker;
            _target = target;
        }

        /// <summary>
        /// The defender's element chooses which table lookup is used, and the attacker's element,
        /// cast to int, is passed to that lookup. A defender element that no case matches gets 1f,
        /// a neutral multiplier.
        /// </summary>
        public static float GetElementalRate(ElementalType attackerElem, ElementalType defenderElem)
        {
            switch (defenderElem)
            {
                case ElementalType.Dark:
                    return TableBattleAssist.GetvsDark((int)attackerElem);

                case ElementalType.Fire:
                    return TableBattleAssist.GetvsFire((int)attackerElem);

                case ElementalType.Forest:
                    return TableBattleAssist.GetvsForest((int)attackerElem);

                case ElementalType.Light:
                    return TableBattleAssist.GetvsLight((int)attackerElem);

                case ElementalType.Neutral:
                    return TableBattleAssist.GetvsNeutral((int)attackerElem);

                case ElementalType.Water:
                    return TableBattleAssist.GetvsWater((int)attackerElem);

            }
            return 1f;
        }
    }
}
