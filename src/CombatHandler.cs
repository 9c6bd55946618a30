/*
 * Runs one combat turn for the current team in a Unity battle, plus the previews and charged-skill
 * phase around it. Each entry point first rebuilds _combatSortList with the picked creature first
 * and then the rest of the current team in list order. A synchronous compose step then works out
 * targets, combo points and damage, and resolves the attacks. A coroutine replays the same order
 * with waits for combo text, critical zoom-in and counters. It finishes by reporting the next
 * CombatState through _changeCombatStateFunc. The normal path keys combo attackers per source and
 * target in _comboAttackerList, while the big-boss path sends every hit to redTeamCreatures[0] and
 * gathers combo attackers in _comboList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Creatures
{
	/// <summary>
	/// Holds per-turn scratch collections that are rebuilt at the start of each entry point, so one
	/// turn's data stays valid only until the next call to RunCombat, RunChargedSkillCoroutine or
	/// an ExpectCombat method.
	/// </summary>
	public class CombatHandler : MonoBehaviour
	{
		/// <summary>
		/// Callback used to hand the next CombatState back to the owner; it is invoked without a
		/// null check at the end of every coroutine, so it must be assigned before any of them run.
		/// </summary>
		public delegate void ChangeCombatStateFunc(CombatState state);
		public ChangeCombatStateFunc _changeCombatStateFunc;

		/// <summary>
		/// Combo attackers for the big-boss path; filled by ComposeCombatDataBigBoss and read by
		/// CombatBigBossArea and CombatBigBossAreaCoroutine.
		/// </summary>
		List<CreatureActivatior> _comboList = new List<CreatureActivatior>();
		public List<CreatureActivatior> comboList { get { return _comboList; } }
		/// <summary>
		/// Maps each source creature to one inner list per entry of its attackableTargets, in the
		/// same order; playback walks targets with a running index into these lists, so the counts
		/// must stay equal.
		/// </summary>
		Dictionary<CreatureActivatior, List<List<CreatureActivatior>>> _comboAttackerList = new Dictionary<CreatureActivatior, List<List<CreatureActivatior>>>();
		public Dictionary<CreatureActivatior, List<List<CreatureActivatior>>> comboAttackerList { get { return _comboAttackerList; } }
		/// <summary>
		/// Attack order for the current turn: picked creature first (when not null), then every
		/// other current-team creature.
		/// </summary>
		List<CreatureActivatior> _combatSortList = new List<CreatureActivatior>();
		/// <summary>
		/// Times the wait for first-phase skill values; it must be Reset after each use because
		/// Start resumes from the accumulated time.
		/// </summary>
		Stopwatch _stopwatch = new Stopwatch();

		/// <summary>
		/// Empties the collections when the component is destroyed; afterwards comboList and
		/// comboAttackerList return null.
		/// </summary>
		void OnDestroy()
		{
			_comboList.Clear();
			_comboList = null;
			
			_comboAttackerList.Clear();
			_comboAttackerList = null;

			_combatSortList.Clear();
		}

		/// <summary>
		/// Fires each creature's charged skill in attack order, waiting out each skill's duration.
		/// It then waits for death and revive animations and chooses the next state: Result with
		/// Defeat, GoNextWave, Victory or GoNextArea, or back to Combat.
		/// </summary>
		public IEnumerator RunChargedSkillCoroutine(CreatureActivatior pickedCreature)
		{
			_combatSortList.Clear();
			if (null != pickedCreature)
			{
				_combatSortList.Add(pickedCreature);
			}
			
			// The team list is read once here, while the compose methods read GetCurrentTeamList
			// again on each iteration.
			var curTeamList = GameHandler.data.GetCurrentTeamList();
			for (int i=0; i<curTeamList.Count; ++i)
			{
				if (pickedCreature == curTeamList[i])
					continue;
				
				_combatSortList.Add(curTeamList[i]);
			}
			
			//패턴순으로 차지스킬 발동
			float skillTime = 0f;
			float SkillTimeSum = 0f;
			for (int i = 0; i < _combatSortList.Count; i++)
			{
				// UseChargedSkill(false) returns the skill's play time, which drives the wait
				// below and is summed to decide on the final grace delay.
				skillTime = _combatSortList[i].GetCreatureskill().UseChargedSkill(false);
                SkillTimeSum += skillTime;

                // A skillIdDuel of -1 means a single-phase skill, so only its play time is waited.
                // Otherwise the skill has a second phase that follows first-phase value
                // application.
                if (_combatSortList[i].GetCreatureskill().skillIdDuel == -1)
                {
                    yield return new WaitForSeconds(skillTime);
                }
                else
                {
                    #region 차지스킬_1차적용
                    
                    // The loop does not break, so if several entries share this skillId the last
                    // match is used. No match means the skill needs no first-phase step.
                    CheckApplySkillValueData checkapplyskillvaluedata = null;
                    for (int j = 0; j < GameHandler.skillEffect.applyFirstSkillValueList.Count; j++)
                    {
                        if (GameHandler.skillEffect.applyFirstSkillValueList[j]._skillId == _combatSortList[i].GetCreatureskill().skillId)
                        {
                            checkapplyskillvaluedata = GameHandler.skillEffect.applyFirstSkillValueList[j];
                        }
                    }

                    if (checkapplyskillvaluedata == null) //1차적용이 필요없는 스킬
                    {
                        yield return new WaitForSeconds(skillTime);
                    }
                    else
                    {
                        // Polls once per frame until the effect reports its first-phase values
                        // applied, giving up after more than 5 seconds so a missing completion
                        // cannot stall the turn.
                        _stopwatch.Start();
                        while (checkapplyskillvaluedata._isCompleteApplyValue == false)
                        {
                            yield return null;
                            if(_stopwatch.Elapsed.TotalSeconds > 5) //해당 구문에서 연출, 1차적용 모두 끝나야 하기 때문에 이 구문에서 5초 이상 대기될 경우 종료
                            {
                                break;
                            }
                        }
                        _stopwatch.Reset();
                        
                        // Removing the entry keeps a later charged skill with the same id from
                        // matching this completed check.
                        GameHandler.skillEffect.applyFirstSkillValueList.Remove(checkapplyskillvaluedata); //체크 종료 되면 해당 체크 리스트에서 스킬 제거

                        // Second phase of the skill; its duration is only added to SkillTimeSum
                        // and is not waited here.
                        skillTime = _combatSortList[i].GetCreatureskill().UseChargedSkill(true);
                        SkillTimeSum += skillTime;
                    }

                    #endregion
                }

				// Stops firing further skills as soon as CheckOppositeTeamsHP reports true.
				if (GameHandler.creature.CheckOppositeTeamsHP())
					break;
			}
		
			// The 0.25-second pause happens only if at least one skill reported a positive play
			// time.
			if (SkillTimeSum > 0.0f)
			{
				yield return new WaitForSeconds(0.25f);
			}

			// Waits until every dying creature reached EndDie and every reviving one reached
			// EndRevive. Empty lists count as finished at once. Example: 3 dying with 2 at EndDie
			// keeps looping until the third ends.
			if (GameHandler.creature.CheckCreatureHp() > 0)
			{
				int dyingCount = 0;
				int reviveCount = 0;
				float waitTime = 0f;
				while( true )
				{
				
					dyingCount = 0;
					reviveCount = 0;
					for(int i=0; i<GameHandler.data.dyingCreatures.Count;++i )
					{
						if( GameHandler.data.dyingCreatures[i].dieState == DieState.EndDie )
						{
							dyingCount = dyingCount + 1;
						}
					}

					for (int i = 0; i < GameHandler.data.reviveCreatures.Count; ++i)
					{
						if (GameHandler.data.reviveCreatures[i].dieState == DieState.EndRevive)
						{
							reviveCount = reviveCount + 1;
						}
					}

					if( dyingCount == GameHandler.data.dyingCreatures.Count &&	reviveCount == GameHandler.data.reviveCreatures.Count)
					{
		
						break;
					}
			
					yield return null;
					// Time.smoothDeltaTime is summed per frame, so the 10-second cap is
					// approximate and based on smoothed frame time.
					waitTime += Time.smoothDeltaTime;
					if( waitTime >= 10f )
						break;
				}
			}
		
			// Player defeat is checked first, so if both sides are dead the result is Defeat.
			if (GameHandler.creature.CheckDeadPlayerCreatures())
			{
				GameHandler.data.resultState = ResultState.Defeat;
				_changeCombatStateFunc(CombatState.Result);
				yield break;
			}

			// When all enemies are dead, ChallengeArena moves to the next wave. BattleField leaves
			// resultState as it was. Any other region gives Victory on the last area and
			// GoNextArea otherwise; every case then enters Result.
			if (GameHandler.creature.CheckDeadEnemyCreatures())
			{
				if (GameHandler.data.regionType == RegionType.ChallengeArena)
				{
					GameHandler.data.resultState = ResultState.GoNextWave;
				}
				else if (GameHandler.data.regionType == RegionType.BattleField)
				{
				}
				else
				{
					if (GameHandler.data.isLastArea)
					{
						GameHandler.data.resultState = ResultState.Victory;
					}
					else
					{
						GameHandler.data.resultState = ResultState.GoNextArea;
					}
				}
				_changeCombatStateFunc(CombatState.Result);
				yield break;
			}

			// Neither side wiped out, so control returns to normal Combat.
			_changeCombatStateFunc(CombatState.Combat);
		}

		/// <summary>
		/// Chooses the combat path. The tile-based big-boss path runs only in a BigBoss or RaidBoss
		/// area on the player's turn while the party is not divided; every other case, including a
		/// divided party, uses the per-target normal path.
		/// </summary>
		public void RunCombat(CreatureActivatior pickedCreature)
		{
			GameHandler.data.combatState = CombatState.Combat;
			if( (GameHandler.data.GetAreaType() == AreaType.BigBoss ||GameHandler.data.GetAreaType() == AreaType.RaidBoss) && GameHandler.data.currentTeam == GameHandler.data.playerTeam) 
			{
				//파티를 분할해서 보스배틀 중일때는 TargetList를 서버에서 받아오기때문에 동일하게 적용해준다.
				if(GameHandler.data.bigBossDivideSaveData._isDivide)
				{
					StartCoroutine(CombatNormalAreaCoroutine(pickedCreature));
				}
				else
				{
					StartCoroutine(CombatBigBossAreaCoroutine(pickedCreature));
				}
				
			}
			else
			{
				StartCoroutine(CombatNormalAreaCoroutine(pickedCreature));	
			}
			
		}

		/// <summary>
		/// Builds the normal-path plan. For each source and each of its targets, it collects the
		/// other creatures that can also hit that target as combo attackers. It removes the target
		/// from their own lists, adds combo points, and composes per-hit damage for source and
		/// combo attackers alike.
		/// </summary>
		void ComposeCombatDataNormal(CreatureActivatior pickedCreature, Dictionary<CreatureActivatior, List<List<CreatureActivatior>>> comboAttackerList)
		{
		    _combatSortList.Clear();

		    // add pickedCreature
		    if (null != pickedCreature)
		    {
		        _combatSortList.Add(pickedCreature);
		    }

		    // add pickedCreature's teams
		    CreatureActivatior creature = null;
		    for (int i = 0; i < GameHandler.data.GetCurrentTeamList().Count; ++i)
		    {
		        creature = GameHandler.data.GetCurrentTeamList()[i];
		        if (pickedCreature == creature)
		            continue;

		        _combatSortList.Add(creature);
		    }


		    // clear attack data
		    CreatureActivatior.ClearAllCreatureCombatData();
		    CreatureActivatior.ClearAllCreatureDamageData();
		    CreatureActivatior.ClearCounterDamageData();
		    comboAttackerList.Clear();

		    // find all attacker's target
		    CreatureActivatior.GetAllCreatureTargetListCurrentTeam(null);


		    // [ by user pick ]
		    // select out attackable target & calcurate it's combo point & calcurate damage
		    int hitCount = 0;
		    AttackDir sourceAttackDirection = AttackDir.Start;
		    AttackDir comboAttackDirection = AttackDir.Start;
		    bool isEvasion = false;
            bool isActivateComboSkill = false;
		    List<List<CreatureActivatior>> comboLists = null;
		    CreatureActivatior source = null;
		    for (int i = 0; i < _combatSortList.Count; ++i)
		    {
		        source = _combatSortList[i];

		        // Sources with no targets get no dictionary entry; both playback loops skip them
		        // through the same count check and ContainsKey.
		        if (source.attackableTargets.Count == 0)
		            continue;

                comboLists = new List<List<CreatureActivatior>>();

		        // if combo are possible, other creature's targetlist remove target point, add combopoint
		        // and save that creature to comboAttackerLists  
		        CreatureActivatior target = null;
		        for (int j = 0; j < source.attackableTargets.Count; ++j)
		        {
		            target = source.attackableTargets[j];
		            
		            isActivateComboSkill = false;

                    // One list per target, appended even when empty, so comboLists stays
                    // index-aligned with source.attackableTargets.
                    List<CreatureActivatior> SkeletalGiantComboAttackerList = new List<CreatureActivatior>();

		            foreach (CreatureActivatior comboAttacker in _combatSortList)
		            {
		                // The picked creature is never a combo attacker, and neither is the source
		                // itself.
		                if (comboAttacker == pickedCreature)  //해당 대상으로 타겟된 크리쳐는 체크 하면 안됨(현 팀에서 한명만 타겟 가능)
		                    continue;

		                if (comboAttacker == source)
		                    continue;

		                if (!comboAttacker.IsAttackableTarget(target))
		                    continue;

		                if (!comboAttacker.IsAttackableCreature())
		                    continue;

                        #region 콤보스킬_공격가능 타겟리스트 정리

		                // Removing the target from the combo attacker's own list means that when
		                // this creature's turn as a source comes, it will not hit the same target
		                // again on its own.
		                SkeletalGiantComboAttackerList.Add(comboAttacker);

		                // [ remove from ]
		                comboAttacker.attackableTargets.Remove(target);

		                comboAttackDirection = TileHandler.GetAttackDirection(comboAttacker, target);
		                // comboPoint grows by the combo attacker's hit count for its direction
		                // toward the target.
		                target.comboPoint += comboAttacker.GetAttackDirCount(comboAttackDirection);

		                isActivateComboSkill = true;

                        #endregion
		            }

		            sourceAttackDirection = TileHandler.GetAttackDirection(source, target);
		            hitCount = source.GetAttackDirCount(sourceAttackDirection);

		            //위 문제와 동일하게 실제 타격횟수에 대한 추가
		            if (isActivateComboSkill)
		            {
		                // The source's hits count toward comboPoint only when at least one combo
		                // attacker joined. Example: source 2 hits plus one combo attacker with 3
		                // hits gives 5; a lone source adds nothing.
		                target.comboPoint += hitCount;
		            }

		            // Evasion is rolled once for the source against this target and applied to all
		            // of its hits.
		            isEvasion = target.GetItemAbility().CheckEvasion();

		            // [ add to ]
		            // normal attack
		            for (int k = 0; k < hitCount; ++k)
		            {
		                // Attack and pierce damage are composed once per hit, so hitCount directly
		                // scales the stored damage.
		                source.ComposeAttackDamage(target, sourceAttackDirection, isEvasion);
		                source.ComposePierceDamage(target, sourceAttackDirection);
		            }

		            // [ add to ]
		            // combo attack
		            foreach (CreatureActivatior comboAttacker in SkeletalGiantComboAttackerList)
		            {
		                comboAttackDirection = TileHandler.GetAttackDirection(comboAttacker, target);
		                hitCount = comboAttacker.GetAttackDirCount(comboAttackDirection);

		                // Each combo attacker gets its own evasion roll, shared by all of its hits
		                // on this target.
		                isEvasion = target.GetItemAbility().CheckEvasion();
		                for (int k = 0; k < hitCount; ++k)
		                {
		                    comboAttacker.ComposeAttackDamage(target, comboAttackDirection, isEvasion);
		                    comboAttacker.ComposePierceDamage(target, comboAttackDirection);
		                }
		            }

		            comboLists.Add(SkeletalGiantComboAttackerList);
		        }

		        // Dictionary.Add throws on a duplicate key, so the order list must not contain the
		        // same creature twice.
		        comboAttackerList.Add(source, comboLists);
		    }
		}

		/// <summary>
		/// Resolves the normal-path plan in attack order. Each source attacks each target, then
		/// that target's combo attackers apply pierce item abilities and attack, and finally the
		/// target's counters are applied by value.
		/// </summary>
		void CombatNormalArea(CreatureActivatior pickedCreature)
		{
			ComposeCombatDataNormal(pickedCreature, _comboAttackerList );

			CreatureActivatior source = null;
			for (int i = 0; i < _combatSortList.Count; ++i)
			{
				source = _combatSortList[i];
				if (source.attackableTargets.Count == 0)
					continue;

				if (!_comboAttackerList.ContainsKey(source))
					continue;

				List<List<CreatureActivatior>> comboLists = null;
				if (!_comboAttackerList.TryGetValue(source, out comboLists))
					continue;

				// Running index into comboLists, advanced once per target so it tracks
				// attackableTargets by position.
				int comboAttackerListIndex = 0;
				CreatureActivatior target = null;
				CreatureActivatior comboAttacker = null;

				for (int j = 0; j < source.attackableTargets.Count; ++j)
				{
					target = source.attackableTargets[j];
					// A source at 0 HP resets the target's comboPoint and rebuilds it only from
					// its combo attackers when there are more than one. Example: attackers with 2
					// and 3 hits give 5, while a single combo attacker leaves it at 0.
					if( source.GetCreatureHp() == 0 )
					{
						target.comboPoint = 0;

						//스켈레톨 자이안트 예외처리
						if (comboLists[comboAttackerListIndex].Count > 1)
						{
							for (int k = 0; k < comboLists[comboAttackerListIndex].Count; ++k)
							{
								comboAttacker = comboLists[comboAttackerListIndex][k];

								var comboAttackDirection = TileHandler.GetAttackDirection(comboAttacker, target);
								target.comboPoint += comboAttacker.GetAttackDirCount(comboAttackDirection);
							}
						}
					}

					source.Attack(target);

					for (int k = 0; k < comboLists[comboAttackerListIndex].Count; ++k)
					{
						comboAttacker = comboLists[comboAttackerListIndex][k];
						comboAttacker.GetItemAbility().UseItemAbility(target, ItemOptionType.Pierce, 0);
						comboAttacker.Attack(target);
					}
                    #region 반격처리
                    // Counters for this target are resolved right after the target has taken all
                    // attacks from this source and its combo group.
                    for (int k=0; k<target.counterTargets.Count; ++k)
					{
							target.GetItemAbility().UseCounterAbilityToValue(target.counterTargets[k]);
					}
                    #endregion
					comboAttackerListIndex++;
                }
			}
		}
		
		/// <summary>
		/// Resolves all damage up front through CombatNormalArea, then replays the same order for
		/// presentation. For each target it shows the combo count, plays directions and critical
		/// zoom-in, and waits. It then runs gauge counters, zooms out once and reports
		/// CheckAreaClear.
		/// </summary>
		public IEnumerator CombatNormalAreaCoroutine(CreatureActivatior pickedCreature)
		{
			CombatNormalArea(pickedCreature);

            // The first five-combo tutorial is only flagged inside the loop and opened after every
            // attack has played.
            bool isFiveComboTutorial = false;

			CreatureActivatior attacker = null;
			for (int i = 0; i < _combatSortList.Count; ++i)
			{
				attacker = _combatSortList[i];
				if (attacker.attackableTargets.Count == 0)
					continue;

				if (!_comboAttackerList.ContainsKey(attacker))
					continue;

				List<List<CreatureActivatior>> comboAttackerLists  = null;
				if (!_comboAttackerList.TryGetValue(attacker, out comboAttackerLists))
					continue;

				int comboAttackerListIndex = 0;
				CreatureActivatior target = null;
				CreatureActivatior comboAttacker = null;


				// Set if any attacker in this target's group triggers a critical zoom-in, which
				// lengthens the wait after the group.
				bool isRunCriticalDirectionZoomIn = false;
				for (int j = 0; j < attacker.attackableTargets.Count; ++j) // 타겟의 대상들을
				{
					isRunCriticalDirectionZoomIn = false; //루프마다 초기화

					target = attacker.attackableTargets[j];
					// Combo text appears only for two or more points, and the wait scales with the
					// count. Example: a _comboCountDelay of 0.1 and comboPoint 5 wait 0.5 seconds.
					if (target.comboPoint > 1)
					{
						GameHandler.damage.ShowComboCount (target);
						yield return new WaitForSeconds (GameHandler.direction.textValue._comboCountDelay * target.comboPoint);
					}

					attacker.GetItemAbility().UseItemAbility(target, ItemOptionType.Pierce, 0);

					// AttackDirection's boolean result gates the critical check. Zoom-in runs when
					// the global critical flag is set or the attacker has clone critical damage on
					// this target.
					if (attacker.AttackDirection(target))
					{
						if (GameHandler.direction.isCriticalZoomIn) //check 그리고 이펙트 출력
						{
							GameHandler.direction.CriticalDirectionZoomIn (target);
							isRunCriticalDirectionZoomIn = true;
						}
						else if (attacker.IsHaveCriticalDamageByClone (target) == true) //자기 복제 체크
						{
							GameHandler.direction.CriticalDirectionZoomIn (target);
							isRunCriticalDirectionZoomIn = true;
						}
					}

					// Uses the same running index as CombatNormalArea, so the combo group here
					// matches the one whose damage was already applied.
					for (int k = 0; k < comboAttackerLists[comboAttackerListIndex].Count; ++k) //콤보를 사용하는 크리쳐들이
					{
						comboAttacker = comboAttackerLists[comboAttackerListIndex][k];
						comboAttacker.GetItemAbility().UseItemAbility(target, ItemOptionType.Pierce, 0);
						
						if (comboAttacker.AttackDirection(target))
						{
							if (GameHandler.direction.isCriticalZoomIn) //check 그리고 이펙트 출력
							{
								GameHandler.direction.CriticalDirectionZoomIn(target);
								isRunCriticalDirectionZoomIn = true;
							}
							else if (comboAttacker.IsHaveCriticalDamageByClone(target) == true) //자기 복제 체크
							{
								GameHandler.direction.CriticalDirectionZoomIn(target);
								isRunCriticalDirectionZoomIn = true;
							}
						}
					}

					// 어차피 공격은 독립적으로 실행하기 때문에 최고 연출 대기 시간 + 줌인 시간으로 설정
					if (isRunCriticalDirectionZoomIn)
						yield return new WaitForSeconds(GameHandler.direction.attackTime + GameHandler.direction.cameraValue._zoomInTime);
					else
						yield return new WaitForSeconds(GameHandler.direction.attackTime);
					
                    // The five-combo tutorial is flagged only in the story dungeon, only on the
                    // player's turn, and only while that tutorial is not yet completed.
                    if(target.comboPoint >= 5)
                    {
                        if (GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.StoryDungeon)
                        {
                            if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.First5Combo) == false)
                            {
                                if (GameHandler.data.currentTeam == GameHandler.data.playerTeam)
                                {
                                    isFiveComboTutorial = true;
                                }
                            }
                        }
                    }




					// Each counter that UseCounterAbilityToGauge reports as used adds one
					// attackTime wait.
					for (int k=0; k<target.counterTargets.Count; ++k) //target에게 공격을 한 대상에게 반격을 한다.
					{
						if (target.GetItemAbility().UseCounterAbilityToGauge(target.counterTargets[k]))
						{
							yield return new WaitForSeconds(GameHandler.direction.attackTime);
						}
					}

					comboAttackerListIndex++;
				}
			}
			
			// Zoom-out happens once after all targets, waiting the duration
			// CriticalDirectionZoomOut returns.
			if( GameHandler.direction.isCriticalZoomIn )
			{
				yield return new WaitForSeconds(0.5f); //소스코딩상 0이하면 안됨
				GameHandler.damage.EnableComboDirectionBG(false);
				yield return new WaitForSeconds(GameHandler.direction.CriticalDirectionZoomOut());
			}
            
            // The dialog is polled every half second until closed, and only then is the tutorial
            // marked completed.
            if(isFiveComboTutorial)
            {
                MonoSingleton<DialogPopup>.instance.LoadDialog("dialogue015");
                MonoSingleton<DialogPopup>.instance.OpenDialogBox();
                while (MonoSingleton<DialogPopup>.instance.isOpen)
                    yield return new WaitForSeconds(0.5f);
                
                GSingleton<StorageScenario>.instance.CompleteTutorial(TutorialNo.First5Combo);
            }
            
			_changeCombatStateFunc(CombatState.CheckAreaClear);

			yield break;
		}

		/// <summary>
		/// Builds the big-boss plan from attackable tiles rather than creatures. Damage goes to
		/// each tile's linked creature, while combo points collect on redTeamCreatures[0], which
		/// must exist. Every other eligible creature with tiles becomes a combo attacker the first
		/// time a source tile is processed.
		/// </summary>
		public void ComposeCombatDataBigBoss(CreatureActivatior pickedCreature)
		{
		    _combatSortList.Clear();

		    // add pickedCreature
		    if (null != pickedCreature)
		    {
		        _combatSortList.Add(pickedCreature);
		    }

		    // add pickedCreature's teams
		    CreatureActivatior creature = null;
		    for (int i = 0; i < GameHandler.data.GetCurrentTeamList().Count; ++i)
		    {
		        creature = GameHandler.data.GetCurrentTeamList()[i];
		        if (creature == pickedCreature)
		            continue;

		        _combatSortList.Add(creature);
		    }


		    // clear attack data
		    CreatureActivatior.ClearAllCreatureCombatData();
		    CreatureActivatior.ClearAllCreatureDamageData();
		    CreatureActivatior.ClearCounterDamageData();
		    // The normal-path dictionary is left untouched here; the big-boss path uses only
		    // _comboList.
		    _comboList.Clear();

		    // find all attacker's target
		    CreatureActivatior.GetAllCreatureTargetListCurrentTeam(null);


		    // [ by user pick ]
		    // select out attackable target & calcurate it's combo point & calcurate damage
		    AttackDir sourceAttackDirection = AttackDir.Start;
		    AttackDir comboAttackDirection = AttackDir.Start;
		    CreatureActivatior source = null;
		    CreatureActivatior target = null;
		    CreatureActivatior comboAttacker = null;
		    bool isActivateComboSkill = false;
		    bool isEvasion = false;
		    int hitCount = 0;
		    CreatureActivatior bigBoss = GameHandler.data.redTeamCreatures[0];
		    for (int i = 0; i < _combatSortList.Count; ++i)
		    {
		        source = _combatSortList[i];

		        // Creatures whose tiles were cleared as combo attackers are skipped here, so they
		        // never act as sources.
		        if (source.attackableTiles.Count == 0)
		            continue;

		        // if combo are possible, other creature's targetlist remove target point, add combopoint
		        // and save that creature to comboAttackerLists  
		        isActivateComboSkill = false;
		        foreach (Tile tile in source.attackableTiles)
		        {
		            foreach (CreatureActivatior comboAttackers in _combatSortList)
		            {
		                if (comboAttackers == pickedCreature)  //해당 대상으로 타겟된 크리쳐는 체크 하면 안됨(현 팀에서 한명만 타겟 가능)
		                    continue;

		                if (comboAttackers == source)
		                    continue;

		                if (!comboAttackers.IsAttackableCreature())
		                    continue;

		                if (comboAttackers.attackableTiles.Count == 0)
		                    continue;

		                isActivateComboSkill = true;

		                foreach (Tile comboTile in comboAttackers.attackableTiles)
		                {
		                    comboAttacker = comboTile._linkedCreature;

		                    // Direction comes from the creature's game data and the tile id, so
		                    // each attackable tile can give a different hit count.
		                    comboAttackDirection = TileHandler.GetAttackDirection(comboAttackers.GetCreatureGameData(), comboTile._tileId);
		                    hitCount = comboAttackers.GetAttackDirCount(comboAttackDirection);
		                    bigBoss.comboPoint += hitCount;

		                    // Evasion is rolled on the boss once per combo tile and shared by that
		                    // tile's hits.
		                    isEvasion = bigBoss.GetItemAbility().CheckEvasion();
		                    for (int k = 0; k < hitCount; ++k)
		                    {
		                        comboAttackers.ComposeAttackDamage(comboAttacker, comboAttackDirection, isEvasion);
		                        comboAttackers.ComposePierceDamage(comboAttacker, comboAttackDirection);
		                    }
		                }

		                // Once added, the combo attacker's tiles are cleared, so it contributes
		                // only once and is skipped on later source tiles and as a source.
		                _comboList.Add(comboAttackers);
		                comboAttackers.attackableTiles.Clear();

		            }

		            sourceAttackDirection = TileHandler.GetAttackDirection(source.GetCreatureGameData(), tile._tileId);
		            hitCount = source.GetAttackDirCount(sourceAttackDirection);

		            target = tile._linkedCreature;

		            // Evasion is rolled on the boss for each source tile, even though damage is
		            // composed against the tile's linked creature.
		            isEvasion = bigBoss.GetItemAbility().CheckEvasion();


		            // [ add ]
		            // source creature attack
		            for (int k = 0; k < hitCount; ++k)
		            {
		                source.ComposeAttackDamage(target, sourceAttackDirection, isEvasion);
		                source.ComposePierceDamage(target, sourceAttackDirection);
		            }
		        }

		        // The source's hits across all its tiles join the boss comboPoint only if a combo
		        // attacker joined during this source. Example: tiles with 1 and 2 hits add 3.
		        if (isActivateComboSkill)
		        {
		            foreach (Tile tile in source.attackableTiles)
		            {
		                sourceAttackDirection = TileHandler.GetAttackDirection(source.GetCreatureGameData(), tile._tileId);
		                hitCount = source.GetAttackDirCount(sourceAttackDirection);

		                bigBoss.comboPoint += hitCount;
		            }
		        }
		    }
		}

		/// <summary>
		/// Resolves the big-boss plan in attack order against the boss. Each source that still has
		/// tiles attacks, the whole _comboList attacks again for each such source, and then the
		/// boss's counters apply by value.
		/// </summary>
		void CombatBigBossArea(CreatureActivatior pickedCreature)
		{
			ComposeCombatDataBigBoss(pickedCreature);

			CreatureActivatior attacker = null;
			CreatureActivatior target = GameHandler.data.redTeamCreatures[0];
			for (int i = 0; i < _combatSortList.Count; ++i)
			{
				attacker = _combatSortList[i];
				if (attacker.attackableTiles.Count == 0)
					continue;

				attacker.Attack(target);

				for (int j = 0; j < _comboList.Count; ++j)
				{
					_comboList[j].Attack(target);
				}

				for (int j=0; j<target.counterTargets.Count; ++j)
				{
					target.GetItemAbility().UseCounterAbilityToValue(target.counterTargets[j]);
				}
			}
		}
		
		/// <summary>
		/// Plays back the big-boss turn. For each source it shows the boss combo count and plays
		/// pierce and direction for the source and, when the source's direction succeeds, for every
		/// combo attacker. It then waits, may show the tutorial, runs gauge counters, zooms out and
		/// reports CheckAreaClear.
		/// </summary>
		public IEnumerator CombatBigBossAreaCoroutine(CreatureActivatior pickedCreature)
		{
			CombatBigBossArea(pickedCreature);
			bool isRunCriticalDirectionZoomIn = false;
			CreatureActivatior attacker = null;
			CreatureActivatior bigBoss = GameHandler.data.redTeamCreatures[0];
			for (int i = 0; i < _combatSortList.Count; ++i)
			{
				attacker = _combatSortList[i];
				if (attacker.attackableTiles.Count == 0)
					continue;

				if (bigBoss.comboPoint > 1)
				{
					GameHandler.damage.ShowComboCount (bigBoss);
					// Same scaling as the normal path, but always on the boss's single comboPoint
					// total.
					yield return new WaitForSeconds(GameHandler.direction.textValue._comboCountDelay * bigBoss.comboPoint);
				}

				isRunCriticalDirectionZoomIn = false; //루프마다 초기화
				attacker.GetItemAbility().UseItemAbility(bigBoss, ItemOptionType.Pierce, 0);
				if(attacker.AttackDirection(bigBoss))
				{
					if (GameHandler.direction.isCriticalZoomIn) //check 그리고 이펙트 출력
					{
						GameHandler.direction.CriticalDirectionZoomIn(bigBoss);
						isRunCriticalDirectionZoomIn = true;
					}
					else if(attacker.IsHaveCriticalDamageByClone(bigBoss) == true) //자기 복제 체크
					{
						GameHandler.direction.CriticalDirectionZoomIn(bigBoss);
						isRunCriticalDirectionZoomIn = true;
					}
					// Combo attackers are only played inside the branch where the source's
					// AttackDirection returned true.
					int comboArray = 0;
					while(comboArray < _comboList.Count)
					{
						_comboList [comboArray].GetItemAbility ().UseItemAbility (bigBoss, ItemOptionType.Pierce, 0);
						if (_comboList [comboArray].AttackDirection (bigBoss)) 
						{
							if (GameHandler.direction.isCriticalZoomIn) //check 그리고 이펙트 출력
							{
								GameHandler.direction.CriticalDirectionZoomIn(bigBoss);
								isRunCriticalDirectionZoomIn = true;
							}
							else if(attacker.IsHaveCriticalDamageByClone(bigBoss) == true) //자기 복제 체크
							{
								GameHandler.direction.CriticalDirectionZoomIn(bigBoss);
								isRunCriticalDirectionZoomIn = true;
							}
						}
						comboArray++;
					}
				}

				// 어차피 공격은 독립적으로 실행하기 때문에 최고 연출 대기 시간 + 줌인 시간으로 설정
				if (isRunCriticalDirectionZoomIn)
					yield return new WaitForSeconds(GameHandler.direction.attackTime + GameHandler.direction.cameraValue._zoomInTime);
				else
					yield return new WaitForSeconds(GameHandler.direction.attackTime);

                // Unlike the normal path, the tutorial dialog opens here between attackers and
                // blocks playback until it is closed.
                if (bigBoss.comboPoint >= 5)
                {
                    if (GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.StoryDungeon)
                    {
                        if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.First5Combo) == false)
                        {
                            if (GameHandler.data.currentTeam == GameHandler.data.playerTeam)
                            {
                                MonoSingleton<DialogPopup>.instance.LoadDialog("dialogue015");
                                MonoSingleton<DialogPopup>.instance.OpenDialogBox();
                                while (MonoSingleton<DialogPopup>.instance.isOpen)
                                    yield return new WaitForSeconds(0.5f);

                                GSingleton<StorageScenario>.instance.CompleteTutorial(TutorialNo.First5Combo);
                            }
                        }
                    }
                }



                // Each counter that the boss's gauge counter ability uses adds an attackTime wait.
                for (int j=0; j<bigBoss.counterTargets.Count; ++j)
				{
                    if (bigBoss.GetItemAbility().UseCounterAbilityToGauge(bigBoss.counterTargets[j]))
					{
						yield return new WaitForSeconds(GameHandler.direction.attackTime);
					}
				}
			}
			
			if( GameHandler.direction.isCriticalZoomIn )
			{
				yield return new WaitForSeconds(0.5f); //소스코딩상 0이하면 안됨
				GameHandler.damage.EnableComboDirectionBG(false);
				yield return new WaitForSeconds(GameHandler.direction.CriticalDirectionZoomOut());
			}
			
			_changeCombatStateFunc(CombatState.CheckAreaClear);

			yield break;
		}
		
		/// <summary>
		/// Previews a move of the picked creature to moveableTile. It swaps in the targets
		/// reachable from that tile and starts attack arrows. Each target's underAttackPoint and
		/// comboPoint are accumulated, then target marks and expected numbers are shown, with
		/// nothing resolved.
		/// </summary>
		public void ExpectCombat_Normal(CreatureActivatior pickedCreature, Tile moveableTile)
		{
			int capturedTargetTileCount = moveableTile._tileId;

			//capturedTargetTileCount에서 공격 가능한 모든 크리쳐 검색해 오고 리스트에 저장
			List<CreatureActivatior> attackableCreatureList = TileHandler.GetAttackableTargetListAtTile(capturedTargetTileCount, pickedCreature);

			// The picked creature's targets are replaced by those reachable from the candidate
			// tile; the other creatures keep their current lists.
			pickedCreature.attackableTargets.Clear();
			for (int i=0; i<attackableCreatureList.Count; ++i)
			{
				pickedCreature.attackableTargets.Add(attackableCreatureList[i]);
			}
			
			// add pickedCreature
			_combatSortList.Clear();
			_combatSortList.Add(pickedCreature);
			foreach (CreatureActivatior creature in  GameHandler.data.GetCurrentTeamList())
			{
				if (pickedCreature == creature)
					continue;

				_combatSortList.Add(creature);
			}

			// clear attack arrow
			CreatureAttackArrow.StopArrowAnimationCurrentTeam();

			AttackDir sourceAttackDirection = AttackDir.Start;
			AttackDir comboAttackDirection = AttackDir.Start;
			bool ExistComboActivator = false;

			foreach (CreatureActivatior attacker in _combatSortList)
			{
				foreach (CreatureActivatior capturedTarget in attacker.attackableTargets)
				{
					if (attacker == pickedCreature)
					{
						// Only the picked creature's direction is computed from the candidate tile
						// id; others use their current position.
						sourceAttackDirection = TileHandler.GetAttackDirection(capturedTargetTileCount, attacker.GetCreatureGameData(), capturedTarget);
					}
					else
					{
						sourceAttackDirection = TileHandler.GetAttackDirection(attacker, capturedTarget);
					}
					capturedTarget.underAttackPoint += attacker.GetAttackDirCount(sourceAttackDirection);
					// The attacker's hits are added to both totals here, and comboPoint is taken
					// back below if no combo attacker joins.
					capturedTarget.comboPoint += attacker.GetAttackDirCount(sourceAttackDirection);
					ExistComboActivator = false;

					attacker.GetAttackArrow().StartArrowAnimation(sourceAttackDirection);
					foreach (CreatureActivatior comboAttacker in _combatSortList)
					{
						if (comboAttacker == pickedCreature)  //해당 대상으로 타겟된 크리쳐는 체크 하면 안됨(현 팀에서 한명만 타겟 가능)
							continue;

						if (comboAttacker == attacker)
							continue;

						if (!comboAttacker.IsAttackableTarget(capturedTarget))
							continue;

						if (!comboAttacker.IsAttackableCreature())
							continue;

						comboAttackDirection = TileHandler.GetAttackDirection(comboAttacker, capturedTarget);
						capturedTarget.comboPoint += comboAttacker.GetAttackDirCount(comboAttackDirection);
						ExistComboActivator = true;

						comboAttacker.GetAttackArrow().StartArrowAnimation(comboAttackDirection);

						// Removing the shared target from a non-boss combo attacker keeps that
						// creature from counting it again as its own attacker. The break is needed
						// because changing the list inside its foreach would throw on the next
						// step.
						if (comboAttacker.IsBigBoss() == false)
						{
							// 해당 대상을 공격하지 못하도록 삭제
							foreach (CreatureActivatior target in comboAttacker.attackableTargets)
							{
								if (comboAttacker == target)
									continue;

								if (capturedTarget == target)
								{
									comboAttacker.attackableTargets.Remove(target);
									break;
								}
							}
						}
					}

					if (ExistComboActivator == false)
					{
						// Undoes the tentative comboPoint, so comboPoint counts only hits that are
						// part of a combo. Example: 2 hits alone give 0, and 2 hits plus a combo
						// attacker's 3 give 5.
						capturedTarget.comboPoint -= attacker.GetAttackDirCount(sourceAttackDirection);
					}
				}

				// Marks and numbers are shown after each attacker finishes, so the figures reflect
				// the totals reached so far in the loop.
				foreach (CreatureActivatior capturedTarget in attacker.attackableTargets)
				{
					GameHandler.data.GetTileInfo(capturedTarget.GetCreatureGameData().tileIndexArray[0]).EnableTargetMark(true);
					GameHandler.damage.ShowExpectCombatDataFont(capturedTarget.transform.position, capturedTarget.comboPoint, capturedTarget.underAttackPoint);
				}
			}
		}

		/// <summary>
		/// Previews the picked creature moving to moveableTile against the boss. underAttackPoint
		/// collects the source hits, and comboPoint collects combo attackers' hits plus source hits
		/// when a combo joined. Tiles are marked and arrows started.
		/// </summary>
		public void ExpectCombat_BigBoss(CreatureActivatior pickedCreature, Tile moveableTile)
		{
            int bigBossStandTileId = moveableTile._tileId;
			List<Tile> attackableTileList = TileHandler.GetAttackableTileListAtTile(bigBossStandTileId, pickedCreature);

			pickedCreature.attackableTiles.Clear();
			for (int i = 0; i < attackableTileList.Count; ++i)
			{
				pickedCreature.attackableTiles.Add(attackableTileList[i]);
			}

			// add pickedCreature
			_combatSortList.Clear();
			_combatSortList.Add(pickedCreature);
			foreach(CreatureActivatior creature in GameHandler.data.GetCurrentTeamList())
			{
				if (creature == pickedCreature)
					continue;

				_combatSortList.Add(creature);
			}



			AttackDir sourceAttackDirection = AttackDir.Start;
			AttackDir comboAttackDirection = AttackDir.Start;

			// All preview points land on redTeamCreatures[0], which must exist.
			CreatureActivatior bigboss = GameHandler.data.redTeamCreatures[0];
            bool ExistComboActivator = false;

			foreach (CreatureActivatior attacker in _combatSortList)
			{
				if (!attacker.IsAttackableCreature())
					continue;

				if (attacker.attackableTiles.Count == 0)
					continue;

				// Reset once per attacker, not per tile, so one combo on any tile counts all of
				// this attacker's tiles toward comboPoint.
				ExistComboActivator = false;
				foreach (Tile pTile in attacker.attackableTiles)
				{
					GameHandler.data.GetTileInfo(pTile._tileId).EnableTargetMark(true);
					if (attacker == pickedCreature)
					{
						// Only the picked creature uses the candidate tile id as its origin for
						// the direction.
						sourceAttackDirection = TileHandler.GetAttackDirection(bigBossStandTileId, pTile._tileId, attacker.GetCreatureGameData());
					}
					else
					{
						sourceAttackDirection = TileHandler.GetAttackDirection(attacker.GetCreatureGameData(), pTile._tileId);
					}
					bigboss.underAttackPoint += attacker.GetAttackDirCount(sourceAttackDirection);
					attacker.GetAttackArrow().StartArrowAnimation(sourceAttackDirection);

					//콤보공격
					foreach (CreatureActivatior comboAttacker in _combatSortList)
					{
						if (comboAttacker == pickedCreature)
							continue;

						if (comboAttacker == attacker)
							continue;

						if (!comboAttacker.IsAttackableCreature())
							continue;

						if (comboAttacker.attackableTiles.Count == 0)
							continue;

						ExistComboActivator = true;
						foreach (Tile qTile in comboAttacker.attackableTiles)
						{
							comboAttackDirection = TileHandler.GetAttackDirection(comboAttacker.GetCreatureGameData(), qTile._tileId);
							bigboss.comboPoint += comboAttacker.GetAttackDirCount(comboAttackDirection);

							GameHandler.data.GetTileInfo(qTile._tileId).EnableTargetMark(true);
							comboAttacker.GetAttackArrow().StartArrowAnimation(comboAttackDirection);
						}

						// Clearing the combo attacker's tiles counts it once and makes it skip its
						// own turn as an attacker in this loop.
						comboAttacker.attackableTiles.Clear();
					}
				}

				// Adds the attacker's hits over all its tiles. Example: tiles with 1 and 2 hits
				// raise comboPoint by 3.
				if (ExistComboActivator == true)
				{
					foreach (Tile pTile in attacker.attackableTiles)
					{
						if (attacker == pickedCreature)
						{
							sourceAttackDirection = TileHandler.GetAttackDirection(bigBossStandTileId, pTile._tileId, attacker.GetCreatureGameData());
						}
						else
						{
							sourceAttackDirection = TileHandler.GetAttackDirection(attacker.GetCreatureGameData(), pTile._tileId);
						}
						bigboss.comboPoint += attacker.GetAttackDirCount(sourceAttackDirection);
					}
				}

				if (attacker.attackableTiles.Count > 0)
				{
					// Shows the boss's running totals once per attacker that still has tiles.
					GameHandler.damage.ShowExpectCombatDataFont(bigboss.transform.position, bigboss.comboPoint, bigboss.underAttackPoint);
				}
			}
		}

		void PauseProcess()
		{
			Time.timeScale = 0;
		}
	}
}
