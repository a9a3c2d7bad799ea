/*
 * Runs a timed area attack: ShowArrowShawer stores the damage settings and schedules ArrowShawer,
 * the trigger callbacks keep a list of the objects currently overlapping this collider, and each
 * ArrowShawer tick damages the listed objects near the centre. The attack ticks 16 times, first
 * after 0.2 s and then every 0.5 s, and the object destroys itself after the last tick.
 */
using System.Collections.Generic;
using UnityEngine;

public class csArrowShawerController : MonoBehaviour 
{
	public int mAtt = 0;
	public GameObject mHero = null;
	public bool mCri = false;
	public int mAttackPlus = 0;
	public float mResistDown = 0;

	private int mCount = 0;

	public bool mWantedState;
	public bool mWantedEnemy = false;

	private List<GameObject> mEnemyList = new List<GameObject>();

	public void ShowArrowShawer( int _att , GameObject _obj , bool _cri , int _plus , float _down , bool _wanted , bool _wantedEnemy = false )
	{
		mCri = _cri;
		mAtt = _att;
		// The total attack is split across the 16 ticks with integer division: 160 gives 10 per
		// tick, and 20 gives 1.
		mAtt /= 16;
		mHero = _obj;
		mAttackPlus = _plus;
		mResistDown = _down;
		mWantedState = _wanted;
		mWantedEnemy = _wantedEnemy;
		
		Invoke("ArrowShawer" , 0.2f);
	}

	void OnTriggerEnter2D( Collider2D other )
	{
		// In wanted state the tracked tag is "hero" when mWantedEnemy is set and "enemy"
		// otherwise; outside wanted state, enemies and walls are tracked unless their csEnemyBase
		// marks them as ore. Contains checks keep each object in the list at most once.
		if(mWantedState)
		{
			if(mWantedEnemy)
			{
				if(other.tag == "hero")
				{
					if(!mEnemyList.Contains(other.gameObject))
					{
						mEnemyList.Add(other.gameObject);
					}
				}
			}
			else
			{
				if(other.tag == "enemy")
				{
					if(!mEnemyList.Contains(other.gameObject))
					{
						mEnemyList.Add(other.gameObject);
					}
				}
			}
		}

		else
		{
			if(other.tag == "enemy" || other.tag == "Wall")
			{
				if(!other.gameObject.GetComponent<csEnemyBase>().mIsOre)
				{
					if(!mEnemyList.Contains(other.gameObject))
					{
						mEnemyList.Add(other.gameObject);
					}
				}
			}
		}
	}

	void OnTriggerExit2D( Collider2D other )
	{
		if(mWantedState)
		{
			if(mWantedEnemy)
			{
				if(other.tag == "hero")
				{
					if(mEnemyList.Contains(other.gameObject))
					{
						mEnemyList.Remove(other.gameObject);
					}
				}
			}
			else
			{
				if(other.tag == "enemy")
				{
					if(mEnemyList.Contains(other.gameObject))
					{
						mEnemyList.Remove(other.gameObject);
					}
				}
			}
		}
		else
		{
			if(other.tag == "enemy" || other.tag == "Wall")
			{
				if(!other.gameObject.GetComponent<csEnemyBase>().mIsOre)
				{
					if(mEnemyList.Contains(other.gameObject))
					{
						mEnemyList.Remove(other.gameObject);
					}
				}
			}
		}
	}

	private void ArrowShawer()
	{
		for(int i = 0; i < mEnemyList.Count; i++)
		{
			if(mEnemyList[i] != null)
			{
				// Only targets with x strictly between -1.71 and 1.71 take damage; entries that
				// have become null are skipped but stay in the list.
				if(mEnemyList[i].transform.position.x > - 1.71f)
				{
					if(mEnemyList[i].transform.position.x < 1.71f)
					{
						if(mWantedState)
						{
							mEnemyList[i].GetComponent<csHeroBase>().SubHp(mAtt , mCri , null , false , false , 0.2f , false , 0 ,0);
						}
						else
						{
							mEnemyList[i].GetComponent<csEnemyBase>().SubHp(mAtt , mHero , true , mCri , false , 0 , false , mAttackPlus , mResistDown );
						}
						
					}
				}
				
			}
		}
		
		mCount ++;
		// mCount is only ever incremented, so the last tick lands at 0.2 + 15 × 0.5 = 7.7 s.
		if(mCount < 16)
		{
			Invoke("ArrowShawer" , 0.5f);
		}
		else
		{
			Destroy( gameObject );
		}
	}
}
