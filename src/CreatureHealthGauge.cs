/*
 * Builds and drives a creature's floating health gauge. Awake registers this component in the
 * inherited _creatureHealthGaugeScript, and Start creates the gauge only for creatures that are
 * not big bosses. The gauge prefab is picked by team, parented under the UI root and moved each
 * frame to the creature's jump point; hp and death updates go to its UIHealthGauge and, for big
 * bosses, also to the dungeon UI boss gauge.
 */
using UnityEngine;

namespace Creatures
{
	/// <summary>
	/// 캐릭터의 체력 게이지 적용 및 죽었을 때의 처리를 한다.
	/// </summary>
	public class CreatureHealthGauge : CreatureBase
	{
	    GameObject _healthGaugeObject;
	    GameObject _jumpObject;
	    UIHealthGauge _uiHealthGauge;
	    InGameCreatureStateViewer _creatureStateViewer;
		/// <summary>
		/// Prefab names loaded from the EffectUI folder, one per team.
		/// </summary>
		private readonly string _redTeamHealthGaugeName = "ngui_creatureStateViewer_enemy";
		private readonly string _blueTeamHealthGaugeName = "ngui_creatureStateViewer_player";
	    Vector3 _healthGaugePos = new Vector3(0.0f, 0.0f, 0.0f);

	    public GameObject healthGaugeObject
	    {
	        get
	        {
	            return _healthGaugeObject;
	        }
	    }

	    public UIHealthGauge uiHealthGauge
	    {
	        get
	        {
	            return GetUIHealthGauge();
	        }
	    }

	    public InGameCreatureStateViewer creatureStateViewer
	    {
	        get
	        {
	            return _creatureStateViewer;
	        }
	    }

	    void OnDestroy()
	    {
	        // The gauge is parented under the UI root, not under the creature, so it has to be
	        // destroyed here or it would outlive the creature.
	        Destroy(_healthGaugeObject);
	        _healthGaugeObject = null;
	        _jumpObject = null;
	        _uiHealthGauge = null;
	        _creatureStateViewer = null;

	        base.OnDestroy();
	    }

	    void Awake()
	    {
	        _creatureHealthGaugeScript = this;
	    }

	    void Start()
	    {
	        if (IsBigBoss() == false)
	        {
	            CreateHealthGauge(GetCreatureActivation().GetCreatureHp(), GetCreatureGameData().maxHP);
	            UpdateHPGauge(GetCreatureActivation().GetCreatureHp());
	        }
	    }

	    void Update()
	    {
	        if(null != _healthGaugeObject && null != _jumpObject)
	        {
	            // 캐릭터가 점프하면 체력 게이지도 같이 상승
	            _healthGaugePos = _jumpObject.transform.position;
	            _healthGaugeObject.transform.localPosition = _healthGaugePos;
	        }
	    }

	    public GameObject CreateHealthGauge(int hp, int maxHP)
	    {
	        // Returns null when a gauge already exists, so repeat calls create no second one.
	        if (null != _healthGaugeObject)
	            return null;

			// Stays empty for a team other than blue or red.
			string healthGaugeName = string.Empty;
			if(GetCreatureGameData().teamSide == TeamEnum.BlueTeam)
			{
				healthGaugeName = _blueTeamHealthGaugeName;
			}
			else if(GetCreatureGameData().teamSide == TeamEnum.RedTeam)
			{
				healthGaugeName = _redTeamHealthGaugeName;
			}


			_healthGaugeObject = ResourceLoader.CreatePrefab("EffectUI/", healthGaugeName + ".prefab");
            _creatureStateViewer = _healthGaugeObject.AddComponent<InGameCreatureStateViewer>();
	        UIHealthGauge uiHealthGauge = _creatureStateViewer.healthGague;
	        // Registers the activation's Die method as the gauge's die callback.
	        uiHealthGauge.SetDieFunc(GetCreatureActivation().Die);

	        _healthGaugeObject.name = gameObject.name + "_HealthGauge";
	        // Needs an object named UI Root with a HealthGauge child; if either is missing, the
	        // chained transform access throws.
	        _healthGaugeObject.transform.parent = GameObject.Find("UI Root").transform.FindChild("HealthGauge").transform;
	        _healthGaugeObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

	        // The creature must have a creature_jump_position child; Update follows it every
	        // frame.
	        Transform trans = gameObject.transform.FindChild("creature_jump_position");
	        _jumpObject = trans.gameObject;
	        _healthGaugePos = _jumpObject.transform.position;
	        _healthGaugeObject.transform.localPosition = _healthGaugePos;

	        if (IsBigBoss() == true)
	        {
	            Vector3 scale = _creatureStateViewer.transform.localScale;
	            // Big boss gauges are drawn at double width and height.
	            scale.x *= 2.0f;
	            scale.y *= 2.0f;
	            _creatureStateViewer.transform.localScale = scale;
	        }

	        uiHealthGauge.SetCharacterHealthBar(hp, maxHP, GetCreatureGameData().elemental, GetCreatureGameData().creatureType);

	        CreatureSkill creatureSkill = gameObject.GetComponent<CreatureSkill>();
	        // Buff icons are refreshed once the gauge exists, which needs a CreatureSkill on the
	        // same object.
	        creatureSkill.RenewBuffUI();

	        return _healthGaugeObject;
	    }

