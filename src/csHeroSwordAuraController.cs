using UnityEngine;

/// <summary>
/// Sword aura (and drill) moving from the hero to mTargetPos once mIsPlay is set, hitting every
/// target it passes. In the tutorial it reports "EnemyDie" to mTutorialListener when it arrives.
/// </summary>
public class csHeroSwordAuraController : MonoBehaviour 
{
	public GameObject mHeroObj = null;
	public Vector3 mTargetPos = Vector3.zero;
	public int mAtt = 0;
	public int mAttPlus = 0;
	public float mResistDown = 0;
	public bool mCri = false;
	// 드릴만 넉백 (0.4)
	public float mKnockValue = 0;
	public bool mWantedState;
	public bool mWantedEnemy = false;
	public bool mIsPlay = false;
	public csEventReceiver mTutorialListener = null;

	void Update()
	{
		if(mIsPlay)
		{
			Vector2 tPos = Vector2.MoveTowards(transform.position, mTargetPos, Time.deltaTime * 2f);
			transform.position = new Vector3(tPos.x, tPos.y, 0);
			if(Vector2.Distance(transform.position, mTargetPos) < 0.01f)
			{
				mIsPlay = false;
				if(mTutorialListener != null)
				{
					mTutorialListener.Listener("EnemyDie");
				}
				Destroy( gameObject );
			}
		}
	}

	void OnTriggerEnter2D( Collider2D other )
	{
		if(mIsPlay && IsTarget(other) && other.transform.position.x > -1.7f && other.transform.position.x < 1.7f)
		{
			if(mWantedState)
			{
				other.gameObject.GetComponent<csHeroBase>().SubHp(mAtt , mCri , null , false , false , 0.2f , false , 0 ,0);
			}
			else
			{
				other.gameObject.GetComponent<csEnemyBase>().SubHp(mAtt , mHeroObj , true , mCri , mKnockValue > 0 , mKnockValue , false , mAttPlus , mResistDown );
			}
		}
	}

	// Wanted mode: heroes or enemies by mWantedEnemy; otherwise enemies and walls, skipping ore.
	private bool IsTarget( Collider2D other )
	{
		return csFireBallController.IsSkillTarget( other , mWantedState , mWantedEnemy );
	}
}
