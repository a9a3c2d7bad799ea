/*
 * Drives a shop panel that opens a chest in three ways: a free chest on an eight-hour cooldown, a
 * chest paid from a stored ShopFreeBox count, and a chest bought for 40 gems after a confirmation
 * popup. The cooldown lives in csPlayerSecure strings: an open state that is "End" when the free
 * chest is ready, plus an elapsed-seconds value and a start time, both prefixed "Time_". On
 * enable, Refresh either shows the ready state or hands off to FreeBoxTimeStart. FreeBoxTimeStart
 * reconciles elapsed time against csTimerCheckedUtill and starts a one-second TimeCount chain that
 * redraws TimeLabel until the cooldown ends. Each path checks free slots and network reachability
 * before the chest opens under the main controller's centre anchor.
 */
using UnityEngine;
using System.Collections.Generic;

using uLink;

using System;

using MiniJSON;


public class csShopChestBaseController : csEventReceiver
{
    /// <summary>
    /// Supplies mMainController, through which popups are parented, system messages are shown,
    /// BoxOpenSaveData is called and RefreshCharge is reached.
    /// </summary>
    public csShopController mShopController;

    //FreeBox--------------------------------------------------
    public UILabel mFreeBoxTime;
    /// <summary>
    /// Set by TimeLabel to the remaining time over mMaxTime, and set to 1 whenever the cooldown has
    /// ended.
    /// </summary>
    public UISlider mFreeBoxTimeProgress;
    public UILabel mFreeBoxCount;
    /// <summary>
    /// Its normalSprite shows readiness: Ui_Button_Popup_02 once the cooldown has ended, and
    /// Ui_Button_Popup_01 right after the free chest is taken.
    /// </summary>
    public UIButton mFreeOpenButton;
    /// <summary>
    /// Cooldown length in seconds: 60 * 60 * 8 = 28800, eight hours, compared against the stored
    /// elapsed seconds.
    /// </summary>
    public int mMaxTime = 60 * 60 * 8;
    //FreeBox--------------------------------------------------


    void OnEnable()
    {
        // Re-reads the persisted state each time the panel is shown, so the countdown catches up
        // with time spent away from it.
        Refresh();
    }

	void Refresh() 
    {
        mFreeBoxCount.text = csCashItemInfoManager.GetInstance().GetItemCount("ShopFreeBox");
        string _state = csPlayerSecure.GetInstance().GetString("ShopFreeBoxOpenState");
        // Only "End" means the free chest can be claimed; any other value, including an empty one,
        // goes to the timer path.
        if (_state == "End")
        {
            mFreeBoxTime.text = "00:00:00";
            mFreeBoxTimeProgress.value = 1;
            mFreeOpenButton.normalSprite = "Ui_Button_Popup_02";
        }
        else
        {
            FreeBoxTimeSetting();
        }
	}

