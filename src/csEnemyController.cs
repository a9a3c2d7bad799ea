/*
 * Runs one ordinary enemy's behaviour. Update moves it at random or toward a chased hero.
 * OnTriggerEnter2D either locks onto a hero that is already within mRange or starts chasing it.
 * Attacks run in a loop driven by Invoke: SettingAttack waits mAttackSpeed and calls
 * DistanceCheck, which either goes back to moving or plays the attack animation. AttackTiming
 * deals the hit, and AttackEnd schedules the next SettingAttack or a FindTarget. A successful
 * skill roll makes AttackTiming show a boss banner, and three seconds later BossSkill runs the
 * skill picked by the stored MapNumber.
 */
using UnityEngine;

public class csEnemyController : csEnemyBase
{
	public void CastleBoomEnd()	// 광부 이미지 정지 애니메이션 이벤트
	{
		mDieState = false;
		mMainController.mEnemyCreateController.HeroRePlay();
	}

	void Update ()
	{
		if( mIsPlay == true )
		{
			// Movement is frozen while the enemy is at the castle, carrying gold or stunned. The
			// two move flags are checked separately, so both routines run in the same frame if
			// both are set.
			if( mIsCastle == false && mIsGold == false && mIsStun == false )
			{
				if( mIsMove == true )
				{
					MoveToRandom();
				}

				if( mIsTargetMove == true )
				{
					TargetToMove();
				}
			}
		}
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		// Trigger contacts are ignored while at the castle, carrying gold or ore, and also once a
		// target is held, so only the first hero to arrive is picked.
		if( mIsCastle == false && mIsGold == false && mIsOre == false )
		{
			if( other.tag == "hero" && mTargetObj == null )
			{
				csHeroBase mBase = other.gameObject.GetComponent<csHeroBase>();
				// A hero with Skill_29 in either skill slot is never picked up by this trigger.
				if( mBase.mSkillKey_1 != "Skill_29" && mBase.mSkillKey_2 != "Skill_29" )
				{
					// Targets are taken only while the enemy's x lies strictly between -1.67 and
					// 1.67.
					if( transform.position.x < 1.67f && transform.position.x > - 1.67f )
					{
						Vector2 mTarget = other.gameObject.transform.position;
						// Copying the enemy's own y makes this a horizontal distance: an enemy at
						// (0,0) and a hero at (0.5,2) are 0.5 apart.
						mTarget.y = transform.position.y;
						float mDistance = Vector2.Distance( transform.position , mTarget );

						if( mDistance <= mRange )
						{
							mTargetObj = other.gameObject;
							mIsAttack = true;
							// Clearing mIsMove stops the random walk in Update, whether the enemy
							// attacks at once or chases through mIsTargetMove.
							mIsMove = false;

							SettingAttack();
						}
						else
						{
							mMoveTargetObj = other.gameObject;
							mIsMove = false;

							if( mAnimation != null )
							{
								if( mAnimation.mState != "Move" )
								{
									mAnimation.PlayMove();
								}
							}

							mIsTargetMove = true;
						}
					}
				}
			}
		}
	}
	
	void SettingAttack ()	// 적 캐릭 공격 시작
	{
		if( mIsAttack == true && mIsStun == false )
		{
			// The first hit is therefore delayed by mAttackSpeed seconds, and a stunned or
			// non-attacking enemy schedules nothing.
			Invoke( "DistanceCheck" , mAttackSpeed );
		}
	}
	
