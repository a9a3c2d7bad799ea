/*
 * A hero that walks to the ore object held by the enemy-creation controller and strikes it on an
 * animation cycle, and wanders randomly when there is no ore. Update does nothing until
 * StartUpdate sets mIsPlay. After that it runs touch handling and any movement states whose flags
 * are set. Each attack runs through HeroAttack, then the animation's AttackTiming for damage, then
 * AttackEnd, which schedules SettingAttack or AttackEndFindTarget after mAttackSpeed seconds.
 * Dragging the hero and releasing it above world y=0 moves or retargets it; releasing it below
 * removes it from battle.
 */
using System;
using UnityEngine;

public class csHeroGoldController : csHeroBase
{
	private void Start()
	{
		// Keeps the hero idle for one second, because Update checks mIsPlay, which only
		// StartUpdate sets.
		base.Invoke("StartUpdate", 1f);
	}

	private void StartUpdate()
	{
		this.mIsPlay = true;
		this.FindTarget();
	}

	private void Update()
	{
		// The movement flags are not exclusive, so every flag that is set runs its method in the
		// same frame.
		if (this.mIsPlay && !this.mDie)
		{
			this.HeroThouch();
			if (this.mMoveState)
			{
				this.MoveToTartget();
			}
			if (this.mRandomMoveState)
			{
				this.MoveToRandom();
			}
			if (this.mWhirlwindState)
			{
				this.WhirlwindMove();
			}
		}
	}

