/*
 * Moves the camera rig toward mTargetObject in two modes. After ChangeTarget it travels at mSpeed
 * units per second until within 0.1, then calls the listener once. Otherwise it eases 10% of the
 * gap per frame to keep following. ChangeCameraSize separately eases the orthographic size toward
 * a goal and reports when within 0.01. Both modes share one mListener and mTag, so starting one
 * replaces the other's pending callback.
 */
using UnityEngine;

public class csCameraTracking : MonoBehaviour
{
	public float mSpeed = 1.0f;
	public float mCurrentCameraSize = 2.0f;
	public float mMoveToSize = 2.0f;
	public float mSizeSpeed = 1.0f;
	public float mTimeSizeOffset = 1.0f;
	
	
	public string mTag = string.Empty;
	
	public GameObject mMaskBaseObject = null;
	
	public GameObject mTargetObject = null;
	public GameObject mCamera = null;
	
	public Camera mTargetCamera = null;
	
	public Animator mAnimator = null;
	
	public bool mIsChanging = false;
	
	public bool mIsSizeChanging = false;

	public csEventReceiver mListener = null;
	
	void Start ()
	{
		mAnimator.SetTrigger( "default" );
		
		mTargetCamera = mCamera.GetComponent<Camera>();
		mCurrentCameraSize = mTargetCamera.orthographicSize;
	}
	
	void Update()
	{
		if( mTargetObject != null )
		{
			if( mIsChanging )
			{
				Vector2 transVecNext = Vector2.MoveTowards( new Vector3( transform.position.x, transform.position.y ), new Vector3( mTargetObject.transform.position.x, mTargetObject.transform.position.y ), Time.deltaTime * mSpeed );
				// z is pinned at -10 whatever the target's depth.
				transform.position = new Vector3( transVecNext.x, transVecNext.y, -10 );
				
				float distance = Vector2.Distance( transform.position, mTargetObject.transform.position );
				
				if( distance < 0.1f )
				{
					mIsChanging = false;

					if(mListener != null ) {
						// Listener and tag are cleared before the call, so a callback that starts
						// a new move or resize keeps its own listener.
						csEventReceiver temp = mListener;
						string tag = mTag;
						mListener = null;
						mTag = string.Empty;
						temp.Listener( tag, null, null );
					}
				}
			}
			else
			{
				// A fixed factor per frame, so the follow speed depends on frame rate.
				Vector2 transVecNext = Vector2.Lerp( transform.position, mTargetObject.transform.position, 0.1f );
				transform.position = new Vector3( transVecNext.x, transVecNext.y, -10 );
			}
			
			// camera screen size
			if( mIsSizeChanging ){
				float distance = Mathf.Abs( Mathf.Abs( mCurrentCameraSize ) - Mathf.Abs( mMoveToSize ) );
				
				// Resizing only stops here when a listener is set; without one it keeps easing
				// toward mMoveToSize every frame.
				if( distance < 0.01f ){
					if(mListener != null ) {
						csEventReceiver temp = mListener;
						string tag = mTag;
						mListener = null;
						mTag = string.Empty;
						temp.Listener( tag, null, null );

						mIsSizeChanging = false;
						return;
					}
				}
				
				// Exponential approach: at 60 fps with mSizeSpeed 1, each frame closes about 1/60
				// of the gap, e.g. 2.0 toward 1.0 becomes about 1.983.
				float changeSize = Mathf.Lerp( mCurrentCameraSize, mMoveToSize, Time.deltaTime * mSizeSpeed );
				mCurrentCameraSize = changeSize;
				
				mTargetCamera.orthographicSize = mCurrentCameraSize;
			}
		}
	}
	
	void LateUpdate()
	{
		// Runs after this frame's Update moves, keeping the mask object on the camera's x and y at
		// z -30.
		if( mMaskBaseObject.activeSelf ) mMaskBaseObject.transform.position = new Vector3( transform.position.x, transform.position.y, -30 );
	}
	
	public void CameraPositionToTarget()
	{
		if( mTargetObject != null )
		{
			transform.position = new Vector3( mTargetObject.transform.position.x, mTargetObject.transform.position.y, -10 );
		}
	}
	
	public void ShakeAnimation()
	{
		mAnimator.SetTrigger( "shake" );
	}
	
	public void ShakeAnimationWeak()
	{
		mAnimator.SetTrigger( "shake_weak" );
	}
	
	public void ChangeTarget( GameObject _target, float _speed = 20.0f, csEventReceiver _listener = null,string _tag = null, int _size = 2 )
	{
		mSpeed = _speed;
		mTargetObject = _target;
		mIsChanging = true;
		mListener = _listener;
		mTag = _tag;
	}
	
	public void ChangeCameraSize( float _size, float _speed, csEventReceiver _listener = null, string _tag="" )
	{
		mIsSizeChanging = true;
		mMoveToSize = _size;
		mSizeSpeed = _speed;
		mListener = _listener;
		mTag = _tag;
	}
	
	public void SetOldMode( bool _enable )
	{
	}
	
}
