/*
 * Fills a creature popup from a CreatureData, including a nine-sprite background whose sprite
 * names follow the creature's grade. OnInitialize resolves the parts once and hides the skill
 * block. OnSetSimpleInfo resets the popup, then writes cost, level, stats split into a base number
 * and an upgrade bonus, grade, growth text and the lazily created animated portrait.
 * EnableSkillInfo runs after data is set; it writes the skill titles and attaches each skill
 * description as a click tooltip on its title button instead of writing it into a label.
 */
using System.Collections.Generic;
using System.Text;

using UnityEngine;

namespace Creatures
{
	public class CreaturePopupSimpleInfo : SimpleInfoBase
	{
		/// <summary>
		/// Background is key 0. The optional Grade, Info_Button and DefenceValueLabel parts are
		/// looked up only when the composition contains them.
		/// </summary>
		public enum Parts
		{
			Background = 0,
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
		/// Indices into the skill block's UILabel children, with LeaderSkillIcon indexing its
		/// UISprite children instead; the child order must match, and index 0 is never read.
		/// </summary>
		public enum ChildParts
		{
			ActiveSkillTurn = 1,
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
		/// Stays null until the first fill that passes the portrait check creates it, and is reused
		/// after that.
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
		UISprite _leaderSkillIcon;

		CreatureData _creatureData;

		/// <summary>
		/// Holds the nine background sprites gathered in OnInitialize; each fill renames all of
		/// them.
		/// </summary>
		List<UISprite> _backList = new List<UISprite>();

		public UILabel levelValueLabel { get { return _levelValueLabel; } }

		public CreatureData creatureData
		{
			get { return _creatureData; }
		}