    /// <summary>
    /// Claims the free chest. The checks run in a fixed order: slot room, then cooldown state, then
    /// network. Each failure shows its own message and changes nothing.
    /// </summary>
    public void ButtonActionFreeBoxGet()
    {


        // The slot limit is stored as "Count_<n>"; stripping the prefix leaves the number for
        // int.Parse, which throws if the rest is not numeric.
        string _slotCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
        _slotCount = _slotCount.Replace("Count_", string.Empty);
        int _maxCount = int.Parse(_slotCount);
        int _currentBoxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
        int _currentItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));


        // Boxes plus items held must be strictly below the limit: with a limit of 6 and 4 boxes
        // plus 2 items, the claim is refused with Text_1_122.
        if (_maxCount > (_currentBoxCount + _currentItemCount))
        {
            string _state = csPlayerSecure.GetInstance().GetString("ShopFreeBoxOpenState");
            if (_state == "End")
            {
                if(CheckNetwork())
                {
                	// The state, the elapsed time (0) and the start time (empty) are reset before
                	// FreeBoxTimeStart runs. With a nonzero clock reading, that call then takes
                	// its no-start-time branch and stamps the current clock as the new start.
                	csPlayerSecure.GetInstance().SetString("ShopFreeBoxOpenState", "Ready");
					mFreeOpenButton.normalSprite = "Ui_Button_Popup_01";
					csPlayerSecure.GetInstance().SetString("ShopFreeBoxIngTime", "Time_0");
					csPlayerSecure.GetInstance().SetString("ShopFreeBoxStartTime", string.Empty);
					
					// The popup is parented to the centre anchor and reset to unit scale and zero
					// local position, so it sits centred at its prefab size.
					GameObject _popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel", string.Empty);
					_popup.transform.parent = mShopController.mMainController.mAnchor_Center;
					_popup.transform.localScale = new Vector3(1, 1, 1);
					_popup.transform.localPosition = Vector3.zero;
					_popup.GetComponent<csChestOpenController>().mMainController = mShopController.mMainController;
					// The free and stored-count paths both open Box_0_4 with -1; the gem path uses
					// Box_0_3 with -2.
					_popup.GetComponent<csChestOpenController>().ShowChestOpen("Box_0_4", -1, "Box");
					
					mShopController.mMainController.mPopupState = true;
					
					FreeBoxTimeStart();
					mShopController.mMainController.BoxOpenSaveData();
                }
                else
                {
                    mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_312"));
                }
            }
            else
            {
                // Reached while the cooldown state is anything other than End.
                mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_148"));
            }
        }
        else
        {
            mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
        }
    }


    /// <summary>
    /// Only carrier data or local area network reachability count as online; any other value falls
    /// through to false.
    /// </summary>
    bool CheckNetwork()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                return true;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return true;
            case NetworkReachability.NotReachable:
                return false;
        }

        return false;
    }


    public void ButtonActionShopBoxGet()
    {
        // Spends one stored ShopFreeBox chest. This path has no cooldown and leaves the free-chest
        // timer untouched.
        string _count = csCashItemInfoManager.GetInstance().GetItemCount("ShopFreeBox");
        int _cCount = int.Parse(_count);

        if (_cCount > 0)
        {
            string _slotCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
            _slotCount = _slotCount.Replace("Count_", string.Empty);
            int _maxCount = int.Parse(_slotCount);
            int _currentBoxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
            int _currentItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));


            if (_maxCount > (_currentBoxCount + _currentItemCount))
            {

                if (CheckNetwork())
                {
                    
                    // The count is taken before the popup is built, and the label is re-read from
                    // the manager afterwards so it shows the reduced value.
                    csCashItemInfoManager.GetInstance().SubItemCount("ShopFreeBox", "1",false);

                    GameObject _popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel", string.Empty);
                    _popup.transform.parent = mShopController.mMainController.mAnchor_Center;
                    _popup.transform.localScale = new Vector3(1, 1, 1);
                    _popup.transform.localPosition = Vector3.zero;
                    _popup.GetComponent<csChestOpenController>().mMainController = mShopController.mMainController;
                    _popup.GetComponent<csChestOpenController>().ShowChestOpen("Box_0_4", -1, "Box");

                    mShopController.mMainController.mPopupState = true;

                    mFreeBoxCount.text = csCashItemInfoManager.GetInstance().GetItemCount("ShopFreeBox");
                    mShopController.mMainController.BoxOpenSaveData();
                }
                else
                {
                    mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_312"));
                }
            }
            else
            {
                mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
            }
        }
        else
        {
            // Shown when the stored ShopFreeBox count is zero or less.
            mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_149"));
        }
    }


    /// <summary>
    /// Receives the answer from the SlotExtendPanel opened by ButtonActionGoldBoxBuy. Only
    /// GemBoxOpenYes is handled; any other tag, such as GemBoxOpenNo, does nothing here.
    /// </summary>
    public override void Listener( string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null )
	{
        if (_tag == "GemBoxOpenYes")
        {
            // The 40 gems are taken only here, after confirmation. The gem, slot and network
            // checks were made when the popup was opened and are not repeated.
            csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "40", false);

            GameObject _popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel", string.Empty);
            _popup.transform.parent = mShopController.mMainController.mAnchor_Center;
            _popup.transform.localScale = new Vector3(1, 1, 1);
            _popup.transform.localPosition = Vector3.zero;

            _popup.GetComponent<csChestOpenController>().mMainController = mShopController.mMainController;
            _popup.GetComponent<csChestOpenController>().ShowChestOpen("Box_0_3", -2, "Box");

            mShopController.mMainController.mPopupState = true;
            mShopController.RefreshCharge(false);
            mShopController.mMainController.BoxOpenSaveData();
        }
	}




    /// <summary>
    /// Starts a 40-gem chest purchase but spends nothing yet. It checks gems, slot room and network
    /// in that order, then opens a confirmation popup whose answer comes back to Listener.
    /// </summary>
    public void ButtonActionGoldBoxBuy()
    {
        // The sound plays before any check, so a refused attempt still plays it.
        csBGMManager.PlayEffect("Sound_0_10_item_buy");
        int _currentGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));


        if (_currentGem >= 40)
        {
            string _slotCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
            _slotCount = _slotCount.Replace("Count_", string.Empty);
            int _maxCount = int.Parse(_slotCount);
            int _currentBoxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
            int _currentItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
            

            if (_maxCount > (_currentBoxCount + _currentItemCount))
            {
                if (CheckNetwork())
                {
                    GameObject _slotPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                    _slotPopup.transform.parent = mShopController.mMainController.mAnchor_Center;
                    _slotPopup.transform.position = Vector3.zero;
                    _slotPopup.transform.localScale = new Vector3(1, 1, 1);
                    // Passes this object as the listener together with the yes and no tags.
                    // Listener matches GemBoxOpenYes exactly, so the two strings must stay in
                    // step.
                    _slotPopup.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "GemBoxOpenYes", "GemBoxOpenNo", false);

                    mShopController.mMainController.mPopupController.mSlotBuyPopup = _slotPopup.GetComponent<csSlotBuyPopup>();
                }
                else
                {
                    mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_312"));
                }
            }
            else
            {
                mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
            }
        }
        else
        {
            // Shown when fewer than 40 gems are held.
            mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
        }
    }



    /// <summary>
    /// Checks the state again and either shows the finished cooldown or starts the timer. Refresh
    /// calls it only when the state is not End, so from there it leads to FreeBoxTimeStart.
    /// </summary>
    void FreeBoxTimeSetting()
    {
        string _state = csPlayerSecure.GetInstance().GetString("ShopFreeBoxOpenState");
        if (_state == "End")
        {
            mFreeBoxTime.text = "00:00:00";
            mFreeBoxTimeProgress.value = 1;
            mFreeOpenButton.normalSprite = "Ui_Button_Popup_02";
        }
        else
        {
            FreeBoxTimeStart();
        }
    }
	/// <summary>
	/// Rebuilds the countdown from the stored values and a clock reading from
	/// csTimerCheckedUtill.GetTime. With a recorded start time, it recomputes elapsed as clock
	/// minus start. Without one, it derives a start as clock minus the stored elapsed and saves it.
	/// A clock reading of 0 is treated as unavailable, and the countdown simply resumes from the
	/// stored elapsed value.
	/// </summary>
	void FreeBoxTimeStart()
	{
		string _startTime = csPlayerSecure.GetInstance().GetString("ShopFreeBoxStartTime");
		string _ingTime = csPlayerSecure.GetInstance().GetString("ShopFreeBoxIngTime");
		
		// Both values carry a Time_ prefix; missing values become "0" so that int.Parse succeeds.
		_startTime = _startTime.Replace("Time_", string.Empty);
		_ingTime = _ingTime.Replace("Time_", string.Empty);
		
		if (_ingTime == string.Empty)
		{
			_ingTime = "0";
		}
		if (_startTime == string.Empty)
		{
			_startTime = "0";
		}
		
		int _iStartTime = int.Parse(_startTime);
		// A negative stored value is clamped to 0 and written back, so the negative value is not
		// read again.
		if (_iStartTime < 0)
		{
			_startTime = "0";
			_iStartTime = 0;
			
			csPlayerSecure.GetInstance().SetString("ShopFreeBoxStartTime", "Time_0");
		}
		
		int _iIngTime = int.Parse(_ingTime);
		if (_iIngTime < 0)
		{
			_ingTime = "0";
			_iIngTime = 0;
			
			csPlayerSecure.GetInstance().SetString("ShopFreeBoxIngTime", "Time_0");
		}
		
		
		// A start time of "0" means none has been recorded yet.
		if (_startTime != string.Empty && _startTime != "0")
		{
			int _checkTime = csTimerCheckedUtill.GetInstance().GetTime();
			
			if (_checkTime == 0)
			{
				TimeLabel();
				
				// A pending TimeCount is cancelled first because TimeCount reschedules itself; a
				// second chain would add two seconds every second.
				if (IsInvoking("TimeCount"))
					CancelInvoke("TimeCount");
				Invoke("TimeCount", 1.0f);
			}
			else
			{
				// Example: a start of 1000 and a clock of 1600 give 600 elapsed seconds, leaving
				// 28200, shown as 07:50:00.
				_iIngTime = _checkTime - _iStartTime;
				
				csPlayerSecure.GetInstance().SetString("ShopFreeBoxIngTime", "Time_" + _iIngTime.ToString());
				
				// Time passed while the panel was away may already exceed the cooldown; in that
				// case it ends here without starting the tick.
				if (_iIngTime >= mMaxTime)
				{
					mFreeBoxTime.text = "00:00:00";
					mFreeBoxTimeProgress.value = 1;
					mFreeOpenButton.normalSprite = "Ui_Button_Popup_02";
					
					csPlayerSecure.GetInstance().SetString("ShopFreeBoxOpenState", "End");
				}
				else
				{
					TimeLabel();
					
					if (IsInvoking("TimeCount"))
						CancelInvoke("TimeCount");
					Invoke("TimeCount", 1.0f);
				}
			}
		}
		else
		{
			if (_ingTime == string.Empty)
			{
				_ingTime = "0";
				csPlayerSecure.GetInstance().SetString("ShopFreeBoxIngTime", "Time_0");
			}
			
			int _checkTime = csTimerCheckedUtill.GetInstance().GetTime();
			
			if (_checkTime == 0)
			{
				TimeLabel();
				
				if (IsInvoking("TimeCount"))
					CancelInvoke("TimeCount");
				Invoke("TimeCount", 1.0f);
			}
			else
			{
				// Back-dates the start so that clock minus start equals the stored elapsed: a
				// clock of 5000 with 120 elapsed stores Time_4880, and later calls take the branch
				// above.
				int _value = _checkTime - _iIngTime;
				
				csPlayerSecure.GetInstance().SetString("ShopFreeBoxStartTime", "Time_" + _value.ToString());

                TimeLabel();
				
				if (IsInvoking("TimeCount"))
					CancelInvoke("TimeCount");
				Invoke("TimeCount", 1.0f);
			}
		}
    }



	/// <summary>
	/// Runs once per second through Invoke and adds one second to the stored elapsed value. It
	/// saves the value and reschedules itself, or, once mMaxTime is reached, marks the state End
	/// and stops.
	/// </summary>
	void TimeCount()
	{
		string _ingTime = csPlayerSecure.GetInstance().GetString("ShopFreeBoxIngTime");
		_ingTime = _ingTime.Replace("Time_", string.Empty);
		if (_ingTime == string.Empty)
		{
			_ingTime = "0";
		}
		int _iIngTime = int.Parse(_ingTime);
		
		_iIngTime += 1;
		
		if (_iIngTime >= mMaxTime)
		{
			mFreeBoxTime.text = "00:00:00";
			mFreeBoxTimeProgress.value = 1;
			mFreeOpenButton.normalSprite = "Ui_Button_Popup_02";
			
			csPlayerSecure.GetInstance().SetString("ShopFreeBoxOpenState", "End");
		}
		else
		{
			csPlayerSecure.GetInstance().SetString("ShopFreeBoxIngTime", "Time_" + _iIngTime.ToString());
			
			TimeLabel();
			// Only this call continues the chain; the End branch schedules nothing.
			Invoke("TimeCount", 1.0f);
		}
	}
 
    /// <summary>
    /// Formats mMaxTime minus the stored elapsed seconds as hh:mm:ss for the label and sets the
    /// progress bar.
    /// </summary>
    void TimeLabel()
    {
        string _ingTime = csPlayerSecure.GetInstance().GetString("ShopFreeBoxIngTime");
        _ingTime = _ingTime.Replace("Time_", string.Empty);
        if (_ingTime == string.Empty)
        {
            _ingTime = "0";
        }
        int _iIngTime = int.Parse(_ingTime);

        int _currentTime = mMaxTime - _iIngTime;
        // More than one hour left takes the hour branch; 3600 seconds or less goes to the minutes
        // branch.
        if (_currentTime > (60 * 60))
        {
            //Hour

            int _hour = _currentTime / (60 * 60);
            _currentTime = _currentTime - (60 * 60 * _hour);

            // Example: 25503 seconds left gives 7 hours, leaving 303 seconds, which give 5 minutes
            // and 3 seconds.
            int _min = _currentTime / 60;
            int _sec = _currentTime % 60;

            // The D2 format has no effect on a string argument, so the Length checks below supply
            // the leading zero.
            string _minStr = string.Format("{0:D2}", _min.ToString());
            string _secStr = string.Format("{0:D2}", _sec.ToString());


            if (_minStr.Length == 1) _minStr = "0" + _minStr;
            if (_secStr.Length == 1) _secStr = "0" + _secStr;

            // A single leading 0 is added to the hour, so the example above shows 07:05:03.
            mFreeBoxTime.text = "0" + _hour.ToString() + ":" + _minStr + ":" + _secStr;
            // _currentTime has already lost its whole hours here, so the bar is worked from the
            // full remaining time; 7h 30m left shows 27000/28800.
            mFreeBoxTimeProgress.value = (float)(mMaxTime - _iIngTime) / (float)mMaxTime;
        }
        else
        {
            //Min
            int _min = _currentTime / 60;
            int _sec = _currentTime % 60;


            string _minStr = string.Format("{0:D2}", _min.ToString());
            string _secStr = string.Format("{0:D2}", _sec.ToString());


            if (_minStr.Length == 1) _minStr = "0" + _minStr;
            if (_secStr.Length == 1) _secStr = "0" + _secStr;


            // Under an hour the hours field is fixed at 00: 300 seconds left shows 00:05:00.
            mFreeBoxTime.text = "00:" + _minStr + ":" + _secStr;
            // Here _currentTime still holds the full remaining time, so 300 seconds left gives
            // 300/28800.
            mFreeBoxTimeProgress.value = (float)_currentTime / (float)mMaxTime;
        }
    }

}