	public override void HeroAttack(bool _direction)
	{
		if (!this.mDie)
		{
			if (_direction)
			{
				this.mDirection = true;
				this.mCurrentDir = true;
				// A Y rotation of 0 faces right and 180 mirrors the hero to face left; mDirection
				// and mCurrentDir are kept in step with it.
				base.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			}
			else
			{
				this.mDirection = false;
				this.mCurrentDir = false;
				base.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			}
			if (this.mSelectEnemy != null)
			{
				if (!this.mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
				{
					// The target's y is replaced with the hero's, so only the horizontal gap
					// counts against mRange: with the hero at (0,2), the enemy at (3,5) and a
					// range of 2, the check compares (3,2) to (0,2), gets 3 > 2, and starts
					// moving.
					Vector2 position = this.mSelectEnemy.transform.position;
					position.y = base.transform.position.y;
					if (Vector2.Distance(position, base.transform.position) > this.mRange)
					{
						this.mMoveTargetPos = position;
						this.mMoveState = true;
						this.mIsAttack = false;
					}
					else
					{
						this.mIsAttack = true;
						this.mAnimation.PlayAttack();
					}
				}
				else
				{
					// A dead target is not attacked; a new search is scheduled half a second
					// later.
					base.Invoke("FindTarget", 0.5f);
				}
			}
		}
	}

	public override void AttackTiming()
	{
		// No damage is dealt while mIsSkill is set.
		if (!this.mDie && this.mSelectEnemy != null && !this.mIsSkill)
		{
			csBGMManager.PlayEffect("Sound_0_18_dig_rock");
			csEnemyBase component = this.mSelectEnemy.GetComponent<csEnemyBase>();
			int damage = component.SubHp(this.mAttack, base.gameObject, true, false, false, 0f, false, 0, this.mEnemyResistDown);
			if (this.mSelectEnemy != null)
			{
				GameObject gameObjectFromPrefabString = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultSlashEffect", string.Empty);
				gameObjectFromPrefabString.transform.position = this.mSelectEnemy.transform.position;
			}
		}
	}

	public override void AttackEnd()
	{
		if (!this.mDie)
		{
			if (this.mSelectEnemy != null)
			{
				if (!this.mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
				{
					// The IsInvoking guards stop repeated AttackEnd calls from stacking several
					// pending calls of the same method.
					if (!base.IsInvoking("SettingAttack"))
					{
						base.Invoke("SettingAttack", this.mAttackSpeed);
					}
				}
				else if (!base.IsInvoking("AttackEndFindTarget"))
				{
					base.Invoke("AttackEndFindTarget", this.mAttackSpeed);
				}
			}
			else if (!base.IsInvoking("AttackEndFindTarget"))
			{
				base.Invoke("AttackEndFindTarget", this.mAttackSpeed);
			}
		}
	}

	private void AttackEndFindTarget()
	{
		// Skipped while moving, so a move the player ordered is not cut short by a new search.
		if (!this.mMoveState && !this.mDie)
		{
			this.mIsAttack = false;
			this.FindTarget();
		}
	}

	public override void SettingAttack()
	{
		if (this.mIsAttack && !this.mDie)
		{
			if (this.mSelectEnemy != null)
			{
				if (!this.mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
				{
					// The hero faces the target from the relative x; equal x faces left.
					if (base.transform.position.x < this.mSelectEnemy.transform.position.x)
					{
						this.HeroAttack(true);
					}
					else
					{
						this.HeroAttack(false);
					}
				}
				else
				{
					this.FindTarget();
				}
			}
			else
			{
				this.FindTarget();
			}
		}
		else if (!this.mIsAttack)
		{
			this.FindTarget();
		}
	}

	public override void MoveToTartget()
	{
		base.MoveToTartget();
	}

	public override void MoveToRandom()
	{
		base.MoveToRandom();
	}

	public override void FindTarget()
	{
		if (this.mIsPlay && !this.mDie)
		{
			// A pending SettingAttack from the old attack chain is cancelled so it cannot fire
			// after a new target is chosen.
			if (base.IsInvoking("SettingAttack"))
			{
				base.CancelInvoke("SettingAttack");
			}
			// The ore from the enemy-creation controller is the only target this hero picks on its
			// own.
			GameObject mOreObj = this.mMainController.mEnemyCreateController != null ? this.mMainController.mEnemyCreateController.mOreObj : null;
			if (mOreObj != null)
			{
				this.mSelectEnemy = mOreObj;
				// Full 2D distance is used here, unlike the horizontal-only check in HeroAttack,
				// so the range tests can disagree when the y values differ.
				float num = Vector2.Distance(base.transform.position, this.mSelectEnemy.transform.position);
				if (num <= this.mRange)
				{
					if (this.mSelectEnemy.transform.position.x > base.transform.position.x)
					{
						this.HeroAttack(true);
					}
					else
					{
						this.HeroAttack(false);
					}
				}
				else
				{
					this.mIsSelectEnemyMove = true;
					this.mMoveTargetPos = this.mSelectEnemy.transform.position;
					this.mMoveState = true;
					this.mIsAttack = false;
				}
			}
			else
			{
				// With no ore present, the hero falls back to random wandering.
				this.mAnimation.PlayMove();
				this.mRandomMoveState = true;
				this.mIsAttack = false;
			}
		}
	}

	public override void HeroThouch()
	{
		// Only the first touch is read, and touches are ignored while a popup is open.
		if (!this.mMainController.mPopupState && Input.touchCount > 0)
		{
			int touchCount = Input.touchCount;
			Touch touch = Input.touches[0];
			Vector3 mousePosition = touch.position;
			Vector2 vector = this.mUiCam.ScreenToWorldPoint(mousePosition);
			// A drag starts only when a new touch hits this hero's own collider tagged "hero" and
			// the drag grid is not already shown.
			if (!this.mClickMe && touch.phase == TouchPhase.Began)
			{
				Ray ray = this.mUiCam.ScreenPointToRay(mousePosition);
				RaycastHit2D raycastHit2D = Physics2D.Raycast(ray.origin, ray.direction);
				if (raycastHit2D.collider != null && raycastHit2D.collider.tag == "hero" && raycastHit2D.collider.gameObject == base.gameObject && !this.mMainController.mDragGrid.gameObject.activeSelf)
				{
					this.mMainController.mDragGrid.transform.position = base.transform.position;
					this.mMainController.mDragGrid.gameObject.SetActive(true);
					this.mMainController.mUnderBlackCover.SetActive(true);
					this.mDragArrowController.mIsPlay = true;
					this.mDragArrowController.mLastOpenIndex = 0;
					this.mClickMe = true;
					this.mArrowState = true;
					// Invoke runs on scaled time, so at a time scale of 0.01 the 0.05 delay lasts
					// about 5 real seconds.
					Time.timeScale = 0.01f;
					base.Invoke("DragTimeOut", 0.05f);
				}
			}
			if (touch.phase == TouchPhase.Ended)
			{
				if (this.mClickMe)
				{
					this.mMainController.mUnderBlackCover.SetActive(false);
					this.mDragArrowController.mInfoObj.SetActive(false);
					this.mClickMe = false;
					// Normal speed comes back on release: 2 when the stored speed-up flag is "Y",
					// otherwise 1.
					string @string = csPlayerSecure.GetInstance().GetString("SpeedUpState");
					if (@string == "Y")
					{
						Time.timeScale = 2f;
					}
					else
					{
						Time.timeScale = 1f;
					}
					// World y >= 0 is the battlefield; a release below it takes the hero out of
					// battle.
					if (vector.y >= 0f)
					{
						// The arrow controller's mMoveState decides whether the release is a move
						// to that point or a new target search.
						if (this.mDragArrowController.mMoveState)
						{
							this.mMoveState = true;
							this.mRandomMoveState = false;
							this.mMoveTargetPos = vector;
							if (this.mMoveTargetPos.x > base.transform.position.x)
							{
								this.mDirection = true;
								this.mCurrentDir = true;
								base.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
							}
							else
							{
								this.mDirection = false;
								this.mCurrentDir = false;
								base.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
							}
						}
						else
						{
							this.mMoveState = false;
							this.FindTarget();
						}
						this.mDragArrowController.mTargetObj.SetActive(false);
						this.mMainController.mDragGrid.gameObject.SetActive(false);
						this.mDragArrowController.mIsPlay = false;
						this.mDragArrowController.RefreshList();
						// This hit test runs after the branch above, so its result replaces any
						// target FindTarget just picked, including clearing it when nothing is
						// hit.
						Ray ray2 = this.mUiCam.ScreenPointToRay(mousePosition);
						RaycastHit2D raycastHit2D2 = Physics2D.Raycast(ray2.origin, ray2.direction);
						if (raycastHit2D2.collider != null)
						{
							// On release, as during the move, only an enemy-tagged ore is
							// accepted.
							if (raycastHit2D2.collider.gameObject.tag == "enemy" && raycastHit2D2.collider.gameObject.GetComponent<csEnemyBase>().mIsOre)
							{
								this.mDragArrowController.ChangeArrow(true);
								this.mSelectEnemy = raycastHit2D2.collider.gameObject;
								this.mIsSelectEnemyMove = true;
							}
							else
							{
								this.mDragArrowController.ChangeArrow(false);
								this.mSelectEnemy = null;
								this.mIsSelectEnemyMove = false;
							}
						}
						else
						{
							this.mDragArrowController.ChangeArrow(false);
							this.mSelectEnemy = null;
							this.mIsSelectEnemyMove = false;
						}
					}
					else
					{
						// The count is stored as "Count_N"; for example "Count_3" parses to 3 and
						// is saved back as "Count_2". An empty value counts as 0.
						string str = csPlayerSecure.GetInstance().GetString("BattleHeroCount");
						str = str.Replace("Count_", string.Empty);
						if (str == string.Empty)
						{
							str = "0";
						}
						int num = int.Parse(str);
						num--;
						csPlayerSecure.GetInstance().SetString("BattleHeroCount", "Count_" + num);
						this.mDragArrowController.mInfoObj.SetActive(false);
						this.mCharDragObj.SetActive(false);
						csPlayerInfoManager.GetInstance().SetHeroInfo(this.mIndex, "BattleState", "Refresh");
						// The main controller is told before the object is destroyed, while the
						// reference is still valid.
						this.mMainController.HeroDie(base.gameObject);
						UnityEngine.Object.Destroy(base.gameObject);
					}
				}
			}
			else if (touch.phase == TouchPhase.Moved)
			{
				if (this.mClickMe)
				{
					// Every move event passes the current world position to the arrow controller.
					this.mDragArrowController.mDragPos = vector;
					if (vector.y >= 0f)
					{
						// Dragging back above y=0 from the drop zone hides the icon and reopens
						// the arrow and grid, resetting mLastOpenIndex.
						if (!this.mArrowState)
						{
							this.mCharDragObj.SetActive(false);
							this.mArrowState = true;
							this.mMainController.mDragGrid.transform.position = base.transform.position;
							this.mMainController.mDragGrid.gameObject.SetActive(true);
							this.mDragArrowController.mIsPlay = true;
							this.mDragArrowController.mLastOpenIndex = 0;
						}
						Ray ray3 = this.mUiCam.ScreenPointToRay(mousePosition);
						RaycastHit2D raycastHit2D3 = Physics2D.Raycast(ray3.origin, ray3.direction);
						if (raycastHit2D3.collider != null)
						{
							csEnemyBase component = raycastHit2D3.collider.gameObject.GetComponent<csEnemyBase>();
							// Only an enemy-tagged object flagged as ore can become the target;
							// anything else clears the selection.
							if (raycastHit2D3.collider.gameObject.tag == "enemy" && component.mIsOre)
							{
								this.mDragArrowController.ChangeArrow(true);
								this.mSelectEnemy = raycastHit2D3.collider.gameObject;
								this.mIsSelectEnemyMove = true;
							}
							else
							{
								this.mDragArrowController.ChangeArrow(false);
								this.mSelectEnemy = null;
								this.mIsSelectEnemyMove = false;
							}
						}
						else
						{
							this.mDragArrowController.ChangeArrow(false);
							this.mSelectEnemy = null;
							this.mIsSelectEnemyMove = false;
						}
					}
					else
					{
						// Below y=0, the hero's icon sprite follows the finger while the arrow,
						// grid and target marker are hidden.
						if (!this.mCharDragObj.activeSelf)
						{
							this.mCharDragObj.SetActive(true);
							this.mCharDragObj.GetComponent<UISprite>().spriteName = this.mIconName;
						}
						this.mDragArrowController.mTargetObj.SetActive(false);
						this.mMainController.mDragGrid.gameObject.SetActive(false);
						this.mDragArrowController.mIsPlay = false;
						this.mDragArrowController.RefreshList();
						this.mArrowState = false;
						this.mCharDragObj.transform.position = vector;
					}
				}
			}
		}
	}
}
