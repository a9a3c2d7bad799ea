/*
 * Controls the dragon boss. While mIsState is "Default", Update calls FindTarget every frame,
 * which splits heroes in mController.mHeroList into near (up to 1.2) and far, sets the state to
 * "Attack" and fires one of three animator triggers. mAgoAttackType rotates the choice so the same
 * kind is not picked twice in a row. Attack 1 is a breath that damages far heroes every two
 * seconds, attack 2 hits near heroes once, and attack 3 spawns a skill effect over the whole hero
 * list. Each path ends by restoring "Default" so that the next choice can happen.
 */
using UnityEngine;
using System.Collections.Generic;

public class csEnemyDragonController : csEnemyBase
{
	private string mAnimationState = "Default";
	
	public UnityEngine.Animator mDragonAnim;
	
	public csDragonMapController mController;
	
	public int mAtk_1;
	public int mAtk_2;
	public int mAtk_3;

	/// <summary>
	/// Holds the previous attack kind, which decides the next one.
	/// </summary>
	private string mAgoAttackType = string.Empty;
	private string mCurrentAttackType = string.Empty;

	/// <summary>
	/// Any value other than "Default" stops Update from choosing a new attack.
	/// </summary>
	private string mIsState = "Default";

	public override void Start ()
	{
		base.Start();
	}
	
	void Update ()
	{
		if( mIsPlay == true )
		{
			if( mIsState == "Default" )
			{
				FindTarget();
			}
		}
	}
	
	public override void FindTarget ()
	{
		if( mController.mHeroList.Count > 0 )
		{
			List<GameObject> mList = mController.mHeroList;
			bool mShort = false;
			bool mLong = false;
			for( int i = 0 ; i < mList.Count ; i ++ )
			{
				float mDistance = Vector2.Distance( this.transform.position , mList[i].transform.position );
				// A hero at exactly 1.2 counts as near here, and BreathDamage's >= 1.2 also counts
				// it as far.
				if( mDistance <= 1.2f )
				{
					// Short Dis Attack
					mShort = true;
					mIsState = "Attack";
				}
				else
				{
					// Long Dis Attack
					mLong = true;
					mIsState = "Attack";
				}
			}
			
			// With heroes at both ranges the attacks cycle Short (Attack_2), Long (Attack_1), All
			// (Attack_3), then Short again.
			if( mShort == true && mLong == true )
			{
				if( mAgoAttackType == string.Empty || mAgoAttackType == "All" )
				{
					mCurrentAttackType = "Short";
					mAgoAttackType = "Short";
					mDragonAnim.SetTrigger( "Attack_2" );
				}
				else if( mAgoAttackType == "Short" )
				{
					mCurrentAttackType = "Long";
					mAgoAttackType = "Long";
					mDragonAnim.SetTrigger( "Attack_1" );
				}
				else if( mAgoAttackType == "Long" )
				{
					mCurrentAttackType = "All";
					mAgoAttackType = "All";
					mDragonAnim.SetTrigger( "Attack_3" );
				}
			}
			else
			{
				// With only near heroes, Short and All alternate; with only far heroes, Long and
				// All alternate.
				if( mShort == true )
				{
					if( mAgoAttackType == "Short" )
					{
						mCurrentAttackType = "All";
						mAgoAttackType = "All";
						mDragonAnim.SetTrigger( "Attack_3" );
					}
					else
					{
						mCurrentAttackType = "Short";
						mAgoAttackType = "Short";
						mDragonAnim.SetTrigger( "Attack_2" );
					}
				}
				else if( mLong == true )
				{
					if( mAgoAttackType == "Long" )
					{
						mCurrentAttackType = "All";
						mAgoAttackType = "All";
						mDragonAnim.SetTrigger( "Attack_3" );
					}
					else
					{
						mCurrentAttackType = "Long";
						mAgoAttackType = "Long";
						mDragonAnim.SetTrigger( "Attack_1" );
					}
				}
			}
		}
		else
		{
			// An empty hero list returns the animator to "Default" unless it is already recorded
			// as there.
			if( mAnimationState != "Default" )
			{
				mDragonAnim.SetTrigger( "Default" );
				mAnimationState = "Default";
			}
		}
	}
	
	public void Attack_1_Start ()
	{
		Debug.Log("Dragon Breath Start");
		mIsAttack = true;
		BreathDamage();
	}
	
	void BreathDamage ()
	{
		if( mIsAttack == true )
		{
			List<GameObject> mList = mController.mHeroList;
			for( int i = 0 ; i < mList.Count ; i ++ )
			{
				float mDistance = Vector2.Distance( this.transform.position , mList[i].transform.position );
				if( mDistance >= 1.2f )
				{
					csHeroBase mBase = mList[i].GetComponent<csHeroBase>();
					mBase.SubHp( mAtk_1 , false , null , false , false , 0.2f , false , 0 , 0.0f );
				}
			}

			// Reschedules itself every two seconds until Attack_1_End clears mIsAttack and cancels
			// the pending call.
			Invoke( "BreathDamage" , 2.0f );
		}
	}
	
	public void Attack_1_End ()
	{
		Debug.Log("Dragon Breath End");
		mIsAttack = false;
		if( IsInvoking("BreathDamage") ){ CancelInvoke( "BreathDamage" ); }
		mIsState = "Default";
	}

	public override void AttackTiming ()
	{
		List<GameObject> mList = mController.mHeroList;
		for( int i = 0 ; i < mList.Count ; i ++ )
		{
			float mDistance = Vector2.Distance( this.transform.position , mList[i].transform.position );
			if( mDistance <= 1.2f )
			{
				csHeroBase mBase = mList[i].GetComponent<csHeroBase>();
				mBase.SubHp( mAtk_2 , false , null , false , false , 0.2f , false , 0 , 0.0f );
			}
		}

		mIsState = "Default";
	}
	
	public void Attack_3_Start ()
	{
		GameObject mEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Boss_Skill_Act2",string.Empty );
		mEffect.transform.position = Vector3.zero;
		// Reuses the map 2 boss skill against every listed hero, with mAtk_3 10 dealing 60.
		mEffect.GetComponent<csBossSkillController>().ShowBossSkill( mAtk_3 * 6 , "2" , mController.mHeroList , null );

		// Two seconds later the landing trigger fires, and Attack_3_Come_End then lets Update
		// choose again.
		Invoke( "Attack_3_Come" , 2.0f );
	}
	
	public void Attack_3_Come ()
	{
		mDragonAnim.SetTrigger( "Attack_3_End" );
	}
	
	public void Attack_3_Come_End ()
	{
		mIsState = "Default";
	}
}