	    /// <summary>
	    /// 현재 체력을 업데이트 한다.
	    /// </summary>
	    public void UpdateHPGauge(int hp)
	    {
	        // _uiHealthGauge is filled lazily by GetUIHealthGauge, so it is resolved here before
	        // use.
	        if (null != GetUIHealthGauge())
	        {
	            _uiHealthGauge.SetGauge(hp, GetCreatureActivation());
	        }
	        // Big bosses also feed the dungeon's boss gauge; this is skipped when the dungeon UI
	        // or its boss portrait is missing.
	        if (IsBigBoss() == true)
	        {
	            if(GameHandler.dungeonUI == null)
	            {
	                return;
	            }

	            if(GameHandler.dungeonUI.bossPortrait == null)
	            {
	                return;
	            }

	            GameHandler.dungeonUI.UpdateBigBossHPGauge(hp);
	        }
	    }

	    public void SetHPGaugeToDieAndCallDieFunc()
	    {
	        if (GetUIHealthGauge() != null)
	        {
	            _uiHealthGauge.SetHPGaugeToDie();
	        }
	        // For a big boss, a missing dungeon UI or boss portrait returns before Die, so Die
	        // runs only when both exist.
	        if (IsBigBoss() == true)
	        {
	            if (GameHandler.dungeonUI == null)
	            {
	                return;
	            }
	            if (GameHandler.dungeonUI.bossPortrait == null)
	            {
	                return;
	            }

	            GameHandler.dungeonUI.UpdateBigBossHPGauge(0);
	        }

	        GetCreatureActivation().Die();
	    }

	    /// <summary>
	    /// Visual only; unlike the method above it does not call Die.
	    /// </summary>
	    public void SetHPGaugeToDie()
	    {
	        if (GetUIHealthGauge() != null)
	        {
	            _uiHealthGauge.SetHPGaugeToDie();
	        }
	    }

	    /// <summary>
	    /// 캐릭터의 체력 게이지를 비활성화 한다.
	    /// </summary>
	    public void SetActiveHPGauge(bool isActive)
	    {
	        if (null == _healthGaugeObject)
	            return;

	        _healthGaugeObject.SetActive(isActive);
	    }

	    /// <summary>
	    /// Active 비활성화 비활성화 상태에서 MaxHP를 Setting 하기 위한 함수.
	    /// </summary>
	    public void UpdateMaxHpGauge(int maxHp)
	    {
	        // Does nothing until CreateHealthGauge has created the state viewer.
	        if (null != GetUIHealthGauge())
	        {
	            GetUIHealthGauge().UpdateCharacterHealthBarMax(maxHp, GetCreatureActivation());
	        }
	    }

	    UIHealthGauge GetUIHealthGauge()
	    {
	        // Caches the viewer's gauge the first time it is available and returns null until
	        // CreateHealthGauge has run.
	        if(null == _uiHealthGauge && null != _creatureStateViewer)
	        {
	            _uiHealthGauge = _creatureStateViewer.healthGague;
	        }

	        return _uiHealthGauge;
	    }
	}
}
