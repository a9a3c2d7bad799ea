/*
 * Drives one hero's combat loop: after a one-second start delay it looks for a target, moves
 * toward it and attacks it. HeroAttack turns the hero toward the target, then either starts moving
 * when the target is out of range or rolls for a skill and starts the attack animation.
 * AttackTiming deals normal or skill damage, and AttackEnd schedules the next SettingAttack or a
 * new target search once the attack-speed delay has passed. The methods share inherited flags
 * (mIsAttack, mMoveState, mRandomMoveState, mWhirlwindState, mIsSkill) and mSelectEnemy, so each
 * one re-checks them before it acts. Damage is built from a crit roll, AttackDamageSetting and
 * AddDamage.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Inherits its stats, flags and movement helpers from csHeroBase and overrides the attack steps
/// with this hero's skill and damage rules.
/// </summary>
public class csHeroController : csHeroBase {

	// Use this for initialization
	void Start () {
		// Nothing runs during the first second, because Update and the trigger handler both stay
		// idle until StartUpdate sets mIsPlay.
		Invoke("StartUpdate",1f);

	}

	void StartUpdate () {
		// mIsPlay must be set before FindTarget, since Update and OnTriggerEnter2D ignore the hero
		// while it is false.
		mIsPlay = true;

		FindTarget();
	}
	
	// Update is called once per frame
	void Update () {

		// The three movement states are separate flags rather than one mode, so more than one move
		// routine can run in the same frame if more than one flag is set.
		if(mIsPlay && !mDie)
		{

			HeroThouch();

			if(mMoveState)
			{
				MoveToTartget();
			}

			if(mRandomMoveState)
			{
				MoveToRandom();
			}

			if(mWhirlwindState)
			{
				WhirlwindMove();
			}
		}


	}

	/// <summary>
	/// Picks or confirms a target when an enemy collider touches the hero, and resets movement when
	/// the hero touches a wall. It does nothing while an attack is in progress, so a target is
	/// never switched in the middle of a swing.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other) {

		if(mIsPlay && !mIsAttack && !mDie)
		{
			if(other.tag == "enemy")
			{
				// When the hero is idle it takes the first qualifying enemy it touches. While it
				// is moving it only reacts to the enemy it already chose.
				if(mMoveState == false)
				{

					if(mSelectEnemy == null)
					{
						Vector3 enemyPos = other.gameObject.transform.position;

						// Only enemies strictly inside the horizontal band from -1.71 to 1.71
						// qualify, and ore objects are never picked as targets.
						if(enemyPos.x > -1.71f && enemyPos.x < 1.71f && other.gameObject.GetComponent<csEnemyBase>().mIsOre == false)
						{

							{
								mSelectEnemy = other.gameObject;
								mMoveState = false;
								mRandomMoveState = false;
								
								// The hero faces whichever side the enemy is on. An enemy at
								// exactly the hero's x goes to the false (left) branch.
								if(other.gameObject.transform.position.x > this.transform.position.x)
								{
									HeroAttack(true);
								}
								else
								{
									HeroAttack(false);
								}
							}
						}

					}
				}
				else
				{
					if(mSelectEnemy != null)
					{
						Vector3 enemyPos = other.gameObject.transform.position;

						// Enemies other than mSelectEnemy are ignored while moving, so passing
						// another enemy does not interrupt the approach.
						if(enemyPos.x > -1.71f && enemyPos.x < 1.71f && other.gameObject == mSelectEnemy)
						{
							// This measures the distance to the stored move target point, not to
							// the enemy's current position.
							float dist = Vector2.Distance(this.transform.localPosition, mMoveTargetPos);


							if(dist < mRange)
							{
								// Moving and random movement are stopped before the attack so that
								// Update does not keep moving the hero during the attack.
								mMoveState = false;
								mRandomMoveState = false;
								mIsAttack = true;
								HeroAttack(mDirection);
							}
							
						}
					}
				}

	
			}
			else if(other.tag == "Wall" && mIsAttack == false)
			{

				// Both move targets are zeroed so that a stale destination cannot resume after the
				// wall contact. A new target is then searched for from scratch.
				mMoveState = false;
				mMoveTargetPos = Vector3.zero;
				mRandomMoveState = false;
				mMoveRandomPos = Vector3.zero;

				FindTarget();

			}
		}
	}

	/// <summary>
	/// Turns the hero to face the given side and then either starts an approach or starts an
	/// attack. In attack range it may also roll a skill: it either shows a manual skill button or
	/// sets mIsSkill, which AttackTiming reads. It returns without doing anything when there is no
	/// selected enemy.
	/// </summary>
	public override void HeroAttack (bool _direction)
	{
		if(!mDie)
		{
			if(_direction == true)		// 오른쪽
			{
				mDirection = true;
				mCurrentDir = true;
				// Facing is done by rotating the hero, with 0 degrees for right and 180 degrees
				// around Y for left, instead of flipping its scale.
				this.transform.rotation = Quaternion.Euler(0,0,0);
			}
			else
			{
				mDirection = false;
				mCurrentDir = false;
				this.transform.rotation = Quaternion.Euler(0,180f,0);
			}
			
			if(mSelectEnemy != null)
			{
				if(mSelectEnemy.GetComponent<csEnemyBase>().mDieState == false)
				{


					Vector2 enemyPos = mSelectEnemy.transform.position;
					// The enemy's Y is replaced with the hero's Y, so only the horizontal gap
					// counts against mRange.
					enemyPos.y = this.transform.position.y;

					float dist = Vector2.Distance(enemyPos, this.transform.position);

					// Out of range, the hero switches to moving and clears mIsAttack. Update then
					// calls MoveToTartget, and the trigger handler resumes the attack on arrival.
					if(dist > mRange)
					{
						mMoveTargetPos = enemyPos;
						mMoveState = true;
						mIsAttack = false;
					}
					else
					{

					
						// When the Boss_Skill_7 flag is "Y", the skill roll is skipped completely
						// and only the normal attack below plays.
						string boss_skill_7 = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");

						if(boss_skill_7 != "Y")
						{

							string state = csPlayerSecure.GetInstance().GetString("SkillAutoState");
					
							// The integer overload returns 0 to 99. For example, with mSkillPer 20
							// and mAllSkillPerAdd 5 the threshold is 25, values 0 to 24 pass, and
							// the chance is 25 percent.
							float random = Random.Range(0,100);
							float skillper = mSkillPer;
							// The shared skill bonus is only added when the hero has a base skill
							// chance of its own, so a hero with 0 stays at 0.
							if(skillper != 0)
							{
								if(mAllSkillPerAdd > 0)
								{
									skillper += mAllSkillPerAdd;
								}
							}
							
							if(random < skillper)
							{
								// Any value of SkillAutoState other than "Y" means manual mode: a
								// skill button is spawned and the skill waits for it. With "Y" the
								// skill is queued right away by setting mIsSkill.
								if(state != "Y")
								{
									// No button is shown while a whirlwind is running, for skill
									// keys 25 to 29, or while a button already exists, so at most
									// one button is shown at a time.
									if(mWhirlwindState == false && mSkillKey != "Skill_25" && mSkillKey != "Skill_26" && mSkillKey != "Skill_27" && mSkillKey != "Skill_28" && mSkillKey != "Skill_29" && mSkillButtonObj == null)
									{

										// Some skills only offer a button when their effect is not
										// already active or is ready: no healing field for
										// Skill_4, mTinaShield set for Skill_33, no attack-plus
										// bonus for Skill_42, and mSkillSpeedUpState set for
										// Skill_46.
										bool showState = false;
										if(mSkillKey == "Skill_4")
										{
											if(mHealingFieldObj == null)
											{
												showState = true;
											}
										}
										else if(mSkillKey == "Skill_33")
										{
											if(mTinaShield == true)
											{
												showState = true;
											}
										}
										else if(mSkillKey == "Skill_42")
										{
											if(mAttackPlusAdd <= 0)
											{
												showState = true;	
											}
										}
										else if(mSkillKey == "Skill_46")
										{
											if(mSkillSpeedUpState == true)
											{
												showState = true;	
											}
										}
										else
										{
											showState = true;
										}

										if(showState && mAngelSkillOff == false)
										{
											
											GameObject selectObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SkillButton");
											
											// The button is placed under the center UI anchor.
											// UIFollowTarget then keeps it over mDamagePosition by
											// mapping between the game camera and the UI camera.
											selectObj.transform.parent = mMainController.mAnchor_Center;
											selectObj.transform.localScale = new Vector3(1f,1f,1f);
											// Keeping the reference here is what blocks a second
											// button in the check above.
											mSkillButtonObj = selectObj;
											
											string skillimage = csGameInfoController.GetInstance().GetItemXmlInfo("Skill",mSkillKey,"SkillIcon");

											selectObj.GetComponent<UIButton>().normalSprite = skillimage;
											
											// Clicks on the button are reported back to this hero
											// through csDefaultButtonListener.
											selectObj.GetComponent<csDefaultButtonListener>().mListener = this;
											
											selectObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
											selectObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
											selectObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
										}
									}
								}
								else
								{
									// Auto mode applies the same readiness checks as manual mode,
									// but it only excludes skill keys 25, 26 and 29.
									if(mAngelSkillOff == false)
									{
										if(mSkillKey == "Skill_4")
										{
											if(mHealingFieldObj == null)
											{
												mIsSkill = true;
											}
										}
										else if(mSkillKey == "Skill_33")
										{
											if(mTinaShield == true)
											{
												mIsSkill = true;
											}
										}
										else if(mSkillKey == "Skill_42")
										{
											if(mAttackPlusAdd <= 0)
											{
												mIsSkill = true;
											}
										}
										else if(mSkillKey == "Skill_46")
										{
											if(mSkillSpeedUpState == true)
											{
												mIsSkill = true;
											}
										}
										else if(mSkillKey != "Skill_25" && mSkillKey != "Skill_26" && mSkillKey != "Skill_29")
										{
											mIsSkill = true;
										}


										if(mSkillKey == "Skill_10" )
										{
											// Skill_10 plays its animation at four times speed.
											// AttackEnd sets the speed back to 1 or 2 when the
											// repeated swings finish.
											mAnimation.mAnimator.speed = 4f;
										}
									}
								}
							}
						}

						// The attack is marked as started whether or not a skill was queued. This
						// blocks new target selection in OnTriggerEnter2D until
						// AttackEndFindTarget clears the flag.
						mIsAttack = true;
						mAnimation.PlayAttack();
					}
				}
				else
				{
					// A dead target is not cleared here. A new search is scheduled half a second
					// later instead.
					Invoke("FindTarget",0.5f);
				}
			}
		}
	}

	/// <summary>
	/// Applies the hit for the current attack. With a live target it deals a normal hit, a queued
	/// skill, or a normal hit when the Boss_Skill_7 flag is set. Without a target only a queued
	/// skill fires, or a normal hit when the flag is set, and that normal hit cannot reach an
	/// enemy.
	/// </summary>
	public override void AttackTiming ()
	{
		if(!mDie)
		{
			if(mSelectEnemy != null)
			{
				if(mIsSkill == false){

					HeroNormalAttack();

				}
				else
				{
					
					string boss_skill_7 = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");

					if(boss_skill_7 != "Y")
					{

						// The skill start sound, the map animation and the start effect only play
						// on the first swing, so the repeated Skill_10 swings (counter above 0) do
						// not replay them.
						if(mCurrentAgainAttack == 0)
						{
							csBGMManager.PlayEffect("Sound_1_01_skill_activate");
							
							if (mMainController.mEnemyCreateController != null) mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Skill");
							
							GameObject fxobj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart");
							fxobj.transform.position = this.transform.position;
						}
						
						bool _cri = false;
						// Crit chance is mCri plus both shared crit bonuses. For example, mCri 10
						// with mAllCriAdd 5 crits when the roll is below 15, which is about 15
						// percent.
						float randomCri = Random.Range(0.0f,100.0f);
						int attDamage = mAttack;
						float criValue = 1.5f;
						float skillmaxvalueup = mCri;
						
						if(mAllCriAdd > 0)
						{
							skillmaxvalueup += mAllCriAdd;
						}
						
						if(mAllCriAddSkill > 0)
						{
							skillmaxvalueup += mAllCriAddSkill;
						}
						
						if(randomCri < skillmaxvalueup)
						{
							if(mAllCriValueAdd > 0)
							{
								criValue += mAllCriValueAdd;
							}
							
							_cri = true;
							// The crit multiplier starts at 1.5 and grows by mAllCriValueAdd. For
							// example, mAttack 100 with a 0.2 bonus gives (int)(100 * 1.7) = 170.
							attDamage = (int)(attDamage * criValue);
						}
						
						attDamage = AttackDamageSetting(attDamage);
						int addDamage = AddDamage();
						// The flag is cleared before the skill runs so the next swing is normal
						// unless AttackEnd or HeroAttack queues another skill.
						mIsSkill = false;
						
						if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
						{
							List<GameObject> heroList = FieldHeroes();
							int maxHealerIndex = 0;
							// Finds the hero with the lowest current to maximum HP ratio, starting
							// from index 0. Only a strictly lower ratio replaces it, so ties keep
							// the earlier hero. For example, 50/100 = 0.5 against 30/100 = 0.3
							// selects the second hero.
							for(int i = 1; i < heroList.Count; i++)
							{
								int maxHP = heroList[i].GetComponent<csHeroBase>().mMaxHp;
								int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
								int maxHP1 = heroList[maxHealerIndex].GetComponent<csHeroBase>().mMaxHp;
								int currHp1 = heroList[maxHealerIndex].GetComponent<csHeroBase>().mCurrHp;

								float currValue = (float)currHp / (float)maxHP;
								float currValue1 = (float)currHp1 / (float)maxHP1;
								
								if(currValue < currValue1)
								{
									maxHealerIndex = i;
								}
							}
							
							mMainController.mSkillController.ActionSkillHeal(mSkillKey, heroList[maxHealerIndex] ,attDamage,mHealerHealAdd);	
						}
						else if(mSkillKey == "Skill_4")
						{
							List<GameObject> heroList = FieldHeroes();
							int maxHealerIndex = 0;
							for(int i = 1; i < heroList.Count; i++)
							{
								int maxHP = heroList[i].GetComponent<csHeroBase>().mMaxHp;
								int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
								int maxHP1 = heroList[maxHealerIndex].GetComponent<csHeroBase>().mMaxHp;
								int currHp1 = heroList[maxHealerIndex].GetComponent<csHeroBase>().mCurrHp;
								
								float currValue = (float)currHp / (float)maxHP;
								float currValue1 = (float)currHp1 / (float)maxHP1;
								
								if(currValue < currValue1)
								{
									maxHealerIndex = i;
								}
							}
							
							// The same lowest-ratio choice as the group above. Skill_4 also passes
							// this hero, so the heal call can refer back to its caster.
							mMainController.mSkillController.ActionSkillHeal(mSkillKey, heroList[maxHealerIndex] ,attDamage,mHealerHealAdd,this);	
						}
						else if(mSkillKey == "Skill_37")
						{
							// Skill_37 passes no target hero.
							mMainController.mSkillController.ActionSkillHeal(mSkillKey, null,attDamage,mHealerHealAdd);	
						}
						else if(mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mSkillController.ActionSkillBash(mSkillKey,mCurrentDir,mSelectEnemy,this.gameObject,attDamage,_cri,addDamage);
						}
						else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
						{
							
							if(mSkillKey == "Skill_23")
							{
								// Only Skill_23 receives the hero's dark thunder bonus. The other
								// two magic skills get 0.
								mMainController.mSkillController.ActionSkillMagic(mSkillKey,attDamage,this.gameObject,null,_cri,true,addDamage,mDarkThunderAdd);	
							}
							else
							{
								mMainController.mSkillController.ActionSkillMagic(mSkillKey,attDamage,this.gameObject,null,_cri,true,addDamage,0);	
							}
						}
						else if(mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11" )
						{
							// Each sword-aura skill gets its own bonus value, and Skill_8 keeps 0.
							float swordAddValue = 0;
							
							if(mSkillKey == "Skill_9")
							{
								swordAddValue = mDarkSwordAuraAdd;
							}
							else if(mSkillKey == "Skill_10")
							{
								swordAddValue = mAgainSwordAuraAdd;
							}
							else if(mSkillKey == "Skill_11")
							{
								swordAddValue = mLightSwordAuraAdd;
							}
							
							
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mSkillController.ActionSkillSwordAura(mSkillKey,mCurrentDir,this.gameObject,attDamage,_cri,addDamage,swordAddValue);

							if(mSkillKey == "Skill_10")
							{
								// Counts Skill_10 swings. AttackEnd compares this count with
								// mMaxAgainAttack to decide whether to swing again.
								mCurrentAgainAttack++;
							}
						}
						else if(mSkillKey == "Skill_27" || mSkillKey == "Skill_28" )
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							
							mMainController.mSkillController.ActionSkillEtc(mSkillKey,attDamage,this.gameObject,_cri,mSelectEnemy,0);
						}
						else if(mSkillKey == "Skill_12" || mSkillKey == "Skill_13" )
						{
							
							csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
							
							// The table value is treated as a percentage and rounded up to a whole
							// multiplier. For example, SkillPer 250 gives 2.5, which becomes 3.
							float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",mSkillKey,"SkillPer"));
							skillValue = skillValue * 0.01f;
							skillValue = Mathf.Ceil(skillValue);
							
							mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind");
							
							mWhirlwindObj.transform.parent = this.transform;
							mWhirlwindObj.transform.localScale = new Vector3(3.8f,3.8f,1f);
							mWhirlwindObj.transform.localPosition = Vector3.zero;
				
							// The hero's own image is hidden while the whirlwind object, parented
							// to the hero, takes its place on screen.
							mHeroImageObj.SetActive(false);
							
							// For example, attDamage 100 with multiplier 3 gives 300, and
							// mAllSkillDamageUp 0.1 then adds ceil(30), for 330.
							int damage = (int)Mathf.Ceil((float)attDamage * skillValue);

							if(mAllSkillDamageUp > 0)
							{
								float temp = damage * mAllSkillDamageUp;
								damage += (int)Mathf.Ceil(temp);
							}

							mWhirldwindPos = Vector3.zero;

							mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(damage,this.gameObject,_cri,addDamage,false,false);
							// Entering the whirlwind state clears the attack and movement flags,
							// so from the next frame Update only drives WhirlwindMove.
							mWhirlwindState = true;
							mIsAttack = false;
							mRandomMoveState = false;
							mMoveState = false;
						}
						else if(mSkillKey == "Skill_33")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mSkillController.ActionShield(mSkillKey, FieldHeroes());
						}
						else if(mSkillKey == "Skill_40")
						{							
							mMainController.mSkillController.ActionSkillAggro(mSkillKey, this.gameObject);
						}
						else if(mSkillKey == "Skill_42")
						{
							mMainController.mSkillController.ActionSkillEtc(mSkillKey,attDamage,this.gameObject,_cri,mSelectEnemy,addDamage);
						}
						else if(mSkillKey == "Skill_46")
						{
							mMainController.mSkillController.ActionSpeedUp(this);
						}
					}
					else
					{
						mIsSkill = false;
						mCurrentAgainAttack = 0;
						HeroNormalAttack();
					}
				}
				
			}
			else
			{

				// Without a target the skill still fires. Here magic always shakes the camera and
				// gets no bonus, sword aura gets no bonus, no start sound plays, and Skill_42 and
				// Skill_46 have no branch.
				string boss_skill_7 = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");

				if(boss_skill_7 != "Y")
				{

					if(mIsSkill)
					{
						if(mCurrentAgainAttack == 0)
						{
							if (mMainController.mEnemyCreateController != null) mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Skill");
							
							GameObject fxobj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart");
							fxobj.transform.position = this.transform.position;
						}
						
						bool _cri = false;
						float randomCri = Random.Range(0.0f,100.0f);
						int attDamage = mAttack;
						float criValue = 1.5f;
						
						float skillmaxvalueup = mCri;
						
						if(mAllCriAdd > 0)
						{
							skillmaxvalueup += mAllCriAdd;
						}
						
						if(mAllCriAddSkill > 0)
						{
							skillmaxvalueup += mAllCriAddSkill;
						}
						
						if(randomCri < skillmaxvalueup)
						{
							if(mAllCriValueAdd > 0)
							{
								criValue += mAllCriValueAdd;
							}
							
							_cri = true;
							attDamage = (int)(attDamage * criValue);
						}
						
						attDamage = AttackDamageSetting(attDamage);
						int addDamage = AddDamage();
						// Cleared before the branch below, so a key with no matching branch simply
						// uses up the queued skill.
						mIsSkill = false;
						
						if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
						{
							List<GameObject> heroList = FieldHeroes();
							int maxHealerIndex = 0;
							for(int i = 1; i < heroList.Count; i++)
							{
								int maxHP = heroList[i].GetComponent<csHeroBase>().mMaxHp;
								int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
								int maxHP1 = heroList[maxHealerIndex].GetComponent<csHeroBase>().mMaxHp;
								int currHp1 = heroList[maxHealerIndex].GetComponent<csHeroBase>().mCurrHp;
								
								float currValue = (float)currHp / (float)maxHP;
								float currValue1 = (float)currHp1 / (float)maxHP1;
								
								if(currValue < currValue1)
								{
									maxHealerIndex = i;
								}
							}
							
							mMainController.mSkillController.ActionSkillHeal(mSkillKey, heroList[maxHealerIndex] ,attDamage,mHealerHealAdd);	
						}
						else if(mSkillKey == "Skill_4")
						{
							List<GameObject> heroList = FieldHeroes();
							int maxHealerIndex = 0;
							for(int i = 1; i < heroList.Count; i++)
							{
								int maxHP = heroList[i].GetComponent<csHeroBase>().mMaxHp;
								int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;
								int maxHP1 = heroList[maxHealerIndex].GetComponent<csHeroBase>().mMaxHp;
								int currHp1 = heroList[maxHealerIndex].GetComponent<csHeroBase>().mCurrHp;
								
								float currValue = (float)currHp / (float)maxHP;
								float currValue1 = (float)currHp1 / (float)maxHP1;
								
								if(currValue < currValue1)
								{
									maxHealerIndex = i;
								}
							}
							
							mMainController.mSkillController.ActionSkillHeal(mSkillKey, heroList[maxHealerIndex] ,attDamage,mHealerHealAdd,this);	
						}
						else if(mSkillKey == "Skill_37")
						{
							mMainController.mSkillController.ActionSkillHeal(mSkillKey, null,attDamage,mHealerHealAdd);	
						}
						else if(mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mSkillController.ActionSkillBash(mSkillKey,mCurrentDir,mSelectEnemy,this.gameObject,attDamage,_cri,addDamage);
						}
						else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
						{
							
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mSkillController.ActionSkillMagic(mSkillKey,attDamage,this.gameObject,null,_cri,true,addDamage,0);	
							
						}
						else if(mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11" )
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mSkillController.ActionSkillSwordAura(mSkillKey,mCurrentDir,this.gameObject,attDamage,_cri,addDamage,0);

							if(mSkillKey == "Skill_10")
							{
								mCurrentAgainAttack++;
							}
						}
						else if(mSkillKey == "Skill_27" || mSkillKey == "Skill_28" )
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							
							mMainController.mSkillController.ActionSkillEtc(mSkillKey,attDamage,this.gameObject,_cri,mSelectEnemy,0);
						}
						else if(mSkillKey == "Skill_12" || mSkillKey == "Skill_13" )
						{
							
							csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
							
							float skillValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",mSkillKey,"SkillPer"));
							skillValue = skillValue * 0.01f;
							skillValue = Mathf.Ceil(skillValue);
							
							mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind");
							
							mWhirlwindObj.transform.parent = this.transform;
							mWhirlwindObj.transform.localScale = new Vector3(3.8f,3.8f,1f);
							mWhirlwindObj.transform.localPosition = Vector3.zero;
							
							mHeroImageObj.SetActive(false);
							
							// The same whirlwind damage math as the targeted path: ceil of
							// attDamage times the rounded-up multiplier, plus the rounded-up skill
							// damage bonus.
							int damage = (int)Mathf.Ceil((float)attDamage * skillValue);

							if(mAllSkillDamageUp > 0)
							{
								float temp = damage * mAllSkillDamageUp;
								damage += (int)Mathf.Ceil(temp);
							}

							mWhirldwindPos = Vector3.zero;

							
							mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(damage,this.gameObject,_cri,addDamage,false,false);
							mWhirlwindState = true;
							mIsAttack = false;
							mRandomMoveState = false;
							mMoveState = false;
						}
						else if(mSkillKey == "Skill_33")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mSkillController.ActionShield(mSkillKey, FieldHeroes());
						}
						else if(mSkillKey == "Skill_40")
						{							
							mMainController.mSkillController.ActionSkillAggro(mSkillKey, this.gameObject);
						}
					}



				}
				else
				{
					// With the boss flag set, HeroNormalAttack still plays its sound, but with no
					// target it deals no damage.
					mIsSkill = false;
					mCurrentAgainAttack = 0;
					HeroNormalAttack();
				}
			}
		}
	}

	/// <summary>
	/// Performs one basic hit on the selected enemy, or on every enemy near it when splash is on.
	/// It rolls the crit and stun, adds the bonuses and plays the sound for the weapon type.
	/// </summary>
	void HeroNormalAttack()
	{
		bool _cri = false;
		float random = Random.Range(0.0f,100.0f);
		int attDamage = mAttack;
		float criValue = 1.5f;
		
		float skillmaxvalueup = mCri;
		
		if(mAllCriAdd > 0)
		{
			skillmaxvalueup += mAllCriAdd;
		}
		
		if(mAllCriAddSkill > 0)
		{
			skillmaxvalueup += mAllCriAddSkill;
		}
		
		if(random < skillmaxvalueup)
		{
			
			if(mAllCriValueAdd > 0)
			{
				criValue += mAllCriValueAdd;
			}
			
			_cri = true;
			attDamage = (int)(attDamage * criValue);
		}
		
		attDamage = AttackDamageSetting(attDamage);
		
		int addDamage = AddDamage();
		
		bool stun = false;

		if(mStunPerAdd > 0)
		{
			// Random.Range(0,100) gives 0 to 99, and the comparison is inclusive. For example,
			// mStunPerAdd 10 passes on values 0 to 10, an 11 percent chance.
			int ran = Random.Range(0,100);

			if(ran <= mStunPerAdd)
			{
				stun = true;
			}
		}

		if(mAttackType == "Spear")
		{
			csBGMManager.PlayEffect("Sound_2_06_attack_lance");
		}
		else if(mAttackType == "Sturn")
		{
			csBGMManager.PlayEffect("Sound_2_08_attack_axe");
		}
		else if(mAttackType == "Short")
		{
			csBGMManager.PlayEffect("Sound_2_01_attack_sword");
		}
		
		if(mSelectEnemy != null)
		{
			csEnemyBase enemy =  mSelectEnemy.GetComponent<csEnemyBase>();
			
			if(_cri)
			{
				GameObject fxObj_1 = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri");
				fxObj_1.transform.position = this.transform.position;
				
				mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
			}
			
			if(mSwordSplashDamage == true)
			{
				// Splash checks every enemy from the spawn controller. When there is no controller
				// it falls back to a list that holds only the selected enemy.
				List<GameObject> targetList = mMainController.mEnemyCreateController != null ? mMainController.mEnemyCreateController.mEnemyContainer : new List<GameObject> { mSelectEnemy };

				for(int i = 0; i < targetList.Count; i++)
				{
					if(targetList[i] != null && mSelectEnemy != null)
					{

						float dist = Vector2.Distance(mSelectEnemy.transform.position,targetList[i].transform.position);

						// The selected enemy is at distance 0 from itself, so it is always hit,
						// along with any enemy within 0.3 units of it.
						if(dist <= 0.3f)
						{
							csEnemyBase targetEnemy = targetList[i].GetComponent<csEnemyBase>();

							int damage = attDamage;

							if(targetEnemy.mIsBoss == true && mBossDamageAdd > 0)
							{
								// The boss bonus replaces the damage with a multiple instead of
								// adding to it. For example, 200 with mBossDamageAdd 1.5 gives
								// 300.
								damage = (int)(attDamage * mBossDamageAdd);
							}

							targetEnemy.SubHp(damage,this.gameObject,true,_cri,false, 0.2f,stun,addDamage, mEnemyResistDown);
						}

					}
				}

			}
			else
			{
				
				int damage = attDamage;
				
				if(enemy.mIsBoss == true && mBossDamageAdd > 0)
				{
					damage = (int)(attDamage * mBossDamageAdd);
				}
				
				enemy.SubHp(damage,this.gameObject,true,_cri,false,0.2f,stun,addDamage,mEnemyResistDown);
			}
			
			if(mSelectEnemy != null)
			{
				GameObject tempFxObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultSlashEffect");
				tempFxObj.transform.position = mSelectEnemy.transform.position;
			}
		}
	}

	/// <summary>
	/// Adds each active percentage bonus to the given damage. Every bonus is ceil(mAttack *
	/// fraction), taken from base attack rather than the value passed in. For example, a crit of
	/// 150 from mAttack 100 with mAllAttAdd 0.1 and mDamageUp 0.05 becomes 150 + 10 + 5 = 165.
	/// </summary>
	int AttackDamageSetting(int _att)
	{
		int result = _att;



		// The block is entered when either value is positive, but the angel value is only added
		// while mAngelSkillOff is true.
		if(mAllAttAdd > 0 || mAngelSkillOffValue > 0)
		{
			float attper = mAllAttAdd;

			if(mAngelSkillOff)
			{
				attper += mAngelSkillOffValue;
			}

			float temp = mAttack * attper;
			temp = Mathf.Ceil(temp);
			result += (int)temp;
		}
		
		if(mMoneyState == true && mAllGoldMaxAttAdd > 0)
		{
			float temp = mAttack * mAllGoldMaxAttAdd;
			temp = Mathf.Ceil(temp);
			result += (int)temp;
		}

		if(mDamageUpSkill > 0)
		{
			float temp = mAttack * mDamageUpSkill;
			temp = Mathf.Ceil(temp);
			result += (int)temp;
		}

		if(mFriendAttAdd > 0)
		{
			float temp = mAttack * mFriendAttAdd;
			temp = Mathf.Ceil(temp);
			result += (int)temp;
		}

		if(mDamageUp > 0)
		{
			float temp = mAttack * mDamageUp;
			temp = Mathf.Ceil(temp);
			result += (int)temp;
		}

		if(mSelectEnemy != null)
		{
			csEnemyBase enemy =  mSelectEnemy.GetComponent<csEnemyBase>();

			// The boss bonus applies to both bosses and middle bosses, and only when a target is
			// selected.
			if(enemy.mIsBoss || enemy.mIsMiddleBoss)
			{
				if(mAllBossAttAdd > 0)
				{
					float temp = mAttack * mAllBossAttAdd;
					temp = Mathf.Ceil(temp);
					result += (int)temp;
				}
			}
		}

		return result;

	}

	/// <summary>
	/// Decides what follows a finished attack animation. Normally it waits mAttackSpeed and then
	/// attacks again or searches. For a repeating Skill_10 it swings again right away until the
	/// swing count reaches mMaxAgainAttack.
	/// </summary>
	public override void AttackEnd ()
	{
		if(!mDie)
		{
			if(mIsAgainAttack == false)
			{
				float curr = this.mAttackSpeed;
				
				if(mSkillSpeedUp == true)
				{
					// The speed-up skill halves the wait. For example, 1.2 seconds becomes 0.6.
					curr = curr/2;
				}
				
				if(mSelectEnemy != null)
				{
					if(mSelectEnemy.GetComponent<csEnemyBase>().mDieState == false)
					{
						// Checking IsInvoking keeps repeated AttackEnd calls from stacking several
						// pending attacks or searches.
						if(!IsInvoking("SettingAttack"))
						{
							Invoke("SettingAttack",curr);
						}	
					}
					else
					{
						if(!IsInvoking("AttackEndFindTarget"))
						{
							Invoke("AttackEndFindTarget",curr);
						}
					}					
				}
				else
				{
					if(!IsInvoking("AttackEndFindTarget"))
					{
						Invoke("AttackEndFindTarget",curr);
					}
				}
			}
			else
			{
				if(mSkillKey == "Skill_10")
				{
					// For example, with mMaxAgainAttack 3, AttackTiming raises the count to 1, 2
					// and 3. The swings repeat at 1 and 2 and stop at 3, giving three sword-aura
					// hits in all.
					if(mCurrentAgainAttack < mMaxAgainAttack)
					{
						csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
						
						mIsSkill = true;
						mAnimation.PlayAttack();
						
					}
					else
					{
						mIsAgainAttack = false;
						mIsSkill = false;
						
						// Puts the animator back from the fourfold Skill_10 speed to its normal
						// speed, or to double speed while mSpeedUpState is set.
						if(mSpeedUpState == false)
						{
							mAnimation.mAnimator.speed = 1;
						}
						else
						{
							mAnimation.mAnimator.speed = 2f;
						}
						
						mCurrentAgainAttack = 0;
						
						if(!IsInvoking("AttackEndFindTarget"))
						{
							Invoke("AttackEndFindTarget",mAttackSpeed);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Does nothing while the hero is moving, so a scheduled search cannot cancel an approach
	/// already under way. Clearing mIsAttack first lets OnTriggerEnter2D pick targets again.
	/// </summary>
	void AttackEndFindTarget()
	{
		if(mMoveState == false && !mDie)
		{
			mIsAttack = false;
			FindTarget();
		}
	}

	/// <summary>
	/// Returns the bonus damage passed along with hits. It is a fixed value that only applies when
	/// a percentage roll succeeds, and it is 0 otherwise.
	/// </summary>
	int AddDamage()
	{
		int result = 0;
		string itemCount = csCashItemInfoManager.GetInstance().GetItemCount("Item_12_Level");
		string itemCount1 = csCashItemInfoManager.GetInstance().GetItemCount("Item_03_Level");

		int baseValue = 5;

		if(itemCount1 != "0")
		{
			int value = int.Parse(itemCount1);
			int addhp = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_03","Value"));
			int add =  int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_03","Value_Add"));
			
			// For example, Item_03 at level 3 with Value 4 and Value_Add 2 adds 4 + 2*2 = 8,
			// raising the base from 5 to 13.
			addhp = addhp + (add * (value-1));
			
			baseValue = baseValue + addhp;
		}


		int item22_Level = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_02_Level"));

		if(item22_Level > 0)
		{
			
			int temp =  int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2","Item_2_02","Value"));
			int temp1 =  int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2","Item_2_02","Value_Add"));
			
			if(item22_Level > 1)
			{
				temp += (item22_Level-1) * temp1;
			}
			
			float per = temp * 0.01f;

			// The percentage is rounded up to whole hundredths. For example, base 5 with a 15
			// percent bonus gives 0.75, which rounds up to 1, so the base becomes 6.
			per = Mathf.Ceil(per / 0.01f)* 0.01f;

			float value = baseValue;
			value *= per;
			
			baseValue += (int)Mathf.Ceil(value);
		}

		if(itemCount != "0")
		{
			int value = int.Parse(itemCount);
			int temp =  int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_12","Value"));
			int temp1 =  int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_12","Value_Add"));
			
			temp = temp + ((value-1) * temp1);

			int random = Random.Range(0,100);

			// The chance is the item percentage plus 5, compared inclusively against 0 to 99. For
			// example, a total of 20 passes on values 0 to 20.
			temp += 5;

			if(random <= temp)
			{
				result = baseValue;
			}
		}
		else
		{
			int random = Random.Range(0,100);
			
			// Without the item, values 0 to 5 pass, which is 6 of 100 outcomes.
			if(random <= 5)
			{
				result = baseValue;
			}
		}

		if(result > 0 && mAttackPlusAdd > 0)
		{
			// The attack-plus multiplier only scales a bonus that was won, and the result is
			// truncated to an int.
			result = (int)(result * mAttackPlusAdd);
		}

		return result;
	}
	
	/// <summary>
	/// Runs after the attack-speed delay. It re-checks the attack flag and the target, faces the
	/// target again and calls HeroAttack, which may switch to moving if the target has walked out
	/// of range.
	/// </summary>
	public override void SettingAttack ()
	{
		
		if(mIsAttack && !mDie)
		{
			if(mSelectEnemy != null)
			{
				if(mSelectEnemy.GetComponent<csEnemyBase>().mDieState == false)
				{
					// The facing is chosen again here because the target may have crossed to the
					// other side during the delay.
					if(this.transform.position.x < mSelectEnemy.transform.position.x)
					{
						HeroAttack(true);
					}
					else
					{
						HeroAttack(false);
					}
				}
				else
				{
					FindTarget();
				}			
			}
			else
			{
				FindTarget();
			}
		}

	}
	
	/// <summary>
	/// These overrides only call the base versions and add nothing of their own.
	/// </summary>
	public override void MoveToTartget ()
	{
		base.MoveToTartget ();
	}


	public override void MoveToRandom ()
	{
		base.MoveToRandom ();
	}

	public override void FindTarget ()
	{
		base.FindTarget ();
	}

}