	void DistanceCheck ()	// 공격 전 거리 재기
	{
		if( mTargetObj != null )
		{
			Vector2 mTargetPos = mTargetObj.transform.position;
			mTargetPos.y = transform.position.y;

			float mDistance = Vector2.Distance( transform.position , mTargetPos );

			// The enemy faces the hero by flipping 180 degrees around y. A hero at exactly the
			// same x counts as being on the left.
			if( mTargetPos.x > transform.position.x )
			{
				mDirection = true;
				mCurrDir = true;
				transform.rotation = Quaternion.Euler( 0 , 0 , 0 );
			}
			else
			{
				mDirection = false;
				mCurrDir = false;
				transform.rotation = Quaternion.Euler( 0 , 180 , 0 );
			}

			// This uses >=, so a hero exactly at mRange counts as too far here, even though the <=
			// test in OnTriggerEnter2D treats it as in range.
			if( mDistance >= mRange )	// 사용자와 거리가 멀 경우 다시 이동 / 매개변수 값보다 거리가 멀 경우
			{
				if( mIsNotMove == true )	// mIsNotMove  : 사용자 추적 가능 여부 / true일 경우 추적 못함 / false일 경우 추적 가능
				{
					mIsMove = true;
					mIsAttack = false;

					mTargetObj = null;
					mMoveRandomPos = Vector3.zero;
				}
				else
				{
					mMoveTargetObj = mTargetObj;

					if( mAnimation != null )
					{
						if( mAnimation.mState != "Move" )
						{
							mAnimation.PlayMove();
						}
					}

					mIsTargetMove = true;
				}
			}
			else
			{
				// Random.Range with ints excludes 100, so the roll is 0..99. With mSkillPer 30,
				// rolls 0..29 set the skill, a 30% chance; 0 never sets it and 100 always does.
				int mRand = Random.Range( 0 , 100 );
				if( mSkillPer > mRand )
				{
					mIsSkill = true;
				}

				if( mAnimation != null )
				{
					mAnimation.PlayAttack( mAttackCount );
				}
			}
		}
		else
		{
			mIsAttack = false;
			FindTarget();
		}
	}

