using UnityEngine;

namespace Creatures
{
	/// <summary>
	/// Switches of the battle rules, set for each battle by Initialize: skill energy from turns,
	/// attacks and hits, skill charging per team, skill use by the single AI. The test switches
	/// (every hit critical, test mode) stay off.
	/// </summary>
	public class GameRule : MonoBehaviour
	{
		public bool _isEnableTurnEnergy;
		public bool _isEnableAttackEnergy;
		public bool _isEnableUnderAttackEnergy;
		public bool _isEnableSkillUnderAttackEnergy;
		public bool _isEnableSkillChargingBlueTeam;
		public bool _isEnableSkillChargingRedTeam;
		public bool _isEnableSkillAIForSingle;
		public bool _isEnableCriticalDamage;
		public bool isTestMode;

		public void Initialize()
		{
			_isEnableTurnEnergy = true;
			_isEnableAttackEnergy = true;
			_isEnableUnderAttackEnergy = true;
			_isEnableSkillUnderAttackEnergy = true;
			_isEnableSkillChargingBlueTeam = true;
			_isEnableSkillChargingRedTeam = true;
			_isEnableSkillAIForSingle = true;
			_isEnableCriticalDamage = false;
			isTestMode = false;
		}
	}
}
