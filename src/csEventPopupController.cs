/*
 * Drives an in-game event shop popup: it shows store prices for eight packages, greys out slots
 * the player already owns, and decides whether each package may be bought. Gem-priced slots open a
 * csSlotBuyPopup whose Yes/No tags come back to Listener, which spends gems, writes flags to
 * csPlayerSecure and calls RefreshList again. Real-money slots check box space or pick a random
 * hero, then call PurchaseItem. The hero packs share mRandomHerokey and mRandomHeroState with
 * HeroKeySettig, which searches the candidate list recursively for a hero that can still use more
 * copies.
 */
using System.Collections.Generic;
using UnityEngine;

public class csEventPopupController : csEventReceiver
{
    /// <summary>
    /// Gives access to the main controller, which holds the anchor, popup controller, system
    /// messages and charge refresh used throughout this class.
    /// </summary>
    public csShopController mShopController;
    public List<UIButton> mButtonList = new List<UIButton>();
    public List<GameObject> mYesLabelList = new List<GameObject>();
    public List<GameObject> mNoLabelList = new List<GameObject>();
    /// <summary>
    /// Indexed 0 to 7 in the same order as the product ids in RefreshList, so the inspector list
    /// needs at least eight labels.
    /// </summary>
    public List<UILabel> mPriceLabel = new List<UILabel>();

    /// <summary>
    /// Result channel of HeroKeySettig: every branch of that method sets this field, and the
    /// outermost call returns the field, so results from nested calls reach the caller through it.
    /// </summary>
    private bool mRandomHeroState;
    /// <summary>
    /// Two-digit hero number for the S or SS pack; HeroKeySettig may replace it while it searches,
    /// and the final value is what gets stored as RandomHeroGetKey.
    /// </summary>
    private string mRandomHerokey = string.Empty;
    /// <summary>
    /// Candidate hero numbers; RefreshList fills them, 48 to 58 for the S list and 59 to 74 for the
    /// SS list.
    /// </summary>
    private List<int> mRandomSSList = new List<int>();
    private List<int> mRandomSList = new List<int>();

    /// <summary>
    /// Refreshes prices, slot states and hero candidates each time the popup is shown.
    /// </summary>
    private void OnEnable()
    {
        RefreshList();
    }

    /// <summary>
    /// mButtonList, mYesLabelList and mNoLabelList are indexed together, so all three need as many
    /// entries as mButtonList.
    /// </summary>
    public void RefreshList()
    {
        mPriceLabel[0].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_month");
        mPriceLabel[1].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_starting");
        mPriceLabel[2].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_legend");
        mPriceLabel[3].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_rank_s");
        mPriceLabel[4].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_rank_ss");
        mPriceLabel[5].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_honor");
        mPriceLabel[6].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_devilbox");
        mPriceLabel[7].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_autoboxopen");

        // Refreshes the main controller's charge display before slot states are read.
        mShopController.mMainController.RefreshCharge();
        for (int i = 0; i < mButtonList.Count; ++i)
        {
            string state = string.Empty;

            // Slot indexes 7 and 8 have no flag of their own and read EventSlot_1, which the
            // Slot_8 and Slot_9 purchases also set; for example, after buying slot 9, indexes 0, 7
            // and 8 all show as owned.
            if (i != 7 && i != 8)
            {
                state = csPlayerSecure.GetInstance().GetString("EventSlot_" + (i+1).ToString());
            }
            else
            {
                state = csPlayerSecure.GetInstance().GetString("EventSlot_1");
            }
            

            // Indexes 5 and 6 keep their normal look even when their flag is "Y", so the S and SS
            // hero packs stay buyable.
            if (state == "Y" && i != 5 && i != 6)
            {
                mNoLabelList[i].SetActive(true);
                mYesLabelList[i].SetActive(false);
                mButtonList[i].normalSprite = "Ui_Button_Popup_01";
                // Indexes 0 and 7 keep their button enabled after purchase and only change label
                // and sprite; the other owned slots are disabled.
                if (i != 0 && i != 7)
                {
                    mButtonList[i].enabled = false;
                }
            }
        }

        // Eleven numbers, 48 to 58, go to the S list and sixteen, 59 to 74, go to the SS list.
        for (int i = 48; i < 75; ++i)
        {
            if (i < 59)
            {
                mRandomSList.Add(i);
            }
            else
            {
                mRandomSSList.Add(i);
            }
        }
    }

