/*
 * Drives a two-tab item upgrade screen with currency labels at the top. Awake finds the main
 * controller if needed and hands it to both wrap lists. The tab buttons switch which upgrade panel
 * and tab highlight are active.
 */
using UnityEngine;

public class csItemDevelopController : MonoBehaviour
{
	public csItemDevelopWrapController mWrapController;
	public csItemDevelopWrapController mWrap_2_Controller;
	public csMainGameController mMainController;
	public GameObject mUpgrade_1_Obj;
	public GameObject mTap_1_Obj;
	public GameObject mUpgrade_2_Obj;
	public GameObject mTap_2_Obj;
	
	public UILabel mGoldLabel;
	public UILabel mGemLabel;
	public UILabel mHonorLabel;

	private void Awake()
	{
		// Falls back to the scene object named "MainController" when no reference is assigned.
		if(mMainController == null)
		{
			mMainController = GameObject.Find("MainController").GetComponent<csMainGameController>();	
		}
		
		mWrapController.mMainControlelr = mMainController;
		mWrap_2_Controller.mMainControlelr = mMainController;
		// Labels show the raw counts from the cash item manager and are refreshed only when
		// RefreshCharge is called.
		RefreshCharge();
	}
	
	public void RefreshCharge()
	{
		mGoldLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold");
		mGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
		mHonorLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");
	}

	public void ButtonActionClose()
	{
		mMainController.mPopupState = false;
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Activates the first panel and its tab object and hides the second pair;
	/// ButtonActionUpgrade_2 does the reverse.
	/// </summary>
	public void ButtonActionUpgrade_1()
	{
		mUpgrade_1_Obj.SetActive(true);
		mTap_1_Obj.SetActive(true);
		mUpgrade_2_Obj.SetActive(false);
		mTap_2_Obj.SetActive(false);
	}
	
	public void ButtonActionUpgrade_2()
	{
		mUpgrade_1_Obj.SetActive(false);
		mTap_1_Obj.SetActive(false);
		mUpgrade_2_Obj.SetActive(true);
		mTap_2_Obj.SetActive(true);
	}

}
