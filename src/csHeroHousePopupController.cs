/*
 * Runs a popup that lists hero house slots and sends a slot's hero on a timed dispatch. When the
 * popup is enabled, it fills each slot from the player's house info as Hero, Open or Close and
 * shows the dispatch count and the currencies. ShowDispatchPopup records the chosen slot and
 * duration in shared fields. A "DispatchStart" message opens a confirm panel set up to answer with
 * "DispatchYes", which writes those fields into the slot's info. DispatchResultPopup grants a
 * dispatch's rewards and saves, and a final close saves the house info and destroys the popup.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class csHeroHousePopupController : csEventReceiver {
	#region Variables
	public csMainGameController mMainController;

	public List<csHeroHouseList> mList = new List<csHeroHouseList>();
	public UILabel mTitleCount;
	public UILabel mGemLabel;
	public UILabel mHonorLabel;

	public GameObject mDispatchObj;
	public GameObject mDispatchResultObj;

	/// <summary>
	/// Slot index shared by ShowDispatchPopup and the "SelectTime" and "DispatchYes" branches of
	/// Listener, so ShowDispatchPopup must set it before either message arrives.
	/// </summary>
	public int mSelectIndex = 0;
	/// <summary>
	/// Dispatch length in seconds, at 3600 per hour; for example, button index 1 gives 10800.
	/// </summary>
	private int mDispatchTime = 0;

	public List<UIButton> mTimeButton = new List<UIButton>();


	public UILabel mDisGoldLabel;
	public UILabel mDisHonorLabel;
	public UILabel mDisGemLabel;
	public UILabel mDisRainbowLabel;
	/// <summary>
	/// Dispatch length in hours (1, 3, 5 or 10), stored in the slot as DispatchSelectTime.
	/// </summary>
	private int mSelectTime = 0;

	public UILabel mResultGoldLabel;
	public GameObject mResultEtcObj;
	public UISprite mResultEtcSprite;
	public UILabel mResultEtcLabel;

	public UILabel mDispatchCountLabel;


	/// <summary>
	/// One dictionary per occupied slot, in the same order as mList.
	/// </summary>
	private List<Dictionary<string,string>> mHousePopupInfo = new List<Dictionary<string,string>>();
	#endregion
	#region Override
	private void OnEnable(){
		RefreshList();
	}
	#endregion
	#region Functions
	public void RefreshCharge(){
		mGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
		mHonorLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");

		if(mMainController != null){
			mMainController.RefreshCharge();
		}
	}

	public void RefreshList(){
		// The count is stored as "Count_N"; the prefix is stripped and an unset value shows as 0.
		// It is only displayed here, never parsed.
		string _dispatchCount = csPlayerSecure.GetInstance().GetString("DispatchCount");

		_dispatchCount = _dispatchCount.Replace("Count_","");
		if(_dispatchCount == string.Empty){
			_dispatchCount = "0";
		}
		string _maxDispatchCount = "0";
		// The dispatch limit comes from the yearly salary. For example, 150,000,000 falls in the
		// second tier and gives 6, 1,200,000,000 or more gives 10, and below 1,000,000 it is 0.
		int _salary =  int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("YearSalary"));
		if( _salary>= 1000000 && _salary<100000000){
			_maxDispatchCount = "3";
		}else if( _salary>= 100000000 && _salary<500000000 ){
			_maxDispatchCount = "6";
		}else if( _salary>= 500000000 && _salary<1200000000 ){
			_maxDispatchCount = "9";
		}else if( _salary>= 1200000000 ){
			_maxDispatchCount = "10";
		}

		mDispatchCountLabel.text = LO.UILabelString("Text_1_423")+ " ("+_dispatchCount+"/"+_maxDispatchCount+")";


		mHousePopupInfo = csPlayerInfoManager.GetInstance().GetHousePopupInfo();

		// Number of unlocked slots, stored as "Count_N", with a default of 3 when unset.
		string _maxCount = csPlayerSecure.GetInstance().GetString("HousePopupCount");
		_maxCount = _maxCount.Replace("Count_","");
		if(_maxCount == string.Empty){
			_maxCount = "3";
		}

		int _max = int.Parse(_maxCount);
		mTitleCount.text = LO.UILabelString("Text_1_414") + " ("+mHousePopupInfo.Count.ToString()+"/"+_maxCount+")";

		// Occupied entries come first, then unlocked empty slots, then locked ones; with 2 heroes
		// and a limit of 3, slots 0 and 1 show Hero, slot 2 shows Open and the rest show Close.
		for(int i = 0; i<mList.Count; i++){
			if(mHousePopupInfo.Count > i){
				mList[i].RefreshSlot(mHousePopupInfo[i], i, "Hero");
			}else{


				if(_max > i){
					mList[i].RefreshSlot(null,i, "Open");	
				}else{
					mList[i].RefreshSlot(null,i, "Close");
				}
			}
		}

		// Also refreshes the main controller's currency display.
		RefreshCharge();
	}

	/// <summary>
	/// While the dispatch panel is open, the first close only hides it; a second close saves the
	/// house info, clears the main controller's popup flag and destroys this popup.
	/// </summary>
	public void ButtonActionClose(){
		if(mDispatchObj.activeSelf){
			mDispatchObj.SetActive(false);
		}else{
			csPlayerInfoManager.GetInstance().SaveHousePopupInfo();
			mMainController.mPopupState = false;
			Destroy(gameObject);
		}
	}	

	public void ButtonActionDispatchClose(){
		mDispatchObj.SetActive(false);
	}
	#region Listener
	public override void Listener (string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if(_tag == "DispatchStart"){
			// Builds the confirm panel under the main controller's centre anchor and registers it
			// as the main popup controller's slot-buy popup.
			GameObject _buy = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel",string.Empty);
			_buy.transform.parent = mMainController.mAnchor_Center;
			_buy.transform.position = Vector3.zero;
			_buy.transform.localScale = new Vector3(1f,1f,1f);
			
			_buy.GetComponent<csSlotBuyPopup>().SettingListener(this,LO.UILabelString("Text_1_422"),"DispatchYes","DispatchNo",false);
			mMainController.mPopupController.mSlotBuyPopup = _buy.GetComponent<csSlotBuyPopup>();
		}else if(_tag == "DispatchYes"){
			string _dispatchCount = csPlayerSecure.GetInstance().GetString("DispatchCount");
			
			_dispatchCount = _dispatchCount.Replace("Count_","");
			if(_dispatchCount == string.Empty){
				_dispatchCount = "0";
			}
			// Increments the stored counter in its "Count_N" form; for example, "Count_2" becomes
			// "Count_3".
			int _count = int.Parse(_dispatchCount);
			_count++;
			csPlayerSecure.GetInstance().SetString("DispatchCount","Count_"+_count.ToString());


			Dictionary<string,string> _info2 = csPlayerInfoManager.GetInstance().GetHousePopupInfo(mSelectIndex);

			// A non-positive time from the timer is stored as "0". DispatchEndTime holds the
			// duration in seconds, not a timestamp.
			int _time = csTimerCheckedUtill.GetInstance().GetTime();
			if( _time>0 ){
				_info2["DispatchStartTime"] = _time.ToString();
			}else{
				_info2["DispatchStartTime"] = "0";
			}
			_info2["DispatchIngTime"] = "0";
			_info2["DispatchEndTime"] = mDispatchTime.ToString();
			_info2["DispatchSelectTime"] = mSelectTime.ToString();
			_info2["DispatchState"] = "Y";

			csPlayerInfoManager.GetInstance().SetHousePopupInfo(mSelectIndex, _info2);

			// The list is refreshed before the panel is hidden so the slot shows its new dispatch
			// state.
			RefreshList();
			mDispatchObj.SetActive(false);
		}else if( _tag == "SelectTime"){
			// RESULT is the index (0 to 3) of the chosen time button.
			int _value = int.Parse(_info["RESULT"]);
			ShowDispatchPopup(mSelectIndex, _value);
		}
	}
	#endregion

	public void ShowDispatchPopup(int _index, int _time){
		mDispatchObj.SetActive(true);
		mSelectIndex = _index;

		// A _time outside 0 to 3 matches no branch, so mDispatchTime stays 0 and the type key
		// stays empty.
		mDispatchTime = 0;

		Dictionary<string,string> _info = csPlayerInfoManager.GetInstance().GetHousePopupInfo(mSelectIndex);
		string _class = _info["Class"];

		string _getTypeKey = string.Empty;

		if(_time == 0){ // 1시간
			mDispatchTime = 3600;
			_getTypeKey = "1";
			mSelectTime = 1;

			// Only the chosen button gets the "able" sprite; mTimeButton needs at least four
			// entries.
			mTimeButton[0].normalSprite = "Ui_Button_List_Popup_able";
			mTimeButton[1].normalSprite = "Ui_Button_List_Popup_Unable";
			mTimeButton[2].normalSprite = "Ui_Button_List_Popup_Unable";
			mTimeButton[3].normalSprite = "Ui_Button_List_Popup_Unable";
		}else if(_time == 1){ // 3시간
			mDispatchTime = 10800;
			_getTypeKey = "3";
			mSelectTime = 3;

			mTimeButton[0].normalSprite = "Ui_Button_List_Popup_Unable";
			mTimeButton[1].normalSprite = "Ui_Button_List_Popup_able";
			mTimeButton[2].normalSprite = "Ui_Button_List_Popup_Unable";
			mTimeButton[3].normalSprite = "Ui_Button_List_Popup_Unable";
		}else if(_time == 2){ // 5시간
			mDispatchTime = 18000;
			_getTypeKey = "5";
			mSelectTime = 5;

			mTimeButton[0].normalSprite = "Ui_Button_List_Popup_Unable";
			mTimeButton[1].normalSprite = "Ui_Button_List_Popup_Unable";
			mTimeButton[2].normalSprite = "Ui_Button_List_Popup_able";
			mTimeButton[3].normalSprite = "Ui_Button_List_Popup_Unable";
		}else if(_time == 3){ // 10시간
			mDispatchTime = 36000;
			_getTypeKey = "10";
			mSelectTime = 10;

			mTimeButton[0].normalSprite = "Ui_Button_List_Popup_Unable";
			mTimeButton[1].normalSprite = "Ui_Button_List_Popup_Unable";
			mTimeButton[2].normalSprite = "Ui_Button_List_Popup_Unable";
			mTimeButton[3].normalSprite = "Ui_Button_List_Popup_able";
		}



		// The lookup key joins the hero class and the hours; for example, class "A" at 5 hours
		// gives "A_5".
		Dictionary<string, string>_getInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Dispatch",_class+"_"+_getTypeKey);

		mDisGoldLabel.text = _getInfo["Gold"];
		mDisHonorLabel.text = _getInfo["Honor"];
		mDisGemLabel.text = _getInfo["Gem"];
		mDisRainbowLabel.text = _getInfo["RainBow"];
	}

	public void DispatchResultPopup(string _key){
		Dictionary<string, string> _getInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Dispatch",_key);
		mDispatchResultObj.SetActive(true);
		mResultEtcObj.SetActive(false);

		// The percentages are summed into cumulative thresholds; with GemPer 10, HonorPer 20 and
		// RainBowPer 5, a roll of 0 to 9 gives gems, 10 to 29 gives honor, 30 to 34 gives rainbow
		// and 35 to 99 gives no extra reward.
		int _per1 = int.Parse(_getInfo["GemPer"]);
		int _per2 = _per1+int.Parse(_getInfo["HonorPer"]);
		int _per3 = _per2+int.Parse(_getInfo["RainBowPer"]);

		// Unity's integer Random.Range excludes the upper bound, so the roll is 0 to 99.
		int _ranValue = UnityEngine.Random.Range(0,100);

		string _giftKey = string.Empty;
		int _giftValue = 0;
		if(_ranValue<_per1){
			_giftKey = "CurrentGem";

			string _getGem = _getInfo["Gem"];
			// The reward is written as "min-max", and the upper bound is excluded, so "5-10"
			// yields 5 to 9.
			string[] _getGemArr = _getGem.Split('-');
			_giftValue = UnityEngine.Random.Range(int.Parse(_getGemArr[0]), int.Parse(_getGemArr[1]));
		}else if(_ranValue>=_per1 && _ranValue<_per2){
			_giftKey = "CurrentHonor";

			string _getGem = _getInfo["Honor"];
			string[] _getGemArr = _getGem.Split('-');
			_giftValue = UnityEngine.Random.Range(int.Parse(_getGemArr[0]), int.Parse(_getGemArr[1]));
		}else if(_ranValue>=_per2 && _ranValue<_per3){
			_giftKey = "CurrentRainBow";

			string _getGem = _getInfo["RainBow"];
			string[] _getGemArr = _getGem.Split('-');
			_giftValue = UnityEngine.Random.Range(int.Parse(_getGemArr[0]), int.Parse(_getGemArr[1]));	
		}
		mResultGoldLabel.text = _getInfo["Gold"];

		// Gold is granted on every call, whatever the roll.
		csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", _getInfo["Gold"], false);

		// The extra reward row is shown only when the roll fell inside a threshold.
		if(_giftKey != string.Empty){
			mResultEtcObj.SetActive(true);
			csCashItemInfoManager.GetInstance().AddItemCount(_giftKey, _giftValue.ToString(), false);
			
			if(_giftKey == "CurrentGem"){
				mResultEtcSprite.spriteName = "Ui_Icon_Dia";
			}else if(_giftKey == "CurrentHonor"){
				mResultEtcSprite.spriteName = "Ui_Icon_Badge";
			}else if(_giftKey == "CurrentRainBow"){
				mResultEtcSprite.spriteName = "Ui_Icon_RainDia";
			}
			mResultEtcLabel.text = _giftValue.ToString();
		}
		
		// The list and currencies are refreshed before the data is saved.
		RefreshList();
		
		csDataReadWriteManager.GetInstance().SaveData(true, false, false);
	}

	public void ButtonActionDispatchResultClose(){
		mDispatchResultObj.SetActive(false);
	}

	/// <summary>
	/// Returns true for Wi-Fi/LAN or mobile data and false when the network is unreachable.
	/// </summary>
	private bool CheckNetwork(){
		switch (Application.internetReachability)
		{
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			return true;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			return true;
		default:
			return false;
		}
	}
	#endregion
	public void TestButtonReseet(){
		// Resets the dispatch counter to zero in its stored "Count_N" form.
		csPlayerSecure.GetInstance().SetString("DispatchCount", "Count_0");

	}
}