	public override void AttackTiming ()
	{
		if( mTargetObj != null )
		{
			// Dead heroes take no damage and trigger no skill.
			if( mTargetObj.GetComponent<csHeroBase>().mDie == false )
			{
				// Arrow, Long and Ent enemies play no hit sound here.
				if( mEnemyType != "Arrow" && mEnemyType != "Long" && mEnemyType != "Ent" )
				{
					csBGMManager.PlayEffect( mAttackType );
				}

				csHeroBase mBase = mTargetObj.GetComponent<csHeroBase>();
				// The Halloween boss scales damage by hero class. SS takes 0, S takes mAttack×10,
				// A ×5, B and C ×1, so mAttack 12 hits an S hero for 120. Any other class is not
				// hit.
				if( mHalloweenBoss == true )
				{
					string mClass = mBase.mClass;

					if( mClass == "SS" )
					{
						mBase.SubHp( 0 , false , null , false , false , 0.2f , false , 0 , 0.0f );
					}
					else if( mClass == "S" )
					{
						mBase.SubHp( mAttack * 10 , false , null , false , false , 0.2f , false , 0 , 0.0f );
					}
					else if( mClass == "A" )
					{
						mBase.SubHp( mAttack * 5 , false , null , false , false , 0.2f , false , 0 , 0.0f );
					}
					else if( mClass == "B" || mClass == "C" )
					{
						mBase.SubHp( mAttack , false , null , false , false , 0.2f , false , 0 , 0.0f );
					}
				}
				else
				{
					mBase.SubHp( mAttack , false , null , false , false , 0.2f , false , 0 , 0.0f );
				}

				if( mIsSkill == true )
				{
					GameObject mBossEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "skill/BossSkillEffect" , string.Empty );
					mBossEffect.transform.parent = mMainController.mAnchor_Center;
					mBossEffect.transform.localScale = new Vector3( 1.0f , 1.0f , 1.0f );
					mBossEffect.transform.position = Vector3.zero;
					string imageStringAfterRename = csPlayerSecure.GetInstance().GetString("MapNumber");
					// Removing the "Number_" prefix turns "Number_3" into "3". An empty result
					// becomes "1", and "11" reuses the map 6 icon.
					imageStringAfterRename = imageStringAfterRename.Replace("Number_", string.Empty);
					if(imageStringAfterRename == string.Empty)
						imageStringAfterRename = "1";
					else if(imageStringAfterRename == "11")
						imageStringAfterRename = "6";

					mBossEffect.GetComponent<csBossSkillEffect>().mBossSprite.spriteName = "Icon_Boss("+imageStringAfterRename+")";
					mBossEffect.GetComponent<csBossSkillEffect>().mBossSprite_1.spriteName = "Icon_Boss("+imageStringAfterRename+")";
					// mIsSkill stays set until BossSkill clears it three seconds later.
					Invoke( "BossSkill" , 3.0f );
				}
			}
		}
	}
	
	public override void BossSkill ()
	{
		mMainController.mEnemyCreateController.mMapAnim.SetTrigger( "Skill" );
		mIsSkill = false;
		
		// The map key is parsed as in AttackTiming, but "11" is not remapped here.
		string mMapStr = csPlayerSecure.GetInstance().GetString( "MapNumber" );
		mMapStr = mMapStr.Replace( "Number_" , string.Empty);
		if(mMapStr == string.Empty)
			mMapStr = "1";
		// Maps 6, 7 and 8 have their own skills. Maps 11 and 12 pass this test but match no inner
		// branch, so for them only the map "Skill" trigger fires.
		if( mMapStr == "11" || mMapStr == "12" || mMapStr == "6" || mMapStr == "7" || mMapStr == "8" )
		{
			if( mMapStr == "6" )
			{
				mThunderCount = 0;
				SkillThunder();
			}
			else if( mMapStr == "7" )
			{
				// Map 7 picks silence or thunder with equal odds.
				int mRand = Random.Range( 0 , 2 );

				if( mRand == 0 )
				{
					GameObject mSilence = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "skill/Boss_Skill_Act7" , string.Empty );
					mSilence.transform.position = Vector3.zero; 

					csPlayerSecure.GetInstance().SetString( "Boss_Skill_7" , "Y" );
					mMainController.mEnemyCreateController.BossSkillSilence();

					// Cancelling any pending end timer before re-invoking makes the silence last
					// five seconds from the latest cast.
					if( IsInvoking("BossSkil_7_End") ){ CancelInvoke( "BossSkil_7_End" ); }
					Invoke( "BossSkil_7_End" , 5.0f );
				}
				else
				{
					mThunderCount = 0;
					SkillThunder();
				}
			}
			else if( mMapStr == "8" )
			{
				int mRand = Random.Range( 0 , 2 );
				
				// Only one shield exists at a time. After ShieldOff destroys it, Unity's
				// overloaded == makes the stale reference compare equal to null, so a new shield
				// can be raised.
				if( mShieldObj != null )
				{
					mRand = 1;
				}

				if( mRand == 0 )
				{
					GameObject mShield = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "skill/Boss_Skill_Act8_01" , string.Empty );
					mShield.transform.parent = mShieldPos.transform;
					mShield.transform.localPosition = Vector3.zero;

					mShieldObj = mShield;

					Invoke( "ShieldOff" , 6.0f );
				}
				else
				{
					GameObject mShield = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "skill/Boss_Skill_Act8" , string.Empty );
					mShield.transform.position = Vector3.zero;
					mShield.GetComponent<csBossSkillController>().ShowBossSkill( mAttack , mMapStr , mMainController.mEnemyCreateController.mHeroObj , mShield );
				}
			}
		}
		else
		{
			if( mMapStr == "1" )
			{
				mSoundMaxCount = 6;
				mSoundCount = 0;
				BossSKillSound_1();
			}
			else if( mMapStr == "2" )
			{
				csBGMManager.PlayEffect("Sound_1_16_skill_boss2_bomb_explosion");
			}
			else if( mMapStr == "3" )
			{
				csBGMManager.PlayEffect("Sound_1_17_skill_boss3_lightning_bolt");
			}
			else if( mMapStr == "4" )
			{
				csBGMManager.PlayEffect("Sound_1_18_skill_boss4_ice_bolt");
			}
			else if( mMapStr == "5" )
			{
				mSoundMaxCount = 5;
				mSoundCount = 0;
				BossSKillSound_2();
			}

			// The prefab name comes from the map key: map "3" loads "skill/Boss_Skill_Act3" and
			// deals mAttack×6 to the hero list.
			GameObject mEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "skill/Boss_Skill_Act"+mMapStr , string.Empty );
			mEffect.transform.position = Vector3.zero; 
			mEffect.GetComponent<csBossSkillController>().ShowBossSkill( mAttack * 6 , mMapStr , mMainController.mEnemyCreateController.mHeroObj , null );
		}
	}

	void ShieldOff ()
	{
		if( mShieldObj != null )
		{
			Destroy( mShieldObj );
		}
	}

	/// <summary>
	/// The loop continues against a held target; without one, the enemy searches again after the
	/// same delay.
	/// </summary>
	public override void AttackEnd ()
	{
		if( mTargetObj != null )
		{
			Invoke( "SettingAttack" , mAttackSpeed );
		}
		else
		{
			mIsAttack = false;
			Invoke( "FindTarget" , mAttackSpeed );
		}
	}
	
}
