/*
 * Confirmation popup for recharging an arbeit count through an ad. It shows the remaining ad
 * charges as "(N/6)", greys the yes button with a cover when none remain, and reports the choice
 * back to the listener that opened it. The index and count are saved in player prefs under
 * "Index_" and "Count_" prefixes before the listener is called.
 */
using UnityEngine;

public class csArbeitChargePopup : MonoBehaviour 
{
	public csEventReceiver mListener;

	public GameObject mCoverObj;
	public GameObject mYesObj;
	
	public UILabel mMessageLabel;


	public string mIndex = string.Empty;
	public string mCount = string.Empty;
	public void ShowPopup(csEventReceiver _listener,string _index,string _count)
	{
		mListener = _listener;
		mIndex = _index;
		mCount = _count;
		string tmpString = csCashItemInfoManager.GetInstance().GetItemCount("AddArbeitCountChargeCount");
		mMessageLabel.text = LO.UILabelString("Text_1_232") + " (" + tmpString + "/6)";
		
		int tmpCount = int.Parse(tmpString);
		bool tmpUnityEnable = csSolrofenInAppManager.GetInstance().GetEnableReadyUnityAD();
		if(tmpUnityEnable)
		{
			if(tmpCount == 0)
			{
				mCoverObj.SetActive(true);
				mYesObj.SetActive(false);
			}
			else
			{
				mCoverObj.SetActive(false);
				mYesObj.SetActive(true);
			}
		}
		else
		{
			if(tmpCount == 0 )
			{
				mCoverObj.SetActive(true);
				mYesObj.SetActive(false);
			}
			else
			{
				// The flag is cleared only when no ad is ready but charges remain, so
				// ButtonActionUnityAdd sends the "_NoHave" tag in that case.
				mNoHaveUnityAds = false;
				mCoverObj.SetActive(false);
				mYesObj.SetActive(true);
			}
		}
	}

	public void ButtonActionClose()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// Starts true, and ShowPopup can only set it false.
	/// </summary>
	private bool mNoHaveUnityAds = true;

	public void ButtonActionUnityAdd()
	{	
		csPlayerSecure.GetInstance().SetString("ArbeitChargeIndex","Index_" + mIndex);
		csPlayerSecure.GetInstance().SetString("ArbeitChargeCount","Count_" + mCount);

		if(mNoHaveUnityAds)
		{
			mListener.Listener("UnityAddArbeitCount",null,null);
		}
		else
		{
			mListener.Listener("UnityAddArbeitCount_NoHave",null,null);
		}
		Destroy(gameObject);
	}
}
