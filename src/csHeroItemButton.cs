/*
 * Drives one slot in the hero item list, showing it as an item, a timed box, an empty slot or a
 * buy-a-slot offer. RefreshInfo, EmptySlot or OpenSlot pick which panel is visible. A box moves
 * through the OpenState values Ready, Ing and End; a one-second Invoke loop counts the open timer
 * down from server-time fields stored on the box record. Button handlers open confirmation popups
 * with this object as listener, and Listener acts on the tag that comes back. Every route that
 * opens a box ends in RealBoxOpen, which the mState flag guards against running twice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class csHeroItemButton : csEventReceiver
{
    /// <summary>
    /// Owning controller, used for popups, the anchor that new panels are parented to, gem display
    /// refresh and saving.
    /// </summary>
    public csMainGameController mMainController;
    public csItemButtonController mItemController;
    public GameObject mItemObj;
    public GameObject mBoxObj;
    public GameObject mEmptyObj;
    public GameObject mOpenObj;
    public GameObject mItemGetButton;
    public UILabel mInfoName;
    public UISprite mInfoSprite;
    public UILabel mInfoCurrLevel;
    public UILabel mInfoMaxLevel;
    public UILabel mInfoClass;

    public UILabel mTimeLabel;
    public UILabel mBoxGemOpenPriceLabel;
    public UILabel mBigBoxGetOpenPriceLabel;
    public UISprite mBoxTopSprite;
    public UISprite mBoxBottomSprite;

    public UISlider mTimeProgress;
    public GameObject mUnityButton;
    public GameObject mGemButton;
    public GameObject mDropButton;
    public GameObject mOpenButton;
    public GameObject mBigGemButton;

    public UILabel mCountLabel;
    public UILabel mPriceLabel;

    /// <summary>
    /// Zero-based position of this row in the list, shown one-based in the "(n/total)" count label.
    /// </summary>
    public int mListIndex;
    /// <summary>
    /// Index of the item or box record in csGameInfoController, passed to every lookup, save and
    /// popup for this slot.
    /// </summary>
    public int mIndex;
    /// <summary>
    /// Per-slot record supplied from outside (Key, Class, Level, EndTime); the gem price and button
    /// layout are chosen from its Class.
    /// </summary>
    public Dictionary<string, string> mItemInfo = new Dictionary<string, string>();
    public string mItemKey = string.Empty;
    /// <summary>
    /// Set to "Open" by RealBoxOpen so a second tap, ad callback or confirmation cannot open the
    /// same box again or charge gems again; cleared by RefreshInfo.
    /// </summary>
    private string mState = string.Empty;
    /// <summary>
    /// Box info popup opened from this slot; when set, every countdown update also pushes the time
    /// text to it.
    /// </summary>
    private csBoxInfoController mBoxInfo;
    /// <summary>
    /// Box record loaded by RefreshInfo("Box"), holding OpenState, StartServerTime, OpenIngTime and
    /// EndTime; the timer methods read and update it, so RefreshInfo("Box") must run before BoxOpen
    /// or TimeStart, or the dictionary lookups throw.
    /// </summary>
    private Dictionary<string, string> mInfo = new Dictionary<string, string>();
    /// <summary>
    /// Price of the fifth slot; each further slot costs 5 more gems, e.g. a stored count of 6 gives
    /// 5 + (6 - 4) * 5 = 15.
    /// </summary>
    private int mSlotOpenPrice = 5;

    /// <summary>
    /// Handles the yes/no tags that this class's popups return; tags with no branch, such as
    /// "BoxOpenNo", "GemOpenNo" and "BoxDropNo", do nothing.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if(_tag == "ButtonActionNo")
        {
            ;
        }
        else if(_tag == "ButtonActionYes")
        {
            // Confirms a slot purchase. It charges the same price ButtonActionSlotOpen checked,
            // then stores the count plus one in the same "Count_" form.
            string mCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
            mCount = mCount.Replace("Count_", string.Empty);
            int mTempInt = int.Parse(mCount);
            mTempInt = mTempInt - 4;
            int mTempPrice = mSlotOpenPrice;
            mTempPrice = mTempPrice + (mTempInt * 5);
            csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", mTempPrice.ToString(), false);
            mMainController.RefreshCharge();
            int mTempInt2 = int.Parse(mCount);
            mTempInt2 = mTempInt2 + 1;
            csPlayerSecure.GetInstance().SetString("OpenHeroItemButtonSlotCount", "Count_" + mTempInt2.ToString());
            mItemController.RefreshList();
            mMainController.TapCountRefresh("Item");
        }
        else if(_tag == "BoxOpenYes")
        {
            // Ad path. The box index, state and type are written to csPlayerSecure before the ad
            // is shown, so they are already stored when the ad finishes.
            csPlayerSecure.GetInstance().SetString("UnityAddBoxOpenListIndex", "Index_" + mIndex.ToString());
            csPlayerSecure.GetInstance().SetString("UnityAddState", "BoxOpen");
            csPlayerSecure.GetInstance().SetString("UnityAddBoxType", "Box");
            csSolrofenInAppManager.GetInstance().ShowUnityAD();
        }
        else if(_tag == "BoxOpenYes_NoHave")
        {
            // Chosen when no ad was ready. It writes the same keys but calls the main controller's
            // UnityAddEnd straight away instead of showing an ad.
            csPlayerSecure.GetInstance().SetString("UnityAddBoxOpenListIndex", "Index_" + mIndex.ToString());
            csPlayerSecure.GetInstance().SetString("UnityAddState", "BoxOpen");
            csPlayerSecure.GetInstance().SetString("UnityAddBoxType", "Box");
            mMainController.UnityAddEnd();
        }
        else if(_tag == "GemOpenYes")
        {
            // Gem prices by class: B 2, A 4, S 8, SS 10, W 20; C or any other class costs 1,
            // matching ButtonActionGemOpen and the price labels.
            if(CheckNetwork() == true)
            {
                int mTempPrice = 1;
                if(mItemInfo["Class"] == "B")
                {
                    mTempPrice = 2;
                }
                else if(mItemInfo["Class"] == "A")
                {
                    mTempPrice = 4;
                }
                else if (mItemInfo["Class"] == "S")
                {
                    mTempPrice = 8;
                }
                else if (mItemInfo["Class"] == "SS")
                {
                    mTempPrice = 10;
                }
                else if (mItemInfo["Class"] == "W")
                {
                    mTempPrice = 20;
                }
                csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", mTempPrice.ToString(), false);
                mMainController.RefreshCharge();
                RealBoxOpen();
            }
            else
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
            }
        }
        else if(_tag == "BoxDropYes")
        {
            // Sells the box record and rebuilds the list, which rebinds this row to whatever now
            // sits at its position.
            csGameInfoController.GetInstance().SellItem("Box", mItemInfo);
            mMainController.mItemButtonController.RefreshList();
        }
    }

    /// <summary>
    /// Device reachability only. Wi-Fi/LAN and mobile data count as online; NotReachable and any
    /// other value count as offline.
    /// </summary>
    private bool CheckNetwork()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                return false;

            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return true;

            case NetworkReachability.ReachableViaCarrierDataNetwork:
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// Prefixes an NGUI colour tag for C, B, A, S and SS; W and any other class come back
    /// unchanged.
    /// </summary>
    private string ConverterClass(string _class)
    {
        if(_class == "C")
        {
            _class = "[E8CA97FF]C";
        }
        else if(_class == "B")
        {
            _class = "[21BFFAFF]B";
        }
        else if(_class == "A")
        {
            _class = "[FA4826FF]A";
        }
        else if (_class == "S")
        {
            _class = "[FDB349FF]S";
        }
        else if (_class == "SS")
        {
            _class = "[FE27E8FF]SS";
        }
        return _class;
    }

    /// <summary>
    /// Rebinds the slot for "Item" or "Box"; any other state leaves all four panels hidden. It also
    /// cancels any running countdown, so a row reused for a different record never keeps ticking
    /// the old one.
    /// </summary>
    public void RefreshInfo(string _state)
    {
        mBoxObj.SetActive(false);
        mItemObj.SetActive(false);
        mEmptyObj.SetActive(false);
        mOpenObj.SetActive(false);

        string mCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
        mCount = mCount.Replace("Count_", string.Empty);
        mCountLabel.text = "(" + (mListIndex + 1) + "/" + mCount + ")";
        // Clearing mState re-enables opening for the record now bound to this row.
        mState = string.Empty;

        if(IsInvoking("TimeRefresh") == true)
        {
            CancelInvoke("TimeRefresh");
        }

        if(_state == "Item")
        {
            Dictionary<string, string> mTempInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item", mItemInfo["Key"]);
            mItemObj.SetActive(true);
            string mTempLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
            // An empty language setting falls back to "kr" so the "Name_" lookup still finds a
            // key.
            if (mTempLanguage == string.Empty)
            {
                mTempLanguage = "kr";
            }
            mInfoName.text = mTempInfo["Name_" + mTempLanguage];
            mInfoSprite.spriteName = mTempInfo["Icon"];
            mInfoCurrLevel.text = mItemInfo["Level"];
            mInfoMaxLevel.text = "/" + mTempInfo["MaxLevel"];
            mInfoClass.text = ConverterClass(mTempInfo["Class"]);
        }
        else if(_state == "Box")
        {
            mBoxObj.SetActive(true);
            mInfo = csGameInfoController.GetInstance().GetRealItemInfo("Box", (mIndex));
            mBoxTopSprite.spriteName = mInfo["Top"];
            mBoxBottomSprite.spriteName = mInfo["Bottom"];

            // Ready: the box has not started opening, so only drop and open are offered. The label
            // shows the full duration from mItemInfo["EndTime"], e.g. 5400 gives "01:30:00".
            if(mInfo["OpenState"] == "Ready")
            {
                mDropButton.SetActive(true);
                mOpenButton.SetActive(true);
                mUnityButton.SetActive(false);
                mGemButton.SetActive(false);
                mBigGemButton.SetActive(false);
                mItemGetButton.SetActive(false);
                mTimeProgress.value = 1.0f;
                string mServerTime = mItemInfo["EndTime"];
                TimeLabelSetting(int.Parse(mServerTime));
            }
            else if(mInfo["OpenState"] == "Ing")
            {
                mDropButton.SetActive(false);
                mOpenButton.SetActive(false);
                mUnityButton.SetActive(true);
                mGemButton.SetActive(true);
                mBigGemButton.SetActive(false);
                mItemGetButton.SetActive(false);
                TimeStart();
                if (mItemInfo["Class"] == "C")
                {
                    mBoxGemOpenPriceLabel.text = "1";
                }
                else if (mItemInfo["Class"] == "B")
                {
                    mBoxGemOpenPriceLabel.text = "2";
                }
                else if (mItemInfo["Class"] == "A")
                {
                    mBoxGemOpenPriceLabel.text = "4";
                }
                else if (mItemInfo["Class"] == "S")
                {
                    mBigBoxGetOpenPriceLabel.text = "8";
                    mUnityButton.SetActive(false);
                    mGemButton.SetActive(false);
                    mBigGemButton.SetActive(true);
                }
                else if ((mItemInfo["Class"] == "SS") ||
                         (mItemInfo["Class"] == "W"))
                {
                    mBigBoxGetOpenPriceLabel.text = "10";
                    if (mItemInfo["Class"] == "W")
                    {
                        mBigBoxGetOpenPriceLabel.text = "20";
                    }
                    mUnityButton.SetActive(false);
                    mGemButton.SetActive(false);
                    mBigGemButton.SetActive(true);
                }
            }

            // This is a separate if, not an else-if, because TimeStart may have just found the
            // timer expired and set OpenState to "End". This block then shows the collect button.
            if(mInfo["OpenState"] == "End")
            {
                mDropButton.SetActive(false);
                mOpenButton.SetActive(false);
                mUnityButton.SetActive(false);
                mGemButton.SetActive(false);
                mBigGemButton.SetActive(false);
                mItemGetButton.SetActive(true);
                mTimeLabel.text = "00:00:00";
                mTimeProgress.value = 0.0f;
            }
        }
    }

    /// <summary>
    /// Formats a second count as hh:mm:ss for the Ready state. For example, 3725 gives 1 hour, then
    /// 125 left, so "01:02:05", and 125 gives "00:02:05". The length checks do the two-digit
    /// padding, because the values are already strings when D2 is applied.
    /// </summary>
    private void TimeLabelSetting(int _time)
    {
        if(_time >= 3600)
        {
            int mHour = _time / 3600;
            _time = _time - (3600 * mHour);
            int mMinute = _time / 60;
            int mSecond = _time % 60;
            string mMinuteStr = string.Format("{0:D2}", mMinute.ToString());
            string mSecondStr = string.Format("{0:D2}", mSecond.ToString());
            if(mMinuteStr.Length == 1)
            {
                mMinuteStr = "0" + mMinuteStr;
            }
            if(mSecondStr.Length == 1)
            {
                mSecondStr = "0" + mSecondStr;
            }
            mTimeLabel.text = "0" + mHour.ToString() + ":" + mMinuteStr + ":" + mSecondStr;
            if(mBoxInfo != null)
            {
                mBoxInfo.TimeSetting(mTimeLabel.text, false);
            }
        }
        else
        {
            int mMinute = _time / 60;
            int mSecond = _time % 60;
            string mMinuteStr = string.Format("{0:D2}", mMinute.ToString());
            string mSecondStr = string.Format("{0:D2}", mSecond.ToString());
            if (mMinuteStr.Length == 1)
            {
                mMinuteStr = "0" + mMinuteStr;
            }
            if (mSecondStr.Length == 1)
            {
                mSecondStr = "0" + mSecondStr;
            }
            mTimeLabel.text = "00:" + mMinuteStr + ":" + mSecondStr;
            if (mBoxInfo != null)
            {
                mBoxInfo.TimeSetting(mTimeLabel.text, false);
            }
        }
    }

    /// <summary>
    /// Opens the item info panel under the centre anchor, wires both controllers into it, and
    /// registers it with the popup controller before flagging a popup as open.
    /// </summary>
    public void ShowItemInfo()
    {
        GameObject mTempObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ItemInfo_Panel", string.Empty);
        mTempObj.transform.parent = mMainController.mAnchor_Center;
        mTempObj.transform.localScale = new Vector3(1f, 1f, 1f);
        mTempObj.transform.position = Vector3.zero;
        mTempObj.GetComponent<csItemInfoController>().mMainController = mMainController;
        mTempObj.GetComponent<csItemInfoController>().mItemController = mItemController;
        mTempObj.GetComponent<csItemInfoController>().ShowItemInfo(mIndex, false);
        mMainController.mPopupController.mItemInfoController = mTempObj.GetComponent<csItemInfoController>();
        mMainController.mPopupState = true;
    }

    /// <summary>
    /// Shows the empty panel for an unlocked slot with no content and stops any countdown left from
    /// a previous binding.
    /// </summary>
    public void EmptySlot()
    {
        string mCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
        mCount = mCount.Replace("Count_", string.Empty);
        mCountLabel.text = "(" + (mListIndex + 1) + "/" + mCount + ")";

        mBoxObj.SetActive(false);
        mItemObj.SetActive(false);
        mOpenObj.SetActive(false);
        mEmptyObj.SetActive(true);

        if (IsInvoking("TimeRefresh") == true)
        {
            CancelInvoke("TimeRefresh");
        }
    }

    /// <summary>
    /// Shows the buy-slot panel, labelled "(count/count)", with the price of the next slot, e.g. a
    /// count of 4 gives 5 and 5 gives 10.
    /// </summary>
    public void OpenSlot()
    {
        string mCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
        mCount = mCount.Replace("Count_", string.Empty);
        mCountLabel.text = "(" + mCount + "/" + mCount + ")";

        mBoxObj.SetActive(false);
        mItemObj.SetActive(false);
        mEmptyObj.SetActive(false);
        mOpenObj.SetActive(true);

        int mTempInt = int.Parse(mCount);
        mTempInt = mTempInt - 4;
        int mTempPrice = mSlotOpenPrice;
        mTempPrice = mTempPrice + (mTempInt * 5);
        mPriceLabel.text = mTempPrice.ToString();
    }

    /// <summary>
    /// Slot purchases stop at a stored count of 15. Below that, the confirmation popup opens only
    /// if the gem balance covers the price. The yes tag reaches Listener, which does the actual
    /// charge.
    /// </summary>
    public void ButtonActionSlotOpen()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        string mCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
        mCount = mCount.Replace("Count_", string.Empty);
        int mTest1 = int.Parse(mCount);
        if(mTest1 < 15)
        {
            int mTempInt = int.Parse(mCount);
            mTempInt = mTempInt - 4;
            int mTempPrice = mSlotOpenPrice;
            mTempPrice = mTempPrice + (mTempInt * 5);
            int mCurrentGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
            if (mCurrentGem >= mTempPrice)
            {
                GameObject mPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                mPrefab.transform.parent = mMainController.mAnchor_Center;
                mPrefab.transform.position = Vector3.zero;
                mPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
                mPrefab.GetComponent<csSlotBuyPopup>().SettingListener(this, string.Empty, string.Empty, string.Empty, false);
                mMainController.mPopupController.mSlotBuyPopup = mPrefab.GetComponent<csSlotBuyPopup>();
            }
            else
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
            }
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_123"));
        }
    }

    /// <summary>
    /// Price is chosen the same way as in the GemOpenYes branch of Listener.
    /// </summary>
    public void ButtonActionGemOpen()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        int mCurrentGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));

        int mTempPrice = 1;
        if (mItemInfo["Class"] == "B")
        {
            mTempPrice = 2;
        }
        else if (mItemInfo["Class"] == "A")
        {
            mTempPrice = 4;
        }
        else if (mItemInfo["Class"] == "S")
        {
            mTempPrice = 8;
        }
        else if (mItemInfo["Class"] == "SS")
        {
            mTempPrice = 10;
        }
        else if (mItemInfo["Class"] == "W")
        {
            mTempPrice = 20;
        }
        if (mCurrentGem >= mTempPrice)
        {
            // When the stored flag is "Y", the player confirms first and the charge happens in the
            // GemOpenYes branch. Otherwise the box opens at once, and gems are taken only when
            // online and not already opened.
            string mTutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");
            if(mTutorialState == "Y")
            {
                GameObject mPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                mPrefab.transform.parent = mMainController.mAnchor_Center;
                mPrefab.transform.position = Vector3.zero;
                mPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
                mPrefab.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "GemOpenYes", "GemOpenNo", false);
                mMainController.mPopupController.mSlotBuyPopup = mPrefab.GetComponent<csSlotBuyPopup>();
            }
            else
            {
                if(CheckNetwork() == true && mState != "Open")
                {
                    csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", mTempPrice.ToString(), false);
                    mMainController.RefreshCharge();
                }
                RealBoxOpen();
            }
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
        }
    }

    /// <summary>
    /// Ad-open flow. It needs a connection and is refused on map numbers 7 and 12. The map number
    /// is 0 when there is no enemy controller, so it is allowed then.
    /// </summary>
    public void ButtonActionUnityOpen()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        if(CheckNetwork() == true)
        {
            int mTempMapNumber = 0;
            if(mMainController.mEnemyCreateController != null)
            {
                mTempMapNumber = mMainController.mEnemyCreateController.mMapNumber;
            }


            if(mTempMapNumber != 7 
                && mTempMapNumber != 12)
            {
                GameObject mPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                mPrefab.transform.parent = mMainController.mAnchor_Center;
                mPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                mPrefab.transform.position = Vector3.zero;

                // Remaining daily ad opens, stored as "Count_n"; an empty value is treated as 10,
                // and the popup text shows n/10.
                string mDailyUnityCount = csPlayerSecure.GetInstance().GetString("UnityAddBoxOpenCount");
                mDailyUnityCount = mDailyUnityCount.Replace("Count_", string.Empty);
                if (mDailyUnityCount == string.Empty)
                {
                    mDailyUnityCount = "10";
                }
                int mTempInt2 = int.Parse(mDailyUnityCount);
                string mText = LO.UILabelString("Text_1_200") + " (" + mTempInt2.ToString() + "/10)";
                bool mTempResult = csSolrofenInAppManager.GetInstance().GetEnableReadyUnityAD();

                // The final popup flag is true only when no ad opens remain. With views left, a
                // ready ad uses "BoxOpenYes", and a missing ad uses "BoxOpenYes_NoHave", which
                // skips the ad.
                if (mTempResult == true)
                {
                    if (mTempInt2 <= 0)
                    {
                        mPrefab.GetComponent<csSlotBuyPopup>().SettingListener(this, mText, "BoxOpenYes", "BoxOpenNo", true);
                    }
                    else
                    {
                        mPrefab.GetComponent<csSlotBuyPopup>().SettingListener(this, mText, "BoxOpenYes", "BoxOpenNo", false);
                    }
                }
                else
                {
                    if (mTempInt2 <= 0)
                    {
                        mPrefab.GetComponent<csSlotBuyPopup>().SettingListener(this, mText, "BoxOpenYes", "BoxOpenNo", true);
                    }
                    else
                    {
                        mPrefab.GetComponent<csSlotBuyPopup>().SettingListener(this, mText, "BoxOpenYes_NoHave", "BoxOpenNo", false);
                    }
                }
                mMainController.mPopupController.mSlotBuyPopup = mPrefab.GetComponent<csSlotBuyPopup>();
            }
            else
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_384"));
            }
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
        }
    }

    /// <summary>
    /// Called when the ad flow finishes; RealBoxOpen still applies the network and mState checks.
    /// </summary>
    public void UnityAddEnd()
    {
        RealBoxOpen();
    }

    /// <summary>
    /// Keeps the popup in mBoxInfo so the countdown keeps its time text current; the flag passed is
    /// true only once the box has reached End.
    /// </summary>
    public void ButtonActionShowInfo()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        mBoxInfo = mMainController.mPopupController.BoxInfoPopupCreate();
        mBoxInfo.ShowBoxInfo("Box", mIndex);
        if(mInfo["OpenState"] != "End")
        {
            mBoxInfo.TimeSetting(mTimeLabel.text, false);
        }
        else
        {
            mBoxInfo.TimeSetting(mTimeLabel.text, true);
        }
    }

    /// <summary>
    /// Asks for confirmation; the "BoxDropYes" tag makes Listener sell the box.
    /// </summary>
    public void BoxDrop()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        GameObject mPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
        mPrefab.transform.parent = mMainController.mAnchor_Center;
        mPrefab.transform.position = Vector3.zero;
        mPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
        mPrefab.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_387"), "BoxDropYes", "BoxDropNo", false);
        mMainController.mPopupController.mSlotBuyPopup = mPrefab.GetComponent<csSlotBuyPopup>();
    }

    /// <summary>
    /// Starts a Ready box: it switches to the Ing button layout and starts the timer. It then
    /// schedules a local push for EndTime, whose index is saved on the box so RealBoxOpen can
    /// cancel it.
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
        if (mItemInfo["Class"] == "C")
        {
            mBoxGemOpenPriceLabel.text = "1";
        }
        else if (mItemInfo["Class"] == "B")
        {
            mBoxGemOpenPriceLabel.text = "2";
        }
        else if (mItemInfo["Class"] == "A")
        {
            mBoxGemOpenPriceLabel.text = "4";
        }
        else if (mItemInfo["Class"] == "S")
        {
            mBigBoxGetOpenPriceLabel.text = "8";
            mUnityButton.SetActive(false);
            mGemButton.SetActive(false);
            mBigGemButton.SetActive(true);
        }
        else if ((mItemInfo["Class"] == "SS") ||
                    (mItemInfo["Class"] == "W"))
        {
            mBigBoxGetOpenPriceLabel.text = "10";
            if (mItemInfo["Class"] == "W")
            {
                mBigBoxGetOpenPriceLabel.text = "20";
            }
            mUnityButton.SetActive(false);
            mGemButton.SetActive(false);
            mBigGemButton.SetActive(true);
        }

        // An EndTime of 0 means there is nothing to wait for, so the collect button replaces every
        // other action.
        int mTempEndTime = int.Parse(mInfo["EndTime"]);
        if(mTempEndTime == 0)
        {
            mDropButton.SetActive(false);
            mOpenButton.SetActive(false);
            mUnityButton.SetActive(false);
            mGemButton.SetActive(false);
            mBigGemButton.SetActive(false);
            mItemGetButton.SetActive(true);
        }
        // Push ids cycle through 0-39: a stored 39 is used and then saved as 40, and the next box
        // reads 40, resets it to 0 and uses 0.
        int mTempPushIndex = int.Parse(csPlayerSecure.GetInstance().GetString("BoxOpenPunsCount").Replace("Count_", string.Empty));
        if(mTempPushIndex == 40)
        {
            mTempPushIndex = 0;
        }
        string mPushState = csPlayerSecure.GetInstance().GetString("BoxPushState");
        if(mPushState == "Y")
        {
            //푸시 날아가는 시간
            IgaworksUnityPluginAOS.LiveOps.setNormalClientPushEvent(mTempEndTime, LO.UILabelString("Text_1_271"), mTempPushIndex, false);
            Debug.Log("BoxOpenPush -----" + mTempPushIndex.ToString());
            csGameInfoController.GetInstance().SetItemInfo("Box", mIndex, "OpenBoxPushIndex", mTempPushIndex.ToString(), false);
            mTempPushIndex++;
            csPlayerSecure.GetInstance().SetString("BoxOpenPunsCount", "Count_" + mTempPushIndex.ToString());
        }
    }

    /// <summary>
    /// Local time plus the given seconds as yyyyMMddHHmmss, e.g. "90" at 12:00:00 gives 12:01:30 on
    /// the same day; the argument must parse as a number.
    /// </summary>
    public string GetAfterTime(string _addSec)
    {
        return System.DateTime.Now.AddSeconds(double.Parse(_addSec)).ToString("yyyyMMddHHmmss");
    }

    /// <summary>
    /// On resume, the one-second loop has not counted the paused time. If a countdown is pending,
    /// TimeStart recomputes elapsed time from the server clock instead.
    /// </summary>
    private void OnApplicationPause(bool _pause)
    {
        if(_pause == true)
        {
        }
        else
        {
            if(IsInvoking("TimeRefresh") == true)
            {
                CancelInvoke("TimeRefresh");
                TimeStart();
            }
        }
    }

    /// <summary>
    /// Rebuilds elapsed time and then persists the box record. With a known start and a server time
    /// above 0, elapsed = now - start, e.g. start 1000, now 1300, EndTime 600 gives 300 elapsed, so
    /// "00:05:00" remains. Without a server time, the stored OpenIngTime is kept.
    /// </summary>
    private void TimeStart()
    {
        mInfo["OpenState"] = "Ing";
        int mTempStartTime = int.Parse(mInfo["StartServerTime"]);
        int mTempCurrServerTime = csTimerCheckedUtill.GetInstance().GetTime();
        int mTempEndTime = int.Parse(mInfo["EndTime"]);
        int mTempIngTime = int.Parse(mInfo["OpenIngTime"]);
        if(mTempStartTime != 0)
        {
            //시간이 더해진 서버시간
            if(mTempCurrServerTime > 0)
            {
                int mTemp = mTempCurrServerTime - mTempStartTime;
                mTempIngTime = mTemp;
                mInfo["OpenIngTime"] = mTempIngTime.ToString();
            }
            
            TimeSetting(mTempEndTime, mTempIngTime);
        }
        else
        {
            //시간이 더해진 서버 시간
            if(mTempCurrServerTime != 0)
            {
                if(mTempIngTime != 0)
                {
                    int mTemp = mTempCurrServerTime - mTempIngTime;
                    mInfo["StartServerTime"] = mTemp.ToString();
                }
                else
                {
                    mInfo["StartServerTime"] = mTempCurrServerTime.ToString();
                }
            }

            TimeSetting(mTempEndTime, mTempIngTime);
        }
        // Saved after TimeSetting, so an "End" state found there is persisted too.
        csGameInfoController.GetInstance().SetItemInfo("Box", mIndex, mInfo, false);
    }

    /// <summary>
    /// Remaining = end - elapsed. At 0 or below, the box switches to End; otherwise the progress
    /// bar shows the remaining fraction, e.g. 300/600 = 0.5, and one TimeRefresh is scheduled.
    /// </summary>
    private void TimeSetting(int _endTime, int _ingTime)
    {
        int mTempRemainTime = _endTime - _ingTime;
        if (mTempRemainTime <= 0)
        {
            mDropButton.SetActive(false);
            mOpenButton.SetActive(false);
            mUnityButton.SetActive(false);
            mGemButton.SetActive(false);
            mItemGetButton.SetActive(true);
            mBigGemButton.SetActive(false);
            mInfo["OpenState"] = "End";
            mTimeLabel.text = "00:00:00";
            mTimeProgress.value = 0.0f;
            if(mBoxInfo != null)
            {
                mBoxInfo.TimeSetting(mTimeLabel.text, false);
            }
        }
        else
        {
            mTimeProgress.value = (float)mTempRemainTime / (float)_endTime;
            if (mTempRemainTime >= 3600)
            {
                int mHour = mTempRemainTime / 3600;
                mTempRemainTime = mTempRemainTime - (3600 * mHour);
                int mMinute = mTempRemainTime / 60;
                int mSecond = mTempRemainTime % 60;
                string mMinuteStr = string.Format("{0:D2}", mMinute.ToString());
                string mSecondStr = string.Format("{0:D2}", mSecond.ToString());
                if (mMinuteStr.Length == 1)
                {
                    mMinuteStr = "0" + mMinuteStr;
                }
                if (mSecondStr.Length == 1)
                {
                    mSecondStr = "0" + mSecondStr;
                }
                mTimeLabel.text = "0" + mHour.ToString() + ":" + mMinuteStr + ":" + mSecondStr;
                if (mBoxInfo != null)
                {
                    mBoxInfo.TimeSetting(mTimeLabel.text, false);
                }
            }
            else
            {
                int mMinute = mTempRemainTime / 60;
                int mSecond = mTempRemainTime % 60;
                string mMinuteStr = string.Format("{0:D2}", mMinute.ToString());
                string mSecondStr = string.Format("{0:D2}", mSecond.ToString());
                if (mMinuteStr.Length == 1)
                {
                    mMinuteStr = "0" + mMinuteStr;
                }
                if (mSecondStr.Length == 1)
                {
                    mSecondStr = "0" + mSecondStr;
                }
                mTimeLabel.text = "00:" + mMinuteStr + ":" + mSecondStr;
                if (mBoxInfo != null)
                {
                    mBoxInfo.TimeSetting(mTimeLabel.text, false);
                }
            }

            // Cancelling first keeps at most one pending tick, so repeated TimeStart calls do not
            // speed up the countdown.
            if (IsInvoking("TimeRefresh") == true)
            {
                CancelInvoke("TimeRefresh");
            }
            Invoke("TimeRefresh", 1f);
        }
    }

    /// <summary>
    /// Advances OpenIngTime by one second of local time per call, not from the server, and
    /// reschedules itself until nothing remains. This method changes mInfo only in memory; the
    /// record is saved again on the next TimeStart.
    /// </summary>
    private void TimeRefresh()
    {
        int mTempEndTime = int.Parse(mInfo["EndTime"]);
        int mTempIngTime = int.Parse(mInfo["OpenIngTime"]);
        mTempIngTime = mTempIngTime + 1;
        mInfo["OpenIngTime"] = mTempIngTime.ToString();

        int mTempRemainTime = mTempEndTime - mTempIngTime;
        if (mTempRemainTime > 0)
        {
            mTimeProgress.value = (float)mTempRemainTime / (float)mTempEndTime;
            if (mTempRemainTime >= 3600)
            {
                int mHour = mTempRemainTime / 3600;
                mTempRemainTime = mTempRemainTime - (3600 * mHour);
                int mMinute = mTempRemainTime / 60;
                int mSecond = mTempRemainTime % 60;
                string mMinuteStr = string.Format("{0:D2}", mMinute.ToString());
                string mSecondStr = string.Format("{0:D2}", mSecond.ToString());
                if(mMinuteStr.Length == 1)
                {
                    mMinuteStr = "0" + mMinuteStr;
                }
                if(mSecondStr.Length == 1)
                {
                    mSecondStr = "0" + mSecondStr;
                }
                mTimeLabel.text = "0" + mHour.ToString() + ":" + mMinuteStr + ":" + mSecondStr;
                if(mBoxInfo != null)
                {
                    mBoxInfo.TimeSetting(mTimeLabel.text, false);
                }
            }
            else
            {
                int mMinute = mTempRemainTime / 60;
                int mSecond = mTempRemainTime % 60;
                string mMinuteStr = string.Format("{0:D2}", mMinute.ToString());
                string mSecondStr = string.Format("{0:D2}", mSecond.ToString());
                if (mMinuteStr.Length == 1)
                {
                    mMinuteStr = "0" + mMinuteStr;
                }
                if (mSecondStr.Length == 1)
                {
                    mSecondStr = "0" + mSecondStr;
                }
                mTimeLabel.text = "00:" + mMinuteStr + ":" + mSecondStr;
                if (mBoxInfo != null)
                {
                    mBoxInfo.TimeSetting(mTimeLabel.text, false);
                }
            }
            Invoke("TimeRefresh", 1f);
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
            mTimeProgress.value = 0.0f;
            if(mBoxInfo != null)
            {
                // Unlike the per-second updates, the box info popup is told true here, the same
                // flag ButtonActionShowInfo passes once the box has ended.
                mBoxInfo.TimeSetting(mTimeLabel.text, true);
            }
        }
    }

    /// <summary>
    /// Single entry point for opening a box. Offline it only shows a message. Online and not yet
    /// opened, it cancels the box's scheduled push and the countdown, then shows the chest panel
    /// and saves.
    /// </summary>
    public void RealBoxOpen()
    {
        if(CheckNetwork() == true)
        {
            if(mState != "Open")
            {
                string mPushState = csPlayerSecure.GetInstance().GetString("BoxPushState");
                if(mPushState == "Y")
                {
                    //푸시제거
                    int mPushIndex = int.Parse(csGameInfoController.GetInstance().GetItemInfo("Box", mIndex,
                        "OpenBoxPushIndex"));
                    IgaworksUnityPluginAOS.LiveOps.cancelClientPushEvent(mPushIndex);
                }

                if (IsInvoking("TimeRefresh") == true)
                {
                    CancelInvoke("TimeRefresh");
                }
                // Set before the panel is created, so a second tap or callback arriving while the
                // chest panel is up returns at the mState check.
                mState = "Open";

                GameObject mPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel", string.Empty);
                mPrefab.transform.parent = mMainController.mAnchor_Center;
                mPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
                mPrefab.transform.localPosition = Vector3.zero;
                mPrefab.GetComponent<csChestOpenController>().mMainController = mMainController;
                mPrefab.GetComponent<csChestOpenController>().ShowChestOpen(mItemInfo["Key"], mIndex, "Box");
                mMainController.mPopupState = true;

                string mTutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");
                // The guide arrow is hidden only when the stored tutorial flag is not "Y", the
                // same case in which ButtonActionGemOpen opens without confirmation.
                if(mTutorialState != "Y")
                {
                    mMainController.mTutorialListener.mGuideArrow.SetActive(false);
                }

                mMainController.BoxOpenSaveData();
            }
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
        }
    }
}
