/*
 * Drives one slot in the add-box list, which can be empty, locked behind a purchase, or holding a
 * box that counts down before it can be opened. RefreshInfo loads the slot's string record from
 * csGameInfoController into mInfo and picks the button layout from its OpenState (Ready, Ing or
 * End). TimeStart reconciles elapsed time with the server clock, and TimeSetting and TimeRefresh
 * then tick the label and slider once a second through Invoke. Buttons open csSlotBuyPopup
 * confirmations with this object as listener, and the chosen tag comes back through Listener.
 * RealBoxOpen is the single point that actually opens the chest, guarded by mState so it runs once
 * per refresh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class csAddBoxList : csEventReceiver
{
	public csMainGameController mMainController;
	public csItemButtonController mItemController;
	public csAddBoxPopupController mController;

	/// <summary>
	/// Slot position used as the key for every "AddBox" record read or written through
	/// csGameInfoController and the push-notification bookkeeping.
	/// </summary>
	public int mIndex;

	public GameObject mLockObj;
	public GameObject mBoxObj;
	public GameObject mEmptyObj;

	public UILabel mSlotPriceLabel;
	public UISprite mSlotPriceType;

	public UISprite mTopSprite;
	public UISprite mBottomSprite;
	public UILabel mTimeLabel;
	public UISlider mTimeProgress;
	
	public GameObject mOpenButton;
	public GameObject mGemButton;
	public GameObject mBigGemButton;
	public GameObject mDropButton;
	public GameObject mUnityButton;
	public GameObject mItemGetButton;

	public UILabel mBoxGemOpenPriceLabel;
	public UILabel mBigBoxGetOpenPriceLabel;

	public int mListIndex;

	/// <summary>
	/// Set to "Open" once RealBoxOpen has spawned the chest panel, which blocks a second open and a
	/// second gem charge; RefreshInfo clears it back to empty.
	/// </summary>
	private string mState = string.Empty;

	/// <summary>
	/// Kept after ButtonActionShowInfo so every timer tick also forwards the current label text to
	/// the info popup while it exists.
	/// </summary>
	private csBoxInfoController mBoxInfo;
	
	/// <summary>
	/// String record for the box in this slot, with keys such as Class, OpenState, EndTime,
	/// OpenIngTime, StartServerTime, Top, Bottom and Key; times are whole seconds stored as text.
	/// </summary>
	public Dictionary<string,string> mInfo = new Dictionary<string, string>();
	
	/// <summary>
	/// Receives the yes/no tags from the confirmation popups this slot creates; unknown tags and
	/// the "No" tags fall through and do nothing.
	/// </summary>
	public override void Listener(string _tag="",Dictionary<string,string> _info = null,Transform _transform = null)
	{
		switch(_tag)
		{
		case "ButtonActionNo":
			break;
		case "ButtonActionYes":
		{
			// The slot counter is stored as "Count_N"; a missing value becomes "1", so the first
			// purchase is priced as count 1.
			string tmpString = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");

			tmpString = tmpString.Replace("Count_","");
			if(tmpString == string.Empty)
				tmpString = "1";
			int tmpCount = int.Parse(tmpString);

			string tmp_CurrencyKey = string.Empty;
			int tmp_Price = 0;
			// Price table: odd counts cost Honor (1 → 40000, 3 → 80000) and even counts cost Gem
			// (2 → 250, 4 → 400); from 5 upward the price stays 0 and the currency key stays
			// empty. The same table appears in OpenSlot and ButtonActionSlotOpen and must stay in
			// step with this one.
			if(tmpCount < 5)
			{
				float tmpRemainder = tmpCount % 2;
				if(tmpRemainder == 0)
				{
					tmp_Price = 250;
					if(tmpCount == 4)
						tmp_Price = 400;
					tmp_CurrencyKey = "Gem";
				}
				else
				{
					tmp_Price = 40000;
					if(tmpCount == 3)
						tmp_Price = 80000;
					tmp_CurrencyKey = "Honor";				
				}
			}
			
			// Deducts the price, then advances the counter so the next locked slot is priced at
			// the next step, for example Count_2 becomes Count_3 and the next price is 80000
			// Honor.
			csCashItemInfoManager.GetInstance().SubItemCount("Current"+tmp_CurrencyKey,tmp_Price.ToString(),false);
			this.mMainController.RefreshCharge();
			
			tmpCount ++;
			csPlayerSecure.GetInstance().SetString("OpenAddBoxSlotCount","Count_" + tmpCount.ToString());
			mController.RefreshList();
		}
			break;
		// Records which slot and which kind of box the ad reward belongs to in player prefs before
		// the ad is shown; mCloseStat is cleared here and set back to true in RealBoxOpen.
		case "BoxOpenYes":
			csPlayerSecure.GetInstance().SetString("UnityAddBoxOpenListIndex","Index_" + mIndex.ToString());
			csPlayerSecure.GetInstance().SetString("UnityAddState","BoxOpen");
			csPlayerSecure.GetInstance().SetString("UnityAddBoxType","AddBox");
			mController.mCloseStat = false;
			csSolrofenInAppManager.GetInstance().ShowUnityAD();
			break;
		// Same bookkeeping as BoxOpenYes, but no ad is shown and the main controller's UnityAddEnd
		// is called straight away.
		case "BoxOpenYes_NoHave":
			csPlayerSecure.GetInstance().SetString("UnityAddBoxOpenListIndex","Index_" + mIndex.ToString());
			csPlayerSecure.GetInstance().SetString("UnityAddState","BoxOpen");
			csPlayerSecure.GetInstance().SetString("UnityAddBoxType","AddBox");
			mController.mCloseStat = false;
			mMainController.UnityAddEnd();
			break;
		case "GemOpenYes":
		{
			// The network is checked again here because time can pass between showing the tutorial
			// confirmation and the player pressing yes.
			if(CheckNetwork())
			{
				// Gem cost by class: C and any unlisted class 1, B 2, A 4, S 8, SS 10, W 20; this
				// matches the labels set in BoxOpen and RefreshInfo.
				int tmpGemUsePrice = 1;
				if(mInfo["Class"] == "B")
					tmpGemUsePrice = 2;
				else if(mInfo["Class"] == "A")
					tmpGemUsePrice = 4;
				else if(mInfo["Class"] == "S")
					tmpGemUsePrice = 8;
				else if(mInfo["Class"] == "SS")
					tmpGemUsePrice = 10;
				else if(mInfo["Class"] == "W")
					tmpGemUsePrice = 20;
				
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem",tmpGemUsePrice.ToString(),false);
				this.mMainController.RefreshCharge();
				RealBoxOpen();
			}
			else
			{
				this.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
			}
		}
			break;
		// Sells the box through csGameInfoController, then rebuilds this list and the item button
		// list so both reflect the freed slot.
		case "BoxDropYes":
				csGameInfoController.GetInstance().SellItem("AddBox",mInfo);
				mController.RefreshList();
				this.mMainController.mItemButtonController.RefreshList();
			break;
		}
	}

	/// <summary>
	/// Counts only carrier data or local-area reachability as online; NotReachable and any other
	/// value return false.
	/// </summary>
	private bool CheckNetwork()
	{
		switch(Application.internetReachability)
		{
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			return true;
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			return true;
		default:
			return false;
		}
	}

	private string ConverterClass(string _class)
	{
		if(_class == "C")
			_class = "[E8CA97FF]C";
		if(_class == "B")
			_class = "[21BFFAFF]B";
		else if(_class == "A")
			_class = "[FA4826FF]A";
		else if(_class == "S")
			_class = "[FDB349FF]S";
		else if(_class == "SS")
			_class = "[FE27E8FF]SS";
		return _class;
	}

	/// <summary>
	/// Shows only the empty placeholder and stops any running countdown, so a box timer cannot keep
	/// writing to a slot that no longer holds a box.
	/// </summary>
	public void EmptySlot()
	{
		this.mBoxObj.SetActive(false);
		this.mLockObj.SetActive(false);
		this.mEmptyObj.SetActive(true);
		
		if(IsInvoking("TimeRefresh"))
			CancelInvoke("TimeRefresh");
	}

	/// <summary>
	/// Shows the slot as locked with the price of the next slot purchase and the matching currency
	/// icon. For count 5 and above the price label reads 0 and the icon sprite is left as it was.
	/// </summary>
	public void OpenSlot()
	{
		string tmpString = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
		tmpString = tmpString.Replace("Count_","");
		
		if(tmpString == string.Empty)
			tmpString = "1";
		int tmpCount = int.Parse(tmpString);

		string tmp_CurrencyKey = string.Empty;
		int tmp_Price = 0;
		if(tmpCount < 5)
		{
			float tmpRemainder = tmpCount % 2;
			if(tmpRemainder == 0)
			{
				tmp_Price = 250;
				if(tmpCount == 4)
					tmp_Price = 400;
				tmp_CurrencyKey = "Gem";
				mSlotPriceType.spriteName = "Ui_Icon_Dia";
			}
			else
			{
				tmp_Price = 40000;
				if(tmpCount == 3)
					tmp_Price = 80000;
				tmp_CurrencyKey = "Honor";
				mSlotPriceType.spriteName = "Ui_Icon_Badge";
			}
		}

		this.mBoxObj.SetActive(false);
		this.mEmptyObj.SetActive(true);
		this.mLockObj.SetActive(true);

		mSlotPriceLabel.text = tmp_Price.ToString();
	}

	/// <summary>
	/// Allows opening only while the player's item-slot capacity is strictly greater than the boxes
	/// plus items already held; for example 10 slots with 6 boxes and 4 items returns false. Unlike
	/// the add-box counter, an empty stored value is not replaced with a default before parsing.
	/// </summary>
	private bool CheckItemCount()
	{
		string tmpSlotString = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
		tmpSlotString = tmpSlotString.Replace("Count_","");
		int tmpSlotCount = int.Parse(tmpSlotString);
		
		int tmpCurrentBoxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
		int tmpCurrentItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
	
		if(tmpSlotCount > tmpCurrentBoxCount + tmpCurrentItemCount)
		{
			return true;
		}
		return false;
	}

	public void ButtonActionGemOpen()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		if(CheckItemCount())
		{
			// The gem balance is compared with the class cost before anything is charged; a
			// shortfall shows the not-enough-gems message instead.
			int tmpCurrentGemCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
		
			int tmpGemUsePrice = 1;
			if(mInfo["Class"] == "B")
				tmpGemUsePrice = 2;
			else if(mInfo["Class"] == "A")
				tmpGemUsePrice = 4;
			else if(mInfo["Class"] == "S")
				tmpGemUsePrice = 8;
			else if(mInfo["Class"] == "SS")
				tmpGemUsePrice = 10;
			else if(mInfo["Class"] == "W")
				tmpGemUsePrice = 20;
			
			if(tmpCurrentGemCount >= tmpGemUsePrice)
			{
				string tmpTutorialString = csPlayerSecure.GetInstance().GetString("TutorialSate");
				// When TutorialSate is "Y", a confirmation popup is shown and the charge happens
				// later in Listener under "GemOpenYes"; otherwise the gems are taken immediately.
				if(tmpTutorialString == "Y")
				{
					GameObject tmpObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel",string.Empty);
					tmpObj.transform.parent = mMainController.mAnchor_Center;
					tmpObj.transform.position = Vector3.zero;
					tmpObj.transform.localScale = new Vector3(1f,1f,1f);
					
					tmpObj.GetComponent<csSlotBuyPopup>().SettingListener(this,LO.UILabelString("Text_1_360"),"GemOpenYes","GemOpenNo",false);
					mMainController.mPopupController.mSlotBuyPopup = tmpObj.GetComponent<csSlotBuyPopup>();
				}
				else
				{
					// The charge is made only when RealBoxOpen will actually proceed (room left,
					// online, not already opened). RealBoxOpen still runs when a check fails, so
					// the player sees its failure message.
					if(CheckItemCount() && CheckNetwork() && mState != "Open")
					{
						csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem",tmpGemUsePrice.ToString(),false);
						this.mMainController.RefreshCharge();
					}
					RealBoxOpen();
				}
			}
			else
			{
				this.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
			}
		}
		else
		{
			this.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
		}
	}

	public void ButtonActionUnityOpen()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		
		if(CheckItemCount())
		{
			if(CheckNetwork())
			{
				int tmpStageNumber = 0;
				if(mMainController.mEnemyCreateController != null)
					tmpStageNumber = mMainController.mEnemyCreateController.mMapNumber;
				// Map numbers 7 and 12 are refused here and get a system message instead of the ad
				// popup.
				if(tmpStageNumber != 7 && tmpStageNumber != 12)
				{
					GameObject tmpObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel",string.Empty);
					tmpObj.transform.parent = mMainController.mAnchor_Center;
					tmpObj.transform.localScale = new Vector3(1f,1f,1f);
					tmpObj.transform.position = Vector3.zero;
					
					// Remaining ad opens are stored as "Count_N" and default to 10 when missing;
					// the message shows them as "(N/10)", for example "(3/10)".
					string tmpOpenCount = csPlayerSecure.GetInstance().GetString("UnityAddBoxOpenCount");
					
					tmpOpenCount = tmpOpenCount.Replace("Count_","");
					
					if(tmpOpenCount == string.Empty)
						tmpOpenCount = "10";
					
					int tmpOpenCountNum = int.Parse(tmpOpenCount);
					
					string tmpMessage = LO.UILabelString("Text_1_200");
					tmpMessage += " (" + tmpOpenCountNum.ToString() + "/10)";
					
					// The last SettingListener argument is true only when no ad opens remain. When
					// no ad is ready but opens remain, the yes tag becomes "BoxOpenYes_NoHave",
					// which skips showing an ad.
					bool tmpUnityEnable = csSolrofenInAppManager.GetInstance().GetEnableReadyUnityAD();
					if(tmpUnityEnable)
					{
						
						if(tmpOpenCountNum <= 0)
						{
							tmpObj.GetComponent<csSlotBuyPopup>().SettingListener(this,tmpMessage,"BoxOpenYes","BoxOpenNo",true);
						}
						else
						{
							tmpObj.GetComponent<csSlotBuyPopup>().SettingListener(this,tmpMessage,"BoxOpenYes","BoxOpenNo",false);
						}
					}
					else
					{
						if(tmpOpenCountNum <= 0)
						{
							tmpObj.GetComponent<csSlotBuyPopup>().SettingListener(this,tmpMessage,"BoxOpenYes","BoxOpenNo",true);
						}
						else
						{
							tmpObj.GetComponent<csSlotBuyPopup>().SettingListener(this,tmpMessage,"BoxOpenYes_NoHave","BoxOpenNo",false);
						}
					}
					mMainController.mPopupController.mSlotBuyPopup = tmpObj.GetComponent<csSlotBuyPopup>();					
				}
				else
				{
					this.mMainController.ShowSysMessage(LO.UILabelString("Text_1_384"));
				}
			}
			else
			{
				this.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
			}
		}
		else
		{
			this.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
		}
	}

	/// <summary>
	/// Called by the main controller once the ad flow has finished, and hands off to the normal
	/// open path.
	/// </summary>
	public void UnityAddEnd()
	{
		RealBoxOpen();
	}

	/// <summary>
	/// Builds the box info popup for this slot and passes the current countdown text; the last flag
	/// is true only when the box has already finished counting down.
	/// </summary>
	public void ButtonActionShowInfo()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		this.mBoxInfo = this.mMainController.mPopupController.BoxInfoPopupCreate();
		this.mBoxInfo.ShowBoxInfo("AddBox",mIndex);

		if(mInfo["OpenState"] != "End")
			this.mBoxInfo.TimeSetting(mTimeLabel.text,false);
		else
			this.mBoxInfo.TimeSetting(mTimeLabel.text,true);
		
		// Closes the add-box list with true while mBoxInfo stays referenced, so later timer ticks
		// keep updating the info popup.
		this.mController.ButtonActionClose(true);
		this.mBoxInfo.mAddBoxPopup = true;
	}

	/// <summary>
	/// Asks for confirmation before selling; the actual sale happens in Listener under
	/// "BoxDropYes".
	/// </summary>
	public void BoxDrop()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		GameObject tmpObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel",string.Empty);
		tmpObj.transform.parent = mMainController.mAnchor_Center;
		tmpObj.transform.position = Vector3.zero;
		tmpObj.transform.localScale = new Vector3(1f,1f,1f);
		
		tmpObj.GetComponent<csSlotBuyPopup>().SettingListener(this,LO.UILabelString("Text_1_387"),"BoxDropYes","BoxDropNo",false);
		mMainController.mPopupController.mSlotBuyPopup = tmpObj.GetComponent<csSlotBuyPopup>();
	}
	
	/// <summary>
	/// Switches a Ready box into the counting-down layout and starts its timer. Classes S, SS and W
	/// replace the ad and small gem buttons with the big gem button. A zero EndTime goes straight
	/// to the collect-item layout.
	/// </summary>
	public void BoxOpen()
	{
		mDropButton.SetActive(false);
		mOpenButton.SetActive(false);
		mUnityButton.SetActive(true);
		mGemButton.SetActive(true);
		mBigGemButton.SetActive(false);
		mItemGetButton.SetActive(false);
		
		TimeStart();

		if(mInfo["Class"] == "C")
		{
			mBoxGemOpenPriceLabel.text = "1";
		}
		else if(mInfo["Class"] == "B")
		{
			mBoxGemOpenPriceLabel.text = "2";
		}
		else if(mInfo["Class"] == "A")
		{
			mBoxGemOpenPriceLabel.text = "4";
		}
		else if(mInfo["Class"] == "S")
		{
			mBigBoxGetOpenPriceLabel.text = "8";
			mUnityButton.SetActive(false);
			mGemButton.SetActive(false);
			mBigGemButton.SetActive(true);
		}
		else if(mInfo["Class"] == "SS" || mInfo["Class"] == "W")
		{
			mBigBoxGetOpenPriceLabel.text = "10";
			if(mInfo["Class"] == "W")
				mBigBoxGetOpenPriceLabel.text = "20";
			mUnityButton.SetActive(false);
			mGemButton.SetActive(false);
			mBigGemButton.SetActive(true);
		}
		
		int tmpTime = int.Parse(mInfo["EndTime"]);
		if(tmpTime == 0)
		{
			mDropButton.SetActive(false);
			mOpenButton.SetActive(false);
			mUnityButton.SetActive(false);
			mGemButton.SetActive(false);
			mBigGemButton.SetActive(false);
			mItemGetButton.SetActive(true);
		}
		
		// Push ids are taken from a rolling counter that wraps from 40 back to 0, for example 39
		// is used and then 40 is stored, which is reset to 0 the next time.
		int tmpPushCount = int.Parse(csPlayerSecure.GetInstance().GetString("BoxOpenPunsCount").Replace("Count_",""));
		if(tmpPushCount == 40)
			tmpPushCount = 0;
		
		string tmpPushState = csPlayerSecure.GetInstance().GetString("BoxPushState");
		if(tmpPushState == "Y")
		{
			// Schedules a local notification EndTime seconds ahead, then saves its id in the
			// slot's OpenBoxPushIndex so RealBoxOpen can cancel it if the box is opened early.
			IgaworksUnityPluginAOS.LiveOps.setNormalClientPushEvent(tmpTime,LO.UILabelString("Text_1_271"),tmpPushCount,false);
			Debug.Log("BoxOpenPush -----" + tmpPushCount.ToString());
			csGameInfoController.GetInstance().SetItemInfo("AddBox", mIndex, "OpenBoxPushIndex",tmpPushCount.ToString(),false);
			tmpPushCount++;
			csPlayerSecure.GetInstance().SetString("BoxOpenPunsCount","Count_" + tmpPushCount.ToString());
		}
	}

	/// <summary>
	/// Adds the given number of seconds to the device's local time and formats it as a 14-digit
	/// yyyyMMddHHmmss string; for example "90" gives the time a minute and a half from now.
	/// </summary>
	public string GetAfterTime(string _addSec)
	{
		DateTime tmpDateTime = DateTime.Now;
		return tmpDateTime.AddSeconds(double.Parse(_addSec)).ToString("yyyyMMddHHmmss");
	}

	/// <summary>
	/// Always hides all three slot states, clears mState and stops the timer first, so a slot
	/// reused for a different record starts from a clean state. Only the "Box" state turns anything
	/// back on; other callers use EmptySlot or OpenSlot for the other states.
	/// </summary>
	public void RefreshInfo(string _state)
	{
		this.mLockObj.SetActive(false);
		this.mBoxObj.SetActive(false);
		this.mEmptyObj.SetActive(false);

		string tmpString = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
		tmpString = tmpString.Replace("Count_","");
		
		mState = string.Empty;
		if(IsInvoking("TimeRefresh"))
			CancelInvoke("TimeRefresh");

		if(_state == "Box")
		{
			mBoxObj.SetActive(true);
			
			this.mInfo = csGameInfoController.GetInstance().GetRealItemInfo("AddBox",mIndex);
			
			mTopSprite.spriteName = mInfo["Top"];
			mBottomSprite.spriteName = mInfo["Bottom"];
			
			if(mInfo["OpenState"] == "Ready")
			{
				mDropButton.SetActive(true);
				mOpenButton.SetActive(true);
				mUnityButton.SetActive(false);
				mGemButton.SetActive(false);
				mBigGemButton.SetActive(false);
				mItemGetButton.SetActive(false);
				
				// A Ready box has not started, so the slider shows full and the label shows the
				// box's whole duration.
				mTimeProgress.value = 1f;
				
				string tmpEndTimeString = mInfo["EndTime"];
				TimeLabelSetting(int.Parse(tmpEndTimeString));
			}
			else if(mInfo["OpenState"] == "Ing")
			{
				mDropButton.SetActive(false);
				mOpenButton.SetActive(false);
				mUnityButton.SetActive(true);
				mGemButton.SetActive(true);
				mBigGemButton.SetActive(false);
				mItemGetButton.SetActive(false);
				
				// TimeStart may find the time already used up and set OpenState to "End". The End
				// check below is a separate if for that reason, so such a box also gets the
				// collect layout.
				TimeStart();

				if(mInfo["Class"] == "C")
				{
					mBoxGemOpenPriceLabel.text = "1";
				}
				else if(mInfo["Class"] == "B")
				{
					mBoxGemOpenPriceLabel.text = "2";
				}
				else if(mInfo["Class"] == "A")
				{
					mBoxGemOpenPriceLabel.text = "4";
				}
				else if(mInfo["Class"] == "S")
				{
					mBigBoxGetOpenPriceLabel.text = "8";
					mUnityButton.SetActive(false);
					mGemButton.SetActive(false);
					mBigGemButton.SetActive(true);
				}
				else if(mInfo["Class"] == "SS" || mInfo["Class"] == "W")
				{
					mBigBoxGetOpenPriceLabel.text = "10";
					if(mInfo["Class"] == "W")
						mBigBoxGetOpenPriceLabel.text = "20";
					mUnityButton.SetActive(false);
					mGemButton.SetActive(false);
					mBigGemButton.SetActive(true);
				}
			}
			
			if(mInfo["OpenState"] == "End")
			{
				mDropButton.SetActive(false);
				mOpenButton.SetActive(false);
				mUnityButton.SetActive(false);
				mGemButton.SetActive(false);
				mBigGemButton.SetActive(false);
				mItemGetButton.SetActive(true);
				
				mTimeLabel.text = "00:00:00";
				mTimeProgress.value = 0f;
			}
		}
	}

	/// <summary>
	/// Formats a whole number of seconds as HH:MM:SS for a box that has not started. For example
	/// 5025 gives 1 hour, then 1425 left, which is 23 minutes and 45 seconds, so "01:23:45". The
	/// string.Format call receives an already-converted string, so the two-digit padding comes from
	/// the Length checks that follow.
	/// </summary>
	private void TimeLabelSetting(int _time)
	{
		if(_time >= 60*60)
		{
			int tmpTempHour = (int)_time / (60*60);
			_time -= (60*60) * tmpTempHour;
			
			int tmpTempMinute = _time / 60;
			int tmpTempSecond = _time % 60;
			
			string tmpHourString = string.Format("{0:D2}", tmpTempMinute.ToString());
			string tmpMinuteString = string.Format("{0:D2}", tmpTempSecond.ToString());
			
			if(tmpHourString.Length == 1)
				tmpHourString = "0" + tmpHourString;
			if(tmpMinuteString.Length == 1)
				tmpMinuteString = "0" + tmpMinuteString;
			mTimeLabel.text = "0" + tmpTempHour.ToString() + ":" + tmpHourString + ":" + tmpMinuteString;
			
			if(mBoxInfo != null)
				this.mBoxInfo.TimeSetting(mTimeLabel.text,false);
		}
		else
		{
			int tmpTempMinute = (int)_time / 60;
			int tmpTempSecond = _time % 60;
			
			string tmpHourString = string.Format("{0:D2}", tmpTempMinute.ToString());
			string tmpMinuteString = string.Format("{0:D2}", tmpTempSecond.ToString());
			
			if(tmpHourString.Length == 1)
				tmpHourString = "0" + tmpHourString;
			if(tmpMinuteString.Length == 1)
				tmpMinuteString = "0" + tmpMinuteString;
			
			mTimeLabel.text = "00:" + tmpHourString + ":" + tmpMinuteString;
			if(mBoxInfo != null)
				this.mBoxInfo.TimeSetting(mTimeLabel.text,false);
		}
	}

	/// <summary>
	/// On resume, a running countdown is restarted through TimeStart so the elapsed time is
	/// recalculated from the server clock rather than from the per-second counter that did not
	/// advance while paused.
	/// </summary>
	void OnApplicationPause (bool _pause) 
	{
		if (_pause) 
		{
		} 
		else 
		{
			if(IsInvoking("TimeRefresh"))
			{
				CancelInvoke("TimeRefresh");
				TimeStart();
			}				
		}
	}


	/// <summary>
	/// Marks the box as counting and works out the elapsed time. If a server start time is known
	/// and the server time is valid, elapsed = server − start; for example start 1000 and server
	/// 1900 give OpenIngTime 900. If no start time is known yet but a server time is available, the
	/// start is back-dated by any elapsed time already counted. The updated record is then saved
	/// back.
	/// </summary>
	private void TimeStart()
	{
		mInfo["OpenState"] = "Ing";

		int tmpStartServerTime = int.Parse(mInfo["StartServerTime"]);
		int tmpServerTime = csTimerCheckedUtill.GetInstance().GetTime();

		int tmpEndTime = int.Parse(mInfo["EndTime"]);
		int tmpIngTime = int.Parse(mInfo["OpenIngTime"]);
		if(tmpStartServerTime != 0)
		{
			if(tmpServerTime > 0)
			{
				mInfo["OpenIngTime"] = (tmpServerTime - tmpStartServerTime).ToString();
				tmpIngTime = int.Parse(mInfo["OpenIngTime"]);
			}
			
			TimeSetting(tmpEndTime,tmpIngTime);
		}
		else
		{
			if(tmpServerTime != 0)
			{
				if(tmpIngTime != 0)
				{
					mInfo["StartServerTime"] = (tmpServerTime - tmpIngTime).ToString();
				}
				else
				{
					mInfo["StartServerTime"] = tmpServerTime.ToString();
				}
			}
			TimeSetting(tmpEndTime,tmpIngTime);
		}
		csGameInfoController.GetInstance().SetItemInfo("AddBox",mIndex,mInfo,false);
	}

	/// <summary>
	/// Remaining = end − elapsed; for example end 3600 and elapsed 900 leave 2700, so the slider
	/// shows 0.75 and the label shows "00:45:00". At zero or below, the box switches to the collect
	/// layout and OpenState becomes "End" without scheduling another tick.
	/// </summary>
	private void TimeSetting(int _endTime,int _ingTime)
	{
		int tmpRemainTime = _endTime - _ingTime;
		
		if(tmpRemainTime <= 0)
		{
			mDropButton.SetActive(false);
			mOpenButton.SetActive(false);
			mUnityButton.SetActive(false);
			mGemButton.SetActive(false);
			mItemGetButton.SetActive(true);
			mBigGemButton.SetActive(false);
			mInfo["OpenState"] = "End";
			
			mTimeLabel.text = "00:00:00";
			mTimeProgress.value = 0f;
			
			if(mBoxInfo != null)
				this.mBoxInfo.TimeSetting(mTimeLabel.text,false);
		}
		else
		{
			mTimeProgress.value = (float)tmpRemainTime /  (float)_endTime;
			
			if(tmpRemainTime >= 60*60)
			{
				float tmpTempHourF = tmpRemainTime / (60*60);
				int tmpTempHour = Mathf.FloorToInt(tmpTempHourF);
				
				tmpRemainTime -= (60*60) * tmpTempHour;
				
				int tmpTempMinute = tmpRemainTime/ 60;
				int tmpTempSecond = tmpRemainTime % 60;
				
				string tmpMinute = string.Format("{0:D2}", tmpTempMinute.ToString());
				string tmpSecond = string.Format("{0:D2}", tmpTempSecond.ToString());
				
				if(tmpMinute.Length == 1)
					tmpMinute = "0" + tmpMinute;
				if(tmpSecond.Length == 1)
					tmpSecond = "0" + tmpSecond;
				mTimeLabel.text = "0" + tmpTempHour.ToString() + ":" + tmpMinute + ":" + tmpSecond;
				
				if(mBoxInfo != null)
					this.mBoxInfo.TimeSetting(mTimeLabel.text,false);
			}
			else
			{
				int tmpTemp = (int)tmpRemainTime / 60;
				
				int tmpTempSecond = tmpRemainTime % 60;
				
				string tmpMinute = string.Format("{0:D2}", tmpTemp.ToString());
				string tmpSecond = string.Format("{0:D2}", tmpTempSecond.ToString());
				
				if(tmpMinute.Length == 1)
					tmpMinute = "0" + tmpMinute;
				if(tmpSecond.Length == 1)
					tmpSecond = "0" + tmpSecond;
				mTimeLabel.text = "00:" + tmpMinute + ":" + tmpSecond;
				
				if(mBoxInfo != null)
					this.mBoxInfo.TimeSetting(mTimeLabel.text,false);
			}
			
			// Any pending tick is cancelled before scheduling a new one, so repeated TimeStart
			// calls never leave two one-second chains running.
			if(IsInvoking("TimeRefresh"))
				CancelInvoke("TimeRefresh");			
			Invoke("TimeRefresh",1f);				
		}

	}

	/// <summary>
	/// One-second tick: it advances OpenIngTime by one in mInfo only (TimeStart is what saves the
	/// record) and reschedules itself while time remains. When time runs out it stops and tells the
	/// info popup with true that the box is finished.
	/// </summary>
	private void TimeRefresh()
	{
		int tmpEndTime = int.Parse(mInfo["EndTime"]);
		
		int tmpIngTime = int.Parse(mInfo["OpenIngTime"]);

		tmpIngTime++;

		mInfo["OpenIngTime"] = tmpIngTime.ToString();
		
		int tmpRemainTime = tmpEndTime - tmpIngTime;
		
		if(tmpRemainTime > 0)
		{
			mTimeProgress.value = (float)tmpRemainTime /  (float)tmpEndTime;
			
			if(tmpRemainTime >= 60*60)
			{
				// Integer division already drops the fraction, so the float and FloorToInt steps
				// leave the hour count unchanged; for example 7300 gives 2 hours.
				float tmpTempHourF = tmpRemainTime / (60*60);
				int tmpTempHour = Mathf.FloorToInt(tmpTempHourF);
				
				tmpRemainTime -= (60*60) * tmpTempHour;
				
				int tmpTempMinute = tmpRemainTime/ 60;
				int tmpTempSecond = tmpRemainTime % 60;
				
				string tmpMinute = string.Format("{0:D2}", tmpTempMinute.ToString());
				string tmpSecond = string.Format("{0:D2}", tmpTempSecond.ToString());
				
				if(tmpMinute.Length == 1)
					tmpMinute = "0" + tmpMinute;
				if(tmpSecond.Length == 1)
					tmpSecond = "0" + tmpSecond;
				mTimeLabel.text = "0" + tmpTempHour.ToString() + ":" + tmpMinute + ":" + tmpSecond;
				
				if(mBoxInfo != null)
					this.mBoxInfo.TimeSetting(mTimeLabel.text,false);
			}
			else
			{
				int tmpTemp = (int)tmpRemainTime / 60;
				
				int tmpTempSecond = tmpRemainTime % 60;
				
				string tmpMinute = string.Format("{0:D2}", tmpTemp.ToString());
				string tmpSecond = string.Format("{0:D2}", tmpTempSecond.ToString());
				
				if(tmpMinute.Length == 1)
					tmpMinute = "0" + tmpMinute;
				if(tmpSecond.Length == 1)
					tmpSecond = "0" + tmpSecond;
				mTimeLabel.text = "00:" + tmpMinute + ":" + tmpSecond;
				
				if(mBoxInfo != null)
					this.mBoxInfo.TimeSetting(mTimeLabel.text,false);
			}
			
			Invoke("TimeRefresh",1f);				
		}
		else
		{
			mDropButton.SetActive(false);
			mOpenButton.SetActive(false);
			mUnityButton.SetActive(false);
			mGemButton.SetActive(false);
			mBigGemButton.SetActive(false);
			mItemGetButton.SetActive(true);
			mInfo["OpenState"] = "End";
			
			mTimeLabel.text = "00:00:00";
			mTimeProgress.value = 0f;
			
			if(mBoxInfo != null)
				this.mBoxInfo.TimeSetting(mTimeLabel.text,true);
		}
	}

	/// <summary>
	/// The only path that spawns the chest-opening panel. mCloseStat is set first, whichever way
	/// the checks below go. mState blocks a second open, the pending push is cancelled by its
	/// stored id, and the countdown is stopped before the panel is built. The main controller saves
	/// immediately after.
	/// </summary>
	public void RealBoxOpen()
	{
		this.mController.mCloseStat = true;
		if(CheckItemCount())
		{
			if(CheckNetwork())
			{
				if(mState != "Open")
				{
					string tmpPushState = csPlayerSecure.GetInstance().GetString("BoxPushState");
					if(tmpPushState == "Y")
					{
						int tmpPushIndex = int.Parse(csGameInfoController.GetInstance().GetItemInfo("AddBox",mIndex,"OpenBoxPushIndex"));
						IgaworksUnityPluginAOS.LiveOps.cancelClientPushEvent(tmpPushIndex);
					}
					
					if(IsInvoking("TimeRefresh"))
						CancelInvoke("TimeRefresh");
					mState = "Open";
					
					GameObject tmpObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel",string.Empty);
					tmpObj.transform.parent = mMainController.mAnchor_Center;
					tmpObj.transform.localScale = new Vector3(1f,1f,1f);
					tmpObj.transform.localPosition = Vector3.zero;
					
					tmpObj.GetComponent<csChestOpenController>().mMainController = mMainController;
					tmpObj.GetComponent<csChestOpenController>().ShowChestOpen(mInfo["Key"],mIndex,"AddBox");
					mMainController.mPopupState = true;
					
					string tmpTutorialString = csPlayerSecure.GetInstance().GetString("TutorialSate");
					// The guide arrow is hidden only when TutorialSate is not "Y".
					if(tmpTutorialString != "Y")
					{
						mMainController.mTutorialListener.mGuideArrow.SetActive(false);
					}
					mMainController.BoxOpenSaveData();
				}
			}
			else
			{
				this.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
			}
		}
		else
		{
			this.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
		}
	}

	/// <summary>
	/// Checks the player's balance in the currency of the next slot price before showing the
	/// purchase popup. A shortfall shows the Gem or Honor message; from count 5 the key is empty
	/// and neither message is shown.
	/// </summary>
	public void ButtonActionSlotOpen()
	{
		string tmpString = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
		tmpString = tmpString.Replace("Count_","");
		
		if(tmpString == string.Empty)
			tmpString = "1";
		int tmpCount = int.Parse(tmpString);
		
		string tmp_CurrencyKey = string.Empty;
		int tmp_Price = 0;
		if(tmpCount < 5)
		{
			float tmpRemainder = tmpCount % 2;
			if(tmpRemainder == 0)
			{
				tmp_Price = 250;
				if(tmpCount == 4)
					tmp_Price = 400;

				tmp_CurrencyKey = "Gem";
			}
			else
			{				
				tmp_Price = 40000;
				if(tmpCount == 3)
					tmp_Price = 80000;
				tmp_CurrencyKey = "Honor";				
			}
		}

		int tmpCurrency = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Current" + tmp_CurrencyKey));
		if(tmpCurrency >= tmp_Price)
		{
			GameObject tmpObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel",string.Empty);
			tmpObj.transform.parent = mMainController.mAnchor_Center;
			tmpObj.transform.position = Vector3.zero;
			tmpObj.transform.localScale = new Vector3(1f,1f,1f);
			
			// The popup is given empty text and tags, with this object as its listener.
			tmpObj.GetComponent<csSlotBuyPopup>().SettingListener(this,string.Empty,string.Empty,string.Empty,false);
			mMainController.mPopupController.mSlotBuyPopup = tmpObj.GetComponent<csSlotBuyPopup>();
		}
		else if(tmp_CurrencyKey == "Gem")
		{
			this.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
		}
		else if(tmp_CurrencyKey == "Honor")
		{
			this.mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"));
		}
		
	}
}
