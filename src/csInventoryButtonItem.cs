/*
 * A list button that reports a click to its assigned event receiver, sending the tag
 * "InventoyButtonClick" and its stored index under the key "INDEX".
 */
using UnityEngine;
using System.Collections.Generic;

public class csInventoryButtonItem : MonoBehaviour
{
	public GameObject mBackgroundCover;
	public UILabel mItemNameLabel;
	public UISprite mItemIcon;
	public csEventReceiver mControllerListener = null;
	public PlayerItemInfo mItemInfo = null;
	/// <summary>
	/// Kept as a string because it goes straight into the listener's string dictionary.
	/// </summary>
	public string mCurrentIndex = "0";
	public UILabel mCountLabel;

	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void ButtonAction()
	{
		// With no listener assigned, a click does nothing.
		if(mControllerListener != null)
		{

			Dictionary<string, string> _Info = new Dictionary<string, string>();
			_Info.Add("INDEX", mCurrentIndex);
			mControllerListener.Listener("InventoyButtonClick",_Info);
		}
	}
	
	public void ItemIsSelected(bool _isSelected)
	{

	}
}
