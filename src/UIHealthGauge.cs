/*
 * Animates a two-layer health bar with iTween: a damage bar and a health bar whose widths follow
 * current HP over max HP. SetCharacterHealthBar binds the child sprites, colours and elemental
 * icon, and sets both widths at once. SetGauge tweens the leading layer to the new width, and that
 * tween's completion callback tweens the other layer to catch up. On a loss the health bar moves
 * first and the damage bar trails; on a gain the damage bar leads. When a chain ends at zero HP,
 * the callback set through SetDieFunc runs.
 */
using UnityEngine;
using ConstValue;

namespace Creatures
{
public class UIHealthGauge : MonoBehaviour
{
	#region delegate
	public delegate void DieFunction();
	public delegate void SyncHp();
	
	private DieFunction		_dieFunc;
	#endregion
	
	public int _currentHP;
	public int _maxHP;
	
	private GameObject _damageBar;
	private GameObject _healthBar;
	private UISprite _elementalIcon;
	
	private UISprite _damageBarSprite;
	private UISprite _healthBarSprite;
	
	private Vector3 _healthBarScale = new Vector3(0f, 0f,0f);	// 체력 바 스케일	
	private bool _isPlus;										// true : 체력회복, false :데미지
	/// <summary>
	/// Bar width is 1000 × HP fraction + 30. For example, 250 of 1000 HP gives 280, and a full bar
	/// gives 1030.
	/// </summary>
	private readonly float _maxGaugeWidth = 1000f;
	private readonly float _addGaugeWidth = 30f;

	
	public int currentHP
	{
		get { return _currentHP; }
		set { _currentHP = value; }
	}
	
	//Die플래그가 되었을때, 실행시킬 로직이 있다면 처리해준다.
	public void SetDieFunc(DieFunction func)
	{
		_dieFunc = func;
	}
	
	//체력바 셋팅 3.1
	public void SetCharacterHealthBar(int hp, int maxHP, ElementalType elemental, CreatureType creatureType)
	{
		Transform damageBar = transform.FindChild("DamageBar");
		if(damageBar != null)
		{
			_damageBar = damageBar.gameObject;
			_damageBarSprite = damageBar.GetComponent<UISprite>();
		}
		
		Transform healthBar = transform.FindChild("HealthBar");
		if(healthBar != null)
		{
			_healthBarScale = healthBar.localScale;
			_healthBar = healthBar.gameObject;
			_healthBarSprite = healthBar.GetComponent<UISprite>();
		}
		_healthBar.GetComponent<UISprite>().color = UIColor.GetHealthGaugeColor(creatureType);
		// Both layers share the colour for the creature type; the damage layer is drawn at half
		// alpha so it reads as a trailing shadow.
		_damageBar.GetComponent<UISprite>().color = UIColor.GetHealthGaugeColor(creatureType);
		_damageBar.GetComponent<UISprite>().alpha = 0.5f;
		
		_elementalIcon = transform.FindChild("icon").GetComponent<UISprite>();
		_elementalIcon.spriteName = UIFindFileName.GetElementalIconFileName(elemental);
		
		_currentHP = hp;
		_maxHP = maxHP;
		
		float scale = _currentHP / (float)_maxHP;
		
		_damageBarSprite.width = (int)((_maxGaugeWidth * scale) + _addGaugeWidth);
		_healthBarSprite.width = (int)((_maxGaugeWidth * scale) + _addGaugeWidth);
	}
	
	public void UpdateCharacterHealthBarMax(int maxHP, CreatureActivatior creature)
	{
		// Raising the max refills HP only when it was full, and lowering it clips HP to the new
		// max. So 100/100 raised to 120 becomes 120/120, while 80/100 raised to 120 stays 80/120.
		if(_maxHP < maxHP)
		{
			if(_currentHP == _maxHP)
			{
				_currentHP = maxHP;
			}
		}
		else if(_maxHP > maxHP)
		{
			if(_currentHP > maxHP)
			{
				_currentHP = maxHP;
			}
		}
		
		_maxHP = maxHP;
		
		SetGauge(_currentHP,creature);
	}
	
	public void SetHPGaugeToDie()
	{
		// Stops running tweens first so no callback resizes the bars after they are zeroed.
		iTween.Stop(gameObject);
		_currentHP = 0;
		_damageBarSprite.width = 0;
		_healthBarSprite.width = 0;
	}

