/*
 * Fills a creature info panel from a CreatureData. OnInitialize resolves the panel's labels,
 * sprites and optional parts once and hides the skill block. Each OnSetSimpleInfo then clears the
 * panel through ResetSimpleInfo and writes cost, level, stats, grade and growth text from
 * TableCreature lookups. The animated portrait is created on the first fill that gets past the
 * portrait check and is reused afterwards. EnableSkillInfo is called separately, after data is
 * set, to write skill text and show the skill block, and Refresh repeats the last fill with the
 * stored data.
 */
using System.Text;

using UnityEngine;

namespace Creatures
{
	public class CreatureContentsViewSimpleInfo : SimpleInfoBase
	{
		/// <summary>
		/// Keys into the base composition read by GetPart; Grade, Info_Button and DefenceValueLabel
		/// are optional and are looked up only when the composition contains them.
		/// </summary>
		public enum Parts
		{
			Portrait = 1,
			CostValueLabel,
			LevelValueLabel,
			SkillLevelValueLabel,
			HpValueLabel,
			AttackValueLabel,
			AnimationPortraitParent,
			DefenseValue,
			SkillInfoParent,
			Grade,
			Info_Button,
			DefenceValueLabel,
		}
		/// <summary>
		/// Indices into the skill block's UILabel children, except LeaderSkillIcon, which indexes
		/// its UISprite children; the child order must match these values, and index 0 is never
		/// read.
		/// </summary>
		public enum ChildParts
		{
			LeaderSkillDesc = 1,
			ActiveSkillDesc,
			ActiveSkillTurn,
			LeaderSkillTitle,
			ActiveSkillTitle,
			LeaderSkillIcon,
		}

		IconPortrait _portrait;
		UILabel _costValueLabel;
		UILabel _levelValueLabel;
		UILabel _skillLevelValueLabel;
		UILabel _hpValueLabel;
		UILabel _attackValueLabel;
		UILabel _defenseValueLabel;
		Transform _animationPortraitParent;
		/// <summary>
		/// Stays null until the first fill that passes the portrait check creates it; later fills
		/// reuse the same instance.
		/// </summary>
		AnimationPortrait _animationCreature;
		GameObject _skillInfoParent;
		UILabel _creatureGrade;
		UISprite _creatureGradeIcon;
		UIButton _infoButton;
		UILabel _defenceValueLabel;
		UILabel _skillTurnCount;

		UILabel _leaderSkillTitle;
		UILabel _activeSkillTitle;
		UILabel _leaderSkillDesc;
		UILabel _activeSkillDesc;
		UISprite _leaderSkillIcon;

		public UILabel levelValueLabel { get { return _levelValueLabel; } }

		/// <summary>
		/// Set by OnSetSimpleInfo and cleared by ResetSimpleInfo; Refresh and EnableSkillInfo read
		/// it.
		/// </summary>
		CreatureData _creatureData;

		public CreatureData creatureData
		{
			get { return _creatureData; }
		}

