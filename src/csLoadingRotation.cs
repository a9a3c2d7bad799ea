/*
 * Shows a spinner with a message: ShowLoading starts two repeating timers, one rotating
 * mLoadingSprite and one appending dots to the label, and CloseLoading stops the rotation timer
 * and hides the object.
 */
using UnityEngine;

public class csLoadingRotation : MonoBehaviour 
{
    public UILabel mLoadingLabel;
    public GameObject mLoadingSprite;
    private float mRotation_z = 0f;
    public float mTime = 0.01f;
    private int mLoadingCount = 0;
    private string mMsg = string.Empty;

    public void ShowLoading(string _msg)
    {
        mMsg = _msg;
        mRotation_z = 0f;
        mLoadingLabel.text = mMsg;
        this.gameObject.SetActive(true);
        mLoadingSprite.transform.rotation = Quaternion.Euler(0, 0, mRotation_z);
        InvokeRepeating("LoadingRotation", mTime, mTime);
        InvokeRepeating("LoadingLabel", 0.5f, 0.5f);
    }

    public void CloseLoading()
    {
        CancelInvoke("LoadingRotation");
        this.gameObject.SetActive(false);
    }
	
    void LoadingRotation()
    {
        // Turns 2 degrees per tick and wraps back to 0 after a full turn.
        mRotation_z -= 2;
        mLoadingSprite.transform.rotation = Quaternion.Euler(0, 0, mRotation_z);

        if(mRotation_z <= -360)
        {
            mRotation_z = 0;
        }
    }

    void LoadingLabel()
    {
        // Adds a dot every 0.5 s up to six, then the seventh tick restores the bare message, so
        // one cycle takes 3.5 s.
        if (mLoadingCount < 6)
        {
            mLoadingLabel.text += ".";
            mLoadingCount++;
        }
        else
        {
            mLoadingCount = 0;
            mLoadingLabel.text = mMsg;
        }
    }
}
