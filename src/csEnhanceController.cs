/*
 * Plays an enhancement result. ShowEnhant sets the item sprites, level label and outcome, then
 * shows the enhancing view, and an "EnhantEnd" event swaps that view for the success or failure
 * view. Closing works only after a "TapToNext" event; before that, the close button triples the
 * animator speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class csEnhanceController : csEventReceiver {

	public Animator mAnimator;

	public GameObject mEnhantingObj;

	public GameObject mSuccessObj;

	public GameObject mFailObj;

	public List<UISprite> mItemSprite = new List<UISprite>();

	public UILabel mLevelLabel;

	private bool mSuccess;

	private bool mIsNext;

	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if(_tag == "EnhantEnd")
		{
			mEnhantingObj.SetActive(false);
			
			if(mSuccess)
			{
				csBGMManager.PlayEffect("Sound_0_09_level_up");

				mSuccessObj.SetActive(mSuccess);
			}
			else
			{
				mFailObj.SetActive(!mSuccess);
			}
		}
		else if(_tag == "TapToNext")
		{
			mIsNext = true;
		}
	}
	
	public void ShowEnhant(string _sprite,string _level, bool _success)
	{
		mSuccess = _success;

		for(int i = 0; i < mItemSprite.Count; i++)
		{
			mItemSprite[i].spriteName = _sprite;
		}
		mLevelLabel.text = "+"+_level;

		mEnhantingObj.SetActive(true);
	}

	public void ButtonActionClose()
	{
		if(mIsNext)
		{
			Destroy(gameObject);
		}
		else
		{
			mAnimator.speed = 3.0f;
		}
	}
}
