/*
 * Runs a cash store popup with five tabs, each of which shows one content base and one highlight
 * cover and hides the other four. SettingTab maps a CashPopupType to the matching TabActionType
 * method, and that method also stores the type in mCurrentType. ShowStorePopup stores the type,
 * activates the object and applies the tab. Activation triggers OnEnable, which refreshes the main
 * controller's currency display. Closing either dismisses the inner message layer or hides the
 * store, and it can advance the shop step of the tutorial.
 */
using UnityEngine;

public class csCashStorePopupController : MonoBehaviour 
{
	public GameObject mTabBase1;
	public GameObject mTabBase2;
	public GameObject mTabBase3;
	public GameObject mTabBase4;
	public GameObject mTabBase5;
	
	public GameObject mTabSpriteCover1;
	public GameObject mTabSpriteCover2;
	public GameObject mTabSpriteCover3;
	public GameObject mTabSpriteCover4;
	public GameObject mTabSpriteCover5;

	public csCashShopSecondLayerController mMessageControllerLayer;
	public GameObject mBaseObjectFirst;
	
	public csMainGameController mMainController;
	
	/// <summary>
	/// The values skip 2. SettingTab compares named values, so the gap does not matter there, but a
	/// cast from 2 matches no tab.
	/// </summary>
	public enum CashPopupType
	{
		CashPopupType_Gem = 0,
		CashPopupType_Gold = 1,
		CashPopupType_Pet = 3,
		CashPopupType_Grow = 4,
		CashPopupType_Pack = 5,
	}
	
	public CashPopupType mCurrentType = CashPopupType.CashPopupType_Gem;
	
