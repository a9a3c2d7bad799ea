/*
 * Animates a hero by swapping sprites frame by frame. Each sprite is loaded from Resources at
 * "images/HeroImage/Character/CharacterImage/" plus mMoveString or mAttackString and a two-digit
 * frame index. Each MoveAnimation or AttackAnimation call advances one frame, and the matching
 * Start methods reset the counter to frame 01. Animator triggers switch between move, attack and
 * idle. Attack timing, attack end and death are forwarded to csHeroBase.
 */
using UnityEngine;

public class csHeroAnimation : MonoBehaviour
{
	public UnityEngine.SpriteRenderer mSpriteRenderer;
	public UnityEngine.Animator mAnimator;

	public csHeroBase mHeroController;

	public GameObject mEffectPos;
	
	public string mMoveString = string.Empty;
	public string mAttackString = string.Empty;

	/// <summary>
	/// Frame counters start at 1 and are incremented before each load, so the first advance shows
	/// frame 02.
	/// </summary>
	private int mMoveIndex = 1;
	private int mAttackIndex = 1;


	public int mAttackCount;	// 공격 애니메이션 프레임 갯수
	
	public float mMoveSpeed = 1.0f;
	public float mAttackSpeed = 1.0f;

	public string mAttackType = string.Empty;

	private string mState = string.Empty;
	
	void Update ()
	{
	}

	public void AnimationSpeed ( float _speed )
	{
		mAnimator.speed = _speed;
	}

	public void IdleAnimation ()
	{
		mSpriteRenderer.sprite = Resources.Load("images/HeroImage/Character/CharacterImage/"+mMoveString+"01",typeof(Sprite)) as Sprite;
	}

	public void MoveAnimation ()
	{
		mMoveIndex ++;
		
		string mIndex = "1";
		// Unless mAttackCount is 10, frame 5 shows frame 01 instead. The counter itself keeps
		// counting.
		if( mAttackCount != 10 )
		{
			if( mMoveIndex == 5 )
			{
				mIndex = "1";
			}
			else
			{
				mIndex = mMoveIndex.ToString();
			}
		}
		else
		{
			mIndex = mMoveIndex.ToString();
		}
		
		// Pads to two digits: 3 becomes "03", while 12 stays "12".
		if( mIndex.Length == 1 )
		{
			mIndex = "0"+mIndex;
		}
		
		Sprite mSprite = Resources.Load("images/HeroImage/Character/CharacterImage/"+mMoveString+mIndex,typeof(Sprite)) as Sprite;
		mSpriteRenderer.sprite = mSprite;
	}
	
	public void MoveAnimationStart ()
	{
		mMoveIndex = 1;
		mSpriteRenderer.sprite = Resources.Load("images/HeroImage/Character/CharacterImage/"+mMoveString+"01",typeof(Sprite)) as Sprite;
	}
	
	public void MoveAnimationEnd ()
	{
		mState = "MoveEnd";
		mMoveIndex = 1;
		mSpriteRenderer.sprite = Resources.Load("images/HeroImage/Character/CharacterImage/"+mMoveString+"01",typeof(Sprite)) as Sprite;
	}
	
	public void AttackAnimationStart ()
	{
		mAttackIndex = 1;
		mSpriteRenderer.sprite = Resources.Load("images/HeroImage/Character/CharacterImage/"+mAttackString+"01",typeof(Sprite)) as Sprite;
	}
	
	public void AttackAnimation ()
	{
		mAttackIndex ++;
		
		string mIndex = mAttackIndex.ToString();
		
		if( mIndex.Length == 1 )
		{
			mIndex = "0"+mIndex;
		}
		
		mSpriteRenderer.sprite = Resources.Load("images/HeroImage/Character/CharacterImage/"+mAttackString+mIndex,typeof(Sprite)) as Sprite;
	}
	
	public void AttackAnimationEnd ()
	{
		// Restores the first move frame before telling the hero controller that the attack has
		// finished.
		mSpriteRenderer.sprite = Resources.Load("images/HeroImage/Character/CharacterImage/"+mMoveString+"01",typeof(Sprite)) as Sprite;
		mHeroController.AttackEnd();
	}

	public void AttackTiming ()
	{
		mHeroController.AttackTiming();
	}

	public void PlayMove ()
	{
		if( mState != "Move" )
		{
			// Move is triggered only if mState is not "Move" and the animator is not already in
			// the CharacterImage_Move state, so a running move is not restarted.
			if( mAnimator.GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash("Base Layer.CharacterImage_Move") )
			{
				mState = "Move";
				mAnimator.SetTrigger( "Move" );
			}
		}
	}
	
	public void PlayAttack ()
	{
		mState = "Attack";
		// mAttackType names the animator trigger to fire.
		mAnimator.SetTrigger( mAttackType );
	}
	
	public void DieEnd ()
	{
		mHeroController.HeroDestroy();
	}
	
	public void PlayIdel ()
	{
		mState = "Idle";
		mAnimator.SetTrigger( "Idle" );
	}

	public void SueAttackEffect ()
	{
		if( mHeroController != null )
		{
			// Only Hero_69 spawns this effect. It is parented to mEffectPos and faces the hero's
			// mCurrentDir.
			if( mHeroController.mHeroKey == "Hero_69" )
			{
				GameObject mClone = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "etc/Fx_SueAtk" , string.Empty );
				mClone.transform.parent = mEffectPos.transform;
				mClone.transform.localScale = new Vector3( 1.0f , 1.0f , 1.0f );
				mClone.transform.localPosition = Vector3.zero;
				if( mHeroController.mCurrentDir == true )
				{
					mClone.transform.rotation = Quaternion.Euler( 0 , 0 , 0 );
				}
				else
				{
					mClone.transform.rotation = Quaternion.Euler( 0 , 180 , 0 );
				}
			}
		}
	}
}
