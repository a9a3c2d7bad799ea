/*
 * While mIsPlay is set, a marker follows a drag position. One arrow per frame is revealed or
 * hidden on the left or right side, depending on where the drag is relative to this object.
 * mLastOpenIndex is shared by both lists: it steps up while the drag is past the current arrow and
 * steps back down while it is not. mMoveState becomes true when an arrow opens and false once the
 * index is back at 0 and closing. ChangeArrow recolours all arrows, and RefreshList hides them and
 * resets their sprites.
 */
using UnityEngine;
using System.Collections.Generic;

public class csDragArrowController : MonoBehaviour {
	public Camera mUiCam;

	public GameObject mTargetObj;

	public GameObject mInfoObj;

	public Vector3 mDragPos = Vector3.zero;

	public bool mIsPlay = false;

	public bool mMoveState = false;

	public float mOffset = 0f;

	public List<GameObject> mLeftList = new List<GameObject>();

	public List<GameObject> mRightList = new List<GameObject>();

	public int mLastOpenIndex = 0;

	/// <summary>
	/// True when the drag is to the right of this object's world x, which selects mRightList;
	/// otherwise mLeftList is used.
	/// </summary>
	bool mDirection = false;
	
	void Update () {
		if( mIsPlay == true )
		{
			// The marker and info object are activated, and the animator speed is set, only on the
			// first frame the marker is off.
			if( mTargetObj.activeSelf == false )
			{
				mTargetObj.SetActive( true );

				mInfoObj.SetActive( true );

				mTargetObj.GetComponent<Animator>().speed = 150f;
			}

			// The marker's world x follows the drag, and its local y is then forced to 140, so it
			// moves only horizontally. This object's local y is pinned to 60 in the same way.
			mTargetObj.transform.position = new Vector3( mDragPos.x , mTargetObj.transform.position.y , 0f );

			Vector3 TargetObjPos = mTargetObj.transform.localPosition;

			TargetObjPos.y = 140f;

			mTargetObj.transform.localPosition = TargetObjPos;

			Vector3 myPos = transform.localPosition;

			myPos.y = 60f;

			transform.localPosition = myPos;

			if( transform.position.x < mDragPos.x )
			{
				mDirection = true;
			}
			else
			{
				mDirection = false;
			}

			if( mDirection == false )
			{

				// If the drag is further left than the current left arrow minus mOffset, that
				// arrow opens and the index moves to the next one. Otherwise the current arrow is
				// hidden and the index moves back. Because it moves one step per frame, a fast
				// drag opens its arrows over several frames.
				if( mDragPos.x < mLeftList[mLastOpenIndex].transform.position.x - mOffset )
				{
					mMoveState = true;

					mLeftList[mLastOpenIndex].SetActive( true );

					Vector3 newPos = mLeftList[mLastOpenIndex].transform.localPosition;

					newPos.y = 0f;

					mLeftList[mLastOpenIndex].transform.localPosition = newPos;

					// The index stops at the last arrow, and that arrow is set active again every
					// frame while the drag stays beyond it.
					if( mLastOpenIndex < mLeftList.Count - 1 )
					{
						mLastOpenIndex++;
					}
				}
				else
				{
					mLeftList[mLastOpenIndex].SetActive( false );

					if( mLastOpenIndex != 0 )
					{
						mLastOpenIndex--;
					}
					else
					{
						mMoveState = false;
					}
				}
            }
			else
			{
				// Mirrors the left side, with mOffset added instead of subtracted. A drag that is
				// not yet past the arrow closes it.
				if( mDragPos.x < mRightList[mLastOpenIndex].transform.position.x + mOffset )
				{
					mRightList[mLastOpenIndex].SetActive( false );

					if( mLastOpenIndex != 0 )
                    {
                        mLastOpenIndex--;
                    }
					else
					{
						mMoveState = false;
					}
				}
				else
				{
					mMoveState = true;

					mRightList[mLastOpenIndex].SetActive( true );

					Vector3 newPos = mRightList[mLastOpenIndex].transform.localPosition;
					
					newPos.y = 0f;
					
					mRightList[mLastOpenIndex].transform.localPosition = newPos;
					
					if( mLastOpenIndex < mRightList.Count - 1 )
					{
						mLastOpenIndex++;
					}
				}
			}
		}		
	}

	public void ChangeArrow( bool _change )
	{
		if( _change == true )
		{
			mTargetObj.GetComponent<UISprite>().spriteName = "Loading_Red_diamond";

			// Both loops run for mLeftList.Count and index mRightList with the same i, so the
			// right list needs at least as many entries.
			for( int i = 0 ; i < mLeftList.Count ; i++ )
			{
				mLeftList[i].GetComponent<UISprite>().spriteName = "Loading_Red";
				
				mRightList[i].GetComponent<UISprite>().spriteName = "Loading_Red";
			}
		}
		else
		{
			mTargetObj.GetComponent<UISprite>().spriteName = "Loading_white_diamond";
			
			for( int i = 0 ; i < mLeftList.Count ; i++ )
			{
				mLeftList[i].GetComponent<UISprite>().spriteName = "Loading_white";
				
				mRightList[i].GetComponent<UISprite>().spriteName = "Loading_white";
			}
		}

	}

	/// <summary>
	/// Only the arrows are reset; mLastOpenIndex and mMoveState keep their values.
	/// </summary>
	public void RefreshList()
	{
		for( int i = 0 ; i < mLeftList.Count ; i++ )
		{
			mLeftList[i].SetActive( false );

			mLeftList[i].GetComponent<UISprite>().spriteName = "Ui_Icon_Castle_Stage_Big";

			mRightList[i].SetActive( false );

			mRightList[i].GetComponent<UISprite>().spriteName = "Ui_Icon_Castle_Stage_Big";
		}
	}

}