	// Use this for initialization
	void Start () 
	{
		// Start runs once, on first activation, after ShowStorePopup has already applied
		// mCurrentType, so the same tab is applied again.
		SettingTab(mCurrentType);
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	void OnEnable()
	{
		// Runs on every activation, synchronously inside the SetActive(true) call in
		// ShowStorePopup.
		RefreshCharge();
	}

	public void RefreshCharge()
	{
		// Looks the controller up by the object name "MainController" on each call instead of
		// using mMainController. It does nothing if no such object exists.
		GameObject _mainController = GameObject.Find("MainController");
		if(_mainController != null) 
		{
			csMainGameController _main = _mainController.GetComponent<csMainGameController>();
			_main.RefreshCharge();
		}		
	}
	
	public void ButtonActionClose()
	{
		// While the message layer is open, close dismisses only that layer through ButtonActionNo
		// and leaves the store visible.
		if (mMessageControllerLayer.gameObject.activeSelf) 
		{
			mMessageControllerLayer.ButtonActionNo();
		}
		else
		{
			csBGMManager.PlayEffect ("sound_0_06_inventory_off");
			
			this.gameObject.SetActive (false);
			mMainController.RefreshCharge();
			mMainController.UnderCoverOff();

			string _TutorialState = csPlayerSecure.GetInstance().GetString("TutorialState");
			// Only the "CloseShop" step advances. The value is written both to csPlayerSecure and
			// through SetPlayerSecureData before "Tutorial_14" is sent.
			if (_TutorialState == "CloseShop")
			{
				csPlayerSecure.GetInstance().SetString("TutorialState", "Success");
				csGameInfoController.GetInstance().SetPlayerSecureData("TutorialState", "Success");
				mMainController.mTutorialListener.Listener("Tutorial_14", null, null);
			}
		}
	}
	
	public void ShowStorePopup(CashPopupType _type, csEventReceiver _listener)
	{
		mCurrentType = _type;
		this.gameObject.SetActive (true);
		SettingTab (mCurrentType);
	}
	
	public void ShowMessageAlert(string _message, csEventReceiver _listener = null, string _tag = "")
	{
		mMessageControllerLayer.ShowMessageSelectAlert (_message, _listener, _tag);
	}
	
	public void SettingTab(CashPopupType _type)
	{
			 // A value outside the five named cases leaves the tabs and mCurrentType unchanged.
			 if (_type == CashPopupType.CashPopupType_Gem) 		TabActionType_1();
		else if (_type == CashPopupType.CashPopupType_Gold) 	TabActionType_2();
		else if (_type == CashPopupType.CashPopupType_Pet) 		TabActionType_3();
		else if (_type == CashPopupType.CashPopupType_Grow) 	TabActionType_4();
		else if (_type == CashPopupType.CashPopupType_Pack) 	TabActionType_5();
	}
	
	/// <summary>
	/// Each TabActionType_N enables only base N and cover N. Adding a tab means a new field pair
	/// and a change to every one of these methods.
	/// </summary>
	public void TabActionType_1()
	{
		csBGMManager.PlayEffect("sound_0_09_ui_click");
		
		mCurrentType = CashPopupType.CashPopupType_Gem;
		
		mTabBase1.SetActive(true);
		mTabBase2.SetActive(false);
		mTabBase3.SetActive(false);
		mTabBase4.SetActive(false);
		mTabBase5.SetActive(false);
		
		mTabSpriteCover1.SetActive(true);
		mTabSpriteCover2.SetActive(false);
		mTabSpriteCover3.SetActive(false);
		mTabSpriteCover4.SetActive(false);
		mTabSpriteCover5.SetActive(false);
	}
	
	public void TabActionType_2()
	{
		csBGMManager.PlayEffect("sound_0_09_ui_click");
		
		mCurrentType = CashPopupType.CashPopupType_Gold;
		
		mTabBase1.SetActive(false);
		mTabBase2.SetActive(true);
		mTabBase3.SetActive(false);
		mTabBase4.SetActive(false);
		mTabBase5.SetActive(false);
		
		mTabSpriteCover1.SetActive(false);
		mTabSpriteCover2.SetActive(true);
		mTabSpriteCover3.SetActive(false);
		mTabSpriteCover4.SetActive(false);
		mTabSpriteCover5.SetActive(false);
	}
	
	public void TabActionType_3()
	{
		csBGMManager.PlayEffect("sound_0_09_ui_click");
		
		mCurrentType = CashPopupType.CashPopupType_Pet;
		
		mTabBase1.SetActive(false);
		mTabBase2.SetActive(false);
		mTabBase3.SetActive(true);
		mTabBase4.SetActive(false);
		mTabBase5.SetActive(false);

		mTabSpriteCover1.SetActive(false);
		mTabSpriteCover2.SetActive(false);
		mTabSpriteCover3.SetActive(true);
		mTabSpriteCover4.SetActive(false);
		mTabSpriteCover5.SetActive(false);
	}
	
	public void TabActionType_4()
	{
		csBGMManager.PlayEffect("sound_0_09_ui_click");
		
		mCurrentType = CashPopupType.CashPopupType_Grow;
		
		mTabBase1.SetActive(false);
		mTabBase2.SetActive(false);
		mTabBase3.SetActive(false);
		mTabBase4.SetActive(true);
		mTabBase5.SetActive(false);
		
		mTabSpriteCover1.SetActive(false);
		mTabSpriteCover2.SetActive(false);
		mTabSpriteCover3.SetActive(false);
		mTabSpriteCover4.SetActive(true);
		mTabSpriteCover5.SetActive(false);
	}
	
	public void TabActionType_5()
	{
		csBGMManager.PlayEffect("sound_0_09_ui_click");
		
		mCurrentType = CashPopupType.CashPopupType_Pack;
		
		mTabBase1.SetActive(false);
		mTabBase2.SetActive(false);
		mTabBase3.SetActive(false);
		mTabBase4.SetActive(false);
		mTabBase5.SetActive(true);
		
		mTabSpriteCover1.SetActive(false);
		mTabSpriteCover2.SetActive(false);
		mTabSpriteCover3.SetActive(false);
		mTabSpriteCover4.SetActive(false);
		mTabSpriteCover5.SetActive(true);
	}
	
	public void StartAnimationDone()
	{
	}
	
	public void ButtonActionChargeFree_TNK()
	{
		// Sets a unique key from csStringUtill as the ad plugin's user name before its ad list is
		// shown.
		string _uniqueKey = csStringUtill.GetUniqueKey();
		TnkAd.Plugin.Instance.setUserName(_uniqueKey); 
		TnkAd.Plugin.Instance.showAdList();
	}
	
	public void ButtonActionChargeFree_ADPOP()
	{

	}
}
