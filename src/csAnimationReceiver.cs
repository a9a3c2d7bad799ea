/*
 * Relays an animation event to mListener by tag. With mInfo empty it sends mFirstTag once if set,
 * then mTag on later events. With mInfo filled it sends mTag plus mInfo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class csAnimationReceiver : MonoBehaviour
{
	public Dictionary< string, string> mInfo = new Dictionary<string, string>();
	public csEventReceiver mListener = null;
	public string mTag = string.Empty;
	public string mFirstTag = string.Empty;	
	
	void Start() {}
	
	void Update() {}
	
	public void AnimationEventType()
	{
		if(mListener != null) {
			if(mInfo.Count < 1) {
				if(mFirstTag != string.Empty) {
					mListener.Listener( mFirstTag, null, null );
					mFirstTag = string.Empty;
				} else {
					mListener.Listener( mTag, null, null );
				}
			}
			else {
				mListener.Listener( mTag, mInfo, null );
			}
		}
	}
}
