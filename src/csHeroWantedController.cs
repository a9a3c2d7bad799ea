/*
 * Drives a hero unit that fights on its own. After a one-second start delay, FindTarget uses
 * FindEnemy to choose among live enemies in the shared hero list inside a horizontal band, and the
 * hero either walks to that enemy or calls HeroAttack. HeroAttack turns to face the target, rolls
 * for a skill (offered as a button or queued through mIsSkill) and plays the attack animation.
 * AttackTiming then deals a normal hit or sends the skill to the wanted skill controller, and
 * AttackEnd schedules the next SettingAttack or a retarget. Inherited flags such as mIsPlay, mDie,
 * mMoveState, mRandomMoveState, mWhirlwindState and mIsAttack decide which of these steps run.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroWantedController : csHeroBase
{
	/// <summary>
	/// Activation waits one second. Until StartUpdate sets mIsPlay, Update and the trigger handler
	/// do nothing.
	/// </summary>
	void Start()
	{
		Invoke ("StartUpdate", 1f);
	}

	void StartUpdate()
	{
		// mIsPlay must be set before FindTarget is called, because FindTarget does nothing while
		// it is false.
		mIsPlay = true;
		FindTarget ();
	}
	
	/// <summary>
	/// Runs only while playing and alive. HeroThouch runs first, then each movement whose flag is
	/// set. The flags are checked independently, so several movements run in the same frame if
	/// several flags are set.
	/// </summary>
	void Update()
	{
		if(mIsPlay == true && mDie == false)
		{
			HeroThouch();
			if(mMoveState == true)
			{
				MoveToTartget();
			}
			if(mRandomMoveState == true)
			{
				MoveToRandom();
			}
			if(mWhirlwindState == true)
			{
				WhirlwindMove();
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(mIsPlay == true && mIsAttack == false && mDie == false)
		{
			if(other.tag == "enemy")
			{
				// When the hero is not walking and has no target, the first enemy that touches it
				// inside the band -1.71 < x < 1.71 becomes the target. The hero attacks it at
				// once, facing right if the enemy is to its right.
				if(mMoveState == false)
				{
					if(mSelectEnemy == null)
					{
						Vector3 _pos = other.gameObject.transform.position;
						if(_pos.x > -1.71f && _pos.x < 1.71f)
						{
							mSelectEnemy = other.gameObject;
							mMoveState = false;
							mRandomMoveState = false;
							if(other.gameObject.transform.position.x > transform.position.x)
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
				else
				{
					// While walking, only the chosen enemy can end the walk, and only if the walk
					// destination lies within mRange of the hero's local position. mIsAttack is
					// set before HeroAttack runs with the stored mDirection.
					if(mSelectEnemy != null)
					{
						Vector3 _pos = other.gameObject.transform.position;
						if(_pos.x > -1.71f && _pos.x < 1.71f)
						{
							if(other.gameObject == mSelectEnemy)
							{
								float _dis = Vector2.Distance(transform.localPosition, mMoveTargetPos);
								if(_dis < mRange)
								{
									mMoveState = false;
									mRandomMoveState = false;
									mIsAttack = true;
									HeroAttack(mDirection);
								}
							}
						}
					}
				}
			}
			else if(other.tag == "Wall")
			{
				// Touching a wall outside an attack drops both walk targets and retargets.
				// mMoveState is cleared first because FindTarget does nothing while it is set.
				if(mIsAttack == false)
				{
					mMoveState = false;
					mMoveTargetPos = Vector3.zero;
					mRandomMoveState = false;
					mMoveRandomPos = Vector3.zero;
					FindTarget ();
				}
			}
		}
	}

	/// <summary>
	/// Faces the target by setting the y rotation to 0 or 180. It then walks toward the target, or
	/// rolls a skill and plays the attack animation if the target is close enough. A dead target
	/// triggers a retarget half a second later.
	/// </summary>
	public override void HeroAttack(bool _direction)
	{
		if(mDie == false)
		{
			if(_direction == true)
			{
				mDirection = true;
				mCurrentDir = true;
				transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			}
			else
			{
				mDirection = false;
				mCurrentDir = false;
				transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			}
			if(mSelectEnemy != null)
			{
				if(mSelectEnemy.GetComponent<csHeroBase>().mDie == false)
				{
					// Distance is horizontal only, because the target's y is replaced by the
					// hero's. A target 0.5 to the left and 2 above counts as in range when mRange
					// is 1.
					Vector2 _pos = (Vector2)mSelectEnemy.transform.position;
					_pos.y = transform.position.y;
					float _dis = Vector2.Distance(_pos, transform.position);
					if(_dis > mRange)
					{
						// Out of range, the hero walks to the target point at its own height
						// instead of attacking. Clearing mIsAttack lets the trigger handler end
						// the walk.
						mMoveTargetPos = (Vector3)_pos;
						mMoveState = true;
						mIsAttack = false;
					}
					else
					{
						// When the stored Boss_Skill_7 value is "Y", no skill is rolled, but the
						// attack below still plays.
						string _bool13 = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
						if(_bool13 != "Y")
						{
							string _autoState = csPlayerSecure.GetInstance().GetString("SkillAutoState");
							// The roll is an integer from 0 to 99 held as a float. With _per at
							// 30, rolls 0 to 29 succeed, which is 30 of 100. A zero mSkillPer
							// stays zero even when mAllSkillPerAdd is positive, so no skill can
							// fire.
							float _randValue = Random.Range(0, 100);
							float _per = mSkillPer;
							if(_per != 0f)
							{
								if(mAllSkillPerAdd > 0f)
								{
									_per += mAllSkillPerAdd;
								}
							}
							if(_randValue < _per)
							{
								// Manual path: unless auto mode is "Y" or mWantedState is set, a
								// successful roll spawns a skill button instead of casting, with
								// this hero as its listener. The button is suppressed during a
								// whirlwind, for Skill_25 to Skill_29, or while a button already
								// exists.
								if(_autoState != "Y" && mWantedState == false) 
								{
									if(mWhirlwindState == false && mSkillKey != "Skill_25" && mSkillKey != "Skill_26" && mSkillKey != "Skill_27" && mSkillKey != "Skill_28" && mSkillKey != "Skill_29")
									{
										if(mSkillButtonObj == null)
										{
											// _bool holds each key's precondition. Skill_4 needs
											// no live healing field, Skill_33 needs mTinaShield,
											// Skill_42 needs mAttackPlusAdd at or below zero, and
											// Skill_46 needs mSkillSpeedUpState. Any other key
											// qualifies.
											bool _bool = false;
											if(mSkillKey == "Skill_4")
											{
												if(mHealingFieldObj == null)
												{
													_bool = true;
												}
											}
											else if(mSkillKey == "Skill_33")
											{
												if(mTinaShield == true)
												{
													_bool = true;
												}
											}
											else if(mSkillKey == "Skill_42")
											{
												if(mAttackPlusAdd <= 0)
												{
													_bool = true;
												}
											}
											else if(mSkillKey == "Skill_46")
											{
												if(mSkillSpeedUpState == true)
												{
													_bool = true;
												}
											}
											else
											{
												_bool = true;
											}
											if(_bool == true)
											{
												if(mAngelSkillOff == false)
												{
													GameObject _sObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SkillButton", string.Empty);
													// The button is parented to the centre anchor.
													// UIFollowTarget keeps it over mDamagePosition by
													// mapping the world camera onto the UI camera.
													_sObj.transform.parent = mMainController.mAnchor_Center;
													_sObj.transform.localScale = new Vector3(1f, 1f, 1f);
													mSkillButtonObj = _sObj;
													string _skillIcon = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillIcon");
													_sObj.GetComponent<UIButton>().normalSprite = _skillIcon;
													_sObj.GetComponent<csDefaultButtonListener>().mListener = this;
													_sObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
													_sObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
													_sObj.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
												}
											}
										}
									}
								}
								else
								{
									// Auto path: the same per-key preconditions decide mIsSkill,
									// which AttackTiming reads. Skill_25, Skill_26 and Skill_29
									// never set it here, and mAngelSkillOff blocks both paths.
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
										else if(mSkillKey == "Skill_25" || mSkillKey == "Skill_26" || mSkillKey == "Skill_29")
										{
											//Nothing..
										}
										else
										{
											mIsSkill = true;
										}
										// Skill_10 runs the animator at four times speed for its
										// repeated swings. AttackEnd later restores the speed to 1
										// or 2.
										if(mSkillKey == "Skill_10")
										{
											mAnimation.mAnimator.speed = 4f;
										}
									}
								}
							}
						}
						mIsAttack = true;
						mAnimation.PlayAttack();
					}
				}
				else
				{
					// When the target is dead, targeting is retried after half a second instead of
					// attacking.
					Invoke ("FindTarget", 0.5f);
				}
			}
		}
	}

	/// <summary>
	/// Applies the hit prepared by HeroAttack. With a target, it deals a normal hit unless mIsSkill
	/// is set; with no target, only a queued skill is cast. A Boss_Skill_7 value of "Y" turns a
	/// queued skill into a normal attack and resets the repeat counter.
	/// </summary>
	public override void AttackTiming()
	{
		if(mDie == false)
		{
			if(mSelectEnemy != null)
			{
				if(mIsSkill == false)
				{
					HeroNormalAttack();
				}
				else
				{
					string _bool13 = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
					if(_bool13 != "Y")
					{
						// The activation sound, map animation and start effect play only on the
						// first swing. Later Skill_10 swings have mCurrentAgainAttack above zero.
						if(mCurrentAgainAttack == 0)
						{
							csBGMManager.PlayEffect("Sound_1_01_skill_activate");
							mMainController.mWantedController.mMapAnim.SetTrigger("Skill");
							GameObject _effObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);
							_effObj.transform.position = transform.position;
						}
						// Crit chance is mCri plus any positive global adds, rolled as a float
						// from 0 to 100. The crit multiplier is 1.5 plus mAllCriValueAdd,
						// truncated to int: mAttack 100 with an add of 0.5 gives 200.
						bool _cri = false;
						float _randValue = Random.Range(0f, 100f);
						int _attV = mAttack;
						float _value = 1.5f;
						float _criPer = mCri;
						if(mAllCriAdd > 0)
						{
							_criPer += mAllCriAdd;
						}
						if(mAllCriAddSkill > 0)
						{
							_criPer += mAllCriAddSkill;
						}
						if(_randValue < _criPer)
						{
							if(mAllCriValueAdd > 0)
							{
								_value += mAllCriValueAdd;
							}
							_cri = true;
							_attV = (int)((float)_attV * _value);
						}
						// Bonuses are added after the crit multiplier. AttackDamageSetting scales
						// them from the base mAttack, so the crit does not multiply them.
						_attV = AttackDamageSetting(_attV);
						int _add = AddDamage();
						// mIsSkill is cleared before dispatch, so the next AttackTiming deals a
						// normal hit unless something sets the flag again.
						mIsSkill = false;
						if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
						{
							// Picks the living non-enemy with the lowest current/max HP ratio.
							// Index 0 is the starting pick, and entry i replaces it when i
							// qualifies and either has a lower ratio or the current pick does not
							// qualify. With ratios 0.9, 0.4 (an enemy) and 0.6, the pick is index
							// 2.
							List<GameObject> _list = mMainController.mWantedController.mHeroObj;
							int _clickIndex = 0;
							for(int i = 1; i < _list.Count; i++)
							{
								int _maxHp = _list[i].GetComponent<csHeroBase>().mMaxHp;
								int _hp = _list[i].GetComponent<csHeroBase>().mCurrHp;
								int _maxHp2 = _list[_clickIndex].GetComponent<csHeroBase>().mMaxHp;
								int _hp2 = _list[_clickIndex].GetComponent<csHeroBase>().mCurrHp;
								float _per = (float)_hp / (float)_maxHp;
								float _per2 = (float)_hp2 / (float)_maxHp2;
								if((_per < _per2 || IsHealTarget(_list[_clickIndex]) == false) && IsHealTarget(_list[i]) == true)
								{
									_clickIndex = i;
								}
							}
							mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, _list[_clickIndex], _attV, mHealerHealAdd, null);
						}
						else if(mSkillKey == "Skill_4")
						{
							List<GameObject> _list = mMainController.mWantedController.mHeroObj;
							int _clickIndex = 0;
							for(int i = 1; i < _list.Count; i++)
							{
								int _maxHp = _list[i].GetComponent<csHeroBase>().mMaxHp;
								int _hp = _list[i].GetComponent<csHeroBase>().mCurrHp;
								int _maxHp2 = _list[_clickIndex].GetComponent<csHeroBase>().mMaxHp;
								int _hp2 = _list[_clickIndex].GetComponent<csHeroBase>().mCurrHp;
								float _per = (float)_hp / (float)_maxHp;
								float _per2 = (float)_hp2 / (float)_maxHp2;
								if((_per < _per2 || IsHealTarget(_list[_clickIndex]) == false) && IsHealTarget(_list[i]) == true)
								{
									_clickIndex = i;
								}
							}
							// Uses the same selection, but Skill_4 passes this hero as the final
							// argument, unlike Skill_1 to Skill_3.
							mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, _list[_clickIndex], _attV, mHealerHealAdd, this);
						}
						else if(mSkillKey == "Skill_37")
						{
							// Skill_37 passes no single target.
							mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, null, _attV, mHealerHealAdd, null);
						}
						else if(mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mWantedSkillController.ActionSkillBash(mSkillKey, mCurrentDir, mSelectEnemy, gameObject, _attV, _cri, _add);
						}
						else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
						{
							// Only Skill_23 carries the mDarkThunderAdd bonus.
							if(mSkillKey != "Skill_23")
							{
								mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _attV, gameObject, null, _cri, true, _add, 0f, false);
							}
							else
							{
								mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _attV, gameObject, null, _cri, true, _add, mDarkThunderAdd, false);
							}
						}
						else if(mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11")
						{
							// Each sword aura key takes its own bonus; Skill_8 keeps 0.
							float _swordValue = 0f;
							if(mSkillKey == "Skill_9")
							{
								_swordValue = mDarkSwordAuraAdd;
							}
							else if(mSkillKey == "Skill_10")
							{
								_swordValue = mAgainSwordAuraAdd;
							}
							else if(mSkillKey == "Skill_11")
							{
								_swordValue = mLightSwordAuraAdd;
							}
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mWantedSkillController.ActionSkillSwordAura(mSkillKey, mCurrentDir, gameObject, _attV, _cri, _add, _swordValue, false);
							if(mSkillKey == "Skill_10")
							{
								// Counts Skill_10 swings. AttackEnd replays the attack until this
								// count reaches mMaxAgainAttack.
								mCurrentAgainAttack++;
							}
						}
						else if(mSkillKey == "Skill_27" || mSkillKey == "Skill_28")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mWantedSkillController.ActionSkillEtc(mSkillKey, _attV, gameObject, _cri, mSelectEnemy, 0);
						}
						else if(mSkillKey == "Skill_12" || mSkillKey == "Skill_13")
						{
							//Whirl..
							csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
							// SkillPer from the skill XML is a percentage, turned into a whole
							// multiplier by rounding up. 150 becomes 1.5 and then 2, so the damage
							// is twice _attV; 250 becomes 3.
							float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillPer"));
							_per *= 0.01f;
							_per = Mathf.Ceil(_per);
							// The whirlwind is parented to the hero and the hero image is hidden.
							// mWhirlwindState then blocks FindTarget and makes Update call
							// WhirlwindMove, and the attack and walk flags are cleared.
							mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind", string.Empty);
							mWhirlwindObj.transform.parent = transform;
							mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1f);
							mWhirlwindObj.transform.localPosition = Vector3.zero;
							mHeroImageObj.SetActive(false);
							int _wDamage = (int)Mathf.Ceil((float)_attV * _per);
							// mAllSkillDamageUp adds a fraction of the damage, rounded up: 200
							// damage with 0.25 adds 50.
							if(mAllSkillDamageUp > 0f)
							{
								float _damageUp = (float)(_wDamage) * mAllSkillDamageUp;
								_wDamage += (int)(Mathf.Ceil(_damageUp));
							}
							mWhirldwindPos = Vector3.zero;
							mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(_wDamage, gameObject, _cri, _add, true, false);
							mWhirlwindState = true;
							mIsAttack = false;
							mRandomMoveState = false;
							mMoveState = false;
						}
						else if(mSkillKey == "Skill_33")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mWantedSkillController.ActionShield(mSkillKey, mMainController.mWantedController.mHeroObj);
						}
						else if(mSkillKey == "Skill_40")
						{
							mMainController.mWantedSkillController.ActionSkillAggro(mSkillKey, gameObject);
						}
						else if(mSkillKey == "Skill_42")
						{
							mMainController.mWantedSkillController.ActionSkillEtc(mSkillKey, _attV, gameObject, _cri, mSelectEnemy, _add);
						}
						else if(mSkillKey == "Skill_46")
						{
							mMainController.mWantedSkillController.ActionSpeedUp(this);
						}
					}
					else
					{
						// With Boss_Skill_7 set to "Y", the queued skill and the repeat count are
						// dropped and a plain hit is dealt instead.
						mIsSkill = false;
						mCurrentAgainAttack = 0;
						HeroNormalAttack();
					}
				}
			}
			else
			{
				// Without a target, only a queued skill fires. Skill_42 and Skill_46 are not
				// dispatched here, and the magic and sword aura calls pass 0 for their bonus.
				string _bool13 = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");
				if(_bool13 != "Y")
				{
					if(mIsSkill == true)
					{
						if(mCurrentAgainAttack == 0)
						{
							mMainController.mWantedController.mMapAnim.SetTrigger("Skill");
							GameObject _effObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);
							_effObj.transform.position = transform.position;
						}
						bool _cri = false;
						float _randValue = Random.Range(0f, 100f);
						int _attV = mAttack;
						float _value = 1.5f;
						float _criPer = mCri;
						if(mAllCriAdd > 0)
						{
							_criPer += mAllCriAdd;
						}
						if(mAllCriAddSkill > 0)
						{
							_criPer += mAllCriAddSkill;
						}
						if(_randValue < _criPer)
						{
							if(mAllCriValueAdd > 0)
							{
								_value += mAllCriValueAdd;
							}
							_cri = true;
							_attV = (int)((float)_attV * _value);
						}
						_attV = AttackDamageSetting(_attV);
						int _add = AddDamage();
						mIsSkill = false;
						if(mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3")
						{
							List<GameObject> _list = mMainController.mWantedController.mHeroObj;
							int _clickIndex = 0;
							for(int i = 1; i < _list.Count; i++)
							{
								int _maxHp = _list[i].GetComponent<csHeroBase>().mMaxHp;
								int _hp = _list[i].GetComponent<csHeroBase>().mCurrHp;
								int _maxHp2 = _list[_clickIndex].GetComponent<csHeroBase>().mMaxHp;
								int _hp2 = _list[_clickIndex].GetComponent<csHeroBase>().mCurrHp;
								float _per = (float)_hp / (float)_maxHp;
								float _per2 = (float)_hp2 / (float)_maxHp2;
								if((_per < _per2 || IsHealTarget(_list[_clickIndex]) == false) && IsHealTarget(_list[i]) == true)
								{
									_clickIndex = i;
								}
							}
							mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, _list[_clickIndex], _attV, mHealerHealAdd, null);
						}
						else if(mSkillKey == "Skill_4")
						{
							List<GameObject> _list = mMainController.mWantedController.mHeroObj;
							int _clickIndex = 0;
							for(int i = 1; i < _list.Count; i++)
							{
								int _maxHp = _list[i].GetComponent<csHeroBase>().mMaxHp;
								int _hp = _list[i].GetComponent<csHeroBase>().mCurrHp;
								int _maxHp2 = _list[_clickIndex].GetComponent<csHeroBase>().mMaxHp;
								int _hp2 = _list[_clickIndex].GetComponent<csHeroBase>().mCurrHp;
								float _per = (float)_hp / (float)_maxHp;
								float _per2 = (float)_hp2 / (float)_maxHp2;
								if((_per < _per2 || IsHealTarget(_list[_clickIndex]) == false) && IsHealTarget(_list[i]) == true)
								{
									_clickIndex = i;
								}
							}
							mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, _list[_clickIndex], _attV, mHealerHealAdd, this);
						}
						else if(mSkillKey == "Skill_37")
						{
							mMainController.mWantedSkillController.ActionSkillHeal(mSkillKey, null, _attV, mHealerHealAdd, null);
						}
						else if(mSkillKey == "Skill_5" || mSkillKey == "Skill_6" || mSkillKey == "Skill_7")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mWantedSkillController.ActionSkillBash(mSkillKey, mCurrentDir, mSelectEnemy, gameObject, _attV, _cri, _add);
						}
						else if(mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mWantedSkillController.ActionSkillMagic(mSkillKey, _attV, gameObject, null, _cri, true, _add, 0f, false);
						}
						else if(mSkillKey == "Skill_8" || mSkillKey == "Skill_9" || mSkillKey == "Skill_10" || mSkillKey == "Skill_11")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mWantedSkillController.ActionSkillSwordAura(mSkillKey, mCurrentDir, gameObject, _attV, _cri, _add, 0f, false);
							if(mSkillKey == "Skill_10")
							{
								mCurrentAgainAttack++;
							}
						}
						else if(mSkillKey == "Skill_27" || mSkillKey == "Skill_28")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mWantedSkillController.ActionSkillEtc(mSkillKey, _attV, gameObject, _cri, mSelectEnemy, 0);
						}
						else if(mSkillKey == "Skill_12" || mSkillKey == "Skill_13")
						{
							//Whirl..
							csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");
							float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillPer"));
							_per *= 0.01f;
							_per = Mathf.Ceil(_per);
							mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind", string.Empty);
							mWhirlwindObj.transform.parent = transform;
							mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1f);
							mWhirlwindObj.transform.localPosition = Vector3.zero;
							mHeroImageObj.SetActive(false);
							int _wDamage = (int)Mathf.Ceil((float)_attV * _per);
							if(mAllSkillDamageUp > 0f)
							{
								float _damageUp = (float)(_wDamage) * mAllSkillDamageUp;
								_wDamage += (int)(Mathf.Ceil(_damageUp));
							}
							mWhirldwindPos = Vector3.zero;
							mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(_wDamage, gameObject, _cri, _add, true, false);
							mWhirlwindState = true;
							mIsAttack = false;
							mRandomMoveState = false;
							mMoveState = false;
						}
						else if(mSkillKey == "Skill_33")
						{
							mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
							mMainController.mWantedSkillController.ActionShield(mSkillKey, mMainController.mWantedController.mHeroObj);
						}
						else if(mSkillKey == "Skill_40")
						{
							mMainController.mWantedSkillController.ActionSkillAggro(mSkillKey, gameObject);
						}
					}
				}
				else
				{
					// Resets the same way as the targeted branch. With no target, HeroNormalAttack
					// only plays its sound.
					mIsSkill = false;
					mCurrentAgainAttack = 0;
					HeroNormalAttack();
				}
			}
		}
	}
	
	/// <summary>
	/// Rolls the crit and bonuses the same way as the skill path, adds AddDamage, rolls a stun and
	/// plays a sound chosen by mAttackType. It then calls SubHp on the target or, with splash on,
	/// on the enemies around it. With no target, nothing is hit.
	/// </summary>
	void HeroNormalAttack()
	{
		bool _cri = false;
		float _randValue = Random.Range(0f, 100f);
		int _attV = mAttack;
		float _value = 1.5f;
		float _criPer = mCri;
		if(mAllCriAdd > 0)
		{
			_criPer += mAllCriAdd;
		}
		if(mAllCriAddSkill > 0)
		{
			_criPer += mAllCriAddSkill;
		}
		if(_randValue < _criPer)
		{
			if(mAllCriValueAdd > 0)
			{
				_value += mAllCriValueAdd;
			}
			_cri = true;
			_attV = (int)((float)_attV * _value);
		}
		_attV = AttackDamageSetting(_attV);
		int _add = AddDamage();
		bool _stun = false;
		if(mStunPerAdd > 0f)
		{
			// The stun roll is an integer from 0 to 99 compared with <=, so an mStunPerAdd of 10
			// succeeds on 0 through 10, which is eleven outcomes.
			float _randValue2 = Random.Range(0, 100);
			if(_randValue2 <= mStunPerAdd)
			{
				_stun = true;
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
			csHeroBase _hB = mSelectEnemy.GetComponent<csHeroBase>();
			if(_cri == true)
			{
				// A crit also spawns a crit effect at the hero and shakes the camera.
				GameObject _effObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri", string.Empty);
				_effObj.transform.position = transform.position;
				mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
			}
			// With splash on, every unit within 0.3 of the target is hit, including the target
			// itself. Only units tagged enemy in the hero list are hit.
			if(mSwordSplashDamage == true)
			{
				List<GameObject> _list = mMainController.mWantedController.mHeroObj;
				for(int i = 0; i < _list.Count; i++)
				{
					if(_list[i] != null && _list[i].tag == "enemy")
					{
						if(mSelectEnemy != null)
						{
							float _dis = Vector2.Distance(mSelectEnemy.transform.position, _list[i].transform.position);
							if(_dis <= 0.3f)
							{
								csHeroBase _hb2 = _list[i].GetComponent<csHeroBase>();
								int _finalAtt = _attV;
								_hb2.SubHp(_finalAtt, _cri, gameObject, true, false, 0f, _stun, _add, mEnemyResistDown);
							}
						}
					}
				}
			}
			else
			{
				int _finalAtt = _attV;
				_hB.SubHp(_finalAtt, _cri, gameObject, true, false, 0f, _stun, _add, mEnemyResistDown);
			}
			// The slash effect is placed at the target after the damage, if the reference is still
			// set.
			if(mSelectEnemy != null)
			{
				GameObject _effObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultSlashEffect", string.Empty);
				_effObj.transform.position = mSelectEnemy.transform.position;
			}
		}
	}

	/// <summary>
	/// Adds flat bonuses, each equal to mAttack times a factor and rounded up. With mAttack 100,
	/// mAllAttAdd 0.25 and mDamageUp 0.5, an input of 150 becomes 150 + 25 + 50 = 225.
	/// </summary>
	int AttackDamageSetting(int _att)
	{
		int _finalAtt = _att;
		// The block is entered if either value is positive, but mAngelSkillOffValue counts only
		// while mAngelSkillOff is true.
		if(mAllAttAdd > 0f || mAngelSkillOffValue > 0f)
		{
			float _T = mAllAttAdd;
			if(mAngelSkillOff == true)
			{
				_T += mAngelSkillOffValue;
			}
			float _value = mAttack * _T;
			_value = Mathf.Ceil(_value);
			_finalAtt += (int)_value;
		}
		// The gold bonus applies only while mMoneyState is set.
		if(mMoneyState == true)
		{
			if(mAllGoldMaxAttAdd > 0f)
			{
				float _value = mAttack * mAllGoldMaxAttAdd;
				_value = Mathf.Ceil(_value);
				_finalAtt += (int)_value;
			}
		}
		if(mDamageUpSkill > 0f)
		{
			float _value = mAttack * mDamageUpSkill;
			_value = Mathf.Ceil(_value);
			_finalAtt += (int)_value;
		}
		if(mFriendAttAdd > 0)
		{
			float _value = mAttack * mFriendAttAdd;
			_value = Mathf.Ceil(_value);
			_finalAtt += (int)_value;
		}
		if(mDamageUp > 0)
		{
			float _value = mAttack * mDamageUp;
			_value = Mathf.Ceil(_value);
			_finalAtt += (int)_value;
		}
		return _finalAtt;
	}
	
	/// <summary>
	/// Schedules what follows an attack: another swing against a living target, or a retarget.
	/// </summary>
	public override void AttackEnd()
	{
		if(mDie == false)
		{
			if(mIsAgainAttack == false)
			{
				// The delay is mAttackSpeed, halved under mSkillSpeedUp: 1.2 becomes 0.6 seconds.
				float _sp = mAttackSpeed;
				if(mSkillSpeedUp == true)
				{
					_sp = _sp / 2f;
				}
				if(mSelectEnemy != null)
				{
					if(mSelectEnemy.GetComponent<csHeroBase>().mDie == false)
					{
						// The IsInvoking checks keep repeated AttackEnd calls from stacking
						// duplicate timers.
						if(IsInvoking("SettingAttack") == false)
						{
							Invoke("SettingAttack", _sp);
						}
					}
					else
					{
						if(IsInvoking("AttackEndFindTarget") == false)
						{
							Invoke ("AttackEndFindTarget", _sp);
						}
					}
				}
				else
				{
					if(IsInvoking("AttackEndFindTarget") == false)
					{
						Invoke ("AttackEndFindTarget", _sp);
					}
				}
			}
			else
			{
				// Repeat mode: Skill_10 swings again with mIsSkill set until mCurrentAgainAttack
				// reaches mMaxAgainAttack. After that, the animator speed returns to 2 under
				// mSpeedUpState or 1 otherwise, the counter resets, and a retarget is scheduled
				// after the unhalved mAttackSpeed.
				if(mSkillKey == "Skill_10")
				{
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
						if(mSpeedUpState == false)
						{
							mAnimation.mAnimator.speed = 1;
						}
						else
						{
							mAnimation.mAnimator.speed = 2f;
						}
						mCurrentAgainAttack = 0;
						if(IsInvoking("AttackEndFindTarget") == false)
						{
							Invoke ("AttackEndFindTarget", mAttackSpeed);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A heal target is any living unit not tagged enemy.
	/// </summary>
	private bool IsHealTarget(GameObject _obj)
	{
		return _obj.tag != "enemy" && _obj.GetComponent<csHeroBase>().mDie == false;
	}

	/// <summary>
	/// Retargets only when the hero is not walking. Clearing mIsAttack makes pending SettingAttack
	/// calls do nothing until HeroAttack sets the flag again.
	/// </summary>
	void AttackEndFindTarget()
	{
		if(mMoveState == false && mDie == false)
		{
			mIsAttack = false;
			FindTarget();
		}
	}

	/// <summary>
	/// Returns extra damage for one hit, which is zero unless a chance roll succeeds. The base
	/// starts at 5, grows with the Item_03 level, then grows by the Item_2_02 mastery percentage;
	/// the Item_12 level raises the chance. A positive mAttackPlusAdd scales a nonzero result.
	/// </summary>
	int AddDamage()
	{
		int _damage = 0;
		string _item12 = csCashItemInfoManager.GetInstance().GetItemCount("Item_12_Level");
		string _item3 = csCashItemInfoManager.GetInstance().GetItemCount("Item_03_Level");
		int _baseDamage = 5;
		// Item_03 at level L adds Value + Value_Add*(L-1). With Value 3, Value_Add 2 and level 4,
		// it adds 9, making the base 14.
		if(_item3 != "0")
		{
			int _level = int.Parse(_item3);
			int _value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value"));
			int _valueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value_Add"));
			_value += _valueAdd * (_level - 1);
			_baseDamage += _value;
		}
		int _mastery = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_02_Level"));
		// Mastery at level M is a percentage, Value + (M-1)*Value_Add, applied to the base and
		// rounded up. A base of 14 at 10% gains 2 (1.4 rounded up), giving 16.
		if(_mastery > 0)
		{
			int _value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value"));
			int _value2 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value_Add"));
			if(_mastery > 1)
			{
				int _add = (_mastery - 1) * _value2;
				_value += _add;
			}
			float _value3 = (float)_value * 0.01f;
			_value3 = Mathf.Ceil(_value3 / 0.01f) * 0.01f;
			float _upBase = (float)_baseDamage * _value3;
			_baseDamage += (int)(Mathf.Ceil(_upBase));
		}
		if(_item12 != "0")
		{
			int _level = int.Parse(_item12);
			int _value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value"));
			int _valueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value_Add"));
			_value += (_level - 1) * _valueAdd;
			// The chance is Value + (L-1)*Value_Add + 5, tested against an integer from 0 to 99
			// with <=. Without Item_12, the test is <= 5, which is six outcomes out of 100.
			int _randValue = Random.Range(0, 100);
			_value += 5;
			if(_randValue <= _value)
			{
				_damage = _baseDamage;
			}
		}
		else
		{
			int _randValue = Random.Range(0, 100);
			if(_randValue <= 5)
			{
				_damage = _baseDamage;
			}
		}
		if(_damage > 0)
		{
			if(mAttackPlusAdd > 0)
			{
				// mAttackPlusAdd multiplies and truncates: 16 at 1.5 gives 24.
				_damage = (int)((float)_damage * mAttackPlusAdd);
			}
		}
		return _damage;
	}

	/// <summary>
	/// The timer target scheduled by AttackEnd. While attacking, it faces and re-attacks a living
	/// target; otherwise it retargets.
	/// </summary>
	public override void SettingAttack()
	{
		if(mIsAttack == true && mDie == false)
		{
			if(mSelectEnemy != null)
			{
				if(mSelectEnemy.GetComponent<csHeroBase>().mDie == false)
				{
					if(transform.position.x < mSelectEnemy.transform.position.x)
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
	/// Adds nothing to the base movement. Update calls it every frame while mMoveState is set.
	/// </summary>
	public override void MoveToTartget()
	{
		base.MoveToTartget ();
	}
	
	/// <summary>
	/// Adds nothing to the base movement. Update calls it every frame while mRandomMoveState is
	/// set.
	/// </summary>
	public override void MoveToRandom()
	{
		base.MoveToRandom ();
	}
	
	/// <summary>
	/// Chooses a new target, but only when not whirling, playing, alive and not walking. The hero
	/// attacks at once if the target is within mRange, walks toward it if not, and starts a random
	/// walk if no candidate exists.
	/// </summary>
	public override void FindTarget()
	{
		if(mWhirlwindState == false)
		{
			if(mIsPlay == true && mDie == false)
			{
				if(mMoveState == false)
				{
					// A pending SettingAttack is cancelled so an old timer cannot attack again
					// after the target changes.
					if(IsInvoking("SettingAttack") == true)
					{
						CancelInvoke("SettingAttack");
					}
					List<GameObject> _list = mMainController.mWantedController.mHeroObj;
					List<int> _allList = new List<int>();
					List<float> _allDisList = new List<float>();
					if(_list.Count > 0)
					{
						for(int i = 0; i < _list.Count; i++)
						{
							if(_list[i] != null)
							{
								csHeroBase _cb = _list[i].GetComponent<csHeroBase>();
								if(_cb.mDie == false)
								{
									// Candidates are living units tagged enemy within 2 units of
									// the hero whose x lies strictly between -1.7 and 1.7, so a
									// unit at x = 1.7 is skipped.
									if(_list[i].tag == "enemy")
									{
										float _dis = Vector2.Distance(transform.position, _list[i].transform.position);
										if(_dis <= 2f)
										{
											if(_list[i].transform.position.x > -1.7f)
											{
												if(_list[i].transform.position.x < 1.7f)
												{
													_allList.Add (i);
													_allDisList.Add (_dis);
												}
											}
										}
									}
								}
							}
						}
					}
					if(_allList.Count > 0)
					{
						int _allIndex = 0;
						// FindEnemy returns a position in the parallel candidate lists, which
						// _allList maps back to an index in the hero list.
						int _result = FindEnemy(_allDisList, _allList, 0);
						_allIndex = _allList[_result];
						mSelectEnemy = _list[_allIndex];
						mMoveState = false;
						mRandomMoveState = false;
						float _dis = Vector2.Distance(transform.position, mSelectEnemy.transform.position);
						// Within mRange the hero attacks at once, facing the target. Otherwise it
						// walks to the target's current position, with mIsAttack cleared.
						if(_dis <= mRange)
						{
							if(mSelectEnemy.transform.position.x > transform.position.x)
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
							mIsSelectEnemyMove = true;
							mMoveTargetPos = mSelectEnemy.transform.position;
							mMoveState = true;
							mIsAttack = false;
						}
					}
					else
					{
						// With no candidate, a random walk starts once; later calls leave an
						// ongoing random walk alone.
						if(mRandomMoveState == false)
						{
							mMoveRandomPos = Vector3.zero;
							mRandomMoveState = true;
							mIsAttack = false;
						}
					}
				}
			}
		}
	}
}
