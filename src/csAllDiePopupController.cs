/*
 * Popup shown when all heroes are down, offering a respawn for 10 gems or through an ad, and
 * destroying itself after either choice.
 */
using UnityEngine;

public class csAllDiePopupController : MonoBehaviour 
{
	public csMainGameController mMainController;

	void OnEnable()
	{
		
	}
	
	public void ButtonActionGem()
	{
		int tmpCurrentCash = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
		// Only charges when at least 10 gems are held; the deduction comes first, and then the
		// respawn and the balance display refresh.
		if(tmpCurrentCash >= 10)
		{
			csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem","10",false);
			mMainController.AllHeroRespawn();
			mMainController.RefreshCharge();
			ButtonActionClose();
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
		}
	}

	public void ButtonActionUnityAdd()
	{
		csSolrofenInAppManager.GetInstance().ShowUnityAD();
		// Records the "AllRespawn" reward type in player prefs right after the ad is requested,
		// and closes the popup without waiting for the ad.
		csPlayerSecure.GetInstance().SetString("UnityAddState","AllRespawn");
		ButtonActionClose();
	}
	
	public void ButtonActionClose()
	{
		GameObject.Destroy(gameObject);
	}
}