    /// <summary>
    /// Receives the Yes tags from the csSlotBuyPopup instances opened below; tags not listed here,
    /// such as the "_No" tags, fall through and change nothing.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        // Stores "HeroSpeedUp" as the pending ad reward before the ad is shown, then redraws the
        // slots.
        if (_tag == "UnityAdsSpeddUpYes")
        {
            csPlayerSecure.GetInstance().SetString("UnityAddState", "HeroSpeedUp");
            csSolrofenInAppManager.GetInstance().ShowUnityAD();
            RefreshList();
        }
        else if (_tag == "UnityAdsSpeddUpYes_NoHave")
        {
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpState", "Y");
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpTime", "Time_1200");
            mShopController.mMainController.RefreshHeroSpeedUp(true);
            csPlayerSecure.GetInstance().SetString("EventSlot_1", "Y");
            RefreshList();
        }
        else if (_tag == "Slot_1_Gem_Yes")
        {
            csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "3");
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpState", "Y");
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpTime", "Time_1200");
            mShopController.mMainController.RefreshHeroSpeedUp(true);
            csPlayerSecure.GetInstance().SetString("EventSlot_1", "Y");
            RefreshList();
            mShopController.RefreshCharge(true);
        }
        else if (_tag == "Slot_8_Gem_Yes")
        {
            csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "100");
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpState", "Y");
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpTime", "Time_259200");
            mShopController.mMainController.RefreshHeroSpeedUp(true);
            csPlayerSecure.GetInstance().SetString("EventSlot_1", "Y");
            RefreshList();
            mShopController.RefreshCharge(true);
        }
        else if (_tag == "Slot_9_Gem_Yes")
        {
            csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "400");
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpState", "Y");
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpState_Always", "Y");
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpTime", "Time_0");
            mShopController.mMainController.RefreshHeroSpeedUp(true);
            csPlayerSecure.GetInstance().SetString("EventSlot_1", "Y");
            RefreshList();
            mShopController.RefreshCharge(true);
        }
        else if (_tag == "Slot_2_Gem_Yes")
        {
            csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "250");
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "500");
            csPlayerSecure.GetInstance().SetString("SkillAutoUnityAds", "Y");
            csPlayerSecure.GetInstance().SetString("EventSlot_2", "Y");
            RefreshList();
            mShopController.RefreshCharge(true);
        }
    }

    /// <summary>
    /// Opens the 3-gem confirmation popup unless a speed-up is already active; the popup's Yes tag
    /// leads to Slot_1_Gem_Yes in Listener.
    /// </summary>
    public void ButtonActionSlot_1()
    {
        string state = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");
        if (state != "Y")
        {
            // int.Parse throws if the stored gem count is empty or not a number.
            int GemCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
            if (GemCount >= 3)
            {
                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                obj.transform.parent = mShopController.mMainController.mAnchor_Center;
                obj.transform.position = Vector3.zero;
                obj.transform.localScale = new Vector3(1, 1, 1);
                // Passing this as the listener sends the chosen tag back to Listener; the popup is
                // then registered on the shared popup controller.
                obj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "Slot_1_Gem_Yes", "Slot_1_Gem_No");
                mShopController.mMainController.mPopupController.mSlotBuyPopup = obj.GetComponent<csSlotBuyPopup>();
            }
            else
            {
                mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
            }
        }
        else
        {
            mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_314"));
        }
    }

    /// <summary>
    /// Free ad-based version of slot 1, blocked while a speed-up is active or on maps 7 and 12.
    /// </summary>
    public void ButtonActionUnityAdsSlot_1()
    {
        string state = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");
        if (state != "Y")
        {
            // With no enemy controller the map number stays 0, which is allowed.
            int mapNumber = 0;
            if (mShopController.mMainController.mEnemyCreateController != null)
            {
                mapNumber = mShopController.mMainController.mEnemyCreateController.mMapNumber;
            }

            if (mapNumber != 7 && mapNumber != 12)
            {
                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                obj.transform.parent = mShopController.mMainController.mAnchor_Center;
                obj.transform.localScale = new Vector3(1, 1, 1);
                obj.transform.position = Vector3.zero;

                string message = LO.UILabelString("Text_1_224");

                // When an ad is ready, Yes leads to the ad path; otherwise Yes leads to the NoHave
                // tag, which grants the speed-up directly.
                bool tapInfoState = csSolrofenInAppManager.GetInstance().GetEnableReadyUnityAD();
                if (tapInfoState == true)
                {
                    obj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_321"), "UnityAdsSpeddUpYes", "UnityAdsSpeddUpNo");
                }
                else
                {
                    obj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_321"), "UnityAdsSpeddUpYes_NoHave", "UnityAdsSpeddUpNo");
                }

                mShopController.mMainController.mPopupController.mSlotBuyPopup = obj.GetComponent<csSlotBuyPopup>();
            }
            else
            {
                mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_384"));
            }
        }
        else
        {
            mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_314"));
        }
    }

    /// <summary>
    /// Same flow as ButtonActionSlot_1 with a 100-gem threshold and the Slot_8 tags.
    /// </summary>
    public void ButtonActionSlot_8()
    {
        string state = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");
        if (state != "Y")
        {
            int GemCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
            if (GemCount >= 100)
            {
                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                obj.transform.parent = mShopController.mMainController.mAnchor_Center;
                obj.transform.position = Vector3.zero;
                obj.transform.localScale = new Vector3(1, 1, 1);
                obj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "Slot_8_Gem_Yes", "Slot_8_Gem_No");
                mShopController.mMainController.mPopupController.mSlotBuyPopup = obj.GetComponent<csSlotBuyPopup>();
            }
            else
            {
                mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
            }
        }
        else
        {
            mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_314"));
        }
    }

    /// <summary>
    /// Same flow with a 400-gem threshold and the Slot_9 tags.
    /// </summary>
    public void ButtonActionSlot_9()
    {
        string state = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");
        if (state != "Y")
        {
            int GemCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
            if (GemCount >= 400)
            {
                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                obj.transform.parent = mShopController.mMainController.mAnchor_Center;
                obj.transform.position = Vector3.zero;
                obj.transform.localScale = new Vector3(1, 1, 1);
                obj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "Slot_9_Gem_Yes", "Slot_9_Gem_No");
                mShopController.mMainController.mPopupController.mSlotBuyPopup = obj.GetComponent<csSlotBuyPopup>();
            }
            else
            {
                mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
            }
        }
        else
        {
            mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_314"));
        }
    }

    /// <summary>
    /// Unlike the speed-up slots this has no active-state check, so only the 250-gem balance
    /// decides; the EventSlot_2 flag only changes the button in RefreshList.
    /// </summary>
    public void ButtonActionSlot_2()
    {
        int GemCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
        if (GemCount >= 250)
        {
            GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
            obj.transform.parent = mShopController.mMainController.mAnchor_Center;
            obj.transform.position = Vector3.zero;
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "Slot_2_Gem_Yes", "Slot_2_Gem_No");
            mShopController.mMainController.mPopupController.mSlotBuyPopup = obj.GetComponent<csSlotBuyPopup>();
        }
        else
        {
            mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
        }
    }

    /// <summary>
    /// Starts the store purchase directly with no local check.
    /// </summary>
    public void ButtonActionSlot_3()
    {
        csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_month");
    }

    /// <summary>
    /// The starting package may only be bought when at least one kind of box slot has more than two
    /// free places.
    /// </summary>
    public void ButtonActionSlot_4()
    {
        string type = string.Empty;
        string getUpdate = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");

        if (getUpdate == "Y")
        {
            // The stored value has the form "Count_N"; removing the prefix leaves N, and an empty
            // value counts as one add-box slot.
            string addBoxCount = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
            addBoxCount = addBoxCount.Replace("Count_", string.Empty);
            if (addBoxCount == string.Empty)
            {
                addBoxCount = "1";
            }

            int addBoxSyotCount = int.Parse(addBoxCount);
            int addBoxItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));

            // Example: with 5 add-box slots and 2 add-box items, 5 > 4, so the add-box test passes
            // and the hero-item test is skipped.
            if (addBoxSyotCount > addBoxItemCount + 2)
            {
                type = "AddBox";
            }
        }

        // Runs when the incentive flag is not "Y" or the add-box slots lack space; unlike the
        // add-box count, an empty count here has no default and int.Parse throws.
        if (type == string.Empty)
        {
            string openBoxCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
            openBoxCount = openBoxCount.Replace("Count_", string.Empty);
            int openBoxSlot = int.Parse(openBoxCount);
            int boxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
            int itemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));

            // Example: 10 open slots, 5 boxes and 2 items gives 10 > 9, which allows the purchase;
            // with 3 items, 10 > 10 fails and message Text_1_122 is shown.
            if (openBoxSlot > boxCount + itemCount + 2)
            {
                type = "Box";
            }
        }

        if (type != string.Empty)
        {
            csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_starting");
        }
        else
        {
            mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
        }
    }

    /// <summary>
    /// Same check as ButtonActionSlot_4 but needs a margin of three free places for the legend
    /// package.
    /// </summary>
    public void ButtonActionSlot_5()
    {
        string type = string.Empty;
        string getUpdate = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");

        if (getUpdate == "Y")
        {
            string addBoxCount = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
            addBoxCount = addBoxCount.Replace("Count_", string.Empty);
            if (addBoxCount == string.Empty)
            {
                addBoxCount = "1";
            }

            int addBoxSyotCount = int.Parse(addBoxCount);
            int addBoxItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));

            if (addBoxSyotCount > addBoxItemCount + 3)
            {
                type = "AddBox";
            }
        }

        if (type == string.Empty)
        {
            string openBoxCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
            openBoxCount = openBoxCount.Replace("Count_", string.Empty);
            int openBoxSlot = int.Parse(openBoxCount);
            int boxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
            int itemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));

            if (openBoxSlot > boxCount + itemCount + 3)
            {
                type = "Box";
            }
        }

        if (type != string.Empty)
        {
            csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_legend");
        }
        else
        {
            mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
        }
    }

    public void ButtonActionSlot_6()
    {
        // Random.Range with int bounds excludes the upper bound, so every index in the list can be
        // picked; an empty list would make the indexing below throw.
        int listNumber = Random.Range(0, mRandomSList.Count);
        mRandomHerokey = mRandomSList[listNumber].ToString();
        // Numbers in the current lists already have two digits, so padding applies only to
        // single-digit entries.
        if (mRandomHerokey.Length == 1)
        {
            mRandomHerokey = "0" + mRandomHerokey;
        }
        mRandomHeroState = false;
        // May replace mRandomHerokey with another candidate; true means the chosen hero is not
        // owned or still needs copies for its remaining grades.
        bool heroKeyState = HeroKeySettig(mRandomSList, listNumber);

        if (heroKeyState)
        {
            int openCountHero = csPlayerInfoManager.GetInstance().GetHeroCount();
            string getImoteHero = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + openCountHero.ToString());

            int state = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_" + mRandomHerokey.ToString());
            if (state == -1)
            {
                state = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_" + mRandomHerokey.ToString());
                if (state == -1)
                {
                    state = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_" + mRandomHerokey.ToString());
                }
            }

            // Buying is allowed when fewer than 12 heroes are held and the next hero slot flag is
            // "Y", or when the chosen hero is already owned somewhere; the key is saved before
            // PurchaseItem starts.
            if (openCountHero < 12 && getImoteHero == "Y")
            {
                csPlayerSecure.GetInstance().SetString("RandomHeroGetKey", mRandomHerokey.ToString());
                csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_rank_s");
            }
            else if (state != -1)
            {
                csPlayerSecure.GetInstance().SetString("RandomHeroGetKey", mRandomHerokey.ToString());
                csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_rank_s");
            }
            else
            {
                mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"));
            }
        }
        else
        {
            // Shown when every candidate is owned and already has enough copies; "S" fills the
            // [VALUE] placeholder.
            string message = LO.UILabelString("Text_1_325");
            message = message.Replace("[VALUE]", "S");
            mShopController.mMainController.ShowSysMessage(message);
        }
    }

    /// <summary>
    /// Same flow as ButtonActionSlot_6 using the SS list, the rank_ss product and "SS" in the
    /// message.
    /// </summary>
    public void ButtonActionSlot_7()
    {
        int listNumber = Random.Range(0, mRandomSSList.Count);
        mRandomHerokey = mRandomSSList[listNumber].ToString();
        if (mRandomHerokey.Length == 1)
        {
            mRandomHerokey = "0" + mRandomHerokey;
        }
        mRandomHeroState = false;
        bool heroKeyState = HeroKeySettig(mRandomSSList, listNumber);

        if (heroKeyState)
        {
            int openCountHero = csPlayerInfoManager.GetInstance().GetHeroCount();
            string getImoteHero = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + openCountHero.ToString());

            int state = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_" + mRandomHerokey.ToString());
            if (state == -1)
            {
                state = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_" + mRandomHerokey.ToString());
                if (state == -1)
                {
                    state = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_" + mRandomHerokey.ToString());
                }
            }

            if (openCountHero < 12 && getImoteHero == "Y")
            {
                csPlayerSecure.GetInstance().SetString("RandomHeroGetKey", mRandomHerokey.ToString());
                csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_rank_ss");
            }
            else if (state != -1)
            {
                csPlayerSecure.GetInstance().SetString("RandomHeroGetKey", mRandomHerokey.ToString());
                csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_rank_ss");
            }
            else
            {
                mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"));
            }
        }
        else
        {
            string message = LO.UILabelString("Text_1_325");
            message = message.Replace("[VALUE]", "SS");
            mShopController.mMainController.ShowSysMessage(message);
        }
    }

    /// <summary>
    /// The package can be bought only while EventSlot_10 is not "Y"; otherwise the button does
    /// nothing.
    /// </summary>
    public void ButtonActionHonorPackage()
    {
        string state = csPlayerSecure.GetInstance().GetString("EventSlot_10");
        if (state != "Y")
        {
            csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_honor");
        }
    }

    /// <summary>
    /// Uses the same box-space check as ButtonActionSlot_5, with a margin of three, and runs it
    /// only while EventSlot_11 is not "Y".
    /// </summary>
    public void ButtonActionDevilBoxPackage()
    {
        string state = csPlayerSecure.GetInstance().GetString("EventSlot_11");
        if (state != "Y")
        {
            string type = string.Empty;
            string getUpdate = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");

            if (getUpdate == "Y")
            {
                string addBoxCount = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
                addBoxCount = addBoxCount.Replace("Count_", string.Empty);
                if (addBoxCount == string.Empty)
                {
                    addBoxCount = "1";
                }

                int addBoxSyotCount = int.Parse(addBoxCount);
                int addBoxItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));

                if (addBoxSyotCount > addBoxItemCount + 3)
                {
                    type = "AddBox";
                }
            }

            if (type == string.Empty)
            {
                string openBoxCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
                openBoxCount = openBoxCount.Replace("Count_", string.Empty);
                int openBoxSlot = int.Parse(openBoxCount);
                int boxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
                int itemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));

                if (openBoxSlot > boxCount + itemCount + 3)
                {
                    type = "Box";
                }
            }

            if (type != string.Empty)
            {
                csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_devilbox");
            }
            else
            {
                mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
            }
        }
    }

    /// <summary>
    /// The package can be bought only while EventSlot_12 is not "Y".
    /// </summary>
    public void ButtonActionAutoBoxOpen()
    {
        string state = csPlayerSecure.GetInstance().GetString("EventSlot_12");
        if (state != "Y")
        {
            csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_autoboxopen");
        }
    }

    /// <summary>
    /// Decides whether the hero at _index can still use copies, and if not tries another random
    /// candidate until one fits or one candidate is left.
    /// </summary>
    private bool HeroKeySettig(List<int> _list, int _index)
    {
        // Works on a copy so RemoveAt below does not shrink the caller's candidate list.
        List<int> list = new List<int>(_list);
        bool state_1 = false;
        bool state_2 = false;

        string key = list[_index].ToString();
        if (key.Length == 1)
        {
            key = "0" + key;
        }

        // Looks in the main hero list, then the house, then the house popup; state_1 and state_2
        // record where the hero was found so the counts are read from that same store.
        int state = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_" + key);
        if (state == -1)
        {
            state = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_" + key);
            if (state != -1)
            {
                state_1 = true;
            }
            else
            {
                state = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_" + key);
                if (state != -1)
                {
                    state_2 = true;
                }
            }
        }

        if (state != -1)
        {
            int heroCount = 0;
            int upCount = 0;

            if (state_1)
            {
                heroCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(state, "HeroCount"));
                upCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(state, "HeroUpGradeCount"));
            }
            else if (state_2)
            {
                heroCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(state, "HeroCount"));
                upCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(state, "HeroUpGradeCount"));
            }
            else
            {
                heroCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(state, "HeroCount"));
                upCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(state, "HeroUpGradeCount"));
            }


            // GradeMax and BuyPriceType come from the Hero XML entry for this key.
            Dictionary<string, string> dic = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_" + key);

            int maxGrade = int.Parse(dic["GradeMax"]);
            int needCount = 0;
            // Adds up the copies needed to reach GradeMax from the current grade: i+1 per step
            // below 9, then 9+(i-8)*5 for HONOR heroes or 10 otherwise. Example with grade 7, max
            // 11: non-HONOR needs 8+9+10+10=37, HONOR needs 8+9+14+19=50.
            for (int i = upCount; i < maxGrade; ++i)
            {
                if (i < 9)
                {
                    needCount += (i + 1);
                }
                else
                {
                    if (dic["BuyPriceType"] == "HONOR")
                    {
                        needCount += (9 + (i - 8) * 5);
                    }
                    else
                    {
                        needCount += (10);
                    }
                }
            }

            // If the hero holds fewer copies than still needed, it is a valid pick.
            if (needCount > heroCount)
            {
                mRandomHeroState = true;
                return mRandomHeroState;
            }

            // When this was the last candidate the search stops with false.
            if (list.Count < 2)
            {
                mRandomHeroState = false;
                return mRandomHeroState;
            }

            // Drops the hero that needs no more copies and draws another from the remaining ones,
            // updating mRandomHerokey.
            list.RemoveAt(_index);
            _index = Random.Range(0, list.Count);

            mRandomHerokey = list[_index].ToString();
            if (mRandomHerokey.Length == 1)
            {
                mRandomHerokey = "0" + mRandomHerokey;
            }

            // The nested call sets mRandomHeroState, which the return below passes back up.
            HeroKeySettig(list, _index);
        }
        else
        {
            // A hero not found in any of the three stores can always be granted.
            mRandomHeroState = true;
            return mRandomHeroState;
        }
        return mRandomHeroState;
    }
}
