/*
 * Turns a UI button press into a Listener call on a csEventReceiver, passing mIndex under the
 * RESULT key together with mTag, and can then destroy a chosen object.
 */
using System.Collections.Generic;
using UnityEngine;

public class csDefaultButtonListener : MonoBehaviour
{
    public csEventReceiver mListener;
    public bool mIsDestroy;
    public GameObject mDestroyObj;
    public string mTag = "ButtonActionListener";
    public string mIndex = "0";

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void ButtonAction()
    {
        if (mListener != null)
        {
            csBGMManager.PlayEffect("Sound_0_01_button1");

            var dic = new Dictionary<string, string>();
            dic.Add("RESULT", mIndex);
            mListener.Listener(mTag, dic);
        }

        // Runs even when mListener is null, so the object can be destroyed without any event being
        // sent.
        if (mIsDestroy)
            Destroy(mDestroyObj);
    }
}