		protected override void OnInitialize()
		{
			var infoBase = GetPart<Transform>(Parts.Portrait);
			// Every later fill and reset goes through this instance, so OnInitialize must run
			// before any of them.
			_portrait = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", infoBase).GetComponent<IconPortrait>();

			_costValueLabel = GetPart<UILabel>(Parts.CostValueLabel);
			_levelValueLabel = GetPart<UILabel>(Parts.LevelValueLabel);
			_skillLevelValueLabel = GetPart<UILabel>(Parts.SkillLevelValueLabel);
			_hpValueLabel = GetPart<UILabel>(Parts.HpValueLabel);
			_attackValueLabel = GetPart<UILabel>(Parts.AttackValueLabel);
			_defenseValueLabel = GetPart<UILabel>(Parts.DefenseValue);
			_animationPortraitParent = GetPart<Transform>(Parts.AnimationPortraitParent);
			_skillInfoParent = GetPart<GameObject>(Parts.SkillInfoParent);

			// Optional parts stay null when absent, and OnSetSimpleInfo null-checks each one
			// before using it.
			if (composition.ContainsKey((int)Parts.Grade))
			{
				_creatureGrade = GetPart<UILabel>(Parts.Grade);

				// The grade label needs at least one UISprite child; the first one becomes the
				// grade star icon.
				_creatureGradeIcon = UI.GetUIChildList<UISprite>(_creatureGrade.gameObject)[0];
				_creatureGradeIcon.gameObject.SetActive(true);
			}

			if (composition.ContainsKey((int)Parts.Info_Button))
			{
				_infoButton = GetPart<UIButton>(Parts.Info_Button);
			}

			if (composition.ContainsKey((int)Parts.DefenceValueLabel))
			{
				_defenceValueLabel = GetPart<UILabel>(Parts.DefenceValueLabel);
			}

			// Labels are picked by ChildParts index, so reordering the skill block's children
			// changes which label receives which text.
			var skillInfoParentLabels = UI.GetUIChildList<UILabel>(_skillInfoParent);
			_leaderSkillTitle = skillInfoParentLabels[(int)ChildParts.LeaderSkillTitle];
			_activeSkillTitle = skillInfoParentLabels[(int)ChildParts.ActiveSkillTitle];

			_leaderSkillDesc = skillInfoParentLabels[(int)ChildParts.LeaderSkillDesc];
			_activeSkillDesc = skillInfoParentLabels[(int)ChildParts.ActiveSkillDesc];
			_skillTurnCount = skillInfoParentLabels[(int)ChildParts.ActiveSkillTurn];
			_leaderSkillIcon = UI.GetUIChildList<UISprite>(_skillInfoParent.gameObject)[(int)ChildParts.LeaderSkillIcon];

			// The skill block is hidden here so that it only appears once EnableSkillInfo has
			// filled it.
			_skillInfoParent.gameObject.SetActive(false);

			// Moves this panel's whole transform tree onto its parent's layer; the panel must have
			// a parent, or reading the parent's layer throws.
			Util.Layer.ChangeLayersRecursively(transform, transform.parent.gameObject.layer);
		}

		public void Refresh()
		{
			// The stored data is passed in as an argument, so the reset inside OnSetSimpleInfo
			// clearing the field does not lose it.
			SetSimpleInfo(_creatureData);
		}

