/*
 * Plays mSoundKey entries in order through csBGMManager, one per call; after the last key calls do
 * nothing until ResetIndex starts over.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class csAnimationSound : MonoBehaviour
{
	public List<string> mSoundKey = new List<string>();
	private int mIndex = 0;
	
	public void ResetIndex()
	{
		mIndex = 0;
	}
	
	public void SoundPlayAnimation()
	{
		if(mIndex < mSoundKey.Count)
		{
			csBGMManager.PlayEffect(mSoundKey[mIndex]);
			mIndex += 1;
		}
	}
}
