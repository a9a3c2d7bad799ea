/*
 * Drives the camera's boss-appearance sequence. BossAppeared fires the Boss trigger and shrinks
 * the orthographic size by 0.01 every 0.01 s down to 0.6. It then waits 0.5 s and grows the size
 * by 0.03 per step back to the screen-based size. BossAppearedAnimEnd spawns the boss panel with
 * this camera as its listener. The panel's BossAppearedEnd event destroys the panel, fires BossEnd
 * and starts the zoom-out at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class csCamera : csEventReceiver
{
    public Transform mAnchor_Center;
	public Animator mAnimator;
	public GameObject BossAppearedObj;
	public Camera mCam;
	public int mMapNumber = 1;

	void OnEnable()
	{
		//작은 해상도 일반 - 해상도 구분할 필요없을듯싶음
		float mCameraSize = GetCurrentCameraSize();
		mCam.orthographicSize = mCameraSize;
	}
	
	public void ShakeAnimation()
	{
		mAnimator.SetTrigger("shake");
	}
	
	public void ShakeAnimationWeak()
	{
		mAnimator.SetTrigger("shake_weak");
	}
	
	public void BossAppeared(int _mapNumber)
	{
		mAnimator.SetTrigger("Boss");
		mMapNumber = _mapNumber;
		CameraZoomIn();
	}
	
	void CameraZoomIn()
	{
		float mCameraSize = mCam.orthographicSize;
		mCameraSize -= 0.01f;
		mCam.orthographicSize = mCameraSize;
		// From a size of 1.0 this takes about 40 steps to reach 0.6.
		if(mCameraSize > 0.6f)
		{
			Invoke("CameraZoomIn", 0.01f);
		}
		else
		{
			Invoke("CameraZoomOut", 0.5f);
		}
	}
	
	public void BossAppearedEnd()
	{
		mAnimator.SetTrigger("BossEnd");
		
		CameraZoomOut();
	}
	
	void CameraZoomOut()
	{
		// Cancels the zoom-out queued by CameraZoomIn, so a direct call from BossAppearedEnd
		// doesn't run a second loop alongside it.
		if(IsInvoking("CameraZoomOut")) CancelInvoke("CameraZoomOut");
		
		float mDefaultSize = GetCurrentCameraSize();
		
		float mCameraSize = mCam.orthographicSize;
		mCameraSize += 0.03f;
		mCam.orthographicSize = mCameraSize;
		if(mCameraSize < mDefaultSize)
		{
			Invoke("CameraZoomOut", 0.01f);
		}
		else
		{
			// Snaps to the exact default so the 0.03 steps don't leave it overshooting.
			mCam.orthographicSize = mDefaultSize;
		}
	}
	
	public void BossAppearedAnimEnd()
	{
		BossAppearedObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "ui/BossAppearedPanel", string.Empty );
		BossAppearedObj.transform.parent = mAnchor_Center;
		BossAppearedObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f );
		BossAppearedObj.transform.position = Vector3.zero;
		BossAppearedObj.GetComponent<csBossAppearedController>().mAnimationReceiver.mListener = this;
		// The sprite name is Ui_Boss plus the map number, e.g. Ui_Boss3 for map 3.
		BossAppearedObj.GetComponent<csBossAppearedController>().mBossSprite.spriteName = "Ui_Boss" + mMapNumber;
	}
	
	public void CameraZoomOutEnd()
	{
		float mCameraSize = GetCurrentCameraSize();
		mCam.orthographicSize = mCameraSize;
	}
	
	public override void Listener( string _tag="", Dictionary<string,string> _info=null, Transform _transform=null )
	{
		if( _tag=="BossAppearedEnd" )
		{
			Destroy(BossAppearedObj);
			BossAppearedEnd();
			return;
		}
	}
	
	/// <summary>
	/// Scales a 1280x720 reference to the screen aspect: a 1920-wide, 1080-high screen gives
	/// 1280*1080/(720*1920) = 1.0, and taller screens give larger sizes.
	/// </summary>
	private float GetCurrentCameraSize()
	{
		int iHeight = Screen.height; // 디바이스 높이 
		int iWidth = Screen.width; // 디바이스 너비
		float mCameraSize = (float)( 1280 * iHeight ) / (float)( 720 * iWidth );
		
		return mCameraSize;
	}
}