		protected override void OnSetSimpleInfo(DataStructBase data)
		{
			// The reset runs before the cast, so the field is assigned after ResetSimpleInfo has
			// cleared it; null data leaves the panel blank.
			ResetSimpleInfo();

			_creatureData = (CreatureData)data;
			if (_creatureData == null)
				return;

			// Returns before any label is filled while the portrait state is Empty, so the panel
			// stays blank in that state.
			if ( _portrait.state == PortraitState.Empty) 
				return;

			_portrait.SetPortrait(_creatureData);

			_costValueLabel.text = TableCreature.GetCost(_creatureData.tableIndex).ToString();

			// 레벨, 트랜스
			int currentLevel = _creatureData.level;
			int currentTransLevel = _creatureData.transLevel;
			int maxLevel = TableCreature.GetMaxLevel(_creatureData.tableIndex);
			SetLevelLabel(currentLevel, currentTransLevel, maxLevel);

			// Each stat label gets a color tag prefix when the trans level is above zero, and all
			// three stat getters are called with the same flags.
			_hpValueLabel.text = (_creatureData.transLevel > 0 ? "[ee37e2]" : string.Empty) + TableCreature.GetCreatureHP(_creatureData, true, false, true).ToString();
			_attackValueLabel.text = (_creatureData.transLevel > 0 ? "[ee37e2]" : string.Empty) + TableCreature.GetCreatureAttack(_creatureData, true, false, true).ToString();
			_defenseValueLabel.text = (_creatureData.transLevel > 0 ? "[ee37e2]" : string.Empty) + TableCreature.GetCreatureDef(_creatureData, true, false, true).ToString();

			if (null != _creatureGrade)
			{
				CreatureGrade grade = TableCreature.GetGradeType(_creatureData.tableIndex);

				string creatureGradeColor = string.Empty;
				// Any grade other than these four leaves the color string empty, so the grade name
				// is written without a tag.
				if (grade == CreatureGrade.GradeNormal)
					creatureGradeColor = "[ffd003]";
				else if (grade == CreatureGrade.GradeHero)
					creatureGradeColor = "[22d4ff]";
				else if (grade == CreatureGrade.GradeUnique)
					creatureGradeColor = "[ee37e2]";
				else if (grade == CreatureGrade.GradeLegend)
					creatureGradeColor = "[ea6f10]";

				_creatureGrade.text = Util.Text.StringFormat(creatureGradeColor, Localization.Get(TableCreature.GetGradeType(_creatureData.tableIndex).ToString()));
				_creatureGradeIcon.spriteName = Util.GameContents.GetOneSmallStarImgName(TableCreature.GetGradeType(_creatureData.tableIndex), TableCreature.GetRarity(_creatureData.tableIndex));
			}

			//상승치 표현
			if (0 < _creatureData.upgradePlus)
			{
				// Each bonus is the per-upgrade table value times upgradePlus, floored. For
				// example, 2.5 per step at upgradePlus 3 gives FloorToInt(7.5) = 7, which is
				// passed with the stat text as a tagged (+7) suffix.
				int hp = Mathf.FloorToInt(TableCreature.GetUpgradeHp(_creatureData.tableIndex) * _creatureData.upgradePlus);
				int atk = Mathf.FloorToInt(TableCreature.GetUpgradeAtk(_creatureData.tableIndex) * _creatureData.upgradePlus);
				int def = Mathf.FloorToInt(TableCreature.GetUpgradeDef(_creatureData.tableIndex) * _creatureData.upgradePlus);

				_hpValueLabel.text = Util.Text.StringFormat(_hpValueLabel.text, "[b4fe90](+", hp.ToString(), ")");
				_attackValueLabel.text = Util.Text.StringFormat(_attackValueLabel.text, "[b4fe90](+", atk.ToString(), ")");
				_defenseValueLabel.text = Util.Text.StringFormat(_defenseValueLabel.text, "[b4fe90](+", def.ToString(), ")");
			}

			if (null == _animationCreature)
			{
				_animationCreature = ResourceLoader
					.CreatePrefab("UI/", "AnimationPortrait.prefab", _animationPortraitParent)
					.GetComponent<AnimationPortrait>();
			}

			_animationCreature.SetPortrait(_creatureData);

			//성장 타입 툴팁 텍스트 셋팅
			int growType = -1;
			string commentDesc = string.Empty;

			if (null != _infoButton)
			{
				// A growth type of -1 skips the tooltip hookup.
				growType = TableCreature.GetGrownUpType(_creatureData.tableIndex);
				if (growType != -1)
				{
					commentDesc = TableCratureGrownUp.GetDescription(growType);

					// Clearing first keeps repeated fills from stacking handlers on the button.
					// The delegate names GlobalTooltip's OpenTooltipGrownUp method and passes the
					// growth description as its first parameter.
					_infoButton.onClick.Clear();
					EventDelegate ed = new EventDelegate(MonoSingleton<GlobalTooltip>.instance, "OpenTooltipGrownUp");
					ed.parameters[0].value = commentDesc;
					EventDelegate.Add(_infoButton.onClick, ed);
				}
			}

			// 성장 타입과 스텟 분배 정보 표기
			if (null != _defenceValueLabel)
			{
				// This optional label shows the growth type and the stat distribution as "type /
				// distribution" text.
				growType = TableCreature.GetGrownUpType(_creatureData.tableIndex);
				if (growType != -1)
				{
					StringBuilder sb = new StringBuilder();
					sb.Append(TableCratureGrownUp.GetGrownUpType(growType));
					sb.Append(" / ");
					sb.Append(TableCratureGrownUp.GetStatDistributionType(growType));

					_defenceValueLabel.text = sb.ToString();
				}
			}
		}

		/// <summary>
		/// Needs the animated portrait, which exists only after a fill has passed the portrait
		/// check.
		/// </summary>
		public void SetAnimationPortraitCreatureScale(Vector3 scale)
		{
			_animationCreature.SetCreaturePrefabScale(scale);
		}