		protected override void OnInitialize()
		{
			var background = GetPart<Transform>(Parts.Background);
			for (int i = 0; i < 9; i++)
			{
				// GetUIChildList is called again on every pass and the i-th sprite is taken, so
				// the background needs at least nine UISprite children.
				_backList.Add(UI.GetUIChildList<UISprite>(background.gameObject)[i]);
			}

			var infoBase = GetPart<Transform>(Parts.Portrait);
			// Every later fill and reset uses this portrait instance, so OnInitialize must run
			// first.
			_portrait = ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", infoBase).GetComponent<IconPortrait>();

			_costValueLabel = GetPart<UILabel>(Parts.CostValueLabel);
			_levelValueLabel = GetPart<UILabel>(Parts.LevelValueLabel);
			_skillLevelValueLabel = GetPart<UILabel>(Parts.SkillLevelValueLabel);
			_hpValueLabel = GetPart<UILabel>(Parts.HpValueLabel);
			_attackValueLabel = GetPart<UILabel>(Parts.AttackValueLabel);
			_defenseValueLabel = GetPart<UILabel>(Parts.DefenseValue);
			_animationPortraitParent = GetPart<Transform>(Parts.AnimationPortraitParent);
			_skillInfoParent = GetPart<GameObject>(Parts.SkillInfoParent);

			// Absent optional parts stay null, and the fill null-checks each one.
			if (composition.ContainsKey((int)Parts.Grade))
			{
				_creatureGrade = GetPart<UILabel>(Parts.Grade);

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

			// Labels are picked by ChildParts index, so the skill block's child order decides
			// which label gets which text.
			var skillInfoParentLabels = UI.GetUIChildList<UILabel>(_skillInfoParent);
			_leaderSkillTitle = skillInfoParentLabels[(int)ChildParts.LeaderSkillTitle];
			_activeSkillTitle = skillInfoParentLabels[(int)ChildParts.ActiveSkillTitle];
			_skillTurnCount = skillInfoParentLabels[(int)ChildParts.ActiveSkillTurn];
			_leaderSkillIcon = UI.GetUIChildList<UISprite>(_skillInfoParent.gameObject)[(int)ChildParts.LeaderSkillIcon];

			// Hidden until EnableSkillInfo fills the skill block.
			_skillInfoParent.gameObject.SetActive(false);

			// Puts the whole tree on the parent's layer; the popup must have a parent.
			Util.Layer.ChangeLayersRecursively(transform, transform.parent.gameObject.layer);
		}

		public void Refresh()
		{
			// The stored data goes in as an argument, so the reset inside the fill does not lose
			// it.
			SetSimpleInfo(_creatureData);
		}

		protected override void OnSetSimpleInfo(DataStructBase data)
		{
			// The reset clears the field before the cast assigns it again; null data leaves the
			// popup blank.
			ResetSimpleInfo();

			_creatureData = (CreatureData)data;
			if (_creatureData == null)
				return;

			if (_portrait.state == PortraitState.Empty) 
				return;

			for (int i = 0; i < _backList.Count; i++)
			{
				// Each name is built from the integer UI.ToInt returns for the grade. A value of 2
				// gives img_creaturepopup_02; because the 0 is fixed, 12 would give
				// img_creaturepopup_012.
				_backList[i].spriteName = string.Format("img_creaturepopup_0{0}", UI.ToInt(TableCreature.GetGradeType(_creatureData.tableIndex)));
			}

			_portrait.SetPortrait(_creatureData);

			_costValueLabel.text = TableCreature.GetCost(_creatureData.tableIndex).ToString();

			// 레벨, 트랜스
			int currentLevel = _creatureData.level;
			int currentTransLevel = _creatureData.transLevel;
			int maxLevel = TableCreature.GetMaxLevel(_creatureData.tableIndex);
			SetLevelLabel(currentLevel, currentTransLevel, maxLevel);

			// These base values have the upgrade bonus subtracted below, so the label number and
			// the bonus suffix are shown separately.
			int hp = Util.GameContents.GetCreatureBaseHp(_creatureData);
			int atk = Util.GameContents.GetCreatureBaseAttack(_creatureData);
			int def = Util.GameContents.GetCreatureBaseDefense(_creatureData);

			int hpUp = 0;
			int atkUp = 0;
			int defUp = 0;

			// With upgradePlus at 0 or below, every bonus stays 0, nothing is subtracted and no
			// suffix is added.
			if (0 < _creatureData.upgradePlus)
			{
				// For example, 2.5 per step at upgradePlus 3 floors to 7, so a base of 107 is
				// shown as 100 with a (+7) suffix.
				hpUp = Mathf.FloorToInt(TableCreature.GetUpgradeHp(_creatureData.tableIndex) * _creatureData.upgradePlus);
				atkUp = Mathf.FloorToInt(TableCreature.GetUpgradeAtk(_creatureData.tableIndex) * _creatureData.upgradePlus);
				defUp = Mathf.FloorToInt(TableCreature.GetUpgradeDef(_creatureData.tableIndex) * _creatureData.upgradePlus);
			}

			hp = hp - hpUp;
			atk = atk - atkUp;
			def = def - defUp;

			// A color tag prefix is added when the trans level is above zero.
			_hpValueLabel.text = (_creatureData.transLevel > 0 ? "[ee37e2]" : string.Empty) + hp.ToString();
			_attackValueLabel.text = (_creatureData.transLevel > 0 ? "[ee37e2]" : string.Empty) + atk.ToString();
			_defenseValueLabel.text = (_creatureData.transLevel > 0 ? "[ee37e2]" : string.Empty) + def.ToString();

			if (null != _creatureGrade)
			{
				CreatureGrade grade = TableCreature.GetGradeType(_creatureData.tableIndex);

				string creatureGradeColor = string.Empty;
				// Any grade outside these four leaves the color string empty.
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
			if (hpUp > 0)
			{
				_hpValueLabel.text = Util.Text.StringFormat(_hpValueLabel.text, "[b4fe90](+", hpUp.ToString(), ")");
			}
			if (atkUp > 0)
			{
				_attackValueLabel.text = Util.Text.StringFormat(_attackValueLabel.text, "[b4fe90](+", atkUp.ToString(), ")");
			}
			if (defUp > 0)
			{
				_defenseValueLabel.text = Util.Text.StringFormat(_defenseValueLabel.text, "[b4fe90](+", defUp.ToString(), ")");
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

					// Clearing first stops repeated fills from stacking handlers. The delegate
					// names GlobalTooltip's OpenTooltipGrownUp and passes the growth description
					// as its first parameter.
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

		public void EnableSkillInfo()
		{
			// Needs creature data to be set; a skill id of zero or less takes the none branch.
			int leaderSkillId = TableCreature.GetLeaderSkill(_creatureData.tableIndex);
			int activeSkillId = TableCreature.GetUnitSkill(_creatureData.tableIndex);

			// Both title buttons are cleared first, so calling this again replaces the tooltip
			// handlers instead of stacking them; each title label needs a UIButton component.
			_leaderSkillTitle.GetComponent<UIButton>().onClick.Clear();
			_activeSkillTitle.GetComponent<UIButton>().onClick.Clear();

			if (0 < leaderSkillId)
			{
				_leaderSkillTitle.text = Util.Text.StringFormat(Localization.Get("LSkill"), " [ffffff]", TableCreatureSkill.GetName(leaderSkillId));

				EventDelegate ed = new EventDelegate(MonoSingleton<GlobalTooltip>.instance, "TooltipOpen");

				// The leader description is formatted at level 1 and upgrade level 0, with {0},
				// {1} and {2} taking value, multiplier and ratio, and it reaches TooltipOpen as
				// its first parameter on click.
				ed.parameters[0].value = string.Format(TableCreatureSkill.GetDescription(leaderSkillId), Util.GameContents.GetSkillValue(leaderSkillId, 1, 0), Util.GameContents.GetSkillMulti(leaderSkillId, 1, 0), Util.GameContents.GetSkillRatio(leaderSkillId, 1, 0));

				EventDelegate.Add(_leaderSkillTitle.GetComponent<UIButton>().onClick, ed);

				_leaderSkillIcon.spriteName = TableCreatureSkill.GetDurationIconName(leaderSkillId);
				_leaderSkillIcon.gameObject.SetActive(true);
			}
			else
			{
				// With no leader skill, the title button keeps no handler because it was cleared
				// above.
				_leaderSkillTitle.text = Localization.Get("LSkillNameNone");
				_leaderSkillIcon.gameObject.SetActive(false);
			}

			if (0 < activeSkillId)
			{
				_activeSkillTitle.text = Util.Text.StringFormat(Localization.Get("ASkill"), " [ffffff]", TableCreatureSkill.GetName(activeSkillId), " Lv", _creatureData.skillLevel.ToString());
				if (_creatureData.skillUpgradeLevel > 0)
				{
					_activeSkillTitle.text += "[ee37e2](+" + _creatureData.skillUpgradeLevel.ToString() + ")"; // 스킬 강화 레벨
				}

				EventDelegate ed = new EventDelegate(MonoSingleton<GlobalTooltip>.instance, "TooltipOpen");
				// The active description is formatted with the creature's own skill level and
				// upgrade level.
				ed.parameters[0].value = string.Format(TableCreatureSkill.GetDescription(activeSkillId), Util.GameContents.GetSkillValue(activeSkillId, _creatureData.skillLevel, _creatureData.skillUpgradeLevel), Util.GameContents.GetSkillMulti(activeSkillId, _creatureData.skillLevel, _creatureData.skillUpgradeLevel), Util.GameContents.GetSkillRatio(activeSkillId, _creatureData.skillLevel, _creatureData.skillUpgradeLevel));
				EventDelegate.Add(_activeSkillTitle.GetComponent<UIButton>().onClick, ed);

				int maxEnergy = TableCreatureSkill.GetMaxEnergy(activeSkillId);
				_skillTurnCount.text = maxEnergy.ToString();
			}
			else
			{
				// With no active skill, the title button keeps no handler and the turn label reads
				// 0.
				_activeSkillTitle.text = Localization.Get("ASkillNameNone");
				_skillTurnCount.text = "0";
			}

			_skillInfoParent.SetActive(true);
		}

		/// <summary>
		/// With trans level 0, level 30 and max 50 the label reads 30/50; with trans level 2 it
		/// reads 50 followed by a tagged (+2).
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
		/// Clears the stored data, the cost, level, skill level and stat labels, the portrait slot
		/// and, if created, the animated portrait.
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
