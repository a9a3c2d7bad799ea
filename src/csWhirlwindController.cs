using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Whirlwind on the hero: hits whatever stays inside the trigger every tick, then hands the hero
/// back through EndWhirlwind and removes itself.
/// </summary>
public class csWhirlwindController : MonoBehaviour 
{
	public int mAtt = 0;
	public GameObject mHero = null;
	public bool mCri = false;
	public int mAttackPlus = 0;

	private int mCount = 0;

	public bool mWantedState;
	public bool mWantedEnemy = false;

	private List<GameObject> mEnemyList = new List<GameObject>();

	public void ShowWhirlwind( int _att , GameObject _obj , bool _cri , int _plus , bool _wanted = false , bool _wantedEnemy = false )
	{
		// The caller's damage is dealt on every tick.
		mAtt = _att;
		mHero = _obj;
		mCri = _cri;
		mAttackPlus = _plus;
		mWantedState = _wanted;
		mWantedEnemy = _wantedEnemy;

		Invoke("Whirlwind" , 0.2f);
	}

	void OnTriggerEnter2D( Collider2D other )
	{
		if(IsTarget(other) && !mEnemyList.Contains(other.gameObject))
		{
			mEnemyList.Add(other.gameObject);
		}
	}

	void OnTriggerExit2D( Collider2D other )
	{
		if(IsTarget(other))
		{
			mEnemyList.Remove(other.gameObject);
		}
	}

	// Wanted mode: heroes or enemies by mWantedEnemy; otherwise enemies and walls, skipping ore.
	private bool IsTarget( Collider2D other )
	{
		return csFireBallController.IsSkillTarget( other , mWantedState , mWantedEnemy );
	}

	private void Whirlwind()
	{
		for(int i = 0; i < mEnemyList.Count; i++)
		{
			if(mEnemyList[i] != null)
			{
				if(mEnemyList[i].transform.position.x > - 1.71f && mEnemyList[i].transform.position.x < 1.71f)
				{
					if(mWantedState)
					{
						mEnemyList[i].GetComponent<csHeroBase>().SubHp(mAtt , mCri , null , false , false , 0.2f , false , 0 ,0);
					}
					else
					{
						mEnemyList[i].GetComponent<csEnemyBase>().SubHp(mAtt , mHero , true , mCri , false , 0 , false , mAttackPlus , 0 );
					}
				}
			}
		}

		mCount ++;
		// First hit after 0.2 s, then every 0.5 s; after the 10th the hero is restored.
		if(mCount < 10)
		{
			Invoke("Whirlwind" , 0.5f);
		}
		else
		{
			if(mHero != null)
			{
				mHero.GetComponent<csHeroBase>().EndWhirlwind();
			}
			Destroy( gameObject );
		}
	}
}