		/// <summary>
		/// Needs creature data to be set. A skill id of zero or less gets the localized none texts
		/// instead.
		/// </summary>
		public void EnableSkillInfo()
		{
			int leaderSkillId = TableCreature.GetLeaderSkill(_creatureData.tableIndex);
			int activeSkillId = TableCreature.GetUnitSkill(_creatureData.tableIndex);

			if (0 < leaderSkillId)
			{
				_leaderSkillTitle.text = Util.Text.StringFormat(Localization.Get("LSkill"), " [ffffff]", TableCreatureSkill.GetName(leaderSkillId));
				// The description is a format string whose {0}, {1} and {2} receive the skill
				// value, multiplier and ratio; the leader skill always uses level 1 and upgrade
				// level 0.
				_leaderSkillDesc.text = string.Format(TableCreatureSkill.GetDescription(leaderSkillId), Util.GameContents.GetSkillValue(leaderSkillId, 1, 0), Util.GameContents.GetSkillMulti(leaderSkillId, 1, 0), Util.GameContents.GetSkillRatio(leaderSkillId, 1, 0));

				_leaderSkillIcon.spriteName = TableCreatureSkill.GetDurationIconName(leaderSkillId);
				_leaderSkillIcon.gameObject.SetActive(true);
			}
			else
			{
				_leaderSkillTitle.text = Localization.Get("LSkillNameNone");
				_leaderSkillDesc.text = Localization.Get("LSkillContentNone");
				_leaderSkillIcon.gameObject.SetActive(false);
			}

			if (0 < activeSkillId)
			{
				_activeSkillTitle.text = Util.Text.StringFormat(Localization.Get("ASkill"), " [ffffff]", TableCreatureSkill.GetName(activeSkillId), " Lv", _creatureData.skillLevel.ToString());
				if (_creatureData.skillUpgradeLevel > 0)
				{
					_activeSkillTitle.text += "[ee37e2](+" + _creatureData.skillUpgradeLevel.ToString() + ")"; // 스킬 강화 레벨
				}

				// The active skill computes the same three values from the creature's own skill
				// level and upgrade level, and the turn label shows the skill's max energy.
				_activeSkillDesc.text = string.Format(TableCreatureSkill.GetDescription(activeSkillId), Util.GameContents.GetSkillValue(activeSkillId, _creatureData.skillLevel, _creatureData.skillUpgradeLevel), Util.GameContents.GetSkillMulti(activeSkillId, _creatureData.skillLevel, _creatureData.skillUpgradeLevel), Util.GameContents.GetSkillRatio(activeSkillId, _creatureData.skillLevel, _creatureData.skillUpgradeLevel));
				int maxEnergy = TableCreatureSkill.GetMaxEnergy(activeSkillId);
				_skillTurnCount.text = maxEnergy.ToString();
			}
			else
			{
				_activeSkillTitle.text = Localization.Get("ASkillNameNone");
				_activeSkillDesc.text = Localization.Get("LSkillContentNone");
				_skillTurnCount.text = "0";
			}

			_skillInfoParent.SetActive(true);
		}


		/// <summary>
		/// With trans level 0, level 30 and max 50, the label reads 30/50. With trans level 2 it
		/// shows the max level 50 followed by a tagged (+2), and the current level is not shown.
		/// </summary>
		public void SetLevelLabel(int currentLevel, int currentTransLevel, int maxLevel)
		{
			StringBuilder level = new StringBuilder();
			if (currentTransLevel > 0)
			{
				level.Append(maxLevel);
				level.Append("[ee37e2](+");
				level.Append(currentTransLevel);
				level.Append(")");
			}
			else
			{
				level.Append(currentLevel + currentTransLevel);
				level.Append("/");
				level.Append(maxLevel);
			}
			_levelValueLabel.text = level.ToString();
		}

		/// <summary>
		/// Clears the stored data and the cost, level, skill level and stat labels, and empties the
		/// portrait slot and the animated portrait if it exists; the grade, growth and skill labels
		/// keep their text.
		/// </summary>
		public void ResetSimpleInfo()
		{
			_creatureData = null;
			_levelValueLabel.text = null;
			_costValueLabel.text = null;
			_skillLevelValueLabel.text = null;
			_hpValueLabel.text = null;
			_attackValueLabel.text = null;
			_defenseValueLabel.text = null;
			_portrait.ResetSlot();

			if (null != _animationCreature)
			{
				_animationCreature.SetPortrait(null);
			}
		}
	}
}
