using UnityEngine;

namespace Creatures
{
	/// <summary>
	/// The damage numbers and battle texts over the field. Nothing is drawn headless: each text
	/// is logged, and the calls that return a time give the time the text stays up, which the
	/// battle waits for.
	/// </summary>
	public class DamageHandler : MonoBehaviour
	{
		Transform _fontRootDamage;

		/// <summary>Parent of the damage texts.</summary>
		public Transform fontRootDamage
		{
			get
			{
				if (null == _fontRootDamage)
				{
					_fontRootDamage = new GameObject("FontRootDamage").transform;
				}
				return _fontRootDamage;
			}
		}

		public float GetShowSkillDamageTime(int skillId, float delay)
		{
			return delay;
		}

		public float ShowSkillDamage(int skillId, Vector3 position, float damage, float delay)
		{
			Debug.Log("skill " + skillId + " damage " + damage);
			return GetShowSkillDamageTime(skillId, delay);
		}

		public void ShowPureAddDamage(int skillId, Vector3 position, int damage, float delay)
		{
			Debug.Log("skill " + skillId + " added damage " + damage);
		}

		public void ShowCounterDamage(NormalDamage damage, Vector3 position, DamageType damageType)
		{
			Debug.Log(damageType + " damage " + damage.CalcDamageCounter());
		}

		public void PrintBigbossJumpDamage(CreatureActivatior bigBoss, CreatureActivatior target, int damage)
		{
			Debug.Log("big boss jump damage " + damage);
		}

		public void PrintSkillChargedValue(Vector3 position, int value, Transform portrait)
		{
		}

		public void PrintWarningText(Vector3 position, string key, Color color, float time, int fontSize)
		{
			Debug.Log(Localization.Get(key));
		}

		public void ShowComboCount(CreatureActivatior target)
		{
			Debug.Log("combo " + target.comboPoint);
		}

		public void ShowExpectCombatDataFont(Vector3 position, int comboPoint, int underAttackPoint)
		{
		}

		public void HideExpectCombatDataFont()
		{
		}

		public void EnableComboDirectionBG(bool isEnable)
		{
		}

		public void PauseAllDamageFont()
		{
		}

		public void ResumeAllDamageFont()
		{
		}
	}
}
