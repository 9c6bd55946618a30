/*
 * Holds one row of the creature skill table, turning 53 tab-separated text fields into typed,
 * read-only properties: integers, invariant-culture floats, enum values and raw strings. The
 * constructor fixes every column position, so the sheet's column order and this parsing order must
 * change together. After construction only the name and description can change, through
 * ChangeLocalizeData, which swaps in localized text while every other field keeps its parsed
 * value.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
	/// <summary>
	/// Exposes each column through a get-only property, so apart from ChangeLocalizeData an
	/// instance does not change after it is built.
	/// </summary>
	public class TableCreatureSkillData
	{
		protected int _no;
		/// <summary>
		/// _iD is the column 1 text, separate from the integer _no of column 0, and
		/// ChangeLocalizeData leaves it as read.
		/// </summary>
		protected string _iD;
		protected string _name;
		protected SkillCasterType _caster;
		protected SkillPrimaryType _primaryType;
		protected SkillSecondaryType _secondaryType;
		protected ElementalType _elemental;
		protected int _range;
		protected int _maxEnergy;
		protected int _maxEnergyStackCount;
		protected int _maxSkillLevel;
		protected int _duration;
		protected int _value;
		/// <summary>
		/// The float fields are single precision, so sheet values with more significant digits are
		/// rounded when parsed.
		/// </summary>
		protected float _multi;
		protected float _ratio;
		protected int _increaseValue;
		protected float _increaseMulti;
		protected float _increaseRatio;
		protected int _upgradeValue;
		protected float _upgradeMulti;
		protected float _upgradeRatio;
		protected string _description;
		protected string _castingEffect;
		protected EffectTargetType _activeEffectTarget;
		protected EffectActionType _activeEffectAction;
		protected float _activeEffectTime;
		protected float _activeEffectDestroyTime;
		protected EffectSprayType _activeEffectSpray;
		protected string _activeEffect;
		protected EffectTargetType _afterEffectTarget;
		protected float _afterEffectTime;
		protected float _afterEffectDestroyTime;
		protected string _afterEffect;
		protected string _durationEffect;
		protected string _preturnEffect;
		protected string _durationIconName;
		protected float _addEffectTime;
		protected string _addEffectName;
		protected string _deactiveEffect;
		protected string _sound;
		protected int _chainedSkillNo;
		protected int _duelSkillEffNo;
		protected int _skillActivePoint;
		protected int _skillRunCount;
		protected int _multiHitCount;
		protected ActiveType _activePoint;
		protected RaceType _targetRace;
		protected ElementalType _targetElemental;
		protected int _activeCombo;
		protected int _interval;
		protected float _targetHpRatioAbove;
		protected float _targetHpRatioBelow;
		protected GradeType _creatureAbilityGrade;

		/// <summary>
		/// Requires splitData to have at least 53 entries, indices 0 to 52, read strictly by
		/// position; a shorter array throws IndexOutOfRangeException partway through, and a
		/// non-numeric value in an int or float column throws FormatException.
		/// </summary>
		public TableCreatureSkillData(string[] splitData)
		{
			_no = System.Convert.ToInt32(splitData[0]);
			_iD = splitData[1];
			_name = splitData[2];
			// Enum columns are cast from int without a range check, so a number with no matching
			// member is still stored as that enum value.
			_caster = (SkillCasterType) System.Convert.ToInt32(splitData[3]);
			_primaryType = (SkillPrimaryType) System.Convert.ToInt32(splitData[4]);
			_secondaryType = (SkillSecondaryType) System.Convert.ToInt32(splitData[5]);
			_elemental = (ElementalType) System.Convert.ToInt32(splitData[6]);
			_range = System.Convert.ToInt32(splitData[7]);
			_maxEnergy = System.Convert.ToInt32(splitData[8]);
			_maxEnergyStackCount = System.Convert.ToInt32(splitData[9]);
			_maxSkillLevel = System.Convert.ToInt32(splitData[10]);
			_duration = System.Convert.ToInt32(splitData[11]);
			// Columns 12 to 20 hold three groups of one int and two floats, named value, multi and
			// ratio, followed by the increase and upgrade variants, and are read in that order.
			_value = System.Convert.ToInt32(splitData[12]);
			// Float columns are read with the invariant culture, so the file's decimal point is
			// read the same whatever the device culture.
			_multi = System.Convert.ToSingle(splitData[13], System.Globalization.CultureInfo.InvariantCulture);
			_ratio = System.Convert.ToSingle(splitData[14], System.Globalization.CultureInfo.InvariantCulture);
			_increaseValue = System.Convert.ToInt32(splitData[15]);
			_increaseMulti = System.Convert.ToSingle(splitData[16], System.Globalization.CultureInfo.InvariantCulture);
			_increaseRatio = System.Convert.ToSingle(splitData[17], System.Globalization.CultureInfo.InvariantCulture);
			_upgradeValue = System.Convert.ToInt32(splitData[18]);
			_upgradeMulti = System.Convert.ToSingle(splitData[19], System.Globalization.CultureInfo.InvariantCulture);
			_upgradeRatio = System.Convert.ToSingle(splitData[20], System.Globalization.CultureInfo.InvariantCulture);
			// String columns are stored exactly as read, with no trimming or parsing; an empty
			// cell gives an empty string.
			_description = splitData[21];
			_castingEffect = splitData[22];
			// Columns 23 to 28 describe the active effect: target, action, two times, spray and
			// the effect name.
			_activeEffectTarget = (EffectTargetType) System.Convert.ToInt32(splitData[23]);
			_activeEffectAction = (EffectActionType) System.Convert.ToInt32(splitData[24]);
			_activeEffectTime = System.Convert.ToSingle(splitData[25], System.Globalization.CultureInfo.InvariantCulture);
			_activeEffectDestroyTime = System.Convert.ToSingle(splitData[26], System.Globalization.CultureInfo.InvariantCulture);
			_activeEffectSpray = (EffectSprayType) System.Convert.ToInt32(splitData[27]);
			_activeEffect = splitData[28];
			// Columns 29 to 32 are the after-effect group, with a target, two times and a name but
			// no action or spray column.
			_afterEffectTarget = (EffectTargetType) System.Convert.ToInt32(splitData[29]);
			_afterEffectTime = System.Convert.ToSingle(splitData[30], System.Globalization.CultureInfo.InvariantCulture);
			_afterEffectDestroyTime = System.Convert.ToSingle(splitData[31], System.Globalization.CultureInfo.InvariantCulture);
			_afterEffect = splitData[32];
			_durationEffect = splitData[33];
			_preturnEffect = splitData[34];
			_durationIconName = splitData[35];
			_addEffectTime = System.Convert.ToSingle(splitData[36], System.Globalization.CultureInfo.InvariantCulture);
			_addEffectName = splitData[37];
			_deactiveEffect = splitData[38];
			_sound = splitData[39];
			// Columns 40 to 44 are integer fields; _chainedSkillNo and _duelSkillEffNo keep only
			// the numbers, and no other row is looked up here.
			_chainedSkillNo = System.Convert.ToInt32(splitData[40]);
			_duelSkillEffNo = System.Convert.ToInt32(splitData[41]);
			_skillActivePoint = System.Convert.ToInt32(splitData[42]);
			_skillRunCount = System.Convert.ToInt32(splitData[43]);
			_multiHitCount = System.Convert.ToInt32(splitData[44]);
			_activePoint = (ActiveType) System.Convert.ToInt32(splitData[45]);
			_targetRace = (RaceType) System.Convert.ToInt32(splitData[46]);
			_targetElemental = (ElementalType) System.Convert.ToInt32(splitData[47]);
			_activeCombo = System.Convert.ToInt32(splitData[48]);
			_interval = System.Convert.ToInt32(splitData[49]);
			// The two hp ratio bounds are stored as read, with no check on how the above and below
			// values relate.
			_targetHpRatioAbove = System.Convert.ToSingle(splitData[50], System.Globalization.CultureInfo.InvariantCulture);
			_targetHpRatioBelow = System.Convert.ToSingle(splitData[51], System.Globalization.CultureInfo.InvariantCulture);
			// Column 52 is the last one the constructor reads; any further fields in splitData are
			// ignored.
			_creatureAbilityGrade = (GradeType) System.Convert.ToInt32(splitData[52]);
		}

		public int no { get { return _no; } }
		public string iD { get { return _iD; } }
		public string name { get { return _name; } }
		public SkillCasterType caster { get { return _caster; } }
		public SkillPrimaryType primaryType { get { return _primaryType; } }
		public SkillSecondaryType secondaryType { get { return _secondaryType; } }
		public ElementalType elemental { get { return _elemental; } }
		public int range { get { return _range; } }
		public int maxEnergy { get { return _maxEnergy; } }
		public int maxEnergyStackCount { get { return _maxEnergyStackCount; } }
		public int maxSkillLevel { get { return _maxSkillLevel; } }
		public int duration { get { return _duration; } }
		public int value { get { return _value; } }
		public float multi { get { return _multi; } }
		public float ratio { get { return _ratio; } }
		public int increaseValue { get { return _increaseValue; } }
		public float increaseMulti { get { return _increaseMulti; } }
		public float increaseRatio { get { return _increaseRatio; } }
		public int upgradeValue { get { return _upgradeValue; } }
		public float upgradeMulti { get { return _upgradeMulti; } }
		public float upgradeRatio { get { return _upgradeRatio; } }
		public string description { get { return _description; } }
		public string castingEffect { get { return _castingEffect; } }
		public EffectTargetType activeEffectTarget { get { return _activeEffectTarget; } }
		public EffectActionType activeEffectAction { get { return _activeEffectAction; } }
		public float activeEffectTime { get { return _activeEffectTime; } }
		public float activeEffectDestroyTime { get { return _activeEffectDestroyTime; } }
		public EffectSprayType activeEffectSpray { get { return _activeEffectSpray; } }
		public string activeEffect { get { return _activeEffect; } }
		public EffectTargetType afterEffectTarget { get { return _afterEffectTarget; } }
		public float afterEffectTime { get { return _afterEffectTime; } }
		public float afterEffectDestroyTime { get { return _afterEffectDestroyTime; } }
		public string afterEffect { get { return _afterEffect; } }
		public string durationEffect { get { return _durationEffect; } }
		public string preturnEffect { get { return _preturnEffect; } }
		public string durationIconName { get { return _durationIconName; } }
		public float addEffectTime { get { return _addEffectTime; } }
		public string addEffectName { get { return _addEffectName; } }
		public string deactiveEffect { get { return _deactiveEffect; } }
		public string sound { get { return _sound; } }
		public int chainedSkillNo { get { return _chainedSkillNo; } }
		public int duelSkillEffNo { get { return _duelSkillEffNo; } }
		public int skillActivePoint { get { return _skillActivePoint; } }
		public int skillRunCount { get { return _skillRunCount; } }
		public int multiHitCount { get { return _multiHitCount; } }
		public ActiveType activePoint { get { return _activePoint; } }
		public RaceType targetRace { get { return _targetRace; } }
		public ElementalType targetElemental { get { return _targetElemental; } }
		public int activeCombo { get { return _activeCombo; } }
		public int interval { get { return _interval; } }
		public float targetHpRatioAbove { get { return _targetHpRatioAbove; } }
		public float targetHpRatioBelow { get { return _targetHpRatioBelow; } }
		public GradeType creatureAbilityGrade { get { return _creatureAbilityGrade; } }

		/// <summary>
		/// Replaces name and description with localizeString[0] and [1]. The list needs at least
		/// two entries or this throws ArgumentOutOfRangeException, and when only [0] is present the
		/// name has already changed by the time it throws. Calling it again simply overwrites the
		/// previous values.
		/// </summary>
		public void ChangeLocalizeData(List<string> localizeString)
		{
			_name = localizeString[0];
			_description = localizeString[1];
		}
	}
}
