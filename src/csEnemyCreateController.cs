/*
 * Runs the battle field: it reads the saved map and stage, builds the background and that stage's
 * enemy table, spawns ordinary enemies, middle bosses, bosses, ore, the gold-mine target and
 * castle-wave enemies, and settles rewards and stage moves when EnemyDie reports a death. Its
 * timed loops are MonoBehaviour Invoke chains keyed by method name: spawning, hero healing, auto
 * gold, and the gold-mine, castle, boss and dungeon clocks. Whether a loop is alive is therefore
 * shared state, which CreateMap, StageSetting, EnemyAllDelete and the Enter methods start and
 * cancel behind IsInvoking guards. Listener closes the loop from outside: the boss warning panel,
 * message popups and cover animation report back to it by string tag. The map number selects the
 * mode: 1 to 6 are staged maps, 7 and 8 run floors against a boss timer, 11 is the gold mine, and
 * 12 or 20 run castle or tree waves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Listener is overridden from csEventReceiver. Outside objects reach this instance through it with
/// tags such as "BossWarningEnd", "BlackCoverOn", "MoveMap" and "WaveComplete".
/// </summary>
public class csEnemyCreateController : csEventReceiver
{
    public csMainGameController mMainController;
    public csBottomTapController mBottomTapController;
    /// <summary>
    /// Parent transform for every hp bar the spawners create. After parenting, each bar's scale is
    /// reset to one and its target is pointed at the enemy's mHpBarPos transform.
    /// </summary>
    public Transform mHeroHpbarPanel;
    /// <summary>
    /// mMainCam and mUiCam are handed to each spawned enemy and to its hp bar controller, where
    /// they become gameCamera and uiCamera; CreateCastle does the same for the castle bar.
    /// </summary>
    public Camera mMainCam;
    public Camera mUiCam;
    /// <summary>
    /// Receives BossAppeared(mMapNumber) once BossCreate has finished placing a stage boss.
    /// </summary>
    public csCamera mMainCamAnim;

    /// <summary>
    /// Shown while a map move is in progress (WaveMapEnd, EnterDavilBattle, EnterCastleBattle) and
    /// hidden again when Listener receives "MoveMap".
    /// </summary>
    public GameObject mLoadingController;
    /// <summary>
    /// mBlackCoverAnim gets the "Off" trigger when a stage or map move finishes. mBlackCoverState
    /// below records that the trigger was sent, so the next "BlackCoverOn" deactivates the cover
    /// instead of triggering it again.
    /// </summary>
    public Animator mBlackCoverAnim;
    bool mBlackCoverState = false;

    /// <summary>
    /// The single ore enemy. CreateOre and CreateOreSetting act only while it is null, and
    /// EnemyAllDelete kills it separately because it is never added to mEnemyContainer.
    /// </summary>
    public GameObject mOreObj;

    public GameObject mMapNameObj;
    public UILabel mStageLabel;
    /// <summary>
    /// Shows ordinary kills over mEnemyDieMaxCount. EnemyDie starts the boss warning once the value
    /// reaches 1, and BossCreate hides the bar while the boss is alive.
    /// </summary>
    public UISlider mBossProgressbar;
    public UISprite mMapNextButtonObj;
    public UISprite mMapPrevButtonObj;
    /// <summary>
    /// Replaced in CreateMap and WaveCreateMap with the Animator found in the newly built
    /// background, so that BossCreate's "Boss" trigger plays on the map currently shown.
    /// </summary>
    public Animator mMapAnim;
    public GameObject mTimerObj;
    public UILabel mTimerLabel;

    /// <summary>
    /// Castle or tree enemy used in wave mode. CreateCastle reuses it across waves while it still
    /// exists, and WaveMapEnd removes it from the container and destroys it.
    /// </summary>
    public GameObject mCastleObj;

    /// <summary>
    /// Spawns since the last middle boss. CreateEnemy turns the eighth spawn since the last reset
    /// into a middle boss and restarts the count; EnemyAllDelete and the stage moves also set it
    /// back to zero.
    /// </summary>
    int mEnemyCount = 0;
    /// <summary>
    /// Counts ordinary kills on staged and floor maps, which fill the boss bar. In wave mode it
    /// counts non-castle kills instead, and WaveCreateEnemy spawns the wave boss once it reaches 8.
    /// </summary>
    int mEnemyDieCount = 0;

    /// <summary>
    /// True from the boss warning until the boss dies. CreateEnemy spawns nothing while it is set,
    /// and EnemyDie does not count ordinary kills toward the bar during that time.
    /// </summary>
    public bool mBossStage = false;
    /// <summary>
    /// Set by stage moves. While it is true, EnemyDie on staged and floor maps skips deaths
    /// entirely, and Listener uses it to decide whether "BlackCoverOn" should fade the cover out.
    /// </summary>
    bool mStageChange = false;
    /// <summary>
    /// True during a move between maps. Deaths are skipped until Listener receives "MoveMap" or
    /// InfoReset clears the flag.
    /// </summary>
    public bool mMapChange = false;
    /// <summary>
    /// True between ButtonActionBossCreate and BossCreate. The stage buttons refuse to act while it
    /// is set, and "BossWarningEnd" spawns the boss only if it is still true.
    /// </summary>
    public bool mBossCreating = false;

    public UILabel mDamageDownLabel;
    public UILabel mMagicDownLabel;

    /// <summary>
    /// Live enemies spawned here, plus the castle in wave mode. CreateEnemySetting stops spawning
    /// at mMaxCount entries and WaveSettingEnemy at 10; EnemyDie and EnemyAllDelete remove entries.
    /// </summary>
    public List<GameObject> mEnemyContainer = new List<GameObject>();
    /// <summary>
    /// Heroes currently fighting. HeroDie removes a hero, and the heal, auto-gold, reset and
    /// silence loops all walk this list.
    /// </summary>
    public List<GameObject> mHeroObj = new List<GameObject>();

    /// <summary>
    /// Current map, read from the "MapNumber" save in "Number_N" form. It selects the mode branches
    /// in CreateMap, CreateEnemy and EnemyDie; CreateCastle overwrites it with 12 or 20 in memory.
    /// </summary>
    public int mMapNumber = 1;
    int mStageNumber = 1;

    /// <summary>
    /// Cap on simultaneous enemies, taken from the map row's "MaxCount"; the gold mine keeps
    /// whatever the previous map set.
    /// </summary>
    int mMaxCount = 0;

    /// <summary>
    /// Seconds between spawns. On staged maps it is 3.0 − 0.11 × (stage − 1), so stage 10 waits
    /// 2.01 seconds and stage 25 waits 0.36; maps 7 and 8 use 1 second.
    /// </summary>
    float mEnemyCreateTime = 3.0f;

    /// <summary>
    /// Kills needed before the boss warning. CreateMap and StageSetting start from a per-map base
    /// and add 5 for every full five stages: map 2 stage 12 gives 14 + (12 / 5) × 5 = 24.
    /// </summary>
    public int mEnemyDieMaxCount = 10;
    /// <summary>
    /// Levels from the map row. Each level above 1 adds 10 percent of the base Att and MaxHp
    /// through MultiplicationInfo, rounded up; level 1 keeps the row values.
    /// </summary>
    int mEnemyLevel = 1;
    int mBossLevel = 1;

    /// <summary>
    /// mGetAutoGoldTime counts seconds toward the next auto-gold attempt. mGetAutoGoldMaxTime is
    /// the period derived from the Item_06 level in GetAutoGoldSetting.
    /// </summary>
    int mGetAutoGoldTime = 0;
    int mGetAutoGoldMaxTime = 0;

    /// <summary>
    /// Current background instance. CreateMap and WaveCreateMap destroy it before instantiating the
    /// next one, so backgrounds do not stack.
    /// </summary>
    GameObject mMapObj;

    /// <summary>
    /// Row "Map_MM_SS" of the "Map" XML for the current stage. The spawners, MiddleBossBoxClass and
    /// the key fields below all read from it.
    /// </summary>
    Dictionary<string, string> mCurrentMapInfo = new Dictionary<string, string>();

    /// <summary>
    /// Keys split from "MonsterComing" on '_'. NormalEnemyCreate and the map 7 and 8 spawns pick
    /// index 0 or 1, so the row needs at least two keys. mMBossKey holds the middle boss key, and
    /// mBossKey the "ActBoss" key whose remainder after removing "Boss" BossCreate reuses.
    /// </summary>
    string[] mEnemyKey = new string[] { };
    string mMBossKey = string.Empty;
    string mBossKey = string.Empty;

    /// <summary>
    /// Entries are indexed by map number minus one when the stage label is built.
    /// </summary>
    List<string> mMapName = new List<string>();

    // Castle Section
    bool mCastleDestroy = false;
    /// <summary>
    /// True while castle or tree waves run. It stops the normal respawn in EnemyDie, blocks ore in
    /// CreateOreSetting and keeps "BlackCoverOn" from fading the cover.
    /// </summary>
    bool mIsWaveStage = false;
    /// <summary>
    /// Row of the "Wave" or "Tree" XML for the current wave stage. It supplies Hp, Delay, Monster,
    /// Boss, Level, Gem and Honor.
    /// </summary>
    Dictionary<string, string> mCurrentWaveInfo = new Dictionary<string, string>();

    // Gold Mine
    public int mGoldMineTime = 120;
    /// <summary>
    /// mGoldMineTime is the gold-mine limit in seconds, checked against mIngTimer.
    /// mGoldMineTimeOver is set once that limit passes, so a late kill pays nothing; GoldMineClear
    /// clears it.
    /// </summary>
    bool mGoldMineTimeOver = false;

    // Boss Stage State
    public bool mIsDavilStage = false;
    /// <summary>
    /// mIsDavilStage and mIsHeaven are copied into spawned enemies. mIsDavilStage also blocks the
    /// stage buttons and ore, and mIsHeaven marks map 8.
    /// </summary>
    public bool mIsHeaven = false;

    /// <summary>
    /// Percentage points added to the boss and middle boss drop chance; BoxGetPerAddSetting fills
    /// it from the Item_09 level.
    /// </summary>
    float mBoxGetPerAdd = 0;

    // Damage 다운 수치
    int mMagicDamageDown = 0;
    /// <summary>
    /// The reductions after item deductions. They are shown in the labels as percentages and are
    /// clamped at zero.
    /// </summary>
    int mDamageDown = 0;

    /// <summary>
    /// Raw per-stage reductions before item deductions. The stage buttons and floor clears step
    /// these values, and DamageDownItemSetting derives the shown values from them.
    /// </summary>
    int mTempMagic = 0;
    int mTempDamage = 0;

    /// <summary>
    /// Fractions handed to spawned enemies. For example, 24 percent becomes 0.24 after being
    /// snapped up to a multiple of 0.01.
    /// </summary>
    float mMagicDamageDownValue = 0;
    float mDamageDownValue = 0;

    /// <summary>
    /// When true, CreateEnemy spawns nothing, including the gold-mine target.
    /// </summary>
    public bool TestBool = false;

    // Boss Play Timer
    public int mDavilBossTime = 0;

    // Boss Play Timer
    public int mIngTimer = 0;

    // 던전 시간 저장
    int mDungeonTime = 0;

    // Event Boss 변수
    bool mGetAutoGoldStae = true;
	/// <summary>
	/// mGetAutoGoldStae gates the auto-gold chain. mChristmasTree selects the tree variant of wave
	/// mode, which changes prefabs, save keys, the final stage (25 instead of 35) and the chest
	/// odds.
	/// </summary>
	bool mChristmasTree = false;

	// Use this for initialization
	void Start () {
        // The eight entries must stay in map order. StageSetting and CreateMap index this list
        // with map number minus one, and CreateMap uses the eighth entry for map 11.
        mMapName.Add(LO.UILabelString("Text_1_136"));
        mMapName.Add(LO.UILabelString("Text_1_137"));
        mMapName.Add(LO.UILabelString("Text_1_138"));
        mMapName.Add(LO.UILabelString("Text_1_139"));
        mMapName.Add(LO.UILabelString("Text_1_140"));
        mMapName.Add(LO.UILabelString("Text_1_141"));
        mMapName.Add(LO.UILabelString("Text_1_49"));
        mMapName.Add(LO.UILabelString("Text_1_142"));

        // CreateMap must come first, because it loads mEnemyKey, mMaxCount and the spawn interval
        // that CreateEnemySetting relies on.
        CreateMap();
        
        GetAutoGoldSetting();

        string tTutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");
        // With the tutorial flag at "Y", CreateMap has already queued CreateEnemySetting. This
        // direct call spawns the first enemy at once, and the IsInvoking check inside keeps the
        // chain single. Any other value leaves the field empty at start.
        if (tTutorialState == "Y")
        {
            CreateEnemySetting();
        }

        BattleHeroHpRefreshSetting();

        BoxGetPerAddSetting();
    }

    /// <summary>
    /// Restarts the shared mIngTimer counter. The gold-mine and castle countdowns compare it with
    /// their limits, so this gives the running countdown its full time again.
    /// </summary>
    public void RefreshTime()
    {
        mIngTimer = 0;
    }

    /// <summary>
    /// Item_09 at level L adds (Value + (L − 1) × Value_Add) / 2 percentage points to the boss and
    /// middle boss drop chances. With Value 4, Value_Add 1 and level 3 that is (4 + 2) / 2 = 3. A
    /// level of "0" leaves the previous value in place.
    /// </summary>
    public void BoxGetPerAddSetting()
    {
        string tValue = csCashItemInfoManager.GetInstance().GetItemCount("Item_09_Level");

        if (tValue != "0")
        {
            int tTemp = int.Parse(tValue);

            float tValue2 = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_09", "Value"));
            float tValue3 = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_09", "Value_Add"));

            tValue2 += (tTemp - 1) * tValue3;

            mBoxGetPerAdd = tValue2;

            mBoxGetPerAdd /= 2;
        }
    }

    /// <summary>
    /// Starts the six-second heal chain once Item_05 is owned. The IsInvoking check keeps repeated
    /// calls from running two chains side by side.
    /// </summary>
    public void BattleHeroHpRefreshSetting()
    {
        string tValue = csCashItemInfoManager.GetInstance().GetItemCount("Item_05_Level");

        if (tValue != "0")
        {
            if (!IsInvoking("BattleHeroHpRefresh"))
            {
                Invoke("BattleHeroHpRefresh", 6.0f);
            }
        }
    }

    /// <summary>
    /// Clears the map 7 and 8 flags and cancels the boss, gold-mine and castle countdowns.
    /// Spawning, healing and auto gold keep running.
    /// </summary>
    public void InvokeTimeStop()
    {
        mIsDavilStage = false;
        mIsHeaven = false;

        if (IsInvoking("DavilBossTimeSetting"))
        {
            CancelInvoke("DavilBossTimeSetting");
        }

        if (IsInvoking("GoldMineTimeRefresh"))
        {
            CancelInvoke("GoldMineTimeRefresh");
        }

        if (IsInvoking("CastleTimeRefresh"))
        {
            CancelInvoke("CastleTimeRefresh");
        }
    }


    /// <summary>
    /// Heals the hero with the lowest hp fraction by the Item_05 amount, boosted by Item_22 and
    /// Item_2_05, then reschedules itself six seconds later. The chain keeps going as long as
    /// nothing cancels it, even when no hero is in battle.
    /// </summary>
    void BattleHeroHpRefresh()
    {
        if (mHeroObj.Count != 0)
        {
            int tHpIndex = 0;

            // Tracks the index with the smallest current / max ratio, and ties keep the earlier
            // hero. Heroes at 50/100, 30/100 and 30/60 give 0.5, 0.3 and 0.5, so index 1 is
            // healed.
            for (int i = 1; i < mHeroObj.Count; i++)
            {
                int tTemp1MaxHp = mHeroObj[i].GetComponent<csHeroBase>().mMaxHp;
                int tTemp1CurrHp = mHeroObj[i].GetComponent<csHeroBase>().mCurrHp;

                int tTemp2MaxHp = mHeroObj[tHpIndex].GetComponent<csHeroBase>().mMaxHp;
                int tTemp2CurrHp = mHeroObj[tHpIndex].GetComponent<csHeroBase>().mCurrHp;

                float tTempGauge = (float)tTemp1CurrHp / (float)tTemp1MaxHp;
                float tTempGauge2 = (float)tTemp2CurrHp / (float)tTemp2MaxHp;

                if (tTempGauge < tTempGauge2)
                {
                    tHpIndex = i;
                }
            }

            string tValue = csCashItemInfoManager.GetInstance().GetItemCount("Item_05_Level");
            int tTemp = int.Parse(tValue);

            int tValue2 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_05", "Value"));
            int tValue3 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_05", "Value_Add"));

            // The base heal at level L is Value + (L − 1) × Value_Add; with Value 10 and Value_Add
            // 5, level 3 heals 10 + 2 × 5 = 20.
            tValue2 += (tTemp - 1) * tValue3;

            string tValue4 = csCashItemInfoManager.GetInstance().GetItemCount("Item_22_Level");
            int tTemp2 = int.Parse(tValue4);

            // Item_22 becomes a percentage boost, and Item_2_05 adds its own points on top. A
            // total of 20 points adds about a fifth of the base heal, and the cast to int drops
            // the fraction.
            if (tTemp2 > 0)
            {
                int tValue5 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_22", "Value"));
                int tValue6 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_22", "Value_Add"));

                tValue5 += (tTemp2 - 1) * tValue6;

                string tSkill6Level = csCashItemInfoManager.GetInstance().GetItemCount("Item_2_05_Level");
                int tTemp4 = int.Parse(tSkill6Level);

                if (tTemp4 > 0)
                {
                    int tValue8 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_05", "Value"));
                    int tValue9 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_05", "Value_Add"));

                    // Level 1 uses Value alone; Value_Add applies from level 2 upward.
                    if (tTemp4 > 1)
                    {
                        tValue8 += (tTemp4 - 1) * tValue9;
                    }

                    tValue5 += tValue8;
                }
                

                float tValue7 = (float)tValue5 * 0.01f;

                tValue7 = Mathf.Ceil(tValue7 / 0.01f) * 0.01f;

                tValue2 += (int)(tValue2 * tValue7);
            }

            csHeroBase tCharacter = mHeroObj[tHpIndex].GetComponent<csHeroBase>();

            tCharacter.NaturalHeal(tValue2);
        }

        Invoke("BattleHeroHpRefresh", 6.0f);
    }

    /// <summary>
    /// Dispatches on the tag string; tags not listed here do nothing, and _info and _transform are
    /// not read.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "BossWarningEnd")
        {
            // The warning end is ignored once mBossCreating has been cleared, as EnterDavilBattle
            // and EnterCastleBattle do, so a boss cannot appear on the map just entered.
            if (mBossCreating)
            {
                BossCreate();
            }
        }
        else if (_tag == "BlackCoverOn")
        {
            // If mBlackCoverState is already set, this tag deactivates the cover and resets the
            // state. Otherwise, with a stage change pending, it sends "Off" and sets the state, so
            // the following arrival hides the cover.
            if (mBlackCoverState)
            {
                mBlackCoverAnim.gameObject.SetActive(false);
                mBlackCoverState = false;
            }
            else
            {
                // Wave mode and map moves are excluded here; map moves fade out through "MoveMap"
                // instead.
                if (!mIsWaveStage && mStageChange && !mMapChange)
                {
                    mStageChange = false;
                    mBlackCoverAnim.SetTrigger("Off");
                    mBlackCoverState = true;
                }
            }
        }
        else if (_tag == "MoveMap")
        {
            // Ends a map move. The cover gets "Off" and the state is set, so the next
            // "BlackCoverOn" hides it; the loading object is hidden and deaths count again.
            mBlackCoverAnim.SetTrigger("Off");
            mBlackCoverState = true;

            mLoadingController.SetActive(false);
            mMapChange = false;
        }
        else if (_tag == "WaveComplete")
        {
            // If the castle countdown is still running, setting mIngTimer to 120 lets its next
            // tick reach the limit and run the end-of-wave path.
            if (IsInvoking("CastleTimeRefresh"))
            {
                mIngTimer = 120;
            }

            mMainController.mMessagePopup.gameObject.SetActive(false);

            HeroRePlay();
        }
    }

    /// <summary>
    /// Clears the per-stage counters and flags. CreateMap and WaveCreateMap call it, so a freshly
    /// built map starts without a pending boss or stage change.
    /// </summary>
    void InfoReset()
    {
        mEnemyCount = 0;
        mEnemyDieCount = 0;
        mBossProgressbar.value = 0;
        mStageChange = false;
        mMapChange = false;
        mBossStage = false;
        mBossProgressbar.gameObject.SetActive(true);
    }

    /// <summary>
    /// Puts each hero in the list back into moving play. It runs after wave results, gold-mine
    /// results and map returns.
    /// </summary>
    public void HeroRePlay()
    {
        for (int i = 0; i < mHeroObj.Count; i++)
        {
            mHeroObj[i].GetComponent<csHeroBase>().mIsPlay = true;
            mHeroObj[i].GetComponent<csHeroBase>().mAnimation.PlayMove();
            mHeroObj[i].GetComponent<csHeroBase>().mRandomMoveState = true;
        }
    }

    /// <summary>
    /// Rebuilds the field from the saved map and stage. It destroys the old background, stops ore,
    /// derives reductions, kill target and spawn interval, loads the stage row, restarts spawning
    /// and instantiates the new background. Start and EnemyAllDelete with _map true call it, so
    /// callers must write the save keys first.
    /// </summary>
    public void CreateMap()
    {
        if (mMapObj != null)
        {
            Destroy(mMapObj);
        }

        // Cancelling here stops a queued ore from the previous map appearing on the new one.
        if (IsInvoking("CreateOre")) CancelInvoke("CreateOre");

        string mTempStage = csPlayerSecure.GetInstance().GetString("StageNumber");

        // Saves hold "Number_N". Stripping the prefix and defaulting an empty value to "1" makes a
        // fresh save start at map 1 stage 1.
        mTempStage = mTempStage.Replace("Number_", string.Empty);

        if (mTempStage == string.Empty)
        {
            mTempStage = "1";
        }

        mStageNumber = int.Parse(mTempStage);

        string mTempMap = csPlayerSecure.GetInstance().GetString("MapNumber");

        mTempMap = mTempMap.Replace("Number_", string.Empty);

        if (mTempMap == string.Empty)
        {
            mTempMap = "1";
        }

        mMapNumber = int.Parse(mTempMap);



        // Each staged map has its own reduction slope per stage S and its own base kill target.
        // Map 1 takes damage S − 1, map 2 both S − 1, map 3 magic 2(S − 1), map 4 damage 2(S − 1),
        // map 5 damage 3(S − 1) and map 6 both 3(S − 1); map 4 stage 6 therefore starts at 10
        // percent damage. The raw and shown values are set together, and DamageDownItemSetting
        // then recomputes the shown ones.
        if (mMapNumber == 1)
        {
            mTempDamage = mStageNumber - 1;
            mTempMagic = 0;

            mDamageDown = mStageNumber - 1;
            mMagicDamageDown = 0;

            mEnemyDieMaxCount = 10;

            csBGMManager.PlayBGM("BGM_Inn");
        }
        else if (mMapNumber == 2)
        {
            mTempDamage = mStageNumber - 1;
            mTempMagic = mStageNumber - 1;

            mDamageDown = mStageNumber - 1;
            mMagicDamageDown = mStageNumber - 1;

            mEnemyDieMaxCount = 14;

            csBGMManager.PlayBGM("BGM_Hookah_Bar");
        }
        else if (mMapNumber == 3)
        {
            mTempDamage = 0;
            mTempMagic = (mStageNumber - 1) * 2;

            mDamageDown = 0;
            mMagicDamageDown = (mStageNumber - 1) * 2;

            mEnemyDieMaxCount = 18;

            csBGMManager.PlayBGM("BGM_Orientation");
        }
        else if (mMapNumber == 4)
        {
            mTempDamage = (mStageNumber - 1) * 2;
            mTempMagic = 0;

            mDamageDown = (mStageNumber - 1) * 2;
            mMagicDamageDown = 0;

            mEnemyDieMaxCount = 22;

            csBGMManager.PlayBGM("BGM_Square_Pound");
        }
        else if (mMapNumber == 5)
        {
            mTempDamage = (mStageNumber - 1) * 3;
            mTempMagic = 0;

            mDamageDown = (mStageNumber - 1) * 3;
            mMagicDamageDown = 0;

            mEnemyDieMaxCount = 26;

            csBGMManager.PlayBGM("BGM_Chee_Zee_Cave_Video_Classica");
        }
        else if (mMapNumber == 6)
        {
            mTempDamage = (mStageNumber - 1) * 3;
            mTempMagic = (mStageNumber - 1) * 3;

            mDamageDown = (mStageNumber - 1) * 3;
            mMagicDamageDown = (mStageNumber - 1) * 3;

            mEnemyDieMaxCount = 15;

            csBGMManager.PlayBGM("BGM_Meditation");
        }
        else if (mMapNumber == 7)
        {
            // Map 7 uses flat reductions, 20 on floor 1 and 50 on later floors, and restarts both
            // second counters.
            mIsDavilStage = true;


            if (mStageNumber == 1)
            {
                mTempDamage = 20;
                mTempMagic = 0;

                mDamageDown = 20;
                mMagicDamageDown = 0;
                
            }
            else
            {
                mTempDamage = 50;
                mTempMagic = 0;

                mDamageDown = 50;
                mMagicDamageDown = 0;
            }

            mIngTimer = 0;
            mDavilBossTime = 0;

            mEnemyDieMaxCount = 10;

            csBGMManager.PlayBGM("BGM_Echinoderm_Regeneration");
        }
        else if (mMapNumber == 8)
        {
            // Map 8 also sets mIsHeaven and reduces both kinds: 20 damage and 40 magic on floor 1,
            // then 40 and 80 on later floors.
            mIsDavilStage = true;
            mIsHeaven = true;

            if (mStageNumber == 1)
            {
                mTempDamage = 20;
                mTempMagic = 40;
                
                mDamageDown = 20;
                mMagicDamageDown = 40;
            }
            else
            {
                mTempDamage = 40;
                mTempMagic = 80;

                mDamageDown = 40;
                mMagicDamageDown = 80;
            }

            mIngTimer = 0;
            mDavilBossTime = 0;

            mEnemyDieMaxCount = 10;

            csBGMManager.PlayBGM("BGM_Sergey_Cheremisinov_Naive");
        }
        else if (mMapNumber == 11)
        {
            // 골드 광산
            mTempDamage = 0;
            // The gold mine has no reductions. mEnemyDieMaxCount keeps its last value, and the
            // boss bar is hidden for this map further down.
            mTempMagic = 0;

            mDamageDown = 0;
            mMagicDamageDown = 0;

            mIngTimer = 0;
            mDavilBossTime = 0;

            csBGMManager.PlayBGM("BGM_Takeoff");
        }

        // Any map other than 7 drops a DavilBossTimeSetting tick still queued from a previous run.
        if (mMapNumber != 7)
        {
            if (IsInvoking("DavilBossTimeSetting"))
            {
                CancelInvoke("DavilBossTimeSetting");
            }
        }

        // This call must follow the table above, because it overwrites mDamageDown and
        // mMagicDamageDown with mTempDamage and mTempMagic minus the item deductions.
        DamageDownItemSetting();

        mDamageDownLabel.text = mDamageDown.ToString() + "%";
        mMagicDownLabel.text = mMagicDamageDown.ToString() + "%";

        // Converts the percent into the fraction handed to enemies: 24 becomes 0.24, snapped up to
        // a multiple of 0.01. Zero skips the snapping and stays exactly 0.
        if (mDamageDown != 0)
        {
            mDamageDownValue = (float)mDamageDown;
            mDamageDownValue *= 0.01f;
            mDamageDownValue = Mathf.Ceil(mDamageDownValue / 0.01f) * 0.01f;
        }
        else
        {
            mDamageDownValue = 0;
        }

        if (mMagicDamageDown != 0)
        {
            mMagicDamageDownValue = (float)mMagicDamageDown;
            mMagicDamageDownValue *= 0.01f;

            mMagicDamageDownValue = Mathf.Ceil(mMagicDamageDownValue / 0.01f) * 0.01f;
        }
        else
        {
            mMagicDamageDownValue = 0;
        }



        // Runs after the reductions and resets the kill counts, the bar and both change flags for
        // the new map.
        InfoReset();

        

        // On map 7 floor 1, both arrow buttons are dimmed to 70 percent alpha with the second
        // sprite. The other cases show the first sprite at full alpha.
        if (mStageNumber == 1)
        {
            if (mMapNumber != 7)
            {
                mMapPrevButtonObj.spriteName = "Ui_MapButton(1)";
                mMapPrevButtonObj.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                mMapNextButtonObj.spriteName = "Ui_MapButton(1)";
                mMapNextButtonObj.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
            else
            {
                mMapPrevButtonObj.spriteName = "Ui_MapButton(2)";
                mMapPrevButtonObj.color = new Color(1.0f, 1.0f, 1.0f, 0.7f);
                mMapNextButtonObj.spriteName = "Ui_MapButton(2)";
                mMapNextButtonObj.color = new Color(1.0f, 1.0f, 1.0f, 0.7f);
            }
        }
        else
        {
            if (mStageNumber < 25)
            {
                mMapPrevButtonObj.spriteName = "Ui_MapButton(1)";
                mMapPrevButtonObj.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                mMapNextButtonObj.spriteName = "Ui_MapButton(1)";
                mMapNextButtonObj.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
            else
            {
                mMapPrevButtonObj.spriteName = "Ui_MapButton(1)";
                mMapPrevButtonObj.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                mMapNextButtonObj.spriteName = "Ui_MapButton(1)";
                mMapNextButtonObj.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
        }

        

        // Staged maps add 5 kills per full five stages and shorten the spawn interval by 0.11 s
        // per stage, so map 3 stage 10 needs 18 + 10 = 28 kills at 3.0 − 0.99 = 2.01 s. Maps 7 and
        // 8 keep their base of 10 kills and spawn every second.
        float tTemp = 3.0f;

        if (mMapNumber != 7 && mMapNumber != 8)
        {
            int tTemp2 = mStageNumber;

            tTemp2 /= 5;

            mEnemyDieMaxCount += (tTemp2 * 5);

            if (mStageNumber - 1 > 0)
            {
                tTemp = 3.0f - (float)(mStageNumber - 1) * 0.11f;
            }

            mEnemyCreateTime = tTemp;
        }
        else
        {
            if (mStageNumber == 1)
            {
                mEnemyCreateTime = 1.0f;
            }
            else
            {
                mEnemyCreateTime = 1.0f;
            }
        }

        int tTemp3 = mMapNumber;

        // Map 11 shares the eighth label entry, so its stage label reads that entry followed by 11
        // and the stage.
        if (mMapNumber == 11)
        {
            tTemp3 = 8;
        }


        if (mMapNumber != 7 && mMapNumber != 8)
        {
            mStageLabel.text = mMapName[tTemp3 - 1] + " " + mMapNumber.ToString() + " - " + mStageNumber.ToString();
        }
        else if (mMapNumber == 7)
        {
            mStageLabel.text = LO.UILabelString("Text_1_361") + " " + mStageNumber.ToString() + LO.UILabelString("Text_1_145");
        }
        else if (mMapNumber == 8)
        {
            mStageLabel.text = LO.UILabelString("Text_1_374") + " " + mStageNumber.ToString() + LO.UILabelString("Text_1_145");
        }

        

        // Writes the stage back in "Number_N" form, which also turns an empty save into
        // "Number_1".
        csPlayerSecure.GetInstance().SetString("StageNumber", "Number_" + mStageNumber.ToString());

        string mMapTemp = mMapNumber.ToString();

        string mStageTemp = mStageNumber.ToString();

        // The row key pads both numbers to two digits, so map 3 stage 7 reads "Map_03_07".
        if (mMapTemp.Length == 1)
        {
            mMapTemp = "0" + mMapTemp;
        }

        if (mStageTemp.Length == 1)
        {
            mStageTemp = "0" + mStageTemp;
        }



        // The gold mine has no map row, so the enemy keys, levels and cap keep the values of the
        // previous map.
        if (mMapNumber != 11)
        {
            mCurrentMapInfo = csPlayerInfoManager.GetInstance().GetXmlData("Map", "Map_" + mMapTemp + "_" + mStageTemp);

            mEnemyKey = mCurrentMapInfo["MonsterComing"].Split('_');

            mMBossKey = mCurrentMapInfo["BossComing"];
            mBossKey = mCurrentMapInfo["ActBoss"];
            mEnemyLevel = int.Parse(mCurrentMapInfo["MonsterLevel"]);
            mBossLevel = int.Parse(mCurrentMapInfo["BossLevel"]);
            mMaxCount = int.Parse(mCurrentMapInfo["MaxCount"]);
        }

            // Spawning and ore wait for the tutorial flag. The gold mine builds its single target
            // further down instead, and maps 7 and 8 get no ore.
            string tTutorial = csPlayerSecure.GetInstance().GetString("TutorialSate");

            if (tTutorial == "Y" && mMapNumber != 11)
            {
                if (!IsInvoking("CreateEnemySetting"))
                {
                    Invoke("CreateEnemySetting", mEnemyCreateTime);
                }

                if (mMapNumber != 7 && mMapNumber != 8)
                {
                    CreateOreSetting();
                }
            }

        // Picks the background prefab for each map; the gold mine reuses the cave background.
        string mType = string.Empty;

        if (mMapNumber == 1)
        {
            mType = "bg/Glassland";
        }
        else if (mMapNumber == 2)
        {
            mType = "bg/Desert";
        }
        else if (mMapNumber == 3)
        {
            mType = "bg/Cave";
        }
        else if (mMapNumber == 4)
        {
            mType = "bg/Iceland";
        }
        else if (mMapNumber == 5)
        {
            mType = "bg/Kingdom";
        }
        else if (mMapNumber == 6)
        {
            mType = "bg/Lava";
        }
        else if (mMapNumber == 7)
        {
            mType = "bg/Devilmap";
        }
        else if (mMapNumber == 8)
        {
            mType = "bg/Havenmap";
        }
        else if (mMapNumber == 11)
        {
            mType = "bg/Cave";
        }

        mMapObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(mType, string.Empty);
        // Taken from the new background so BossCreate's trigger reaches the animator now on
        // screen.
        mMapAnim = mMapObj.GetComponentInChildren<Animator>();

        // The gold mine cancels the spawn loop, swaps the map name for the timer and hides the
        // boss bar. It then spawns its single target through CreateEnemy and starts the one-second
        // countdown.
        if (mMapNumber == 11)
        {
            if (IsInvoking("CreateEnemySetting"))
            {
                CancelInvoke("CreateEnemySetting");
            }

            mMapNameObj.SetActive(false);
            mTimerObj.SetActive(true);
            mBossProgressbar.gameObject.SetActive(false);

            mTimerLabel.text = "02:00";

            // 골드 Enemy 생성
            CreateEnemy();

            Invoke("GoldMineTimeRefresh", 1.0f);
        }
        else
        {
            // Leaving the gold mine or wave mode stops their countdowns, so neither can fire on
            // the new map.
            if (IsInvoking("GoldMineTimeRefresh"))
            {
                CancelInvoke("GoldMineTimeRefresh");
            }

            if (IsInvoking("CastleTimeRefresh"))
            {
                CancelInvoke("CastleTimeRefresh");
            }

            mMapNameObj.SetActive(true);
            mBossProgressbar.gameObject.SetActive(true);
            mTimerObj.SetActive(false);

            // Opens the "popup/Comment" prefab when "MapMoveCount" reads "Count_3",
            // "ReviewPopupState" is neither "Y" nor "Success", and "TodaySuccess" is not "Y". The
            // count is set back to "Count_0" when the prompt opens.
            string tReivewState = csPlayerSecure.GetInstance().GetString("ReviewPopupState");

            if (tReivewState != "Y" && tReivewState != "Success")
            {
                string tMoveCount = csPlayerSecure.GetInstance().GetString("MapMoveCount");

                tMoveCount = tMoveCount.Replace("Count_", string.Empty);

                if (tMoveCount == string.Empty)
                {
                    tMoveCount = "0";
                }

                if (tMoveCount == "3")
                {
                    string tTodayReview = csPlayerSecure.GetInstance().GetString("TodaySuccess");

                    if (tTodayReview != "Y")
                    {
                        csPlayerSecure.GetInstance().SetString("MapMoveCount", "Count_0");

                        GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("popup/Comment", string.Empty);

                        tPrefab.transform.parent = mMainController.mAnchor_Center;

                        tPrefab.transform.localPosition = Vector3.zero;
                        tPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns the raw reductions into the shown ones. Item_16 lowers the magic reduction and Item_18
    /// the damage reduction by Value + (L − 1) × Value_Add, clamped at zero. With mTempMagic 48,
    /// Value 5, Value_Add 1 and level 4, the magic reduction becomes 48 − 8 = 40.
    /// </summary>
    void DamageDownItemSetting()
    {
        // Damage Down
        string mSkillLevel = csCashItemInfoManager.GetInstance().GetItemCount("Item_16_Level");

        if (mSkillLevel != "0")
        {
            int mTemp = int.Parse(mSkillLevel);

            int tValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_16", "Value"));
            int tValue2 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_16", "Value_Add"));

            tValue += (mTemp - 1) * tValue2;

            // Down 완료
            int tValue3 = mTempMagic;

            tValue3 -= tValue;

            mMagicDamageDown = tValue3;
        }
        else
        {
            mMagicDamageDown = mTempMagic;
        }

        if (mMagicDamageDown < 0)
        {
            mMagicDamageDown = 0;
        }


        // Damage Down
        mSkillLevel = csCashItemInfoManager.GetInstance().GetItemCount("Item_18_Level");

        if (mSkillLevel != "0")
        {
            int mTemp = int.Parse(mSkillLevel);

            int tValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_18", "Value"));
            int tValue2 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_18", "Value_Add"));

            tValue += (mTemp - 1) * tValue2;

            // Down 완료
            int tValue3 = mTempDamage;

            tValue3 -= tValue;

            mDamageDown = tValue3;
        }
        else
        {
            mDamageDown = mTempDamage;
        }

        if (mDamageDown < 0)
        {
            mDamageDown = 0;
        }
    }

    //////////////////////////// Gold Mine //////////////////////////////

    void GoldMineTimeRefresh()
    {
        // Adds one second per call and shows the remaining time as MM:SS. With 75 seconds left the
        // label reads "01:15", because the Length checks supply the leading zeros.
        mIngTimer++;

        int tTemp = mGoldMineTime - mIngTimer;

        int tTime1 = tTemp / 60;
        int tTime2 = tTemp % 60;

        string tTimeString1 = string.Format("{0:D2}", tTime1.ToString());
        string tTimeString2 = string.Format("{0:D2}", tTime2.ToString());

        if (tTimeString1.Length == 1)
        {
            tTimeString1 = "0" + tTimeString1;
        }

        if (tTimeString2.Length == 1)
        {
            tTimeString2 = "0" + tTimeString2;
        }

        mTimerLabel.text = tTimeString1 + ":" + tTimeString2;

        // Time is up. The counter restarts, the timeout flag blocks a late payout in EnemyDie,
        // heroes are reset, and the fail panel opens with this controller attached.
        if (mIngTimer >= mGoldMineTime)
        {
            mIngTimer = 0;

            mGoldMineTimeOver = true;

            for (int i = 0; i < mHeroObj.Count; i++)
            {
                csHeroBase tHeroObj = mHeroObj[i].GetComponent<csHeroBase>();

                tHeroObj.ResetInfo();
            }

            GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GoldMineFailPanel", string.Empty);

            tPrefab.transform.parent = mMainController.mAnchor_Center;

            tPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            tPrefab.transform.position = Vector3.zero;

            tPrefab.GetComponent<csGoldMineClearController>().mEnemyCreateController = this;
        }
        else
        {
            // Otherwise the next tick is queued one second later; CancelInvoke on this method name
            // is what stops the countdown.
            Invoke("GoldMineTimeRefresh", 1.0f);
        }
    }

    /// <summary>
    /// Castle and tree countdown against 120 seconds, ticking once a second through Invoke. At the
    /// limit the heroes are reset, the result panel for the current variant opens, the enemies are
    /// cleared and the wave spawner is cancelled.
    /// </summary>
    void CastleTimeRefresh()
    {
        mIngTimer++;

        int tTargetTime = 120;

        if (mChristmasTree)
        {
            tTargetTime = 120;
        }

        int tTemp = tTargetTime - mIngTimer;

        int tTime1 = tTemp / 60;
        int tTime2 = tTemp % 60;

        string tTimeString1 = string.Format("{0:D2}", tTime1.ToString());
        string tTimeString2 = string.Format("{0:D2}", tTime2.ToString());

        if (tTimeString1.Length == 1)
        {
            tTimeString1 = "0" + tTimeString1;
        }

        if (tTimeString2.Length == 1)
        {
            tTimeString2 = "0" + tTimeString2;
        }

        mTimerLabel.text = tTimeString1 + ":" + tTimeString2;

        if (mIngTimer >= tTargetTime)
        {
            // 시간이 다 되었으니 작전 실패
            for (int i = 0; i < mHeroObj.Count; i++)
            {
                csHeroBase tHeroObj = mHeroObj[i].GetComponent<csHeroBase>();

                tHeroObj.ResetInfo();
            }

            mIngTimer = 0;

            mMainController.mPopupState = true;

            GameObject tPrefab = null;

            if (mChristmasTree)
            {
                tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/TreePanel", string.Empty);
            }
            else
            {
                tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/TowerPanel", string.Empty);
            }
            
            tPrefab.transform.parent = mMainController.mAnchor_Center;

            tPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            tPrefab.transform.position = Vector3.zero;

            tPrefab.GetComponent<csTowerPopupController>().mMainController = mMainController;
            tPrefab.GetComponent<csTowerPopupController>().ShowClearPopup(mChristmasTree);

            // EnemyAllDelete leaves a castle found at the front of the list alive. It only drops
            // the castle from the list when it clears the container.
            EnemyAllDelete(false, true);

            if (IsInvoking("WaveCreateEnemy"))
            {
                CancelInvoke("WaveCreateEnemy");
            }
        }
        else
        {
            Invoke("CastleTimeRefresh", 1.0f);
        }
    }

    /// <summary>
    /// Setting 120 makes the next CastleTimeRefresh tick (121 ≥ 120) end the wave through the
    /// timeout path.
    /// </summary>
    public void TowerGiveUp()
    {
        mIngTimer = 120;
    }

    /// <summary>
    /// Leaves wave mode. It removes and destroys the castle, decides which map to return to, and
    /// writes the map states plus the map and stage saves. It then rebuilds the field through
    /// EnemyAllDelete(true, true) behind the cover and loading screen until "MoveMap" arrives.
    /// </summary>
    public void WaveMapEnd()
    {
        csBGMManager.PlayEffect("Sound_0_14_next_map");

        mEnemyContainer.Remove(mCastleObj);
        Destroy(mCastleObj);

        string mAgoTemp = csPlayerSecure.GetInstance().GetString("AgoMapNumber");

        mAgoTemp = mAgoTemp.Replace("Number_", string.Empty);

        // AgoMapNumber holds the map index minus one, as EnterCastleBattle saves it, so the return
        // map is that value plus one: 2 returns to map 3, while 10 or 11 fall back to map 1.
        int tTempAgoMap = int.Parse(mAgoTemp);

        if (tTempAgoMap == 10 || tTempAgoMap == 11)
        {
            tTempAgoMap = 0;
        }

        string tTempGiveUpState = csPlayerSecure.GetInstance().GetString("WaveGiveUpState");

        // After a give-up, "WaveGiveUpChangeMap" ("Map_N") overrides the return index; the give-up
        // state is then reset to "N".
        if (tTempGiveUpState == "Y")
        {
            string tMap = csPlayerSecure.GetInstance().GetString("WaveGiveUpChangeMap");

            tMap = tMap.Replace("Map_", string.Empty);

            tTempAgoMap = int.Parse(tMap);
        }

        csPlayerSecure.GetInstance().SetString("WaveGiveUpState", "N");

        csPlayerSecure.GetInstance().SetString("MapState_11", "Ready");
        csPlayerSecure.GetInstance().SetString("MapState_" + tTempAgoMap.ToString(), "Battle");

        // The button controller's index is one-based while the MapState keys use the value below
        // it, hence the + 1 here and in the saved map number.
        mMainController.mMapButtonController.mCurrentMapIndex = tTempAgoMap + 1;


        csPlayerSecure.GetInstance().SetString("MapNumber", "Number_" + (tTempAgoMap + 1).ToString());
        csPlayerSecure.GetInstance().SetString("StageNumber", "Number_1");

        mMainController.mMapButtonController.RefreshList();

        mIsWaveStage = false;
        mMapChange = true;

        // The saves must already hold the return map, because EnemyAllDelete with _map true calls
        // CreateMap, which reads them.
        EnemyAllDelete(true, true);

        mBlackCoverAnim.gameObject.SetActive(true);

        mLoadingController.SetActive(true);

        HeroRePlay();
    }

    /// <summary>
    /// With auto gold on, the period at Item_06 level L is Value − (L − 1) × Value_Add seconds;
    /// with Value 30 and Value_Add 2, level 6 gives 30 − 5 × 2 = 20. The first count runs
    /// immediately unless a tick is already queued.
    /// </summary>
    public void GetAutoGoldSetting()
    {
        string tAutoGold = csCashItemInfoManager.GetInstance().GetItemCount("GetGoldAutoState");

        if (tAutoGold == "Y")
        {
            mGetAutoGoldStae = true;
            // 골드 만드는 시간
            int tValue3 = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_06_Level"));

            int tValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_06", "Value"));
            int tValue2 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_06", "Value_Add"));

            tValue -= (tValue3 - 1) * tValue2;

            // 골드 젠은 시간 설정
            mGetAutoGoldMaxTime = tValue;

            if (!IsInvoking("GetAutoGoldTimeCount"))
            {
                GetAutoGoldTimeCount();
            }
        }
    }

    /// <summary>
    /// Counts one second per call while the gate is open. At the period it resets the count and
    /// hands over to GetAutoGold, which queues the next count; clearing mGetAutoGoldStae ends the
    /// chain at its next call.
    /// </summary>
    void GetAutoGoldTimeCount()
    {
        if (mGetAutoGoldStae)
        {
            mGetAutoGoldTime++;

            if (mGetAutoGoldTime >= mGetAutoGoldMaxTime)
            {
                mGetAutoGoldTime = 0;

                GetAutoGold();
            }
            else
            {
                Invoke("GetAutoGoldTimeCount", 1.0f);
            }
        }
    }

    /// <summary>
    /// 이벤트 보스
    /// </summary>
    public void GetAutoGoldEnd()
    {
        // Closing the gate stops GetAutoGold from queuing again, and the cancel drops a tick that
        // is already waiting.
        mGetAutoGoldStae = false;

        // Event 보스는 어려우니깐 시간 치트를 막음
        if (IsInvoking("GetAutoGoldTimeCount"))
        {
            CancelInvoke("GetAutoGoldTimeCount");
        }
    }

    /// <summary>
    /// Sends Listener("Money") to the first hero whose mMoney has reached mMaxMoney, one hero per
    /// period. If no hero is full, nothing happens until the next period.
    /// </summary>
    void GetAutoGold()
    {
        if (mHeroObj.Count > 0)
        {
            // 가져올 수 있는 플레이어 체크
            for (int i = 0; i < mHeroObj.Count; i++)
            {
                csHeroBase tHeroBase = mHeroObj[i].GetComponent<csHeroBase>();

                if (tHeroBase.mMoney >= tHeroBase.mMaxMoney)
                {
                    tHeroBase.Listener("Money");
                    break;
                }
            }
        }

        if (mGetAutoGoldStae)
        {
            Invoke("GetAutoGoldTimeCount", 1.0f);
        }
    }

    /// <summary>
    /// Returns from the gold mine or a finished map 7 or 8 run. It clears the leftover target,
    /// picks the map to go back to, and passes that index to the map button controller as "RESULT"
    /// with "ButtonReady".
    /// </summary>
    public void GoldMineClear()
    {
        // On the gold mine the target sits at index 0. Maps 7 and 8 skip this, since their enemies
        // were already removed when the run ended.
        if (mEnemyContainer.Count > 0 && mMapNumber != 7 && mMapNumber != 8)
        {
            Destroy(mEnemyContainer[0]);
            mEnemyContainer.Clear();
        }

        string mAgoTemp = csPlayerSecure.GetInstance().GetString("AgoMapNumber");

        mAgoTemp = mAgoTemp.Replace("Number_", string.Empty);

        int tTempAgoMap = int.Parse(mAgoTemp);

        // Return indexes of 6, 7, 10 or 11 fall back to 0, which the map controller then receives.
        if (tTempAgoMap == 10 || tTempAgoMap == 11 || tTempAgoMap == 6 || tTempAgoMap == 7)
        {
            tTempAgoMap = 0;
        }

        if (mMapNumber == 7 || mMapNumber == 8)
        {
            // For maps 7 and 8, "MapState_" with the map number minus one goes back to "Ready" and
            // heroes return to their bottom slots. The loop walks a copy, so it is unaffected if
            // those calls change mHeroObj.
            csPlayerSecure.GetInstance().SetString("MapState_" + (mMapNumber - 1).ToString(), "Ready");

            List<GameObject> tHeroObj = new List<GameObject>(mHeroObj);

            for (int i = 0; i < tHeroObj.Count; i++)
            {
                tHeroObj[i].GetComponent<csHeroBase>().InBottomSlot();
            }
        }

        Dictionary<string, string> tDic = new Dictionary<string, string>();
        tDic.Add("RESULT", tTempAgoMap.ToString());

        mMainController.mMapButtonController.Listener("ButtonReady", tDic);

        ///// AgoMapNumber
        mGoldMineTimeOver = false;

        HeroRePlay();
    }

    /// <summary>
    /// Handles one enemy death according to the mode: the gold-mine payout, castle waves (maps 12
    /// and 20), or staged and floor maps, where it drives drops, quests, the boss bar and
    /// respawning.
    /// </summary>
    public void EnemyDie(GameObject _object)
    {
        if (mMapNumber == 11)
        {
            // 골드 광산
            if (!mStageChange && !mGoldMineTimeOver && !mMapChange)
            {
                // The payout runs once. The countdown is stopped first, and the guards skip kills
                // after a timeout or during a stage or map change.
                CancelInvoke("GoldMineTimeRefresh");
                mIngTimer = 0;

                // 보상 지급
                string tGoldMineLevel = csPlayerSecure.GetInstance().GetString("GoldMineLevel");

                // The reward follows "GoldMineLevel" ("Level_N"): 8000 at level 1, 24000 at level
                // 2 and 60000 otherwise, raised by the Item_14 percentage when that item is owned.
                // Without Item_14, level 2 pays exactly 24000.
                tGoldMineLevel = tGoldMineLevel.Replace("Level_", string.Empty);

                // 광석 업그레이드 파악
                string tSkill14Level = csCashItemInfoManager.GetInstance().GetItemCount("Item_14_Level");
                int tTemp2 = int.Parse(tSkill14Level);

                float tValue7 = 0;

                if (tTemp2 > 0)
                {
                    int tValue8 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_14", "Value"));
                    int tValue9 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_14", "Value_Add"));

                    tValue8 += (tTemp2 - 1) * tValue9;

                    tValue7 = tValue8;
                }

                tValue7 *= 0.01f;

                tValue7 = Mathf.Ceil(tValue7 / 0.01f) * 0.01f;

                int tGoldMine = 0;

                if (tGoldMineLevel == "1")
                {
                    tGoldMine = 8000;

                    if (tValue7 > 0)
                    {
                        tGoldMine += (int)(tGoldMine * tValue7);
                    }
                }
                else if (tGoldMineLevel == "2")
                {
                    tGoldMine = 24000;

                    if (tValue7 > 0)
                    {
                        tGoldMine += (int)(tGoldMine * tValue7);
                    }
                }
                else
                {
                    tGoldMine = 60000;

                    if (tValue7 > 0)
                    {
                        tGoldMine += (int)(tGoldMine * tValue7);
                    }
                }

                // 골드 지급
                csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", tGoldMine.ToString(), false);
                // The gold is added to "CurrentGold" before the panel opens, and RefreshCharge
                // updates the display at once.
                mMainController.RefreshCharge();

                GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GoldmineClearPanel", string.Empty);

                tPrefab.transform.parent = mMainController.mAnchor_Center;

                tPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                tPrefab.transform.position = Vector3.zero;

                tPrefab.GetComponent<csGoldMineClearController>().mEnemyCreateController = this;
                tPrefab.GetComponent<csGoldMineClearController>().mGoldLabel.text = tGoldMine.ToString() + "G";
            }
        }
        else if (mMapNumber == 12 || mMapNumber == 20)
        {
            #region Castle 공성 부분

            // Only the castle's own death ends the wave; other wave enemies go to the else branch
            // below.
            if (_object.GetComponent<csEnemyBase>().mIsCastle)
            {
                // Castle Destroy
                int tStage = 0;

                string tTemp = string.Empty;

                if (mChristmasTree)
                {
                    // The stage comes from "TreeStage" or "WaveStage" ("Wave_N", where empty means
                    // 1) and drives the chest chance and the next stage number.
                    tTemp = csPlayerSecure.GetInstance().GetString("TreeStage");

                    tTemp = tTemp.Replace("Wave_", string.Empty);

                    if (tTemp == string.Empty)
                    {
                        tTemp = "1";
                    }

                    tStage = int.Parse(tTemp);
                }
                else
                {
                    tTemp = csPlayerSecure.GetInstance().GetString("WaveStage");

                    tTemp = tTemp.Replace("Wave_", string.Empty);

                    if (tTemp == string.Empty)
                    {
                        tTemp = "1";
                    }

                    tStage = int.Parse(tTemp);
                }

                // The chest chance is 10 + 2 × (stage − 1) percent, capped at 18: stage 3 gives
                // 14, and stage 5 and later give 18. The roll is an integer from 0 to 99, so a
                // chance of 14 wins on 0 through 13.
                float tBoxPer = Random.Range(0, 100);

                float tPer = 10;

                tPer += (tStage - 1) * 2;

                if (tPer > 18)
                {
                    tPer = 18;
                }
                if (tBoxPer < tPer)
                {
                    // Box 지급 끝
                    string tAutoChest = csCashItemInfoManager.GetInstance().GetItemCount("GetBoxAutoState");

                    // Without auto chest, a chest button appears at the chest anchor. Grade odds
                    // for the tree are C 10, B 45, A 30, S 10 and X 5 percent; for the castle they
                    // are C 10, B 50, A 30 and S 10.
                    if (tAutoChest != "Y")
                    {
                        csBGMManager.PlayEffect("Sound_0_12_box_drop");
                        // 박스 랜덤 생성
                        GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestButton", string.Empty);

                        tPrefab.transform.parent = mMainController.mChestAnchor;
                        tPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                        Vector3 tTempPos = new Vector3(0.0f, 0.0f, 0.0f);

                        tPrefab.transform.localPosition = tTempPos;

                        int tPerMake = Random.Range(0, 100);

                        string mBoxType = string.Empty;

                        if (mChristmasTree)
                        {
                            if (tPerMake < 10)
                            {
                                mBoxType = "C";
                            }
                            else if (tPerMake >= 10 && tPerMake < 55)
                            {
                                mBoxType = "B";
                            }
                            else if (tPerMake >= 55 && tPerMake < 85)
                            {
                                mBoxType = "A";
                            }
                            else if (tPerMake >= 85 && tPerMake < 95)
                            {
                                mBoxType = "S";
                            }
                            else if (tPerMake >= 95)
                            {
                                mBoxType = "X";
                            }
                        }
                        else
                        {
                            if (tPerMake < 10)
                            {
                                mBoxType = "C";
                            }
                            else if (tPerMake >= 10 && tPerMake < 60)
                            {
                                mBoxType = "B";
                            }
                            else if (tPerMake >= 60 && tPerMake < 90)
                            {
                                mBoxType = "A";
                            }
                            else if (tPerMake >= 90)
                            {
                                mBoxType = "S";
                            }
                        }

                        tPrefab.GetComponent<csChestButtonSetting>().SettingImage(mBoxType, 0, "번식의탑");
                        tPrefab.GetComponent<csChestButtonSetting>().mMainController = mMainController;
                    }
                    else
                    {
                        // With auto chest, a free slot is sought first. An extra box slot applies
                        // when incentive 12 is "Y" and OpenAddBoxSlotCount (empty means 1) exceeds
                        // the "AddBox" count; otherwise a hero item slot applies when
                        // OpenHeroItemButtonSlotCount exceeds Box plus Item.
                        string tBoxType = string.Empty;

                        string tSlot = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");

                        if (tSlot == "Y")
                        {
                            string tExtraSlot = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");

                            tExtraSlot = tExtraSlot.Replace("Count_", string.Empty);

                            if (tExtraSlot == string.Empty)
                            {
                                tExtraSlot = "1";
                            }

                            int tValue2 = int.Parse(tExtraSlot);
                            int tValue3 = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));

                            if (tValue2 > tValue3)
                            {
                                tBoxType = "AddBox";
                            }
                        }

                        if (tBoxType == string.Empty)
                        {
                            string tSlotCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");

                            tSlotCount = tSlotCount.Replace("Count_", string.Empty);

                            int tValue2 = int.Parse(tSlotCount);

                            int tValue3 = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));

                            int tValue4 = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));

                            if (tValue2 > tValue3 + tValue4)
                            {
                                tBoxType = "Box";
                            }
                        }

                        // A free slot takes the box directly through BoxGet. With no slot, a chest
                        // button appears instead with different odds: C 10, B 30, A 50 and S 10
                        // percent.
                        if (tBoxType != string.Empty)
                        {
                            int tPerMake = Random.Range(0, 100);

                            string mBoxType = string.Empty;

                            if (mChristmasTree)
                            {
                                if (tPerMake < 10)
                                {
                                    mBoxType = "C";
                                }
                                else if (tPerMake >= 10 && tPerMake < 55)
                                {
                                    mBoxType = "B";
                                }
                                else if (tPerMake >= 55 && tPerMake < 85)
                                {
                                    mBoxType = "A";
                                }
                                else if (tPerMake >= 85 && tPerMake < 95)
                                {
                                    mBoxType = "S";
                                }
                                else if (tPerMake >= 95)
                                {
                                    mBoxType = "X";
                                }
                            }
                            else
                            {
                                if (tPerMake < 10)
                                {
                                    mBoxType = "C";
                                }
                                else if (tPerMake >= 10 && tPerMake < 60)
                                {
                                    mBoxType = "B";
                                }
                                else if (tPerMake >= 60 && tPerMake < 90)
                                {
                                    mBoxType = "A";
                                }
                                else if (tPerMake >= 90)
                                {
                                    mBoxType = "S";
                                }
                            }
                            
                            mMainController.BoxGet(null, mBoxType, 0, LO.UILabelString("Text_1_183"));
                        }
                        else
                        {
                            csBGMManager.PlayEffect("Sound_0_12_box_drop");
                            // 박스 랜덤 생성
                            GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestButton", string.Empty);

                            tPrefab.transform.parent = mMainController.mChestAnchor;
                            tPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                            Vector3 tTempPos = new Vector3(0.0f, 0.0f, 0.0f);

                            tPrefab.transform.localPosition = tTempPos;

                            int tPerMake = Random.Range(0, 100);

                            string mBoxType = string.Empty;

                            if (tPerMake < 10)
                            {
                                mBoxType = "C";
                            }
                            else if (tPerMake >= 10 && tPerMake < 40)
                            {
                                mBoxType = "B";
                            }
                            else if (tPerMake >= 40 && tPerMake < 90)
                            {
                                mBoxType = "A";
                            }
                            else if (tPerMake >= 90)
                            {
                                mBoxType = "S";
                            }

                            tPrefab.GetComponent<csChestButtonSetting>().SettingImage(mBoxType, 0, "번식의탑");
                            tPrefab.GetComponent<csChestButtonSetting>().mMainController = mMainController;
                        }
                    }
                }

                // mCastleDestroy stops WaveSettingEnemy from queuing wave spawns until
                // WaveCreateMap builds the next wave and clears it.
                mCastleDestroy = true;

                for (int i = 0; i < mHeroObj.Count; i++)
                {
                    csHeroBase tHeroObj = mHeroObj[i].GetComponent<csHeroBase>();
                    tHeroObj.ResetInfo();
                }

                EnemyAllDelete(false, true);

                // 보석 지급
                string tWaveGetGem = csPlayerSecure.GetInstance().GetString("WaveGetGem");

                // Gem and honor totals are stored as "Count_N". The wave row's Gem and Honor
                // values are added to them each time a castle falls.
                tWaveGetGem = tWaveGetGem.Replace("Count_", string.Empty);

                if (tWaveGetGem == string.Empty)
                {
                    tWaveGetGem = "0";
                }

                int tTempGem = int.Parse(tWaveGetGem);

                int tCurrentGem = int.Parse(mCurrentWaveInfo["Gem"]);

                tTempGem += tCurrentGem;

                csPlayerSecure.GetInstance().SetString("WaveGetGem", "Count_" + tTempGem.ToString());


                // 명예 지금 및 스테이지 증가
                string tWaveGetHonor = csPlayerSecure.GetInstance().GetString("WaveGetHonor");

                tWaveGetHonor = tWaveGetHonor.Replace("Count_", string.Empty);

                if (tWaveGetHonor == string.Empty)
                {
                    tWaveGetHonor = "0";
                }

                int tTempHonor = int.Parse(tWaveGetHonor);

                int tCurrentHonor = int.Parse(mCurrentWaveInfo["Honor"]);

                tTempHonor += tCurrentHonor;

                csPlayerSecure.GetInstance().SetString("WaveGetHonor", "Count_" + tTempHonor.ToString());

                // tTemp still holds the stage text read above, so the message starts with the
                // cleared stage number.
                mMainController.ShowSysMessage(tTemp + LO.UILabelString("Text_1_157"));

                if (mChristmasTree)
                {
                    // Tree stages run to 25. Below that, the stage advances, the castle plays
                    // "Boom", and WaveCreateMap(false) builds the next wave while the running
                    // countdown continues.
                    if (tStage < 25)
                    {
                        tStage++;

                        csPlayerSecure.GetInstance().SetString("TreeStage", "Wave_" + tStage.ToString());

                        mEnemyCount = 0;
                        mEnemyDieCount = 0;

                        _object.GetComponent<csEnemyBase>().mCastleAnim.SetTrigger("Boom");

                        GameObject tFlow = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Tower_Boom", string.Empty);

                        tFlow.transform.position = Vector3.zero;


                        WaveCreateMap(false);
                    }
                    else
                    {
                        // At the final stage, a finish with mIngTimer under 60 clears the field
                        // and shows the completion popup, whose "WaveComplete" callback reaches
                        // Listener. The all-clear flag is saved either way.
                        if (mIngTimer < 60)
                        {
                            for (int i = 0; i < mHeroObj.Count; i++)
                            {
                                mHeroObj[i].GetComponent<csHeroBase>().ResetInfo();
                            }

                            EnemyAllDelete(false, true);

                            if (IsInvoking("WaveCreateEnemy"))
                            {
                                CancelInvoke("WaveCreateEnemy");
                            }

                            mMainController.ShowMessagePopup(LO.UILabelString("Text_1_383"), this, "WaveComplete", LO.UILabelString("Text_1_29"));
                        }

                        csPlayerSecure.GetInstance().SetString("TreeStageAllClear", "Y");
                    }
                }
                else
                {
                    // Castle stages run to 35 with the same steps; at the end the popup appears
                    // when mIngTimer is under 120.
                    if (tStage < 35)
                    {
                        tStage++;

                        csPlayerSecure.GetInstance().SetString("WaveStage", "Wave_" + tStage.ToString());

                        mEnemyCount = 0;
                        mEnemyDieCount = 0;

                        _object.GetComponent<csEnemyBase>().mCastleAnim.SetTrigger("Boom");

                        GameObject tFlow = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Tower_Boom", string.Empty);

                        tFlow.transform.position = Vector3.zero;

                        WaveCreateMap(false);
                    }
                    else
                    {
                        if (mIngTimer < 120)
                        {
                            for (int i = 0; i < mHeroObj.Count; i++)
                            {
                                mHeroObj[i].GetComponent<csHeroBase>().ResetInfo();
                            }

                            EnemyAllDelete(false, true);

                            if (IsInvoking("WaveCreateEnemy"))
                            {
                                CancelInvoke("WaveCreateEnemy");
                            }

                            mMainController.ShowMessagePopup(LO.UILabelString("Text_1_383"), this, "WaveComplete", LO.UILabelString("Text_1_29"));
                        }


                        csPlayerSecure.GetInstance().SetString("WaveStageAllClear", "Y");
                    }
                }
            }
            else
            {
                // An ordinary wave kill counts toward the wave boss, leaves the list, and queues
                // the next wave spawn.
                mEnemyDieCount++;
                mEnemyContainer.Remove(_object);
                WaveSettingEnemy();
            }

            #endregion
        }
        else
        {
            csEnemyBase tEnemy = _object.GetComponent<csEnemyBase>();

            // During a stage or map change the whole death is skipped, including removal from the
            // list. EnemyAllDelete takes entries out of the list before calling their EnemyDie.
            if (!mStageChange && !mMapChange)
            {
                GameObject tFlow = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/FX_Coin_1shot", string.Empty);
                Vector3 tPos = _object.transform.position;
                tPos.y = 0;

                tFlow.transform.position = tPos;

                if (tEnemy.mIsBoss)
                {
                    mBossProgressbar.gameObject.SetActive(true);

                    csBGMManager.PlayEffect("Sound_0_15_boss_win");

                    // Event 보스 생성
                    if (mMapNumber != 7 && mMapNumber != 8)
                    {
                        // On maps other than 7 and 8, with "EVENT_CHRISTMAS" at "Y", a boss kill
                        // has a 10 percent chance (rolls 0 to 9) to show mHalloweenButton.
                        string tTempChristmas = csPlayerSecure.GetInstance().GetString("EVENT_CHRISTMAS");

                        if (tTempChristmas == "Y")
                        {
                            int tPer1 = Random.Range(0, 100);

                            if (tPer1 < 10)
                            {
                                mMainController.mHalloweenButton.SetActive(true);
                            }
                        }

                        // Event bosses skip progression. A map's first boss clear sets
                        // "MapClearState_N", opens the map clear panel and raises "MapOpenCount".
                        // A later first clear of a stage only marks that stage and opens the
                        // next-map popup.
                        if (!tEnemy.mHalloweenBoss && !tEnemy.mChristmasBoss && !tEnemy.mNewYearBoss)
                        {
                            string tStoryStateCheck = csPlayerSecure.GetInstance().GetString("Map_" + mMapNumber.ToString() + "_" + mStageNumber.ToString() + "_State");
                            string tMapNextState = csPlayerSecure.GetInstance().GetString("MapClearState_" + mMapNumber);

                            if (tMapNextState != "Y")
                            {
                                if (mMainController.mBottomTapController.mSelectIndex != 2)
                                {
                                    mMainController.mTapMapNewObj.SetActive(true);
                                }
                                csPlayerSecure.GetInstance().SetString("MapClearState_" + mMapNumber, "Y");

                                // Maps below 7 write "Ready" to the "MapState_" key carrying their
                                // own map number.
                                if (mMapNumber < 7)
                                {
                                    csPlayerSecure.GetInstance().SetString("MapState_" + mMapNumber.ToString(), "Ready");
                                }

                                mMainController.mPopupState = true;

                                GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/MapClearPanel", string.Empty);

                                tPrefab.transform.parent = mMainController.mAnchor_Center;

                                tPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                                csMapClearController tScript = tPrefab.GetComponent<csMapClearController>();

                                tScript.mMainController = mMainController;

                                tScript.ShowMapClear(mMapNumber.ToString());

                                mMainController.mMapButtonController.RefreshList();

                                mMainController.RefreshCharge();

                                // "MapOpenCount" is stored as "Count_N" and is incremented before
                                // the map tab counter refreshes.
                                int tCountLeft = int.Parse(csPlayerSecure.GetInstance().GetString("MapOpenCount").Replace("Count_", string.Empty)); ;
                                tCountLeft++;
                                csPlayerSecure.GetInstance().SetString("MapOpenCount", "Count_" + tCountLeft.ToString());
                                mMainController.TapCountRefresh("Map");

                                csPlayerSecure.GetInstance().SetString("Map_" + mMapNumber.ToString() + "_" + mStageNumber.ToString() + "_State", "Y");
                            }
                            else if (tStoryStateCheck != "Y")
                            {
                                csPlayerSecure.GetInstance().SetString("Map_" + mMapNumber.ToString() + "_" + mStageNumber.ToString() + "_State", "Y");

                                // Clearing map 6 stage 25 also writes "Ready" to "MapState_7".
                                if (mMapNumber == 6 && mStageNumber == 25)
                                {
                                    csPlayerSecure.GetInstance().SetString("MapState_7", "Ready");
                                }

                                GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NextMap", string.Empty);

                                tPrefab.transform.parent = mMainController.mAnchor_Center;

                                tPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                                tPrefab.transform.position = Vector3.zero;
                            }
                        }
                    }
                    else
                    {
                        // On maps 7 and 8, each boss kill marks the floor cleared. Floors 25 and
                        // 50 end the run, and other floors advance to the next floor in place.
                        csPlayerSecure.GetInstance().SetString("Map_" + mMapNumber.ToString() + "_" + mStageNumber.ToString() + "_State", "Y");

                        if (mStageNumber == 25 || mStageNumber == 50)
                        {
                            // 25층 클리어시 이벤트 창 등장해야함
                            mIsDavilStage = false;
                            // Ending the run clears the mode flags and sends the leaderboard
                            // score. It also posts the rank at floor 50, records the story flag,
                            // stops the boss timer and spawning, resets heroes and opens the clear
                            // popup.
                            mIsHeaven = false;

                            if (mMapNumber == 7)
                            {
                                string tTemp = csPlayerSecure.GetInstance().GetString("MaxDevilFloor");

                                tTemp = tTemp.Replace("Count_", string.Empty);

                                if (tTemp == string.Empty)
                                {
                                    tTemp = "0";
                                }

                                int tTempCount2 = int.Parse(tTemp);

                                // The saved best floor is "Count_N" (empty means 0). The score is
                                // sent when the current floor is at least that value, and skipped
                                // when IsRootingPhone returns true.
                                if (tTempCount2 <= mStageNumber)
                                {
                                    if (!csAndroidPlugInManager.GetInstance().IsRootingPhone())
                                    {
                                        // Google App 응답
                                        csGoogleplayGameServiceManager.SendLeaderBoardScore(mStageNumber, "YOUR_LEADERBOARD_ID_DEVIL");
                                    }
                                }

                                if (mStageNumber == 50)
                                {
                                    DungeonRankSet("M", true);
                                }

                                string tStoryBoardCheck = csPlayerSecure.GetInstance().GetString("DavilDomStage_1_Claer");

                                if (tStoryBoardCheck != "Y")
                                {
                                    csPlayerSecure.GetInstance().SetString("DavilDomStage_1_Claer", "Y");
                                }
                            }
                            else if (mMapNumber == 8)
                            {
                                string tTemp = csPlayerSecure.GetInstance().GetString("MaxHeavenFloor");

                                tTemp = tTemp.Replace("Count_", string.Empty);

                                if (tTemp == string.Empty)
                                {
                                    tTemp = "0";
                                }

                                int tTempCount2 = int.Parse(tTemp);

                                if (tTempCount2 <= mStageNumber)
                                {
                                    // Google App 응답
                                    if (!csAndroidPlugInManager.GetInstance().IsRootingPhone())
                                    {
                                        csGoogleplayGameServiceManager.SendLeaderBoardScore(mStageNumber, "YOUR_LEADERBOARD_ID_HEAVEN");
                                    }
                                }

                                if (mStageNumber == 50)
                                {
                                    DungeonRankSet("C", true);
                                }

                                string tStoryBoardCheck = csPlayerSecure.GetInstance().GetString("HeavenStage_1_Claer");

                                if (tStoryBoardCheck != "Y")
                                {
                                    csPlayerSecure.GetInstance().SetString("HeavenStage_1_Claer", "Y");
                                }
                            }

                            // 보스 스테이지 타임 종료
                            if (IsInvoking("DavilBossTimeSetting"))
                            {
                                CancelInvoke("DavilBossTimeSetting");
                            }

                            // 스테이지 중지
                            if (IsInvoking("CreateEnemySetting"))
                            {
                                CancelInvoke("CreateEnemySetting");
                            }

                            for (int i = 0; i < mHeroObj.Count; i++)
                            {
                                mHeroObj[i].GetComponent<csHeroBase>().ResetInfo();
                            }

                            GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DavilDomClearPopup", string.Empty);

                            tPrefab.transform.parent = mMainController.mAnchor_Center;

                            tPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                            tPrefab.transform.localPosition = Vector3.zero;

                            tPrefab.GetComponent<csDavilDomClearPopup>().mEnemyCreateController = this;
                            tPrefab.GetComponent<csDavilDomClearPopup>().ShowPopup(mMapNumber);
                        }
                        else
                        {
                            // 보스 타이머 클리어
                            if (IsInvoking("DavilBossTimeSetting"))
                            {
                                CancelInvoke("DavilBossTimeSetting");
                            }

                            // Between floors the timer gives way to the map name until the next
                            // boss starts it again.
                            mMapNameObj.gameObject.SetActive(true);
                            mTimerObj.SetActive(false);

                            if (mMapNumber == 7)
                            {
                                string tTemp = csPlayerSecure.GetInstance().GetString("MaxDevilFloor");

                                tTemp = tTemp.Replace("Count_", string.Empty);

                                if (tTemp == string.Empty)
                                {
                                    tTemp = "0";
                                }

                                int tTempCount2 = int.Parse(tTemp);

                                if (tTempCount2 <= mStageNumber)
                                {
                                    // Google App 응답
                                    if (!csAndroidPlugInManager.GetInstance().IsRootingPhone())
                                    {
                                        csGoogleplayGameServiceManager.SendLeaderBoardScore(mStageNumber, "YOUR_LEADERBOARD_ID_DEVIL");
                                    }
                                }
                            }
                            else if (mMapNumber == 8)
                            {
                                string tTemp = csPlayerSecure.GetInstance().GetString("MaxHeavenFloor");

                                tTemp = tTemp.Replace("Count_", string.Empty);

                                if (tTemp == string.Empty)
                                {
                                    tTemp = "0";
                                }

                                int tTempCount2 = int.Parse(tTemp);

                                if (tTempCount2 <= mStageNumber)
                                {
                                    // Google App 응답
                                    if (!csAndroidPlugInManager.GetInstance().IsRootingPhone())
                                    {
                                        csGoogleplayGameServiceManager.SendLeaderBoardScore(mStageNumber, "YOUR_LEADERBOARD_ID_HEAVEN");
                                    }
                                }
                            }

                            // Reductions grow per floor. Up to floor 25, map 7 adds 8 damage and
                            // map 8 adds 2 damage and 8 magic, capped at 130. Beyond 25, map 7
                            // adds 20 damage and 5 magic with only damage capped at 130, and map 8
                            // keeps its steps under a cap of 150. Starting from 50, map 7 reaches
                            // 130 after ten cleared floors.
                            if (mStageNumber < 26)
                            {
                                if (mMapNumber == 7)
                                {
                                    mTempDamage += 8;

                                    if (mTempDamage > 130)
                                    {
                                        mTempDamage = 130;
                                    }
                                }
                                else if (mMapNumber == 8)
                                {
                                    mTempDamage += 2;
                                    mTempMagic += 8;

                                    if (mTempMagic > 130)
                                    {
                                        mTempMagic = 130;
                                    }

                                    if (mTempDamage > 130)
                                    {
                                        mTempDamage = 130;
                                    }
                                }
                            }
                            else if (mStageNumber > 25)
                            {
                                if (mMapNumber == 7)
                                {
                                    mTempDamage += 20;
                                    mTempMagic += 5;

                                    if (mTempDamage > 130)
                                    {
                                        mTempDamage = 130;
                                    }
                                }
                                else if (mMapNumber == 8)
                                {
                                    mTempDamage += 2;
                                    mTempMagic += 8;

                                    if (mTempMagic > 150)
                                    {
                                        mTempMagic = 150;
                                    }

                                    if (mTempDamage > 150)
                                    {
                                        mTempDamage = 150;
                                    }
                                }
                            }


                            // 스테이지 정보를 리셋하는 코드를 하나로 통일
                            DamageDownItemSetting();

                            // The item deductions and enemy fractions are recomputed from the new
                            // raw values, exactly as in CreateMap and StageSetting.
                            mDamageDownLabel.text = mDamageDown.ToString() + "%";
                            mMagicDownLabel.text = mMagicDamageDown.ToString() + "%";

                            if (mDamageDown != 0)
                            {
                                mDamageDownValue = (float)mDamageDown;
                                mDamageDownValue *= 0.01f;
                                mDamageDownValue = Mathf.Ceil(mDamageDownValue / 0.01f) * 0.01f;
                            }
                            else
                            {
                                mDamageDownValue = 0;
                            }

                            if (mMagicDamageDown != 0)
                            {
                                mMagicDamageDownValue = (float)mMagicDamageDown;
                                mMagicDamageDownValue *= 0.01f;

                                mMagicDamageDownValue = Mathf.Ceil(mMagicDamageDownValue / 0.01f) * 0.01f;
                            }
                            else
                            {
                                mMagicDamageDownValue = 0;
                            }


                            ///////////////////////////

                            csBGMManager.PlayEffect("Sound_0_01_button1");

                            // The counters and bar start over for the next floor. mStageChange is
                            // set here, and EnemyAllDelete(false, true) below clears it again once
                            // the old floor's enemies are gone.
                            mEnemyCount = 0;
                            mEnemyDieCount = 0;

                            mBossProgressbar.value = 0;

                            mStageChange = true;

                            mBossStage = false;

                            mBossProgressbar.gameObject.SetActive(true);

                            

                            // The label and row key use the new floor number, padded to two digits
                            // for the row, so floor 9 of map 7 reads "Map_07_09".
                            mStageNumber++;

                            string mMapTemp = mMapNumber.ToString();

                            string mStageTemp = mStageNumber.ToString();

                            if (mMapTemp.Length == 1)
                            {
                                mMapTemp = "0" + mMapTemp;
                            }

                            if (mStageTemp.Length == 1)
                            {
                                mStageTemp = "0" + mStageTemp;
                            }

                            if (mMapNumber == 7)
                            {
                                mStageLabel.text = LO.UILabelString("Text_1_361") + " " + mStageNumber.ToString() + LO.UILabelString("Text_1_145");
                            }
                            else if (mMapNumber == 8)
                            {
                                mStageLabel.text = LO.UILabelString("Text_1_374") + " " + mStageNumber.ToString() + LO.UILabelString("Text_1_145");
                            }
                            

                            mCurrentMapInfo = csPlayerInfoManager.GetInstance().GetXmlData("Map", "Map_" + mMapTemp + "_" + mStageTemp);

                            mEnemyKey = mCurrentMapInfo["MonsterComing"].Split('_');

                            mMBossKey = mCurrentMapInfo["BossComing"];
                            mBossKey = mCurrentMapInfo["ActBoss"];
                            mEnemyLevel = int.Parse(mCurrentMapInfo["MonsterLevel"]);
                            mBossLevel = int.Parse(mCurrentMapInfo["BossLevel"]);
                            mMaxCount = int.Parse(mCurrentMapInfo["MaxCount"]);

                            EnemyAllDelete(false, true);

                            float tTemp2 = 1.0f;

                            // Floors spawn every second, and the loop is started only if no spawn
                            // is already queued.
                            mEnemyCreateTime = tTemp2;

                            if (!IsInvoking("CreateEnemySetting"))
                            {
                                Invoke("CreateEnemySetting", mEnemyCreateTime);
                            }
                        }
                    }

                    // Whichever boss branch ran above, the boss state and bar are reset before the
                    // drop roll.
                    mBossStage = false;

                    mBossProgressbar.value = 0;

                    mBossProgressbar.gameObject.SetActive(true);

                    // The drop chance is 15 on maps 1 to 6. On maps 7 and 8 it is 5 + (floor − 1)
                    // capped at 15 up to floor 25, then 10 + (floor − 26) capped at 20;
                    // mBoxGetPerAdd is added, and event bosses use a flat 20. Map 8 floor 30 gives
                    // 14 before the item bonus. The roll is an integer from 0 to 99 compared with
                    // ≤, so a chance of 15 wins on 16 values.
                    float tBuf = Random.Range(0, 100);

                    float tTemper = 0;

                    if (mMapNumber < 7)
                    {
                        tTemper = 15;
                    }
                    else
                    {
                        if (mMapNumber == 7 || mMapNumber == 8)
                        {
                            int tTemp2 = 0;

                            if (mStageNumber > 25)
                            {
                                tTemper = 10;

                                tTemp2 += mStageNumber - 26;
                            }
                            else
                            {
                                tTemper = 5;

                                tTemp2 += (mStageNumber - 1);
                            }

                            tTemper += tTemp2;

                            if (mStageNumber < 26)
                            {
                                if (tTemper > 15)
                                {
                                    tTemper = 15;
                                }
                            }
                            else
                            {
                                if (tTemper > 20)
                                {
                                    tTemper = 20;
                                }
                            }
                        }
                    }

                    tTemper += mBoxGetPerAdd;

                    if (tEnemy.mHalloweenBoss)
                    {
                        tTemper = 20;
                    }
                    else if (tEnemy.mChristmasBoss)
                    {
                        tTemper = 20;
                    }
                    else if (tEnemy.mNewYearBoss)
                    {
                        tTemper = 20;
                    }

                    if (tBuf <= tTemper)
                    {
                        // Chooses the label text handed along with the box for each map.
                        string tMapText = string.Empty;

                        if (mMapNumber == 1)
                        {
                            tMapText = LO.UILabelString("Text_1_289");
                        }
                        else if (mMapNumber == 2)
                        {
                            tMapText = LO.UILabelString("Text_1_290");
                        }
                        else if (mMapNumber == 3)
                        {
                            tMapText = LO.UILabelString("Text_1_291");
                        }
                        else if (mMapNumber == 4)
                        {
                            tMapText = LO.UILabelString("Text_1_292");
                        }
                        else if (mMapNumber == 5)
                        {
                            tMapText = LO.UILabelString("Text_1_293");
                        }
                        else if (mMapNumber == 6)
                        {
                            tMapText = LO.UILabelString("Text_1_294");
                        }
                        else if (mMapNumber == 7)
                        {
                            tMapText = LO.UILabelString("Text_1_362");
                        }
                        else if (mMapNumber == 8)
                        {
                            tMapText = LO.UILabelString("Text_1_373");
                        }


                        // Box 지급 끝
                        string tAutoChest = csCashItemInfoManager.GetInstance().GetItemCount("GetBoxAutoState");

                        if (tAutoChest != "Y")
                        {

                            // MiddleBossBoxClass picks the grade from the map row. Maps 7 and 8
                            // force "SS" or "W", and "NULL" means no box at all.
                            string tMapBox = MiddleBossBoxClass();

                            if (mMapNumber == 7)
                            {
                                tMapBox = "SS";
                            }
                            else if (mMapNumber == 8)
                            {
                                tMapBox = "W";
                            }

                            if (tMapBox != "NULL")
                            {
                                // Event bosses replace the grade using the same roll, which is at
                                // most 20 here. Halloween gives "SS" below 12 and "W" otherwise,
                                // Christmas gives "X" below 15 and "XX" otherwise, and New Year
                                // gives "Y".
                                if (tEnemy.mHalloweenBoss)
                                {
                                    if (tBuf < 12)
                                    {
                                        tMapBox = "SS";
                                    }
                                    else
                                    {
                                        tMapBox = "W";
                                    }

                                    tMapText = "Halloween";

                                    CreateBoxButton(tMapBox, tMapText, _object.transform.position.x);
                                }
                                else if (tEnemy.mChristmasBoss)
                                {
                                    if (tBuf < 15)
                                    {
                                        tMapBox = "X";
                                    }
                                    else
                                    {
                                        tMapBox = "XX";
                                    }

                                    tMapText = "Christmas";

                                    CreateBoxButton(tMapBox, tMapText, _object.transform.position.x);
                                }
                                else if (tEnemy.mNewYearBoss)
                                {
                                    tMapBox = "Y";

                                    tMapText = "NewYear";

                                    CreateBoxButton(tMapBox, tMapText, _object.transform.position.x);
                                }
                                else
                                {
                                    CreateBoxButton(tMapBox, tMapText, _object.transform.position.x);
                                }
                            }
                        }
                        else
                        {
                            string tMapBox = MiddleBossBoxClass();

                            if (mMapNumber == 7)
                            {
                                tMapBox = "SS";
                            }
                            else if (mMapNumber == 8)
                            {
                                tMapBox = "W";
                            }

                            if (tMapBox != "NULL")
                            {
                                // Auto chest looks for a free slot as in the castle branch. With a
                                // slot, BoxGet receives the box straight away; without one, a
                                // chest button is placed at the boss's x position.
                                string tBoxType = string.Empty;

                                string tSlot = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");

                                if (tSlot == "Y")
                                {
                                    string tExtraSlot = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");

                                    tExtraSlot = tExtraSlot.Replace("Count_", string.Empty);

                                    if (tExtraSlot == string.Empty)
                                    {
                                        tExtraSlot = "1";
                                    }

                                    int tValue2 = int.Parse(tExtraSlot);
                                    int tValue3 = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));

                                    if (tValue2 > tValue3)
                                    {
                                        tBoxType = "AddBox";
                                    }
                                }

                                if (tBoxType == string.Empty)
                                {
                                    string tSlotCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");

                                    tSlotCount = tSlotCount.Replace("Count_", string.Empty);

                                    int tValue2 = int.Parse(tSlotCount);

                                    int tValue3 = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));

                                    int tValue4 = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));

                                    if (tValue2 > tValue3 + tValue4)
                                    {
                                        tBoxType = "Box";
                                    }
                                }

                                if (tBoxType != string.Empty)
                                {
                                    if (tEnemy.mHalloweenBoss)
                                    {
                                        // The map code handed to BoxGet follows the grade. The
                                        // Halloween "SS" (roll under 20) goes with 7 and "W" with
                                        // 8, while Christmas and New Year boxes use 0.
                                        int tMapTemp = mMapNumber;

                                        if (tBuf < 20)
                                        {
                                            tMapTemp = 7;

                                            tMapBox = "SS";
                                        }
                                        else
                                        {
                                            tMapTemp = 8;

                                            tMapBox = "W";
                                        }

                                        tMapText = "Halloween";

                                        mMainController.BoxGet(null, tMapBox, tMapTemp, tMapText);
                                    }
                                    else if (tEnemy.mChristmasBoss)
                                    {
                                        int tMapTemp = mMapNumber;

                                        if (tBuf < 15)
                                        {
                                            tMapTemp = 0;

                                            tMapBox = "X";
                                        }
                                        else
                                        {
                                            tMapTemp = 0;

                                            tMapBox = "XX";
                                        }

                                        tMapText = "Christmas";

                                        mMainController.BoxGet(null, tMapBox, tMapTemp, tMapText);
                                    }
                                    else if (tEnemy.mNewYearBoss)
                                    {
                                        int tMapTemp = mMapNumber;

                                        tMapTemp = 0;

                                        tMapBox = "Y";

                                        tMapText = "NewYear";

                                        mMainController.BoxGet(null, tMapBox, tMapTemp, tMapText);
                                    }
                                    else
                                    {
                                        mMainController.BoxGet(null, tMapBox, mMapNumber, tMapText);
                                    }
                                }
                                else
                                {
                                    if (tEnemy.mHalloweenBoss)
                                    {
                                        if (tBuf < 20)
                                        {
                                            tMapBox = "SS";
                                        }
                                        else
                                        {
                                            tMapBox = "W";
                                        }

                                        tMapText = "Halloween";

                                        CreateBoxButton(tMapBox, tMapText, _object.transform.position.x);
                                    }
                                    else if (tEnemy.mChristmasBoss)
                                    {
                                        if (tBuf < 15)
                                        {
                                            tMapBox = "X";
                                        }
                                        else
                                        {
                                            tMapBox = "XX";
                                        }

                                        tMapText = "Christmas";

                                        CreateBoxButton(tMapBox, tMapText, _object.transform.position.x);
                                    }
                                    else if (tEnemy.mNewYearBoss)
                                    {
                                        tMapBox = "Y";

                                        tMapText = "NewYear";

                                        CreateBoxButton(tMapBox, tMapText, _object.transform.position.x);
                                    }
                                    else
                                    {
                                        CreateBoxButton(tMapBox, tMapText, _object.transform.position.x);
                                    }
                                }
                            }
                        }
                    }
                } else if (tEnemy.mIsMiddleBoss)
                {
                    // 중간보스 박스 드랍
                    float tBuf = Random.Range(0, 100);

                    // The middle boss chance is 5 on maps 1 to 6 and 0 on maps 7 and 8, plus
                    // mBoxGetPerAdd. Because the test is ≤, a chance of 5 wins on rolls 0 through
                    // 5.
                    float tTemper = 0;

                    if (mMapNumber < 7)
                    {
                        tTemper = 5;
                    }
                    else
                    {
                        if (mMapNumber == 7 || mMapNumber == 8)
                        {
                            tTemper = 0;
                        }
                    }

                    tTemper += mBoxGetPerAdd;

                    if (tBuf <= tTemper)
                    {
                        string tMapText = string.Empty;

                        if (mMapNumber == 1)
                        {
                            tMapText = LO.UILabelString("Text_1_289");
                        }
                        else if (mMapNumber == 2)
                        {
                            tMapText = LO.UILabelString("Text_1_290");
                        }
                        else if (mMapNumber == 3)
                        {
                            tMapText = LO.UILabelString("Text_1_291");
                        }
                        else if (mMapNumber == 4)
                        {
                            tMapText = LO.UILabelString("Text_1_292");
                        }
                        else if (mMapNumber == 5)
                        {
                            tMapText = LO.UILabelString("Text_1_293");
                        }
                        else if (mMapNumber == 6)
                        {
                            tMapText = LO.UILabelString("Text_1_294");
                        }
                        else if (mMapNumber == 7)
                        {
                            tMapText = LO.UILabelString("Text_1_362");
                        }
                        else if (mMapNumber == 8)
                        {
                            tMapText = LO.UILabelString("Text_1_373");
                        }


                        // Box 지급 끝
                        string tAutoChest = csCashItemInfoManager.GetInstance().GetItemCount("GetBoxAutoState");

                        if (tAutoChest != "Y")
                        {
                            string tMapBox = MiddleBossBoxClass();

                            if (mMapNumber == 7)
                            {
                                tMapBox = "SS";
                            }
                            else if (mMapNumber == 8)
                            {
                                tMapBox = "W";
                            }

                            if (tMapBox != "NULL")
                            {
                                CreateBoxButton(tMapBox, tMapText, _object.transform.position.x);
                            }
                        }
                        else
                        {
                            string tMapBox = MiddleBossBoxClass();

                            if (mMapNumber == 7)
                            {
                                tMapBox = "SS";
                            }
                            else if (mMapNumber == 8)
                            {
                                tMapBox = "W";
                            }

                            if (tMapBox != "NULL")
                            {
                                string tBoxType = string.Empty;

                                string tSlot = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");

                                if (tSlot == "Y")
                                {
                                    string tExtraSlot = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");

                                    tExtraSlot = tExtraSlot.Replace("Count_", string.Empty);

                                    if (tExtraSlot == string.Empty)
                                    {
                                        tExtraSlot = "1";
                                    }

                                    int tValue2 = int.Parse(tExtraSlot);
                                    int tValue3 = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));

                                    if (tValue2 > tValue3)
                                    {
                                        tBoxType = "AddBox";
                                    }
                                }

                                if (tBoxType == string.Empty)
                                {
                                    string tSlotCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");

                                    tSlotCount = tSlotCount.Replace("Count_", string.Empty);

                                    int tValue2 = int.Parse(tSlotCount);

                                    int tValue3 = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));

                                    int tValue4 = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));

                                    if (tValue2 > tValue3 + tValue4)
                                    {
                                        tBoxType = "Box";
                                    }
                                }

                                if (tBoxType != string.Empty)
                                {
                                    mMainController.BoxGet(null, tMapBox, mMapNumber, tMapText);
                                }
                                else
                                {
                                    CreateBoxButton(tMapBox, tMapText, _object.transform.position.x);
                                }
                            }
                        }
                    }

                    // for Middle Boss Cout
                    int tTempCount = csPlayerInfoManager.GetInstance().GetQuestCount();

                    // Quest progress: each quest of type "Middle" whose quest row EnemyKey matches
                    // the killed enemy's key gains one count, stopping at its target. Reaching the
                    // target lights the quest marker unless the quest popup is open.
                    for (int i = 0; i < tTempCount; i++)
                    {
                        string tTempQuestClass = csPlayerInfoManager.GetInstance().GetQuestInfo(i, "Type");

                        if (tTempQuestClass == "Middle")
                        {
                            tTempQuestClass = csPlayerInfoManager.GetInstance().GetQuestInfo(i, "Key");

                            string tTempQuestEnemyKey = csGameInfoController.GetInstance().GetItemXmlInfo("Quest", tTempQuestClass, "EnemyKey");

                            if (tEnemy.mEnemyKey == tTempQuestEnemyKey)
                            {
                                int tQuestCount = int.Parse(csPlayerInfoManager.GetInstance().GetQuestInfo(i, "Count"));
                                int tCurrentCount = int.Parse(csPlayerInfoManager.GetInstance().GetQuestInfo(i, "CurrentCount"));

                                if (tCurrentCount < tQuestCount)
                                {
                                    tCurrentCount++;
                                    csPlayerInfoManager.GetInstance().SetQuestInfo(i, "CurrentCount", tCurrentCount.ToString());

                                    if (tCurrentCount >= tQuestCount)
                                    {
                                        if (mMainController.mPopupController.mQuestPopupController == null)
                                        {
                                            mMainController.mPopupController.mQuestNewObj.SetActive(true);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }

                // Only ordinary enemies outside the boss stage count toward the bar and toward
                // "Monster" quests; bosses and middle bosses are excluded.
                if (!mBossStage && !tEnemy.mIsBoss && !tEnemy.mIsMiddleBoss)
                {
                    mEnemyDieCount++;

                    // for Quest Monster
                    int tTempCount = csPlayerInfoManager.GetInstance().GetQuestCount();

                    for (int i = 0; i < tTempCount; i++)
                    {
                        string tTempQuestClass = csPlayerInfoManager.GetInstance().GetQuestInfo(i, "Type");

                        if (tTempQuestClass == "Monster")
                        {
                            tTempQuestClass = csPlayerInfoManager.GetInstance().GetQuestInfo(i, "Key");

                            string tTempQuestEnemyKey = csGameInfoController.GetInstance().GetItemXmlInfo("Quest", tTempQuestClass, "EnemyKey");

                            if (tEnemy.mEnemyKey == tTempQuestEnemyKey)
                            {
                                int tQuestCount = int.Parse(csPlayerInfoManager.GetInstance().GetQuestInfo(i, "Count"));
                                int tCurrentCount = int.Parse(csPlayerInfoManager.GetInstance().GetQuestInfo(i, "CurrentCount"));

                                if (tCurrentCount < tQuestCount)
                                {
                                    tCurrentCount++;
                                    csPlayerInfoManager.GetInstance().SetQuestInfo(i, "CurrentCount", tCurrentCount.ToString());

                                    if (tCurrentCount >= tQuestCount)
                                    {
                                        if (mMainController.mPopupController.mQuestPopupController == null)
                                        {
                                            mMainController.mPopupController.mQuestNewObj.SetActive(true);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The bar value is kills / target, so 12 of 24 shows 0.5, and reaching 1 starts
                // the boss warning. After a boss dies the count is 0, so the bar drops back to
                // empty.
                mBossProgressbar.value = (float)mEnemyDieCount / (float)mEnemyDieMaxCount;

                if (mBossProgressbar.value >= 1.0f)
                {
                    ButtonActionBossCreate();
                }

                // The enemy leaves the list before the respawn check, so CreateEnemySetting sees
                // the freed space.
                mEnemyContainer.Remove(_object);

                if (!mIsWaveStage)
                {
                    if (!IsInvoking("CreateEnemySetting"))
                    {
                        Invoke("CreateEnemySetting", mEnemyCreateTime);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places a chest button at the chest anchor, moved to the dying enemy's x in world space. The
    /// grade sets the map code SettingImage receives: "SS" gives 7, "W" gives 8, "X", "XX" and "Y"
    /// give 0, and others give the current map.
    /// </summary>
    void CreateBoxButton(string _class, string _mapName, float _posX)
    {
        GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestButton", string.Empty);

        tPrefab.transform.parent = mMainController.mChestAnchor;
        tPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        Vector3 tTempPos = new Vector3(0.0f, 0.0f, 0.0f);

        tPrefab.transform.localPosition = tTempPos;

        tTempPos = tPrefab.transform.position;
        tTempPos.x = _posX;

        tPrefab.transform.position = tTempPos;

        int mMapNum = mMapNumber;

        if (_class == "SS")
        {
            mMapNum = 7;
        }
        else if (_class == "W")
        {
            mMapNum = 8;
        } else if (_class == "X" || _class == "XX" || _class == "Y")
        {
            mMapNum = 0;
        }

        tPrefab.GetComponent<csChestButtonSetting>().SettingImage(_class, mMapNum, _mapName);
        tPrefab.GetComponent<csChestButtonSetting>().mMainController = mMainController;
    }

    /// <summary>
    /// Only drops the hero from the list, so the loops that walk mHeroObj stop reaching it.
    /// </summary>
    public void HeroDie(GameObject _obj)
    {
        mHeroObj.Remove(_obj);
    }

    /// <summary>
    /// Rolls 0 to 100 against the cumulative weights Box1 to Box4 from the map row. With weights
    /// 40, 30, 20 and 8 the edges are 40, 70, 90 and 98. A roll of 75 gives "A", 95 gives "S"
    /// ("NULL" on maps 7 and 8), and 99 gives "S" ("SS" on map 7, "W" on map 8).
    /// </summary>
    string MiddleBossBoxClass()
    {
        float tPer = Random.Range(0.0f, 100.0f);

        float tTemp1 = float.Parse(mCurrentMapInfo["Box1"]);
        float tTemp2 = tTemp1 + float.Parse(mCurrentMapInfo["Box2"]);
        float tTemp3 = tTemp2 + float.Parse(mCurrentMapInfo["Box3"]);
        float tTemp4 = tTemp3 + float.Parse(mCurrentMapInfo["Box4"]);

        if (tPer < tTemp1)
        {
            return "C";
        }
        else
        {
            if (tPer >= tTemp1 && tPer < tTemp2)
            {
                return "B";
            }
            else
            {
                if (tPer >= tTemp2 && tPer < tTemp3)
                {
                    return "A";
                }
                else
                {
                    if (tPer >= tTemp3 && tPer < tTemp4)
                    {
                        if (mMapNumber == 7 || mMapNumber == 8)
                        {
                            return "NULL";
                        }

                        return "S";
                    }
                    else
                    {
                        // tPer >= tTemp4
                        if (mMapNumber == 7)
                        {
                            return "SS";
                        }
                        else if (mMapNumber == 8)
                        {
                            return "W";
                        }
                        else
                        {
                            return "S";
                        }

                    }
                }
            }
        }

        return "NULL";
    }

    /// <summary>
    /// Queues one ore after 6 − 0.2 × (stage − 1) seconds, which is 1.2 s at stage 25. It does
    /// nothing while an ore exists, wave mode or the gold mine is active, or mIsDavilStage is set.
    /// </summary>
    public void CreateOreSetting()
    {
        if (mOreObj == null && !mIsWaveStage && (mMapNumber != 11 && !mIsDavilStage))
        {
            float tTemp = 6.0f;

            tTemp -= ((float)(mStageNumber - 1) * 0.2f);

            if (!IsInvoking("CreateOre"))
                Invoke("CreateOre", tTemp);
        }
    }

    /// <summary>
    /// Builds the ore from the "Storn_&lt;map&gt;" enemy row at a random x between −1.4 and 1.4,
    /// with stats, reductions and its own hp bar. It stays out of mEnemyContainer, so it does not
    /// count against mMaxCount.
    /// </summary>
    public void CreateOre()
    {
        if (mOreObj == null)
        {
            Dictionary<string, string> tTemp = csPlayerInfoManager.GetInstance().GetXmlData("Enemy", "Storn_" + mMapNumber.ToString());

            mOreObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/EnemyOre_Base", string.Empty);

            float tPosX = Random.Range(-1.4f, 1.4f);

            mOreObj.transform.position = new Vector3(tPosX, 0.0f, 0.0f);

            int tTempValue1 = int.Parse(tTemp["Att"]);
            int tTempValue2 = int.Parse(tTemp["MaxHp"]);

            string tEnemyType = tTemp["Type"];

            mOreObj.transform.localScale = new Vector3(0.3f, 0.3f, 1.0f);

            csEnemyBase tEnemy = mOreObj.GetComponent<csEnemyBase>();

            tEnemy.mRange = float.Parse(tTemp["Range"]);

            tEnemy.mMainController = mMainController;

            tEnemy.mAttack = tTempValue1;

            tEnemy.mMaxHp = tTempValue2;
            tEnemy.mCurrHp = tTempValue2;

            tEnemy.mMoney = int.Parse(tTemp["Money"]);

            tEnemy.mMoveSpeed = float.Parse(tTemp["MoveSpeed"]);

            tEnemy.mUiCam = mUiCam;
            tEnemy.mMainCam = mMainCam;

            tEnemy.mAttackCount = tTemp["AttackCount"];
            tEnemy.mAttackType = tTemp["AttType"];
            tEnemy.mEnemyType = tEnemyType;
            tEnemy.mIsOre = true;

            tEnemy.mDamageDown = mDamageDownValue;
            tEnemy.mMagicDamageDown = mMagicDamageDownValue;

            GameObject tSliderPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EnemyHpBar", string.Empty);

            tSliderPrefab.transform.parent = mHeroHpbarPanel;
            tSliderPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            tSliderPrefab.GetComponent<csHeroProgressBarController>().target = tEnemy.mHpBarPos.transform;
            tSliderPrefab.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
            tSliderPrefab.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;

            tEnemy.mHpBar = tSliderPrefab.GetComponent<csHeroProgressBarController>();
        }
    }

    /// <summary>
    /// Spawns one enemy while the list is below mMaxCount and then queues the next call. Once the
    /// cap is reached the chain stops, and EnemyDie restarts it when a death frees space.
    /// </summary>
    public void CreateEnemySetting()
    {
        if (mEnemyContainer.Count < mMaxCount)
        {
            CreateEnemy();

            if (!IsInvoking("CreateEnemySetting"))
            {
                Invoke("CreateEnemySetting", mEnemyCreateTime);
            }
        }
    }

    /// <summary>
    /// Nothing spawns while TestBool or the boss stage is set. On staged and floor maps, the eighth
    /// spawn since the last reset is a middle boss. Otherwise staged maps spawn a normal enemy, and
    /// maps 7 and 8 spawn one of the first two keys as a non-middle enemy through
    /// MiddleEnemyCreate.
    /// </summary>
    void CreateEnemy()
    {
        if (!TestBool && !mBossStage)
        {
            mEnemyCount++;

            if (mMapNumber != 11)
            {
                int tRandomCount = 8;

                if (mEnemyCount >= tRandomCount)
                {
                    mEnemyCount = 0;

                    MiddleEnemyCreate(mMBossKey);
                }
                else
                {
                    if (mMapNumber != 7 && mMapNumber != 8)
                    {
                        NormalEnemyCreate();
                    }
                    else if (mMapNumber == 7 || mMapNumber == 8)
                    {
                        int tTemp = Random.Range(0, 2);

                        MiddleEnemyCreate(mEnemyKey[tTemp], false);
                    }
                }
            }
            else if (mMapNumber == 11)
            {
                // The gold mine clears both change flags before building its target, so EnemyDie
                // does not skip the target's death.
                mMapChange = false;
                mStageChange = false;

                // 골드 광산 몬스터 잡기
                string tGoldMineLevel = csPlayerSecure.GetInstance().GetString("GoldMineLevel");

                tGoldMineLevel = tGoldMineLevel.Replace("Level_", string.Empty);

                // Row "Gold_N" and prefab "char/GoldBase_N" both follow the "GoldMineLevel" save
                // after the "Level_" prefix is removed.
                Dictionary<string, string> tTemp = csPlayerInfoManager.GetInstance().GetXmlData("Enemy", "Gold_" + tGoldMineLevel);

                GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/GoldBase_" + tGoldMineLevel, string.Empty);

                csEnemyBase tEnemy = tPrefab.GetComponent<csEnemyBase>();

                tEnemy.mRange = float.Parse(tTemp["Range"]);

                tEnemy.mMainController = mMainController;

                tEnemy.mAttack = int.Parse(tTemp["Att"]);

                tEnemy.mMaxHp = int.Parse(tTemp["MaxHp"]);
                tEnemy.mCurrHp = int.Parse(tTemp["MaxHp"]);

                tEnemy.mMoney = int.Parse(tTemp["Money"]);

                tEnemy.mMoveSpeed = float.Parse(tTemp["MoveSpeed"]);

                tEnemy.mUiCam = mUiCam;
                tEnemy.mMainCam = mMainCam;

                tEnemy.mAttackCount = tTemp["AttackCount"];
                tEnemy.mIsGold = true;

                tEnemy.mIsPlay = false;

                // The target takes no reductions and starts with mIsPlay false.
                tEnemy.mDamageDown = 0;
                tEnemy.mMagicDamageDown = 0;

                int tTemp2 = Random.Range(0, 2);

                tPrefab.transform.position = new Vector3(0.0f, 0.02f, 0.0f);

                tEnemy.mDirection = false;

                tEnemy.mHpBarPos.transform.position = tEnemy.mHpBarPos.transform.position;

                

                GameObject tSliderPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GoldMineHpBar", string.Empty);

                tSliderPrefab.transform.parent = mHeroHpbarPanel;
                tSliderPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                tSliderPrefab.GetComponent<csHeroProgressBarController>().target = tEnemy.mHpBarPos.transform;
                tSliderPrefab.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
                tSliderPrefab.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;

                tEnemy.mHpBar = tSliderPrefab.GetComponent<csHeroProgressBarController>();

                // Both labels start at the row's full MaxHp text.
                tSliderPrefab.GetComponent<csHeroProgressBarController>().mMaxHpLabl.text = "/ " + tTemp["MaxHp"];
                tSliderPrefab.GetComponent<csHeroProgressBarController>().mHpLabel.text = tTemp["MaxHp"];

                mEnemyContainer.Add(tPrefab);
            }
        }
    }

    /// <summary>
    /// Picks one of the first two keys and chooses the melee or ranged prefab by Type. It scales
    /// Att and MaxHp by level, copies the reductions and mode flags, places the enemy by Type,
    /// sizes the hp bar from the sprite, and adds the enemy to the list.
    /// </summary>
    void NormalEnemyCreate()
    {
        int tCount = Random.Range(0, 2);

        Dictionary<string, string> tTemp = csPlayerInfoManager.GetInstance().GetXmlData("Enemy", mEnemyKey[tCount]);
        string tEnemyType = tTemp["Type"];
        string tPrefabKey = string.Empty;

        if (tEnemyType == "NULL")
        {
            tPrefabKey = "char/Enemy_Base";
        }
        else
        {
            tPrefabKey = "char/EnemyArrow_Base";
        }

        float tTempEnemyLevel = mEnemyLevel;

        tTempEnemyLevel -= 1.0f;

        int tTempValue1 = int.Parse(tTemp["Att"]);
        int tTempValue2 = int.Parse(tTemp["MaxHp"]);
        
        // Level L adds ceil(base × 0.1 × (L − 1)), so Att 47 at level 4 becomes 47 + ceil(14.1) =
        // 62. Level 1 keeps the base values.
        if (tTempEnemyLevel > 0.0f)
        {
            tTempEnemyLevel *= 0.1f;

            tTempValue1 = MultiplicationInfo(tTempValue1, tTempEnemyLevel);
            tTempValue2 = MultiplicationInfo(tTempValue2, tTempEnemyLevel);
        }

        GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(tPrefabKey, string.Empty);

        tPrefab.transform.localScale = new Vector3(0.28f, 0.28f, 1.0f);

        csEnemyBase tEnemy = tPrefab.GetComponent<csEnemyBase>();

        tEnemy.mEnemyKey = mEnemyKey[tCount];

        tEnemy.mRange = float.Parse(tTemp["Range"]);

        tEnemy.mMainController = mMainController;

        tEnemy.mAttack = tTempValue1;

        tEnemy.mMaxHp = tTempValue2;
        tEnemy.mCurrHp = tTempValue2;

        tEnemy.mMoney = int.Parse(tTemp["Money"]);

        tEnemy.mMoveSpeed = float.Parse(tTemp["MoveSpeed"]);

        tEnemy.mUiCam = mUiCam;
        tEnemy.mMainCam = mMainCam;

        tEnemy.mAttackCount = tTemp["AttackCount"];
        // Animation names reuse the key without "Monster", so a key such as "Monster12" gives
        // "monster_move_12_".
        string tString = mEnemyKey[tCount].Replace("Monster", string.Empty);

        tEnemy.mAnimation.mMoveString = "monster_move_" + tString + "_";
        tEnemy.mAnimation.mAttackString = "monster_attack_" + tString + "_";
        
        tEnemy.mAttackType = tTemp["AttType"];
        tEnemy.mEnemyType = tEnemyType;

        tEnemy.mDamageDown = mDamageDownValue;
        tEnemy.mMagicDamageDown = mMagicDamageDownValue;

        tEnemy.mIsDevilStage = mIsDavilStage;
        tEnemy.mIsHeaven = mIsHeaven;

        if (tEnemyType == "Arrow")
        {
            tEnemy.mIsArrow = true;
        }

        int tTemp2 = Random.Range(0, 2);

		// Type "NULL" enters at x = ±1.9 facing inward. "Arrow", "Ent" and "Long" appear at a
		// random x in [−1, 1], with direction true when x ≥ 0. "Ent" and "Long" stay still, and
		// "Ent" also sets mIsEntAttack.
		if (tEnemyType == "NULL") {
			if (tTemp2 == 0) {
				tPrefab.transform.position = new Vector3 (1.9f, 0.02f, 0.0f);
				tEnemy.mDirection = false;
			} else {
				tPrefab.transform.position = new Vector3 (-1.9f, 0.02f, 0.0f);
				tEnemy.mDirection = true;
			}
		} else if (tEnemyType == "Arrow")
		{
			float tPosX = Random.Range(-1.0f, 1.0f);

			tPrefab.transform.position = new Vector3(tPosX, 0.02f, 0.0f);

			if (tPosX >= 0)
			{
				tEnemy.mDirection = true;
			}
			else
			{
				tEnemy.mDirection = false;
			}
		}
		else if (tEnemyType == "Ent")
		{
			tEnemy.mIsNotMove = true;

			float tPosX = Random.Range(-1.0f, 1.0f);

			tPrefab.transform.position = new Vector3(tPosX, 0.02f, 0.0f);

			if (tPosX >= 0)
			{
				tEnemy.mDirection = true;
			}
			else
			{
				tEnemy.mDirection = false;
			}

			tEnemy.mIsEntAttack = true;
		}
		else if (tEnemyType == "Long")
		{
			tEnemy.mIsNotMove = true;

			float tPosX = Random.Range(-1.0f, 1.0f);

			tPrefab.transform.position = new Vector3(tPosX, 0.02f, 0.0f);

			if (tPosX >= 0)
			{
				tEnemy.mDirection = true;
			}
			else
			{
				tEnemy.mDirection = false;
			}
		}

        // The hp bar height comes from the first move frame: pixel height × 0.01 / 3. A 240-pixel
        // frame puts the bar at y 0.8.
        Sprite tTest = Resources.Load("images/HeroImage/Enemy/monster_move_" + tString + "_01", typeof(Sprite)) as Sprite;

        float tHeight = tTest.rect.height;

        tHeight = tHeight * 0.01f / 3.0f;

        tEnemy.mSprite.sprite = tTest;

        tEnemy.mHpBarPos.transform.position = new Vector3(tPrefab.transform.position.x, tHeight, 0.0f);
        
        GameObject tSliderPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EnemyHpBar", string.Empty);

        tSliderPrefab.transform.parent = mHeroHpbarPanel;
        tSliderPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        tSliderPrefab.GetComponent<csHeroProgressBarController>().target = tEnemy.mHpBarPos.transform;
        tSliderPrefab.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
        tSliderPrefab.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;

        tEnemy.mHpBar = tSliderPrefab.GetComponent<csHeroProgressBarController>();

        // The enemy joins the list before its Start runs, so the next cap check in
        // CreateEnemySetting already counts it.
        mEnemyContainer.Add(tPrefab);

        // 반복 자동 전투 방지
        tEnemy.Start();
    }

    /// <summary>
    /// Builds a middle-boss-sized enemy from the given key, with the same level scaling as
    /// NormalEnemyCreate. With _middleState false, as on maps 7 and 8, it is not flagged as a
    /// middle boss and knockback is turned off.
    /// </summary>
    void MiddleEnemyCreate(string _middle, bool _middleState = true)
    {
        Dictionary<string, string> tTemp = csPlayerInfoManager.GetInstance().GetXmlData("Enemy", _middle);

        GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Enemy_Base", string.Empty);

        float tTempEnemyLevel = mEnemyLevel;

        tTempEnemyLevel -= 1.0f;

        int tTempValue1 = int.Parse(tTemp["Att"]);
        int tTempValue2 = int.Parse(tTemp["MaxHp"]);

        if (tTempEnemyLevel > 0.0f)
        {
            tTempEnemyLevel *= 0.1f;

            tTempValue1 = MultiplicationInfo(tTempValue1, tTempEnemyLevel);
            tTempValue2 = MultiplicationInfo(tTempValue2, tTempEnemyLevel);
        }

        string tEnemyType = tTemp["Type"];

        tPrefab.transform.localScale = new Vector3(0.28f, 0.28f, 1.0f);

        csEnemyBase tEnemy = tPrefab.GetComponent<csEnemyBase>();

        tEnemy.mEnemyKey = _middle;

        tEnemy.mRange = float.Parse(tTemp["Range"]);

        tEnemy.mMainController = mMainController;

        tEnemy.mAttack = tTempValue1;

        tEnemy.mMaxHp = tTempValue2;
        tEnemy.mCurrHp = tTempValue2;

        tEnemy.mMoney = int.Parse(tTemp["Money"]);

        tEnemy.mMoveSpeed = float.Parse(tTemp["MoveSpeed"]);

        tEnemy.mIsMiddleBoss = _middleState;

        if (!_middleState)
        {
            tEnemy.mIsKnockBackState = false;
        }

        tEnemy.mUiCam = mUiCam;
        tEnemy.mMainCam = mMainCam;

        tEnemy.mAttackCount = tTemp["AttackCount"];
        tEnemy.mAttackType = tTemp["AttType"];
        tEnemy.mEnemyType = tEnemyType;

        tEnemy.mDamageDown = mDamageDownValue;
        tEnemy.mMagicDamageDown = mMagicDamageDownValue;

        tEnemy.mIsDevilStage = mIsDavilStage;
        tEnemy.mIsHeaven = mIsHeaven;

        string tString = _middle.Replace("Middle", string.Empty);

        tEnemy.mAnimation.mMoveString = "medium_monster_move_" + tString + "_";
        tEnemy.mAnimation.mAttackString = "medium_monster_attack_" + tString + "_";

        // A Range of 0.9 or more places the enemy at a random x in [−1, 1]. Shorter ranges enter
        // at x = ±1.9 facing inward.
        float tRange = float.Parse(tTemp["Range"]);

        if (tRange >= 0.9f)
        {
            float tPosX = Random.Range(-1.0f, 1.0f);

            tPrefab.transform.position = new Vector3(tPosX, 0.02f, 0.0f);

            if (tPosX >= 0)
            {
                tEnemy.mDirection = true;
            }
            else
            {
                tEnemy.mDirection = false;
            }
        }
        else
        {
            int tTemp2 = Random.Range(0, 2);

            if (tTemp2 == 0)
            {
                tPrefab.transform.position = new Vector3(1.9f, 0.02f, 0.0f);
                tEnemy.mDirection = false;
            }
            else
            {
                tPrefab.transform.position = new Vector3(-1.9f, 0.02f, 0.0f);
                tEnemy.mDirection = true;
            }
        }

        Sprite tTest = Resources.Load("images/HeroImage/Enemy/medium_monster_move_" + tString + "_01", typeof(Sprite)) as Sprite;

        float tHeight = tTest.rect.height;

        tHeight = tHeight * 0.01f / 3.0f;

        tEnemy.mSprite.sprite = tTest;

        tEnemy.mHpBarPos.transform.position = new Vector3(tPrefab.transform.position.x, tHeight, 0.0f);

        GameObject tSliderPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EnemyHpBar", string.Empty);

        tSliderPrefab.transform.parent = mHeroHpbarPanel;
        tSliderPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        tSliderPrefab.GetComponent<csHeroProgressBarController>().target = tEnemy.mHpBarPos.transform;
        tSliderPrefab.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
        tSliderPrefab.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;

        tEnemy.mHpBar = tSliderPrefab.GetComponent<csHeroProgressBarController>();

        mEnemyContainer.Add(tPrefab);

        // 반복 자동 전투 방지
        tEnemy.Start();
    }

    /// <summary>
    /// Moves one stage forward when no boss warning is pending and mIsDavilStage is not set. The
    /// current stage must already be cleared to advance, and stage 25 wraps to 1 with its
    /// reductions recomputed.
    /// </summary>
    public void ButtonActionNextStage()
    {
        if (!mBossCreating && !mIsDavilStage)
        {
            if (mStageNumber < 25)
            {
                string tStageCheck = csPlayerSecure.GetInstance().GetString("Map_" + mMapNumber.ToString() + "_" + mStageNumber.ToString() + "_State");

                if (tStageCheck == "Y")
                {
                    // Each step adds that map's per-stage slope to the raw reductions, so moving
                    // map 3 from stage 4 to 5 raises mTempMagic from 6 to 8.
                    if (mMapNumber == 1)
                    {
                        mTempDamage += 1;
                    }
                    else if (mMapNumber == 2)
                    {
                        mTempDamage += 1;
                        mTempMagic += 1;
                    }
                    else if (mMapNumber == 3)
                    {
                        mTempMagic += 2;
                    }
                    else if (mMapNumber == 4)
                    {
                        mTempDamage += 2;
                    }
                    else if (mMapNumber == 5)
                    {
                        mTempDamage += 3;
                    }
                    else if (mMapNumber == 6)
                    {
                        mTempDamage += 3;
                        mTempMagic += 3;
                    }

                    mStageNumber++;

                    StageSetting();

                    mMapPrevButtonObj.spriteName = "Ui_MapButton(1)";
                    mMapPrevButtonObj.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                }
                else
                {
                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_220"));
                }
            }
            else if (mStageNumber == 25)
            {
                // At stage 1 every slope formula gives 0, so the raw and shown reductions reset to
                // zero.
                mStageNumber = 1;

                if (mMapNumber == 1)
                {
                    mTempDamage = mStageNumber - 1;
                    mTempMagic = 0;

                    mDamageDown = mStageNumber - 1;
                    mMagicDamageDown = 0;
                }
                else if (mMapNumber == 2)
                {
                    mTempDamage = mStageNumber - 1;
                    mTempMagic = mStageNumber - 1;

                    mDamageDown = mStageNumber - 1;
                    mMagicDamageDown = mStageNumber - 1;
                }
                else if (mMapNumber == 3)
                {
                    mTempDamage = 0;
                    mTempMagic = (mStageNumber - 1) * 2;

                    mDamageDown = 0;
                    mMagicDamageDown = (mStageNumber - 1) * 2;
                }
                else if (mMapNumber == 4)
                {
                    mTempDamage = (mStageNumber - 1) * 2;
                    mTempMagic = 0;

                    mDamageDown = (mStageNumber - 1) * 2;
                    mMagicDamageDown = 0;
                }
                else if (mMapNumber == 5)
                {
                    mTempDamage = (mStageNumber - 1) * 3;
                    mTempMagic = 0;

                    mDamageDown = (mStageNumber - 1) * 3;
                    mMagicDamageDown = 0;
                }
                else if (mMapNumber == 6)
                {
                    mTempDamage = (mStageNumber - 1) * 3;
                    mTempMagic = (mStageNumber - 1) * 3;

                    mDamageDown = (mStageNumber - 1) * 3;
                    mMagicDamageDown = (mStageNumber - 1) * 3;
                }

                StageSetting();

                mMapPrevButtonObj.spriteName = "Ui_MapButton(1)";
                mMapPrevButtonObj.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
        }

        
    }

    /// <summary>
    /// Moves one stage back, subtracting that map's slope. Stage 1 wraps to 25 once stage 24 is
    /// cleared and sets the stage 25 values, for example 72 damage on map 5.
    /// </summary>
    public void ButtonActionPrevStage()
    {
        if (!mBossCreating && !mIsDavilStage)
        {
            if (mStageNumber > 1)
            {
                if (mMapNumber == 1)
                {
                    mTempDamage -= 1;
                }
                else if (mMapNumber == 2)
                {
                    mTempDamage -= 1;
                    mTempMagic -= 1;
                }
                else if (mMapNumber == 3)
                {
                    mTempMagic -= 2;
                }
                else if (mMapNumber == 4)
                {
                    mTempDamage -= 2;
                }
                else if (mMapNumber == 5)
                {
                    mTempDamage -= 3;
                }
                else if (mMapNumber == 6)
                {
                    mTempDamage -= 3;
                    mTempMagic -= 3;
                }

                mStageNumber--;

                StageSetting();
            }
            else if (mStageNumber == 1)
            {
                string tStageCheck = csPlayerSecure.GetInstance().GetString("Map_" + mMapNumber.ToString() + "_24_State");

                if (tStageCheck == "Y")
                {
                    mStageNumber = 25;

                    if (mMapNumber == 1)
                    {
                        mTempDamage = mStageNumber - 1;
                        mTempMagic = 0;

                        mDamageDown = mStageNumber - 1;
                        mMagicDamageDown = 0;
                    }
                    else if (mMapNumber == 2)
                    {
                        mTempDamage = mStageNumber - 1;
                        mTempMagic = mStageNumber - 1;

                        mDamageDown = mStageNumber - 1;
                        mMagicDamageDown = mStageNumber - 1;
                    }
                    else if (mMapNumber == 3)
                    {
                        mTempDamage = 0;
                        mTempMagic = (mStageNumber - 1) * 2;

                        mDamageDown = 0;
                        mMagicDamageDown = (mStageNumber - 1) * 2;
                    }
                    else if (mMapNumber == 4)
                    {
                        mTempDamage = (mStageNumber - 1) * 2;
                        mTempMagic = 0;

                        mDamageDown = (mStageNumber - 1) * 2;
                        mMagicDamageDown = 0;
                    }
                    else if (mMapNumber == 5)
                    {
                        mTempDamage = (mStageNumber - 1) * 3;
                        mTempMagic = 0;

                        mDamageDown = (mStageNumber - 1) * 3;
                        mMagicDamageDown = 0;
                    }
                    else if (mMapNumber == 6)
                    {
                        mTempDamage = (mStageNumber - 1) * 3;
                        mTempMagic = (mStageNumber - 1) * 3;

                        mDamageDown = (mStageNumber - 1) * 3;
                        mMagicDamageDown = (mStageNumber - 1) * 3;
                    }

                    StageSetting();
                }
                else
                {
                    string tTemp = LO.UILabelString("Text_1_262");
                    tTemp = "24 Stage " + tTemp;

                    mMainController.ShowSysMessage(tTemp);
                }
            }
        }
    }

    /// <summary>
    /// The shared tail of the stage buttons. It recomputes the shown reductions and fractions,
    /// restarts the counters and bar, rebases the kill target, updates the label, save and row,
    /// clears the field and restarts spawning at the new interval.
    /// </summary>
    void StageSetting()
    {
        DamageDownItemSetting();

        mDamageDownLabel.text = mDamageDown.ToString() + "%";
        mMagicDownLabel.text = mMagicDamageDown.ToString() + "%";

        if (mDamageDown != 0)
        {
            mDamageDownValue = (float)mDamageDown;
            mDamageDownValue *= 0.01f;
            mDamageDownValue = Mathf.Ceil(mDamageDownValue / 0.01f) * 0.01f;
        }
        else
        {
            mDamageDownValue = 0;
        }

        if (mMagicDamageDown != 0)
        {
            mMagicDamageDownValue = (float)mMagicDamageDown;
            mMagicDamageDownValue *= 0.01f;

            mMagicDamageDownValue = Mathf.Ceil(mMagicDamageDownValue / 0.01f) * 0.01f;
        }
        else
        {
            mMagicDamageDownValue = 0;
        }

        csBGMManager.PlayEffect("Sound_0_01_button1");

        mEnemyCount = 0;
        mEnemyDieCount = 0;

        mBossProgressbar.value = 0;

        mStageChange = true;

        mBossStage = false;

        mBossProgressbar.gameObject.SetActive(true);

        // Every stage move starts the kill target from the map's base (10, 14, ... 30 for maps 1
        // to 6; CreateMap starts map 6 at 15), then adds the stage bonus.
        if (mMapNumber >= 1 && mMapNumber <= 6)
        {
            mEnemyDieMaxCount = 10 + (mMapNumber - 1) * 4;
        }

        int tTemp = mStageNumber;

        tTemp /= 5;

        // For example, map 4 stage 11 needs 22 + (11 / 5) × 5 = 32 kills.
        mEnemyDieMaxCount += (tTemp * 5);

        if (mStageNumber == 1)
        {
            mMapPrevButtonObj.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        else if (mStageNumber < 25)
        {
            mMapPrevButtonObj.spriteName = "Ui_MapButton(1)";
            mMapPrevButtonObj.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            mMapNextButtonObj.spriteName = "Ui_MapButton(1)";
            mMapNextButtonObj.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }

        mStageLabel.text = mMapName[mMapNumber - 1] + " " + mMapNumber.ToString() + " - " + mStageNumber.ToString();

        csPlayerSecure.GetInstance().SetString("StageNumber", "Number_" + mStageNumber.ToString());

        string mMapTemp = mMapNumber.ToString();

        string mStageTemp = mStageNumber.ToString();

        if (mMapTemp.Length == 1)
        {
            mMapTemp = "0" + mMapTemp;
        }

        if (mStageTemp.Length == 1)
        {
            mStageTemp = "0" + mStageTemp;
        }

        mCurrentMapInfo = csPlayerInfoManager.GetInstance().GetXmlData("Map", "Map_" + mMapTemp + "_" + mStageTemp);

        mEnemyKey = mCurrentMapInfo["MonsterComing"].Split('_');

        mMBossKey = mCurrentMapInfo["BossComing"];
        mBossKey = mCurrentMapInfo["ActBoss"];
        mEnemyLevel = int.Parse(mCurrentMapInfo["MonsterLevel"]);
        mBossLevel = int.Parse(mCurrentMapInfo["BossLevel"]);
        mMaxCount = int.Parse(mCurrentMapInfo["MaxCount"]);

        EnemyAllDelete(false, true);

        float tTemp2 = 3.0f;

        // Uses the same interval formula as CreateMap: 3.0 − 0.11 × (stage − 1) seconds.
        if (mStageNumber - 1 > 0)
        {
            tTemp2 = 3.0f - (float)(mStageNumber - 1) * 0.11f;
        }

        mEnemyCreateTime = tTemp2;

        if (!IsInvoking("CreateEnemySetting"))
        {
            Invoke("CreateEnemySetting", mEnemyCreateTime);
        }
    }

    /// <summary>
    /// Starts the boss warning. mBossStage freezes spawning and the kill count is cleared. The boss
    /// panel's csAnimationReceiver gets this controller as mListener, and Listener spawns the boss
    /// on "BossWarningEnd".
    /// </summary>
    public void ButtonActionBossCreate()
    {
        mBossCreating = true;

        csBGMManager.PlayEffect("Sound_0_13_warning");

        mBossStage = true;

        mEnemyDieCount = 0;

        GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/BossPanel", string.Empty);

        tPrefab.transform.parent = mMainController.mAnchor_Center;
        tPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        tPrefab.GetComponentInChildren<csAnimationReceiver>().mListener = this;
    }

    /// <summary>
    /// Builds the stage boss. Its row key is "Middle" plus the ActBoss key with "Boss" removed, and
    /// its stats scale with mBossLevel. Item_13 (with Item_2_04) cuts its max hp, and on maps 7 and
    /// 8 a 90-second timer starts.
    /// </summary>
    void BossCreate()
    {
        mBossProgressbar.gameObject.SetActive(false);

        mMapAnim.SetTrigger("Boss");

        GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Boss_Base", string.Empty);

        string tTest1 = mBossKey.Replace("Boss", string.Empty);
        tTest1 = "Middle" + tTest1;

        Dictionary<string, string> tTemp = csPlayerInfoManager.GetInstance().GetXmlData("Enemy", tTest1);

        float tTempEnemyLevel = mBossLevel;

        tTempEnemyLevel -= 1.0f;

        int tTempValue1 = int.Parse(tTemp["Att"]);
        int tTempValue2 = int.Parse(tTemp["MaxHp"]);

        if (tTempEnemyLevel > 0.0f)
        {
            tTempEnemyLevel *= 0.1f;

            tTempValue1 = MultiplicationInfo(tTempValue1, tTempEnemyLevel);
            tTempValue2 = MultiplicationInfo(tTempValue2, tTempEnemyLevel);
        }

        // 보스 체력 감소 스킬 검출
        string tSkill13Level = csCashItemInfoManager.GetInstance().GetItemCount("Item_13_Level");

        // Item_13 at level L removes Value + (L − 1) × Value_Add percent of max hp, plus the
        // Item_2_04 points. The removed share is rounded up, so 10 percent of 1005 removes at
        // least 101.
        if (tSkill13Level != "0")
        {
            int tTemp3 = int.Parse(tSkill13Level);

            int tValue8 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_13", "Value"));
            int tValue9 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_13", "Value_Add"));

            tValue8 += (tTemp3 - 1) * tValue9;

            string tSkill14Level = csCashItemInfoManager.GetInstance().GetItemCount("Item_2_04_Level");
            int tTemp4 = int.Parse(tSkill14Level);

            if (tTemp4 > 0)
            {
                int tValue10 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_04", "Value"));
                int tValue11 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_04", "Value_Add"));

                if (tTemp4 > 1)
                {
                    tValue10 += (tTemp4 - 1) * tValue11;
                }

                tValue8 += tValue10;
            }

            float tValue12 = (float)tValue8 * 0.01f;

            tValue12 = Mathf.Ceil(tValue12 / 0.01f) * 0.01f;

            float tResult = (float)tTempValue2 * tValue12;

            tResult = Mathf.Ceil(tResult);

            tTempValue2 -= (int)(tResult);
        }

        tPrefab.transform.localScale = new Vector3(0.4f, 0.4f, 1.0f);

        csEnemyBase tEnemy = tPrefab.GetComponent<csEnemyBase>();

        tEnemy.mRange = float.Parse(tTemp["Range"]);

        tEnemy.mMainController = mMainController;

        tEnemy.mAttack = tTempValue1;

        tEnemy.mMaxHp = tTempValue2;
        tEnemy.mCurrHp = tTempValue2;

        tEnemy.mMoney = int.Parse(tTemp["Money"]);

        tEnemy.mMoveSpeed = float.Parse(tTemp["MoveSpeed"]);

        tEnemy.mUiCam = mUiCam;
        tEnemy.mMainCam = mMainCam;

        string tString = mBossKey.Replace("Boss", string.Empty);

        tEnemy.mAnimation.mMoveString = "medium_monster_move_" + tString + "_";
        tEnemy.mAnimation.mAttackString = "medium_monster_attack_" + tString + "_";

        tEnemy.mIsBoss = true;

        tEnemy.mAttackCount = tTemp["AttackCount"];
        tEnemy.mAttackType = tTemp["AttType"];
        tEnemy.mEnemyType = tTemp["Type"];

        

        tEnemy.mDamageDown = mDamageDownValue;
        tEnemy.mMagicDamageDown = mMagicDamageDownValue;

        tEnemy.mIsDevilStage = mIsDavilStage;
        tEnemy.mIsHeaven = mIsHeaven;

        if (tTemp["SkillPer"] != "NULL")
        {
            tEnemy.mSkillPer = int.Parse(tTemp["SkillPer"]);
        }

        tPrefab.transform.position = new Vector3(0.0f, 0.02f, 0.0f);
        tEnemy.mDirection = false;

        Sprite tTest2 = Resources.Load("images/HeroImage/Enemy/medium_monster_move_" + tString + "_01", typeof(Sprite)) as Sprite;

        float tHeight = tTest2.rect.height;

        // Bosses divide by 2.5 instead of 3, so their bar sits higher than a normal enemy's for
        // the same sprite height.
        tHeight = tHeight * 0.01f / 2.5f;

        tEnemy.mSprite.sprite = tTest2;

        tEnemy.mHpBarPos.transform.position = new Vector3(tPrefab.transform.position.x, tHeight, 0.0f);

        GameObject tSliderPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/BossHpBar", string.Empty);

        tSliderPrefab.transform.parent = mHeroHpbarPanel;
        tSliderPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        tSliderPrefab.GetComponent<csHeroProgressBarController>().target = tEnemy.mHpBarPos.transform;
        tSliderPrefab.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
        tSliderPrefab.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;

        tEnemy.mHpBar = tSliderPrefab.GetComponent<csHeroProgressBarController>();

        tSliderPrefab.GetComponent<csHeroProgressBarController>().mMaxHpLabl.text = "/ " + tTempValue2.ToString();
        tSliderPrefab.GetComponent<csHeroProgressBarController>().mHpLabel.text = tTempValue2.ToString();

        mEnemyContainer.Add(tPrefab);

        // 반복 자동 전투 방지
        tEnemy.Start();

        // Clearing mBossCreating lets the stage buttons act again.
        mBossCreating = false;

        mMainCamAnim.BossAppeared(mMapNumber);

        // Maps 7 and 8 show the timer at "01:30" and start the one-second tick.
        if (mMapNumber == 7 || mMapNumber == 8)
        {
            mMapNameObj.SetActive(false);
            mTimerObj.SetActive(true);
            mDavilBossTime = 0;

            int tTargetTime = 90;

            // Operation Time
            int tTime1 = tTargetTime / 60;
            int tTime2 = tTargetTime % 60;

            string tTimeString1 = string.Format("{0:D2}", tTime1.ToString());
            string tTimeString2 = string.Format("{0:D2}", tTime2.ToString());

            if (tTimeString1.Length == 1)
            {
                tTimeString1 = "0" + tTimeString1;
            }

            if (tTimeString2.Length == 1)
            {
                tTimeString2 = "0" + tTimeString2;
            }

            mTimerLabel.text = tTimeString1 + ":" + tTimeString2;

            Invoke("DavilBossTimeSetting", 1.0f);
        }
    }

    /// <summary>
    /// One-second tick of the 90-second boss timer, counted in mDavilBossTime. On expiry the run
    /// fails: flags are cleared, heroes reset, spawning stops, the fail panel shows a text naming
    /// the mode, the rank is posted and the field is cleared.
    /// </summary>
    void DavilBossTimeSetting()
    {
        mDavilBossTime++;

        int tTargetTime = 90;

        int tTemp = tTargetTime - mDavilBossTime;

        int tTime1 = tTemp / 60;
        int tTime2 = tTemp % 60;

        string tTimeString1 = string.Format("{0:D2}", tTime1.ToString());
        string tTimeString2 = string.Format("{0:D2}", tTime2.ToString());

        if (tTimeString1.Length == 1)
        {
            tTimeString1 = "0" + tTimeString1;
        }

        if (tTimeString2.Length == 1)
        {
            tTimeString2 = "0" + tTimeString2;
        }

        mTimerLabel.text = tTimeString1 + ":" + tTimeString2;

        if (mDavilBossTime < tTargetTime)
        {
            Invoke("DavilBossTimeSetting", 1.0f);
        }
        else
        {
            mIsDavilStage = false;
            mIsHeaven = false;

            mMapNameObj.gameObject.SetActive(true);
            mTimerObj.SetActive(false);

            for (int i = 0; i < mHeroObj.Count; i++)
            {
                mHeroObj[i].GetComponent<csHeroBase>().ResetInfo();
            }

            if (IsInvoking("DavilBossTimeSetting"))
            {
                CancelInvoke("DavilBossTimeSetting");
            }

            if (IsInvoking("CreateEnemySetting"))
            {
                CancelInvoke("CreateEnemySetting");
            }

            GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DavilFailPanel", string.Empty);

            tPrefab.transform.parent = mMainController.mAnchor_Center;

            tPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            tPrefab.transform.position = Vector3.zero;

            tPrefab.GetComponent<csGoldMineClearController>().mEnemyCreateController = this;

            string tString = LO.UILabelString("Text_1_397");

            if (mMapNumber == 7)
            {
                // The rank types are "M" for map 7 and "C" for map 8.
                DungeonRankSet("M");
                tString = tString.Replace("[VALUE]", LO.UILabelString("Text_1_381"));
            }
            else if (mMapNumber == 8)
            {
                DungeonRankSet("C");
                tString = tString.Replace("[VALUE]", LO.UILabelString("Text_1_382"));
            }

            tPrefab.GetComponent<csGoldMineClearController>().mGoldLabel.text = tString;

            EnemyAllDelete(false, true);
        }
    }

    /// <summary>
    /// Posts a rank only above floor 26, after stopping the dungeon clock. The floor sent is the
    /// current one minus 1, except that a cleared floor 50 sends 50; failing on floor 40 sends
    /// "39".
    /// </summary>
    public void DungeonRankSet(string _type, bool _clear = false)
    {
        string tStage = string.Empty;

        if (mStageNumber > 26)
        {
            // 게임 리워드 시스템 기록 작동
            if (IsInvoking("DungeonTimeRefresh"))
            {
                CancelInvoke("DungeonTimeRefresh");
            }

            if (mStageNumber != 50)
            {
                tStage = (mStageNumber - 1).ToString();
            }
            else
            {
                if (_clear)
                {
                    tStage = (mStageNumber).ToString();
                }
                else
                {
                    tStage = (mStageNumber - 1).ToString();
                }
            }

            StartCoroutine(RankSign(_type, tStage));
        }
    }

    /// <summary>
    /// Sends the user key, rank type, floor and mDungeonTime as a form post. The coroutine waits
    /// for the request to complete and does not read the response.
    /// </summary>
    public IEnumerator RankSign(string _type, string _stage)
    {
        WWWForm form = new WWWForm();
        form.AddField("userId", csStringUtill.GetUniqueKeyCloud());
        form.AddField("rankGb", _type);
        form.AddField("rankFloor", _stage);
        form.AddField("rankTime", mDungeonTime.ToString());

        WWW www = new WWW("http://rank.example/rank/userResult", form);

        yield return www;
    }

    /// <summary>
    /// Returns value + ceil(value × add), so 47 with add 0.3 gives 62.
    /// </summary>
    int MultiplicationInfo(int _value, float _add)
    {
        float tTemp = (_value * _add);

        tTemp = Mathf.Ceil(tTemp);

        _value += (int)tTemp;

        return _value;
    }

    /// <summary>
    /// Empties the list by looking at the front entry once per entry it started with. A null front
    /// entry is dropped. A castle at the front stays, and the entry behind it is removed and killed
    /// instead. Each entry leaves the list before its EnemyDie runs. For [castle, A, B], the passes
    /// kill A, then B, then find only the castle, and the final Clear drops it from the list
    /// without killing it.
    /// </summary>
    public void EnemyAllDelete(bool _map = false, bool _change = false)
    {
        if (mEnemyContainer.Count > 0)
        {
            for (int i = 0, tCount = mEnemyContainer.Count; i < tCount; i++)
            {
                

                if (mEnemyContainer[0] != null)
                {
                    if (mEnemyContainer[0].GetComponent<csEnemyBase>().mIsCastle)
                    {
                        if (mEnemyContainer.Count > 1)
                        {
                            if (mEnemyContainer[1] == null)
                            {
                                mEnemyContainer.RemoveAt(1);
                            }
                            else if (mEnemyContainer.Count > 1 && mEnemyContainer[1] != null)
                            {
                                csEnemyBase tTemp3 = mEnemyContainer[1].GetComponent<csEnemyBase>();

                                mEnemyContainer.RemoveAt(1);

                                tTemp3.EnemyDie(_change);
                            }
                        }
                    }
                    else
                    {
                        csEnemyBase tTemp = mEnemyContainer[0].GetComponent<csEnemyBase>();

                        mEnemyContainer.RemoveAt(0);

                        tTemp.EnemyDie(_change);
                    }
                }
                else
                {
                    mEnemyContainer.RemoveAt(0);
                }                
            }
        }

        // The ore is killed separately because it is not in the list.
        if (mOreObj != null)
        {
            mOreObj.GetComponent<csEnemyBase>().EnemyDie(false);
        }

        mEnemyContainer.Clear();

        // Resets the middle-boss spawn count. _change clears mStageChange, and _map rebuilds the
        // field from the saves through CreateMap.
        mEnemyCount = 0;

        if (_change)
        {
            mStageChange = false;
        }

        if (_map)
        {
            CreateMap();
        }
    }

    /// <summary>
    /// Opens the entry popup for map 7. Both entry popups use csDavilEnterPopup with this
    /// controller.
    /// </summary>
    public void ButtonActionDavilEnterPopup()
    {
        GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DevilDomPanel", string.Empty);

        tPrefab.transform.parent = mMainController.mAnchor_Center;

        tPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        tPrefab.transform.localPosition = Vector3.zero;

        tPrefab.GetComponent<csDavilEnterPopup>().mEnemyCreateController = this;

        mMainController.mPopupState = true;
    }

    public void ButtonActionHeavenEnterPopup()
    {
        GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HeavenPanel", string.Empty);

        tPrefab.transform.parent = mMainController.mAnchor_Center;

        tPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        tPrefab.transform.localPosition = Vector3.zero;

        tPrefab.GetComponent<csDavilEnterPopup>().mEnemyCreateController = this;

        mMainController.mPopupState = true;
    }

    /// <summary>
    /// Enters map 7 or 8 at floor _stage; it refuses to act from maps 7, 8, 11, 12 and 20. While
    /// "StoryState_" (map − 1) is not "Y", it sets that flag, loads "SceneStory" and returns true.
    /// Otherwise heroes are benched, map states and saves are written, and the field is rebuilt
    /// through EnemyAllDelete(true, true), so the save keys must be set first.
    /// </summary>
    public bool EnterDavilBattle(string _stage = "1", int _map = 7)
    {
        if (mMapNumber != 20 && mMapNumber != 12 && mMapNumber != 11 && mMapNumber != 8 && mMapNumber != 7)
        {
            string tStory = csPlayerSecure.GetInstance().GetString("StoryState_" + (_map - 1).ToString());

            if (tStory != "Y")
            {
                csPlayerSecure.GetInstance().SetString("StorySceneNumber", "Number_" + _map);

                csPlayerSecure.GetInstance().SetString("StoryState_" + (_map - 1).ToString(), "Y");
                Application.LoadLevel("SceneStory");
                return true;
            }


            mDungeonTime = 0;

            mIsDavilStage = true;

            if (_map == 8)
            {
                mIsHeaven = true;
            }

            // Walks a copy of the list, so the loop is unaffected if InBottomSlot changes
            // mHeroObj.
            List<GameObject> tHeroObj = new List<GameObject>(mHeroObj);

            for (int i = 0; i < tHeroObj.Count; i++)
            {
                tHeroObj[i].GetComponent<csHeroBase>().InBottomSlot();
            }

            csPlayerSecure.GetInstance().SetString("BattleHeroCount", "Count_0");

            mIngTimer = 0;

            if (_map == 7)
            {
                mDamageDown = 50;
                mMagicDamageDown = 0;

                mDamageDownValue = 50;
                mMagicDamageDownValue = 0;
            }
            else if (_map == 8)
            {
                mDamageDown = 0;
                mMagicDamageDown = 50;

                mDamageDownValue = 0;
                mMagicDamageDownValue = 50;

                mIsHeaven = true;
            }

            mDamageDownLabel.text = mDamageDown.ToString() + "%";
            mMagicDownLabel.text = mMagicDamageDown.ToString() + "%";


            // The button controller's index is the one-based map. MapState and AgoMapNumber store
            // it minus one, and WaveMapEnd and GoldMineClear read it back from there.
            int tAgoMapNumber = mMainController.mMapButtonController.mCurrentMapIndex;

            mMainController.mMapButtonController.mCurrentMapIndex = _map;

            csPlayerSecure.GetInstance().SetString("MapState_" + (tAgoMapNumber - 1).ToString(), "Wait");
            csPlayerSecure.GetInstance().SetString("MapState_" + (_map - 1).ToString(), "Battle");

            csPlayerSecure.GetInstance().SetString("AgoMapNumber", "Number_" + (tAgoMapNumber - 1).ToString());

            csPlayerSecure.GetInstance().SetString("MapNumber", "Number_" + _map.ToString());
            csPlayerSecure.GetInstance().SetString("StageNumber", "Number_" + _stage);

            mMainController.mMapButtonController.RefreshList();

            mIsDavilStage = true;

            mIsWaveStage = false;

            mBossCreating = false;

            mBlackCoverAnim.gameObject.SetActive(true);

            mLoadingController.SetActive(true);

            if (IsInvoking("CreateEnemySetting"))
            {
                CancelInvoke("CreateEnemySetting");
            }

            mMapChange = true;

            EnemyAllDelete(true, true);

            for (int i = 0; i < mHeroObj.Count; i++)
            {
                csHeroBase tHeroBase = mHeroObj[i].GetComponent<csHeroBase>();

                tHeroBase.InBottomSlot();
            }

            csPlayerSecure.GetInstance().SetString("BattleHeroCount", "Count_0");

            mMainController.mMapButtonController.RefreshList();

            mBottomTapController.ButtonActionTapHero();

            // Starts counting mDungeonTime seconds for the rank post.
            if (!IsInvoking("DungeonTimeRefresh"))
            {
                Invoke("DungeonTimeRefresh", 1.0f);
            }

            return true;
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"));

            return false;
        }
    }

    /// <summary>
    /// Adds one second to mDungeonTime per call; DungeonRankSet cancels the chain above floor 26.
    /// </summary>
    void DungeonTimeRefresh()
    {
        mDungeonTime++;

        Invoke("DungeonTimeRefresh", 1.0f);
    }

    /// <summary>
    /// Sets the castle variant before showing the start popup, because the wave code reads
    /// mChristmasTree later on.
    /// </summary>
    public void ButtonActionCastleBattle()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");

        mChristmasTree = false;

        mMainController.mPopupState = true;

        GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/TowerPanel", string.Empty);

        tPrefab.transform.parent = mMainController.mAnchor_Center;

        tPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        tPrefab.transform.position = Vector3.zero;

        tPrefab.GetComponent<csTowerPopupController>().mMainController = mMainController;
        tPrefab.GetComponent<csTowerPopupController>().ShowStartPopup();

        mMainController.mPopupController.mTowerPopupController = tPrefab.GetComponent<csTowerPopupController>();
    }

    /// <summary>
    /// The tree variant of the same popup flow.
    /// </summary>
    public void ButtonActionChristmasBattle()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");

		mChristmasTree = true;

        mMainController.mPopupState = true;

        GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/TreePanel", string.Empty);

        tPrefab.transform.parent = mMainController.mAnchor_Center;

        tPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        tPrefab.transform.position = Vector3.zero;

        tPrefab.GetComponent<csTowerPopupController>().mMainController = mMainController;
        tPrefab.GetComponent<csTowerPopupController>().ShowStartPopup();

        mMainController.mPopupController.mTowerPopupController = tPrefab.GetComponent<csTowerPopupController>();
    }

    /// <summary>
    /// Switches to wave mode. Reductions drop to zero, and the button controller index becomes 20
    /// for the tree or 12 for the castle. States and saves are written and spawning is cancelled.
    /// The field is cleared without a map rebuild, and WaveCreateMap starts the first wave with its
    /// countdown.
    /// </summary>
    public void EnterCastleBattle()
    {
        csBGMManager.PlayEffect("Sound_0_14_next_map");

        mIngTimer = 0;

        mDamageDown = 0;
        mMagicDamageDown = 0;

        mDamageDownValue = 0;
        mMagicDamageDownValue = 0;

        mDamageDownLabel.text = mDamageDown.ToString() + "%";
        mMagicDownLabel.text = mMagicDamageDown.ToString() + "%";

        int tAgoMapNumber = mMainController.mMapButtonController.mCurrentMapIndex;

        if (mChristmasTree)
        {
            mMainController.mMapButtonController.mCurrentMapIndex = 20;
        }
        else
        {
            mMainController.mMapButtonController.mCurrentMapIndex = 12;
        }

        csPlayerSecure.GetInstance().SetString("MapState_" + (tAgoMapNumber - 1).ToString(), "Wait");
        csPlayerSecure.GetInstance().SetString("MapState_11", "Battle");

        csPlayerSecure.GetInstance().SetString("AgoMapNumber", "Number_" + (tAgoMapNumber - 1).ToString());

        // Both variants save map 12; CreateCastle later sets mMapNumber in memory to 20 for the
        // tree.
        csPlayerSecure.GetInstance().SetString("MapNumber", "Number_12");
        csPlayerSecure.GetInstance().SetString("StageNumber", "Number_1");

        mMainController.mMapButtonController.RefreshList();

        mIsWaveStage = true;

        mBossCreating = false;

        mBlackCoverAnim.gameObject.SetActive(true);

        mLoadingController.SetActive(true);

        if (IsInvoking("CreateEnemySetting"))
        {
            CancelInvoke("CreateEnemySetting");
        }

        mMapChange = true;
        
        EnemyAllDelete(false, true);

        mMainController.mMapButtonController.RefreshList();

        mBottomTapController.ButtonActionTapHero();

        WaveCreateMap();
    }

    /// <summary>
    /// Creates or refreshes the castle from the wave row's Hp and the saved current hp ("Hp_N",
    /// where empty or "0" means full). It re-adds the castle to the list and switches mMapNumber to
    /// 12 or 20, so EnemyDie takes the wave branch.
    /// </summary>
    void CreateCastle()
    {
        if (IsInvoking("CreateOre")) CancelInvoke("CreateOre");

        csBGMManager.PlayBGM("BGM_Warrior_Strife");

        int tTempHp = int.Parse(mCurrentWaveInfo["Hp"]);

        string tTemp = string.Empty;

        if (mChristmasTree)
        {
            tTemp = csPlayerSecure.GetInstance().GetString("TreeCurrentHp");
        }
        else
        {
            tTemp = csPlayerSecure.GetInstance().GetString("CastleCurrentHp");
        }

        tTemp = tTemp.Replace("Hp_", string.Empty);

        if (tTemp == string.Empty)
        {
            tTemp = tTempHp.ToString();
        }

        if (tTemp == "0")
        {
            tTemp = tTempHp.ToString();
        }

        int tCurrentHp = int.Parse(tTemp);

        if (mCastleObj == null)
        {
            if (mChristmasTree)
            {
                mCastleObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/TreeBase", string.Empty);
            }
            else
            {
                mCastleObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/CastleBase", string.Empty);
            }

            mCastleObj.transform.position = Vector3.zero;

            csEnemyBase tTemp2 = mCastleObj.GetComponent<csEnemyController>();

            tTemp2.mRange = 0.0f;

            tTemp2.mMainController = mMainController;

            tTemp2.mAttack = 0;

            tTemp2.mMaxHp = tTempHp;
            tTemp2.mCurrHp = tCurrentHp;

            tTemp2.mMoney = 0;

            tTemp2.mMoveSpeed = 0;

            tTemp2.mUiCam = mUiCam;
            tTemp2.mMainCam = mMainCam;

            tTemp2.mAttackCount = "0";

            tTemp2.mIsWaveStage = true;
            tTemp2.mIsCastle = true;

            tTemp2.mDamageDown = 0;
            tTemp2.mMagicDamageDown = 0;

            GameObject tSliderPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/BossHpBar", string.Empty);

            tSliderPrefab.transform.parent = mHeroHpbarPanel;
            tSliderPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            tSliderPrefab.GetComponent<csHeroProgressBarController>().target = tTemp2.mHpBarPos.transform;
            tSliderPrefab.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
            tSliderPrefab.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;

            tSliderPrefab.GetComponent<csHeroProgressBarController>().mMaxHpLabl.text = "/ " + tTempHp.ToString();
            tSliderPrefab.GetComponent<csHeroProgressBarController>().mHpLabel.text = tCurrentHp.ToString();

            tTemp2.mHpBar = tSliderPrefab.GetComponent<csHeroProgressBarController>();

            mEnemyContainer.Add(mCastleObj);

            mCastleObj.GetComponent<csEnemyBase>().mCastleAnim.SetTrigger("Open");
        }
        else
        {
            csEnemyBase tTemp2 = mCastleObj.GetComponent<csEnemyController>();

            tTemp2.mRange = 0.0f;

            tTemp2.mMainController = mMainController;

            tTemp2.mAttack = 0;

            tTemp2.mMaxHp = tTempHp;
            tTemp2.mCurrHp = tCurrentHp;

            tTemp2.mMoney = 0;

            tTemp2.mMoveSpeed = 0;

            tTemp2.mUiCam = mUiCam;
            tTemp2.mMainCam = mMainCam;

            tTemp2.mAttackCount = "0";

            tTemp2.mIsWaveStage = true;
            tTemp2.mIsCastle = true;

            tTemp2.mHpBar.mHpBar.value = 1.0f;
            tTemp2.mHpBar.target = tTemp2.mHpBarPos.transform;
            tTemp2.mHpBar.gameCamera = mMainCam;
            tTemp2.mHpBar.uiCamera = mUiCam;
            tTemp2.mHpBar.mMaxHpLabl.text = "/ " + tTempHp.ToString();
            tTemp2.mHpBar.mHpLabel.text = tCurrentHp.ToString();

            mEnemyContainer.Add(mCastleObj);
        }

        if (mChristmasTree)
        {
            // The saved current hp is then overwritten with the full Hp of this wave.
            csPlayerSecure.GetInstance().SetString("TreeCurrentHp", "Hp_" + tTempHp.ToString());
        }
        else
        {
            csPlayerSecure.GetInstance().SetString("CastleCurrentHp", "Hp_" + tTempHp.ToString());
        }

        if (mChristmasTree)
        {
            mMapNumber = 20;
        }
        else
        {
            mMapNumber = 12;
        }
    }

    /// <summary>
    /// Builds a wave. It destroys the old background, stops ore, resets counters, shows the timer,
    /// and loads the "Wave" or "Tree" row for the saved stage. Only the first wave (_first)
    /// restarts the two-minute countdown; later waves keep it running.
    /// </summary>
    void WaveCreateMap(bool _first = true)
    {
        if (mMapObj != null)
        {
            Destroy(mMapObj);
        }

        if (IsInvoking("CreateOre")) CancelInvoke("CreateOre");

        InfoReset();

        mMapNameObj.SetActive(false);
        mBossProgressbar.gameObject.SetActive(false);

        mTimerObj.SetActive(true);
        if (_first)
        {
            mTimerLabel.text = "02:00";

            if (IsInvoking("CastleTimeRefresh"))
            {
                CancelInvoke("CastleTimeRefresh");
            }

            Invoke("CastleTimeRefresh", 1.0f);
        }
        
        

        if (mChristmasTree)
        {
            string tStage = csPlayerSecure.GetInstance().GetString("TreeStage");

            tStage = tStage.Replace("Wave_", string.Empty);

            if (tStage == string.Empty)
            {
                tStage = "1";
            }

            mCurrentWaveInfo = csPlayerInfoManager.GetInstance().GetXmlData("Tree", tStage);
        }
        else
        {
            string tStage = csPlayerSecure.GetInstance().GetString("WaveStage");

            tStage = tStage.Replace("Wave_", string.Empty);

            if (tStage == string.Empty)
            {
                tStage = "1";
            }

            mCurrentWaveInfo = csPlayerInfoManager.GetInstance().GetXmlData("Wave", tStage);
        }
        

        mMapObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("bg/Kingdom", string.Empty);
        mMapAnim = mMapObj.GetComponentInChildren<Animator>();

        mCastleDestroy = false;

        CreateCastle();
        WaveSettingEnemy();
    }

    /// <summary>
    /// Queues one wave spawn after the row's Delay seconds while the castle stands and the list
    /// holds fewer than 10 entries, castle included. Any spawn already queued is replaced.
    /// </summary>
    void WaveSettingEnemy()
    {
        if (!mCastleDestroy)
        {
            if (mIsWaveStage)
            {
                if (mEnemyContainer.Count < 10)
                {
                    float tTemp2 = float.Parse(mCurrentWaveInfo["Delay"]);

                    if (IsInvoking("WaveCreateEnemy")) CancelInvoke("WaveCreateEnemy");

                    Invoke("WaveCreateEnemy", tTemp2);
                }
            }
        }
    }

    /// <summary>
    /// Spawns the wave boss from the row's Boss key at the centre, scaled by the row's Level like
    /// the other spawners, with a random facing.
    /// </summary>
    void WaveBossCreate()
    {
        string mTempBoss = mCurrentWaveInfo["Boss"];

        Dictionary<string, string> tTemp = csPlayerInfoManager.GetInstance().GetXmlData("Enemy", mTempBoss);

        GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Enemy_Base", string.Empty);

        int tLevel = int.Parse(mCurrentWaveInfo["Level"]);

        float tTempEnemyLevel = tLevel;

        tTempEnemyLevel -= 1.0f;

        int tTempValue1 = int.Parse(tTemp["Att"]);
        int tTempValue2 = int.Parse(tTemp["MaxHp"]);

        if (tTempEnemyLevel > 0.0f)
        {
            tTempEnemyLevel *= 0.1f;

            tTempValue1 = MultiplicationInfo(tTempValue1, tTempEnemyLevel);
            tTempValue2 = MultiplicationInfo(tTempValue2, tTempEnemyLevel);
        }

        tPrefab.transform.localScale = new Vector3(0.28f, 0.28f, 1.0f);

        csEnemyBase tEnemy = tPrefab.GetComponent<csEnemyController>();

        tEnemy.mRange = float.Parse(tTemp["Range"]);

        tEnemy.mMainController = mMainController;

        tEnemy.mAttack = tTempValue1;

        tEnemy.mMaxHp = tTempValue2;
        tEnemy.mCurrHp = tTempValue2;

        tEnemy.mMoney = int.Parse(tTemp["Money"]);

        tEnemy.mMoveSpeed = float.Parse(tTemp["MoveSpeed"]);

        tEnemy.mIsMiddleBoss = true;

        tEnemy.mUiCam = mUiCam;
        tEnemy.mMainCam = mMainCam;

        tEnemy.mAttackCount = tTemp["AttackCount"];

        tEnemy.mIsWaveStage = true;
        tEnemy.mIsCastleMode = true;

        string tString = mTempBoss.Replace("Middle", string.Empty);

        tEnemy.mAnimation.mMoveString = "medium_monster_move_" + tString + "_";
        tEnemy.mAnimation.mAttackString = "medium_monster_attack_" + tString + "_";

        tPrefab.transform.position = new Vector3(0.0f, 0.02f, 0.0f);

        int tTemp2 = Random.Range(0, 2);
        if (tTemp2 == 0)
        {
            tEnemy.mDirection = false;
        }
        else
        {
            tEnemy.mDirection = true;
        }

        Sprite tTest = Resources.Load("images/HeroImage/Enemy/medium_monster_move_" + tString + "_01", typeof(Sprite)) as Sprite;

        float tHeight = tTest.rect.height;

        tHeight = tHeight * 0.01f / 3.0f;

        tEnemy.mSprite.sprite = tTest;

        tEnemy.mHpBarPos.transform.position = new Vector3(tPrefab.transform.position.x, tHeight, 0.0f);

        GameObject tSliderPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/BossHpBar", string.Empty);

        tSliderPrefab.transform.parent = mHeroHpbarPanel;
        tSliderPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        tSliderPrefab.GetComponent<csHeroProgressBarController>().target = tEnemy.mHpBarPos.transform;
        tSliderPrefab.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
        tSliderPrefab.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;

        tSliderPrefab.GetComponent<csHeroProgressBarController>().mMaxHpLabl.text = "/ " + tTempValue2.ToString();
        tSliderPrefab.GetComponent<csHeroProgressBarController>().mHpLabel.text = tTempValue2.ToString();

        tEnemy.mHpBar = tSliderPrefab.GetComponent<csHeroProgressBarController>();

        mEnemyContainer.Add(tPrefab);

        // 반복 자동 전투 방지
        tEnemy.Start();
    }

    /// <summary>
    /// After 8 wave kills it spawns the wave boss and restarts the count. Otherwise it spawns one
    /// of the first two "Monster" keys and then calls WaveSettingEnemy to queue the next spawn.
    /// </summary>
    void WaveCreateEnemy()
    {
        if (mIsWaveStage)
        {
            if (mEnemyDieCount >= 8)
            {
                mEnemyDieCount = 0;
                WaveBossCreate();
            }
            else
            {
                int tTempCount = Random.Range(0, 2);

                string[] tEnemyKey = mCurrentWaveInfo["Monster"].Split('_');

                Dictionary<string, string> tTemp = csPlayerInfoManager.GetInstance().GetXmlData("Enemy", tEnemyKey[tTempCount]);

                string tEnemyType = tTemp["Type"];
                string tPrefabKey = string.Empty;

                // Types "NULL" and "medium_" use the melee prefab at the centre. Other types use
                // the ranged prefab, stand still and appear at a random x.
                if (tEnemyType == "NULL" || tEnemyType == "medium_")
                {
                    tPrefabKey = "char/Enemy_Base";
                }
                else
                {
                    tPrefabKey = "char/EnemyArrow_Base";
                }

                int tLevel = int.Parse(mCurrentWaveInfo["Level"]);

                float tTempEnemyLevel = tLevel;

                tTempEnemyLevel -= 1.0f;

                int tTempValue1 = int.Parse(tTemp["Att"]);
                int tTempValue2 = int.Parse(tTemp["MaxHp"]);

                if (tTempEnemyLevel > 0.0f)
                {
                    tTempEnemyLevel *= 0.1f;

                    tTempValue1 = MultiplicationInfo(tTempValue1, tTempEnemyLevel);
                    tTempValue2 = MultiplicationInfo(tTempValue2, tTempEnemyLevel);
                }

                GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(tPrefabKey, string.Empty);

                tPrefab.transform.localScale = new Vector3(0.28f, 0.28f, 1.0f);

                csEnemyBase tEnemy = tPrefab.GetComponent<csEnemyBase>();

                tEnemy.mRange = float.Parse(tTemp["Range"]);

                tEnemy.mMainController = mMainController;

                tEnemy.mAttack = tTempValue1;

                tEnemy.mMaxHp = tTempValue2;
                tEnemy.mCurrHp = tTempValue2;

                tEnemy.mMoney = int.Parse(tTemp["Money"]);

                tEnemy.mMoveSpeed = float.Parse(tTemp["MoveSpeed"]);

                tEnemy.mUiCam = mUiCam;
                tEnemy.mMainCam = mMainCam;

                tEnemy.mAttackCount = tTemp["AttackCount"];

                tEnemy.mIsWaveStage = true;

                tEnemy.mAttackType = tTemp["AttType"];
                tEnemy.mEnemyType = tEnemyType;

                tEnemy.mIsCastleMode = true;

                string tString = string.Empty;

                // Keys containing "Monster" use the small animation and sprite names. Other keys
                // use the "medium_" names with "Middle" removed.
                if (tEnemyKey[tTempCount].Contains("Monster"))
                {
                    tString = tEnemyKey[tTempCount].Replace("Monster", string.Empty);
                    tEnemy.mAnimation.mMoveString = "monster_move_" + tString + "_";
                    tEnemy.mAnimation.mAttackString = "monster_attack_" + tString + "_";
                }
                else
                {
                    tString = tEnemyKey[tTempCount].Replace("Middle", string.Empty);
                    tEnemy.mAnimation.mMoveString = "medium_monster_move_" + tString + "_";
                    tEnemy.mAnimation.mAttackString = "medium_monster_attack_" + tString + "_";
                }

                if (tEnemyType == "NULL" || tEnemyType == "medium_")
                {
                    tPrefab.transform.position = new Vector3(0.0f, 0.02f, 0.0f);

                    int tTemp2 = Random.Range(0, 2);
                    if (tTemp2 == 0)
                    {
                        tEnemy.mDirection = false;
                    }
                    else
                    {
                        tEnemy.mDirection = true;
                    }
                }
                else
                {
                    tEnemy.mIsNotMove = true;

                    float tPosX = Random.Range(-1.0f, 1.0f);

                    tPrefab.transform.position = new Vector3(tPosX, 0.02f, 0.0f);

                    if (tPosX >= 0)
                    {
                        tEnemy.mDirection = true;
                    }
                    else
                    {
                        tEnemy.mDirection = false;
                    }
                }

                Sprite tTest = null;

                if (tEnemyKey[tTempCount].Contains("Monster"))
                {
                    tTest = Resources.Load("images/HeroImage/Enemy/monster_move_" + tString + "_01", typeof(Sprite)) as Sprite;
                }
                else
                {
                    tTest = Resources.Load("images/HeroImage/Enemy/medium_monster_move_" + tString + "_01", typeof(Sprite)) as Sprite;
                }

                float tHeight = tTest.rect.height;

                tHeight = tHeight * 0.01f / 3.0f;

                tEnemy.mSprite.sprite = tTest;

                tEnemy.mHpBarPos.transform.position = new Vector3(tPrefab.transform.position.x, tHeight, 0.0f);

                GameObject tSliderPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EnemyHpBar", string.Empty);

                tSliderPrefab.transform.parent = mHeroHpbarPanel;
                tSliderPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                tSliderPrefab.GetComponent<csHeroProgressBarController>().target = tEnemy.mHpBarPos.transform;
                tSliderPrefab.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
                tSliderPrefab.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;

                tEnemy.mHpBar = tSliderPrefab.GetComponent<csHeroProgressBarController>();

                mEnemyContainer.Add(tPrefab);

                // 반복 자동 전투 방지
                tEnemy.Start();

                if (!IsInvoking("WaveSettingEnemy"))
                {
                    WaveSettingEnemy();
                }
            }
        }
    }

	/// <summary>
	/// Walks a copy of the list and skips destroyed heroes.
	/// </summary>
	public void BossSkillSilence()
	{
		List<GameObject> tHeroObj = new List<GameObject>(mHeroObj);

		for (int i = 0; i < tHeroObj.Count; i++)
		{
			if (tHeroObj [i] != null) {
				tHeroObj [i].GetComponent<csHeroBase> ().HeroSilence ();
			}
		}
	}

	public void BossSkillSilenceEnd()
	{
		List<GameObject> tHeroObj = new List<GameObject>(mHeroObj);

		for (int i = 0; i < tHeroObj.Count; i++)
		{
			if (tHeroObj [i] != null) {
				tHeroObj [i].GetComponent<csHeroBase> ().HeroSilenceEnd ();
			}
		}
	}

    /// <summary>
    /// 이벤트 보스
    /// </summary>
    public void EventBossCreate()
    {
        // Marks the boss stage, so spawning and bar counting pause while the event boss lives.
        mBossStage = true;

        mBossProgressbar.gameObject.SetActive(false);

        GameObject tPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Boss_Base", string.Empty);

        string tTest1 = string.Empty;

        // "EVENT_CHRISTMAS" picks row "Middle58"; otherwise "EVENT_NEWYEAR" picks "Middle59". The
        // animation names use "58" either way.
        string tChristmas = csPlayerSecure.GetInstance().GetString("EVENT_CHRISTMAS");
        string tNewYear = csPlayerSecure.GetInstance().GetString("EVENT_NEWYEAR");

        if (tChristmas == "Y")
        {
            tTest1 = "Middle58";
        }
        else if (tNewYear == "Y")
        {
            tTest1 = "Middle59";
        }

        Dictionary<string, string> tTemp = csPlayerInfoManager.GetInstance().GetXmlData("Enemy", tTest1);

        // The fixed level 99 adds ceil(9.9 × base), so MaxHp 1003 becomes 1003 + 9930 = 10933
        // before Item_13 cuts it.
        float tTempEnemyLevel = 99;

        int tTempValue1 = int.Parse(tTemp["Att"]);
        int tTempValue2 = int.Parse(tTemp["MaxHp"]);

        if (tTempEnemyLevel > 0.0f)
        {
            tTempEnemyLevel *= 0.1f;

            tTempValue1 = MultiplicationInfo(tTempValue1, tTempEnemyLevel);
            tTempValue2 = MultiplicationInfo(tTempValue2, tTempEnemyLevel);
        }

        // 보스 체력 감소 스킬 검출
        string tSkill13Level = csCashItemInfoManager.GetInstance().GetItemCount("Item_13_Level");

        if (tSkill13Level != "0")
        {
            int tTemp3 = int.Parse(tSkill13Level);

            int tValue8 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_13", "Value"));
            int tValue9 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_13", "Value_Add"));

            tValue8 += (tTemp3 - 1) * tValue9;

            string tSkill14Level = csCashItemInfoManager.GetInstance().GetItemCount("Item_2_04_Level");
            int tTemp4 = int.Parse(tSkill14Level);

            if (tTemp4 > 0)
            {
                int tValue10 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_04", "Value"));
                int tValue11 = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_04", "Value_Add"));

                if (tTemp4 > 1)
                {
                    tValue10 += (tTemp4 - 1) * tValue11;
                }

                tValue8 += tValue10;
            }

            float tValue12 = (float)tValue8 * 0.01f;

            tValue12 = Mathf.Ceil(tValue12 / 0.01f) * 0.01f;

            float tResult = (float)tTempValue2 * tValue12;

            tResult = Mathf.Ceil(tResult);

            tTempValue2 -= (int)(tResult);
        }

        tPrefab.transform.localScale = new Vector3(0.4f, 0.4f, 1.0f);

        csEnemyBase tEnemy = tPrefab.GetComponent<csEnemyBase>();

        tEnemy.mRange = float.Parse(tTemp["Range"]);

        tEnemy.mMainController = mMainController;

        tEnemy.mAttack = tTempValue1;

        tEnemy.mMaxHp = tTempValue2;
        tEnemy.mCurrHp = tTempValue2;

        tEnemy.mMoney = int.Parse(tTemp["Money"]);

        tEnemy.mMoveSpeed = float.Parse(tTemp["MoveSpeed"]);

        tEnemy.mUiCam = mUiCam;
        tEnemy.mMainCam = mMainCam;

        string tString = "58";

        tEnemy.mAnimation.mMoveString = "medium_monster_move_" + tString + "_";
        tEnemy.mAnimation.mAttackString = "medium_monster_attack_" + tString + "_";

        tEnemy.mIsBoss = true;

        tEnemy.mAttackCount = tTemp["AttackCount"];
        tEnemy.mAttackType = tTemp["AttType"];
        tEnemy.mEnemyType = tTemp["Type"];

        

        tEnemy.mDamageDown = mDamageDownValue;
        tEnemy.mMagicDamageDown = mMagicDamageDownValue;

        tEnemy.mIsDevilStage = mIsDavilStage;
        tEnemy.mIsHeaven = mIsHeaven;

        // The event flag set here decides the drop rules EnemyDie applies when this boss dies.
        if (tChristmas == "Y")
        {
            tEnemy.mChristmasBoss = true;
        }
        else if (tNewYear == "Y")
        {
            tEnemy.mNewYearBoss = true;
        }
        
        if (tTemp["SkillPer"] != "NULL")
        {
            tEnemy.mSkillPer = int.Parse(tTemp["SkillPer"]);
        }

        tPrefab.transform.position = new Vector3(0.0f, 0.02f, 0.0f);
        tEnemy.mDirection = false;

        Sprite tTest2 = Resources.Load("images/HeroImage/Enemy/medium_monster_move_" + tString + "_01", typeof(Sprite)) as Sprite;

        float tHeight = tTest2.rect.height;

        tHeight = tHeight * 0.01f / 2.5f;

        tEnemy.mSprite.sprite = tTest2;

        tEnemy.mHpBarPos.transform.position = new Vector3(tPrefab.transform.position.x, tHeight, 0.0f);

        GameObject tSliderPrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/BossHpBar", string.Empty);

        tSliderPrefab.transform.parent = mHeroHpbarPanel;
        tSliderPrefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        tSliderPrefab.GetComponent<csHeroProgressBarController>().target = tEnemy.mHpBarPos.transform;
        tSliderPrefab.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
        tSliderPrefab.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;

        tEnemy.mHpBar = tSliderPrefab.GetComponent<csHeroProgressBarController>();

        tSliderPrefab.GetComponent<csHeroProgressBarController>().mMaxHpLabl.text = "/ " + tTempValue2.ToString();
        tSliderPrefab.GetComponent<csHeroProgressBarController>().mHpLabel.text = tTempValue2.ToString();

        mEnemyContainer.Add(tPrefab);

        // 반복 자동 전투 방지
        tEnemy.Start();
    }
}
