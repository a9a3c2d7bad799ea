/*
 * Shows and switches four automatic features (skill auto, hero speed-up, auto gold, auto box),
 * each tied to one index of a paired on/off object list: 0, 1, 2 and 3. When enabled it reads
 * stored flags through csPlayerSecure and shows either the on or the off object for each index.
 * On-buttons either set a flag directly or open a SlotExtendPanel popup whose yes/no tags come
 * back through Listener. Listener then either records a pending ad reward and shows the ad, or
 * applies the reward at once when no ad is ready (the "_NoHave" tags).
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using P31RestKit;

/// <summary>
/// Both lists must have the same length, and no more than four entries, because RefreshList reads
/// one stored key per index.
/// </summary>
public class csAutoPopupController : csEventReceiver
{
    // Main Controller 
    public csMainGameController mMainController = null;

    // On Obj List
    public List <GameObject> mOnObjList = new List<GameObject>();
    // Off Obj List
    public List <GameObject> mOffObjList = new List<GameObject>();

    // 자동 Player Pref Key
    private List <string> mAutoStateKey = new List<string>();

    /// <summary>
    /// The keys are added before RefreshList runs, because RefreshList looks up a key by the same
    /// index as the object lists.
    /// </summary>
    void OnEnable()
    {
        // 자동 Player Pref Key를 담아준다. 
	    mAutoStateKey.Add( "SkillAutoState" );
        mAutoStateKey.Add( "HeroSpeedUpState" );
        mAutoStateKey.Add( "GetGoldAutoState" );
        mAutoStateKey.Add( "GetBoxAutoState" );

        // Key를 비교하여 리스트를 갱신한다.
        RefreshList();
    }

    private void RefreshList()
    {
        // Key를 비교하여 리스트를 갱신한다.
        for(int count = 0; count < mOnObjList.Count; count++ )
        {
            // Only the exact value "Y" counts as on; any other stored value shows the off object.
            // For example, "GetGoldAutoState" = "N" at index 2 activates mOffObjList[2].
            string pref = csPlayerSecure.GetInstance().GetString(mAutoStateKey[count]);
            if (pref == "Y")
            {
                mOnObjList[count].SetActive(true);
                mOffObjList[count].SetActive(false);   
            }
            else
            {
                mOnObjList[count].SetActive(false);
                mOffObjList[count].SetActive(true);  
            }
        }   
    }



    // ------------------------ Listener

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        // When an ad is ready, this branch only records HeroSpeedUp under UnityAddState and shows
        // the ad; no flag or on/off object changes here.
        if( _tag == "UnityAdsSpeddUpYes")
        {
            csPlayerSecure.GetInstance().SetString("UnityAddState", "HeroSpeedUp");
            csSolrofenInAppManager.GetInstance().ShowUnityAD();
        }
        else if (_tag == "UnityAdsSpeddUpYes_NoHave")
        {
            // Data Setting
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpState", "Y");
            // With no ad available, the speed-up is granted at once, exactly as in the lifetime
            // branch of ButtonAction_2_On: the state is set to Y, the time to Time_1200, the speed
            // is refreshed, EventSlot_1 is set and index 1 is switched on.
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpTime", "Time_1200");

            // speed UP Setting(Invoke)
            mMainController.RefreshHeroSpeedUp(true);

            // 무료 슬롯 첫번째꺼 사용하기(무료 슬롯 첫번째, 1이랑 두번째, 2을 연결했음. ) 
            csPlayerSecure.GetInstance().SetString("EventSlot_1", "Y");
            mOnObjList[1].SetActive(true);
            mOffObjList[1].SetActive(false);

            // Message 출력 하지 않음.  
        }


        // This starts a second if-chain, but the tags are distinct, so at most one branch of the
        // whole method runs. Tags ending in "No" match no branch, so declining leaves everything
        // unchanged.
        if (_tag == "UnityAddSkillYes")
        {
            // Data Setting
            csPlayerSecure.GetInstance().SetString("UnityAddState", "Skill");
            // The Skill marker in UnityAddState is stored before the ad is shown, the same way as
            // in the speed-up branch.
            csSolrofenInAppManager.GetInstance().ShowUnityAD();
        }
        else  if (_tag == "UnityAddSkillYes_NoHave")
        {
            // Data Setting & Auto OnObj 
            mMainController.AutoSkillUnityAdsOn();
            // AutoSkillUnityAdsOn does the data setting, and this method only switches the objects
            // at index 0.
            mOnObjList[0].SetActive(true);
            mOffObjList[0].SetActive(false);

            // Message 출력하지 않는다. 

        }
    }


    // ------------------------ Bitton Action 

    // SkillAuto On
    public void ButtonAction_1_On()
    {
        // 스킬 강화 슬롯을 만져 보지 않는다. 기본적으로 ON OFF 형태로 간다. 
        string onOrOff = csPlayerSecure.GetInstance().GetString("SkillAutoUnityAds");
        // Unless SkillAutoUnityAds is already "Y", skill auto needs the popup first; once it is
        // "Y", the else branch turns SkillAutoState on directly.
        if (onOrOff != "Y")
        {
            // If there is no enemy create controller, the map index stays 0, so the popup path is
            // taken.
            int mapIndex = 0;
            if(mMainController.mEnemyCreateController != null)
                mapIndex = mMainController.mEnemyCreateController.mMapNumber;
            
            // Maps 7 and 12 get the Text_1_384 system message instead of a popup.
            if( mapIndex != 7 && mapIndex != 12 )
            {
                // mPopupState stays true until ButtonActionClose clears it.
                mMainController.mPopupState = true;

                // 발광체, 스킬슬롯은 "광고보고 슬롯 ON 슬롯 확장" 알림창을 띄운다.
                // Panel Instantiate
                GameObject popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                // The popup is parented to the center anchor first, then placed at world zero and
                // given unit scale.
                popup.transform.parent = mMainController.mAnchor_Center;
                popup.transform.position = Vector3.zero;
                popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                // 팝업Controller에 새로 생성된 팝업을 셋팅한다.
                mMainController.mPopupController.mSlotBuyPopup = popup.GetComponent<csSlotBuyPopup>();

                // 팝업의 Listener를 현재 Controller에 연결한다.
                bool unityADReturn = csSolrofenInAppManager.GetInstance().GetEnableReadyUnityAD();
                // Ad readiness picks the yes tag that Listener will receive: "UnityAddSkillYes" if
                // an ad is ready, otherwise "UnityAddSkillYes_NoHave". The final argument also
                // differs between the two calls (false versus true).
                if (unityADReturn == true)
                {
                    popup.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_256"), "UnityAddSkillYes", "UnityAddSkillNo", false);
                }
                else
                {
                    popup.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_256"), "UnityAddSkillYes_NoHave", "UnityAddSkillNo", true);
                }
            }
            else
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_384"));
            }

        }
        else
        {
            // SkillAutoUnityAds is already "Y", so only the persistent auto state and the index 0
            // objects change.
            csPlayerSecure.GetInstance().SetString("SkillAutoState", "Y");
            mOnObjList[0].SetActive(true);
            mOffObjList[0].SetActive(false);
        }
    }

    // SkillAuto Off
    public void ButtonAction_1_Off()
    {
        // Switching off is left to the main controller; no flag is written here, unlike gold and
        // box.
        mMainController.ButtonActionSkillOff();
        mOnObjList[0].SetActive(false);
        mOffObjList[0].SetActive(true);
    }

    // HeroSpeedUp On
    public void ButtonAction_2_On()
    {
        // If speed-up is already running, only the Text_1_314 message is shown.
        string heroSpeedOn = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");
        if (heroSpeedOn != "Y")
        {
            // 평생 보기를 확인 해 본다. 
            string heroSpeedLifeTime = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState_Always");
            // The lifetime flag HeroSpeedUpState_Always skips the ad popup and applies the
            // speed-up directly in the else branch.
            if (heroSpeedLifeTime != "Y")
            {
                int mapIndex = 0;
                if (mMainController.mEnemyCreateController != null)
                    mapIndex = mMainController.mEnemyCreateController.mMapNumber;

                if (mapIndex != 7 && mapIndex != 12 )
                {

                    // 발광체, 스킬슬롯은 "광고보고 슬롯 ON 슬롯 확장" 알림창을 띄운다.
                    // Panel Instantiate
                    GameObject popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                    popup.transform.parent = mMainController.mAnchor_Center;
                    popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    popup.transform.position = Vector3.zero;

                    // 팝업의 Listener를 현재 Controller에 연결한다.
                    string consumerTime = LO.UILabelString("Text_1_224");


                    // As with skill auto, ad readiness decides whether Listener receives
                    // "UnityAdsSpeddUpYes" or "UnityAdsSpeddUpYes_NoHave".
                    bool unityADReturn = csSolrofenInAppManager.GetInstance().GetEnableReadyUnityAD();
                    if (unityADReturn == true)
                    {
                        popup.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_321"), "UnityAdsSpeddUpYes", "UnityAdsSpeddUpNo", false);
                    }
                    else
                    {
                        popup.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_321"), "UnityAdsSpeddUpYes_NoHave", "UnityAdsSpeddUpNo", false);
                    }

                    // In this path the popup is registered with the popup controller after its
                    // listener is set.
                    mMainController.mPopupController.mSlotBuyPopup = popup.GetComponent<csSlotBuyPopup>();
                }
                else
                {
                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_384"));
                }
            }
            else
            {
                // Data Setting
                csPlayerSecure.GetInstance().SetString("HeroSpeedUpState", "Y");
                // These writes match the "_NoHave" branch in Listener, so both routes leave the
                // same stored state.
                csPlayerSecure.GetInstance().SetString("HeroSpeedUpTime", "Time_1200");

                // speed UP Setting(Invoke)
                mMainController.RefreshHeroSpeedUp(true);

                // 무료 슬롯 첫번째꺼 사용하기(무료 슬롯 첫번째, 1이랑 두번째, 2을 연결했음. ) 
                csPlayerSecure.GetInstance().SetString("EventSlot_1", "Y");
                mOnObjList[1].SetActive(true);
                mOffObjList[1].SetActive(false);
            }
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_314"));
        }
    }

    // HeroSpeedUp Off
    public void ButtonAction_2_Off()
    {
        // Switching off only acts while the state is "Y"; otherwise the button does nothing.
        string onCheck = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");
        if (onCheck == "Y")
        {

            mMainController.HeroSpeedUpTimeOut();

            mOnObjList[1].SetActive(false);
            mOffObjList[1].SetActive(true);
        }

    }


    // GetGold On
    public void ButtonAction_3_On()
    {
        // Only the exact string "0" blocks enabling. For example, a count of "1" sets
        // GetGoldAutoState to Y and switches on index 2.
        string goldCheck = csCashItemInfoManager.GetInstance().GetItemCount("Item_06_Level");
        if (goldCheck != "0")
        {
            csPlayerSecure.GetInstance().SetString("GetGoldAutoState", "Y");
            // This call needs mEnemyCreateController to be set; here there is no null check like
            // the one in the popup paths.
            mMainController.mEnemyCreateController.GetAutoGoldSetting();
            mOnObjList[2].SetActive(true);
            mOffObjList[2].SetActive(false);
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_412"));
        }
    }

    // GetGold Off
    public void ButtonAction_3_Off()
    {
        // Switching off writes "N" without checking the current state.
        csPlayerSecure.GetInstance().SetString("GetGoldAutoState", "N");
        mMainController.mEnemyCreateController.GetAutoGoldEnd();
        mOnObjList[2].SetActive(false);
        mOffObjList[2].SetActive(true);
    }


    // GetBox On
    public void ButtonAction_4_On()
    {
        // The box toggle follows the same item-count rule as gold, but it only stores the flag and
        // makes no enemy controller call.
        string boxCheck = csCashItemInfoManager.GetInstance().GetItemCount("Item_17_Level");
        if (boxCheck != "0")
        {
            csPlayerSecure.GetInstance().SetString("GetBoxAutoState", "Y");
            mOnObjList[3].SetActive(true);
            mOffObjList[3].SetActive(false);
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_413"));
        }
    }

    // GetBox Off
    public void ButtonAction_4_Off()
    {
        csPlayerSecure.GetInstance().SetString("GetBoxAutoState", "N");
        mOnObjList[3].SetActive(false);
        mOffObjList[3].SetActive(true);

    }


    // ------ 버튼 액션 
    public void ButtonActionClose()
    {
        // The popup flag is cleared before the panel is destroyed.
        mMainController.mPopupState = false;
        Destroy(this.gameObject);
    }

}
