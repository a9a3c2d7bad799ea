/*
 * Drives a hero that attacks from range or with magic. After a one-second delay it starts
 * searching for a target, and each frame it then handles touch input, moving toward a target or a
 * random point, and whirlwind motion. Trigger contacts pick an enemy, and HeroAttack either walks
 * closer or rolls for a skill and plays the attack animation. AttackTiming fires a projectile,
 * strikes directly or casts the queued skill. AttackEnd then schedules the next SettingAttack or a
 * new search after mAttackSpeed seconds. The flags mIsAttack, mMoveState, mIsSkill and the
 * mSelectEnemy reference carry the state between these steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class csHeroArrowController : csHeroBase {
	/// <summary>
	/// mIsPlay stays false for the first second, so Update and OnTriggerEnter2D ignore everything
	/// until StartUpdate runs.
	/// </summary>
	void Start () {
		// Invoke looks the method up by its string name, so renaming StartUpdate without changing
		// this string would stop the hero from ever starting.
		Invoke ("StartUpdate", 1.0f);
	}

	private void StartUpdate(){
		mIsPlay = true;
		FindTarget();
	}

	/// <summary>
	/// Each of the three movement flags is checked on its own, so more than one movement routine
	/// can run in the same frame if more than one flag is set.
	/// </summary>
	void Update () {
		if (mIsPlay == true && mDie == false) {
			HeroThouch();
			if(mMoveState == true){
				MoveToTartget();
			}
			if(mRandomMoveState == true){
				MoveToRandom();
			}

			if(mWhirlwindState == true){
				WhirlwindMove();
			}
		}
	}

	/// <summary>
	/// Contacts are ignored while mIsAttack is true, so a hero already attacking never switches
	/// target through a collision.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other) {
		if (mIsPlay == true && mIsAttack == false) {
			if (other.tag == "enemy") {

				// When the hero is not walking toward a chosen target, an enemy touching it can
				// become the target, but only if none is selected yet.
				if (mMoveState == false) {

					if (mSelectEnemy == null) {

						Vector3 targetPos = other.gameObject.transform.position;

						// Only enemies strictly inside x = -1.71 to 1.71 are accepted. An enemy at
						// x = 1.8 is ignored and the hero keeps whatever it was doing.
						if(targetPos.x > -1.71f && targetPos.x < 1.71f){
							mSelectEnemy = other.gameObject;
							mMoveState = false;
							mRandomMoveState = false;
							// An enemy to the right of the hero gives direction true, so
							// HeroAttack faces right.
							if (other.gameObject.transform.position.x > base.transform.position.x) {
								HeroAttack (true);
							} else {
								HeroAttack (false);
							}
						}
					}
				} else {
					// While walking, only the enemy already chosen ends the walk. mIsAttack is set
					// before HeroAttack so that later contacts are ignored, and the current facing
					// mDirection is reused.
					if (mSelectEnemy != null && other.gameObject == mSelectEnemy) {
						mMoveState = false;
						mRandomMoveState = false;
						mIsAttack = true;
						HeroAttack (mDirection);
					}
				}

			} else if (other.tag == "Wall") {
				// Touching a wall while not attacking clears both movement targets to Vector3.zero
				// and starts a fresh search, so the hero does not keep pushing into the wall.
				if(mIsAttack == false){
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
	/// True faces right with no rotation, and false turns the hero 180 degrees about y. The
	/// direction is stored in both mDirection and mCurrentDir, and HeroNormalAttack and the skills
	/// read mCurrentDir.
	/// </summary>
	public override void HeroAttack (bool _direction) {
		if (_direction == true) {
			mDirection = true;
			mCurrentDir = true;
			base.transform.rotation = Quaternion.Euler(0f,0f,0f);
		} else {
			mDirection = false;
			mCurrentDir = false;
			base.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		}

		if (mSelectEnemy != null) {
			var _enemyStats = mSelectEnemy.GetComponent<csEnemyBase>();
			if (_enemyStats.mDieState == false) {
				// The distance is measured only horizontally, because the target copy takes the
				// hero's own y before Vector2.Distance.
				Vector2 targetPos = mSelectEnemy.transform.position;
				targetPos.y = base.transform.position.y;
				float _dis = Vector2.Distance (targetPos, base.transform.position);

				// For example, with the hero at x = 0, the enemy at x = 1 and mRange 0.8, the
				// distance 1 exceeds the range. The hero then gets a move target and Update walks
				// it there, and the next contact with that enemy calls HeroAttack again.
				if (_dis > mRange) {
					mMoveTargetPos = targetPos;
					mMoveState = true;
					mIsAttack = false;
				} else {

					// 일반 스킬
					string _skillStop = csPlayerSecure.GetInstance ().GetString ("Boss_Skill_7");
					// When the stored value "Boss_Skill_7" is "Y", the whole skill roll is
					// skipped, but the plain attack below still plays.
					if (_skillStop != "Y") {
						string _autoCheck = csPlayerSecure.GetInstance ().GetString ("SkillAutoState"); // 스킬 오토 체크
						// With integer arguments Random.Range returns 0 to 99, so a skill chance
						// of 30 succeeds on the 30 values 0 to 29.
						float _rand = UnityEngine.Random.Range (0, 100);

						float _skillPer = mSkillPer;

						// The shared bonus is added only when the hero has its own nonzero chance,
						// so a hero with mSkillPer 0 never rolls a skill. For example, 20 plus a
						// bonus of 5 gives 25.
						if (_skillPer != 0 && mAllSkillPerAdd > 0) {
							_skillPer += mAllSkillPerAdd;
						}

						if (_rand < _skillPer) {
							// When the stored "SkillAutoState" is not "Y", a successful roll shows
							// a skill button instead of casting. The check on mSkillButtonObj
							// keeps at most one button alive at a time.
							if (_autoCheck != "Y") {
								
								if (mSkillButtonObj == null) {

									// Here _skip being true means a button is created. Skill_4
									// gets one only while mHealingFieldObj is null, Skill_33 only
									// while mTinaShield is true, and every other key always gets
									// one.
									bool _skip = false;

									if (mSkillKey == "Skill_4") {
										if (mHealingFieldObj == null) {
											_skip = true;
										}
									} else if (mSkillKey == "Skill_33") {

										if (mTinaShield == true) {
											_skip = true;
										}
										
									} else {
										_skip = true;
									}

									if (_skip == true) {
										if (mAngelSkillOff == false) {

											// The button is parented to the centre anchor and
											// takes its icon from the "SkillIcon" entry of the
											// skill data. It sends its events to this hero and
											// follows mDamagePosition by mapping between the game
											// camera and the UI camera.
											GameObject obj = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("ui/SkillButton", string.Empty);

											obj.transform.parent = mMainController.mAnchor_Center;
											obj.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);

											mSkillButtonObj = obj;

											string _iconStr = csGameInfoController.GetInstance ().GetItemXmlInfo ("Skill", mSkillKey, "SkillIcon");
											UIButton _button = obj.GetComponent<UIButton> ();
											_button.normalSprite = _iconStr;
											
											csDefaultButtonListener _listener = obj.GetComponent<csDefaultButtonListener> ();
											_listener.mListener = this;
											
											UIFollowTarget _followTarget = obj.GetComponent<UIFollowTarget> ();
											_followTarget.gameCamera = mMainCam;
											_followTarget.uiCamera = mUiCam;
											_followTarget.target = mDamagePosition.transform;
										}
									}
								}
							} else {

								// In auto mode, mIsSkill is set so that the next AttackTiming
								// casts the skill. Skill_25, Skill_26 and Skill_29 never set it in
								// this branch.
								if (mAngelSkillOff == false) {
									if (mSkillKey == "Skill_4") {
										if (mHealingFieldObj == null) {
											mIsSkill = true;
										}
									} else if (mSkillKey == "Skill_33") {
										if (mTinaShield == true) {
											mIsSkill = true;
										}
									} else if (mSkillKey == "Skill_25" || mSkillKey == "Skill_26" || mSkillKey == "Skill_29") {
										// 치유계인 스킬은 체크하지 않음..
									} else {
										mIsSkill = true;
									}

									// Skill_14 and Skill_15 speed the animator up to 4x for their
									// repeated hits. AttackEnd puts the speed back to 1x or 2x
									// when the sequence finishes.
									if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15") {
										mAnimation.mAnimator.speed = 4.0f;
									}
								}
							}
						}
					}

					// The attack animation plays whether or not a skill was rolled. mIsSkill alone
					// decides what AttackTiming does when it runs.
					mIsAttack = true;
					mAnimation.PlayAttack ();
				}
			} else {
				// For a dead target, the search waits mAttackSpeed seconds, and
				// AttackEndFindTarget also clears mIsAttack.
				Invoke("AttackEndFindTarget", mAttackSpeed);
			}
		} else {
			Invoke("AttackEndFindTarget", mAttackSpeed);
		}
	}

	/// <summary>
	/// With a selected enemy this casts the queued skill or makes a normal attack. Without one, it
	/// casts only if a skill is queued, and only for a smaller set of skill keys.
	/// </summary>
	public override void AttackTiming () {
		if (mSelectEnemy != null) {
			if (mIsSkill == false) {
				HeroNormalAttack();
			} else {
				string _skillStop = csPlayerSecure.GetInstance ().GetString ("Boss_Skill_7");
				
				if (_skillStop != "Y") { 
					// A zero mCurrentAgainAttack marks the first hit of a cast. Only that hit
					// plays the activation sound, fires the map's "Skill" trigger and spawns the
					// start effect, and the repeat hits of Skill_14/15 skip them.
					if(mCurrentAgainAttack == 0){
						csBGMManager.PlayEffect("Sound_1_01_skill_activate");
						if (mMainController.mEnemyCreateController != null) mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Skill");
						
						GameObject fxObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart",string.Empty);
						fxObj.transform.position = base.transform.position;
					}
					
					bool _isCriMessage = false;

					// The crit chance is mCri plus any positive shared and skill bonuses, rolled
					// against a float from 0 to 100. The multiplier is 1.5 plus mAllCriValueAdd.
					// For example, an attack of 100 with a bonus of 0.2 becomes (int)(100*1.7) =
					// 170.
					float _randCri = UnityEngine.Random.Range(0f,100f);

					int _attackValue = mAttack;
					float _criValue = 1.5f;

					float _cri = mCri;

					if(mAllCriAdd > 0f){
						_cri += mAllCriAdd;
					}

					if(mAllCriAddSkill > 0){
						_cri += (float)mAllCriAddSkill;
					}

					if (_randCri < _cri) {

						if(mAllCriValueAdd > 0f){
							_criValue += mAllCriValueAdd;
						}

						_isCriMessage = true;
						_attackValue = (int)(_attackValue*_criValue);
					}

					// The flat bonuses are computed from mAttack, not from the crit-boosted value.
					// On 170 from a base of 100, a 10% bonus adds 10, giving 180.
					_attackValue = AttackDamageSetting (_attackValue);
					
					// This extra damage is rolled separately from the crit and is handed to the
					// skill as its own argument.
					int _additionalAttackValue = AddDamage ();
					
					// mIsSkill is cleared before dispatch so that a roll casts once. Skill_14/15
					// repeats set it again in AttackEnd.
					mIsSkill = false;
					
					if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3") {//단일 체력 회복
						// The loop keeps the index of the hero with the lowest current-to-max HP
						// ratio, starting from index 0. For example, 50/100 against 30/120 gives
						// 0.5 against 0.25, so index 1 is picked. On a tie the earlier hero stays.
						List<GameObject> _lstHero = FieldHeroes();
						int _idx = 0;

						for (int i = 1; i < _lstHero.Count; i++) {
							
							int _maxHp = _lstHero[i].GetComponent<csHeroBase>().mMaxHp;
							int _currHp = _lstHero[i].GetComponent<csHeroBase>().mCurrHp;
							
							int _maxHp2 = _lstHero[_idx].GetComponent<csHeroBase>().mMaxHp;
							int _currHp2 = _lstHero[_idx].GetComponent<csHeroBase>().mCurrHp;
							
							float _hpPer = (float)_currHp / (float)_maxHp;
							float _hpPer2 = (float)_currHp2 / (float)_maxHp2;

							if (_hpPer < _hpPer2) {
								_idx = i;
							}
						}

						mMainController.mSkillController.ActionSkillHeal (mSkillKey, _lstHero [_idx], _attackValue, mHealerHealAdd, null);
					} else if (mSkillKey == "Skill_4") {//지속 체력 회복
						List<GameObject> _lstHero = FieldHeroes();
						int _idx = 0;
						
						for (int i = 1; i < _lstHero.Count; i++) {
							
							int _maxHp = _lstHero[i].GetComponent<csHeroBase>().mMaxHp;
							int _currHp = _lstHero[i].GetComponent<csHeroBase>().mCurrHp;
							
							int _maxHp2 = _lstHero[_idx].GetComponent<csHeroBase>().mMaxHp;
							int _currHp2 = _lstHero[_idx].GetComponent<csHeroBase>().mCurrHp;
							
							float _hpPer = (float)_currHp / (float)_maxHp;
							float _hpPer2 = (float)_currHp2 / (float)_maxHp2;
							
							if (_hpPer < _hpPer2) {
								_idx = i;
							}
						}
						
						// Unlike Skill_1-3, this call passes this hero as the last argument.
						mMainController.mSkillController.ActionSkillHeal (mSkillKey, _lstHero [_idx], _attackValue, mHealerHealAdd, this);
					} else if (mSkillKey == "Skill_37") { //파티 체력 회복
						// Skill_37 passes no target hero.
						mMainController.mSkillController.ActionSkillHeal (mSkillKey, null, _attackValue, mHealerHealAdd, null);
					} else if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15") {//직선( 스킬 점화 - 스피릿 소드)
						mMainController.mSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, _attackValue, base.gameObject, _isCriMessage, mCurrentDir, _additionalAttackValue);
					
						// The hit counter is compared with mMaxAgainAttack in AttackEnd to decide
						// whether another hit follows.
						mCurrentAgainAttack++;

					
					} else if (mSkillKey == "Skill_16" || mSkillKey == "Skill_17") {//퍼레이드 컷 - 카오스 매그넘 샷
						mMainController.mSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, _attackValue, base.gameObject, _isCriMessage, mCurrentDir, _additionalAttackValue);
					} else if (mSkillKey == "Skill_18" || mSkillKey == "Skill_19") {//대각선
						// Skill_18/19 always pass true for the direction instead of mCurrentDir.
						mMainController.mSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, _attackValue, base.gameObject, _isCriMessage, true, _additionalAttackValue);
					} else if (mSkillKey == "Skill_20") {//폭탄
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");

						mMainController.mSkillController.ActionSkillMagic(mSkillKey, _attackValue, base.gameObject, mSelectEnemy, _isCriMessage, mCurrentDir, _additionalAttackValue, 0);
					} else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23") {//적을 랜덤으로 찾아서 각 각 킬
						
						// Only Skill_23 passes mDarkThunderAdd. Skill_21/22 pass 0, and all three
						// pass no target enemy.
						if (mSkillKey == "Skill_23") {//다크 썬더
							mMainController.mSkillController.ActionSkillMagic (mSkillKey, _attackValue, base.gameObject, null, _isCriMessage, true, _additionalAttackValue, mDarkThunderAdd);
						} else {
							mMainController.mSkillController.ActionSkillMagic (mSkillKey, _attackValue, base.gameObject, null, _isCriMessage, true, _additionalAttackValue, 0);
						}
					} else if (mSkillKey == "Skill_24") { //타겟 메테오
						mMainCam.gameObject.GetComponent<Animator> ().SetTrigger ("shake");
						// The meteor targets the selected enemy and passes mMeteorAdd.
						mMainController.mSkillController.ActionSkillMagic (mSkillKey, _attackValue, base.gameObject, mSelectEnemy, _isCriMessage, true, _additionalAttackValue, mMeteorAdd);
					} else if (mSkillKey == "Skill_32") { //인페르노
						mMainCam.gameObject.GetComponent<Animator> ().SetTrigger ("shake");
						mMainController.mSkillController.ActionSkillHellBoom (mSkillKey, _attackValue, _isCriMessage, base.gameObject, _additionalAttackValue, mHellBoomAdd);
					} else if (mSkillKey == "Skill_33") {//TinaShield
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");

						mMainController.mSkillController.ActionShield (mSkillKey, FieldHeroes());
					}
				} else {
					HeroNormalAttack();
				}
			}
		} else {

			// Without a selected enemy, the skills that use mSelectEnemy (16-20, 24) have no case
			// here. The first hit does not play the activation sound.
			string _skillStop = csPlayerSecure.GetInstance ().GetString ("Boss_Skill_7");
			if (_skillStop != "Y") { 
			
				if (mIsSkill == true) {
					if(mCurrentAgainAttack == 0){
						if (mMainController.mEnemyCreateController != null) mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Skill");						
						GameObject fxObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart",string.Empty);
						fxObj.transform.position = base.transform.position;
					}

					bool _isCriMessage = false;
					
					float _randCri = UnityEngine.Random.Range(0f,100f);
					
					int _attackValue = mAttack;
					float _criValue = 1.5f;
					
					float _cri = mCri;
					
					if(mAllCriAdd > 0f){
						_cri += mAllCriAdd;
					}
					
					if(mAllCriAddSkill > 0){
						_cri += (float)mAllCriAddSkill;
					}
					
					if (_randCri < _cri) {
						if(mAllCriValueAdd > 0f){
							_criValue += mAllCriValueAdd;
						}
						
						_isCriMessage = true;
						_attackValue = (int)(_attackValue*_criValue);
					}					

					_attackValue = AttackDamageSetting (_attackValue);

					int _additionalAttackValue = AddDamage ();

					mIsSkill = false;

					if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3") {
						List<GameObject> _lstHero = FieldHeroes();
						int _idx = 0;

						for (int i = 1; i < _lstHero.Count; i++) {

							int _maxHp = _lstHero[i].GetComponent<csHeroBase>().mMaxHp;
							int _currHp = _lstHero[i].GetComponent<csHeroBase>().mCurrHp;

							int _maxHp2 = _lstHero[_idx].GetComponent<csHeroBase>().mMaxHp;
							int _currHp2 = _lstHero[_idx].GetComponent<csHeroBase>().mCurrHp;

							float _hpPer = (float)_currHp / (float)_maxHp;
							float _hpPer2 = (float)_currHp2 / (float)_maxHp2;

							if (_hpPer < _hpPer2) {
								_idx = i;
							}
						}

						mMainController.mSkillController.ActionSkillHeal (mSkillKey, _lstHero [_idx], _attackValue, mHealerHealAdd, null);
					} else if (mSkillKey == "Skill_4") {
						List<GameObject> _lstHero = FieldHeroes();
						int _idx = 0;

						for (int i = 1; i < _lstHero.Count; i++) {

							int _maxHp = _lstHero[i].GetComponent<csHeroBase>().mMaxHp;
							int _currHp = _lstHero[i].GetComponent<csHeroBase>().mCurrHp;

							int _maxHp2 = _lstHero[_idx].GetComponent<csHeroBase>().mMaxHp;
							int _currHp2 = _lstHero[_idx].GetComponent<csHeroBase>().mCurrHp;

							float _hpPer = (float)_currHp / (float)_maxHp;
							float _hpPer2 = (float)_currHp2 / (float)_maxHp2;
							
							if (_hpPer < _hpPer2) {
								_idx = i;
							}
						}
						
						mMainController.mSkillController.ActionSkillHeal (mSkillKey, _lstHero [_idx], _attackValue, mHealerHealAdd, this);
					} else if (mSkillKey == "Skill_37") { //파티 체력 회복
						mMainController.mSkillController.ActionSkillHeal (mSkillKey, null, _attackValue, mHealerHealAdd, null);
					} else if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15") {//직선( 스킬 점화 - 스피릿 소드)
						mMainController.mSkillController.ActionSkillArrow(mSkillKey, mSelectEnemy, _attackValue, base.gameObject, _isCriMessage, mCurrentDir, _additionalAttackValue);

						mCurrentAgainAttack++;

					} else if (mSkillKey == "Skill_21" || mSkillKey == "Skill_22" || mSkillKey == "Skill_23") {//적을 랜덤으로 찾아서 각 각 킬

						if (mSkillKey == "Skill_23") {//다크 썬더
							mMainController.mSkillController.ActionSkillMagic (mSkillKey, _attackValue, base.gameObject, null, _isCriMessage, true, _additionalAttackValue, mDarkThunderAdd);
						} else {
							mMainController.mSkillController.ActionSkillMagic (mSkillKey, _attackValue, base.gameObject, null, _isCriMessage, true, _additionalAttackValue, 0);
						}
					} else if (mSkillKey == "Skill_32") { //인페르노
						mMainCam.gameObject.GetComponent<Animator> ().SetTrigger ("shake");
						// This call passes 0 as the last argument, where the targeted branch
						// passes mHellBoomAdd.
						mMainController.mSkillController.ActionSkillHellBoom (mSkillKey, _attackValue, _isCriMessage, base.gameObject, _additionalAttackValue, 0);
					} else if (mSkillKey == "Skill_33") {//TinaShield
						mMainCam.gameObject.GetComponent<Animator>().SetTrigger("shake");
						
						mMainController.mSkillController.ActionShield (mSkillKey, FieldHeroes());
					}
				}
			} else {
				// This normal attack is reached only when the stored "Boss_Skill_7" is "Y",
				// whatever mIsSkill holds.
				HeroNormalAttack();
			}
		}
	}

	/// <summary>
	/// Every hero key except Hero_69 spawns a projectile that carries the stats with it. Hero_69
	/// computes the damage here and applies it at once.
	/// </summary>
	private void HeroNormalAttack(){

		if(mHeroKey != "Hero_69"){

			GameObject _arrowObj = null;

			bool _attPassMessage = false;

			// For "Long" attackers, mArrowPassAdd is a percent chance, and the roll compares with
			// <=. For example, 25 passes whenever the float roll is at most 25.
			if(mAttackType == "Long"){
				
				if (mHeroKey == "Hero_67") {
					_arrowObj = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("char/Saint_ArrowBase", string.Empty);
				}else{
					_arrowObj = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("char/ArrowBase", string.Empty);
				}

				if(mArrowPassAdd > 0f){
					float _firstPercentage = UnityEngine.Random.Range(0f,100f);
					if(_firstPercentage <= mArrowPassAdd){
						_attPassMessage = true;
					}
				}

			}else if(mAttackType == "Magic"){

				if(mHeroKey == "Hero_71"){	//워터 매직볼
					_arrowObj = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("char/WaterMagicEffect", string.Empty);
				}else{
					_arrowObj = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("etc/DefaultMagicEffect", string.Empty);
				}
			}

			// The projectile receives the raw mAttack and mCri, not the crit or bonus values
			// computed in this class.
			_arrowObj.GetComponent<csArrowController>().mHeroController = this;
			_arrowObj.GetComponent<csArrowController>().mAttack = mAttack;
			_arrowObj.GetComponent<csArrowController>().mHeroObj = this.gameObject;
			_arrowObj.GetComponent<csArrowController>().mCri = mCri;
			_arrowObj.GetComponent<csArrowController>().mCamAnim = mMainCam.gameObject.GetComponent<Animator>();
			_arrowObj.GetComponent<csArrowController>().mType = mAttackType;

			// The projectile spawns 0.15 units ahead of the hero on the facing side, with y and z
			// at 0. It is aimed at x = 1.6 or x = -1.6.
			if(mCurrentDir == true){
				_arrowObj.transform.rotation = Quaternion.Euler(0f,0f,0f);
				_arrowObj.transform.position = new Vector3(base.transform.position.x + 0.15f,0f,0f);
				_arrowObj.GetComponent<csArrowController>().mTargetPos = new Vector3(1.6f,0f,0f);
			}else{
				_arrowObj.transform.rotation = Quaternion.Euler(0f,180f,0f);
				_arrowObj.transform.position = new Vector3(base.transform.position.x - 0.15f,0f,0f);
				_arrowObj.GetComponent<csArrowController>().mTargetPos = new Vector3(-1.6f,0f,0f);
			}
			
			// mIsPlay is set after the stats, owner and target fields have been assigned.
			_arrowObj.GetComponent<csArrowController>().mIsPlay = true;
			_arrowObj.GetComponent<csArrowController>().mIsPass = _attPassMessage;

		} else {

			bool _isCriMessage = false;
			
			float _randCri = UnityEngine.Random.Range(0f,100f);
			
			int _attackValue = mAttack;
			float _criValue = 1.5f;
			
			float _cri = mCri;

			if(mAllCriAdd > 0f){
				_cri += mAllCriAdd;
			}

			if(mAllCriAddSkill > 0){
				_cri += (float)mAllCriAddSkill;
			}
			
			if (_randCri < _cri) {

				if(mAllCriValueAdd > 0f){
					_criValue += mAllCriValueAdd;
				}

				_isCriMessage = true;
				_attackValue = (int)(_attackValue*_criValue);
			}
			
			_attackValue = AttackDamageSetting (_attackValue);

			int _additionalAttackValue = AddDamage ();

			csBGMManager.PlayEffect("Sound_2_03_attack_magic");
			// The enemy component is read before any damage is applied.
			csEnemyBase _enemy = mSelectEnemy != null ? mSelectEnemy.GetComponent<csEnemyBase> () : null;
			if (_isCriMessage == true) {
				GameObject attackEffCriObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri",string.Empty);
				attackEffCriObj.transform.position = base.transform.position;
				mMainCam.gameObject.GetComponent<Animator> ().SetTrigger ("shake");
			}

			if (mMagicSplashDamage) {//범위 공격


					// The container is copied into a new list, so any change to it during SubHp
					// does not disturb this loop. Without an enemy controller, only the selected
					// enemy is in the list.
					List<GameObject> _lstEnemyObj = mMainController.mEnemyCreateController != null ? new List<GameObject> (mMainController.mEnemyCreateController.mEnemyContainer) : new List<GameObject> { mSelectEnemy };
					
					for (int i = 0; i < _lstEnemyObj.Count; i++) {
						if (_lstEnemyObj [i] != null && mSelectEnemy != null) {
							float _dis = Vector2.Distance ((Vector2)mSelectEnemy.transform.position, (Vector2)_lstEnemyObj [i].transform.position);
							
							// Splash hits every enemy within 0.3 units of the selected enemy,
							// including that enemy itself at distance 0.
							if (_dis <= 0.3f) {
								csEnemyBase _enemyStats = _lstEnemyObj [i].GetComponent<csEnemyBase> ();
								_enemyStats.SubHp (_attackValue, base.gameObject, false, _isCriMessage, false, 0f, false, _additionalAttackValue, mEnemyResistDown);
							}
						}
					}				

			} else {
				// Uses the component read before the hit, which is only set when mSelectEnemy was set on entry.
				if (_enemy != null) {
					_enemy.SubHp (_attackValue, base.gameObject, false, _isCriMessage, false, 0f, false, _additionalAttackValue, mEnemyResistDown);
				}
			}

			// The base hit effect is placed at the target even when the hit was a crit.
			if (mSelectEnemy != null) {
				GameObject attackEffBaseObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase",string.Empty);
				attackEffBaseObj.transform.position = mSelectEnemy.transform.position;
			}
		}
	}

	/// <summary>
	/// Each bonus adds mAttack times its rate, rounded up, so the rates are fractions, not
	/// percents. For example, with mAttack 100 a rate of 0.153 adds ceil(15.3) = 16.
	/// </summary>
	private int AttackDamageSetting(int _att){
		int _damage = _att;
		
		// A positive mAngelSkillOffValue opens this block, but it is added only while
		// mAngelSkillOff is true. Otherwise just mAllAttAdd is applied.
		if(mAllAttAdd > 0f || mAngelSkillOffValue > 0f){

			float _allAddAttack = mAllAttAdd;

			if(mAngelSkillOff == true){
				_allAddAttack += mAngelSkillOffValue;
			}

			float _allAttAddDmg = mAttack * _allAddAttack;
			_allAttAddDmg = Mathf.Ceil(_allAttAddDmg*1.0f);
			_damage += (int)_allAttAddDmg;
		}

		if(mFriendAttAdd > 0f){
			float _frAttAddDmg = mAttack * mFriendAttAdd;
			_frAttAddDmg = Mathf.Ceil(_frAttAddDmg*1.0f);
			_damage += (int)_frAttAddDmg;
		}

		if(mDamageUpSkill > 0f){
			float _allDamageUp = mAttack * mDamageUpSkill;
			_allDamageUp = Mathf.Ceil(_allDamageUp*1.0f);
			_damage += (int)_allDamageUp;
		}

		// The gold bonus counts only while mMoneyState is true.
		if(mMoneyState == true){
			if(mAllGoldMaxAttAdd > 0f){
				float _goldDamageUp = mAttack * mAllGoldMaxAttAdd;
				_goldDamageUp = Mathf.Ceil(_goldDamageUp*1.0f);
				_damage += (int)_goldDamageUp;
			}
		}

		if(mDamageUp > 0f){
			float _allDamageUp = mAttack * mDamageUp;
			_allDamageUp = Mathf.Ceil(_allDamageUp*1.0f);
			_damage += (int)_allDamageUp;
		}

		// The boss bonus applies when the selected enemy is a boss or a middle boss.
		if(mSelectEnemy != null){
			csEnemyBase _enemy = mSelectEnemy.GetComponent<csEnemyBase>();

			if(_enemy.mIsBoss == true || _enemy.mIsMiddleBoss == true){
				if(mAllBossAttAdd > 0f){
					float _allDamageUp = mAttack * mAllBossAttAdd;
					_allDamageUp = Mathf.Ceil(_allDamageUp*1.0f);
					_damage += (int)_allDamageUp;
				}
			}
		}

		return _damage;
	}

	/// <summary>
	/// Outside a multi-hit sequence, the next step is queued after mAttackSpeed seconds. The
	/// IsInvoking checks keep repeated calls from stacking duplicate invokes.
	/// </summary>
	public override void AttackEnd () {
		if (mIsAgainAttack == false) {
			if (mSelectEnemy != null) {
				if (mSelectEnemy.GetComponent<csEnemyBase> ().mDieState == false) {
					if (IsInvoking ("SettingAttack") == false) {
						Invoke ("SettingAttack", mAttackSpeed);
					}
				} else {
					if (IsInvoking ("AttackEndFindTarget") == false) {
						Invoke ("AttackEndFindTarget", mAttackSpeed);
					}
				}
			} else {
				if (IsInvoking ("AttackEndFindTarget") == false) {
					Invoke ("AttackEndFindTarget", mAttackSpeed);
				}
			}
		} else {			
			// During a multi-hit sequence only Skill_14/15 continue. Any other key with
			// mIsAgainAttack set does nothing here.
			if(mSkillKey == "Skill_14" || mSkillKey == "Skill_15"){
				// For example, with mMaxAgainAttack 3, AttackTiming raises the counter to 1, 2 and
				// then 3. Another hit is played only while the counter is below 3.
				if (mCurrentAgainAttack < mMaxAgainAttack) {//Several hits
					csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
					mIsSkill = true;
					mAnimation.PlayAttack ();
				} else {
					mIsAgainAttack = false;

					// This undoes the 4x speed set in HeroAttack, returning to 2x while
					// mSpeedUpState is true and 1x otherwise.
					if(mSpeedUpState == false){
						mAnimation.mAnimator.speed = 1.0f;
					}else{
						mAnimation.mAnimator.speed = 2.0f;
					}

					// The counter is reset so that the next cast counts as a first hit again.
					mCurrentAgainAttack = 0;
					
					if (mSelectEnemy != null) {
						if (mSelectEnemy.GetComponent<csEnemyBase> ().mDieState == false) {
							if (IsInvoking ("SettingAttack") == false) {
								Invoke ("SettingAttack", mAttackSpeed);
							}
						} else {
							if (IsInvoking ("AttackEndFindTarget") == false) {
								Invoke ("AttackEndFindTarget", mAttackSpeed);
							}
						}
					} else {
						if (IsInvoking ("AttackEndFindTarget") == false) {
							Invoke ("AttackEndFindTarget", mAttackSpeed);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// mIsAttack is cleared before searching, so that trigger contacts can pick a new target.
	/// </summary>
	private void AttackEndFindTarget(){
		mIsAttack = false;
		FindTarget ();
	}

	/// <summary>
	/// This returns an extra damage amount that procs by chance, or 0. The base of 5 grows with
	/// purchased item levels, and the chance grows with the "Item_12" level.
	/// </summary>
	private int AddDamage(){
		int _returnDamage = 0;
		
		string lv = csCashItemInfoManager.GetInstance().GetItemCount("Item_12_Level");
		string mothLv = csCashItemInfoManager.GetInstance().GetItemCount("Item_03_Level");
		
		int basic = 5;
		if(mothLv != "0")
		{
			int _locLevel = int.Parse(mothLv);
			int _locDefaultValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_03","Value"));
			int _locAddValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_03","Value_Add"));

			// At level L the item value is Value + Value_Add*(L-1). For example, 10 + 2*(3-1) =
			// 14, which makes the base 19.
			_locDefaultValue += (_locAddValue*(_locLevel-1));

			basic += _locDefaultValue;
		}

		int _critLevel1 = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_02_Level"));
		
		if(_critLevel1 > 0)
		{
			int _defValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2","Item_2_02","Value"));
			int _addValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2","Item_2_02","Value_Add"));

			if(_critLevel1 > 1){
				_defValue += (_critLevel1-1)*_addValue;
			}

			// The percent is turned into a fraction rounded up to hundredths, and the base grows
			// by that share, rounded up. For example, 20% of 19 is 3.8, giving ceil 4 and a base
			// of 23.
			float _damagePercent = _defValue*0.01f;
			_damagePercent = Mathf.Ceil(_damagePercent/0.01f)*0.01f;
		
			float _basic = basic;		
			_basic *= _damagePercent;	
			
			basic += (int)Mathf.Ceil(_basic);
		}
		
		if(lv != "0")
		{
			int _locLevel = int.Parse(lv);
			int _locDefaultValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_12","Value"));
			int _locAddValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem","Item_12","Value_Add"));
			_locDefaultValue += (_locLevel-1)*_locAddValue;
			
			// The roll is 0 to 99 and passes on <=. A chance of 5 therefore passes on the values 0
			// through 5, which is 6 of the 100 outcomes.
			int criPercent = UnityEngine.Random.Range(0,100);
			
			_locDefaultValue += 5; // 방어구 5%
			
			if(criPercent <= _locDefaultValue)
			{
				_returnDamage = basic;
			}
		} else {
			int criPercent = UnityEngine.Random.Range(0,100);
			if(criPercent <= 5){ // 방어구 5%
				_returnDamage = basic;
			}
		}

		// The multiplier is applied only when the proc hit and mAttackPlusAdd is positive. For
		// example, 23 * 1.5 truncates to 34.
		if (_returnDamage > 0 && mAttackPlusAdd > 0f) {
			_returnDamage = (int)((float)_returnDamage * mAttackPlusAdd);
		}
		
		return _returnDamage;
	}

	/// <summary>
	/// When the hero is still attacking a living target, it turns toward the target's current side
	/// and calls HeroAttack again. Otherwise it clears mIsAttack where needed and searches.
	/// </summary>
	public override void SettingAttack () {

		if (mIsAttack == true) {
			if (mSelectEnemy != null) {
				if (mSelectEnemy.GetComponent<csEnemyBase> ().mDieState == false) {
					if (base.transform.position.x < mSelectEnemy.transform.position.x) {
						HeroAttack (true);
					} else {
						HeroAttack (false);
					}
				} else {
					mIsAttack = false;
					FindTarget ();
				}
			} else {
				mIsAttack = false;
				FindTarget ();
			}
		} else {
			FindTarget();
		}
	}

	/// <summary>
	/// These overrides only forward to csHeroBase, so the movement and search behaviour comes from
	/// there.
	/// </summary>
	public override void MoveToTartget () {
		base.MoveToTartget ();
	}

	public override void MoveToRandom(){
		base.MoveToRandom ();
	}

	public override void FindTarget () {
		base.FindTarget ();
	}
}
