/*
 * Plays a black cover animation under the UI through the Animator on the same object, using the
 * triggers "enable", "disable" and "enable_end", and reports completion to one stored
 * csEventReceiver. EnableAnimation and DisableAnimation store a receiver and a tag. The matching
 * Done methods clear that pair and then pass the tag to the receiver's Listener. All of these
 * share mListener, so a later call replaces a receiver that has not been notified yet.
 */
using UnityEngine;

public class csBlackCoverUnderUIComponent : MonoBehaviour {
	public Animator mAnimator;

	public csEventReceiver mListener;

	public GameObject mWhiteCover;

	public GameObject mLabelObject;

	public string mListenerEnableTag = string.Empty;

	public string mListenerDisableTag = string.Empty;

	// Use this for initialization
	void Start () {
		mAnimator = gameObject.GetComponent<Animator>();
	}

	public void EnableAnimation(csEventReceiver _listener = null , string _listenerTag = "" )
	{
		mListener = _listener;
		mListenerEnableTag = _listenerTag;

		// The trigger is skipped while layer 0 is already in UnderUIBlackCoverEnable, so repeated
		// calls do not queue another enable. The receiver and tag are still stored.
		if( mAnimator.GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash("Base Layer.UnderUIBlackCoverEnable"))
		{
			mAnimator.SetTrigger( "enable" );
		}
	}

	public void EanbleAnimationDone()
	{
		if( mListener != null )
		{
			// The receiver and tag are copied to locals and the fields cleared before Listener
			// runs, so a receiver that starts a new animation from inside Listener keeps its new
			// registration.
			csEventReceiver listener = mListener;

			string listenerTag = mListenerEnableTag;

			mListener = null;

			mListenerEnableTag = string.Empty;

			listener.Listener( listenerTag , null , null );
		}
	}

	public void DisableAnimation(csEventReceiver _listener = null , string _listenerTag = "" )
	{
		mLabelObject.SetActive( false );
		mListenerDisableTag = _listenerTag;
		mListener = _listener;
		mAnimator.SetTrigger( "disable" );
	}



	/// <summary>
	/// Unlike EanbleAnimationDone, this clears the fields even when no receiver is stored.
	/// </summary>
	public void DisableAnimationDone()
	{
		csEventReceiver listener = mListener;
		
		string listenerTag = mListenerDisableTag;
		
		mListener = null;
		
		mListenerDisableTag = string.Empty;
		
		if( listener != null )		listener.Listener( listenerTag , null , null );
	}




	/// <summary>
	/// Stores the receiver but leaves both tag fields as they are, so the next Done method reports
	/// whatever tag an earlier call left.
	/// </summary>
	public void ShowBrightEndingAnimation( csEventReceiver _listener = null )
	{
		mLabelObject.SetActive( true );
		
		UILabel label = mLabelObject.GetComponent<UILabel>();
		
		label.text = LO.SysString("sys_event_script_type_1");
		
		mListener = _listener;
		
		mAnimator.SetTrigger( "enable_end" );

		Animator whiteAni = mWhiteCover.GetComponent<Animator>();

		whiteAni.SetTrigger( "enable" );
	}

	/// <summary>
	/// Replaces the text that ShowBrightEndingAnimation set with the second localized string.
	/// </summary>
	public void LabelMentChanage()
	{
		UILabel label = mLabelObject.GetComponent<UILabel>();
		
		label.text = LO.SysString("sys_event_script_type_2");
	}




}
