/*
 * A UIFollowTarget subclass that positions a bar over a world target. Each frame, the target's
 * viewport point from gameCamera is mapped through uiCamera into the parent's local space. The bar
 * keeps its own y and has its x shifted left by mPlusPosX. mObject is shown only while the target
 * is on screen, and the base class's child toggling and onChange run only when visibility changes.
 */
using UnityEngine;

public class csFollowHpBar : UIFollowTarget
{
	public GameObject mObject;

	public float mPlusPosX = 0f;

	public override void Awake()
	{
		mTrans = transform;
	}

	public override void Update ()
	{
		// Only uiCamera is null-checked here; gameCamera is used directly.
		if ( target && uiCamera != null )
		{
			Vector3 vector = gameCamera.WorldToViewportPoint(target.position);

			int num;
			
			// The target counts as on screen when it is strictly inside the 0 to 1 viewport range
			// on both axes and in front of the camera, unless the camera is orthographic.
			if ( ( gameCamera.orthographic || vector.z > 0f ) && ( vector.x > 0f && vector.x < 1f && vector.y > 0f && vector.y < 1f ) )
			{
				num = 1;
			}
			else
			{
				num = 0;
			}

			int num2 = num;
			bool flag = num2 == 1;

			if (mTrans == null)
			{
				mTrans = transform;
			}
			
			if (flag)
			{
				vector = uiCamera.ViewportToWorldPoint(vector);

				vector = mTrans.parent.InverseTransformPoint(vector);
				
				vector.z = 0f;
				
				// The current local y is kept, so only the horizontal position follows the target.
				vector.y = mTrans.localPosition.y;

				vector.x = vector.x - mPlusPosX;
				
				mTrans.localPosition = vector;

				if( mObject != null && mObject.activeSelf == false )
				{
					mObject.SetActive( true );
				}

				// With mOnecFollow set, the component disables itself after the first placement on
				// screen.
				if (mOnecFollow)
				{
					enabled = false;
				}

			}
			else if( mObject != null )
			{
				mObject.SetActive( false );
			}
			
			if (mIsVisible != num2)
			{
				mIsVisible = num2;
				if (disableIfInvisible)
				{
					int num3 = 0;
					int childCount = mTrans.childCount;
					while (num3 < childCount)
					{
						NGUITools.SetActive(mTrans.GetChild(num3).gameObject, flag);
						num3++;
					}
				}
				if (onChange != null)
				{
					onChange(flag);
				}
			}
		}
	}
}
