using UnityEngine;
using System.Collections.Generic;

public class csActionButtonItem : MonoBehaviour 
{
    public  csEventReceiver  mEventReceiver = null;
    public  UILabel mDescLabel = null;

    // 인덱스 
    public  string  mCurrentIndex = "0";

    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update()
    {
	
	}

    /// <summary>
    /// Sends this button's index to the receiver under the "ButtonClickAction" tag; without a
    /// receiver the click does nothing.
    /// </summary>
    public void ButtonAction()
    {
        if (mEventReceiver != null)
        {
            Dictionary<string, string> pInfo = new Dictionary<string, string>() ;

            pInfo.Add("INDEX", mCurrentIndex);
            
            // 이벤트 리시버 의뢰 
            mEventReceiver.Listener("ButtonClickAction", pInfo);
        }
    }
}
