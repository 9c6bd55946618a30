/*
 * Runs one creature's slot on the reward screen: portrait, level and experience bar, then an
 * animation of the gained experience filling the bar across level-ups. Init clears state before
 * the popup opens, and InitializeCreatureData binds the UI children and the starting creature
 * data. SetAcquireCreatureExp sets the gain and a per-frame step, which is kept in line with a
 * caller-held value passed by ref. PrepareLevelUp records the experience needed for each level up
 * to the result creature. The RunLevelUpDirection coroutine then moves the bar frame by frame,
 * shows the result creature's final state and sets isCompleteLevelup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ConstValue;
using creatures;

namespace Creatures
{
public class RewardCreatureLevelup : MonoBehaviour
{
	private UISprite 	_creaturePortrait;
	private UISprite	_levelGauge;
	private UILabel		_levelLabel;
	private UILabel		_acquireCreatureExpLabel;
	private CreatureData _creatureData;
	private Creature 	_resultCreature;
	/// <summary>
	/// One entry per level from the starting level to the result level: table experience for each
	/// level passed, and for the result level the result creature's leftover exp.
	/// </summary>
	private List<long>	_levelStepExps = new List<long>();
	private long 		_acquireCreatureExp;
	private bool 		_isCompleteLevelup;
	private GameObject	_levelUpEffect;
	/// <summary>
	/// Experience added to both the bar and the shown gain on each frame of RunLevelUpDirection.
	/// </summary>
	private double		_loopCalcValue;

	public CreatureData creatureData{
		get{return _creatureData;}
	}
	
	public bool isCompleteLevelup
	{
		get {return _isCompleteLevelup;}
	}


	/// <summary>
	/// 리워드 팝업이 열리기 전 데이터 초기화
	/// </summary>
	public void Init()
	{
		_creaturePortrait = null;
		_levelGauge = null;
		_levelLabel = null;
		_acquireCreatureExpLabel = null;
		_creatureData = null;
		_resultCreature = null;
		if(_levelStepExps != null)
		{
			_levelStepExps.Clear();
		}
		_acquireCreatureExp = 0;
		_isCompleteLevelup = false;

		// The level-up effect is created once under the parent at this slot's position and kept
		// hidden. Later calls reuse the existing one.
		if(_levelUpEffect == null)
		{
			_levelUpEffect = ResourceLoader.CreatePrefab("EffectNGUI/Common/", "ui_result_levelup", transform.parent);
			_levelUpEffect.transform.position = this.transform.position;
			_levelUpEffect.SetActive(false);
		}
		}
		
	private void OnDestroy()
	{
		_creaturePortrait = null;
		_levelGauge = null;
		_levelLabel = null;
		_creatureData = null;
		_resultCreature = null;
		_levelStepExps = null;
	}
	
	public void InitializeCreatureData( CreatureData creaturedata, CreatureActivatior creatureactivator )
	{
		// With an activator, the creature data comes from its game data and the creaturedata
		// argument is not read.
		if(creatureactivator != null)
		{
			CreatureGameData cgd = creatureactivator.GetCreatureGameData();

			_creatureData = cgd.creaturedata;
		}
		else
		{
			_creatureData = creaturedata;
		}

		_creaturePortrait = transform.FindChild("Portrait").GetComponent<UISprite>();
		_creaturePortrait.color = Color.white;
		_levelGauge = transform.FindChild("Progress").GetComponent<UISprite>();
		_levelLabel = transform.FindChild("LevelLabel").GetComponent<UILabel>();
		_acquireCreatureExpLabel = transform.FindChild("AcquireExp").GetComponent<UILabel>();
		_acquireCreatureExpLabel.enabled = false;

		// The atlas name is built in a StringBuilder so "_Grayscale" can be appended below for a
		// dying or dead creature, whose portrait is also dimmed to half brightness.
		StringBuilder sb = new StringBuilder(TableCreature.GetIngamePotraitAtlasName(_creatureData.tableIndex));
		string spriteName = TableCreature.GetInGamePortraitName(_creatureData.tableIndex);
		if(string.IsNullOrEmpty(spriteName))
		{
			spriteName = "ui_portrait_none";
		}

		if(string.IsNullOrEmpty(spriteName))
		{
			spriteName = "ui_portrait_none";
		}

		if(creatureactivator != null)
		{
			if(creatureactivator.dieState == DieState.Dying ||
			   creatureactivator.dieState == DieState.EndDie)
			{
				sb.Append("_Grayscale");
				_creaturePortrait.color = new Color(0.5f,0.5f,0.5f);
			}
		}

		Util.ATLAS.ChangeAtlasWithSprite(_creaturePortrait,sb.ToString(),spriteName);
		_levelLabel.text = _creatureData.level.ToString();

		int maxLevel = TableCreature.GetMaxLevel(_creatureData.tableIndex);
		// At max level the bar is full. Otherwise it shows curLevelExp as a fraction of the table
		// exp for the current level, so 30 of 120 gives 0.25.
		if(maxLevel == _creatureData.level)
		{
			_levelGauge.fillAmount= 1f;
		}
		else
		{
			_levelGauge.fillAmount = _creatureData.curLevelExp / (float)TableCreature.GetExpFromExpTable(_creatureData.tableIndex, _creatureData.level);
		}

		if(_levelUpEffect == null)
		{
			_levelUpEffect = ResourceLoader.CreatePrefab("EffectNGUI/Common/", "ui_result_levelup", transform.parent);
			_levelUpEffect.transform.position = this.transform.position;
			_levelUpEffect.SetActive(false);
		}
	}
	
	public void SetAcquireCreatureExp(ref double loopCalcValue, int acquireCreatureExp)
	{
		_acquireCreatureExp = acquireCreatureExp;
		
		if(_acquireCreatureExp == 0)
		{
			_loopCalcValue = 1;
		}
		else
		{
			// The gain is split into 0.5 / fixedDeltaTime steps. For example, 300 exp with a
			// fixedDeltaTime of 0.02 gives 25 steps of 12. A zero gain or a non-positive step
			// falls back to 1.
			_loopCalcValue = acquireCreatureExp * (double)Time.fixedDeltaTime / 0.5;
			if(_loopCalcValue <=0){
				_loopCalcValue = 1;
			}
		}
		
		// The larger of this slot's step and the caller's value is kept here and written back. A
		// caller passing one variable to several slots therefore ends up with the largest step
		// seen so far.
		if(_loopCalcValue > loopCalcValue){
			loopCalcValue = _loopCalcValue;
		}else{
			_loopCalcValue = loopCalcValue;
		}
		
		StringBuilder sb = new StringBuilder();

		int maxLevel = TableCreature.GetMaxLevel(_creatureData.tableIndex);
		if(maxLevel == _creatureData.level)
		{
			_levelGauge.fillAmount= 1f;
			sb.Append(" [79ceff]MAX LEVEL");
		}
		else
		{
			_levelGauge.fillAmount = _creatureData.curLevelExp / (float)TableCreature.GetExpFromExpTable(_creatureData.tableIndex, _creatureData.level);
			sb.Append("+");
			sb.Append(_acquireCreatureExp);	
			sb.Append(" [79ceff]EXP");
		}
		
		_acquireCreatureExpLabel.text = sb.ToString();
		_acquireCreatureExpLabel.enabled = true;
	}
	
	public void PrepareLevelUp(Creature resultCreature)
	{
		if(_levelUpEffect != null)
		{
			_levelUpEffect.SetActive(false);
		}

		int maxLevel = TableCreature.GetMaxLevel(_creatureData.tableIndex);
		if(maxLevel ==_creatureData.level)
		{
			return;
		}

		long expStep = 0;

		// Entries are only appended, so Init must clear the list before a second run. From level 3
		// to result level 5 the list holds the table exp for 3 and 4, then resultCreature.exp for
		// 5. More than one entry means at least one level-up, so the effect resource is loaded
		// ahead of time.
		_resultCreature = resultCreature;

		// 최대 레벨만큼 레벨업 경험치 수치 담기
		for(int i = _creatureData.level ; i <= _resultCreature.level; i++)
		{
			expStep = TableCreature.GetExpFromExpTable(_creatureData.tableIndex, i);
			
			if(i == _resultCreature.level)
			{
				expStep = _resultCreature.exp;
			}
			
			_levelStepExps.Add(expStep);
		}	
		
		if(_levelStepExps.Count > 1)
		{
			ResourceLoader.LoadResource("EffectNGUI/Common/", "ui_result_levelup");
		}
	}

	public void PrepareLevelUp(Creature resultCreature, int _current_DungeonNo)
	{
		if(_levelUpEffect != null)
		{
			_levelUpEffect.SetActive(false);
		}
		
		int maxLevel = TableCreature.GetMaxLevel(_creatureData.tableIndex);
		if(maxLevel ==_creatureData.level)
		{
			return;
		}
		
		long expStep = 0;
		
		// Builds the same step list as the overload above.
		_resultCreature = resultCreature;
		
		// 최대 레벨만큼 레벨업 경험치 수치 담기
		for(int i = _creatureData.level ; i <= _resultCreature.level; i++)
		{
			expStep = TableCreature.GetExpFromExpTable(_creatureData.tableIndex, i);
			
			if(i == _resultCreature.level)
			{
				expStep = _resultCreature.exp;
			}
			
			_levelStepExps.Add(expStep);
		}	
		
		if(_levelStepExps.Count > 1)
		{
			ResourceLoader.LoadResource("EffectNGUI/Common/", "ui_result_levelup");
		}
	}
	
	// 경험치 게이지 연출
	//경험치 게이지가 최대치가 넘어가면 이펙트 넣고 레벨업 해야됨. 최대 레벨만큼만 넘어간다.
	public IEnumerator RunLevelUpDirection()
	{
		int maxLevel = TableCreature.GetMaxLevel(_creatureData.tableIndex);
		// At max level nothing animates, and the slot reports completion at once.
		if(maxLevel ==_creatureData.level)
		{
			_isCompleteLevelup = true;
			yield break;
		}

		bool isLoop = true;
		bool isCompleteExpGauge = false;
		bool isCompleteAcquireLoop = false;
		bool isMaxLevel = false;
		int expArrayIndex = 0;
		double calcExp = 0;
		double expGauge = _creatureData.curLevelExp;
		
		// Trace for level 3, curLevelExp 100, steps [120, 50], gain 70 and step 10. On frame 2 the
		// gauge hits 120, so the level becomes 4 and the gauge resets to 0 with calcExp at 20. On
		// frame 7 the gauge reaches 50, the last entry, with calcExp at 70, so both flags are set
		// and the loop ends.
		while(isLoop){

			expGauge += _loopCalcValue;
			calcExp += _loopCalcValue;
			
			// 크리쳐 레벨업 게이지
			if(!isCompleteExpGauge)
			{
				if(expGauge >= _levelStepExps[expArrayIndex])
				{
					expArrayIndex++;
					
					if(expArrayIndex == _levelStepExps.Count)
					{
						expGauge = _levelStepExps[_levelStepExps.Count-1];
						isCompleteExpGauge = true;
					}
					else
					{
						// Overshoot past the threshold is dropped when the gauge resets to 0.
						// Reaching the table's max level ends the gauge early and switches the
						// label to MAX LEVEL.
						ShowLevelupEffect();
						
						expGauge = 0;
						_creatureData.level++;

						if(_creatureData.level == TableCreature.GetMaxLevel(_creatureData.tableIndex))
						{
							isMaxLevel = true;
							isCompleteExpGauge = true;
						}
					}
				}
			}

			//.획득 경험치 증가시키기
			if(calcExp >= _acquireCreatureExp)
			{
				calcExp = _acquireCreatureExp;
				isCompleteAcquireLoop = true;
				
			}	

			StringBuilder sb = new StringBuilder();
			if(isMaxLevel)
			{
				_levelGauge.fillAmount = 1;
				sb.Append(" [79ceff]MAX LEVEL");
			}
			else
			{
				_levelGauge.fillAmount = (float)(expGauge / TableCreature.GetExpFromExpTable(_creatureData.tableIndex, _creatureData.level));
				sb.Append("+");
				sb.Append((int)_acquireCreatureExp);
				sb.Append(" [79ceff]EXP");
			}

			_acquireCreatureExpLabel.text = sb.ToString();
			
			_levelLabel.text = _creatureData.level.ToString();

			//.종료 조건
			if(isCompleteExpGauge && isCompleteAcquireLoop)
			{
				isLoop = false;
				_isCompleteLevelup = true;
			}

			// Yields once per rendered frame, not per fixed step.
			yield return null;
		}
		
		// The final display comes from the result creature, not from the counters animated above.
		CompletepLevelUpDirection();
		_isCompleteLevelup = true;
	}


	private void ShowLevelupEffect()
	{
		//.처음에 넣을 경우 레벨업이 많이 이루어지게 되면 생성을 계속해서 중복으로 하여 랙 문제 발생 
		if(_levelUpEffect != null)
		{
			_levelUpEffect.SetActive(true);
		}
	}
	
	
	private void CompletepLevelUpDirection()
	{
		StringBuilder sb = new StringBuilder();
		// Table lookups here use the result creature's creature_data_id rather than
		// _creatureData.tableIndex.
		if(_resultCreature.level == TableCreature.GetMaxLevel(_resultCreature.creature_data_id))
		{
			_levelGauge.fillAmount = 1;
			sb.Append(" [79ceff]MAX LEVEL");
		}
		else
		{
			_levelGauge.fillAmount = (float)(_resultCreature.exp / (double)TableCreature.GetExpFromExpTable(_resultCreature.creature_data_id, _resultCreature.level));
			sb.Append("+");
			sb.Append((int)_acquireCreatureExp);	
			sb.Append(" [79ceff]EXP");
		}

		_acquireCreatureExpLabel.text = sb.ToString();
		
		_levelLabel.text = _resultCreature.level.ToString();
	}
}
}
