// Stand-in for NGUI's UISpriteAnimation: steps the sprite on the same object through the frames whose names start with namePrefix.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	protected int mFPS = 30;
	protected string mPrefix = "";
	protected bool mLoop = true;
	protected bool mSnap = true;
	protected UISprite mSprite;
	protected float mDelta = 0f;
	protected int mIndex = 0;
	protected bool mActive = true;
	protected List<string> mSpriteNames = new List<string>();

	public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; RebuildSpriteList(); } } }

	protected virtual void Start() { RebuildSpriteList(); }

	protected virtual void Update()
	{
		if (!mActive || mSpriteNames.Count < 2 || mFPS <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / mFPS;
		if (rate > mDelta) return;
		mDelta = mDelta > rate ? mDelta - rate : 0f;
		if (++mIndex >= mSpriteNames.Count)
		{
			mIndex = 0;
			mActive = mLoop;
		}
		if (mActive)
		{
			mSprite.spriteName = mSpriteNames[mIndex];
			if (mSnap) mSprite.MakePixelPerfect();
		}
	}

	// Frames: the atlas's names with the prefix, in name order; with none listed, the sprite's own name.
	public void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		if (mSprite == null) return;
		if (mSprite.atlas != null)
			foreach (string n in mSprite.atlas.spriteNames)
				if (string.IsNullOrEmpty(mPrefix) || n.StartsWith(mPrefix, StringComparison.Ordinal)) mSpriteNames.Add(n);
		mSpriteNames.Sort(StringComparer.Ordinal);
		if (mSpriteNames.Count == 0 && !string.IsNullOrEmpty(mSprite.spriteName)) mSpriteNames.Add(mSprite.spriteName);
	}
}
