using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Meteor falling to the ground position; on landing it hits whatever is inside the trigger.
/// </summary>
public class csMeteorController : MonoBehaviour 
{
	public int mAtt = 0;
	public GameObject mHero = null;
	public bool mCri = false;
	public bool mKnockBack = false;
	public bool mStun = false;
	public int mAttackPlus = 0;
	public float mResistDown = 0;
	public Vector3 mTargetPos = Vector3.zero;
	public bool mIsPlay = false;

	public bool mWantedState;
	public bool mWantedEnemy = false;

	private List<GameObject> mEnemyList = new List<GameObject>();

	public void ShowMeteor( GameObject _obj , Vector3 _pos , int _att , bool _cri , bool _knockback , bool _stun , int _plus , float _down , bool _wanted , bool _wantedEnemy )
	{
		mHero = _obj;
		mTargetPos = _pos;
		mAtt = _att;
		mCri = _cri;
		mKnockBack = _knockback;
		mStun = _stun;
		mAttackPlus = _plus;
		mResistDown = _down;
		mWantedState = _wanted;
		mWantedEnemy = _wantedEnemy;
		mIsPlay = true;
	}

	void Update()
	{
		if(mIsPlay)
		{
			// Moves 2 units a second toward the ground position.
			Vector2 tPos = Vector2.MoveTowards(transform.position, mTargetPos, Time.deltaTime * 2f);
			transform.position = new Vector3(tPos.x, tPos.y, 0);
			if(Vector2.Distance(transform.position, mTargetPos) < 0.01f)
			{
				// Triggers of the landing position arrive on the next frame.
				mIsPlay = false;
				Invoke("MeteorBoom" , 0.1f);
			}
		}
	}

	void OnTriggerEnter2D( Collider2D other )
	{
		// Targets are collected during the flight too. Those still inside on landing are hit, each
		// listed only once.
		if(IsTarget(other) && !mEnemyList.Contains(other.gameObject))
		{
			mEnemyList.Add(other.gameObject);
		}
	}

	void OnTriggerExit2D( Collider2D other )
	{
		if(IsTarget(other))
		{
			// A target that leaves the trigger before landing is not hit.
			mEnemyList.Remove(other.gameObject);
		}
	}

	// Wanted mode: heroes or enemies by mWantedEnemy; otherwise enemies and walls, skipping ore.
	private bool IsTarget( Collider2D other )
	{
		return csFireBallController.IsSkillTarget( other , mWantedState , mWantedEnemy );
	}

	private void MeteorBoom()
	{
		// Every listed target is hit once; the meteor is then destroyed.
		for(int i = 0; i < mEnemyList.Count; i++)
		{
			if(mEnemyList[i] != null)
			{
				// The bound of 1.71 is slightly wider than the 1.7 used for direct hits.
				if(mEnemyList[i].transform.position.x > - 1.71f && mEnemyList[i].transform.position.x < 1.71f)
				{
					if(mWantedState)
					{
						mEnemyList[i].GetComponent<csHeroBase>().SubHp(mAtt , mCri , null , false , false , 0.2f , false , 0 ,0);
					}
					else
					{
						// Knockback and stun reach only enemies, not wanted-mode heroes.
						mEnemyList[i].GetComponent<csEnemyBase>().SubHp(mAtt , mHero , false , mCri , mKnockBack , 0 , mStun , mAttackPlus , mResistDown );
					}
				}
			}
		}
		Destroy( gameObject );
	}
}
