/*
 * Drives an enemy's visuals in two ways: sprite swaps loaded from Resources under
 * images/HeroImage/Enemy/ as a name prefix plus a two-digit frame number, and Animator triggers
 * for the move and attack states. mState records the last requested state. The attack-timing,
 * attack-end and die-end methods hand control back to mEnemyController.
 */
using UnityEngine;

public class csEnemyAnimation : MonoBehaviour {
	public SpriteRenderer		mSpriteRenderer;
	public Animator				mAnimator;
	public csEnemyBase          mEnemyController;
	public string				mMoveString			= string.Empty;
	public string				mAttackString	    = string.Empty;
	public float                mMoveSpeed          = 1f;
	public float                mAttackSpeed        = 1f;
	public string				mState              = string.Empty;

	/// <summary>
	/// Frame counters. The Start methods reset them to 1, and each step method increments before
	/// loading, so the first step after a start shows frame 02.
	/// </summary>
	int							mMoveIndex          = 1;
	int							mAttackIndex	    = 1;

	public void AnimationSpeed(float _speed)
	{
		mAnimator.speed = _speed;
	}
    public void IdleAnimation()
    {
        // Ore enemies keep their current sprite and mState.
        if (mEnemyController.mIsOre == false)
        {
            mState = "Idle";
            mSpriteRenderer.sprite = Resources.Load("images/HeroImage/Enemy/" + mMoveString + "01", typeof(Sprite)) as Sprite;
        }
    }
	public void MoveAnimation()
	{
		mState = "Move";

		mMoveIndex++;
		string index = mMoveIndex.ToString();
		// Pads single digits, so frame 3 loads prefix+"03". From 10 up the number is used as is,
		// so 12 gives prefix+"12".
		if( index.Length == 1 )
		{
			index = "0" + index;
		}
		mSpriteRenderer.sprite = Resources.Load( "images/HeroImage/Enemy/"+mMoveString+index, typeof(Sprite)) as Sprite;
	}

	public void MoveAnimationStart()
	{
		mState = "Move";

		mMoveIndex = 1;
		mSpriteRenderer.sprite = Resources.Load( "images/HeroImage/Enemy/"+mMoveString+"01", typeof(Sprite)) as Sprite;
	}

	public void AttackAnimationStart()
	{
		mState = "Attack";

        mAttackIndex = 1;
        mSpriteRenderer.sprite = Resources.Load("images/HeroImage/Enemy/" + mAttackString + "01", typeof(Sprite)) as Sprite;
	}

	public void AttackAnimation()
	{
		mState = "Attack";
		mAttackIndex++;
		string index = mAttackIndex.ToString();
		if( index.Length == 1 )
		{
			index = "0" + index;
		}
		mSpriteRenderer.sprite = Resources.Load( "images/HeroImage/Enemy/" + mAttackString + index, typeof(Sprite) ) as Sprite;
	}

	public void AttackTiming()
    {
        mState = "Attack";
		mEnemyController.AttackTiming();
    }

    public void AttackAnimationEnd()
	{
		mState = "Attack";
        // Shows the first move frame again before telling the controller the attack is over.
        mSpriteRenderer.sprite = Resources.Load("images/HeroImage/Enemy/" + mMoveString + "01", typeof(Sprite)) as Sprite;
        mEnemyController.AttackEnd();
	}
    public void PlayMove()
    {
        // Skips the trigger when layer 0 is already in Enemy_Move, so repeated calls do not queue
        // Move again. Never fires once the controller is dying.
        if( mAnimator.GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash("Base Layer.Enemy_Move") &&
			mEnemyController.mDieState == false )
        {
            mState = "Move";
            mAnimator.SetTrigger("Move");
        }
    }
    public void PlayAttack( string _count )
    {
		if( mEnemyController.mDieState == false )
		{
			mState = "Attack";
			
			// Only "7", "6", "14" and "21" map to a trigger. Any other string still sets mState to
			// Attack but starts no animation.
			if( _count == "7" )
			{
				mAnimator.SetTrigger ("Attack");
			}
			else if( _count == "6" )
			{
				mAnimator.SetTrigger ("Attack_6");
			}
			else if( _count == "14" )
			{
				mAnimator.SetTrigger ("Attack_14");
			}
			else if( _count == "21" )
			{
				mAnimator.SetTrigger ("Attack_21");
			}
		}
    }

	public void PlayAttack6()
	{
		if( mEnemyController.mDieState == false )
		{
			mAnimator.SetTrigger ("Attack_6");
		}
	}

	public void PlayAttack14()
	{
		if( mEnemyController.mDieState == false )
		{
			mAnimator.SetTrigger ("Attack_14");
		}
	}

	public void PlayAttack21()
	{
		if( mEnemyController.mDieState == false )
		{
			mAnimator.SetTrigger ("Attack_21");
		}
	}

	public void DieEnd()
	{
		mEnemyController.EnemyDestroy ();
	}
}
