/*
 * After the object is enabled, appends a dot to a "MOVING" label every 0.2 seconds, then calls
 * mListener with "MoveMap" once mMaxCount ticks have passed.
 */
using UnityEngine;

public class csLoadingController : MonoBehaviour
{
    public int mCurrentCount;
    public UILabel mLoadingLabel;
    public int mMaxCount = 10;
    
    public csEventReceiver mListener;
    public bool mIsStoryScene;

	void OnEnable () 
    {
        Invoke("Loading", 0.2f);
	}

    void Loading()
    {
        if (mCurrentCount < mMaxCount)
        {
            
            // With mMaxCount 10, the fifth tick replaces the text with "MOVING.", and the text
            // reaches "MOVING......" before the listener fires.
            if (mCurrentCount == 4)
            {
                mLoadingLabel.text = "MOVING";
            }

            mCurrentCount++;
            mLoadingLabel.text += ".";
            Invoke("Loading", 0.2f);

        }
        else
        {
            mCurrentCount = 0;
            if (mListener != null)
            {
                mListener.Listener("MoveMap", null, null);
            }
            mLoadingLabel.text = "MOVING";
            // Only story scenes restart the cycle; otherwise the timer chain stops here until the
            // next OnEnable.
            if (mIsStoryScene)
            {
                Invoke("Loading", 0.2f);
            }
        }
    }
	
}
