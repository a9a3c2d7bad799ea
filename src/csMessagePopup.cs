/*
 * Shows a one-button message: it sets the text and button caption, stores the listener and tag in
 * the button's csDefaultButtonListener, then activates the popup.
 */
using UnityEngine;

public class csMessagePopup : MonoBehaviour 
{
    public UILabel mMsgLabel;
    public UILabel mButtonLabel;
    public csDefaultButtonListener mButtonListner;

    public void ShowMessage(string _msg,  csEventReceiver _listener , string _tag, string _buttonMsg)
    {
        mMsgLabel.text = _msg;
        mButtonListner.mListener = _listener;
        mButtonListner.mTag = _tag;
        mButtonLabel.text = _buttonMsg;

        gameObject.SetActive(true);
    }
}
