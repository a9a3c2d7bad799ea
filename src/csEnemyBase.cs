/*
 * Base behaviour for an enemy unit: it holds HP, attack and state flags, picks a hero to chase or
 * attack, takes damage and handles death. Movement runs on three shared flags, mIsMove,
 * mIsTargetMove and mIsAttack. MoveToRandom wanders and then calls FindTarget, which sets
 * mTargetObj to attack a hero in range or mMoveTargetObj to chase one; TargetToMove and
 * DistanceCheck then switch between chasing, attacking and wandering. SubHp reduces incoming
 * damage, updates HP and the bar, and at zero HP pays the hero and calls EnemyDie, which reports
 * to the main controller or the dragon map controller. Timed behaviour such as HP regeneration,
 * stun recovery, boss skill sounds and thunder is scheduled with Invoke by method name, so
 * renaming those methods silently stops their timers.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Most methods are virtual so subclasses can replace single steps. Public fields are serialized by
/// Unity, so they can be set in the Inspector as well as by other scripts.
/// </summary>
public class csEnemyBase : MonoBehaviour {
	public csDragonMapController mDragonMapController;
	public Camera mUiCam;
	public Camera mMainCam;
	public SpriteRenderer mSprite;
	public bool mIsPlay;
	public csMainGameController mMainController;
	public GameObject mTargetObj;
	public GameObject mMoveTargetObj;
	public GameObject mHpBarPos;
	public GameObject mDamagePos;
	public csEnemyAnimation mAnimation;
	public Animator mCastleAnim;
	/// <summary>
	/// The sprite's own material, captured once in Start and restored by MaterialChange after each
	/// hit flash.
	/// </summary>
	Material mDefaultMaterial;
	Material mHitMaterial;
	/// <summary>
	/// Set while a hit flash is showing, so further hits during the 0.1 s flash do not schedule
	/// extra restores.
	/// </summary>
	bool mMaterialChange;
	/// <summary>
	/// Vector3.zero means no destination is chosen. MoveToRandom picks a new point when it sees
	/// zero and resets it to zero on arrival.
	/// </summary>
	protected Vector3 mMoveRandomPos = Vector3.zero; // 이동할 랜덤좌표
	public csHeroProgressBarController mHpBar; // HP바 리모콘
	/// <summary>
	/// Attack distance. FindTarget considers heroes up to three times this distance.
	/// </summary>
	public float mRange; // 보스및 엔트의 타겟 팔로우 범위체크 함수
	public bool mIsMove = true; // 이동조건 체크
	public bool mIsTargetMove = false; // 목표로 이동하는 조건
	public bool mIsAttack = false; // 목표공격 조건 체크
	/// <summary>
	/// Always set together with mCurrDir; KnockBackMove reads mCurrDir to push the enemy away from
	/// the way it faces.
	/// </summary>
	public bool mDirection = false; // 이동방향 체크  true 우측  false 좌측
	public bool mCurrDir = false;
	public float mMoveSpeed; // 이동 속도 타겟이동에도 사용
	public float mAttackSpeed = 1f;
	public int mAttack; // 공격력
	public int mMaxHp; // 최대 Hp
	public int mCurrHp; // 현재 Hp
	public int mMoney; // 잡혔을 연골이
	public bool mDieState = false; // 적 사망 조건
	public bool mIsBoss = false;
	public bool mIsMiddleBoss = false;
	public bool mIsNotMove = false; // 따라가지 않고 고정된 공격을 하는 조건
	public bool mIsGold = false; // 적 구매 여부
	public bool mIsCastle = false; // 적 성체 여부
	public bool mIsOre = false; // 연골이 여부
	public bool mIsDragon = false;
	public float mCri; // 크리티컬 확률
	public bool mIsAgainAttack = false; // 연속 공격 조건
	public int mMaxAgainAttack; // 최대 연속 공격 카운트
	public int mCurrentAgainAttack; // 현재 연속 공격 카운트

	public bool mIsDevilStage = false; // 악마맵 인지 체크
	public int mSkillPer;
	public bool mIsSkill;
	public bool mIsKnockBack = false;
	public bool mIsCastleMode = false; // 성지 모드 인지 체크
	public bool mIsArrow;
	public bool mIsStun = false; // 스턴 체크
	/// <summary>
	/// Blocks a new stun while set. Non-bosses clear it as soon as the stun ends; bosses keep it 3
	/// s longer through DealyStun.
	/// </summary>
	public bool mStunDelay = false; // 스턴 딜레이 (보스 및 중간보스에게만 사용)
	public bool mIsEntAttack;
	public GameObject mStunObj;
	public bool mIsWaveStage;
	/// <summary>
	/// Fraction of physical damage removed in SubHp (mMagicDamageDown does the same for magic);
	/// zero means nothing is removed.
	/// </summary>
	public float mDamageDown;
	public float mMagicDamageDown;
	public bool mIsHeaven;
	public string mSkillKey = string.Empty;
	public bool mIsKnockBackState = true; // 넉백 가능 상태 체크
	/// <summary>
	/// Distance in world units that a knockback pushes the enemy.
	/// </summary>
	public float mKnockBackValue = 0.2f;
	/// <summary>
	/// Knockback destination. Vector3.zero means none is set, so it is computed once per knockback
	/// and cleared in KnockBackMoveEnd.
	/// </summary>
	Vector3 mKnockBackMove = Vector3.zero;
	public string mAttackType = string.Empty;
	public string mEnemyType = string.Empty;
	public string mAttackCount = string.Empty;
	public string mEnemyKey = string.Empty;

	public GameObject mShieldPos;
	public GameObject mShieldObj;

	/// <summary>
	/// Number of thunder strikes already fired; SkillThunder stops rescheduling once it reaches 8.
	/// </summary>
	public int mThunderCount;

	public bool mStunFindTarget = true; // 기절 해지 후 타겟 찾을 건지 체크
	/// <summary>
	/// Shared by both boss skill sound loops, so BossSkill resets them before starting either loop.
	/// </summary>
	public int mSoundMaxCount;
	public int mSoundCount;

	public bool mHalloweenBoss;
	public bool mChristmasBoss;
	public bool mNewYearBoss;
	// Use this for initialization
	public virtual void Start () {
		if (mSprite != null) {
			// Cached before any hit can swap the material, so the restore always returns to the
			// sprite's own material.
			mDefaultMaterial = mSprite.material;
		}
		mHitMaterial = Resources.Load("Material/HitMaterial_Default", typeof(Material)) as Material;
		// Castles, gold enemies and ore are never switched to mIsPlay here; all other enemies wait
		// 0.5 s before PlayStart.
		if (!mIsCastle && !mIsGold && !mIsOre) {
			Invoke("PlayStart", 0.5f);
		}
		// On the devil stage, regeneration starts 5 s after spawn and then keeps rescheduling
		// itself.
		if (mIsDevilStage) {
			Invoke("DavilRefreshHp", 5f);
		}
	}
	/// <summary>
	/// Heals 5% of max HP, or 2% when mIsHeaven, rounded up, every 5 s. For example, mMaxHp 1000
	/// heals 50 (20 in heaven), and mMaxHp 30 in heaven gives 0.6, which rounds up to 1. It
	/// reschedules itself whatever the HP, so it runs for the life of the object.
	/// </summary>
	void DavilRefreshHp() {
		if (mCurrHp < mMaxHp) {
			float value = 0.05f;
			if (mIsHeaven) {
				value = 0.02f;
			}
			float addValue = mMaxHp * value;
			addValue = Mathf.Ceil(addValue);
			mCurrHp += (int)addValue;
			if (mCurrHp > mMaxHp) {
				mCurrHp = mMaxHp;
			}
			mHpBar.SetHpProgressBar(mMaxHp, mCurrHp);
		} else {
			mCurrHp = mMaxHp;
		}
		Invoke("DavilRefreshHp", 5f);
	}
	// 진짜 시작 
	void PlayStart () {
		mIsPlay = true;
	}

	// 적(보스,포탈,성체) 사망
	public virtual void EnemyDestroy () {
		// The HP bar is a separate object, so it has to be destroyed on its own.
		if(mHpBar != null) {
			Destroy(mHpBar.gameObject);
		}
		// When ore dies, the controller's ore reference is cleared before CreateOreSetting runs.
		if (mIsOre) {
			mMainController.mEnemyCreateController.mOreObj = null;
			mMainController.mEnemyCreateController.CreateOreSetting();
		}
		Destroy(this.gameObject);
	}

	// 적 사망
	public virtual void EnemyDie (bool _controller = false) {
		// The mDieState guard applies only to ordinary enemies, so a second call does nothing for
		// them. Castles and dragons go to their own branches below.
		if (!mDieState && !mIsCastle && !mIsDragon) {
			if (mIsBoss && IsInvoking("RefreshHp")) {
				CancelInvoke("RefreshHp");
			}
			mDieState = true;
			// Dying while stunned cancels the pending recovery and runs it now with target search
			// turned off. This removes the stun effect without a dead enemy looking for a new
			// target.
			if (mIsStun) {
				if (IsInvoking("RefreshStun")) {
					CancelInvoke("RefreshStun");
				}
				mStunFindTarget = false;
				RefreshStun();
			}
			mIsMove = false;
			mIsTargetMove = false;
			// Only the branch without an animation component schedules EnemyDestroy here; the
			// other branch just fires the Die trigger.
			if (mAnimation != null) {
				mAnimation.mAnimator.SetTrigger("Die");
			} else {
				Invoke("EnemyDestroy", 0.5f);
			}
			// 콘트롤러 쪽에서 해당 함수를 부르는 곳에서는 EnemyDie(bool형)이나 
			// 그렇지 않은 곳에서는 EnemyDie()로 호출함 따라서 외부에서 호출되는 경우 bool이 없으므로 false로 호출되어
			// 콘트롤러에 다시 요청함 (반복문 문제 및 중복실행 문제)
			if (!_controller) {
				mMainController.EnemyDie(this.gameObject);
			}
			// A boss death clears the map 7 silence flag that the boss cast.
			if (mIsBoss) {
				csPlayerSecure.GetInstance().SetString("Boss_Skill_7", "N");
				mMainController.mEnemyCreateController.BossSkillSilenceEnd();
			}
		} else if (mIsCastle) {
			mDieState = true;
			mMainController.EnemyDie(this.gameObject);
		} else if (mIsDragon) {
			mDieState = true;
			mDragonMapController.DragonDie();
		}
	}
	// 지정된 위치로 이동하는 함수 
	public virtual void MoveToRandom () {
		// Picks x in [-1.4, 1.4], or in [-1, 1.4] on a wave stage, and keeps the current y, so
		// wandering is only horizontal.
		if (mMoveRandomPos == Vector3.zero) {
			float randomX = 0;
			// mWaveStage 조건은 영지모드 스테이지 조건 값
			if (!mIsWaveStage) {
				randomX = Random.Range(-1.4f, 1.4f);
			} else {
				randomX = Random.Range(-1f, 1.4f);
			}
			mMoveRandomPos = new Vector3(randomX, transform.position.y, 0);
		}
		if (mMoveRandomPos.x > transform.position.x) {
			mDirection = true;
			mCurrDir = true;
			// A Y rotation of 0 faces right and 180 faces left, which mirrors the sprite.
			transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		} else {
			mDirection = false;
			mCurrDir = false;
			transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		}
		if (mAnimation != null) {
			if (mAnimation.mState != "Move") {
				mAnimation.PlayMove();
			}
		}
		// Wander speed is fixed at 0.1 units per second unless mMoveSpeed is zero, which freezes
		// it. At 60 fps that is about 0.0017 units per frame, so crossing 1 unit takes 10 s.
		float speed = 0.1f;
		if (mMoveSpeed == 0) {
			speed = 0f;
		}
		Vector2 moveSpot = Vector2.MoveTowards(new Vector3(transform.localPosition.x, transform.localPosition.y), mMoveRandomPos, Time.deltaTime * speed);
		transform.localPosition = new Vector3(moveSpot.x, moveSpot.y, 0f);
		float distance = Vector2.Distance(transform.position, mMoveRandomPos);
		// Arrival within 0.01 units clears the destination, so the next call picks a new random
		// point.
		if (distance < 0.01f) {
			mMoveRandomPos = Vector3.zero;
		}
		// Clearing mIsMove lets FindTarget decide the next state. It sets mIsMove back to true
		// when no hero is found and no chase target exists.
		mIsMove = false;
		FindTarget();
	}
	// 목표를 따라가는 함수
	public virtual void TargetToMove () {
		if (mMoveTargetObj != null) {
			Vector3 targetPos = mMoveTargetObj.transform.position;
			targetPos.y = transform.position.y;
			if (targetPos.x > transform.position.x) {
				mDirection = true;
				mCurrDir = true;
				transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			} else {
				mDirection = false;
				mCurrDir = false;
				transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			}
			// Chase speed is mMoveSpeed units per second in world space, unlike the fixed wander
			// speed.
			Vector2 moveSpot = Vector2.MoveTowards(new Vector3(transform.position.x, transform.position.y), targetPos, Time.deltaTime * mMoveSpeed);
			transform.position = new Vector3(moveSpot.x, moveSpot.y, 0f);
			float distance = Vector2.Distance(transform.position, targetPos);
			if (transform.position.x > -1.67f) {
				if (transform.position.x < 1.67f) {
					if (distance < mRange) {
						// Boss regeneration is cancelled whenever the boss starts attacking, and
						// rescheduled 3 s after it loses its target.
						if (mIsBoss && IsInvoking("RefreshHp")) {
							CancelInvoke("RefreshHp");
						}
						mTargetObj = mMoveTargetObj;
						mIsTargetMove = false;
						mIsMove = false;
						mIsAttack = true;
						// 공격 -> 투사체 생성
						if (mAnimation != null) {
							mAnimation.PlayAttack(mAttackCount);
						}
					}
				}
			}
		} else {
			// A destroyed chase target compares equal to null in Unity, so this branch also resets
			// the enemy to wandering when the hero has died.
			if (mIsBoss && !IsInvoking("RefreshHp")) {
				Invoke("RefreshHp", 3f);
			}
			mMoveTargetObj = null;
			mTargetObj = null;
			mIsTargetMove = false;
			mIsMove = true;
		}
	}
	// 공격 당하고 넉백 무브하는 함수
	public virtual void KnockBackMove () {
		if (mCurrDir) {
			if (mKnockBackMove == Vector3.zero) {
				mKnockBackMove = new Vector3(transform.position.x - mKnockBackValue, transform.position.y, transform.position.z);
				if (mAnimation != null) {
					mAnimation.PlayMove();
				}
			}
		} else {
			if (mKnockBackMove == Vector3.zero) {
				mKnockBackMove = new Vector3(transform.position.x + mKnockBackValue, transform.position.y, transform.position.z);
				if (mAnimation != null) {
					mAnimation.PlayMove();
				}
			}
		}
		// iTween calls KnockBackMoveEnd by name when the move finishes; it moves at mMoveSpeed +
		// 0.5 with ease-out.
		iTween.MoveTo(this.gameObject, iTween.Hash("x", mKnockBackMove.x, "Speed", mMoveSpeed + 0.5f, "easetype", iTween.EaseType.easeOutSine, 
                    				   		"oncomplete", "KnockBackMoveEnd", "oncompletetarget", this.gameObject));
	}
	// 넉백 이동이 끝났는지 체크
	void KnockBackMoveEnd () {
		mIsKnockBack = false;
		mKnockBackMove = Vector3.zero;
		if (mTargetObj == null) {
			FindTarget();
		} else {
			mMoveTargetObj = mTargetObj;
			mIsTargetMove = true;
		}
	}
	// 타겟 조건에 들면 멈추고 적으로 ㄱㄱ
	public virtual void FindTarget () {
		if (!mDieState) {
			List<GameObject> heroObj = new List<GameObject>();
			if (mMainController.mEnemyCreateController.mHeroObj.Count > 0) {
				// This holds a reference to the controller's own list, not a copy.
				heroObj = mMainController.mEnemyCreateController.mHeroObj;
			}
			if (heroObj.Count > 0) {
				int index = 0;
				// The best distance starts at 1. The first hero is taken whenever it is within 3 ×
				// mRange, but any later hero only wins if it is nearer than 1 and than the earlier
				// pick. With mRange 0.5 and distances [1.2, 0.8], index 0 is taken first and then
				// replaced by index 1. With [out of range, 1.3], nothing is picked.
				float distance = 1f;
				bool findFlag = false;
				for (int i = 0; i < heroObj.Count; i++) {
					if (heroObj[i] != null) {
						csHeroBase heroObjVal = heroObj[i].GetComponent<csHeroBase>();
						// 무적 체크 추가
						if (heroObjVal.mSkillKey_1 != "Skill_29" && heroObjVal.mSkillKey_2 != "Skill_29") {
							float distanceVal = Vector2.Distance(transform.position, heroObj[i].transform.position);
							if (distanceVal <= mRange * 3f) {
								if (i != 0) {
									if (distance > distanceVal) {
										distance = distanceVal;
										index = i;
										findFlag = true;
									}
								} else {
									distance = distanceVal;
									index = i;
									findFlag = true;
								}
							}
						} else {
							// 영지모드에서는 타게팅 대상이 무적일 경우도 타게팅 할 수 있게 적용
							if (mIsCastleMode) {
								float distanceVal = Vector2.Distance(transform.position, heroObj[i].transform.position);
								if (distanceVal <= mRange * 3f) {
									if (i != 0) {
										if (distance > distanceVal) {
											distance = distanceVal;
											index = i;
											findFlag = true;
										}
									} else {
										distance = distanceVal;
										index = i;
										findFlag = true;
									}
								}
							}
						}
					}
				}


				// 크리스마스 맵 보스는 따라가지 못하게 수정
				if (mChristmasBoss) {
					findFlag = false;
					mMoveTargetObj = null;
				}
				// With no hero found, an enemy that is already wandering is left alone. Otherwise
				// it either goes back to wandering or keeps chasing its existing move target.
				if (!findFlag) {
					if (!mIsMove) {
						if (mMoveTargetObj == null) {
							if (mIsBoss && !IsInvoking("RefreshHp")) {
								Invoke("RefreshHp", 3f);
							}
							mIsAttack = false;
							mIsMove = true;
							mIsTargetMove = false;
							mTargetObj = null;
							mMoveTargetObj = null;
						} else {
							mIsTargetMove = true;
							if (mAnimation != null) {
								if (mAnimation.mState != "Move") {
									mAnimation.PlayMove();
								}
							}
						}
					}
				} else { // 범위 안에 들어서 쳐보기로 함..
					if (transform.position.x > -1.67f) {
						if (transform.position.x < 1.67f) {
							float distanceVal = Vector2.Distance(transform.position, heroObj[index].transform.position);
							if (distanceVal <= mRange) {
								if (mIsBoss && IsInvoking("RefreshHp")) {
									CancelInvoke("RefreshHp");
								}
								mTargetObj = heroObj[index];
								mIsAttack = true;
								mIsMove = false;
								mIsTargetMove = false;
								// 타겟 공격 -> 투사체 생성
								if (mAnimation != null) {
									mAnimation.PlayAttack(mAttackCount);
								}
							} else {
								// An existing chase target is kept; the nearest hero only becomes
								// the chase target when none is set.
								if (mMoveTargetObj == null) {
									mIsAttack = false;
									mMoveTargetObj = heroObj[index];
								}
								mIsTargetMove = true;
								if (mAnimation != null) {
									if (mAnimation.mState != "Move") {
										mAnimation.PlayMove();
									}
								}
							}
						} else {
							if (mIsBoss && !IsInvoking("RefreshHp")) {
								Invoke("RefreshHp", 3f);
							}
							if (mMoveTargetObj == null) {
								mIsAttack = false;
								mMoveTargetObj = heroObj[index];
							}
							mIsTargetMove = true;
							if (mAnimation != null) {
								if (mAnimation.mState != "Move") {
									mAnimation.PlayMove();
								}
							}
						}
					} else {
						if (mIsBoss && !IsInvoking("RefreshHp")) {
							Invoke("RefreshHp", 3f);
						}
						if (mMoveTargetObj == null) {
							mIsAttack = false;
							mMoveTargetObj = heroObj[index];
						}
						mIsTargetMove = true;
						if (mAnimation != null) {
							if (mAnimation.mState != "Move") {
								mAnimation.PlayMove();
							}
						}
					}
				}
			} else {
				if (mMoveTargetObj == null) {
					if (mIsBoss && !IsInvoking("RefreshHp")) {
						Invoke("RefreshHp", 3f);
					}
					mIsAttack = false;
					mIsMove = true;
					mIsTargetMove = false;
					mTargetObj = null;
					mMoveTargetObj = null;
				} else {
					mIsTargetMove = true;
					if (mAnimation != null) {
						if (mAnimation.mState != "Move") {
							mAnimation.PlayMove();
						}
					}
				}
			}
		}
	}
	// 목표 거리 체크
	public virtual void DistanceCheck () {
		// Any current target stops boss regeneration. Regeneration resumes 3 s after the target is
		// lost, in the else branch below.
		if (mTargetObj != null) {
			if (mIsBoss && IsInvoking("RefreshHp")) {
				CancelInvoke("RefreshHp");
			}
			Vector2 targetPos = mTargetObj.transform.position;
			// Only horizontal distance counts, because y is taken from the enemy itself.
			targetPos.y = transform.position.y;
			float distance = Vector2.Distance(transform.position, targetPos);
			if (targetPos.x > transform.position.x) {
				mDirection = true;
				mCurrDir = true;
				transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			} else {
				mDirection = false;
				mCurrDir = false;
				transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			}
			if (transform.position.x > -1.67f) {
				if (transform.position.x < 1.67f) {
					// When out of range, mIsNotMove enemies drop the target and go back to
					// wandering with a fresh random point, while others chase it. The two fallback
					// branches below repeat this logic, so a change must be made in all three
					// places.
					if (distance >= mRange) {
						if (mIsNotMove) {
							mIsMove = true;
							mIsAttack = false;
							mTargetObj = null;
							mMoveRandomPos = Vector3.zero;
						} else {
							mIsAttack = false;
							mIsMove = false;
							mMoveTargetObj = mTargetObj;
							mIsTargetMove = true;
							if (mAnimation != null) {
								if (mAnimation.mState != "Move") {
									mAnimation.PlayMove();
								}
							}
						}
					} else { // 공격 -> 투사체 생성
						// Still in range, so the attack animation is replayed with no state
						// change.
						if (mAnimation != null) {
							mAnimation.PlayAttack(mAttackCount);
						}
					}
				} else {
					if (mIsNotMove) {
						mIsMove = true;
						mIsAttack = false;
						mTargetObj = null;
						mMoveRandomPos = Vector3.zero;
					} else {
						mIsAttack = false;
						mIsMove = false;
						mMoveTargetObj = mTargetObj;
						mIsTargetMove = true;
						if (mAnimation != null) {
							if (mAnimation.mState != "Move") {
								mAnimation.PlayMove();
							}
						}
					}
				}
			} else {
				if (mIsNotMove) {
					mIsMove = true;
					mIsAttack = false;
					mTargetObj = null;
					mMoveRandomPos = Vector3.zero;
				} else {
					mIsAttack = false;
					mIsMove = false;
					mMoveTargetObj = mTargetObj;
					mIsTargetMove = true;
					if (mAnimation != null) {
						if (mAnimation.mState != "Move") {
							mAnimation.PlayMove();
						}
					}
				}
			}
		} else {
			mIsAttack = false;
			FindTarget();
			if (mIsBoss && !IsInvoking("RefreshHp")) {
				Invoke("RefreshHp", 3f);
			}
		}
	}

	/// <summary>
	/// Called by Invoke 0.1 s after a hit to end the flash.
	/// </summary>
	void MaterialChange () {
		mMaterialChange = false;
		mSprite.material = mDefaultMaterial;
	}
	// 체력 감소 
	public virtual int SubHp (int _damage, GameObject _obj, bool _type, bool _cri = false, 
							  bool _knockback = false, float _knockvalue = 0.2f, bool _stun = false,
							  int _plus = 0, float _down = 0f) {
		if (!mDieState) {
			if (!mMaterialChange) {
				if (!mIsCastle) {
					if (mSprite != null) {
						mMaterialChange = true;
						mSprite.material = mHitMaterial;
						Invoke("MaterialChange", 0.1f);
					}
				}
			}
			if (_knockback) {
				// Bosses, middle bosses, gold, castle and fixed-position enemies never get knocked
				// back, and neither does an enemy already in a knockback.
				if (!mIsBoss && !mIsMiddleBoss && !mIsGold && !mIsKnockBack && !mIsCastle && !mIsNotMove && mIsKnockBackState) {
					mIsAttack = false;
					mIsKnockBack = true;
					mIsMove = false;
					mIsTargetMove = false;
					KnockBackMove();
				}
			}
			// StunSetting(false) is reached only when both flags are already false, so in practice
			// only a hit with _stun true changes anything here.
			if (!mIsStun && mShieldObj == null && !mStunDelay) {
				StunSetting(_stun);
			}
			
			// cutHp is the amount removed from the damage, not the damage that remains.
			float cutHp = _damage;
			
			// 방어력 데미지
			if (_type) {
				if (mDamageDown != 0) {
					float downValue = mDamageDown;
					// Armour reduction (_down) lowers the defence fraction, floored at zero. For
					// example, damage 100, mDamageDown 0.3 and _down 0.1 remove ceil(100 × 0.2) =
					// 20, leaving 80. With _down 0.5, nothing is removed.
					if (_down > 0) {
						downValue -= _down;
					}
					if (downValue < 0) {
						downValue = 0;
					}
					cutHp *= downValue;
					cutHp = Mathf.Ceil(cutHp);
				} else {
					cutHp = 0;
				}
			} else { // 마법 데미지
				if (mMagicDamageDown != 0) {
					float downValue = mMagicDamageDown;
					if (_down > 0) {
						downValue -= _down;
					}
					if (downValue < 0) {
						downValue = 0;
					}
					cutHp *= downValue;
					cutHp = Mathf.Ceil(cutHp);
				} else {
					cutHp = 0;
				}
			}
			
			_damage -= (int)cutHp; 
			
			// The Halloween boss scales the already reduced damage by the hero's mClass and drops
			// _plus. For example, 100 becomes 0 for SS, 10 for S, 80 for A, 1000 for B and 5000
			// for C; other classes keep 100.
			if (mHalloweenBoss) {
				_plus = 0;
				if (_obj != null) {
					csHeroBase heroObj = _obj.GetComponent<csHeroBase>();
					string heroType = heroObj.mClass;
					if (heroType == "SS") {
						_damage = 0;
					} else if (heroType == "S") {
						_damage = (int)(_damage * 0.1f);
					} else if (heroType == "A") {
						_damage = (int)(_damage * 0.8f);
					} else if (heroType == "B") {
						_damage *= 10;
					} else if (heroType == "C") {
						_damage *= 50;
					}
				}
			}
			
			if (_damage < 0) {
				_damage = 0;
			}
			// The damage label and HP bar appear only when the enemy is inside x (-1.65, 1.65).
			// Labels also need the saved DamageLabelState to be "Y".
			if (transform.position.x > -1.65f) {
				if (transform.position.x < 1.65f) {
					string damageLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
					if (damageLabelState == "Y") {
						// 일반 데미지 표시
						GameObject dLabelObj = null;
						// 일반 라벨
						if (mShieldObj == null) {
							if (_cri) {
								dLabelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/CriDamageLable", string.Empty);
							} else {
								dLabelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DamageLabel", string.Empty);
							}
						} else {
							dLabelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
						}
						dLabelObj.transform.parent = mMainController.mDamagePanel;
						dLabelObj.transform.localScale = new Vector3(1f, 1f, 1f);
						dLabelObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
						dLabelObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
						
						if (mDamagePos != null) {
							dLabelObj.GetComponent<UIFollowTarget>().target = mDamagePos.transform;
						} else {
							dLabelObj.GetComponent<UIFollowTarget>().target = mHpBarPos.transform;
						}
						
						dLabelObj.GetComponent<UIFollowTarget>().mOnecFollow = true;
						if(_plus > 0){
							dLabelObj.GetComponentInChildren<UILabel>().text = _damage.ToString() + "[FF0000FF] +" + _plus.ToString();
						} else {
							dLabelObj.GetComponentInChildren<UILabel>().text = _damage.ToString();
						}
					}
					mHpBar.gameObject.SetActive(true);
				}
			}
			// While a shield object exists, hits heal instead of harm, which matches the heal
			// label chosen above.
			if (mShieldObj == null) {
				mCurrHp -= _damage + _plus;
			} else {
				mCurrHp += _damage + _plus;
			}
			// HP is clamped only at the top here; at zero or below it is set to 0 in the death
			// branch.
			if (mCurrHp > mMaxHp) {
				mCurrHp = mMaxHp;
			}
			mHpBar.SetHpProgressBar(mMaxHp, mCurrHp);
			// Castle HP is saved as "Hp_" followed by the number, here and again after the clamp
			// to zero.
			if (mIsCastle) {
				csPlayerSecure.GetInstance().SetString("CastleCurrentHp", "Hp_" + mCurrHp.ToString());
			}
			if (mCurrHp <= 0) {
				// A dying boss ends the silence state and cancels its pending skill timers so they
				// cannot fire after death.
				if (mIsBoss) {
					csPlayerSecure.GetInstance().SetString("Boss_Skill_7", "N");
					mMainController.mEnemyCreateController.BossSkillSilenceEnd();
					if (IsInvoking("BossSkil_7_End")) {
						CancelInvoke("BossSkil_7_End");
					}
					if (IsInvoking("BossSkill")) {
						CancelInvoke("BossSkill");
					}
				}
				mCurrHp = 0;
				if (mIsCastle) {
					csPlayerSecure.GetInstance().SetString("CastleCurrentHp", "Hp_" + mCurrHp.ToString());
				}
				// 몹이 죽으면 돈을 추가 해야함
				// 연골이일때는 돈 수정
				if (mIsOre) {
					// Owned item levels add to the ore's reward. For example, Value 100, level 3
					// and Value_Add 20 give 100 + 2 × 20 = 140 extra money.
					string itemLv = csCashItemInfoManager.GetInstance().GetItemCount("Item_04_Level");
					if (itemLv != "0") {
						int money = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_04", "Value"));
						int addLv = int.Parse(itemLv);
						int addvalue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_04", "Value_Add"));
						money += (addLv - 1) * addvalue;
						
						mMoney += money;
					}
				}
				// The reward goes to the hero that dealt the hit; when _obj is null, nobody is
				// paid.
				if (_obj != null) {
					_obj.GetComponent<csHeroBase>().AddMoney(mMoney);
				}
				// Called with the default false, so the main controller is told about the death.
				EnemyDie();
			}
		}
		return mCurrHp;
	}
	/// <summary>
	/// Ends a stun: removes the effect, and searches for a target only when mStunFindTarget is set.
	/// EnemyDie clears that flag first.
	/// </summary>
	public virtual void RefreshStun () {
		mIsStun = false;
		if (mIsBoss) {	
			if (!IsInvoking("DealyStun")) {
				Invoke("DealyStun", 3f);
			}
		} else {
			mStunDelay = false;
		}
		Destroy(mStunObj);
		if (mStunFindTarget) {
			FindTarget();
		}
	}
	public virtual void DealyStun () {
		mStunDelay = false;
	}
	// 3초마다 피 체크해서 차지 않으면 채워줌
	void RefreshHp () {
		if (!mIsDevilStage) {
			if (mCurrHp < mMaxHp) {
				float addValue = mMaxHp * 0.05f;
				addValue = Mathf.Ceil(addValue);
				mCurrHp += (int)addValue;
				if (mCurrHp > mMaxHp) {
					mCurrHp = mMaxHp;
				}
				mHpBar.SetHpProgressBar(mMaxHp, mCurrHp);
				if (!mIsAttack) {
					Invoke("RefreshHp", 3f);
				}
			} else {
				mCurrHp = mMaxHp;
			}
		}
	}
	/// <summary>
	/// Empty hooks here; subclasses override them with their attack timing and end handling.
	/// </summary>
	public virtual void AttackTiming () {
	}
	public virtual void AttackEnd () {
	}
	/// <summary>
	/// Fires the map's skill animation and picks the effect from the saved map number, stripped of
	/// "Number_", with an empty value treated as map 1. Maps 11 and 12 get only the animation
	/// trigger. Map 6 always casts thunder, and map 7 picks silence or thunder at random.
	/// </summary>
	public virtual void BossSkill () {
		mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Skill");
		mIsSkill = false;
		string mapNumber = csPlayerSecure.GetInstance().GetString("MapNumber");
		mapNumber = mapNumber.Replace("Number_", string.Empty);
		if (mapNumber == string.Empty) {
			mapNumber = "1";
		}
		if (mapNumber != "11" && mapNumber != "12" && mapNumber != "6" && mapNumber != "7") { 
			if (mapNumber == "1") {
				mSoundMaxCount = 6;
				mSoundCount = 0;
				BossSKillSound_1();
			} else if (mapNumber == "2") {
				csBGMManager.PlayEffect("Sound_1_16_skill_boss2_bomb_explosion");
			} else if (mapNumber == "3") {
				csBGMManager.PlayEffect("Sound_1_17_skill_boss3_lightning_bolt");
			} else if (mapNumber == "4") {
				csBGMManager.PlayEffect("Sound_1_18_skill_boss4_ice_bolt");
			} else if (mapNumber == "5") {
				mSoundMaxCount = 5;
				mSoundCount = 0;
				BossSKillSound_2();
			}
			// Loads the prefab named by the map number and passes six times mAttack; for example,
			// mAttack 50 sends 300.
			GameObject skillObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Boss_Skill_Act" + mapNumber, string.Empty);
			skillObj.transform.position = Vector3.zero;
			skillObj.GetComponent<csBossSkillController>().ShowBossSkill(mAttack * 6, mapNumber, mMainController.mEnemyCreateController.mHeroObj, null);		
		} else {
			if (mapNumber == "6") {
				mThunderCount = 0;
				SkillThunder();
			} else if (mapNumber == "7") {
				// The int overload of Random.Range excludes the max, so this gives 0 or 1, an even
				// split.
				int randomValue = Random.Range(0, 2);
				if (randomValue == 0) {
					GameObject skillObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Boss_Skill_Act7", string.Empty);
					skillObj.transform.position = Vector3.zero;
					skillObj.GetComponent<csBossSkillController>().ShowBossSkill(mAttack * 6, mapNumber, mMainController.mEnemyCreateController.mHeroObj, null);	
					csPlayerSecure.GetInstance().SetString("Boss_Skill_7", "Y");
					mMainController.mEnemyCreateController.BossSkillSilence();
					// Casting again while silence is active restarts its 5 s timer instead of
					// stacking a second one.
					if (IsInvoking("BossSkil_7_End")) {
						CancelInvoke("BossSkil_7_End");
					}
					Invoke("BossSkil_7_End", 5f);
				} else {
					mThunderCount = 0;
					SkillThunder();
				}
			}
		}
	}

	public virtual void BossSkil_7_End () {
		csPlayerSecure.GetInstance().SetString("Boss_Skill_7", "N");
		mMainController.mEnemyCreateController.BossSkillSilenceEnd();
	}
	/// <summary>
	/// Repeats the sound every 0.3 s until mSoundCount reaches mSoundMaxCount, which is 6 plays on
	/// map 1. BossSKillSound_2 does the same every 0.2 s, 5 times on map 5.
	/// </summary>
	public void BossSKillSound_1 () {
		csBGMManager.PlayEffect("Sound_2_09_attack_dragon_breath");
		mSoundCount++;
		if (mSoundCount < mSoundMaxCount) {
			Invoke("BossSKillSound_1", 0.3f);
		}
	}
	public void BossSKillSound_2 () {
		csBGMManager.PlayEffect("Sound_1_19_skill_boss5_volcano");
		mSoundCount++;
		if (mSoundCount < mSoundMaxCount) {
			Invoke("BossSKillSound_2", 0.2f);
		}
	}
	/// <summary>
	/// Each call strikes one random hero for mAttack and reschedules every 0.5 s, for 8 calls over
	/// 3.5 s. An empty hero list or a dead pick still uses up one of the 8 calls.
	/// </summary>
	public void SkillThunder () {
		List<GameObject> heroObj = mMainController.mEnemyCreateController.mHeroObj;
		if (heroObj.Count > 0) {
			csBGMManager.PlayEffect("Sound_1_20_skill_boss6_thunder");
			int randomValue = Random.Range(0, heroObj.Count);
			if (heroObj.Count > randomValue) {
				csHeroBase heroBase = heroObj[randomValue].GetComponent<csHeroBase>();
				if (heroBase != null) {
					if (!heroBase.mDie) {
						GameObject skillObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_DarkThunder", string.Empty);
						// The effect is placed at the hero's x, with y and z set to 0.
						skillObj.transform.position = new Vector3(heroObj[randomValue].transform.position.x, 0f, 0f);
						int attackValue = mAttack;
						heroObj[randomValue].GetComponent<csHeroBase>().SubHp(attackValue, false, null, false, false, 0.2f, false, 0, 0f);
					}
				}
			}
		}
		mThunderCount++;
		if (mThunderCount < 8) {
			Invoke("SkillThunder", 0.5f);
		}
	}
	/// <summary>
	/// A stun clears all movement and attack flags for 3 s, and stunning again restarts the timer.
	/// Gold and dragon enemies get the flags set but no effect or recovery timer here.
	/// </summary>
	public virtual void StunSetting (bool _stun) {
		mIsStun = _stun;
		mStunDelay = mIsStun;
		if (mIsStun) {
			if (!mIsGold & !mIsDragon) {
				mIsAttack = false;
				mIsMove = false;
				mIsTargetMove = false;
				// An existing stun effect is reused. A new one is placed 0.3 below the HP bar
				// anchor for bosses and 0.2 below for others.
				if (mStunObj == null) {
					mStunObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Sturn", string.Empty);
					Vector3 posVal = mHpBarPos.transform.position;
					if (mIsBoss) {
						posVal.y -= 0.3f;
					} else {
						posVal.y -= 0.2f;
					}
					mStunObj.transform.position = posVal;
				}
				mStunFindTarget = true;
				if (IsInvoking("RefreshStun")) {
					CancelInvoke("RefreshStun");
				}
				Invoke("RefreshStun", 3f);
			}
		}
	}
}
