using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fireball flying to mTargetPos; on the first target it meets it plays "Boom" and every target
/// of mSelectEnemy within 0.3 of it takes magic damage.
/// </summary>
public class csFireBallController : MonoBehaviour 
{
	public List<GameObject> mSelectEnemy = new List<GameObject>();

	public int mAtt = 0;
	public GameObject mHero = null;
	public Animator mAni = null;
	public bool mCri = false;
	public int mAttackPlus = 0;
	public float mResistDown = 0;
	public Vector3 mTargetPos = Vector3.zero;
	public bool mIsPlay = false;

	public bool mWantedState;
	public bool mWantedEnemy = false;

	public void ShowFireBall( GameObject _obj , int _att , Animator _ani , Vector3 _targetPos , bool _cri , int _plus , float _down , bool _wanted , bool _wantedEnemy )
	{
		mHero = _obj;
		mAtt = _att;
		mAni = _ani;
		mTargetPos = _targetPos;
		mCri = _cri;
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
			Vector2 tPos = Vector2.MoveTowards(transform.position, mTargetPos, Time.deltaTime * 2f);
			transform.position = new Vector3(tPos.x, tPos.y, 0);
			if(Vector2.Distance(transform.position, mTargetPos) < 0.01f)
			{
				Destroy( gameObject );
			}
		}
	}

	void OnTriggerEnter2D( Collider2D other )
	{
		if(mIsPlay && IsTarget(other) && other.transform.position.x > -1.7f && other.transform.position.x < 1.7f)
		{
			// Stops in place so the "Boom" animation plays there.
			mIsPlay = false;
			if(mAni != null)
			{
				mAni.SetTrigger("Boom");
			}

			// A copy is walked so targets removed during SubHp do not shift the loop.
			List<GameObject> tEnemy = new List<GameObject>(mSelectEnemy);
			for(int i = 0; i < tEnemy.Count; i++)
			{
				if(tEnemy[i] != null && Vector2.Distance(other.transform.position, tEnemy[i].transform.position) <= 0.3f)
				{
					if(mWantedState)
					{
						tEnemy[i].GetComponent<csHeroBase>().SubHp(mAtt , mCri , null , false , false , 0.2f , false , 0 ,0);
					}
					else
					{
						tEnemy[i].GetComponent<csEnemyBase>().SubHp(mAtt , mHero , false , mCri , false , 0 , false , mAttackPlus , mResistDown );
					}
				}
			}
			Destroy( gameObject , 1f );
		}
	}

	// Wanted mode: heroes or enemies by mWantedEnemy; otherwise enemies and walls, skipping ore.
	private bool IsTarget( Collider2D other )
	{
		return IsSkillTarget( other , mWantedState , mWantedEnemy );
	}

	// The targeting every skill effect's IsTarget uses.
	public static bool IsSkillTarget( Collider2D other , bool _wanted , bool _wantedEnemy )
	{
		if(_wanted)
		{
			return other.tag == (_wantedEnemy ? "hero" : "enemy");
		}
		return (other.tag == "enemy" || other.tag == "Wall") && !other.gameObject.GetComponent<csEnemyBase>().mIsOre;
	}
}