	public void SetGauge(int nextHp,CreatureActivatior creature)
	{
		if(creature == null)
		{
			return;
		}
		//Die일 경우 중복 실행 패스
		if(nextHp == 0 && _currentHP == nextHp)
		{
			return;
		}
		
		if(nextHp > _maxHP)
		{
			nextHp = _maxHP;
		}
		
		// Unchanged HP counts as a loss, so the health-bar tween runs with equal from and to
		// widths.
		if(_currentHP < nextHp)
		{
			_isPlus = true;
		}
		else
		{
			_isPlus = false;
		}
		
		float fromWidth = _maxGaugeWidth * (_currentHP / (float)_maxHP) + _addGaugeWidth;
		
		float toWidth = _maxGaugeWidth * (nextHp / (float)_maxHP) + _addGaugeWidth;
		
		// HP is stored as the target before the tween runs, so a later call starts from the new
		// value and not from the width on screen.
		_currentHP = nextHp;
		
		if(_isPlus)
		{
			// Gain: the damage bar grows first, and its completion callback then grows the health
			// bar up to it.
			iTween.ValueTo(gameObject, iTween.Hash("name", "DamageBarTween",
			                                       "easeType", "linear", 
			                                       "from", fromWidth, 
			                                       "to", toWidth, 
			                                       "time", GameHandler.direction.uiValue._hpGaugeTime, 
			                                       "delay", 0.0f, 
			                                       "onupdate", "OnUpdateDamageBarSetGauge", 
			                                       "OnComplete", "OnCompleteDamageBarSetGauge", 
			                                       "OnCompleteTarget", gameObject));
		}
		else
		{
			iTween.ValueTo(gameObject, iTween.Hash("name", "HealthBarTween",
			                                       "easeType", "linear", 
			                                       "from", fromWidth, 
			                                       "to", toWidth, 
			                                       "time", GameHandler.direction.uiValue._hpGaugeTime, 
			                                       "delay", 0.0f, 
			                                       "onupdate", "OnUpdateHealthBarSetGauge", 
			                                       "OnComplete", "OnCompleteHealthBarSetGauge", 
			                                       "OnCompleteTarget", gameObject));
			
		}
	}
	
	private void OnUpdateHealthBarSetGauge(float width)
	{
		// Widths are truncated to whole pixels on each tween update.
		_healthBarSprite.width = (int)width;
	}
	
	// 체력 게이지 감소 완료 콜백
	private void OnCompleteHealthBarSetGauge()
	{
		if(!_isPlus)
		{
			// The damage bar catches up from its own width to wherever the health bar stopped.
			int fromWidth = _damageBarSprite.width;
			int toWidth = _healthBarSprite.width;
			
			iTween.ValueTo(gameObject, iTween.Hash("name", "DamageBarTween",
			                                       "easeType", "linear", 
			                                       "from", fromWidth, 
			                                       "to", toWidth, 
			                                       "time", GameHandler.direction.uiValue._hpGaugeTime, 
			                                       "delay", 0.0f, 
			                                       "onupdate", "OnUpdateDamageBarSetGauge", 
			                                       "OnComplete", "OnCompleteDamageBarSetGauge", 
			                                       "OnCompleteTarget", gameObject));

		}
		else
		{
			// In the gain chain this callback comes last, so the zero-HP check for that chain
			// happens here.
			if(_currentHP == 0)
			{
				if(_dieFunc != null)
				{
					_dieFunc();
				}
				iTween.Stop(gameObject);
			}
		}
	}
	private void OnUpdateDamageBarSetGauge(float width)
	{
		_damageBarSprite.width = (int)width;
		
	}
	
	private void OnCompleteDamageBarSetGauge()
	{
		if(_isPlus)
		{
			int fromWidth = _healthBarSprite.width;
			int toWidth = _damageBarSprite.width;
			
			iTween.ValueTo(gameObject, iTween.Hash("name", "HealthBarTween",
			                                       "easeType", "linear", 
			                                       "from", fromWidth, 
			                                       "to", toWidth, 
			                                       "time", GameHandler.direction.uiValue._hpGaugeTime, 
			                                       "delay", 0.0f, 
			                                       "onupdate", "OnUpdateHealthBarSetGauge", 
			                                       "OnComplete", "OnCompleteHealthBarSetGauge", 
			                                       "OnCompleteTarget", gameObject));

		}
		else
		{
			// End of the loss chain, where a drop to zero HP runs the die callback and stops
			// further tweens.
			if(_currentHP == 0)
			{
				if(_dieFunc != null)
				{
					_dieFunc();
				}
				iTween.Stop(gameObject);
			}
		}
	}
}
}
