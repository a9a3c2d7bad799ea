/*
 * Shows a reward popup with a title, item type, sprite, value and count. It then reports the
 * player's choice by calling the listener with the yes or no tag and destroying itself.
 */
using UnityEngine;

public class csUnityAddGetItemPopup : MonoBehaviour 
{
	public UILabel mTitleLabel = null;
	public UILabel mItemTypeLabel = null;
	public UISprite mItemTypeSprite = null;
	public UILabel mGetItemValueLabel = null;
	public UILabel mCountLabel = null;

	public csEventReceiver mListener = null;
	public GameObject mCover = null;
	public GameObject mYesObj = null;
	public string mYesTag = string.Empty;
	public string mNoTag = string.Empty;

	public void ShowPopup( csEventReceiver _listener , string _title , string _typeMsg , string _typeSprite , string _count , string _yesTag , string _noTag , string _value , bool _cover = false)
	{
		mListener = _listener;
		mTitleLabel.text = _title;
		mItemTypeLabel.text = _typeMsg;
		mItemTypeSprite.spriteName = _typeSprite;
		mGetItemValueLabel.text = _value;
		mCountLabel.text = _count;
		mYesTag = _yesTag;
		mNoTag = _noTag;

		// When _cover is set, the cover is shown and the yes button is hidden; otherwise the
		// reverse.
		mCover.SetActive( _cover );
		mYesObj.SetActive( !_cover );
	}
	
	public void ButtonActionYes()
	{
		// The listener is called before the popup is destroyed, and null is passed for both of its
		// extra arguments.
		mListener.Listener( mYesTag , null , null );
		Destroy(gameObject);
	}
	
	public void ButtonActionNo()
	{
		mListener.Listener( mNoTag , null , null );
		Destroy(gameObject);
	}
}
