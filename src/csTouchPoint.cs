/*
 * On a single-finger touch start, records the screen position, and 0.1 s later spawns a
 * "TouchPanel" prefab under this object at that position as its local position. Every frame,
 * mParentObj is moved to the camera's position.
 */
using UnityEngine;

public class csTouchPoint : MonoBehaviour 
{
	public GameObject mParentObj = null;
	public GameObject mCam = null;

	private Vector2 mTouchPos = Vector2.zero;
	
	void Update () 
	{
		if (Input.touchCount == 1)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Began)
			{
				mTouchPos = Input.GetTouch(0).position;

				Invoke("TouchPoint" , 0.1f);
			}
		}

		mParentObj.transform.position = mCam.transform.position;
	}

	private void TouchPoint()
	{
		GameObject toObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("TouchPanel",string.Empty);

		toObj.transform.parent = transform;
		toObj.transform.localScale = new Vector3(1f,1f,1f);
		toObj.transform.localPosition = mTouchPos;
	}
}
