/*
 * Frame animation built on NGUI's UISpriteAnimation that can be held on its first frame: while
 * mIsStop is true, Update shows frame 0; otherwise it steps through the frames at mFrameRate.
 */
using UnityEngine;

public class csMainCharaterAnimation : UISpriteAnimation
{
    public bool mIsStop = true;
    public string mNamePrefix = string.Empty;
    public int mFrameRate = 10;

    public bool mIsMoveCharacter = true;
    
    protected override void Start()
    {
        // Moving characters always start stopped, whatever mIsStop was set to in the Inspector.
        if(mIsMoveCharacter == true)
            mIsStop = true;

        namePrefix = mNamePrefix;
        mFPS = mFrameRate;

        RebuildSpriteList();
    }
    
    protected override void Update()
    {
        if (mActive && mSpriteNames.Count > 1 && Application.isPlaying && mFPS > 0 && mIsStop == false)
        {
            mDelta += Time.deltaTime;
            float rate = 1f / mFPS;

            // A frame advances once more than 1/mFPS seconds have built up, and the leftover time
            // is dropped, so at 10 fps each frame lasts at least 0.1 s.
            if (rate < mDelta)
            {
                mDelta = 0f;
                if (++mIndex >= mSpriteNames.Count)
                {
                    mIndex = 0;
                    // At the end of the list, a non-looping animation turns inactive and keeps its
                    // last shown frame.
                    mActive = mLoop;
                }

                if (mActive)
                {
                    mSprite.spriteName = mSpriteNames[mIndex];
                    if (mSnap) mSprite.MakePixelPerfect();
                }
            }
        }
        else if (mIsStop)
        {
            mSprite.spriteName = mSpriteNames[0];
        }
    }
}
