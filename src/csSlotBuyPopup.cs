/*
 * Configures a yes/no confirmation popup: both buttons report to the same listener, an empty text
 * falls back to a localized default, and empty tags leave the buttons' existing tags in place.
 */
using UnityEngine;

public class csSlotBuyPopup : MonoBehaviour 
{
	public GameObject mBlackCover = null;
	public UILabel mTextLabel = null;
	public csDefaultButtonListener mNoButton = null;
	public csDefaultButtonListener mYesButton = null;		        
		
	public void SettingListener(csEventReceiver _listener , string _text = "" , string _yesTag = "" , string _noTag = "" , bool _cover = false )
	{
		if( _text == string.Empty )
			_text = LO.UILabelString("Text_1_111");

		mTextLabel.text = _text;
		mNoButton.mListener = _listener;
		mYesButton.mListener = _listener;

		if( _noTag != string.Empty )
			mNoButton.mTag = _noTag;
		if( _yesTag != string.Empty )
			mYesButton.mTag = _yesTag;

		// The cover and the yes button are never active at the same time.
		mBlackCover.SetActive( _cover );
		mYesButton.gameObject.SetActive( !_cover );
	}
}
