/*
 * Each frame, once a target has been assigned, copies the target's x position onto this object and
 * keeps its own y and z.
 */
using UnityEngine;

public class csTargetFollow : MonoBehaviour 
{
	public Transform mTargetObj;
	private bool mIsPlay = false;

	void Update () 
	{
		if(!mIsPlay && mTargetObj != null)
			mIsPlay = true;

		if(mIsPlay)
			TargetFollow();
	}

	private void TargetFollow()
	{
		float tX = mTargetObj.transform.position.x;
		Vector3 tPos = transform.position;

		tPos.x = tX;

		transform.position = tPos;
	}
}
