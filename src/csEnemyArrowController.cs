/*
 * Runs a ranged enemy's targeting loop on top of csEnemyBase. Update drives wandering or chasing,
 * the trigger picks a hero, and a chain of string-named Invoke calls (SettingAttack,
 * DistanceCheck, FindTarget) checks range again and starts attack animations. AttackTiming then
 * spawns either an Fx_Ent effect at the hero or an arrow projectile. AttackEnd restarts the chain
 * or goes back to searching.
 */
using UnityEngine;

/// <summary>
/// Ranged enemy: spots a hero, walks into range, faces it, then attacks; after each shot it waits
/// mAttackSpeed before SettingAttack and mAttackSpeed again before the next range check, as the
/// melee enemy does.
/// </summary>
public class csEnemyArrowController : csEnemyBase 
{
	// Use this for initialization
	void Start () 
	{
	
	}

	// Update is called once per frame
	void Update () 
	{
		// Stun freezes both wandering and chasing. The two flags are checked separately, so either
		// or both movement routines may run in one frame.
		if( mIsPlay == true && mIsStun == false )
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


	void OnTriggerEnter2D(Collider2D other)
	{
		// Ignores heroes while a target is already held. Heroes with Skill_29 in either skill slot
		// are never picked up here.
		if( other.tag == "hero" && mTargetObj == null )
		{
			csHeroBase _hero = other.gameObject.GetComponent<csHeroBase>();
			if( _hero.mSkillKey_1 != "Skill_29" && _hero.mSkillKey_2 != "Skill_29" )
			{
				Vector2 _target = other.gameObject.transform.position;
				// Range is horizontal only: the hero's y is replaced with this enemy's y before
				// measuring.
				_target.y = this.transform.position.y;
				
				float _range = Vector2.Distance( _target, this.transform.position );
				if( _range <= mRange )
				{
					mTargetObj = other.gameObject;
					mIsAttack = true;
					mIsMove = false;
					
					SettingAttack();
				}
				else
				{
					mMoveTargetObj = other.gameObject;
					mIsMove = false;
					
					mAnimation.PlayMove();
					mIsTargetMove = true;
				}
			}
		}
	}

	void SettingAttack() 
	{
		// While stunned nothing is scheduled and the loop stops here.
		if( mIsAttack == true && mIsStun == false){
			if ( mTargetObj != null ) {
				// Invoke takes the method name as a string, so renaming DistanceCheck, FindTarget
				// or SettingAttack breaks the loop without a compile error.
				Invoke ("DistanceCheck", mAttackSpeed);
			}
			else 
			{
				mIsAttack = false;
                Invoke("FindTarget", mAttackSpeed);
			}
		}
	}

	void DistanceCheck()
	{
		if( mTargetObj != null )
		{
			Vector2 _target = mTargetObj.transform.position;
			_target.y = this.transform.position.y;
			float _range = Vector2.Distance( _target, this.transform.position );

            // Faces the target on every check: true and rotation 0 when the hero is to the right,
            // false and a 180 degree Y turn otherwise.
            if (_target.x > this.transform.position.x)
            {
                mDirection = true;
				mCurrDir = true;
                this.transform.rotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                mDirection = false;
				mCurrDir = false;
                this.transform.rotation = Quaternion.Euler(0, 180, 0);
            }

			// The boundary differs from OnTriggerEnter2D: at a distance of exactly mRange the
			// trigger starts attacking, but this check treats it as out of range.
			if( _range >= mRange )
			{
				// Enemies flagged mIsNotMove never chase. They drop the target and go back to
				// random movement with mMoveRandomPos reset to zero.
				if( mIsNotMove == true )
				{
					mIsMove = true;
					mIsAttack = false;
					mTargetObj = null;

					mMoveRandomPos = Vector3.zero;
				}
				else
				{
					mMoveTargetObj = mTargetObj;
					
					mAnimation.PlayMove();
					mIsTargetMove = true;
				}
			}
			else
			{

                mAnimation.PlayAttack(mAttackCount);
			}
		
		}
		else
		{
			mIsAttack = false;
			
			// A lost target starts a search at once, unlike SettingAttack, which waits
			// mAttackSpeed.
			FindTarget();
		}
	}


    public override void AttackTiming()
    {
        if (mTargetObj != null)
        {
            // Nothing is spawned when the target is gone or its hero is dead.
            if (!mTargetObj.GetComponent<csHeroBase>().mDie)
			{
				if( mIsEntAttack == true )
				{
					GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "etc/Fx_Ent", string.Empty );

					Vector3 _hero = mTargetObj.transform.position;
					if (mDirection)
					{
						// The effect ends at the hero's position moved 0.3 toward this enemy; a
						// hero at x 2.0 to the right gives 1.7. Only the rotation set in this
						// branch is kept.
						_hero.x -= 0.3f;
						_obj.transform.position = new Vector3( this.transform.position.x+0.1f, 0.05f, 0);
                    	_obj.transform.rotation = Quaternion.Euler(0, 0, 0);
					}
					else
					{
						_hero.x += 0.3f;
						_obj.transform.position = new Vector3( this.transform.position.x-0.1f, 0.05f, 0);
                    	_obj.transform.rotation = Quaternion.Euler(0, 180, 0);
					}
					_obj.transform.position = _hero;
					_obj.GetComponent<csEntController>().mHeroBase = mTargetObj.GetComponent<csHeroBase>();
					_obj.GetComponent<csEntController>().mAtt = mAttack;
				}
				else
				{
					string _str = string.Empty;

					if( mIsArrow == false )
					{
						_str = "char/EnemyArrowBase";

					}
					else
					{
						_str = "char/EnemyArrow_1_Base";
					}

					GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( _str, string.Empty );
					_obj.transform.localScale = new Vector3(1, 1, 1);

					_obj.GetComponent<csArrowControllerEnemy>().mEnemyController = this;
					_obj.GetComponent<csArrowControllerEnemy>().mAttack = mAttack;
                    _obj.GetComponent<csArrowControllerEnemy>().mAttackType = mEnemyType;

					// The arrow starts 0.1 ahead of this enemy at y 0, and mTargetPos is +1.6 or
					// -1.6 to match the facing.
					if (mDirection)
					{
						_obj.transform.position = new Vector3( this.transform.position.x+0.1f, 0, 0);
                    	_obj.transform.rotation = Quaternion.Euler(0, 0, 0);
						_obj.GetComponent<csArrowControllerEnemy>().mTargetPos = new Vector3( 1.6f, 0, 0);
					}
					else
					{
						_obj.transform.position = new Vector3( this.transform.position.x-0.1f, 0, 0);
                    	_obj.transform.rotation = Quaternion.Euler(0, 180, 0);
						_obj.GetComponent<csArrowControllerEnemy>().mTargetPos = new Vector3( -1.6f, 0, 0);
					}
					// mIsPlay is set last, after the controller, attack and type are assigned.
					_obj.GetComponent<csArrowControllerEnemy>().mIsPlay = true;
				}
            }
        }
    }

    public override void AttackEnd()
    {
        if (mTargetObj != null)
        {
            Invoke("SettingAttack", mAttackSpeed);
        }
        else
        {
            mIsAttack = false;
            Invoke("FindTarget", mAttackSpeed);
        }
    }
}
