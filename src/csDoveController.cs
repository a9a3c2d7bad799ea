/*
 * Drives a touchable bird sprite that wanders horizontally between random targets while mIsPlay is
 * set. When tapped, it opens a popup chosen by its state and destroys itself. A tap must begin on
 * this object's collider tagged Item, with no popup open and the drag grid hidden, and then end
 * with a later touch.
 */
using UnityEngine;
using System;

public class csDoveController : MonoBehaviour {
	public csMainGameController mMainController;
	public Camera mUiCam;
	public string mDoveState = string.Empty;
	public csDoveAnimation mAnimation;
	public bool mIsPlay = false;
	
	private bool mClickMe = false;
	private Vector3 mMoveRandomPos = Vector3.zero;

	void Update()
	{
		if(mIsPlay == true)
		{
			DoveThouch();
			MoveToRandom();
		}
	}

	public string GetAfterTime(string _addSec)
	{
		// Adds the seconds parsed from the string to local now, so "90" at 12:00:00 yields a time
		// ending 120130.
		return DateTime.Now.AddSeconds(double.Parse(_addSec)).ToString("yyyyMMddHHmmss");
	}
	
	public void DoveThouch()
	{
		if(mMainController.mPopupState == false && Input.touchCount > 0)
		{
			int _touchLength = Input.touchCount;
			Touch _touch = Input.touches[0];
			Vector3 _touchPos = _touch.position;
			Vector2 _touchPos2D = mUiCam.ScreenToWorldPoint(_touchPos);
			
			if(mClickMe == false)
			{
				if(_touch.phase.Equals(TouchPhase.Began))
				{
					Ray _ray = mUiCam.ScreenPointToRay(_touchPos);
					RaycastHit2D _hit = Physics2D.Raycast(_ray.origin, _ray.direction);

					if(_hit.collider != null && _hit.collider.tag.Equals("Item"))
					{
						if(_hit.collider.gameObject == this.gameObject)
						{
							if(mMainController.mDragGrid.gameObject.activeSelf == false)
							{
								mClickMe = true;
							}
						}
					}
				}
			}
			else
			{
				// Once pressed, the first touch ending completes the tap; setting mPopupState then
				// stops every dove's touch handling.
				if(_touch.phase.Equals(TouchPhase.Ended)  && mClickMe == true)
				{
					if(mDoveState == "White")
					{
						mMainController.mPopupController.QuestScrollPopupCreate();
					}
					else if(mDoveState == "Black")
					{
						mMainController.mPopupController.DealPopupCreate();
					}

					mMainController.mPopupState = true;
					Destroy(this.gameObject);
				}
			}
		}	
	}

	private void MoveToRandom()
	{
		// Vector3.zero means no target, so a new x in [-1.4, 1.4] is picked at the current height.
		if(mMoveRandomPos == Vector3.zero)
		{
			float _x = UnityEngine.Random.Range(-1.4f, 1.4f);
			mMoveRandomPos = new Vector3(_x, transform.position.y, 0f);
		}

		if(mMoveRandomPos.x > transform.position.x)
		{
			transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		}
		else
		{
			// Turning 180 degrees about y mirrors the sprite to face left.
			transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		}

		// Moves 0.1 units per second toward the target.
		Vector2 _moveVector = Vector2.MoveTowards(new Vector3(transform.position.x, transform.position.y), mMoveRandomPos, Time.deltaTime * 0.1f);
		transform.position = new Vector3(_moveVector.x, _moveVector.y, 0f);
		
		float _distance = Vector2.Distance(transform.position, mMoveRandomPos);
		
		if(_distance < 0.01f)
		{
			mMoveRandomPos = Vector3.zero;
		}
	}
}
