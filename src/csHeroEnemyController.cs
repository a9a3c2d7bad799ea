/*
 * Controls a computer-run fighter in Unity that becomes active one second after it starts. It
 * hunts living objects tagged "hero" near the middle of the screen, walks into range, and attacks
 * on a timer. HeroAttack chooses between walking, a normal hit and a skill roll. AttackTiming
 * lands the hit or hands the skill to the shared skill controller. AttackEnd uses Invoke to
 * schedule either the next SettingAttack or a new target search. Incoming damage passes through
 * SubHp, which handles damage reduction, shield healing, damage labels, stun and death. The flags
 * it uses (mIsAttack, mMoveState, mRandomMoveState, mSelectEnemy, mIsSkill) are inherited and read
 * by every one of these steps.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroEnemyController : csHeroBase
{
	/// <summary>
	/// True while stunned. StunSetting sets it, and RefreshStun clears it three seconds later.
	/// </summary>
	public bool		mIsStun				= false;
	/// <summary>
	/// Stun immunity flag. It turns on together with a stun and stays on for three seconds after
	/// the stun ends, through DealyStun. SubHp only lets a new stun through while this and mIsStun
	/// are both false.
	/// </summary>
	public bool		mStunDelay			= false;

	/// <summary>
	/// Tells RefreshStun whether to search for a target again when the stun wears off. StunSetting
	/// sets it back to true on every stun.
	/// </summary>
	public bool		mStunFindTarget		= true;
	/// <summary>
	/// Stun effect instance placed under the HP bar. It is created only when this field is null, so
	/// repeated stuns reuse it until RefreshStun destroys it.
	/// </summary>
	public GameObject mStunObj			= null;
	
	// Use this for initialization
	void Start()
	{
		// The delayed start keeps Update, collisions and targeting idle for the first second,
		// because they all require mIsPlay.
		Invoke("StartUpdate", 1);
	}

	void StartUpdate()
	{
		// Set mIsPlay before FindTarget, because FindTarget does nothing while mIsPlay is false.
		mIsPlay = true;
		FindTarget();
	}

	void Update()
	{
		// Each frame, movement runs only for the modes whose flags are set. Walking toward a
		// target and wandering are normally exclusive because the code clears one when it sets the
		// other. The whirlwind movement runs independently of both.
		if( mIsPlay == true && mDie == false )
		{
			HeroThouch();
			if( mMoveState == true )
			{
				MoveToTartget();
			}
			if( mRandomMoveState == true )
			{
				MoveToRandom();
			}

			if( mWhirlwindState == true )
			{
				WhirlwindMove();
			}
		}
	}

	private void OnTriggerEnter2D( Collider2D other )
	{
		// Collisions are ignored mid-attack so that touching another unit cannot interrupt an
		// attack that is already running.
		if( mIsPlay == true && mIsAttack == false && mDie == false )
		{
			if( other.tag == "enemy" )
			{
				// An idle unit with no target adopts the first collider tagged "enemy" inside the
				// x band (-1.71, 1.71). It then attacks toward it, and HeroAttack decides whether
				// to walk or to strike.
				if( mMoveState == false )
				{
					if( mSelectEnemy == null )
					{
						Vector3 targetPos = other.gameObject.transform.position;

						if( targetPos.x > -1.71f )
						{
							if( targetPos.x < 1.71f )
							{
								// HeroAttack reads mSelectEnemy, so the target is stored before
								// the call.
								mSelectEnemy = other.gameObject;
								mMoveState = false;
								mRandomMoveState = false;

								if( other.gameObject.transform.position.x > this.transform.position.x )
								{
									HeroAttack( true );
								}
								else
								{
									HeroAttack( false );
								}
							}
						}
					}
				}
				else
				{
					// While walking, touching the chosen target ends the walk early once the
					// remaining distance to mMoveTargetPos is below mRange. For example, with
					// mRange 0.5 and 0.3 left, the unit stops and attacks in its current facing.
					if( mSelectEnemy != null )
					{
						Vector3 targetPos = other.gameObject.transform.position;

						if( targetPos.x > -1.71f )
						{
							if( targetPos.x < 1.71f )
							{
								if( other.gameObject == mSelectEnemy )
								{
									//미리 멈춘다...
									float distance = Vector2.Distance( this.transform.localPosition, mMoveTargetPos );
									if( distance < mRange )
									{
										mMoveState = false;
										mRandomMoveState = false;
										mIsAttack = true;
										HeroAttack( mDirection );
									}
								}
							}
						}
					}
				}
			}
			else if( other.tag == "Wall" )
			{
				// Hitting a wall cancels both walking and wandering and clears both destinations,
				// then searches again. The wall is skipped while attacking so that a hit in
				// progress is kept.
				if( mIsAttack == false )
				{
					mMoveState = false;
					mMoveTargetPos = Vector3.zero;

					mRandomMoveState = false;
					mMoveRandomPos = Vector3.zero;

					FindTarget();
				}
			}
		}
	}

	/// <summary>
	/// Called again for every swing through SettingAttack. It first sets the facing: true faces
	/// right with no rotation, false turns 180 degrees around Y. If the target is beyond mRange it
	/// starts a walk instead of attacking. Otherwise it may roll a skill and then starts the attack
	/// animation, whose flags AttackTiming later reads.
	/// </summary>
	public override void HeroAttack( bool _direction )
	{
		if( mDie == false )
		{
			if( _direction == true )
			{
				mDirection = true;
				mCurrentDir = true;
				this.transform.rotation = Quaternion.Euler( 0f, 0f, 0f );
			}
			else
			{
				mDirection = false;
				mCurrentDir = false;
				this.transform.rotation = Quaternion.Euler( 0f, 180f, 0f );
			}

			// If the target is gone or dead, the facing is still updated but nothing else happens.
			if( mSelectEnemy != null )
			{
				if( mSelectEnemy.GetComponent<csHeroBase>().mDie == false )
				{
					Vector2 targetPos = mSelectEnemy.transform.position;
					// The target's y is replaced with this unit's own y, so range is measured
					// along the horizontal line only and the walk goal stays on this unit's row.
					targetPos.y = this.transform.position.y;

					float distance = Vector2.Distance( targetPos, this.transform.position );
					if( distance > mRange )
					{
						mMoveTargetPos = targetPos;
						mMoveState = true;
						mIsAttack = false;
					}
					else
					{
						//보스 스킬완료 처리
						string bountyBoss = csPlayerSecure.GetInstance().GetString( "Boss_Skill_7" );
						// A stored "Y" under this key disables skill rolls entirely, leaving only
						// normal attacks.
						if( bountyBoss != "Y" )
						{
							//스킬 발동 체크.
							string autoSkillState = csPlayerSecure.GetInstance().GetString( "SkillAutoState" );
							// The integer overload gives 0 to 99. A skill fires when the roll is
							// below skillPer, so skillPer 25 succeeds on 25 of the 100 values.
							// mAllSkillPerAdd is added only when the unit has a nonzero base
							// chance, so units without a skill never gain one.
							float per = UnityEngine.Random.Range( 0, 100 );

							float skillPer = mSkillPer;
							if( skillPer != 0 && mAllSkillPerAdd > 0f )
							{
								skillPer += mAllSkillPerAdd;
							}

							if( per < skillPer )
							{
								// Manual mode (auto-skill off and not in the wanted state) shows a
								// skill button that follows this unit and waits for a press. Auto
								// mode sets mIsSkill directly so the next AttackTiming casts the
								// skill.
								if( autoSkillState != "Y" && mWantedState == false )
								{
									if( mWhirlwindState == false )
									{
										if( mSkillKey != "Skill_25" && mSkillKey != "Skill_26" && mSkillKey != "Skill_27" && mSkillKey != "Skill_28" 
											&& mSkillKey != "Skill_29" )
										{
											// Only one button may exist at a time. No button
											// appears during a whirlwind or for Skill_25 to
											// Skill_29.
											if( mSkillButtonObj == null )
											{
												bool create = false;
												// Some skills have a precondition. Skill_4 needs no
												// healing field already active, Skill_33 needs
												// mTinaShield, Skill_42 needs no existing
												// attack-plus bonus, and Skill_46 needs
												// mSkillSpeedUpState. All other skills always
												// qualify.
												if( mSkillKey == "Skill_4" )
												{
													if( mHealingFieldObj == null )
													{
														create = true;
													}
												}
												else if( mSkillKey == "Skill_33" )
												{
													if( mTinaShield == true )
													{
														create = true;
													}
												}
												else if( mSkillKey == "Skill_42" )
												{
													if( mAttackPlusAdd <= 0f )
													{
														create = true;
													}
												}
												else if( mSkillKey == "Skill_46" )
												{
													if( mSkillSpeedUpState == true )
													{
														create = true;
													}
												}
												else
												{
													create = true;
												}
												if( create == true )
												{
													if( mAngelSkillOff == false )
													{
														GameObject skillButtonObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "ui/SkillButton", string.Empty );
														skillButtonObj.transform.parent = mMainController.mAnchor_Center;
														skillButtonObj.transform.localScale = new Vector3( 1f, 1f, 1f );

														mSkillButtonObj = skillButtonObj;

														string sprite = csGameInfoController.GetInstance().GetItemXmlInfo( "Skill", mSkillKey, "SkillIcon" );
														skillButtonObj.GetComponent<UIButton>().normalSprite = sprite;
														// The button calls back into this controller when
														// pressed. UIFollowTarget keeps it pinned over
														// mDamagePosition as the unit moves.
														skillButtonObj.GetComponent<csDefaultButtonListener>().mListener = this;
														skillButtonObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
														skillButtonObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
														skillButtonObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
													}
												}
											}
										}
									}
								}
								else
								{
									if( mAngelSkillOff == false )
									{
										if( mSkillKey == "Skill_4" )
										{
											if( mHealingFieldObj == null )
											{
												mIsSkill = true;
											}
										}
										else if( mSkillKey == "Skill_33" )
										{
											if( mTinaShield == true )
											{
												mIsSkill = true;
											}
										}
										else if( mSkillKey == "Skill_42" )
										{
											if( mAttackPlusAdd <= 0f )
											{
												mIsSkill = true;
											}
										}
										else if( mSkillKey == "Skill_46" )
										{
											if( mSkillSpeedUpState == true )
											{
												mIsSkill = true;
											}
										}
										else
										{
											// In auto mode Skill_27 and Skill_28 are allowed here,
											// even though the manual button excludes them.
											if( mSkillKey != "Skill_25" && mSkillKey != "Skill_26" && mSkillKey != "Skill_29" )
											{
												mIsSkill = true;
											}
										}

										if( mSkillKey == "Skill_10" )
										{
											// Speeds up the animation fourfold for Skill_10's
											// repeated swings. AttackEnd sets it back to 1 or 2
											// when the repeats finish.
											mAnimation.mAnimator.speed = 4f;
										}
									}
								}
								
							}
						}

						// Set even when no skill was rolled, so every swing inside range plays the
						// attack animation with mIsAttack true.
						mIsAttack = true;
						mAnimation.PlayAttack();
					}
				}
				else
				{
					// A dead target is not replaced at once; the search waits 0.5 seconds.
					Invoke( "FindTarget", 0.5f );
				}
			}
		}
	}

	//공격 타이밍.
	public override void AttackTiming()
	{
		// With a target this lands a normal hit or a skill. Without one, a pending skill still
		// fires (heals, shields, magic and so on) but no normal hit is made. mIsSkill is cleared
		// before the skill dispatch, so one roll gives exactly one cast.
		if( mDie == false )
		{
			if( mSelectEnemy != null )
			{
				if( mIsSkill == false )
				{
					HeroNormalAttack();
				}
				else
				{
					//보스 스킬완료 처리
					
					string bountyBoss = csPlayerSecure.GetInstance().GetString( "Boss_Skill_7" );
					if( bountyBoss != "Y" )
					{
						// The activation sound, map trigger and start effect play only on the
						// first cast. Skill_10's repeats skip them because mCurrentAgainAttack is
						// then above zero.
						if( mCurrentAgainAttack == 0 )
						{
							csBGMManager.PlayEffect( "Sound_1_01_skill_activate" );
							//스킬 발동 이펙트
							mMainController.mWantedController.mMapAnim.SetTrigger( "Skill" );

							GameObject skillEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "etc/Fx_SkillStart", string.Empty );
							skillEffect.transform.position = this.transform.position;
						}

						//크리티컬
						bool criState = false;
						// Critical check: a float from 0 to 100 below mCri plus the global and
						// skill bonuses. A critical multiplies the attack by 1.5 plus
						// mAllCriValueAdd. For example, attack 200 with a 0.5 bonus becomes
						// (int)(200 * 2.0) = 400.
						float criPer = UnityEngine.Random.Range( 0f, 100f );
						//스킬공격력	
						int skillAttack = mAttack;
						float criValue = 1.5f;

						float criPerValue = mCri;
						if( mAllCriAdd > 0 )
						{
							criPerValue += mAllCriAdd;
						}
						if( mAllCriAddSkill > 0 )
						{
							criPerValue += (float)mAllCriAddSkill;
						}

						if( criPer < criPerValue )
						{
							if( mAllCriValueAdd > 0f )
							{
								criValue += mAllCriValueAdd;
							}
							criState = true;
							skillAttack = ( int )( skillAttack * criValue );
						}
						
						//보스스킬 데미지 업
						skillAttack = AttackDamageSetting( skillAttack );

						//흡혈.
						int bloodAdd = AddDamage();

						mIsSkill = false;

						if( mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3" )
						{
							// The search over the shared unit list starts from entry 0 and moves
							// to entry i when i is a valid heal target and is either lower in HP
							// ratio or replaces an invalid current pick. For example, with ratios
							// 0.5 (tagged hero), 0.8 (enemy) and 0.3 (enemy), it picks 1 and then
							// 2. If no entry is valid, entry 0 is passed on.
							List<GameObject> heroList = mMainController.mWantedController.mHeroObj;
							// 가장 체력이 낮은 아군을 먼저 찾는다.
							int index = 0;
							for( int i = 1; i < heroList.Count; ++i )
							{
								int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
								int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;

								int marxHp2 = heroList[index].GetComponent<csHeroBase>().mMaxHp;
								int currHp2 = heroList[index].GetComponent<csHeroBase>().mCurrHp;

								float hp = (float)currHp / (float)maxHp;
								float hp2 = (float)currHp2 / (float)marxHp2;

								if( ( hp < hp2 || IsHealTarget( heroList[index] ) == false ) && IsHealTarget( heroList[i] ) == true )
								{
									index = i;
								}
							}

							//스킬 공격력에 의해 하트량이 배가 된다.
							mMainController.mWantedSkillController.ActionSkillHeal( mSkillKey, heroList[index], skillAttack, mHealerHealAdd );
						}
						else if( mSkillKey == "Skill_4" )
						{
							List<GameObject> heroList = mMainController.mWantedController.mHeroObj;
							// 가장 체력이 낮은 아군을 먼저 찾는다.
							int index = 0;
							for( int i = 1; i < heroList.Count; ++i )
							{
								int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
								int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;

								int marxHp2 = heroList[index].GetComponent<csHeroBase>().mMaxHp;
								int currHp2 = heroList[index].GetComponent<csHeroBase>().mCurrHp;

								float hp = (float)currHp / (float)maxHp;
								float hp2 = (float)currHp2 / (float)marxHp2;

								if( ( hp < hp2 || IsHealTarget( heroList[index] ) == false ) && IsHealTarget( heroList[i] ) == true )
								{
									index = i;
								}
							}
							// Same selection as the other heal branch, but this caster is also
							// passed on for Skill_4.
							mMainController.mWantedSkillController.ActionSkillHeal( mSkillKey, heroList[index], skillAttack, mHealerHealAdd, this );
						}
						else if( mSkillKey == "Skill_37" )
						{
							// A null target is passed for Skill_37.
							mMainController.mWantedSkillController.ActionSkillHeal( mSkillKey, null, skillAttack, mHealerHealAdd );
						}
						else if( mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7" )
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger( "shake" );
							mMainController.mWantedSkillController.ActionSkillBash( mSkillKey, mCurrentDir, mSelectEnemy, this.gameObject, skillAttack,
																					criState, bloodAdd );
						}
						else if( mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23" )
						{
							// Only Skill_23 passes the extra mDarkThunderAdd bonus.
							if( mSkillKey == "Skill_23" )
							{
								mMainController.mWantedSkillController.ActionSkillMagic( mSkillKey, skillAttack, this.gameObject, null, criState, true,
																						bloodAdd, mDarkThunderAdd );
							}
							else
							{
								mMainController.mWantedSkillController.ActionSkillMagic( mSkillKey, skillAttack, this.gameObject, null, criState, true,
																						bloodAdd );
							}
						}
						else if( mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11" )
						{
							// Each sword-aura variant passes its own bonus percentage. Skill_8
							// passes 0.
							float percent = 0;
							if( mSkillKey == "Skill_9" )
							{
								percent = mDarkSwordAuraAdd;
							}
							else if( mSkillKey == "Skill_10" )
							{
								percent = mAgainSwordAuraAdd;
							}
							else if( mSkillKey == "Skill_11" )
							{
								percent = mLightSwordAuraAdd;
							}
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger( "shake" );
							mMainController.mWantedSkillController.ActionSkillSwordAura( mSkillKey, mCurrentDir, this.gameObject,
																						skillAttack, criState, bloodAdd, percent );
							if( mSkillKey == "Skill_10" )
							{
								// Counts Skill_10's repeated swings. AttackEnd compares this
								// counter with mMaxAgainAttack to decide whether to swing again.
								mCurrentAgainAttack++;
							}
						}
						else if( mSkillKey == "Skill_27" || mSkillKey == "Skill_28" )
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger( "shake" );
							mMainController.mWantedSkillController.ActionSkillEtc( mSkillKey, skillAttack, this.gameObject, criState, mSelectEnemy
																					, 0 );
						}
						else if( mSkillKey == "Skill_12" || mSkillKey == "Skill_13" )
						{
							//회오리

							csBGMManager.PlayEffect( "Sound_1_09_skill_whirlwind" );

							// The table percentage is turned into a multiplier and rounded up. For
							// example, SkillPer 150 gives 1.5, which becomes 2, so attack 100
							// deals 200 before mAllSkillDamageUp adds its rounded-up share.
							float skillPer = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo( "Skill", mSkillKey, "SkillPer" ) );
							skillPer *= 0.01f;
							skillPer = Mathf.Ceil( skillPer );

							// The whirlwind object is parented to this unit and the hero image is
							// hidden while it spins. The csWhirlwindController receives the final
							// damage, critical flag and bonus.
							mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "skill/skill_Whirlwind", string.Empty );
							mWhirlwindObj.transform.parent = this.transform;
							mWhirlwindObj.transform.localScale = new Vector3( 3.8f, 3.8f, 1f );
							mWhirlwindObj.transform.localPosition = Vector3.zero;
							mHeroImageObj.SetActive( false );

							int realDamage = ( int )Mathf.Ceil( skillAttack * skillPer );
							if( mAllSkillDamageUp > 0 )
							{
								float upValue = realDamage * mAllSkillDamageUp;
								realDamage += ( int )Mathf.Ceil( upValue );
							}
							mWhirldwindPos = Vector3.zero;
							mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind( realDamage, this.gameObject, criState, bloodAdd );

							// Whirlwind mode takes over movement in Update, and FindTarget returns
							// early while it is on, so walking, wandering and attacking are all
							// cleared here.
							mWhirlwindState = true;
							mIsAttack = false;
							mRandomMoveState = false;
							mMoveState = false;
						}
						else if( mSkillKey == "Skill_33" )
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger( "shake" );
							mMainController.mWantedSkillController.ActionShield( mSkillKey, mMainController.mWantedController.mHeroObj );
						}
						else if( mSkillKey == "Skill_40" )
						{
							mMainController.mWantedSkillController.ActionSkillAggro( mSkillKey, this.gameObject );
						}
						else if( mSkillKey == "Skill_42" )
						{
							mMainController.mWantedSkillController.ActionSkillEtc( mSkillKey, skillAttack, this.gameObject, criState, mSelectEnemy
																					, bloodAdd );
						}
						else if( mSkillKey == "Skill_46" )
						{
							mMainController.mWantedSkillController.ActionSpeedUp( this );
						}
					}
					else
					{
						// With boss skills disabled, a pending skill turns into a normal hit and
						// the repeat counter is reset.
						mIsSkill = false;
						mCurrentAgainAttack = 0;
						HeroNormalAttack();
					}
				}
			}
			else
			{
				//보스 스킬완료 처리
				string bountyBoss = csPlayerSecure.GetInstance().GetString( "Boss_Skill_7" );
				if( bountyBoss != "Y" )
				{
					// Nothing happens here unless a skill is pending. Unlike the branch with a
					// target, this one has no Skill_42 or Skill_46 case, no Skill_23 bonus, and no
					// per-variant sword-aura percentage.
					if( mIsSkill == true )
					{
                        if( mCurrentAgainAttack == 0 )
                        {
                            //스킬 발동 이펙트
                            mMainController.mWantedController.mMapAnim.SetTrigger( "Skill" );

                            GameObject skillEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "etc/Fx_SkillStart", string.Empty );
                            skillEffect.transform.position = this.transform.position;
                        }

						//크리티컬
						bool criState = false;
						float criPer = UnityEngine.Random.Range( 0f, 100f );
						//스킬공격력	
						int skillAttack = mAttack;
						float criValue = 1.5f;

						float criPerValue = mCri;
						if( mAllCriAdd > 0 )
						{
							criPerValue += mAllCriAdd;
						}
						if( mAllCriAddSkill > 0 )
						{
							criPerValue += ( float )mAllCriAddSkill;
						}

						if( criPer < criPerValue )
						{
							if( mAllCriValueAdd > 0f )
							{
								criValue += mAllCriValueAdd;
							}
							criState = true;
							skillAttack = ( int )( skillAttack * criValue );
						}

						//보스스킬 데미지 업
						skillAttack = AttackDamageSetting( skillAttack );

						//흡혈.
						int bloodAdd = AddDamage();

						mIsSkill = false;

						if( mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3" )
						{
							List<GameObject> heroList = mMainController.mWantedController.mHeroObj;
							// 가장 체력이 낮은 아군을 먼저 찾는다.
							int index = 0;
							for( int i = 1; i < heroList.Count; ++i )
							{
								int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
								int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;

								int marxHp2 = heroList[index].GetComponent<csHeroBase>().mMaxHp;
								int currHp2 = heroList[index].GetComponent<csHeroBase>().mCurrHp;

								float hp = (float)currHp / (float)maxHp;
								float hp2 = (float)currHp2 / (float)marxHp2;

								if( ( hp < hp2 || IsHealTarget( heroList[index] ) == false ) && IsHealTarget( heroList[i] ) == true )
								{
									index = i;
								}
							}

							//스킬 공격력에 의해 하트량이 배가 된다.
							mMainController.mWantedSkillController.ActionSkillHeal( mSkillKey, heroList[index], skillAttack, mHealerHealAdd );
						}
						else if( mSkillKey == "Skill_4" )
						{
							List<GameObject> heroList = mMainController.mWantedController.mHeroObj;
							// 가장 체력이 낮은 아군을 먼저 찾는다.
							int index = 0;
							for( int i = 1; i < heroList.Count; ++i )
							{
								int maxHp = heroList[i].GetComponent<csHeroBase>().mMaxHp;
								int currHp = heroList[i].GetComponent<csHeroBase>().mCurrHp;

								int marxHp2 = heroList[index].GetComponent<csHeroBase>().mMaxHp;
								int currHp2 = heroList[index].GetComponent<csHeroBase>().mCurrHp;

								float hp = (float)currHp / (float)maxHp;
								float hp2 = (float)currHp2 / (float)marxHp2;

								if( ( hp < hp2 || IsHealTarget( heroList[index] ) == false ) && IsHealTarget( heroList[i] ) == true )
								{
									index = i;
								}
							}
							mMainController.mWantedSkillController.ActionSkillHeal( mSkillKey, heroList[index], skillAttack, mHealerHealAdd, this );
						}
						else if( mSkillKey == "Skill_37" )
						{
							mMainController.mWantedSkillController.ActionSkillHeal( mSkillKey, null, skillAttack, mHealerHealAdd );
						}
						else if( mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7" )
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger( "shake" );
							mMainController.mWantedSkillController.ActionSkillBash( mSkillKey, mCurrentDir, mSelectEnemy, this.gameObject, skillAttack,
																					criState, bloodAdd );
						}
						else if( mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23" )
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger( "shake" );
							mMainController.mWantedSkillController.ActionSkillMagic( mSkillKey, skillAttack, this.gameObject, null, criState, true,
																					bloodAdd );
						}
						else if( mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11" )
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger( "shake" );
							mMainController.mWantedSkillController.ActionSkillSwordAura( mSkillKey, mCurrentDir, this.gameObject,
																						skillAttack, criState, bloodAdd );
							if( mSkillKey == "Skill_10" )
							{
								mCurrentAgainAttack++;
							}
						}
						else if( mSkillKey == "Skill_27" || mSkillKey == "Skill_28" )
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger( "shake" );
							mMainController.mWantedSkillController.ActionSkillEtc( mSkillKey, skillAttack, this.gameObject, criState, mSelectEnemy
																					, 0 );
						}
						else if( mSkillKey == "Skill_12" || mSkillKey == "Skill_13" )
						{
							//회오리

							csBGMManager.PlayEffect( "Sound_1_09_skill_whirlwind" );

							float skillPer = float.Parse( csGameInfoController.GetInstance().GetItemXmlInfo( "Skill", mSkillKey, "SkillPer" ) );
							skillPer *= 0.01f;
							skillPer = Mathf.Ceil( skillPer );

							mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "skill/skill_Whirlwind", string.Empty );
							mWhirlwindObj.transform.parent = this.transform;
							mWhirlwindObj.transform.localScale = new Vector3( 3.8f, 3.8f, 1f );
							mWhirlwindObj.transform.localPosition = Vector3.zero;
							mHeroImageObj.SetActive( false );

							int realDamage = ( int )Mathf.Ceil( skillAttack * skillPer );
							if( mAllSkillDamageUp > 0 )
							{
								float upValue = realDamage * mAllSkillDamageUp;
								realDamage += ( int )Mathf.Ceil( upValue );
							}
							mWhirldwindPos = Vector3.zero;
							mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind( realDamage, this.gameObject, criState, bloodAdd );

							mWhirlwindState = true;
							mIsAttack = false;
							mRandomMoveState = false;
							mMoveState = false;
						}
						else if( mSkillKey == "Skill_33" )
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger( "shake" );
							mMainController.mWantedSkillController.ActionShield( mSkillKey, mMainController.mWantedController.mHeroObj );
						}
						else if( mSkillKey == "Skill_40" )
						{
							mMainController.mWantedSkillController.ActionSkillAggro( mSkillKey, this.gameObject );
						}
					}
				}
				else
				{
					// This branch calls HeroNormalAttack, which only deals damage when
					// mSelectEnemy is set, so with no target no damage is dealt.
					mIsSkill = false;
					mCurrentAgainAttack = 0;
					HeroNormalAttack();
				}
			}
		}
	}

	/// <summary>
	/// Normal hit. It rolls a critical, adds the flat bonuses and the bonus from AddDamage, plays a
	/// weapon sound chosen by mAttackType, then damages the target or every hero-tagged unit near
	/// it.
	/// </summary>
	void HeroNormalAttack()
	{
		bool criState = false;
		float criPer = UnityEngine.Random.Range( 0f, 100f );
		int attack = mAttack;
		float criValue = 1.5f;

		float getCrriticalPer = mCri;

		if( mAllCriAdd > 0 )
		{
			getCrriticalPer += mAllCriAdd;
		}

		if( mAllCriAddSkill > 0 )
		{
			getCrriticalPer += ( float )mAllCriAddSkill;
		}

		// criPer runs from 0 to 100, so a total chance of 100 or more always gives a critical.
		if( criPer < getCrriticalPer )
		{
			if( mAllCriValueAdd > 0f )
			{
				criValue += mAllCriValueAdd;
			}
			criState = true;
			attack = ( int )( attack * criValue );
		}

		attack = AttackDamageSetting( attack );

		int bloodAdd = AddDamage();

		bool stun = false;
		//스턴부여
		if( mStunPerAdd > 0 )
		{
			float per = UnityEngine.Random.Range( 0, 100 );
			if( per <= mStunPerAdd )
			{
				stun = true;
			}
		}

		if( mAttackType == "Spear" )
		{
			csBGMManager.PlayEffect( "Sound_2_06_attack_lance" );
		}
		else if( mAttackType == "Sturn" )
		{
			csBGMManager.PlayEffect( "Sound_2_08_attack_axe" );
		}
		else if( mAttackType == "Short" )
		{
			csBGMManager.PlayEffect( "Sound_2_01_attack_sword" );
		}
		if( this.mSelectEnemy != null )
		{
			csHeroBase selectHero = mSelectEnemy.GetComponent<csHeroBase>();

			// A critical also spawns the critical effect and shakes the main camera.
			if( criState == true )
			{
				GameObject effGO = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "etc/DefaultAttackEffectCri", string.Empty );
				effGO.transform.position = this.transform.position;

				mMainCam.gameObject.GetComponent<Animator>().SetTrigger( "shake" );
			}

			// 스플래시 공격스킬일 경우
			if( mSwordSplashDamage == true )
			{
				List<GameObject> EnemyObjList = mMainController.mWantedController.mHeroObj;

				for( int i = 0; i < EnemyObjList.Count; ++i )
				{
					if( EnemyObjList[i] != null && EnemyObjList[i].tag == "hero" )
					{
						if( mSelectEnemy != null )
						{
							float distance = Vector2.Distance( mSelectEnemy.transform.position, EnemyObjList[i].transform.position );

							if( distance <= 0.3f )
							{
								csHeroBase hero = EnemyObjList[i].GetComponent<csHeroBase>();

								int realDamage = attack;
								// Damage is sent as magic type (_type false), with no attacker
								// object, no knockback and no stun.
								hero.SubHp( realDamage, criState, null, false, false, 0.2f, false, 0, 0f );
							}
						}
					}
				}
			}
			else
			{
				int realDamage = attack;
				selectHero.SubHp( realDamage, criState, null, false, false, 0.2f, false, 0, 0f );
			}

			if( mSelectEnemy != null )
			{
				GameObject effGO = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "etc/DefaultSlashEffect", string.Empty );
				effGO.transform.position = mSelectEnemy.transform.position;
			}
		}
	}

	/// <summary>
	/// Adds flat bonuses to _att. Each bonus is mAttack multiplied by a fraction, rounded up. For
	/// example, mAttack 100 with mAllAttAdd 0.15 adds 15 and mDamageUp 0.05 adds 5, so _att 150
	/// becomes 170.
	/// </summary>
	int AttackDamageSetting( int _att )
	{
		int realDamage = _att;
		//용사의 힘 스킬 등의 곱을 찾아서 해줘야 한다.
		if( mAllAttAdd > 0 || mAngelSkillOffValue > 0 )
		{
			float per = mAllAttAdd;
			// The angel bonus is added only while mAngelSkillOff is true, although a positive
			// value alone is enough to enter this block.
			if( mAngelSkillOff == true )
			{
				per += mAngelSkillOffValue;
			}
			float attack = mAttack * per;
			attack = Mathf.Ceil( attack );
			realDamage += ( int )attack;
		}

		// The gold bonus applies only while mMoneyState is true.
		if( mMoneyState == true && mAllGoldMaxAttAdd > 0 )
		{
			float attack = mAttack * mAllGoldMaxAttAdd;
			attack = Mathf.Ceil( attack );
			realDamage += ( int )attack;
		}

		//데미지업
		if( mDamageUpSkill > 0 )
		{
			float atk = mAttack * mDamageUpSkill;
			atk = Mathf.Ceil( atk );
			realDamage += ( int )atk;
		}

		//friendStat.AttAdd
		if( mFriendAttAdd > 0 )
		{
			float atk = mAttack * mFriendAttAdd;
			atk = Mathf.Ceil( atk );
			realDamage += ( int )atk;
		}

		//mDamageUp
		if( mDamageUp > 0 )
		{
			float atk = mAttack * mDamageUp;
			atk = Mathf.Ceil( atk );
			realDamage += ( int )atk;
		}

		return realDamage;
	}

	/// <summary>
	/// Runs when a swing finishes. Normally it schedules SettingAttack after the attack-speed
	/// delay, or a new target search if the target is gone or dead. The IsInvoking checks stop
	/// stacked calls. During Skill_10's repeats it instead swings again right away until the limit
	/// is reached.
	/// </summary>
	public override void AttackEnd()
	{
		if( mDie == false )
		{
			if( mIsAgainAttack == false )
			{
				float attackSpeed = mAttackSpeed;
				// Halving the delay doubles the attack rate. For example, 1.2 seconds becomes 0.6.
				if( mSkillSpeedUp == true )
				{
					// 공격 속도 증가 스킬을 사용했을때는 공격 속도가 2배가 됩니다,
					attackSpeed /= 2f;
				}

				if( mSelectEnemy != null )
				{
					if( mSelectEnemy.GetComponent<csHeroBase>().mDie == false )
					{
						if( IsInvoking( "SettingAttack" ) == false )
						{
							Invoke( "SettingAttack", attackSpeed );
						}
					}
					else
					{
						if( IsInvoking( "AttackEndFindTarget" ) == false )
						{
							Invoke( "AttackEndFindTarget", attackSpeed );
						}
					}
				}
				else
				{
					if( IsInvoking( "AttackEndFindTarget" ) == false )
					{
						Invoke( "AttackEndFindTarget", attackSpeed );
					}
				}
			}
			else
			{
				if( mSkillKey == "Skill_10" )
				{
					if( mCurrentAgainAttack < mMaxAgainAttack )
					{
						csBGMManager.PlayEffect( "Sound_1_04_skill_sword_aura" );

						// Keeps mIsSkill true so the next AttackTiming casts the sword aura again
						// instead of a normal hit.
						mIsSkill = true;
						mAnimation.PlayAttack();
					}
					else
					{
						mIsAgainAttack = false;
						mIsSkill = false;
						// The normal animation speed is 1, or 2 while the speed-up state is
						// active, replacing the 4 set for Skill_10.
						if( mSpeedUpState == false )
						{
							mAnimation.mAnimator.speed = 1;
						}
						else
						{
							mAnimation.mAnimator.speed = 2;
						}
						mCurrentAgainAttack = 0;

						if( IsInvoking( "AttackEndFindTarget" ) == false )
						{
							// The unshortened mAttackSpeed is used here, not the halved value.
							Invoke( "AttackEndFindTarget", mAttackSpeed );
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A heal target is any living object tagged "enemy".
	/// </summary>
	private bool IsHealTarget( GameObject _obj )
	{
		return _obj.tag == "enemy" && _obj.GetComponent<csHeroBase>().mDie == false;
	}

	void AttackEndFindTarget()
	{
		// Skipped while walking, so a finished attack does not cut short a walk already started.
		if( mMoveState == false )
		{
			if( mDie == false )
			{
				mIsAttack = false;
				FindTarget();
			}
		}
	}

	/// <summary>
	/// Returns an extra damage amount, or 0. It starts from 5, adds the Item_03 bonus and then the
	/// Item_2_02 percentage, and grants the total by chance. The chance is 0 to 99 at most 5 (6
	/// values out of 100) without Item_12, or at most the Item_12 rate plus 5 with it. The result
	/// is multiplied by mAttackPlusAdd when that is positive.
	/// </summary>
	int AddDamage()
	{
		int bloodAdd = 0;

		// Item counts come back as strings, and "0" means the item is not owned.
		string count = csCashItemInfoManager.GetInstance().GetItemCount( "Item_12_Level" );
		
		string	Item_3LevelCount		= csCashItemInfoManager.GetInstance().GetItemCount( "Item_03_Level" );
		
		//데미지
		int		resultDamage			= 5;
		
		//대천사의 무기장 강화
		if( Item_3LevelCount != "0" )
		{
			
			int		Item_3Level		= int.Parse( Item_3LevelCount );
			
			//이펙트인포
			int		Value		= int.Parse( csGameInfoController.GetInstance().GetItemXmlInfo( "GameItem", "Item_03", "Value" ) );
			int		Value_Add	= int.Parse( csGameInfoController.GetInstance().GetItemXmlInfo( "GameItem", "Item_03", "Value_Add" ) );
			
			// The per-level value grows linearly. For example, Value 10 and Value_Add 2 at level 3
			// give 10 + 2 * 2 = 14, so the damage becomes 19.
			Value		= Value + ( Value_Add * ( Item_3Level-1 ) );
			resultDamage += Value;
		}

		//피해 보구 강화

		//NormalAttack
		int		Item_2_02_Level			= int.Parse( csCashItemInfoManager.GetInstance().GetItemCount( "Item_2_02_Level" ) );
		if( Item_2_02_Level > 0 )
		{
			int		vamp		= int.Parse( csGameInfoController.GetInstance().GetItemXmlInfo( "GameItem_2", "Item_2_02", "Value" ) );
			int		vamp_Add	= int.Parse( csGameInfoController.GetInstance().GetItemXmlInfo( "GameItem_2", "Item_2_02", "Value_Add" ) );

			if( Item_2_02_Level > 1 )
			{
				vamp += ( Item_2_02_Level-1 ) * vamp_Add;
			}

			float per = vamp * 0.01f;
			// Rounds the fraction up to whole percent. Example: vamp 10 gives 0.1, and damage 19 *
			// 0.1 = 1.9 rounds up to 2, giving 21.
			per = ( float )( Mathf.Ceil( per / 0.01f ) * 0.01f );

			float calc = ( float )resultDamage;
			calc *= per;
			resultDamage += ( int )Mathf.Ceil( calc );
		}

		//보구 { 대천사의 검 }
		if( count != "0" )
		{
			int		itemLevel		= int.Parse( count );

			int		rate			= int.Parse( csGameInfoController.GetInstance().GetItemXmlInfo( "GameItem", "Item_12", "Value" ) );
			int		rateAdd			= int.Parse( csGameInfoController.GetInstance().GetItemXmlInfo( "GameItem", "Item_12", "Value_Add" ) );

			rate		= rate + ( ( itemLevel - 1 ) * rateAdd );

			// The integer range is 0 to 99 and the test is inclusive, so rate 20 plus 5 succeeds
			// on 26 of the 100 values.
			int		randomValue		= UnityEngine.Random.Range( 0, 100 );
			rate += 5;
			if( randomValue <= rate )
			{
				bloodAdd		= resultDamage;
			}
		}
		else
		{
			int		randomValue		= UnityEngine.Random.Range( 0, 100 );
			if( randomValue <= 5 )
			{
				bloodAdd		= resultDamage;
			}
		}
		if( bloodAdd > 0 && mAttackPlusAdd > 0f )
		{
			// The multiplication truncates. For example, 21 * 1.5 gives 31.
			bloodAdd = ( int )( bloodAdd * mAttackPlusAdd );
		}

		return bloodAdd;
	}

	/// <summary>
	/// Invoked after the attack delay. It keeps attacking the same target, facing it, while the
	/// target lives; otherwise it searches again. It stops when mIsAttack has been cleared
	/// meanwhile, for example by a stun or a whirlwind.
	/// </summary>
	public override void SettingAttack()
	{
		if( mIsAttack == true && mDie == false )
		{
			if( mSelectEnemy != null )
			{
				if( mSelectEnemy.GetComponent<csHeroBase>().mDie == false )
				{
					//영웅이 적의 오른쪽이면....
					if( this.transform.position.x < mSelectEnemy.transform.position.x )
					{
						HeroAttack( true );
					}
					else
					{
						HeroAttack( false );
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

	public override void MoveToTartget()
	{
		base.MoveToTartget();
	}


	public override void MoveToRandom()
	{
		base.MoveToRandom();
	}

	/// <summary>
	/// Does nothing during a whirlwind, before start, after death, or while walking. It cancels a
	/// pending SettingAttack so the old target is not attacked after switching.
	/// </summary>
	public override void FindTarget()
	{
		if( mWhirlwindState == false && mIsPlay == true && mDie == false && mMoveState == false )
		{
			if( IsInvoking( "SettingAttack" ) == true )
			{
				CancelInvoke( "SettingAttack" );
			}

			List<GameObject> heroObjHeroTemp = mMainController.mWantedController.mHeroObj;

			List<int> tempIndex = new List<int>();
			List<float> tempDistance = new List<float>();

			if( heroObjHeroTemp.Count > 0 )
			{
				// 아군유닛을 검색한다. 근접인 경우 일정 거리 내의 적을 찾아간다.
				for( int i = 0; i < heroObjHeroTemp.Count; ++i )
				{
					if( heroObjHeroTemp[i] != null )
					{
						csHeroBase hero = heroObjHeroTemp[i].GetComponent<csHeroBase>();
						if( hero.mDie == false )
						{
							if( hero.tag == "hero" )
							{
								float distance = Vector2.Distance( this.transform.position, heroObjHeroTemp[i].transform.position );
								if( distance <= 2 )
								{
									if( heroObjHeroTemp[i].transform.position.x > -1.7f )
									{
										if( heroObjHeroTemp[i].transform.position.x < 1.7f )
										{
											tempIndex.Add( i );
											tempDistance.Add( distance );
										}
									}
								}
							}
						}
					}
				}
			}

			// 아군을 찾았다.
			if( tempIndex.Count > 0 )
			{
				int selectIndex = 0;

				// FindEnemy returns a position in the temp lists, which tempIndex maps back to the
				// shared list.
				int heroIndex = FindEnemy( tempDistance, tempIndex, 0 );
				selectIndex = tempIndex[heroIndex];

				mSelectEnemy = heroObjHeroTemp[selectIndex];
				mMoveState = false;
				mRandomMoveState = false;

				float distance = Vector2.Distance( this.transform.position, mSelectEnemy.transform.position );
				
				// This uses full 2D distance, while HeroAttack measures range on this unit's row.
				if( distance <= mRange )
				{
					if( mSelectEnemy.transform.position.x > base.transform.position.x )
					{
						HeroAttack( true );
					}
					else
					{
						HeroAttack( false );
					}
				}
				else
				{
					mIsSelectEnemyMove = true;
					mMoveTargetPos = mSelectEnemy.transform.position;
					mMoveState = true;
					mIsAttack = false;
				}
				
				//접근을 하려면.. 가장 가까운 적을 찾아서 이동 모션에 들어간다.
			}
			else
			{
				//이동 로직
				if( mRandomMoveState == false )
				{
					mMoveRandomPos = Vector3.zero;
					mRandomMoveState = true;
					mIsAttack = false;
				}
			}
		}
	}

	/// <summary>
	/// Applies incoming damage. While mShieldObj exists the amount heals instead and shows a heal
	/// label. HP is capped at mMaxHp. At 0 or below the unit dies and the attacker gets mMoney.
	/// </summary>
	public override void SubHp( int _damage, bool _cri = false, GameObject _obj = null, bool _type = false, bool _knockback = false,
								float _knockvalue = 0.2f, bool _stun = false, int _plus = 0, float _down = 0 )
	{
		if( mDie == false )
		{
			if( mMaterialChange == false )
			{
				mMaterialChange = true;
				mRenderer.material = mHitMaterial;
				Invoke( "MaterialChange", 0.1f );
			}

			// StunState 설정
			if( mIsStun == false && mShieldObj == null && mStunDelay == false )
			{
				StunSetting( _stun );
			}

			// 방어력 감소
			float downValue = ( float )_damage;

			// _type true uses mDamageDown and false uses mMagicDamageDown. _down reduces that
			// fraction, not below 0. Example: damage 100, mDamageDown 0.3 and _down 0.1 give 100 *
			// 0.2 = 20 reduction, so 80 damage. A zero fraction means no reduction.
			if( _type == true )
			{
				if( mDamageDown != 0 )
				{
					float realDown = mDamageDown;
					if( _down > 0 )
					{
						realDown -= _down;
					}
					if( realDown < 0 )
					{
						realDown = 0;
					}
					downValue *= realDown;
					downValue = Mathf.Ceil( downValue );
				}
				else
				{
					downValue = 0;
				}
			}
			else
			{
				if( mMagicDamageDown != 0 )
				{
					float realDown = mMagicDamageDown;
					if( _down > 0 )
					{
						realDown -= _down;
					}
					if( realDown < 0 )
					{
						realDown = 0;
					}
					downValue *= realDown;
					downValue = Mathf.Ceil( downValue );
				}
				else
				{
					downValue = 0;
				}
			}

			_damage -= ( int )downValue;
			if( _damage < 0 )
			{
				_damage = 0;
			}

			// DamageState == True==> Generate Damage Label
			if( this.transform.position.x > -1.65f )
			{
				if( this.transform.position.x < 1.65f )
				{
					string damageLabel = csPlayerSecure.GetInstance().GetString( "DamageLabelState" );
					if( damageLabel == "Y" )
					{
						GameObject damageObj = null;

						if( mShieldObj == null )
						{
							if( _cri == true )
							{
								damageObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "ui/CriDamageLable", string.Empty );
							}
							else
							{
								damageObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "ui/DamageLabel", string.Empty );
							}
						}
						else
						{
							//create heal label..
							damageObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "ui/HealLabel", string.Empty );
						}

						damageObj.transform.parent = mMainController.mDamagePanel;
						damageObj.transform.localScale = new Vector3( 1f, 1f, 1f );

						damageObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
						damageObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
						damageObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
						damageObj.GetComponent<UIFollowTarget>().mOnecFollow = true;

						if( _plus > 0 )
						{
							// The extra _plus amount is shown after the damage in an NGUI color
							// tag.
							damageObj.GetComponentInChildren<UILabel>().text = _damage.ToString() + "[FF0000FF] +" + _plus.ToString();
						}
						else
						{
							damageObj.GetComponentInChildren<UILabel>().text = _damage.ToString();
						}
					}
				}
			}

			if( mShieldObj == null )
			{
				// _plus is added to the HP change even though only _damage went through the
				// reduction.
				mCurrHp -= ( _damage + _plus );
			}
			else
			{
				mCurrHp += ( _damage + _plus );
			}

			if( mCurrHp > mMaxHp )
			{
				mCurrHp = mMaxHp;
			}

			mProgressController.SetHpProgressBar( mMaxHp, mCurrHp );
			if( mCurrHp <= 0 )
			{
				// 몸체가 없으면 죽은 상태이다.
				// 상태값을 죽은 상태로 변경한다.
				mCurrHp = 0;
				if( _obj != null )
				{
					// The attacker passed in (if any) receives this unit's reward.
					_obj.GetComponent<csHeroBase>().AddMoney( mMoney );
				}
				HeroDie();
			}
		}
	}

	public void RefreshStun()
	{
		// Ends a stun and starts the three-second immunity window. The effect is destroyed, and
		// Unity's null comparison then lets StunSetting create a new one.
		mIsStun = false;
		if( IsInvoking( "DealyStun" ) == false )
		{
			Invoke( "DealyStun", 3f );
		}
		Destroy( mStunObj );
		if( mStunFindTarget == true )
		{
			FindTarget();
		}
	}

	public void DealyStun()
	{
		mStunDelay = false;
	}

	/// <summary>
	/// Also called for hits without a stun. A stun clears attacking, walking and wandering. The
	/// three-second RefreshStun is restarted on each new stun, so its timer counts from the latest
	/// stun.
	/// </summary>
	public virtual void StunSetting( bool _stun )
	{
		// StunState값 변경
		mIsStun = _stun;
		mStunDelay = mIsStun;
		if( mIsStun == true )
		{
			mIsAttack = false;
			mMoveState = false;
			mRandomMoveState = false;
			//이펙트 생성.
			if( mStunObj == null )
			{
				mStunObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "etc/Fx_Sturn", string.Empty );

				Vector3 pos = mProgressController.mHpBar.gameObject.transform.position;
				// The effect is placed 0.2 units below the HP bar.
				pos.y -= 0.2f;

				mStunObj.transform.position = pos;
			}

			mStunFindTarget = true;

			if( IsInvoking( "RefreshStun" ) == true )
			{
				CancelInvoke( "RefreshStun" );
			}
			Invoke( "RefreshStun", 3f );
		}
	}
}
