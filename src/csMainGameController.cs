/*
 * Runs the main game screen for the house, battle and wanted modes. Awake and Start pick the
 * active mode from flags read through csPlayerSecure, and skip nearly all setup when mIsDragon is
 * set. Much of the lasting state is kept as strings such as "Y"/"N", "Time_N" and "Count_N". The
 * auto skill, hero speed-up, auto box and white dove timers are chains of one-second Invoke calls
 * that rewrite those strings on each tick, so progress survives a restart. Reward-ad flows store a
 * reason in UnityAddState first, and UnityAddEnd pays out according to it, while most UI work is
 * handed to mPopupController and the other controllers held in fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GoogleMobileAds.Api;
using System;
using TNK;
using UnityEngine.SceneManagement;
using DarkTonic.MasterAudio;
using System.Text;
using IgaworksUnityAOS.IGAWorks;


/// <summary>
/// Extends csEventReceiver so popups created here can report button presses back through the
/// Listener override by tag string. Many of those popups get this instance as their mMainController
/// or listener.
/// </summary>
public class csMainGameController : csEventReceiver {

    public csMessagePopup mMessagePopup ;
    public Animator mSceneMoveAnim ;
    public csArbeitController mArbeitController ;
    public csHouseController mHouseController ;
    public csHeroButtonController mHeroButtonController ;
    public csItemButtonController mItemButtonController ;
    public csSystemMessageController mSysMessageController ;
    public csEnemyCreateController mEnemyCreateController;
    public csHeroSkillController mSkillController ;
    public csBottomTapController mBottomTapController ;
    public csWantedController mWantedController ;
    public csHeroEnemySkillController mWantedSkillController ;
    /// <summary>
    /// Creates most popups and keeps references to open child controllers such as the shop, auto
    /// popup, add box and village controllers. Code here null-checks those references before use
    /// because the popups may not be open.
    /// </summary>
    public csPopupController mPopupController ;
    public csMapButtonController mMapButtonController ;

    public GameObject mOneDayObj ;
    public UILabel mYearSalaryLabel ;
    public UILabel mOnedaySalaryLabel ;

    public UIGrid mDragGrid ;
    public UILabel mGoldLabel ;
    public UILabel mGemLabel ;
    public UILabel mHonorLabel ;

    public Transform mDamagePanel ;
    public Transform mChestAnchor ;
    public Transform mAnchor_Center ;

    public Transform mUiCameraTransform ;
    public Transform mUiRoot ;

    public csTutorialController mTutorialListener ;

    public GameObject mUnderBlackCover ;

    public GameObject mAutoSkillOn ;
    public GameObject mAutoSkillOff ;

    /// <summary>
    /// Number of one-second ticks WhiteDoveCreateSetting counts before it checks whether a white
    /// dove may appear. With the default of 180 that is about three minutes after the countdown
    /// starts.
    /// </summary>
    public int mWhiteDoveMaxTime = 180 ;

    public GameObject mTutorial_2_Obj ;
    public GameObject mTutorial_3_Obj ;
    public GameObject mTutorial_4_Obj ;
    public GameObject mTutorial_5_Obj ;
    public GameObject mTutorial_8_Obj ;
    public GameObject mTutorial_9_Obj ;

    public csDefaultButtonListener mOneDayButton ;

    /// <summary>
    /// Set true when this class opens the honor, skill, nickname or rank popups, and set back to
    /// false by the honor and skill answer tags handled in Listener.
    /// </summary>
    public bool mPopupState ;

    /// <summary>
    /// Gold still waiting to be counted up on mGoldLabel. GetGoldInvoke adds to it, and each
    /// GetGoldOne tick drains 50, 3 or 1 depending on how much is left.
    /// </summary>
    private int mGetGold ;

    public GameObject mTapHeroNewObj ;
    public GameObject mTapItemNewObj ;
    public GameObject mTapMapNewObj ;

    /// <summary>
    /// True when the stored HouseState flag was "Y" in Awake. Start then runs the house branch
    /// (migrations, house BGM) instead of the battle setup, and doves are not spawned.
    /// </summary>
    public bool mHouseState ;

    /// <summary>
    /// True when the stored WantedState flag was "Y" and house mode was off. It suppresses doves
    /// and the Christmas button.
    /// </summary>
    public bool mWantedState ;

    /// <summary>
    /// Enables the WhiteDoveCreateSetting countdown; while it is false that method does nothing and
    /// schedules no further tick.
    /// </summary>
    public bool mWhiteDoveState ;

    /// <summary>
    /// In-memory tick count for the white dove countdown. It is not saved, so a scene reload starts
    /// counting from zero, and it is reset to 0 only when a white dove is spawned.
    /// </summary>
    private int mWhiteDoveTime ;

    /// <summary>
    /// The black dove currently in the scene. While it is non-null, BlackDoveCreate does nothing
    /// and ButtonActionDove shows a message instead of opening the dove popup.
    /// </summary>
    private GameObject mBlackDoveObj ;

    public GameObject mSpeedIcon ;
    public GameObject mAutoBoxIcon;

    public UILabel mDoveTimeLabel ;

    /// <summary>
    /// Seconds since 1970-01-01, measured in local time, at the moment the app was paused.
    /// OnApplicationPause compares it with the same measure on resume.
    /// </summary>
    private int mPauseStartTime ;

    /// <summary>
    /// When true, Awake does nothing and Start only resets BattleHeroCount. HeroDie then removes
    /// the hero from the dragon map list instead of calling the enemy or wanted controllers.
    /// </summary>
    public bool mIsDragon ;

    /// <summary>
    /// Elapsed seconds of the current auto box opening period. It is kept in step with the stored
    /// AutoBoxOpenIngTime string, and the period ends at 86400.
    /// </summary>
    private int mAutoBoxOpenIng ;

    public GameObject mHalloweenButton;
    public GameObject mChristmasTreeButton;

    public void OnEnable() {
    }
    /// <summary>
    /// Removes broken quests once per save. A quest whose Type is not "Wave" and that lacks any of
    /// the Key, EnemyKey, RewardValue or Count entries is deleted, and one QuestCount is given back
    /// for it. The "QuestReSetting_9_1" flag is written as "Y" at the end, so later starts skip the
    /// whole scan.
    /// </summary>
    void QuestReest()
    {
        string mReSetString = csPlayerSecure.GetInstance().GetString("QuestReSetting_9_1");
        if (mReSetString != "Y")
        {
            int questCount = csPlayerInfoManager.GetInstance().GetQuestCount();
            List<Dictionary<string, string>> mQuestList = csPlayerInfoManager.GetInstance().GetQuestInfo();
            // Matches are gathered into mDelList first and removed after the scan, so removals
            // cannot shift the indices the loop is still walking.
            List<Dictionary<string, string>> mDelList = new List<Dictionary<string, string>>();
            for (int i = 0; i < questCount; i++)
            {
                if (mQuestList[i]["Type"] != "Wave")
                {
                    if (!mQuestList[i].ContainsKey("Key") || !mQuestList[i].ContainsKey("EnemyKey") || !mQuestList[i].ContainsKey("RewardValue") || !mQuestList[i].ContainsKey("Count"))
                    {
                        // Each removed quest refunds exactly one QuestCount, so three broken
                        // quests give back three.
                        csCashItemInfoManager.GetInstance().AddItemCount("QuestCount", "1", false);
                        mDelList.Add(mQuestList[i]);
                    }
                }
            }

            if (mDelList.Count > 0)
            {
                for (int i = 0; i < mDelList.Count; i++)
                {
                    csPlayerInfoManager.GetInstance().RemoveQuestInfo(mDelList[i]);
                }
            }
            csPlayerSecure.GetInstance().SetString("QuestReSetting_9_1", "Y");
        }
    }

    /// <summary>
    /// Renames the quest enemy "Middle17" to "Middle27" in the stored quests. No flag guards it, so
    /// it runs on each house Start; a renamed quest no longer matches, so repeated runs change
    /// nothing more.
    /// </summary>
    void QuestInfoChange()
    {
        int questCount = csPlayerInfoManager.GetInstance().GetQuestCount();
        for (int i = 0; i < questCount; i++)
        {
            string key = csPlayerInfoManager.GetInstance().GetQuestInfo(i, "EnemyKey");
            if (key == "Middle17")
            {
                csPlayerInfoManager.GetInstance().SetQuestInfo(i, "EnemyKey", "Middle27");
            }
        }
    }

    /// <summary>
    /// One-time clamp of stored levels to the current XML limits, guarded by the
    /// "ItemSyncState_8_31" flag. Ordinary items have their key + "_Level" count lowered to
    /// MaxLevel. Five items instead bound a per-grade cap bonus, and battle and house heroes are
    /// then lowered to their XML MaxLevel plus that grade bonus.
    /// </summary>
    void ItemLevelSync()
    {
        string mSyncString = csPlayerSecure.GetInstance().GetString("ItemSyncState_8_31");
        if (mSyncString != "Y")
        {
            Dictionary<string, Dictionary<string, string>> item = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem");
            
            foreach (string key in item.Keys)
            {
                // Item_07, Item_08, Item_15, Item_19 and Item_20 skip the level clamp. Their XML
                // MaxLevel bounds the "Class_<grade>_MaxLevelPlus" counter for grades C, B, A, S
                // and SS, in that order.
                if(key != "Item_07" && key != "Item_08" && key != "Item_15" && key != "Item_19" && key != "Item_20")
                {
                    int haveLevel = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount(key + "_Level"));
                    int maxLevel = int.Parse(item[key]["MaxLevel"]);
                    // Example: a stored Item_03_Level of 12 with MaxLevel 10 is written back as
                    // "10"; a level of 8 is left alone.
                    if (haveLevel > maxLevel)
                    {
                        csCashItemInfoManager.GetInstance().SetItemCount(key + "_Level", maxLevel.ToString());
                    }
                }
                else
                {
                    string grade = string.Empty;
                    if(key == "Item_07")
                    {
                        grade = "C";
                    }
                    else if(key == "Item_08")
                    {
                        grade = "B";
                    }
                    else if (key == "Item_15")
                    {
                        grade = "A";
                    }
                    else if (key == "Item_19")
                    {
                        grade = "S";
                    }
                    else if (key == "Item_20")
                    {
                        grade = "SS";
                    }

                    // Example: if Item_15 has MaxLevel 5 and Class_A_MaxLevelPlus holds 7, the
                    // counter becomes "5".
                    int countMax = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + grade + "_MaxLevelPlus"));
                    int maxLevel = int.Parse(item[key]["MaxLevel"]);
                    if(countMax > maxLevel)
                    {
                        csCashItemInfoManager.GetInstance().SetItemCount("Class_" + grade + "_MaxLevelPlus", maxLevel.ToString());
                    }
                }
            }
            int heroCount = csPlayerInfoManager.GetInstance().GetHeroCount();
            for(int i = 0; i < heroCount; i++)
            {
                string key = csPlayerInfoManager.GetInstance().GetHeroInfo(i, "Key");
                // The hero cap is the XML MaxLevel plus the grade bonus counter clamped above. For
                // MaxLevel 30 and a bonus of 5, a level-40 hero is set to 35 and a level-33 hero
                // keeps 33. This runs after the item loop, so the bonus counters are already
                // clamped.
                int maxLevel = int.Parse(csPlayerInfoManager.GetInstance().GetXmlData("Hero", key, "MaxLevel"));
                string grade = csPlayerInfoManager.GetInstance().GetXmlData("Hero", key, "Class");
                int plusLevel = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + grade + "_MaxLevelPlus"));
                maxLevel += plusLevel;
                int level = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(i, "Level"));
                if(level > maxLevel)
                {
                    level = maxLevel;
                    csPlayerInfoManager.GetInstance().SetHeroInfo(i, "Level", level.ToString());
                }
            }

            // Same clamp for heroes stored in the house list, which has its own count and
            // accessors.
            heroCount = csPlayerInfoManager.GetInstance().GetHouseHeroCount();
            for (int i = 0; i < heroCount; i++)
            {
                string key = csPlayerInfoManager.GetInstance().GetHouseHeroInfo(i, "Key");
                int maxLevel = int.Parse(csPlayerInfoManager.GetInstance().GetXmlData("Hero", key, "MaxLevel"));
                string grade = csPlayerInfoManager.GetInstance().GetXmlData("Hero", key, "Class");
                int plusLevel = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + grade + "_MaxLevelPlus"));
                maxLevel += plusLevel;
                int level = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(i, "Level"));
                if (level > maxLevel)
                {
                    level = maxLevel;
                    csPlayerInfoManager.GetInstance().SetHouseHeroInfo(i, "Level", level.ToString());
                }
            }

            // Refreshes the hero buttons so they show the clamped levels, before the flag marks
            // the migration done.
            mHeroButtonController.RefreshList(false);
            csPlayerSecure.GetInstance().SetString("ItemSyncState_8_31", "Y");
        }
    }

	/// <summary>
	/// Picks the screen mode before Start runs. It stamps ShopFreeBoxStartTime the first time and
	/// asks for server time if none is known yet. It then uses the stored HouseState and
	/// WantedState flags to set the matching fields and the scene-move animation, and to decide
	/// whether this controller registers with csTimerCheckedUtill.
	/// </summary>
	void Awake()
    {
        if (!mIsDragon)
        {
            csPlayerInfoManager.GetInstance();

            int mTime = csTimerCheckedUtill.GetInstance().GetTime();
            string mStartTimeString = csPlayerSecure.GetInstance().GetString("ShopFreeBoxStartTime");
            // Set only when no start time exists yet. If server time is still 0 at this point, the
            // stored value is "Time_0".
            if (mStartTimeString == string.Empty)
            {
                csPlayerSecure.GetInstance().SetString("ShopFreeBoxStartTime", "Time_" + mTime.ToString());
            }

            int serverTime = csTimerCheckedUtill.GetInstance().GetTime();

            // A result of 0 means no server time is known yet, so a fetch is requested. Later code
            // reads GetTime again and handles 0 as a separate case.
            if (serverTime == 0)
            {
                csTimerCheckedUtill.GetInstance().GetServerTime();
            }

            // These locals hide the fields of the same names, which is why the fields are set
            // through this. below.
            string mHouseState = csPlayerSecure.GetInstance().GetString("HouseState");
            string mWantedState = csPlayerSecure.GetInstance().GetString("WantedState");

            if (mHouseState == "Y")
            {
                // In house mode the one-day button reports to this Listener. If the intro scene is
                // not marked "Y", the "Off" trigger plays the scene-move animation; otherwise its
                // object is simply hidden.
                mOneDayButton.mListener = this;

                string mIntroState = csPlayerSecure.GetInstance().GetString("IntroSceneState");
                if (mIntroState != "Y")
                {
                    mSceneMoveAnim.SetTrigger("Off");
                }
                else
                {
                    mSceneMoveAnim.gameObject.SetActive(false);
                }

                this.mHouseState = true;
            }
            else
            {
                // Wanted mode and normal battle both register this controller as mMainController
                // on csTimerCheckedUtill. Only normal battle plays the "Off" transition here.
                if (mWantedState == "Y")
                {
                    this.mWantedState = true;
                    csTimerCheckedUtill.GetInstance().mMainController = this;
                }
                else
                {
                    mSceneMoveAnim.SetTrigger("Off");
                    csTimerCheckedUtill.GetInstance().mMainController = this;
                }
            }
        }
    }

    /// <summary>
    /// Writes the black dove time as "HH:MM" to mDoveTimeLabel, or "00:00" when _time is not
    /// positive or YearSalary has reached 2,000,000,000. Above one hour it shows hours and minutes:
    /// 3725 seconds gives hour 1, 125 seconds left and minute 2, so "01:02". Below that, a time
    /// under one minute is shown as "00:01" rather than "00:00".
    /// </summary>
    public void SettingDoveTime(int _time)
    {
        int mYearSalary = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("YearSalary"));
        if (mYearSalary < 2000000000)
        {
            if (_time > 0)
            {
                if (_time > 3600)
                {
                    int hour = _time / 3600;
                    _time -= hour * 3600;
                    int min = _time / 60;

                    // A string argument is not changed by the D2 specifier, so the zero padding
                    // comes from the length check below.
                    string s_min = string.Format("{0:D2}", min.ToString());

                    if (s_min.Length == 1)
                    {
                        s_min = "0" + s_min;
                    }

                    string s_hour = hour.ToString();
                    if (s_hour.Length == 1)
                    {
                        s_hour = "0" + s_hour;
                    }

                    mDoveTimeLabel.text = s_hour + ":" + s_min;
                }
                else
                {
                    // Example: 1500 gives 25 and "00:25"; 45 gives 0, which is raised to "1" and
                    // padded, so "00:01".
                    int min = _time / 60;

                    string s_min = string.Format("{0:D2}", min.ToString());

                    if (s_min.Length == 1)
                    {
                        if (s_min == "0")
                        {
                            s_min = "1";
                        }

                        s_min = "0" + s_min;
                    }

                    mDoveTimeLabel.text = "00:" + s_min;
                }
            }
            else
            {
                mDoveTimeLabel.text = "00:00";
            }
        }
        else
        {
            mDoveTimeLabel.text = "00:00";
        }
    }

	/// <summary>
	/// Resets BattleHeroCount in every mode, then, for non-dragon scenes, applies one-time rewards,
	/// audio options and saved timers. Battle and wanted scenes restore auto skill, auto box,
	/// speed-up and dove state, or start the tutorial. The house scene runs the data migrations and
	/// picks the first popup.
	/// </summary>
	void Start () {

        csPlayerSecure.GetInstance().SetString("BattleHeroCount", "Count_0");

        if (!mIsDragon)
        {
            csSolrofenInAppManager.GetInstance();

            List<string> mLocalKeyList = new List<string>();
            List<string> mLocalValueList = new List<string>();

            // Gives 50 gems once: the "Y" state is moved to "YY" at the same time, so this branch
            // does not match again.
            string mKakaoState = csPlayerSecure.GetInstance().GetString("KakaoButtonAction");
            if (mKakaoState == "Y")
            {
                csPlayerSecure.GetInstance().SetString("KakaoButtonAction", "YY");

                mLocalKeyList.Add("KakaoButtonAction");
                mLocalValueList.Add("YY");
                csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "50", false);
            }

            // A zero-delay Invoke runs TnkStart on a later update rather than inside Start itself.
            Invoke("TnkStart", 0);

            // An empty option counts as on and is then stored as "Y". Any other value mutes both
            // the BGM and Sound categories.
            string mBGMState = csPlayerSecure.GetInstance().GetString("BGM_AudioOption");
            if (mBGMState == "Y" || mBGMState == string.Empty)
            {
                AudioController.SetCategoryVolume("BGM", 1.0f);
                AudioController.SetCategoryVolume("Sound", 1.0f);
            }
            else
            {
                AudioController.SetCategoryVolume("BGM", 0.0f);
                AudioController.SetCategoryVolume("Sound", 0.0f);
            }

            if (mBGMState == string.Empty)
            {
                csPlayerSecure.GetInstance().SetString("BGM_AudioOption", "Y");
            }

            // Flushes PlayerPrefs to storage after the option and reward writes above.
            PlayerPrefs.Save();

            // HeroState turns heroes left in "Battle" into "Refresh" before RefreshCharge fills
            // the gold, gem and honor labels.
            HeroState();
            RefreshCharge();

            if (!mHouseState)
            {
                if (mMapButtonController != null)
                {
                    mMapButtonController.CustomStart();
                }
            }

            string mBoxAutoOpenState = csPlayerSecure.GetInstance().GetString("BoxAutoOpenState");
            if (mBoxAutoOpenState == "Y")
            {
                // A running refresh chain is cancelled first. AutoBoxOpenTimeSetting then
                // re-derives the elapsed time from the stored start time and schedules a single
                // new chain.
                if (IsInvoking("AutoBoxOpenTimeRefresh"))
                {
                    CancelInvoke("AutoBoxOpenTimeRefresh");
                }
                AutoBoxOpenTimeSetting();
                if(mAutoBoxIcon != null)
                {
                    mAutoBoxIcon.SetActive(true);
                }
            }
            else
            {
                if (mAutoBoxIcon != null)
                {
                    mAutoBoxIcon.SetActive(false);
                }
            }

            if (!mHouseState)
            {
                string mSkillAutoState = csPlayerSecure.GetInstance().GetString("SkillAutoState");
                // When SkillAutoUnityAds is "Y", no countdown is started, so auto skill stays on
                // with no time limit. Otherwise AutoSkillTime starts counting down after one
                // second.
                if (mSkillAutoState == "Y")
                {
                    string mUnityAdsSkillUse = csPlayerSecure.GetInstance().GetString("SkillAutoUnityAds");
                    if (mUnityAdsSkillUse != "Y")
                    {
                        Invoke("AutoSkillTime", 1.0f);
                    }
                    mAutoSkillOn.SetActive(true);
                    mAutoSkillOff.SetActive(false);
                }
                else
                {
                    mAutoSkillOn.SetActive(false);
                    mAutoSkillOff.SetActive(true);
                }

                if (!mWantedState)
                {
                    string mChristmasState = csPlayerSecure.GetInstance().GetString("EVENT_CHRISTMAS");
                    if(mChristmasState == "Y")
                    {
                        if(mChristmasTreeButton != null)
                        {
                            mChristmasTreeButton.SetActive(true);
                        }
                    }
                }

                string mTutoState = csPlayerSecure.GetInstance().GetString("TutorialSate");

                // Tutorial not finished: the tutorial popup is created under the center anchor,
                // sent "TutorialStart" and linked back to this controller. The speed-up and dove
                // restore below runs only once the tutorial flag is "Y".
                if (mTutoState != "Y")
                {
                    GameObject mTutoObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("popup/Tuto", string.Empty);
                    mTutoObj.transform.parent = mAnchor_Center;
                    mTutoObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    mTutoObj.transform.localPosition = Vector3.zero;
                    mTutoObj.GetComponent<csEventReceiver>().Listener("TutorialStart");
                    mTutorialListener = mTutoObj.GetComponent<csTutorialController>();
                    mTutorialListener.mMainController = this;
                }
                else
                {
                    string mHeroSpeedUpState = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");
                    if (mHeroSpeedUpState == "Y")
                    {
                        RefreshHeroSpeedUp(true);
                    }

                    if (!mWantedState)
                    {
                        string mBlackDoveState = csPlayerSecure.GetInstance().GetString("BlackDoveCreateState");
                        // A saved "Y" restores the black dove; the countdown label is cleared
                        // first.
                        if (mBlackDoveState == "Y")
                        {
                            mDoveTimeLabel.text = "00:00";
                            BlackDoveCreate();
                        }

                        // The same local is reused for the white dove flag. With no saved dove and
                        // at least one QuestCount, the countdown starts after one second. With a
                        // saved dove and at least one QuestCount, a white dove is spawned at once.
                        mBlackDoveState = csPlayerSecure.GetInstance().GetString("WhiteDoveCreateState");
                        if (mBlackDoveState != "Y")
                        {
                            int count = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("QuestCount"));
                            if (count > 0)
                            {
                                mWhiteDoveState = true;
                                Invoke("WhiteDoveCreateSetting", 1.0f);
                            }
                        }
                        else
                        {
                            int count = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("QuestCount"));
                            if (count > 0)
                            {
                                WhiteDoveCreate();
                            }
                        }
                    }
                }
            }
            else
            {
                // House scene: the quest cleanup, level clamp and quest rename run before any
                // popup opens. ItemLevelSync also refreshes mHeroButtonController, which must
                // already be set.
                QuestReest();
                ItemLevelSync();
                QuestInfoChange();

                csBGMManager.PlayBGM("BGM_Scott_Holmes_03_Mother_Nature");

                // ButtonActionGoldYes stores "Y" here before loading SceneHouse, so the item
                // development popup opens once and the flag is reset to "N". Otherwise the event
                // popup opens when the intro flag is "Y".
                string mPageMove = csPlayerSecure.GetInstance().GetString("ShowItemDevelopState");
                if (mPageMove == "Y")
                {
                    ButtonActionShowItemDevelop();
                    csPlayerSecure.GetInstance().SetString("ShowItemDevelopState", "N");
                }
                else
                {
                    string mIntroScene = csPlayerSecure.GetInstance().GetString("IntroSceneState");
                    if (mIntroScene == "Y")
                    {
                        ButtonActionEventPopup();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks each hero whose BattleState is "Battle" as "Refresh", using the list index as the hero
    /// index for SetHeroInfo, then refreshes the hero buttons.
    /// </summary>
    void HeroState()
    {
        List<Dictionary<string,string>> mHeroList = csPlayerInfoManager.GetInstance().GetHeroInfo();
        for(int i = 0 ; i < mHeroList.Count ; i++)
        {
            string mState = mHeroList[i]["BattleState"];
            if(mState == "Battle")
            {
                csPlayerInfoManager.GetInstance().SetHeroInfo(i, "BattleState", "Refresh");
            }
        }
        mHeroButtonController.RefreshList(false);
    }

    /// <summary>
    /// Retries the server time request every 10 seconds until csTimerCheckedUtill reports mUpdate
    /// as true.
    /// </summary>
    void GetServerTime()
    {
        if (!csTimerCheckedUtill.GetInstance().mUpdate)
        {
            csTimerCheckedUtill.GetInstance().GetServerTime();
            Invoke("GetServerTime", 10f);
        }
    }

    public void HeroDieTimeSetting()
    {
        mHeroButtonController.DieServerTime();
    }

    public void ButtonActionLeaderBoardOne()
    {
        // The call below expects Social.Active to be a PlayGamesPlatform; for any other platform
        // the as-cast yields null and the call throws.
        csBGMManager.PlayEffect("Sound_0_01_button1");
        (Social.Active as PlayGamesPlatform).ShowLeaderboardUI();
    }

    /// <summary>
    /// Hands the search to a csTutorialFindObject component on this same GameObject, so that
    /// component must be present.
    /// </summary>
    public void  FindHeirachyTransform(Transform _object, bool _enable, string _tag = "")
    {
        csTutorialFindObject tutorialFindObject = this.gameObject.GetComponent<csTutorialFindObject>();
        tutorialFindObject.FindHeirachyTransform(_object, _enable, _tag);
    }

    /// <summary>
    /// Approximates current / max for values too long to convert directly, by comparing leading
    /// digits. It returns 0 when current has more than three fewer digits than max. It divides the
    /// full values when max has fewer than five digits.
    /// </summary>
    public float GetFloatFromBigintegerBase(BigInteger _maxValue, BigInteger _currentValue)
    {
        int maxLength = _maxValue.ToString().Length;
        int currentLength = _currentValue.ToString().Length;

        int backLength = maxLength - currentLength;
        if (backLength > 3)
        {
            return 0;
        }

        if (maxLength < 5)
        {
            return float.Parse(_currentValue.ToString()) / float.Parse(_maxValue.ToString());
        }
        else
        {
            // Takes the first two digits of current and enough leading digits of max to keep the
            // same scale. Example: max 12345 and current 678 give backLength 2, then 67 / 1234 ≈
            // 0.0543, close to the exact 0.0549. A one-digit current does not reach here, because
            // a five-digit max already gives backLength 4.
            return float.Parse(_currentValue.ToString().Substring(0, 2)) / float.Parse(_maxValue.ToString().Substring(0, (maxLength - (currentLength - 2))));
        }
    }

    /// <summary>
    /// Reports the app start to the TnkAd plugin, then tries to show its "GameStart" interstitial.
    /// </summary>
    public void TnkStart()
    {
        TnkAd.Plugin.Instance.applicationStarted();

        TryToShowTnk("GameStart");
    }

    /// <summary>
    /// Stops a pending TryToShowString call and schedules EndingLabelAnimation by name two seconds
    /// later.
    /// </summary>
    public void TryToShowString()
    {
        CancelInvoke("TryToShowString");
        Invoke("EndingLabelAnimation", 2f);
    }

    /// <summary>
    /// Answers popup callbacks by tag. "ButtonActionListener" carries its choice in
    /// _info["RESULT"], so _info must not be null for that tag. The "UnityAdd..." tags store a
    /// reason in UnityAddState and either show an ad or, for the "_NoHave" variants, grant the
    /// reward straight away.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "ButtonActionListener")
        {
            string mkey = _info["RESULT"];
            // Gold and Gem only show the black cover; UnderCoverOff hides it again.
            if (mkey == "Gold")
            {
                mUnderBlackCover.SetActive(true);
            }
            else if (mkey == "Gem")
            {
                mUnderBlackCover.SetActive(true);
            }
            else if (mkey == "OneDayReward")
            {
                // Closing the one-day reward panel: the monthly gem package is paid first if
                // active, and then the nickname or rank reward popup may be opened.
                csBGMManager.PlayEffect("Sound_0_01_button1");
                mOneDayObj.SetActive(false);
                RefreshCharge();
                
                string mGemMonthBuyState = csPlayerSecure.GetInstance().GetString("GemMonthState");
                if(mGemMonthBuyState == "Y")
                {
                    string mMonthGemState = csPlayerSecure.GetInstance().GetString("GetMonthGemState");
                    // When GetMonthGemState is already "Y", no monthly gems are paid and only the
                    // nickname and rank checks run.
                    if (mMonthGemState != "Y")
                    {
                        // Stored as "Count_N". An empty value is read as 0, which ends the package
                        // in the else branch below.
                        string mGetMonth = csPlayerSecure.GetInstance().GetString("GemMonthCount");
                        mGetMonth = mGetMonth.Replace("Count_", string.Empty);
                        if (mGetMonth == string.Empty)
                        {
                            mGetMonth = "0";
                        }
                        int mGetMonthCount = int.Parse(mGetMonth);
                        if (mGetMonthCount > 0)
                        {
                            // When no buy date is stored, one is rebuilt from
                            // CURRENT_PLAYER_SERVER_TIME split on '-', keeping its first two parts
                            // and replacing the day. The remaining count gives how many days of 14
                            // have passed.
                            string mBuyDate = csPlayerSecure.GetInstance().GetString("GemMonthBuyDate");
                            if (mBuyDate == string.Empty)
                            {
                                string mCurrentDate = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_SERVER_TIME");
                                string[] mTimeSplit = mCurrentDate.Split('-');
                                int mMonth = int.Parse(mTimeSplit[1]);
                                int mDay = int.Parse(mTimeSplit[2]);

                                // Example: 10 claims left gives 4 days. On day 20 the stored day
                                // is 16. On day 2 the subtraction leaves 2 and the day becomes 28,
                                // a 30-day month being assumed for the wrap.
                                int mTempCount = 14 - mGetMonthCount;
                                if(mDay > mTempCount)
                                {
                                    mDay -= mTempCount;
                                }
                                else
                                {
                                    mTempCount -= mDay;
                                    mDay = 30 - mTempCount;
                                }
                                csPlayerSecure.GetInstance().SetString("GemMonthBuyDate", mTimeSplit[0] + "-" + mTimeSplit[1] + "-" + mDay.ToString());
                            }

                            // One claim is spent: the count drops by one, 100 gems are added,
                            // today's claim is marked and GetMonthCount rises. The labels refresh
                            // before the popup opens.
                            mGetMonthCount--;
                            csPlayerSecure.GetInstance().SetString("GemMonthCount", "Count_" + mGetMonthCount.ToString());
                            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "100", false);

                            csPlayerSecure.GetInstance().SetString("GetMonthGemState", "Y");
                            csCashItemInfoManager.GetInstance().AddItemCount("GetMonthCount", "1", false);
                            RefreshCharge();

                            GameObject mPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DailyDiaPanel", string.Empty);
                            mPopup.transform.parent = mAnchor_Center;
                            mPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                            mPopup.transform.position = Vector3.zero;

                            // The popup's "[VALUE]" placeholder is filled with the claims still
                            // left after this one.
                            string mContent = LO.UILabelString("Text_1_297");
                            mContent = mContent.Replace("[VALUE]", mGetMonthCount.ToString());
                            
                            mPopup.GetComponent<csGoodsGetPopup>().mIsMonth = true;
                            mPopup.GetComponent<csGoodsGetPopup>().mMainController = this;

                            mPopup.GetComponent<csGoodsGetPopup>().SettingPopup(LO.UILabelString("Text_1_295"), LO.UILabelString("Text_1_296"), mContent, LO.UILabelString("Text_1_298"), "100", "Ui_Icon_Dia");
                        }
                        else
                        {
                            // No claims left: the package is switched off and both counters are
                            // reset to zero.
                            csPlayerSecure.GetInstance().SetString("GemMonthState", "N");

                            csPlayerSecure.GetInstance().SetString("GemMonthCount", "Count_0");
                            csCashItemInfoManager.GetInstance().SetItemCount("GetMonthCount", "0");

                            // Nickname and rank checks need a non-empty cloud user code. A missing
                            // nickname ("", "-" or "NoName") opens the nickname panel. Only when a
                            // nickname is set does a "Y" RankEndState open the rank reward panel.
                            // The same checks appear in the two branches below.
                            string mUserCode = csStringUtill.GetUniqueKeyCloud();
                            if(mUserCode != string.Empty)
                            {
                                string mNickName = csPlayerSecure.GetInstance().GetString("UserNickName");
                                if (mNickName == string.Empty || mNickName == "-" || mNickName == "NoName")
                                {
                                    mPopupState = true;

                                    GameObject mPopupObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel", string.Empty);
                                    mPopupObj.transform.parent = mAnchor_Center;
                                    mPopupObj.transform.localScale = new Vector3(1f, 1f, 1f);
                                    mPopupObj.transform.localPosition = Vector3.zero;

                                    csNickNameCreateController popupController = mPopupObj.GetComponent<csNickNameCreateController>();
                                    popupController.mMainController = this;
                                }
                                else
                                {
                                    string mEndState = csPlayerSecure.GetInstance().GetString("RankEndState");
                                    if (mEndState == "Y")
                                    {
                                        mPopupState = true;

                                        GameObject mPopupObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankRewardPanel", string.Empty);
                                        mPopupObj.transform.parent = mAnchor_Center;
                                        mPopupObj.transform.localScale = new Vector3(1f, 1f, 1f);
                                        mPopupObj.transform.localPosition = Vector3.zero;

                                        csRankRewardController popupController = mPopupObj.GetComponent<csRankRewardController>();
                                        popupController.mMainController = this;
                                        popupController.ShowRankReward();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        string mUserCode = csStringUtill.GetUniqueKeyCloud();
                        if (mUserCode != string.Empty)
                        {
                            string mNickName = csPlayerSecure.GetInstance().GetString("UserNickName");
                            if (mNickName == string.Empty || mNickName == "-" || mNickName == "NoName")
                            {
                                mPopupState = true;

                                GameObject mPopupObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel", string.Empty);
                                mPopupObj.transform.parent = mAnchor_Center;
                                mPopupObj.transform.localScale = new Vector3(1f, 1f, 1f);
                                mPopupObj.transform.localPosition = Vector3.zero;

                                csNickNameCreateController popupController = mPopupObj.GetComponent<csNickNameCreateController>();
                                popupController.mMainController = this;
                            }
                            else
                            {
                                string mEndState = csPlayerSecure.GetInstance().GetString("RankEndState");
                                if (mEndState == "Y")
                                {
                                    mPopupState = true;

                                    GameObject mPopupObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankRewardPanel", string.Empty);
                                    mPopupObj.transform.parent = mAnchor_Center;
                                    mPopupObj.transform.localScale = new Vector3(1f, 1f, 1f);
                                    mPopupObj.transform.localPosition = Vector3.zero;

                                    csRankRewardController popupController = mPopupObj.GetComponent<csRankRewardController>();
                                    popupController.mMainController = this;
                                    popupController.ShowRankReward();
                                }
                            }
                        }
                    }
                }
                else
                {
                    string mUserCode = csStringUtill.GetUniqueKeyCloud();
                    if (mUserCode != string.Empty)
                    {
                        string mNickName = csPlayerSecure.GetInstance().GetString("UserNickName");
                        if (mNickName == string.Empty || mNickName == "-" || mNickName == "NoName")
                        {
                            mPopupState = true;

                            GameObject mPopupObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel", string.Empty);
                            mPopupObj.transform.parent = mAnchor_Center;
                            mPopupObj.transform.localScale = new Vector3(1f, 1f, 1f);
                            mPopupObj.transform.localPosition = Vector3.zero;

                            csNickNameCreateController popupController = mPopupObj.GetComponent<csNickNameCreateController>();
                            popupController.mMainController = this;
                        }
                        else
                        {
                            string mEndState = csPlayerSecure.GetInstance().GetString("RankEndState");
                            if (mEndState == "Y")
                            {
                                mPopupState = true;

                                GameObject mPopupObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankRewardPanel", string.Empty);
                                mPopupObj.transform.parent = mAnchor_Center;
                                mPopupObj.transform.localScale = new Vector3(1f, 1f, 1f);
                                mPopupObj.transform.localPosition = Vector3.zero;

                                csRankRewardController popupController = mPopupObj.GetComponent<csRankRewardController>();
                                popupController.mMainController = this;
                                popupController.ShowRankReward();
                            }
                        }
                    }
                }
            }
        }
        else if (_tag == "UnityAddGoldYes")
        {
            // The ad reason is saved before the ad is shown, so UnityAddEnd can pay the matching
            // reward.
            csPlayerSecure.GetInstance().SetString("UnityAddState", "Gold");

            csSolrofenInAppManager.GetInstance().ShowUnityAD();
        }
        else if (_tag == "UnityAddGoldNo")
        {

        }
        else if (_tag == "UnityAddHonorYes")
        {
            this.mPopupState = false;
            csPlayerSecure.GetInstance().SetString("UnityAddState", "Honor");

            csSolrofenInAppManager.GetInstance().ShowUnityAD();
        }
        else if (_tag == "UnityAddHonorYes_NoHave")
        {
            // No ad is ready, so the honor reward is paid at once through UnityAddEnd with the
            // same "Honor" reason.
            this.mPopupState = false;
            csPlayerSecure.GetInstance().SetString("UnityAddState", "Honor");
            UnityAddEnd();
        }
        else if (_tag == "UnityAddHonorNo")
        {
            this.mPopupState = false;
        }
        else if (_tag == "UnityAddSkillYes")
        {
            this.mPopupState = false;
            // Skill reason; UnityAddEnd later shows the on icon and calls AutoSkillUnityAdsOn.
            csPlayerSecure.GetInstance().SetString("UnityAddState", "Skill");
            csSolrofenInAppManager.GetInstance().ShowUnityAD();
        }
        else if (_tag == "UnityAddSkillYes_NoHave")
        {
            this.mPopupState = false;
            // No ad is ready: auto skill is turned on directly, with its timed countdown.
            AutoSkillUnityAdsOn();
        }
        else if (_tag == "UnityAddSkillNo")
        {
            this.mPopupState = false;
        }
        else if (_tag == "UnityAddArbeitCount")
        {
            csPlayerSecure.GetInstance().SetString("UnityAddState", "ArbeitCount");
            // The charge count is reduced before the ad is shown or the reward is granted, in both
            // ArbeitCount branches.
            csCashItemInfoManager.GetInstance().SubItemCount("AddArbeitCountChargeCount", "1", false);
            csSolrofenInAppManager.GetInstance().ShowUnityAD();
        }
        else if (_tag == "UnityAddArbeitCount_NoHave")
        {
            csPlayerSecure.GetInstance().SetString("UnityAddState", "ArbeitCount");
            csCashItemInfoManager.GetInstance().SubItemCount("AddArbeitCountChargeCount", "1", false);
            UnityAddEnd();
        }
        else if (_tag == "ButtonActionGoldYes")
        {
            // Flags the item development popup for the house scene's Start and switches to house
            // mode before loading SceneHouse.
            csPlayerSecure.GetInstance().SetString("ShowItemDevelopState", "Y");
            csPlayerSecure.GetInstance().SetString("HouseState", "Y");
            SceneManager.LoadScene("SceneHouse");
        }
        else if(_tag == "BetteryEmpty")
        {
            mMessagePopup.gameObject.SetActive(false);
        }
        else if (_tag == "IPhone_UserCode")
        {
            mMessagePopup.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Turns auto skill on. It ticks the first on/off pair in the auto popup if that is open and
    /// enables the skill auto button on up to the first three spawned heroes. It then stores
    /// SkillAutoState "Y" and starts the AutoSkillTime countdown after one second.
    /// </summary>
    public void AutoSkillUnityAdsOn()
    {
        if (mPopupController.mAutoPopupControlelr != null)
        {
            mPopupController.mAutoPopupControlelr.mOnObjList[0].SetActive(true);
            mPopupController.mAutoPopupControlelr.mOffObjList[0].SetActive(false);
        }

        for (int i = 0; i < 3; i++)
        {
            // The count check keeps the index inside mHeroObj when fewer than three heroes exist.
            if (mEnemyCreateController != null && mEnemyCreateController.mHeroObj.Count > i)
            {
                mEnemyCreateController.mHeroObj[i].GetComponent<csHeroBase>().SkillAutobuttonActive();
            }
        }
        csPlayerSecure.GetInstance().SetString("SkillAutoState", "Y");
        Invoke("AutoSkillTime", 1.0f);
    }

    /// <summary>
    /// Counts the auto skill time down by one per second, stored as "Time_N" and starting from 1800
    /// when nothing is stored. Example: "Time_1800" becomes "Time_1799" and the next tick is
    /// scheduled. When it reaches 0, AutoSkillOff resets it to 1800 and turns auto skill off.
    /// </summary>
    void AutoSkillTime()
    {
        string mTime = csPlayerSecure.GetInstance().GetString("AutoSkillTime");
        mTime = mTime.Replace("Time_", string.Empty);
        if (mTime == string.Empty)
        {
            mTime = "1800";
        }
        int mTimeInt = int.Parse(mTime);
        mTimeInt--;

        csPlayerSecure.GetInstance().SetString("AutoSkillTime", "Time_" + mTimeInt.ToString());

        if (mTimeInt > 0)
        {
            string mAutoState = csPlayerSecure.GetInstance().GetString("SkillAutoState");
            if (mAutoState == "Y")
            {
                Invoke("AutoSkillTime", 1.0f);
            }
            else
            {
                // SkillAutoState was switched off meanwhile, so the time is reset to 1800 and the
                // chain stops without scheduling another tick.
                csPlayerSecure.GetInstance().SetString("AutoSkillTime", "Time_1800");
            }
        }
        else
        {
            AutoSkillOff();
        }
    }

    /// <summary>
    /// Passes _state to RefreshSpeedUp on each non-null spawned hero. It starts the HeroSpeedTime
    /// chain when a timed speed-up is stored, and shows the speed icon.
    /// </summary>
    public void RefreshHeroSpeedUp(bool _state)
    {
        if(mEnemyCreateController != null)
        {
            List<GameObject> mHeroList = mEnemyCreateController.mHeroObj;
            for(int i = 0 ; i < mHeroList.Count ; i ++)
            {
                if(mHeroList[i] != null)
                {
                    mHeroList[i].GetComponent<csHeroBase>().RefreshSpeedUp(_state);
                }
            }
        }

        string mSpeedState = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");
        if (mSpeedState == "Y")
        {
            string mAlwaysState = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState_Always");
            if (mAlwaysState != "Y")
            {
                // The IsInvoking check keeps a single tick chain. A permanent speed-up
                // ("HeroSpeedUpState_Always" = "Y") starts no chain.
                if (!IsInvoking("HeroSpeedTime"))
                {
                    Invoke("HeroSpeedTime", 1.0f);
                }
            }
        }

        // The icon is switched on even when _state is false, which is why HeroSpeedUpTimeOut hides
        // it after calling this method.
        if(mSpeedIcon != null)
        {
            mSpeedIcon.SetActive(true);
        }
    }

    /// <summary>
    /// Counts elapsed speed-up seconds up in HeroSpeedUpIngTime until they reach HeroSpeedUpTime,
    /// then ends the speed-up. Example: with "Time_1200" set by UnityAddEnd, the 1201st tick finds
    /// 1200 ≥ 1200 and calls HeroSpeedUpTimeOut.
    /// </summary>
    public void HeroSpeedTime()
    {
        string mTime = csPlayerSecure.GetInstance().GetString("HeroSpeedUpIngTime");

        mTime = mTime.Replace("Time_", string.Empty) ;
        if(mTime == string.Empty)
        {
            mTime = "0";
        }

        int mTimeInt = int.Parse(mTime) ;

        // HeroSpeedUpTime is parsed without an empty check, so it must hold a "Time_N" value
        // whenever this runs.
        string mEndTime = csPlayerSecure.GetInstance().GetString("HeroSpeedUpTime");
        mEndTime = mEndTime.Replace("Time_", string.Empty);
        int mEndTimeInt = int.Parse(mEndTime);

        if(mTimeInt >= mEndTimeInt)
        {
            HeroSpeedUpTimeOut();
        }
        else
        {
            mTimeInt++;
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpIngTime", "Time_" + mTimeInt.ToString());

            if(!IsInvoking("HeroSpeedTime"))
            {
                Invoke("HeroSpeedTime", 1.0f);
            }
        }
    }

    /// <summary>
    /// Clears the stored speed-up counters, the flags and EventSlot_1, and tells the heroes to drop
    /// the bonus. It then hides the icon and cancels any pending tick.
    /// </summary>
    public void HeroSpeedUpTimeOut()
    {
        csPlayerSecure.GetInstance().SetString("HeroSpeedUpIngTime", "Time_0");
        csPlayerSecure.GetInstance().SetString("HeroSpeedUpState", "N");

        csPlayerSecure.GetInstance().SetString("EventSlot_1", "N");

        csPlayerSecure.GetInstance().SetString("HeroSpeedUpTime", "Time_0");
        RefreshHeroSpeedUp(false);

        // Hidden after RefreshHeroSpeedUp, which has just switched the icon on.
        mSpeedIcon.SetActive(false);

        if (this.IsInvoking("HeroSpeedTime"))
        {
            CancelInvoke("HeroSpeedTime");
        }
    }

    /// <summary>
    /// Adds a box of class _class from map _map to storage and returns true, or shows a "full"
    /// message and returns false. An extra AddBox slot is used first when the incentive is unlocked
    /// and a slot is free. Otherwise a normal Box slot is used when boxes plus items are fewer than
    /// the opened slots.
    /// </summary>
    public bool BoxGet(GameObject _object, string _class, int _map, string _mapName, bool _noTime = false)
    {
        string mSlotCountString = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
        mSlotCountString = mSlotCountString.Replace("Count_", string.Empty);
        // An empty stored count means one extra slot.
        if (mSlotCountString == string.Empty)
        {
            mSlotCountString = "1";
        }
        int mSlotCount = int.Parse(mSlotCountString);

        int mBoxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
        string getBoxString = string.Empty;

        // Example: 2 opened AddBox slots, 1 AddBox held and GetIncentiveState_12 "Y" store the new
        // box as "AddBox".
        if (mSlotCount > mBoxCount)
        {
            string mGetListening = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
            if (mGetListening == "Y")
            {
                getBoxString = "AddBox";
            }
        }

        if (getBoxString == string.Empty)
        {
            string mSlotString = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
            mSlotString = mSlotString.Replace("Count_", string.Empty);
            // This count is parsed without an empty check, so OpenHeroItemButtonSlotCount must
            // already hold "Count_N".
            int mSlotCountInt = int.Parse(mSlotString);
            int mBoxCountInt = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
            int mItemCountInt = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));

            // Example: 6 slots with 3 boxes and 2 items leave room, so the box goes to "Box"; 3
            // boxes and 3 items fill all 6 slots.
            if (mSlotCountInt > (mBoxCountInt + mItemCountInt))
            {
                getBoxString = "Box";
            }
        }

        if(getBoxString != string.Empty)
        {
            Debug.Log("BoxGet");
            if (_object != null)
            {
                // Passing null skips the pick-up animation, as ButtonActionTestBoxGet does.
                _object.GetComponent<csChestButtonSetting>().mAnim.SetTrigger("Get");
            }

            // SettingImage returns the bottom image, the top image and the key suffix, in that
            // order.
            List<string> mImageStringList = SettingImage(_class);

            Dictionary<string, string> mNewBoxInfoDic = new Dictionary<string, string>();
            // Example: map 3 and class "A" give the key "Box_3_3", with top "box_B_2" and bottom
            // "box_B_1".
            mNewBoxInfoDic.Add("Key", "Box_" + _map.ToString() + mImageStringList[2]);
            mNewBoxInfoDic.Add("Top", mImageStringList[1]);
            mNewBoxInfoDic.Add("Bottom", mImageStringList[0]);

            // New boxes start unopened. StartServerTime is replaced below when auto opening is on
            // and server time is known.
            mNewBoxInfoDic.Add("StartServerTime", "0");
            mNewBoxInfoDic.Add("OpenIngTime", "0");
            mNewBoxInfoDic.Add("OpenBoxPushIndex", "100");

            if (!_noTime)
            {
                Debug.Log("Box Time Setting");
                // With Item_10 owned there is a chance of EndTime "0". The chance in percent is
                // Value + (level - 1) × Value_Add; for Value 5, Value_Add 1 and level 3 it is 7,
                // so a roll in 0..100 of 7 or less gives "0".
                string mPlusItemCountString = csCashItemInfoManager.GetInstance().GetItemCount("Item_10_Level");
                if (mPlusItemCountString != "0")
                {
                    int mPlusItemCountInt = int.Parse(mPlusItemCountString);
                    float mValue = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_10", "Value"));
                    float mValueAdd = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_10", "Value_Add"));
                    mValue += (mPlusItemCountInt - 1) * mValueAdd;

                    float mValueRandom = UnityEngine.Random.Range(0f, 100f);

                    if (mValueRandom <= mValue)
                    {
                        mNewBoxInfoDic.Add("EndTime", "0");
                    }
                    else
                    {
                        // EndTime by class: C 60, B 300, A 1800, S 6000, and SS, W, X, XX and Y
                        // 7200. A class outside this list adds no EndTime entry.
                        if (_class == "C")
                        {
                            mNewBoxInfoDic.Add("EndTime", "60");
                        }
                        else if (_class == "B")
                        {
                            mNewBoxInfoDic.Add("EndTime", "300");
                        }
                        else if (_class == "A")
                        {
                            mNewBoxInfoDic.Add("EndTime", "1800");
                        }
                        else if (_class == "S")
                        {
                            mNewBoxInfoDic.Add("EndTime", "6000");
                        }
                        else if (_class == "SS")
                        {
                            mNewBoxInfoDic.Add("EndTime", "7200");
                        }
                        else if (_class == "W")
                        {
                            mNewBoxInfoDic.Add("EndTime", "7200");
                        }
                        else if (_class == "X")
                        {
                            mNewBoxInfoDic.Add("EndTime", "7200");
                        }
                        else if (_class == "XX")
                        {
                            mNewBoxInfoDic.Add("EndTime", "7200");
                        }
                        else if (_class == "Y")
                        {
                            mNewBoxInfoDic.Add("EndTime", "7200");
                        }
                    }
                }
                else
                {
                    if (_class == "C")
                    {
                        mNewBoxInfoDic.Add("EndTime", "60");
                    }
                    else if (_class == "B")
                    {
                        mNewBoxInfoDic.Add("EndTime", "300");
                    }
                    else if (_class == "A")
                    {
                        mNewBoxInfoDic.Add("EndTime", "1800");
                    }
                    else if (_class == "S")
                    {
                        mNewBoxInfoDic.Add("EndTime", "6000");
                    }
                    else if (_class == "SS")
                    {
                        mNewBoxInfoDic.Add("EndTime", "7200");
                    }
                    else if (_class == "W")
                    {
                        mNewBoxInfoDic.Add("EndTime", "7200");
                    }
                    else if (_class == "X")
                    {
                        mNewBoxInfoDic.Add("EndTime", "7200");
                    }
                    else if (_class == "XX")
                    {
                        mNewBoxInfoDic.Add("EndTime", "7200");
                    }
                    else if (_class == "Y")
                    {
                        mNewBoxInfoDic.Add("EndTime", "7200");
                    }
                }
            }
            else
            {
                // _noTime forces EndTime "0".
                mNewBoxInfoDic.Add("EndTime", "0");
            }
            Debug.Log("BoxTimeSetting End");
            string mBoxAutoOpenState = csPlayerSecure.GetInstance().GetString("BoxAutoOpenState");
            // With auto opening on, the box is stored already opening and stamped with the current
            // server time when that is above 0. Otherwise it waits as "Ready".
            if (mBoxAutoOpenState == "Y")
            {
                mNewBoxInfoDic.Add("OpenState", "Ing");
                int mTime = csTimerCheckedUtill.GetInstance().GetTime();
                if(mTime > 0)
                {
                    mNewBoxInfoDic["StartServerTime"] = mTime.ToString();
                }
            }
            else
            {
                mNewBoxInfoDic.Add("OpenState", "Ready");
            }
            mNewBoxInfoDic.Add("Name", _mapName);
            mNewBoxInfoDic.Add("Class", _class);
            
            // getBoxString picks which list holds the box, "AddBox" or "Box".
            csGameInfoController.GetInstance().AddItemInfo(getBoxString, mNewBoxInfoDic, false);
            
            if (mItemButtonController != null)
            {
                mItemButtonController.RefreshList();
            }

            // The new mark on the item tab appears only when mBottomTapController's selected index
            // is not 1.
            if (mBottomTapController.mSelectIndex != 1)
            {
                if (mTapItemNewObj != null)
                {
                    mTapItemNewObj.SetActive(true);
                }
            }
            Debug.Log("BoxGet End");
            return true;
        }
        else
        {
            ShowSysMessage(LO.UILabelString("Text_1_122"));
            return false;
        }
    }

    /// <summary>
    /// Maps a box class to [bottom image, top image, key suffix]. C uses the D images, B the C
    /// images, and so on one letter down; W, X and XX use their own images. Y reuses the W images
    /// with suffix "_7". An unknown class returns an empty list.
    /// </summary>
    private List<string> SettingImage(string _class)
    {
        List<string> mImageStringList = new List<string>();

        if (_class == "C")
        {
            mImageStringList.Add("box_D_1");
            mImageStringList.Add("box_D_2");
            mImageStringList.Add("_1");
        }
        else if (_class == "B")
        {
            mImageStringList.Add("box_C_1");
            mImageStringList.Add("box_C_2");
            mImageStringList.Add("_2");
        }
        else if (_class == "A")
        {
            mImageStringList.Add("box_B_1");
            mImageStringList.Add("box_B_2");
            mImageStringList.Add("_3");
        }
        else if (_class == "S")
        {
            mImageStringList.Add("box_A_1");
            mImageStringList.Add("box_A_2");
            mImageStringList.Add("_4");
        }
        else if (_class == "SS")
        {
            mImageStringList.Add("box_S_1");
            mImageStringList.Add("box_S_2");
            mImageStringList.Add("_5");
        }
        else if (_class == "W")
        {
            mImageStringList.Add("box_W_1");
            mImageStringList.Add("box_W_2");
            mImageStringList.Add("_5");
        }
        else if (_class == "X")
        {
            mImageStringList.Add("box_X_1");
            mImageStringList.Add("box_X_2");
            mImageStringList.Add("_5");
        }
        else if (_class == "XX")
        {
            mImageStringList.Add("box_XX_1");
            mImageStringList.Add("box_XX_2");
            mImageStringList.Add("_6");
        }
        else if (_class == "Y")
        {
            mImageStringList.Add("box_W_1");
            mImageStringList.Add("box_W_2");
            mImageStringList.Add("_7");
        }
        return mImageStringList;
    }

    public void EnemyDie(GameObject _object)
    {
        mEnemyCreateController.EnemyDie(_object);
    }

    /// <summary>
    /// Routes a dead hero to the dragon map list, the enemy controller or the wanted controller,
    /// then refreshes the buttons. Outside wanted mode it opens the all-dead popup when every
    /// stored hero is "Die". The wanted check reads the stored flag rather than mWantedState.
    /// </summary>
    public void HeroDie(GameObject _obj)
    {
        string mWantedString = csPlayerSecure.GetInstance().GetString("WantedState");
        if (mIsDragon)
        {
            mHeroButtonController.mDragonMapController.mHeroList.Remove(_obj);
        }
        else if (mWantedString != "Y")
        {
            mEnemyCreateController.HeroDie(_obj);
        }
        else
        {
            mWantedController.HeroDie(_obj);
        }

        mHeroButtonController.RefreshList(false);

        if (mWantedString != "Y")
        {
            bool mIsAllDie = false;
            List<Dictionary<string, string>> mHeroList = csPlayerInfoManager.GetInstance().GetHeroInfo();
            // The flag ends true only if every entry is "Die". A living hero breaks out with
            // false, and an empty list leaves it false.
            for (int i = 0; i < mHeroList.Count; i++)
            {
                if (mHeroList[i]["BattleState"] == "Die")
                {
                    mIsAllDie = true;
                }
                else
                {
                    mIsAllDie = false;
                    break;
                }
            }
            
            // No popup during a devil stage; a null enemy controller counts as not being in one.
            if (mIsAllDie && (mEnemyCreateController == null || !mEnemyCreateController.mIsDavilStage))
            {
                mPopupController.AllDiePopupCreate();
            }
        }
    }

    /// <summary>
    /// Respawns through the hero buttons by index up to the stored hero count, so mListButton must
    /// hold at least that many entries.
    /// </summary>
    public void AllHeroRespawn()
    {
        int mCount = csPlayerInfoManager.GetInstance().GetHeroCount();
        for(int i = 0 ; i < mCount ; i ++)
        {
            mHeroButtonController.mListButton[i].AllRespawn();
        }
        mHeroButtonController.RefreshList(false);
    }

    /// <summary>
    /// Opens the gold box upgrade popup on maps below 7 and otherwise shows a message. Nothing
    /// happens without an enemy controller.
    /// </summary>
    public void ButtonActionGoldPlus()
    {
        if(mEnemyCreateController != null)
        {
            if (mEnemyCreateController.mMapNumber < 7)
            {
                mPopupController.GoldBoxUpgradePopupCreate();
            }
            else
            {
                ShowSysMessage(LO.UILabelString("Text_1_259"));
            }
        }
    }

    public void ButtonActionGemPlus()
    {
        ButtonActionShowShop();
    }

    /// <summary>
    /// Opens the honor reward ad popup except on stages 7 and 12; with no enemy controller the
    /// stage counts as 0 and the popup opens. The remaining honor ads come from
    /// "UnityAddHonorCount", default 3, and are shown as "(n / 3 )".
    /// </summary>
    public void ButtonActionHonorPlus()
    {
        int mStage = 0;

        if(mEnemyCreateController != null)
        {
            mStage = mEnemyCreateController.mMapNumber;
        }

        if(mStage != 7 && mStage != 12)
        {
            this.mPopupState = true;

            GameObject mPopupObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/AddGetPanel", string.Empty);
            mPopupObj.transform.parent = mAnchor_Center;
            mPopupObj.transform.localScale = new Vector3(1f, 1f, 1f);
            mPopupObj.transform.position = Vector3.zero;


            string mCount = csPlayerSecure.GetInstance().GetString("UnityAddHonorCount");
            mCount = mCount.Replace("Count_", string.Empty);
            if (mCount == string.Empty)
            {
                mCount = "3";
            }

            int mCountInt = int.Parse(mCount);

            string mDescription = LO.UILabelString("Text_1_193");
            mDescription = mDescription.Replace("[VALUE]", LO.UILabelString("Text_1_211"));
            mCount = LO.UILabelString("Text_1_60") + " (" + mCount + " / 3 )";
            mPopupController.mAddGetGoldPopup = mPopupObj.GetComponent<csUnityAddGetItemPopup>();

            string mButtonString = LO.UILabelString("Text_1_224");

            // The last ShowPopup argument is true whenever the count is 0 or less. When an ad is
            // ready, "UnityAddHonorYes" plays it. When none is ready but count remains,
            // "UnityAddHonorYes_NoHave" grants honor without an ad.
            bool mEnable = csSolrofenInAppManager.GetInstance().GetEnableReadyUnityAD();
            if (mEnable)
            {
                if (mCountInt <= 0)
                {
                    mPopupObj.GetComponent<csUnityAddGetItemPopup>().ShowPopup(this, mDescription, mButtonString, "Ui_Icon_Badge", mCount, "UnityAddHonorYes", "UnityAddHonorNo", "50 ~ 300", true);
                }
                else
                {
                    mPopupObj.GetComponent<csUnityAddGetItemPopup>().ShowPopup(this, mDescription, mButtonString, "Ui_Icon_Badge", mCount, "UnityAddHonorYes", "UnityAddHonorNo", "50 ~ 300", false);
                }
            }
            else
            {
                if (mCountInt > 0)
                {
                    mPopupObj.GetComponent<csUnityAddGetItemPopup>().ShowPopup(this, mDescription, mButtonString, "Ui_Icon_Badge", mCount, "UnityAddHonorYes_NoHave", "UnityAddHonorNo", "50 ~ 300", false);
                }
                else
                {
                    mPopupObj.GetComponent<csUnityAddGetItemPopup>().ShowPopup(this, mDescription, mButtonString, "Ui_Icon_Badge", mCount, "UnityAddHonorYes", "UnityAddHonorNo", "50 ~ 300", true);
                }
            }
        }
        else
        {
            ShowSysMessage(LO.UILabelString("Text_1_384"));
        }
    }

    public void ButtonActionEventPopup()
    {
        mPopupController.EventPopupCreate();
    }

    /// <summary>
    /// Pays out the reward named by UnityAddState after an ad or a "_NoHave" choice. It first
    /// requests server time and sets UnityAdsViewState to "N". It then handles gold, honor, box
    /// opening, respawns, auto skill, part-time work count or hero speed-up. An unknown reason does
    /// nothing beyond those two first steps.
    /// </summary>
    public void UnityAddEnd()
    {
        csTimerCheckedUtill.GetInstance().GetServerTime();
        string mAddName = csPlayerSecure.GetInstance().GetString("UnityAddState");
        csPlayerSecure.GetInstance().SetString("UnityAdsViewState", "N");

        if (mAddName == "Gold")
        {
            // Gold ads count down from a default of 5. The count is lowered before the reward, so
            // the first gold ad shows "( 4 / 5 )".
            string mCount = csPlayerSecure.GetInstance().GetString("UnityAddGoldCount");
            mCount = mCount.Replace("Count_", string.Empty);
            if (mCount == string.Empty)
            {
                mCount = "5";
            }

            int mCountInt = int.Parse(mCount);
            mCountInt--;

            csPlayerSecure.GetInstance().SetString("UnityAddGoldCount", "Count_" + mCountInt.ToString());

            // Random.Range with ints excludes the upper bound, so gold is 1000 to 4000 inclusive.
            int mGold = UnityEngine.Random.Range(1000, 4001);

            GameObject mPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DailyDiaPanel", string.Empty);
            mPopup.transform.parent = mAnchor_Center;
            mPopup.transform.localScale = new Vector3(1f, 1f, 1f);
            mPopup.transform.position = Vector3.zero;

            mPopup.GetComponent<csGoodsGetPopup>().SettingPopup(LO.UILabelString("Text_1_194"), LO.UILabelString("Text_1_195") + "   :", "( " + mCountInt.ToString() + " / 5 )", LO.UILabelString("Text_1_196") + "   :", mGold.ToString(), "Ui_Icon_Gold");

            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", mGold.ToString(), false);
            RefreshCharge();
        }
        else if(mAddName == "Honor")
        {
            string mCount = csPlayerSecure.GetInstance().GetString("UnityAddHonorCount");
            mCount = mCount.Replace("Count_", string.Empty);
            if (mCount == string.Empty)
            {
                mCount = "3";
            }

            int mCountInt = int.Parse(mCount);
            mCountInt--;

            csPlayerSecure.GetInstance().SetString("UnityAddHonorCount", "Count_" + mCountInt.ToString());

            // Honor is 50 to 300 inclusive; the count starts at 3 and the popup shows what is
            // left.
            int mHonor = UnityEngine.Random.Range(50, 301);

            GameObject mPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DailyDiaPanel", string.Empty);
            mPopup.transform.parent = mAnchor_Center;
            mPopup.transform.localScale = new Vector3(1f, 1f, 1f);
            mPopup.transform.position = Vector3.zero;

            mPopup.GetComponent<csGoodsGetPopup>().SettingPopup(LO.UILabelString("Text_1_197"), LO.UILabelString("Text_1_195") + "   :", "( " + mCountInt.ToString() + " / 3 )", LO.UILabelString("Text_1_198") + "   :", mHonor.ToString(), "Ui_Icon_Badge");

            csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", mHonor.ToString(), false);
            RefreshCharge();
        }
        else if(mAddName == "BoxOpen")
        {
            // Box opening ads count down from 10. The box index and whether it sits in the Box
            // list or the AddBox popup were stored earlier under UnityAddBoxOpenListIndex and
            // UnityAddBoxType. The index is parsed with no empty check.
            string mCount = csPlayerSecure.GetInstance().GetString("UnityAddBoxOpenCount");
            mCount = mCount.Replace("Count_", string.Empty);
            if (mCount == string.Empty)
            {
                mCount = "10";
            }

            int mCountInt = int.Parse(mCount);
            mCountInt--;

            csPlayerSecure.GetInstance().SetString("UnityAddBoxOpenCount", "Count_" + mCountInt.ToString());

            string mIndex = csPlayerSecure.GetInstance().GetString("UnityAddBoxOpenListIndex");
            mIndex = mIndex.Replace("Index_", string.Empty);
            int mIndexInt = int.Parse(mIndex);

            string mType = csPlayerSecure.GetInstance().GetString("UnityAddBoxType");
            if(mType == "Box")
            {
                mItemButtonController.mListButton[mIndexInt].UnityAddEnd();
            }
            else if (mType == "AddBox")
            {
                csAddBoxPopupController mPopupController = this.mPopupController.mAddBoxPopupController;
                if(mPopupController != null)
                {
                    mPopupController.mListButton[mIndexInt].UnityAddEnd();
                }
            }
        }
        else if (mAddName == "AllRespawn")
        {
            AllHeroRespawn();
        }
        else if (mAddName == "Skill")
        {
            mAutoSkillOn.SetActive(true);
            mAutoSkillOff.SetActive(false);
            AutoSkillUnityAdsOn();
        }
        else if (mAddName == "Respawn")
        {
            // Respawns the single hero whose button index was stored under UnityAddRespawnIndex.
            string mIndex = csPlayerSecure.GetInstance().GetString("UnityAddRespawnIndex");
            mIndex = mIndex.Replace("Index_", string.Empty);
            int mIndexInt = int.Parse(mIndex);
            mHeroButtonController.mListButton[mIndexInt].AllRespawn();
        }
        else if (mAddName == "ArbeitCount")
        {
            // Copies the stored ArbeitChargeCount into "Arbeit_Count_" + ArbeitChargeIndex. It
            // then refreshes the village list if open, and the arbeit controller with the house
            // heroes.
            string mIndex = csPlayerSecure.GetInstance().GetString("ArbeitChargeIndex");
            mIndex = mIndex.Replace("Index_", string.Empty);

            string mCount = csPlayerSecure.GetInstance().GetString("ArbeitChargeCount");
            mCount = mCount.Replace("Count_", string.Empty);

            csCashItemInfoManager.GetInstance().SetItemCount("Arbeit_Count_" + mIndex, mCount);
            if (mPopupController.mVillageController != null)
            {
                mPopupController.mVillageController.RefreshList();
            }
            mArbeitController.RefreshArbeit(mHouseController.mHouseHeroList);
        }
        else if (mAddName == "HeroSpeedUp")
        {
            // Starts a 1200-tick hero speed-up and marks EventSlot_1; HeroSpeedUpTimeOut clears
            // both when the time runs out.
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpState", "Y");

            csPlayerSecure.GetInstance().SetString("HeroSpeedUpTime", "Time_1200");
            this.RefreshHeroSpeedUp(true);

            csPlayerSecure.GetInstance().SetString("EventSlot_1", "Y");

            if (mPopupController.mShopController != null)
            {
                mPopupController.mShopController.mEventPopupController.RefreshList();
            }

            // Index 1 of the auto popup's on/off lists is the speed-up pair, and index 0 is the
            // auto skill pair used in AutoSkillUnityAdsOn.
            if (mPopupController.mAutoPopupControlelr != null)
            {
                mPopupController.mAutoPopupControlelr.mOnObjList[1].SetActive(true);
                mPopupController.mAutoPopupControlelr.mOffObjList[1].SetActive(false);
            }
        }
    }

    public void ButtonActionShowOptionPopup()
    {
        mPopupController.OptionPopupCreate();
    }

    public void ButtonActionShowQuestPopup()
    {
        mPopupController.QuestPopupCreate() ;
    }

    public void ButtonActionShowItemDevelop()
    {
        mPopupController.ItemDevelopPopupCreate();
    }

    public void ButtonActionShowArbeit()
    {
        mPopupController.ArbeitPopupCreate();
    }

    /// <summary>
    /// Loads SceneBattle asynchronously, yielding once per frame until done. It runs only when
    /// started as a coroutine.
    /// </summary>
    IEnumerator LoadBattleScene()
    {
        AsyncOperation async = Application.LoadLevelAsync("SceneBattle");
        while(!async.isDone)
        {
            yield return true;
        }
    }

    /// <summary>
    /// Loads SceneBattle synchronously through the older Application API.
    /// </summary>
    public void MovePlayScene()
    {
        Application.LoadLevel("SceneBattle");
    }

    /// <summary>
    /// Sets the TnkAd user name to the unique key and queries points, naming "TNKReceiveHandler" as
    /// the receiver.
    /// </summary>
    public void OnApplicationFocus()
    {
        string mUniqueKey = csStringUtill.GetUniqueKey();
        TnkAd.Plugin.Instance.setUserName(mUniqueKey);
        TnkAd.Plugin.Instance.queryPoint("TNKReceiveHandler");
    }

    public void UnderCoverOff()
    {
        mUnderBlackCover.SetActive(false);
    }

    /// <summary>
    /// Recomputes item bonuses for the heroes currently spawned by the enemy controller.
    /// </summary>
    public void HeroItemRefresh()
    {
        if (mEnemyCreateController != null)
        {
            List<GameObject> mHeroList = mEnemyCreateController.mHeroObj;
            ItemValueAdd(mHeroList);
        }
    }

    /// <summary>
    /// Rebuilds the bonus fields on each spawned hero from the owned item list. It resets the
    /// hero's added values, turns each item's level into a value and adds it to the field for that
    /// item number. It then combines damage reductions and lets the hero apply the HP, speed and
    /// money bonuses. Because values are reset first, calling this again does not stack bonuses.
    /// </summary>
    void ItemValueAdd(List<GameObject> _hero)
    {
        List<Dictionary<string, string>> mItemState = csGameInfoController.GetInstance().GetItemTypeList("Item");
        for (int i = 0; i < _hero.Count; i++)
        {
            if (_hero.Count > i)
            {
                if (_hero[i] != null)
                {
                    _hero[i].GetComponent<csHeroBase>().ResetAddValue();
                    int mIndex = _hero[i].GetComponent<csHeroBase>().mIndex;
                    // mIndex on csHeroBase selects the stored hero data, and its Key selects the
                    // XML row.
                    Dictionary<string, string> mHeroDic = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex);
                    Dictionary<string, string> mHeroXmlDic = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroDic["Key"]);
                    List<float> mAllItemPercentTempValue = new List<float>();

                    for (int j = 0; j < mItemState.Count; j++)
                    {
                        Dictionary<string, string> mDataDic = csGameInfoController.GetInstance().GetItemXmlInfo("Item", mItemState[j]["Key"]);
                        // The item value is Value + (level - 1) × ValueAdd; for example, Value 10,
                        // ValueAdd 2 and level 4 give 16.
                        int mItemLevel = int.Parse(mItemState[j]["Level"]);
                        float mItemValue = float.Parse(mDataDic["Value"]);
                        float mItemValueAdd = float.Parse(mDataDic["ValueAdd"]);
                        // The item number is the key without "Item_Type_", so "Item_Type_34" is
                        // 34.
                        int mItemKeyInt = int.Parse(mItemState[j]["Key"].Replace("Item_Type_", string.Empty));

                        if (mItemLevel > 1)
                        {
                            mItemValueAdd *= (mItemLevel - 1);
                            mItemValue += mItemValueAdd;
                        }

                        // Numbers outside this list are percentages: 16 becomes 0.16 and is
                        // rounded up to the hundredth. Listed numbers keep their raw value.
                        if (mItemKeyInt != 7 && mItemKeyInt != 8 && mItemKeyInt != 9 && mItemKeyInt != 52 && mItemKeyInt != 53 &&
                                mItemKeyInt != 54 && mItemKeyInt != 43 && mItemKeyInt != 44 && mItemKeyInt != 45 && mItemKeyInt != 70 && 
                                mItemKeyInt != 71 && mItemKeyInt != 72 && mItemKeyInt != 16 && mItemKeyInt != 17 && mItemKeyInt != 18 && mItemKeyInt != 84 &&
                                mItemKeyInt != 86 && mItemKeyInt != 97 && mItemKeyInt != 102)
                        {
                            mItemValue *= 0.01f;
                            mItemValue = Mathf.Ceil(mItemValue / 0.01f) * 0.01f;
                        }

                        // Numbers map to bonus fields in groups. 1–3 and 98 add attack, 4–6 and
                        // 101 critical value, 7–9 and 102 critical chance, and 10–12 and 99 HP;
                        // the ranges below go to heal, skill, boss, speed and max-gold attack.
                        // Numbers 25–27 match no branch in this chain.
                        if (mItemKeyInt == 1 || mItemKeyInt == 2 || mItemKeyInt == 3 || mItemKeyInt == 98)
                        {
                            _hero[i].GetComponent<csHeroBase>().mAllAttAdd += mItemValue;
                        }
                        else if (mItemKeyInt == 4 || mItemKeyInt == 5 || mItemKeyInt == 6 || mItemKeyInt == 101)
                        {
                            _hero[i].GetComponent<csHeroBase>().mAllCriValueAdd += mItemValue;
                        }
                        else if (mItemKeyInt == 7 || mItemKeyInt == 8 || mItemKeyInt == 9 || mItemKeyInt == 102)
                        {
                            _hero[i].GetComponent<csHeroBase>().mAllCriAdd += mItemValue;
                        }
                        else if (mItemKeyInt == 10 || mItemKeyInt == 11 || mItemKeyInt == 12 || mItemKeyInt == 99)
                        {
                            _hero[i].GetComponent<csHeroBase>().mAllHpAdd += mItemValue;
                        }
                        else if (mItemKeyInt >= 13 && mItemKeyInt <= 15)
                        {
                            _hero[i].GetComponent<csHeroBase>().mAllHealAdd += mItemValue;
                        }
                        else if (mItemKeyInt >= 16 && mItemKeyInt <= 18)
                        {
                            _hero[i].GetComponent<csHeroBase>().mAllSkillPerAdd += mItemValue;
                        }
                        else if (mItemKeyInt >= 19 && mItemKeyInt <= 21)
                        {
                            _hero[i].GetComponent<csHeroBase>().mAllBossAttAdd += mItemValue;
                        }
                        else if (mItemKeyInt >= 22 && mItemKeyInt <= 24)
                        {
                            _hero[i].GetComponent<csHeroBase>().mAllSpeedAdd += mItemValue;
                        }
                        else if (mItemKeyInt >= 28 && mItemKeyInt <= 30)
                        {
                            _hero[i].GetComponent<csHeroBase>().mAllSpeedAdd += mItemValue;
                        }
                        else if (mItemKeyInt >= 31 && mItemKeyInt <= 33)
                        {
                            _hero[i].GetComponent<csHeroBase>().mAllGoldMaxAttAdd += mItemValue;
                        }
                        else if (mItemKeyInt >= 34 && mItemKeyInt <= 36)
                        {
                            // Items 34–36 are not added here; they are gathered and combined after
                            // the loop.
                            mAllItemPercentTempValue.Add(mItemValue);
                        }
                        else if (mItemKeyInt == 83)
                        {
                            _hero[i].GetComponent<csHeroBase>().mGetGoldAdd += mItemValue;
                        }
                        else if (mItemKeyInt == 90)
                        {
                            _hero[i].GetComponent<csHeroBase>().mGoldMaxMoveSpeed = true;
                        }
                        else if (mItemKeyInt == 91)
                        {
                            _hero[i].GetComponent<csHeroBase>().mLightSwordAuraAdd += mItemValue;
                        }
                        else if (mItemKeyInt == 92)
                        {
                            _hero[i].GetComponent<csHeroBase>().mAgainSwordAuraAdd += mItemValue;
                        }
                        else if (mItemKeyInt == 93)
                        {
                            _hero[i].GetComponent<csHeroBase>().mDarkThunderAdd += mItemValue;
                        }
                        else if (mItemKeyInt == 94)
                        {
                            _hero[i].GetComponent<csHeroBase>().mHellBoomAdd += mItemValue;
                        }
                        else if (mItemKeyInt == 95)
                        {
                            _hero[i].GetComponent<csHeroBase>().mMeteorAdd += mItemValue;
                        }
                        else if (mItemKeyInt == 96)
                        {
                            _hero[i].GetComponent<csHeroBase>().mDarkSwordAuraAdd += mItemValue;
                        }
                        else if (mItemKeyInt == 97)
                        {
                            _hero[i].GetComponent<csHeroBase>().mArrowPassAdd += mItemValue;
                        }
                        else if(mItemKeyInt == 100)
                        {
                            // Item 100 affects only heroes whose mHeroType is "Angel".
                            if(_hero[i].GetComponent<csHeroBase>().mHeroType == "Angel")
                            {
                                _hero[i].GetComponent<csHeroBase>().mAngelSkillOff = true;
                                _hero[i].GetComponent<csHeroBase>().mAngelSkillOffValue += mItemValue;
                            }
                        }

                        // These checks run for every item, in addition to the chain above, and
                        // depend on the stored Class and AttackType.
                        if (mHeroDic["Class"] == "S" && mItemKeyInt == 85)
                        {
                            _hero[i].GetComponent<csHeroBase>().mAllAttAdd += mItemValue;
                        }

                        if (mHeroDic["AttackType"] == "Long" && mItemKeyInt == 86)
                        {
                            _hero[i].GetComponent<csHeroBase>().mRange += mItemValue;
                        }

                        if (mHeroDic["AttackType"] == "Sturn" && mItemKeyInt == 84)
                        {
                            _hero[i].GetComponent<csHeroBase>().mStunPerAdd += mItemValue;
                        }

                        if (mHeroDic["AttackType"] == "Short" && mItemKeyInt == 88)
                        {
                            _hero[i].GetComponent<csHeroBase>().mSwordSplashDamage = true;
                        }

                        if (mHeroDic["AttackType"] == "Magic" && mItemKeyInt == 89)
                        {
                            _hero[i].GetComponent<csHeroBase>().mMagicSplashDamage = true;
                        }

                        // The XML Type_kr value selects which three-number ranges apply. For
                        // example, 37–39 reach only heroes of the first type listed here, and
                        // 46–48 only the second.
                        if (mHeroXmlDic["Type_kr"] == "만능형")
                        {
                            if (mItemKeyInt >= 37 && mItemKeyInt <= 39)
                            {
                                _hero[i].GetComponent<csHeroBase>().mAllAttAdd += mItemValue;
                            }
                            if (mItemKeyInt >= 40 && mItemKeyInt <= 42)
                            {
                                _hero[i].GetComponent<csHeroBase>().mAllCriValueAdd += mItemValue;
                            }
                            if (mItemKeyInt >= 43 && mItemKeyInt <= 45)
                            {
                                _hero[i].GetComponent<csHeroBase>().mAllCriAdd += mItemValue;
                            }
                        }
                        else if (mHeroXmlDic["Type_kr"] == "공격형")
                        {
                            if (mItemKeyInt >= 46 && mItemKeyInt <= 48)
                            {
                                _hero[i].GetComponent<csHeroBase>().mAllAttAdd += mItemValue;
                            }
                            if (mItemKeyInt >= 49 && mItemKeyInt <= 51)
                            {
                                _hero[i].GetComponent<csHeroBase>().mAllCriValueAdd += mItemValue;
                            }
                            if (mItemKeyInt >= 52 && mItemKeyInt <= 54)
                            {
                                _hero[i].GetComponent<csHeroBase>().mAllCriAdd += mItemValue;
                            }

                        }
                        else if (mHeroXmlDic["Type_kr"] == "방어형")
                        {
                            if (mItemKeyInt >= 55 && mItemKeyInt <= 57)
                            {
                                _hero[i].GetComponent<csHeroBase>().mAllAttAdd += mItemValue;
                            }
                            if (mItemKeyInt >= 58 && mItemKeyInt <= 60)
                            {
                                _hero[i].GetComponent<csHeroBase>().mAllHpAdd += mItemValue;
                            }
                            if (mItemKeyInt >= 61 && mItemKeyInt <= 63)
                            {
                                _hero[i].GetComponent<csHeroBase>().mAllHealAdd += mItemValue;
                            }
                        }
                        else if (mHeroXmlDic["Type_kr"] == "회복형")
                        {
                            if (mItemKeyInt >= 64 && mItemKeyInt <= 66)
                            {
                                _hero[i].GetComponent<csHeroBase>().mAllAttAdd += mItemValue;
                            }
                            if (mItemKeyInt >= 67 && mItemKeyInt <= 69)
                            {
                                _hero[i].GetComponent<csHeroBase>().mHealerHealAdd += mItemValue;
                            }
                            if (mItemKeyInt >= 70 && mItemKeyInt <= 72)
                            {
                                _hero[i].GetComponent<csHeroBase>().mAllCriAdd += mItemValue;
                            }
                        }
                        else if (mHeroXmlDic["Type_kr"] == "부자형")
                        {
                            if (mItemKeyInt >= 73 && mItemKeyInt <= 75)
                            {
                                _hero[i].GetComponent<csHeroBase>().mRichMoneyAdd += mItemValue;
                            }
                            if (mItemKeyInt >= 76 && mItemKeyInt <= 78)
                            {
                                _hero[i].GetComponent<csHeroBase>().mAllHpAdd += mItemValue;
                            }
                            if (mItemKeyInt >= 79 && mItemKeyInt <= 81)
                            {
                                _hero[i].GetComponent<csHeroBase>().mAllHealAdd += mItemValue;
                            }
                        }
                    }

                    // Reductions are combined as 1 - Π(1 - v): 0.10 and 0.20 give 1 - 0.9 × 0.8 =
                    // 0.28, not 0.30.
                    if(mAllItemPercentTempValue.Count > 0)
                    {
                        float mTempFloat = 0;
                        for(int t = 0 ; t < mAllItemPercentTempValue.Count ; t++)
                        {
                            float mFloat = (1 - mAllItemPercentTempValue[t]);
                            if(mTempFloat == 0)//처음일경우
                            {
                                mTempFloat = mFloat;
                            }
                            else
                            {
                                mTempFloat *= mFloat;
                            }
                        }
                        mTempFloat = 1 - mTempFloat;
                        _hero[i].GetComponent<csHeroBase>().mAllHitDamageSub = mTempFloat;
                    }
                    // The hero applies the collected HP, speed and money bonuses.
                    _hero[i].GetComponent<csHeroBase>().HeroHpItemAdd();
                    _hero[i].GetComponent<csHeroBase>().HeroMoveSpeedAdd();
                    _hero[i].GetComponent<csHeroBase>().HeroAttSpeedAdd();
                    _hero[i].GetComponent<csHeroBase>().HeroMoneyAdd();

                    _hero[i].GetComponent<csHeroBase>().HeroMoveSpeedAdd();
                    _hero[i].GetComponent<csHeroBase>().HeroAttSpeedAdd();
                }
            }
        }
    }

    public void ButtonActionShowShop()
    {
        mPopupController.ShopPopupCreate();
    }

    /// <summary>
    /// Fills the gold label as "current/max" with colour tags: one colour below the cap and another
    /// at or above it. It sets the gem and honor labels from the stored counts and refreshes an
    /// open shop.
    /// </summary>
    public void RefreshCharge()
    {
        int mMaxGold = GoldMaxValue();

        int mCurrentGold = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold"));
        if (mCurrentGold < mMaxGold)
        {
            mGoldLabel.text = "[FEEBBDFF]" + mCurrentGold.ToString();
        }
        else if (mCurrentGold >= mMaxGold)
        {
            mGoldLabel.text = "[FF4F16FF]" + mCurrentGold.ToString();
        }
        // GetGoldOne parses this exact format back, so both must change together.
        mGoldLabel.text += "[-][BBAE8BB8]/" + mMaxGold.ToString();
        mGemLabel.text    = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
        mHonorLabel.text  = csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");

        if(mPopupController.mShopController != null)
        {
            mPopupController.mShopController.RefreshCharge(false);
        }
    }

    /// <summary>
    /// Adds to the pending gold and starts a GetGoldOne chain only when none is pending, so several
    /// calls share one animation.
    /// </summary>
    public void GetGoldInvoke(int _get)
    {
        mGetGold += _get;
        if (!this.IsInvoking("GetGoldOne"))
        {
            Invoke("GetGoldOne", 0.02f);
        }
    }

    /// <summary>
    /// Counts the gold label up by 50 while more than 100 is pending, by 3 above 40, and otherwise
    /// by 1, one step every 0.02 seconds. Example: 130 pending becomes 80 after one step, then
    /// drops by 3 until 38, then by 1 to 0. The value is read back from the label text, not from
    /// the stored gold.
    /// </summary>
    void GetGoldOne()
    {
        int mMaxGold        =  GoldMaxValue();

        int mCurrentGold = 0;
        if (mGetGold > 100)
        {
            mGetGold -= 50;

            // The current value is the text before '/', with the colour tags removed.
            string[] mGoldArray = mGoldLabel.text.Split('/');
            mGoldArray[0] = mGoldArray[0].Replace("[FEEBBDFF]", string.Empty);
            mGoldArray[0] = mGoldArray[0].Replace("[FF4F16FF]", string.Empty);
            mGoldArray[0] = mGoldArray[0].Replace("[-][BBAE8BB8]", string.Empty);
            mCurrentGold = int.Parse(mGoldArray[0]);
            mCurrentGold += 50;
        }
        else if (mGetGold > 40)
        {
            mGetGold -= 3;

            string[] mGoldArray = mGoldLabel.text.Split('/');
            mGoldArray[0] = mGoldArray[0].Replace("[FEEBBDFF]", string.Empty);
            mGoldArray[0] = mGoldArray[0].Replace("[FF4F16FF]", string.Empty);
            mGoldArray[0] = mGoldArray[0].Replace("[-][BBAE8BB8]", string.Empty);
            mCurrentGold = int.Parse(mGoldArray[0]);
            mCurrentGold += 3;
        }
        else
        {
            mGetGold--;

            string[] mGoldArray = mGoldLabel.text.Split('/');
            mGoldArray[0] = mGoldArray[0].Replace("[FEEBBDFF]", string.Empty);
            mGoldArray[0] = mGoldArray[0].Replace("[FF4F16FF]", string.Empty);
            mGoldArray[0] = mGoldArray[0].Replace("[-][BBAE8BB8]", string.Empty);
            mCurrentGold = int.Parse(mGoldArray[0]);
            mCurrentGold += 1;
        }

        if (mCurrentGold < mMaxGold)
        {
            mGoldLabel.text = "[FEEBBDFF]" + mCurrentGold.ToString();
        }
        else if (mCurrentGold >= mMaxGold)
        {
            mGoldLabel.text = "[FF4F16FF]" + mCurrentGold.ToString();
        }
        mGoldLabel.text += "[-][BBAE8BB8]/" + mMaxGold.ToString();

        if (mGetGold > 0)
        {
            Invoke("GetGoldOne", 0.02f);
        }
    }

    /// <summary>
    /// Returns the gold cap: Item_01's Value plus Value_Add per level. The cap is then raised in
    /// turn by the Item_11, Item_21 and Item_2_01 percentages, each rounded up and applied to the
    /// running total, so they compound.
    /// </summary>
    int GoldMaxValue()
    {
        string mItem01CountString = csCashItemInfoManager.GetInstance().GetItemCount("Item_01_Level");
        string mItem01ValueString = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_01", "Value");
        string mItem01ValueAddString = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_01", "Value_Add");

        int mItem01Count = int.Parse(mItem01CountString);
        int mItem01Value = int.Parse(mItem01ValueString);
        int mItem01ValueAdd = int.Parse(mItem01ValueAddString);

        // Level 0 still gives the base Value; for example, Value 1000, Value_Add 100 and level 3
        // give 1300.
        mItem01Value += mItem01ValueAdd * mItem01Count;

        string mItem11CountString  = csCashItemInfoManager.GetInstance().GetItemCount("Item_11_Level");

        if(mItem11CountString != "0")
        {
            int mItem11Count = int.Parse(mItem11CountString);
            int mItem11Value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_11", "Value"));
            int mItem11ValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_11", "Value_Add"));

            // Example: Value 10, Value_Add 5 and level 2 give 15%, so 1300 × 0.15 = 195 and the
            // cap becomes 1495.
            mItem11Value += (mItem11Count - 1) * mItem11ValueAdd;

            float mFloat = mItem11Value;
            mFloat *= 0.01f;
            mFloat = Mathf.Ceil(mFloat / 0.01f) * 0.01f;
            float mMaxPlus = mItem01Value * mFloat;
            mMaxPlus = Mathf.Ceil(mMaxPlus);
            mItem01Value += (int)mMaxPlus;
        }

        int mItem21Count = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_21_Level"));
        if(mItem21Count != 0)
        {
            int mItem21Int = mItem21Count;
            int mItem21Value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_21", "Value"));
            int mItem21ValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_21", "Value_Add"));

            mItem21Value += (mItem21Int - 1) * mItem21ValueAdd;

            float mFloat = mItem21Value;
            mFloat *= 0.01f;
            mFloat = Mathf.Ceil(mFloat / 0.01f) * 0.01f;
            float mMaxPlus = mItem01Value * mFloat;
            mMaxPlus = Mathf.Ceil(mMaxPlus);
            mItem01Value += (int)mMaxPlus;
        }

        // The variables are reused for Item_2_01 from the GameItem_2 table; here the level test is
        // > 0.
        mItem21Count = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_01_Level"));
        if (mItem21Count > 0)
        {
            int mItem21Int = mItem21Count;
            int mItem21Value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_01", "Value"));
            int mItem21ValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_01", "Value_Add"));

            mItem21Value += (mItem21Int - 1) * mItem21ValueAdd;

            float mFloat = mItem21Value;
            mFloat *= 0.01f;
            mFloat = Mathf.Ceil(mFloat / 0.01f) * 0.01f;
            float mMaxPlus = mItem01Value * mFloat;
            mMaxPlus = Mathf.Ceil(mMaxPlus);
            mItem01Value += (int)mMaxPlus;
        }

        return mItem01Value;
    }

    /// <summary>
    /// On the "NOTEnoughHeart" result, ButtonActionHeart is called by name after 0.2 seconds; other
    /// results are ignored.
    /// </summary>
    public void MessageOKListener(string _result)
    {
        if(_result == "NOTEnoughHeart")
        {
            Invoke("ButtonActionHeart", 0.2f);
        }
    }

    /// <summary>
    /// Sets the TnkAd user name, then prepares the interstitial for _type and shows it right away.
    /// </summary>
    public void TryToShowTnk(string _type)
    {
        string mUniqueKey = csStringUtill.GetUniqueKey();
        TnkAd.Plugin.Instance.setUserName(mUniqueKey);
        TnkAd.Plugin.Instance.prepareInterstitialAd(_type);
        TnkAd.Plugin.Instance.showInterstitialAd();
    }

    /// <summary>
    /// Plays a click sound and asks the Android plugin manager to open an external page.
    /// </summary>
    public void ButtonActionKakao()
    {
        csBGMManager.PlayEffect("sound_0_09_ui_click");
        csAndroidPlugInManager.GetInstance().MoveOtherProcess("http://goto.kakao.com/@example_studio");
    }

    public void ShowHeroInfo(int _index)
    {
        mPopupController.HeroInfoBookPopupCreate(_index);
    }

    public void ShowHeroBuyPopup()
    {
        mPopupController.HeroBuyPopupCreate();
    }

    /// <summary>
    /// Pays the daily salary: YearSalary / 365, capped at 1,500,000 and raised by item 82's
    /// percentage, is added to gold and shown with the yearly salary. The yearly figure is shown
    /// divided by 10,000 and rounded up.
    /// </summary>
    public void ShowOneDayReward()
    {
        csPlayerSecure.GetInstance().SetString("OneDayRewardState", "Y");
        string mYearSalaryString = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");
        int mYearSalary = int.Parse(mYearSalaryString);

        float mSalaryValue = mYearSalary;
        mSalaryValue *= 0.0001f;
        // Example: a YearSalary of 3,650,000 is shown as 365.
        mSalaryValue = Mathf.Ceil(mSalaryValue);
        mYearSalary = (int)mSalaryValue;

        // Uses the unscaled string: 3,650,000 / 365 = 10,000, with integer division dropping any
        // remainder.
        int mOneDaySalary = int.Parse(mYearSalaryString) / 365;

        if(mOneDaySalary > 1500000)
        {
            mOneDaySalary = 1500000;
        }

        List<Dictionary<string, string>> mItemList = csGameInfoController.GetInstance().GetItemTypeList("Item");
        float mAddManEffectPercent = 0f;
        for (int i = 0; i < mItemList.Count; i++)
        {
            Dictionary<string, string> mItemXmlDataDic = csGameInfoController.GetInstance().GetItemXmlInfo("Item", mItemList[i]["Key"]);
            int mLevel = int.Parse(mItemList[i]["Level"]);
            float mValueAdd = float.Parse(mItemXmlDataDic["ValueAdd"]);
            int itemID = int.Parse(mItemList[i]["Key"].Replace("Item_Type_", string.Empty));

            if (itemID == 82)
            {
                float mItemValue = float.Parse(mItemXmlDataDic["Value"]);
                if (mLevel > 1)
                {
                    mValueAdd *= (mLevel - 1);
                    mItemValue += mValueAdd;
                }
                mItemValue *= 0.01f;
                mItemValue = Mathf.Ceil(mItemValue / 0.01f) * 0.01f;
                mAddManEffectPercent += mItemValue;
            }
        }

        // Example: item 82 at Value 5 and level 1 gives 0.05, so 10,000 gains 500 and 10,500 is
        // paid. The cap is applied before this bonus, so the payout can exceed 1,500,000.
        if (mAddManEffectPercent > 0)
        {
            mOneDaySalary += (int)Mathf.Ceil(mOneDaySalary * mAddManEffectPercent);
        }

        mOneDayObj.gameObject.SetActive(true);
        mYearSalaryLabel.text = mYearSalary.ToString() + " " + LO.UILabelString("Text_1_199") + " G";
        mOnedaySalaryLabel.text = mOneDaySalary.ToString();

        csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", mOneDaySalary.ToString(), false);
        RefreshCharge();
    }

    public void ShowSysMessage(string _msg)
    {
        mSysMessageController.ShowSysMessage(_msg);
    }

    /// <summary>
    /// Any other type string is ignored.
    /// </summary>
    public void TapCountRefresh(string _type)
    {
        if(_type == "Hero")
        {
            mBottomTapController.HeroCount();
        }
        else if (_type == "Item")
        {
            mBottomTapController.ItemCount();
        }
        else if (_type == "Map")
        {
            mBottomTapController.MapCount();
        }
    }

	/// <summary>
	/// Outside stages 7 and 12, opens the slot-extend panel that offers auto skill for an ad.
	/// Without a ready ad it uses the "_NoHave" tag, which turns auto skill on directly. With
	/// SkillAutoUnityAds "Y", it switches auto skill on at once with no countdown.
	/// </summary>
	public void ButtonActionSkillOn () {

        csBGMManager.PlayEffect("Sound_0_01_button1");

        string mSkillMoviekAdsString = csPlayerSecure.GetInstance().GetString("SkillAutoUnityAds");
        if (mSkillMoviekAdsString != "Y")
        {
            int mStage = 0;

            if (mEnemyCreateController != null)
            {
                mStage = mEnemyCreateController.mMapNumber;
            }

            if (mStage != 7 && mStage != 12)
            {
                this.mPopupState = true;

                GameObject mPopupObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                mPopupObj.transform.parent = mAnchor_Center;
                mPopupObj.transform.position = Vector3.zero;
                mPopupObj.transform.localScale = new Vector3(1f, 1f, 1f);

                mPopupController.mSlotBuyPopup = mPopupObj.GetComponent<csSlotBuyPopup>();

                bool mEnable = csSolrofenInAppManager.GetInstance().GetEnableReadyUnityAD();
                if (mEnable)
                {
                    mPopupObj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_256"), "UnityAddSkillYes", "UnityAddSkillNo", false);
                }
                else
                {
                    mPopupObj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_256"), "UnityAddSkillYes_NoHave", "UnityAddSkillNo", true);
                }
            }
            else
            {
                ShowSysMessage(LO.UILabelString("Text_1_384"));
            }
        }
        else
        {
            csPlayerSecure.GetInstance().SetString("SkillAutoState", "Y");
            mAutoSkillOn.SetActive(true);
            mAutoSkillOff.SetActive(false);
        }
    }

    /// <summary>
    /// Resets the stored countdown to 1800 and swaps the icons. It does not cancel a pending
    /// AutoSkillTime call; ButtonActionSkillOff does that.
    /// </summary>
    public void AutoSkillOff()
    {
        csPlayerSecure.GetInstance().SetString("AutoSkillTime", "Time_1800");
        csPlayerSecure.GetInstance().SetString("SkillAutoState", "N");
        mAutoSkillOn.SetActive(false);
        mAutoSkillOff.SetActive(true);
    }

    public void ButtonActionSkillOff()
    {
        if (this.IsInvoking("AutoSkillTime"))
        {
            CancelInvoke("AutoSkillTime");
        }
        AutoSkillOff();
    }

    public void ButtonActionShowAutoPopup()
    {
        mPopupController.CreateAutoPopup();
    }

    /// <summary>
    /// Shows the scene-move animation and marks mHouseController for a scene move;
    /// ButtonActionDragonMove also sets mDragonMoveState.
    /// </summary>
    public void ButtonActionMainMove()
    {
        mSceneMoveAnim.gameObject.SetActive(true);
        mSceneMoveAnim.SetTrigger("On");
        mHouseController.mSceneMoveState = true;
    }

    public void ButtonActionDragonMove()
    {
        mSceneMoveAnim.gameObject.SetActive(true);
        mSceneMoveAnim.SetTrigger("On");
        mHouseController.mSceneMoveState = true;
        mHouseController.mDragonMoveState = true;
    }

    /// <summary>
    /// The black dove popup opens only when no black dove exists and YearSalary is below
    /// 2,000,000,000.
    /// </summary>
    public void ButtonActionDove()
    {
        if (mBlackDoveObj == null)
        {
            int mYearSalary = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("YearSalary"));
            if (mYearSalary < 2000000000)
            {
                mPopupController.BlackDovePopupCreate();
            }
            else
            {
                ShowSysMessage(LO.UILabelString("Text_1_363"));
            }
        }
        else
        {
            ShowSysMessage(LO.UILabelString("Text_1_273"));
        }
    }

    /// <summary>
    /// Called once per second while mWhiteDoveState is true. When mWhiteDoveTime reaches
    /// mWhiteDoveMaxTime, it spawns a white dove only if "QuestSlotOpen_&lt;quest count&gt;" is
    /// "Y".
    /// </summary>
    public void WhiteDoveCreateSetting()
    {
        if (mWhiteDoveState)
        {
            this.mWhiteDoveTime++;
            if (mWhiteDoveTime >= mWhiteDoveMaxTime)
            {
                int mQuestCount = csPlayerInfoManager.GetInstance().GetQuestCount();
                string mQuestOpenSlot = csPlayerSecure.GetInstance().GetString("QuestSlotOpen_" + mQuestCount.ToString());
                // If that slot is not "Y", no further tick is scheduled and mWhiteDoveTime stays
                // at or above the maximum, so a later call goes straight to this check again.
                if (mQuestOpenSlot == "Y")
                {
                    mWhiteDoveTime = 0;
                    csPlayerSecure.GetInstance().SetString("WhiteDoveCreateState", "Y");
                    WhiteDoveCreate();
                }
            }
            else
            {
                if (!IsInvoking("WhiteDoveCreateSetting"))
                {
                    Invoke("WhiteDoveCreateSetting", 1f);
                }
            }
        }
    }

    /// <summary>
    /// Spawns a white dove outside house and wanted modes without keeping it in a field. It uses
    /// mEnemyCreateController's UI camera, so that controller must be set.
    /// </summary>
    public void WhiteDoveCreate()
    {
        if (!mHouseState)
        {
            if (!mWantedState)
            {
                GameObject mDoveObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Dove_Base", string.Empty);
                mDoveObj.transform.position = new Vector3(0f, 0.433f, 0);
                mDoveObj.GetComponent<csDoveAnimation>().mMoveString = "pigeon_white_";
                mDoveObj.GetComponent<csDoveAnimation>().mSpriteRenderer.sprite = Resources.Load("images/HeroImage/Common/pigeon_white_00", typeof(Sprite)) as Sprite;
                mDoveObj.GetComponent<csDoveController>().mMainController = this;
                mDoveObj.GetComponent<csDoveController>().mUiCam = mEnemyCreateController.mUiCam;
                mDoveObj.GetComponent<csDoveController>().mDoveState = "White";
                mDoveObj.GetComponent<csDoveController>().mIsPlay = true;
            }
        }
    }

    /// <summary>
    /// Spawns the black dove once, outside house and wanted modes, while YearSalary is below
    /// 2,000,000,000, and keeps it in mBlackDoveObj.
    /// </summary>
    public void BlackDoveCreate()
    {
        if (mBlackDoveObj == null)
        {
            if (!mHouseState)
            {
                if (!mWantedState)
                {
                    mDoveTimeLabel.text = "00:00";
                    int mYearSalary = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("YearSalary"));
                    if (mYearSalary < 2000000000)
                    {
                        // Cancels the client push event registered under id 500 with the IGAWorks
                        // LiveOps plugin before the dove appears.
                        IgaworksUnityPluginAOS.LiveOps.cancelClientPushEvent(500);

                        mBlackDoveObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Dove_Base", string.Empty);
                        mBlackDoveObj.transform.position = new Vector3(0f, 0.433f, 0);
                        mBlackDoveObj.GetComponent<csDoveAnimation>().mMoveString = "pigeon_black_";
                        mBlackDoveObj.GetComponent<csDoveAnimation>().mSpriteRenderer.sprite = Resources.Load("images/HeroImage/Common/pigeon_black_00", typeof(Sprite)) as Sprite;
                        mBlackDoveObj.GetComponent<csDoveController>().mMainController = this;
                        mBlackDoveObj.GetComponent<csDoveController>().mUiCam = mEnemyCreateController.mUiCam;
                        mBlackDoveObj.GetComponent<csDoveController>().mDoveState = "Black";
                        mBlackDoveObj.GetComponent<csDoveController>().mIsPlay = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// On pause, records the time. On resume, reloads SceneIntro after 180 seconds or more away
    /// unless an ad was being watched, and adds the time away to the enemy controller's timers.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            DateTime nowtime = System.DateTime.Now.ToLocalTime();
            // Both ends use seconds since 1970 in local time, so their difference is the time
            // away.
            TimeSpan cTime = (nowtime - new System.DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime());
            mPauseStartTime = (int)cTime.TotalSeconds;
            Debug.Log("Pause Start === " + mPauseStartTime.ToString());
        }
        else
        {
            csTimerCheckedUtill.GetInstance().GetTime();
            DateTime nowtime = System.DateTime.Now.ToLocalTime();
            TimeSpan cTime = (nowtime - new System.DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime());
            int endTime = (int)cTime.TotalSeconds;

            Debug.Log("Pause End === " + endTime.ToString());

            if (mPauseStartTime + 180 <= endTime)
            {
                string mAdsState = csPlayerSecure.GetInstance().GetString("UnityAdsViewState");
                if (mAdsState != "Y")
                {
                    Debug.Log("Go To Intro");
                    SceneManager.LoadScene("SceneIntro");
                }
            }

            if(mEnemyCreateController != null)
            {
                string mMapping = csPlayerSecure.GetInstance().GetString("UnityAdsViewState");
                if (mMapping != "Y")
                {
                    int mInt = endTime - mPauseStartTime;
                    // Example: a 60-second pause adds 60 to both mIngTimer and mDavilBossTime.
                    // UnityAdsViewState "Y" skips this, as it skips the reload.
                    mEnemyCreateController.mIngTimer += mInt;
                    mEnemyCreateController.mDavilBossTime += mInt;
                }
            }
        }
    }

    public void ShowMessagePopup(string _msg, csEventReceiver _listener, string _tag, string _buttonMsg)
    {
        mMessagePopup.ShowMessage(_msg, _listener, _tag, _buttonMsg);
    }

    public void ButtonActionHouseInventory()
    {
        mPopupController.HouseItemPopupCreate();
    }

    public void ButtonActionMailBox()
    {
        mPopupController.CreateMailBox();
    }

    public void ButtonActionBlackMarket()
    {
        mPopupController.CreateBlackMarket();
    }

    public void ButtonActionHousePopup()
    {
        mPopupController.CreateHousePopup();
    }

    /// <summary>
    /// Needs Map_6_1_State "Y"; otherwise shows "6-1 " followed by the locked message.
    /// </summary>
    public void ButtonActionDungeonPopup()
    {
        string mDungeonOpenState = csPlayerSecure.GetInstance().GetString("Map_6_1_State");
        if(mDungeonOpenState == "Y")
        {
            mPopupController.CreateDungeonEnterPopup();
        }
        else
        {
            ShowSysMessage("6-1 " + LO.UILabelString("Text_1_262"));
        }
    }

    public void ButtonActionAddBox()
    {
        string mGetListenState = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
        if (mGetListenState == "Y")
        {
            mPopupController.CreateAddBoxPopup();
        }
        else
        {
            ShowSysMessage(LO.UILabelString("Text_1_385"));
        }
    }

    /// <summary>
    /// Grants a class "W" box for map 8 named "EVENT", with no chest animation.
    /// </summary>
    public void ButtonActionTestBoxGet()
    {
        BoxGet(null, "W", 8, "EVENT");
    }

    /// <summary>
    /// Saves five seconds after the last call. Each call restarts the wait, so quick box openings
    /// lead to one save.
    /// </summary>
    public void BoxOpenSaveData()
    {
        if (IsInvoking("DataSave"))
        {
            CancelInvoke("DataSave");
        }
        Invoke("DataSave", 5);
    }

    void DataSave()
    {
        csDataReadWriteManager.GetInstance().SaveData(true, false, false);
    }

    public void MacroPopupCreate()
    {
        mPopupController.MacroPopupCreate();
    }

    public void DontClosePopupCreate()
    {
        mPopupController.DontClosePoopupCreate();
    }

    /// <summary>
    /// Stores the server start time when it is known and resets elapsed time to 0. It then starts
    /// the tick chain and shows the icon.
    /// </summary>
    public void AutoBoxOpenStart()
    {
        int mServerTime = csTimerCheckedUtill.GetInstance().GetTime();
        if (mServerTime > 0)
        {
            csPlayerSecure.GetInstance().SetString("AutoBoxOpenStartTime", "Time_" + mServerTime.ToString());
        }
        csPlayerSecure.GetInstance().SetString("AutoBoxOpenIngTime", "Time_0");
        AutoBoxOpenTimeSetting();
        if (mAutoBoxIcon != null)
        {
            mAutoBoxIcon.SetActive(true);
        }
    }

    /// <summary>
    /// Works out the elapsed auto-open seconds. With a stored start time and server time, elapsed =
    /// server - start, so start 1000 and server 5000 give 4000. Otherwise the stored elapsed value
    /// is used and, once server time is known, the start time is rebuilt as server - elapsed.
    /// </summary>
    public void AutoBoxOpenTimeSetting()
    {
        string mStartTime = csPlayerSecure.GetInstance().GetString("AutoBoxOpenStartTime");
        mStartTime = mStartTime.Replace("Time_", string.Empty);
        int mServerTime = csTimerCheckedUtill.GetInstance().GetTime();
        if (mStartTime != string.Empty && mStartTime != "0" && mServerTime > 0)
        {
            int mStartTimeInt = int.Parse(mStartTime);
            mAutoBoxOpenIng = mServerTime - mStartTimeInt;

            csPlayerSecure.GetInstance().SetString("AutoBoxOpenIngTime", "Time_" + mAutoBoxOpenIng.ToString());
        }
        else
        {
            string mIngTime = csPlayerSecure.GetInstance().GetString("AutoBoxOpenIngTime");
            mIngTime = mIngTime.Replace("Time_", string.Empty);
            if(mIngTime == string.Empty)
            {
                mIngTime = "0";
            }

            mAutoBoxOpenIng = int.Parse(mIngTime);

            if (mServerTime > 0)
            {
                int mMakeInt = mServerTime - mAutoBoxOpenIng;
                csPlayerSecure.GetInstance().SetString("AutoBoxOpenStartTime", "Time_" + mMakeInt.ToString());
            }
        }

        if (!this.IsInvoking("AutoBoxOpenTimeRefresh"))
        {
            Invoke("AutoBoxOpenTimeRefresh", 1f);
        }
    }

    /// <summary>
    /// Adds one second per tick. At 86400 it clears auto opening and EventSlot_12, refreshes the
    /// shop event list and hides the icon; otherwise it stores the new elapsed time and schedules
    /// the next tick.
    /// </summary>
    public void AutoBoxOpenTimeRefresh()
    {
        mAutoBoxOpenIng++;

        if (mAutoBoxOpenIng >= 86400)
        {
            csPlayerSecure.GetInstance().SetString("EventSlot_12", "N");
            csPlayerSecure.GetInstance().SetString("BoxAutoOpenState", "N");
            csPlayerSecure.GetInstance().SetString("AutoBoxOpenStartTime", "Time_0");
            csPlayerSecure.GetInstance().SetString("AutoBoxOpenIngTime", "Time_0");

            if (mPopupController.mShopController != null)
            {
                mPopupController.mShopController.mEventPopupController.RefreshList();
            }

            if (mAutoBoxIcon != null)
            {
                mAutoBoxIcon.SetActive(false);
            }
        }
        else
        {
            csPlayerSecure.GetInstance().SetString("AutoBoxOpenIngTime", "Time_" + mAutoBoxOpenIng.ToString());

            if (!this.IsInvoking("AutoBoxOpenTimeRefresh"))
            {
                Invoke("AutoBoxOpenTimeRefresh", 1f);
            }
        }
    }

    /// <summary>
    /// Creates the event boss unless a boss stage is running, and hides mHalloweenButton.
    /// </summary>
    public void EventBoss()
    {
        if (!mEnemyCreateController.mBossStage)
        {
            mEnemyCreateController.EventBossCreate();
            mHalloweenButton.SetActive(false);
        }
        else
        {
            ShowSysMessage(LO.UILabelString("Text_1_429"));
        }
    }

    /// <summary>
    /// Sends "ButtonReady" with RESULT "20" to the map button controller's Listener.
    /// </summary>
    public void EventTreeMap()
    {
        Dictionary<string, string> mTempDic = new Dictionary<string, string>();
        mTempDic.Add("RESULT", "20");
        mMapButtonController.Listener("ButtonReady", mTempDic, null);
    }
}
