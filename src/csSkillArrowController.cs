using UnityEngine;

/// <summary>
/// Skill arrow flying to mTargetPos; the first target it meets takes the hit and the arrow is gone.
/// </summary>
public class csSkillArrowController : MonoBehaviour 
{
	public int mAtt = 0;
	public GameObject mHero = null;
	public bool mCri = false;
	public bool mKnockBack = false;
	public int mAttackPlus = 0;
	public float mResistDown = 0;
	public Vector3 mTargetPos = Vector3.zero;
	public bool mIsPlay = false;

	public bool mWantedState;
	public bool mWantedEnemy = false;

	public void ShowSkill( GameObject _obj , Vector3 _targetPos , int _att , bool _cri , bool _knockback , int _plus , float _down , bool _wanted , bool _wantedEnemy )
	{
		mHero = _obj;
		mTargetPos = _targetPos;
		mAtt = _att;
		mCri = _cri;
		mKnockBack = _knockback;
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
			// A missed shot ends at its target point.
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
			mIsPlay = false;
			if(mWantedState)
			{
				other.gameObject.GetComponent<csHeroBase>().SubHp(mAtt , mCri , null , false , false , 0.2f , false , 0 ,0);
			}
			else
			{
				other.gameObject.GetComponent<csEnemyBase>().SubHp(mAtt , mHero , true , mCri , mKnockBack , 0 , false , mAttackPlus , mResistDown );
			}
			Destroy( gameObject );
		}
	}

	// Wanted mode: heroes or enemies by mWantedEnemy; otherwise enemies and walls, skipping ore.
	private bool IsTarget( Collider2D other )
	{
		return csFireBallController.IsSkillTarget( other , mWantedState , mWantedEnemy );
	}
}
