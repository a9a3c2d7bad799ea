/*
 * Runs one hero unit in battle. It turns base stats plus many fractional bonus fields into attack,
 * HP, speed and gold values, and drives targeting, movement, skills, damage and healing.
 * FindTarget picks the nearest live enemy inside a fixed window and either calls the overridable
 * HeroAttack or sets a walk that MoveToTartget advances; MoveToRandom covers idle wandering and
 * WhirlwindMove covers the whirlwind skill. Damage and heals clamp HP and push it to the hero
 * button and to csPlayerSecure. Setting raises the saved BattleHeroCount once per placement, and
 * HeroDie and InBottomSlot lower it and strip aura bonuses from the other field heroes.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class csHeroBase : csEventReceiver
{
    /// <summary>
    /// Sprite name shown on the drag icon (mCharDragObj) when the finger drags this hero below the
    /// field line in HeroThouch.
    /// </summary>
    public string mIconName = string.Empty;

    public Camera mUiCam;
    public Camera mMainCam;
    /// <summary>
    /// Key of this hero's data. It forms the saved HP key "CurrentHp_" + mHeroKey, is looked up in
    /// the "Hero" XML for the base DieTime, and is compared against fixed keys to pick aura
    /// withdrawals on removal.
    /// </summary>
    public string mHeroKey = string.Empty;
    public csDragArrowController mDragArrowController;
    public csMainGameController mMainController;
    public csHeroButtonDragDrop mHeroButton;
    public SpriteRenderer mRenderer;
    /// <summary>
    /// Cached from the renderer in Setting and put back by MaterialChange after a hit flash.
    /// Setting must therefore run before the first SubHp.
    /// </summary>
    private Material mDefaultMaterial;
    public Material mHitMaterial;
    /// <summary>
    /// True while the hit material is showing. SubHp starts a new flash and its 0.1 s
    /// MaterialChange timer only when this is false, so a burst of hits does not queue several
    /// restores.
    /// </summary>
    public bool mMaterialChange = false;
    public bool mTinaShield = true;
    /// <summary>
    /// Hidden while the whirlwind skill is active and shown again by EndWhirlwind.
    /// </summary>
    public GameObject mHeroImageObj;
    public GameObject mWhirlwindObj;
    /// <summary>
    /// True from the whirlwind start in Listener until EndWhirlwind. While it is set, FindTarget,
    /// MoveToTartget and MoveToRandom do nothing, and SubHp reduces every hit to 0 damage.
    /// </summary>
    public bool mWhirlwindState = false;
    public string mHeroType = string.Empty;
    /// <summary>
    /// Class letter mapped by ClassConverter to build sprite and animation names; unrecognised
    /// letters fall back to "c".
    /// </summary>
    public string mClass = string.Empty;
    /// <summary>
    /// An interval rather than a rate: RefreshSpeedUp divides it to make attacks quicker, and
    /// HeroAttSpeedAdd subtracts from it with a floor of 0.05.
    /// </summary>
    public float mAttackSpeed = 1.0f;
    /// <summary>
    /// Base interval that HeroAttSpeedAdd scales its bonus from and falls back to when
    /// mAllAttSpeedAdd is 0. RefreshSpeedUp divides and restores it together with mAttackSpeed.
    /// </summary>
    public float mItemAttackSpeed = 1.0f;

    public csHeroAnimation mAnimation;

    /// <summary>
    /// Image number inserted into the "chara_&lt;class&gt;_move_&lt;index&gt;_" and attack frame
    /// prefixes built in Setting.
    /// </summary>
    public string mImageIndex = string.Empty;
    /// <summary>
    /// Slot index passed to csPlayerInfoManager when saving BattleState, die times and
    /// DieTimeAddCount for this hero.
    /// </summary>
    public int mIndex = 0;

    public GameObject mCharDragObj;

    public csHeroProgressBarController mProgressController;
    public string mSkillKey = string.Empty;
    public string mSkillKey_1 = string.Empty;
    public string mSkillKey_2 = string.Empty;
    public GameObject mDamagePosition;
    public Transform mShieldPosition;
    public string mAttackType = string.Empty;
    /// <summary>
    /// While non-null, SubHp sends incoming damage to ShieldHeal, so hits heal the hero instead of
    /// hurting it.
    /// </summary>
    public GameObject mShieldObj;
    public GameObject mAngelShieldObj;
    /// <summary>
    /// Fraction of each hit removed in SubHp while mAngelShieldObj exists. For example, 0.3 turns a
    /// 100 hit into 100 - ceil(30) = 70.
    /// </summary>
    public float mAngelValue = 0f;
    public Vector3 mMoveTargetPos;
    /// <summary>
    /// Wander destination for MoveToRandom. Vector3.zero means none is chosen yet, and a new x in
    /// [-1.4, 1.4] is then rolled at the hero's current y.
    /// </summary>
    public Vector3 mMoveRandomPos;
    /// <summary>
    /// Whirlwind waypoint. Vector3.zero means a new one must be picked, and WhirlwindMove sets it
    /// back to zero on arrival so the next call chooses again.
    /// </summary>
    public Vector3 mWhirldwindPos;

    public bool mClickMe = false;
    /// <summary>
    /// Reach used by FindTarget, MoveToTartget and the ActionSkill branch. An enemy at a 2D
    /// distance of mRange or less counts as hittable.
    /// </summary>
    public float mRange = 0f;
    /// <summary>
    /// True means facing right (rotation 0) and false means facing left (rotation y = 180). It is
    /// set together with mCurrentDir everywhere in this class.
    /// </summary>
    public bool mDirection = false;
    public bool mCurrentDir = false;

    public int mAttack = 0;
    /// <summary>
    /// Effective maximum HP. HeroHpItemAdd rebuilds it from mItemMaxHp plus the mAllHpAdd bonus.
    /// </summary>
    public int mMaxHp = 0;
    public int mItemMaxHp = 0;
    public int mCurrHp = 0;
    public int mMoney = 0;
    /// <summary>
    /// Gold cap for this hero. When mMoney reaches it, AddMoney spawns the money button, and
    /// MoveToTartget slows walking unless mGoldMaxMoveSpeed is set.
    /// </summary>
    public int mMaxMoney = 0;
    public int mItemMaxMoney = 0;
    /// <summary>
    /// Set by AddMoney when gold fills and cleared by ResetMoney. While set, AttackDamageSetting
    /// adds the mAllGoldMaxAttAdd bonus.
    /// </summary>
    public bool mMoneyState = false;

    public float mMoveSpeed = 0;
    public float mItemMoveSpeed = 0;
    public float mCri = 0;
    public float mSkillPer = 0;

    /// <summary>
    /// Current target. It is chosen by FindTarget, by dragging onto an enemy in HeroThouch, or by
    /// WhirlwindMove, and read as "no target" once the enemy object is destroyed, through Unity's
    /// null comparison.
    /// </summary>
    public GameObject mSelectEnemy = null;
    public bool mMoveState = false;
    public bool mRandomMoveState = false;
    /// <summary>
    /// Gate for FindTarget: while false, the hero never acquires targets. ResetInfo clears it.
    /// </summary>
    public bool mIsPlay = false;
    public bool mIsAttack = false;

    public GameObject mMoneyButtonObj;
    public GameObject mSkillButtonObj;

    /// <summary>
    /// Floating silence marker. HeroSilence creates it only when this is null, so repeated silences
    /// share one marker.
    /// </summary>
    public GameObject mSilenceObj = null;

    /// <summary>
    /// Set once in HeroDie. SubHp, the heal methods except SkillHeal, AddMoney and FindTarget
    /// ignore calls after death.
    /// </summary>
    public bool mDie = false;
    public bool mIsSkill = false;

    public bool mIsAgainAttack = false;
    public int mMaxAgainAttack = 0;
    public int mCurrentAgainAttack = 0;

    public bool mArrowState = false;
    /// <summary>
    /// True while walking toward an enemy that was chosen rather than a plain point. If that enemy
    /// disappears mid-walk, MoveToTartget stops and calls FindTarget.
    /// </summary>
    public bool mIsSelectEnemyMove = false;
    /// <summary>
    /// While non-null, a request to fire Skill_4 is refused with message Text_1_156.
    /// </summary>
    public GameObject mHealingFieldObj;
    /// <summary>
    /// When true, touch input is ignored, and HeroDie skips all saved-state and aura bookkeeping.
    /// </summary>
    public bool mWantedState = false;

    /// <summary>
    /// Fractional attack bonus from allied auras. When a hero with Skill_25, Skill_45 or key
    /// Hero_69 leaves the field, each field hero's value is lowered again.
    /// </summary>
    public float mFriendAttAdd = 0f;
    /// <summary>
    /// From here through mAngelSkillOffValue the fields are zeroed together by ResetAddValue; the
    /// fields after that group keep their values.
    /// </summary>
    public float mAllAttAdd = 0f;
    public float mAllCriValueAdd = 0f;
    public float mAllCriAdd = 0f;
    public float mAllHpAdd = 0f;
    public float mAllHealAdd = 0f;
    public float mAllSkillPerAdd = 0f;
    public float mAllBossAttAdd = 0f;
    public float mAllSpeedAdd = 0f;
    public float mAllAttSpeedAdd = 0f;
    public float mAllGoldMaxAttAdd = 0f;
    public float mAllHitDamageSub = 0f;
    public float mGetGoldAdd = 0f;
    public float mStunPerAdd = 0;
    public bool mBluntStiff = false;
    public bool mSwordSplashDamage = false;
    public bool mMagicSplashDamage = false;
    public bool mGoldMaxMoveSpeed = false;
    public float mHealerHealAdd = 0f;
    public float mRichMoneyAdd = 0f;
    public float mLightSwordAuraAdd = 0f;
    public float mAgainSwordAuraAdd = 0f;
    public float mDarkThunderAdd = 0f;
    public float mHellBoomAdd = 0f;
    public float mMeteorAdd = 0f;
    public float mDarkSwordAuraAdd = 0f;
    public float mArrowPassAdd = 0f;
    public bool mAngelSkillOff = false;
    public float mAngelSkillOffValue = 0f;
    public float mDamageDown = 0f;
    public float mDamageUp = 0f;
    public float mAllDamageDown = 0f;
    public float mAllSkillDamageUp = 0f;
    public float mDamageUpSkill = 0f;
    /// <summary>
    /// Lowered by the Skill_41 amount on every field hero when a Skill_41 holder leaves.
    /// </summary>
    public float mEnemyResistDown = 0f;
    public float mAllCriAddSkill = 0f;
    public float mRefreshHpAdd = 0f;
    public float mAttackPlusAdd = 0f;
    public float mBossDamageAdd = 0f;
    public bool mSkillSpeedUp = false;
    public float mEnemyDamageDown = 0f;
    public float mMagicDamageDown = 0f;

    /// <summary>
    /// Set back to true 3 s after SpeedUpEnd through SpeedUpReset.
    /// </summary>
    public bool mSkillSpeedUpState = true;

    /// <summary>
    /// HP ratio mCurrHp / mMaxHp, recomputed after each HP change and copied to the hero button's
    /// progress bar.
    /// </summary>
    private float mCurrentHpValue = 0f;
    /// <summary>
    /// True between RefreshSpeedUp(true) and RefreshSpeedUp(false). It doubles the walking step in
    /// MoveToTartget and changes the gold-full crawl speed from 0.3 to 0.1.
    /// </summary>
    public bool mSpeedUpState = false;
    /// <summary>
    /// Factor the last speed-up divided by (2 or 1.5), kept so the reverse call multiplies by
    /// exactly the same value.
    /// </summary>
    private float mSpeedUpDivisor = 2f;
    
    /// <summary>
    /// Pass true to halve both attack-speed intervals, or to divide them by 1.5 on a devil stage.
    /// Pass false to multiply them back by the same divisor. Calls must alternate true then false.
    /// Two true calls in a row compound the change.
    /// </summary>
    public void RefreshSpeedUp(bool _state = false)
    {
        if (_state)
        {
            mSpeedUpState = true;
            // The animator runs at 2 even on the 1.5 path. Only the attack intervals use the
            // smaller factor.
            mAnimation.mAnimator.speed = 2f;
            mSpeedUpDivisor = 2f;

            // Without a stage enemy controller (the dragon field used by FieldHeroes), the plain
            // halving applies. For example, mAttackSpeed 1.0 becomes 0.5, and the false call
            // multiplies it back to 1.0.
            if (mMainController.mEnemyCreateController != null)
            {
                if (mMainController.mEnemyCreateController.mIsDavilStage)
                {
                    // Only 1.5x on a devil stage. The false branch multiplies back by the same
                    // divisor, so the intervals return to where they started.
                    mSpeedUpDivisor = 1.5f;
                    mAttackSpeed /= 1.5f;
                    mItemAttackSpeed /= 1.5f;
                }
                else
                {
                    mAttackSpeed /= 2f;
                    mItemAttackSpeed /= 2f;
                }
            }
            else
            {
                mAttackSpeed /= 2f;
                mItemAttackSpeed /= 2f;
            }
            
        }
        else
        {
            mSpeedUpState = false;
            mAnimation.mAnimator.speed = 1f;

            // The reverse multiplies by the divisor the speed-up used.
            mAttackSpeed *= mSpeedUpDivisor;
            mItemAttackSpeed *= mSpeedUpDivisor;
        }
    }

    /// <summary>
    /// Zeroes the shared bonus group. Values derived from it (mMaxHp, mMoveSpeed, mAttackSpeed,
    /// mMaxMoney) keep their old numbers until HeroHpItemAdd, HeroMoveSpeedAdd, HeroAttSpeedAdd and
    /// HeroMoneyAdd run again.
    /// </summary>
    public void ResetAddValue()
    {
        mAllAttAdd = 0f;
        mAllCriValueAdd = 0f;
        mAllCriAdd = 0f;
        mAllHpAdd = 0f;
        mAllHealAdd = 0f;
        mAllSkillPerAdd = 0f;
        mAllBossAttAdd = 0f;
        mAllSpeedAdd = 0f;
        mAllAttSpeedAdd = 0f;
        mAllGoldMaxAttAdd = 0f;
        mAllHitDamageSub = 0f;
        mGetGoldAdd = 0f;
        mStunPerAdd = 0;
        mBluntStiff = false;
        mSwordSplashDamage = false;
        mMagicSplashDamage = false;
        mGoldMaxMoveSpeed = false;
        mHealerHealAdd = 0f;
        mRichMoneyAdd = 0f;
        mLightSwordAuraAdd = 0f;
        mAgainSwordAuraAdd = 0f;
        mDarkThunderAdd = 0f;
        mHellBoomAdd = 0f;
        mMeteorAdd = 0f;
        mDarkSwordAuraAdd = 0f;
        mArrowPassAdd = 0f;
        mAngelSkillOff = false;
        mAngelSkillOffValue = 0f;
    }

    /// <summary>
    /// Stops all targeting and movement and clears mIsPlay, so FindTarget stays inert until mIsPlay
    /// is set again. The idle animation is played last.
    /// </summary>
    public void ResetInfo()
    {
        mSelectEnemy = null;
        mIsAgainAttack = false;
        mIsAttack = false;
        mMoveState = false;
        mRandomMoveState = false;
        mIsPlay = false;

        mAnimation.PlayIdel();
    }

    /// <summary>
    /// Returns the bank gold cap. The base is Item_01 Value + Value_Add × level, so level 0 still
    /// yields Value. Each of the three percentage items then adds ceil(current cap × percent),
    /// applied in turn to the already raised cap, so they compound. Counts are parsed with
    /// int.Parse, so a non-numeric count throws.
    /// </summary>
    private int GoldMaxValue()
    {
        string info = string.Empty;
        info = csCashItemInfoManager.GetInstance().GetItemCount("Item_01_Level");
        string Item_01_Value = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_01", "Value");
        string Item_01_Value_Add = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_01", "Value_Add");

        int Item_01_Level = int.Parse(info);
        int Item_01_Goal = int.Parse(Item_01_Value);
        int Item_01_Goal_Add = int.Parse(Item_01_Value_Add);

        // Item_01 scales with the full level, unlike the percentage items below, which use level −
        // 1. Example: Value 1000, Value_Add 100, level 2 gives 1200.
        Item_01_Goal = Item_01_Goal + (Item_01_Goal_Add * Item_01_Level);

        info = csCashItemInfoManager.GetInstance().GetItemCount("Item_11_Level");

        if (info != "0")
        {
            int Item_11_Level = int.Parse(info);
            string Item_11_Value = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_11", "Value");
            string Item_11_Value_Add = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_11", "Value_Add");

            int Item_11_Goal = int.Parse(Item_11_Value);
            int Item_11_Goal_Add = int.Parse(Item_11_Value_Add);

            // First level gives the base Value; each extra level adds Value_Add. Example: Value
            // 10, Value_Add 5, level 3 gives 20 percent.
            Item_11_Goal = Item_11_Goal + ((Item_11_Level - 1) * Item_11_Goal_Add);

            float Item_11_Float = Item_11_Goal;
            Item_11_Float = Item_11_Float * 0.01f;
            // Dividing by 0.01, taking the ceiling and multiplying back rounds the fraction up to
            // whole hundredths before it is applied.
            Item_11_Float = Mathf.Ceil(Item_11_Float / 0.01f) * 0.01f;
            float Item_11_Per = (Item_01_Goal * Item_11_Float);
            Item_11_Per = Mathf.Ceil(Item_11_Per);
            // Example: cap 1200 with a 10 percent bonus gives ceil(120), so the cap becomes 1320
            // before Item_21 is considered.
            Item_01_Goal += (int)Item_11_Per;
        }

        info = csCashItemInfoManager.GetInstance().GetItemCount("Item_21_Level");
        // Tested numerically here, while Item_11 above is tested against the string "0". Both skip
        // the bonus when the level is zero.
        if (int.Parse(info) != 0)
        {
            int Item_21_Level = int.Parse(info);
            string Item_21_Value = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_21", "Value");
            string Item_21_Value_Add = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_21", "Value_Add");

            int Item_21_Goal = int.Parse(Item_21_Value);
            int Item_21_Goal_Add = int.Parse(Item_21_Value_Add);

            Item_21_Goal = Item_21_Goal + ((Item_21_Level - 1) * Item_21_Goal_Add);

            float Item_21_Float = Item_21_Goal;
            Item_21_Float = Item_21_Float * 0.01f;
            Item_21_Float = Mathf.Ceil(Item_21_Float / 0.01f) * 0.01f;
            float Item_21_Per = (Item_01_Goal * Item_21_Float);
            Item_21_Per = Mathf.Ceil(Item_21_Per);
            Item_01_Goal += (int)Item_21_Per;
        }

        info = csCashItemInfoManager.GetInstance().GetItemCount("Item_2_01_Level");
        // Uses the "GameItem_2" table rather than "GameItem". The same level − 1 scaling and
        // hundredths rounding apply.
        if (int.Parse(info) > 0)
        {
            int Item_2_01_Level = int.Parse(info);
            string Item_2_01_Value = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_01", "Value");
            string Item_2_01_Value_Add = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_01", "Value_Add");

            int Item_2_01_Goal = int.Parse(Item_2_01_Value);
            int Item_2_01_Goal_Add = int.Parse(Item_2_01_Value_Add);

            Item_2_01_Goal = Item_2_01_Goal + ((Item_2_01_Level - 1) * Item_2_01_Goal_Add);

            float Item_2_01_Float = Item_2_01_Goal;
            Item_2_01_Float = Item_2_01_Float * 0.01f;
            Item_2_01_Float = Mathf.Ceil(Item_2_01_Float / 0.01f) * 0.01f;
            float Item_2_01_Per = (Item_01_Goal * Item_2_01_Float);
            Item_2_01_Per = Mathf.Ceil(Item_2_01_Per);
            Item_01_Goal += (int)Item_2_01_Per;
        }

        return Item_01_Goal;
    }

    /// <summary>
    /// Receives button events by tag. "Money" banks this hero's gold into the shared CurrentGold,
    /// and "ActionSkill" fires the equipped skill (mSkillKey). Any other tag does nothing.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "Money")
        {
            // The cap is recomputed on each collection from current item levels.
            int goldMax = GoldMaxValue();
            int currentGold = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold"));

            int heroGold = mMaxMoney;

            // Example: mMaxMoney 100 with mGetGoldAdd 0.25 gives ceil(25), so 125 gold is offered.
            if(mGetGoldAdd > 0f)
            {
                float Calc = mMaxMoney;
                Calc *= mGetGoldAdd;
                Calc = Mathf.Ceil(Calc);
                heroGold += (int)Calc;
            }            

            // When the bank is already at or above the cap, a message is shown and nothing is
            // added. The button is still destroyed and the hero's gold still reset below.
            if (goldMax <= currentGold)
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_313"));
            }
            else
            {
                if (mMoneyButtonObj != null)
                {
                    int goalGold = heroGold + currentGold;

                    // Clamp to the cap. Example: bank 950, cap 1000, offer 125 gives goalGold
                    // 1075, so only 50 is banked and shown.
                    if (goalGold > goldMax)
                    {
                        heroGold = (goldMax - currentGold);
                    }

                    csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", heroGold.ToString(), false);

                    csBGMManager.PlayEffect("Sound_0_17_retro_coin");

                    mMainController.GetGoldInvoke(heroGold);

                    GameObject effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/FX_Coin_get", string.Empty);
                    // The button's position is read here, so these effects must be placed before
                    // the Destroy of mMoneyButtonObj below.
                    effect.transform.position = mMoneyButtonObj.transform.position;

                    GameObject moneyEft = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/MoneyGetLabel", string.Empty);
                    moneyEft.transform.parent = mMainController.mAnchor_Center;
                    moneyEft.transform.localScale = new Vector3(1f, 1f, 1f);
                    moneyEft.transform.position = mMoneyButtonObj.transform.position;
                    UILabel moneyLabel = moneyEft.GetComponentInChildren<UILabel>();
                    moneyLabel.text = "+" + heroGold.ToString();
                }
            }            

            Destroy(mMoneyButtonObj);
            // Carried gold returns to zero whether all, part or none of it was banked. Any amount
            // over the cap is dropped.
            ResetMoney();
        }
        else if (_tag == "ActionSkill")
        {
            // When the saved "Boss_Skill_7" flag is "Y", the request is ignored entirely and the
            // skill button stays.
            string state = csPlayerSecure.GetInstance().GetString("Boss_Skill_7");

            if (state != "Y")
            {
                // Skill_12 and Skill_13 take the whirlwind branch at the end. Every other key goes
                // through the range and target checks here.
                if (mSkillKey != "Skill_12" && mSkillKey != "Skill_13")
                {
                    if (mSelectEnemy != null)
                    {
                        float distance = Vector2.Distance(this.transform.position, mSelectEnemy.transform.position);

                        // In range, any skill may fire. Skill_4 is still refused while its healing
                        // field exists.
                        if (distance <= mRange)
                        {
                            if (mSkillKey == "Skill_4")
                            {
                                if (mHealingFieldObj != null)
                                {
                                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_156"));
                                }
                                else
                                {
                                    mMoveState = false;
                                    mRandomMoveState = false;
                                    mIsAttack = true;
                                    mIsSkill = true;
                                    mCurrentAgainAttack = 0;

                                    if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15" || mSkillKey == "Skill_10")
                                    {
                                        mAnimation.mAnimator.speed = 4f;
                                    }

                                    mAnimation.PlayAttack();
                                    Destroy(mSkillButtonObj);
                                }
                            }
                            else
                            {
                                mMoveState = false;
                                mRandomMoveState = false;
                                mIsAttack = true;
                                mIsSkill = true;
                                mCurrentAgainAttack = 0;

                                // These three keys play the attack animation at four times speed.
                                // The out-of-range and no-target paths below never raise the
                                // animator speed.
                                if (mSkillKey == "Skill_14" || mSkillKey == "Skill_15" || mSkillKey == "Skill_10")
                                {
                                    mAnimation.mAnimator.speed = 4f;
                                }

                                mAnimation.PlayAttack();
                                // Firing a skill sets mIsAttack and mIsSkill, stops both kinds of
                                // movement, resets mCurrentAgainAttack, starts the attack
                                // animation and removes the button.
                                Destroy(mSkillButtonObj);
                            }
                        }
                        else
                        {
                            // Out of range, only the keys in this list may fire anyway. Others
                            // show Text_1_118 and keep their button.
                            if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3" || mSkillKey == "Skill_4" || mSkillKey == "Skill_8" || mSkillKey == "Skill_9" ||
                                mSkillKey == "Skill_10" || mSkillKey == "Skill_11" || mSkillKey == "Skill_16" || mSkillKey == "Skill_17" || mSkillKey == "Skill_21" || mSkillKey == "Skill_22" ||
                                mSkillKey == "Skill_23" || mSkillKey == "Skill_32" || mSkillKey == "Skill_33" || mSkillKey == "Skill_37" || mSkillKey == "Skill_40" ||
                                mSkillKey == "Skill_42" || mSkillKey == "Skill_46")
                            {
                                if (mSkillKey == "Skill_4")
                                {
                                    if (mHealingFieldObj != null)
                                    {
                                        mMainController.ShowSysMessage(LO.UILabelString("Text_1_156"));
                                    }
                                    else
                                    {
                                        mMoveState = false;
                                        mRandomMoveState = false;
                                        mIsAttack = true;
                                        mIsSkill = true;
                                        mCurrentAgainAttack = 0;
                                        mAnimation.PlayAttack();
                                        Destroy(mSkillButtonObj);
                                    }
                                }
                                else
                                {
                                    mMoveState = false;
                                    mRandomMoveState = false;
                                    mIsAttack = true;
                                    mIsSkill = true;
                                    mCurrentAgainAttack = 0;
                                    mAnimation.PlayAttack();
                                    Destroy(mSkillButtonObj);
                                }
                            }
                            else
                            {
                                mMainController.ShowSysMessage(LO.UILabelString("Text_1_118"));
                            }
                        }
                    }
                    else
                    {
                        // With no target at all, the same list decides whether the skill may fire.
                        if (mSkillKey == "Skill_1" || mSkillKey == "Skill_2" || mSkillKey == "Skill_3" || mSkillKey == "Skill_4" || mSkillKey == "Skill_8" || mSkillKey == "Skill_9" ||
                                mSkillKey == "Skill_10" || mSkillKey == "Skill_11" || mSkillKey == "Skill_16" || mSkillKey == "Skill_17" || mSkillKey == "Skill_21" || mSkillKey == "Skill_22" ||
                                mSkillKey == "Skill_23" || mSkillKey == "Skill_32" || mSkillKey == "Skill_33" || mSkillKey == "Skill_37" || mSkillKey == "Skill_40" ||
                                mSkillKey == "Skill_42" || mSkillKey == "Skill_46")
                        {
                            if (mSkillKey == "Skill_4")
                            {
                                if (mHealingFieldObj != null)
                                {
                                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_156"));
                                }
                                else
                                {
                                    mMoveState = false;
                                    mRandomMoveState = false;
                                    mIsAttack = true;
                                    mIsSkill = true;
                                    mCurrentAgainAttack = 0;
                                    mAnimation.PlayAttack();
                                    Destroy(mSkillButtonObj);
                                }
                            }
                            else
                            {
                                mMoveState = false;
                                mRandomMoveState = false;
                                mIsAttack = true;
                                mIsSkill = true;
                                mCurrentAgainAttack = 0;
                                mAnimation.PlayAttack();
                                Destroy(mSkillButtonObj);
                            }
                        }
                        else
                        {
                            mMainController.ShowSysMessage(LO.UILabelString("Text_1_118"));
                        }
                    }
                }
                else
                {
                    csBGMManager.PlayEffect("Sound_1_09_skill_whirlwind");

                    if (mMainController.mEnemyCreateController != null) mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Skill");
                    GameObject start = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SkillStart", string.Empty);
                    start.transform.position = this.transform.position;

                    bool cri = false;
                    // Crit roll: value falls in [0, 100), and HeroCri is treated as a percent.
                    // Base 10 plus mAllCriAdd 5 means a roll below 15 crits.
                    float value = UnityEngine.Random.Range(0f, 100f);
                    int att = mAttack;

                    float CriValue = 1.5f;
                    float HeroCri = mCri;

                    if (mAllCriAdd > 0f)
                    {
                        HeroCri += mAllCriAdd;
                    }

                    if (mAllCriAddSkill > 0d)
                    {
                        HeroCri += mAllCriAddSkill;
                    }

                    if (value < HeroCri)
                    {
                        if (mAllCriValueAdd > 0f)
                        {
                            CriValue += mAllCriValueAdd;
                        }

                        cri = true;
                        // Example: mAttack 200 with mAllCriValueAdd 0.5 gives a multiplier of 2.0
                        // and att 400. The bonuses in AttackDamageSetting are then added from the
                        // un-multiplied mAttack.
                        att = (int)(att * CriValue);
                    }

                    att = AttackDamageSetting(att);

                    // Separate chance-based flat bonus, passed to the whirlwind alongside the main
                    // damage rather than added to it.
                    int add = AddDamage();

                    float Per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkillKey, "SkillPer"));
                    Per *= 0.01f;
                    // Converts the XML percent into a multiplier rounded up to a whole number. For
                    // example, SkillPer 150 gives 1.5 and then 2.
                    Per = Mathf.Ceil(Per);

                    mWhirlwindObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/skill_Whirlwind", string.Empty);
                    mWhirlwindObj.transform.parent = this.transform;
                    mWhirlwindObj.transform.localScale = new Vector3(3.8f, 3.8f, 1f);
                    mWhirlwindObj.transform.localPosition = Vector3.zero;
                    // The whirlwind object is parented to the hero at 3.8× scale, and the hero
                    // sprite is hidden until EndWhirlwind restores it.
                    mHeroImageObj.SetActive(false);

                    // Example: att 420 with multiplier 2 gives 840; mAllSkillDamageUp 0.1 then
                    // adds ceil(84) for 924.
                    int skillDamage = (int)Mathf.Ceil(att * Per);

                    if(mAllSkillDamageUp > 0f)
                    {
                        float CalcSkill = skillDamage * mAllSkillDamageUp;
                        skillDamage += (int)Mathf.Ceil(CalcSkill);
                    }

                    // Clears the waypoint so WhirlwindMove picks a fresh one on its first call.
                    mWhirldwindPos = Vector3.zero;
                    mWhirlwindObj.GetComponent<csWhirlwindController>().ShowWhirlwind(skillDamage, this.gameObject, cri, add, false, false);
                    // Setting this blocks FindTarget and the normal movers, and makes SubHp zero
                    // all incoming damage until EndWhirlwind.
                    mWhirlwindState = true;

                    mIsAttack = false;
                    mRandomMoveState = false;
                    mMoveState = false;

                    Destroy(mSkillButtonObj);
                }
            }
        }
    }

    /// <summary>
    /// Silences the hero by removing any pending skill button and showing one marker that follows
    /// mDamagePosition on screen.
    /// </summary>
    public void HeroSilence()
    {
        if(mSkillButtonObj != null)
        {
            Destroy(mSkillButtonObj);
        }

        if (mSilenceObj == null)
        {
            GameObject silence = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SilenceEffectBase", string.Empty);
            silence.transform.parent = mMainController.mAnchor_Center;
            silence.transform.localScale = new Vector3(1f, 1f, 1f);
            mSilenceObj = silence;
            silence.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
            silence.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
            silence.GetComponent<UIFollowTarget>().target = mDamagePosition.transform;
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame. After that, mSilenceObj compares equal to null,
    /// so a later HeroSilence can create a new marker.
    /// </summary>
    public void HeroSilenceEnd()
    {
        if (mSilenceObj != null)
        {
            Destroy(mSilenceObj);
        }
    }

    /// <summary>
    /// Adds bonus attack to _att. Each bonus is a fraction of base mAttack, not of the running
    /// total, so they add rather than compound, and each is rounded up. Example: mAttack 100 with
    /// mAllAttAdd 0.15 and mFriendAttAdd 0.1 turns 100 into 125.
    /// </summary>
    private int AttackDamageSetting(int _att)
    {
        int att = _att;

        // The block is entered when either value is positive, but mAngelSkillOffValue is only
        // added while mAngelSkillOff is true.
        if(mAllAttAdd > 0f || mAngelSkillOffValue > 0f)
        {
            float AllAdd = mAllAttAdd;

            if (mAngelSkillOff)
            {
                AllAdd = AllAdd + mAngelSkillOffValue;
            }

            float Calc = mAttack * AllAdd;
            Calc = Mathf.Ceil(Calc);
            att += (int)Calc;
        }

        if (mFriendAttAdd > 0f)
        {
            float Calc = mAttack * mFriendAttAdd;
            Calc = Mathf.Ceil(Calc);
            att += (int)Calc;
        }

        if(mDamageUpSkill > 0f)
        {
            float Calc = mAttack * mDamageUpSkill;
            Calc = Mathf.Ceil(Calc);
            att += (int)Calc;
        }

        // Extra attack only while the hero's gold is full (mMoneyState).
        if (mMoneyState && mAllGoldMaxAttAdd > 0f)
        {
            float Calc = mAttack * mAllGoldMaxAttAdd;
            Calc = Mathf.Ceil(Calc);
            att += (int)Calc;
        }

        if (mDamageUp > 0f)
        {
            float Calc = mAttack * mDamageUp;
            Calc = Mathf.Ceil(Calc);
            att += (int)Calc;
        }
   
        // The boss bonus needs a current target carrying csEnemyBase that is flagged boss or
        // middle boss.
        if (mSelectEnemy != null)
        {
            csEnemyBase enemy = mSelectEnemy.GetComponent<csEnemyBase>();

            if (enemy.mIsBoss || enemy.mIsMiddleBoss)
            {
                if (mAllBossAttAdd > 0f)
                {
                    float Calc = mAttack * mAllBossAttAdd;
                    Calc = Mathf.Ceil(Calc);
                    att += (int)Calc;
                }
            }
        }

        return att;
    }

    /// <summary>
    /// One-time placement setup. It caches materials, adds one to the saved BattleHeroCount, builds
    /// animation frame prefixes, sets the first sprite and applies the global speed-up if it is on.
    /// </summary>
    public void Setting()
    {
        mDefaultMaterial = mRenderer.material;
        mHitMaterial = Resources.Load("Material/HitMaterial_Default", typeof(Material)) as Material;

        string count = csPlayerSecure.GetInstance().GetString("BattleHeroCount");
        // The counter is stored as "Count_N". An empty value counts as 0, so "Count_2" becomes
        // "Count_3" and empty becomes "Count_1".
        count = count.Replace("Count_", string.Empty);

        if(count == string.Empty)
        {
            count = "0";
        }

        int value = int.Parse(count);
        value++;

        csPlayerSecure.GetInstance().SetString("BattleHeroCount", "Count_" + value);

        string classValue = ClassConverter(mClass);
        mAnimation.mMoveString = "chara_" + classValue + "_move_" + mImageIndex + "_";
        mAnimation.mAttackString = "chara_" + classValue + "_attack_" + mImageIndex + "_";

        mAnimation.mAnimator.SetTrigger("Drop");

        // The first move frame is loaded by appending "01" to the move prefix, e.g. class "A" and
        // index "5" gives chara_a_move_5_01.
        gameObject.GetComponentInChildren<SpriteRenderer>().sprite = Resources.Load("images/HeroImage/Character/CharacterImage/" + "chara_" + classValue + "_move_" + mImageIndex + "_01", typeof(Sprite)) as Sprite;

        string speed = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");

        // Calling Setting again while this flag is "Y" would divide the attack intervals a second
        // time.
        if (speed == "Y")
        {
            RefreshSpeedUp(true);
        }
    }

    private string ClassConverter(string _class)
    {
        if (_class == "C")
            return "c";
        else if (_class == "B")
            return "b";
        else if (_class == "A")
            return "a";
        else if (_class == "S")
            return "s";
        else if (_class == "SS")
            return "ss";
        else
            return "c";
    }

    /// <summary>
    /// When a skill button is waiting, it is removed. Unless the key is Skill_25, Skill_26 or
    /// Skill_29, mIsSkill is also set, as if the skill had been pressed.
    /// </summary>
    public void SkillAutobuttonActive()
    {
        if(mSkillButtonObj != null)
        {
            Destroy(mSkillButtonObj);

            if (mSkillKey != "Skill_25" && mSkillKey != "Skill_26" && mSkillKey != "Skill_29")
            {
                mIsSkill = true;
            }
        }
    }

    /// <summary>
    /// Ends the whirlwind. mWhirlwindState must be cleared before FindTarget, which returns at once
    /// while it is set.
    /// </summary>
    public virtual void EndWhirlwind()
    {
        mSelectEnemy = null;
        mWhirlwindState = false;
        mHeroImageObj.SetActive(true);
        mAnimation.IdleAnimation();
        FindTarget();
    }

    /// <summary>
    /// Rebuilds max HP from mItemMaxHp and adds the same bonus to current HP. Example: item HP 1000
    /// with mAllHpAdd 0.2 gives ceil(200), so max becomes 1200 and current rises by 200. The last
    /// check keeps current HP no higher than max.
    /// </summary>
    public virtual void HeroHpItemAdd()
    {
        float Calc = mItemMaxHp;

        if (mAllHpAdd > 0f)
        {
            Calc *= mAllHpAdd;            
            Calc = Mathf.Ceil(Calc);
            mMaxHp = mItemMaxHp + (int)(Calc);
            mCurrHp += (int)(Calc);

            mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
        }
        else
        {
            mMaxHp = mItemMaxHp;

            if(mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }

            mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
        }

        if(mCurrHp > mMaxHp)
        {
            mCurrHp = mMaxHp;
        }
    }

    /// <summary>
    /// Speed bonus without rounding. Example: item speed 1.0 with mAllSpeedAdd 0.3 gives mMoveSpeed
    /// 1.3.
    /// </summary>
    public virtual void HeroMoveSpeedAdd()
    {
        if (mAllSpeedAdd > 0f)
        {
            float Calc = mItemMoveSpeed;
            Calc *= mAllSpeedAdd;
            mMoveSpeed = mItemMoveSpeed + Calc;
        }
        else
        {
            mMoveSpeed = mItemMoveSpeed;
        }
    }

    /// <summary>
    /// The bonus is subtracted from the current mAttackSpeed rather than the base, so each call
    /// with a positive bonus lowers it again. Example: base 1.0 with 0.2 goes 1.0 → 0.8 → 0.6 over
    /// two calls, and never below 0.05.
    /// </summary>
    public virtual void HeroAttSpeedAdd()
    {
        if (mAllAttSpeedAdd > 0f)
        {
            float Calc = mItemAttackSpeed;
            Calc *= mAllAttSpeedAdd;
            mAttackSpeed -= Calc;

            if(mAttackSpeed < 0.05f)
            {
                mAttackSpeed = 0.05f;
            }
        }
        else
        {
            mAttackSpeed = mItemAttackSpeed;
        }
    }

    /// <summary>
    /// Gold cap = item cap + ceil(item cap × mRichMoneyAdd). mMoney is not clamped to the new cap
    /// here.
    /// </summary>
    public virtual void HeroMoneyAdd()
    {
        if(mRichMoneyAdd > 0f)
        {
            float Calc = mItemMaxMoney;
            Calc *= mRichMoneyAdd;
            Calc = Mathf.Ceil(Calc);
            mMaxMoney = mItemMaxMoney + (int)(Calc);
            mProgressController.SetGoldProgressBar(mMaxMoney, mMoney);
        }
        else
        {
            mMaxMoney = mItemMaxMoney;
            mProgressController.SetGoldProgressBar(mMaxMoney, mMoney);
        }
    }

    /// <summary>
    /// One-shot death. mDie blocks re-entry, and the object is removed 0.5 s later by HeroDestroy
    /// after the Die animation trigger.
    /// </summary>
    public virtual void HeroDie()
    {
        if (!mDie)
        {
            mDie = true;

            if (!mWantedState)
            {
                string count = csPlayerSecure.GetInstance().GetString("BattleHeroCount");
                count = count.Replace("Count_", string.Empty);

                if (count == string.Empty)
                {
                    count = "0";
                }

                int value = int.Parse(count);
                value--;

                // Mirrors the increment in Setting, using the same "Count_N" format.
                csPlayerSecure.GetInstance().SetString("BattleHeroCount", "Count_" + value);

                int time = csTimerCheckedUtill.GetInstance().GetTime();

                // The death time is only recorded when the timer utility returns a non-zero time.
                if (time != 0)
                {
                    csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "DieServerTime", time.ToString());
                }

                csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "Die");


                int dieTimeAdd = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_03_Level"));
                int addCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex, "DieTimeAddCount"));

                // CurrentDieTime is recomputed only when the Item_2_03 level differs from the
                // level last stored with it. Otherwise the stored value is kept.
                if (dieTimeAdd != addCount)
                {
                    int dieTime = int.Parse(csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroKey, "DieTime"));

                    if (dieTimeAdd > 0)
                    {
                        int dieAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_03", "Value"));
                        int dieAddValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_03", "Value_Add"));

                        if (dieTimeAdd > 1)
                        {
                            dieAdd += (dieTimeAdd - 1) * dieAddValue;
                        }

                        float dieAddFloat = dieAdd * 0.01f;
                        float subTime = dieTime * dieAddFloat;
                        subTime = Mathf.Ceil(subTime);
                        // Example: base DieTime 300 with Item_2_03 level 3, Value 10 and Value_Add
                        // 5 gives 20 percent, so 300 − ceil(60) = 240. The result never drops
                        // below 0.
                        dieTime -= (int)subTime;

                        if (dieTime < 0)
                            dieTime = 0;
                    }

                    csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "CurrentDieTime", dieTime.ToString());
                    csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "DieTimeAddCount", dieTimeAdd.ToString());
                }

                if (mSkillKey_1 == "Skill_41" || mSkillKey_2 == "Skill_41")
                {
                    List<GameObject> tempHero = FieldHeroes();
                    float Per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_41", "SkillPer"));
                    Per *= 0.01f;
                    // Same hundredths round-up as elsewhere. The amount is subtracted from every
                    // field hero, this one included, and from the skill controller's shared
                    // mResistDown.
                    Per = Mathf.Ceil(Per / 0.01f) * 0.01f;

                    for (int i = 0; i < tempHero.Count; i++)
                    {
                        tempHero[i].GetComponent<csHeroBase>().mEnemyResistDown -= Per;
                    }

                    mMainController.mSkillController.mResistDown -= Per;
                }

                if (mSkillKey_1 == "Skill_25" || mSkillKey_2 == "Skill_25")
                {
                    List<GameObject> tempHero = FieldHeroes();
                    float Per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_25", "SkillPer"));
                    Per *= 0.01f;
                    Per = Mathf.Ceil(Per / 0.01f) * 0.01f;

                    for (int i = 0; i < tempHero.Count; i++)
                    {
                        tempHero[i].GetComponent<csHeroBase>().mFriendAttAdd -= Per;
                    }
                }

                // Skill_34 sets rather than subtracts. If another field hero still carries
                // Skill_34, every field hero keeps mAllDamageDown = Per; otherwise all are set to
                // 0. It therefore never stacks.
                if (mSkillKey_1 == "Skill_34" || mSkillKey_2 == "Skill_34")
                {
                    List<GameObject> tempHero = FieldHeroes();
                    bool skill = false;

                    float Per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_34", "SkillPer"));
                    Per *= 0.01f;
                    Per = Mathf.Ceil(Per / 0.01f) * 0.01f;

                    for (int i = 0; i < tempHero.Count; i++)
                    {
                        if (tempHero[i] != this.gameObject)
                        {
                            if (tempHero[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_34" || tempHero[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_34")
                            {
                                skill = true;
                            }
                        }
                    }

                    for (int i = 0; i < tempHero.Count; i++)
                    {
                        if (skill == false)
                        {
                            tempHero[i].GetComponent<csHeroBase>().mAllDamageDown = 0;
                        }
                        else
                        {
                            tempHero[i].GetComponent<csHeroBase>().mAllDamageDown = Per;
                        }
                    }
                    
                }

                if (mSkillKey_1 == "Skill_35" || mSkillKey_2 == "Skill_35" || mSkillKey_1 == "Skill_44" || mSkillKey_2 == "Skill_44")
                {
                    List<GameObject> tempHero = FieldHeroes();

                    float PerMagic = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_35", "SkillPer"));
                    PerMagic *= 0.01f;
                    PerMagic = Mathf.Ceil(PerMagic / 0.01f) * 0.01f;

                    float PerLightning = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_44", "SkillPer"));
                    PerLightning *= 0.01f;
                    PerLightning = Mathf.Ceil(PerLightning / 0.01f) * 0.01f;
                    // Rebuilds the shared skill bonus from zero by summing one share per remaining
                    // Skill_35 or Skill_44 holder other than this hero. A hero carrying both adds
                    // both amounts.
                    mMainController.mSkillController.mSkillAdd = 0;

                    for (int i = 0; i < tempHero.Count; i++)
                    {
                        if (tempHero[i] != this.gameObject)
                        {
                            if (tempHero[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_35" || tempHero[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_35")
                            {
                                mMainController.mSkillController.mSkillAdd += PerMagic;
                            }

                            if (tempHero[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_44" || tempHero[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_44")
                            {
                                mMainController.mSkillController.mSkillAdd += PerLightning;
                            }

                        }
                    }

                }

                if (mSkillKey_1 == "Skill_45" || mSkillKey_2 == "Skill_45" || mHeroKey == "Hero_69")
                {
                    float Per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_45", "SkillPer"));
                    Per *= 0.01f;
                    Per = Mathf.Ceil(Per / 0.01f) * 0.01f;

                    List<GameObject> tempHero = FieldHeroes();

                    for (int i = 0; i < tempHero.Count; i++)
                    {
                        csHeroBase hero = tempHero[i].GetComponent<csHeroBase>();
                        hero.mFriendAttAdd -= Per;
                    }
                }

                // Each of these hero keys cancels mDamageUpSkill on the other field heroes that
                // carry one matching skill: Hero_71 for Skill_36, Hero_63 for Skill_38 and Hero_67
                // for Skill_39.
                if (mHeroKey == "Hero_71")
                {
                    List<GameObject> tempHero = FieldHeroes();

                    for (int i = 0; i < tempHero.Count; i++)
                    {
                        if (tempHero[i] != this.gameObject)
                        {
                            if (tempHero[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_36" || tempHero[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_36")
                            {
                                tempHero[i].GetComponent<csHeroBase>().mDamageUpSkill = 0f;
                            }
                        }
                    }
                }
                else if (mHeroKey == "Hero_63")
                {
                    List<GameObject> tempHero = FieldHeroes();

                    for (int i = 0; i < tempHero.Count; i++)
                    {
                        if (tempHero[i] != this.gameObject)
                        {
                            if (tempHero[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_38" || tempHero[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_38")
                            {
                                tempHero[i].GetComponent<csHeroBase>().mDamageUpSkill = 0f;
                            }
                        }
                    }
                }
                else if (mHeroKey == "Hero_67")
                {
                    List<GameObject> tempHero = FieldHeroes();

                    for (int i = 0; i < tempHero.Count; i++)
                    {
                        if (tempHero[i] != this.gameObject)
                        {
                            if (tempHero[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_39" || tempHero[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_39")
                            {
                                tempHero[i].GetComponent<csHeroBase>().mDamageUpSkill = 0f;
                            }
                        }
                    }
                }
            }
            mAnimation.mAnimator.SetTrigger("Die");            
            Invoke("HeroDestroy", 0.5f);
        }
    }

    /// <summary>
    /// Cancels a pending timed call first, so a direct call does not run removal a second time when
    /// the timer fires.
    /// </summary>
    public virtual void HeroDestroy()
    {
        if (IsInvoking("HeroDestroy"))
        {
            CancelInvoke("HeroDestroy");
        }

        mMainController.HeroDie(this.gameObject);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Subclasses implement the attack. _direction is true when the target lies to the right,
    /// matching mDirection.
    /// </summary>
    public virtual void HeroAttack(bool _direction)
    {
        //Override Func
    }

    /// <summary>
    /// Timer end of the slow-motion drag. Invoke runs on scaled time, so 0.05 s at timeScale 0.01
    /// is about 5 real seconds. It closes the drag UI and restores time scale 2 or 1 from the saved
    /// "SpeedUpState".
    /// </summary>
    private void DragTimeOut()
    {
        mClickMe = false;
        mCharDragObj.SetActive(false);
        mDragArrowController.mTargetObj.SetActive(false);
        mDragArrowController.mInfoObj.SetActive(false);
        mMainController.mDragGrid.gameObject.SetActive(false);
        mMainController.mUnderBlackCover.SetActive(false);
        mDragArrowController.mIsPlay = false;
        mDragArrowController.RefreshList();

        string sState = csPlayerSecure.GetInstance().GetString("SpeedUpState");

        if (sState == "Y")
        {
            Time.timeScale = 2f;
        }
        else
        {
            Time.timeScale = 1f;
        }
    }

    /// <summary>
    /// Touch drag control, reading only the first touch. Touch-down on this hero opens the drag
    /// grid and slows time. Moving above y = 0 aims an arrow and can pick an enemy, while moving
    /// below shows the drag icon. Release above y = 0 moves or retargets, and release below benches
    /// the hero.
    /// </summary>
    public virtual void HeroThouch()
    {
        if (!mMainController.mPopupState)
        {
            if (!mWantedState)
            {
                if (Input.touchCount > 0)
                {
                    int fingureCount = Input.touchCount;

                    Touch fingure1 = Input.touches[0];
                    Vector3 postion = fingure1.position;
                    // Touch position in the UI camera's world space. y = 0 is the line between the
                    // battle field (above) and the hero slots (below).
                    Vector2 touchPos = mUiCam.ScreenToWorldPoint(postion);

                    if (mClickMe == false)
                    {
                        if (fingure1.phase == TouchPhase.Began)
                        {
                            Ray2D ray = new Ray2D(touchPos, Vector2.zero);
                            // A zero-direction ray returns every collider under the touch point,
                            // so this hero is found even when others overlap it.
                            RaycastHit2D[] hits = Physics2D.RaycastAll(ray.origin, ray.direction);

                            for (int i = 0; i < hits.Length; i++)
                            {
                                if (hits[i].collider != null)
                                {
                                    if (hits[i].collider.tag == "hero" && hits[i].collider.gameObject == this.gameObject)
                                    {
                                        // Only one hero may start a drag while the shared drag
                                        // grid is already showing.
                                        if (!mMainController.mDragGrid.gameObject.activeSelf)
                                        {
                                            mMainController.mDragGrid.transform.position = new Vector3(this.transform.position.x, mMainController.mDragGrid.transform.position.y, mMainController.mDragGrid.transform.position.z);
                                            mMainController.mDragGrid.gameObject.SetActive(true);
                                            mMainController.mUnderBlackCover.SetActive(true);
                                            mDragArrowController.mIsPlay = true;
                                            mDragArrowController.mLastOpenIndex = 0;
                                            mClickMe = true;
                                            mArrowState = true;
                                            // Near-freeze while dragging. DragTimeOut, scheduled
                                            // next, restores the time scale if no release arrives
                                            // first.
                                            Time.timeScale = 0.01f;
                                            Invoke("DragTimeOut", 0.05f);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (fingure1.phase == TouchPhase.Ended)
                    {
                        if (mClickMe == true)
                        {
                            mMainController.mUnderBlackCover.SetActive(false);
                            mDragArrowController.mInfoObj.SetActive(false);
                            mClickMe = false;

                            string sState = csPlayerSecure.GetInstance().GetString("SpeedUpState");

                            if (sState == "Y")
                            {
                                Time.timeScale = 2f;
                            }
                            else
                            {
                                Time.timeScale = 1f;
                            }

                            if (touchPos.y >= 0)
                            {
                                // When the arrow controller reports a move, the hero walks to the
                                // release point and cancels any pending SettingAttack. Otherwise
                                // it stops and searches for a target, which may be the enemy
                                // chosen while dragging.
                                if (mDragArrowController.mMoveState == true)
                                {
                                    if (IsInvoking("SettingAttack"))
                                    {
                                        CancelInvoke("SettingAttack");
                                    }

                                    this.mMoveState = true;
                                    this.mRandomMoveState = false;
                                    this.mMoveTargetPos = touchPos;
                                    this.mIsAttack = false;

                                    if (this.transform.position.x < mMoveTargetPos.x)
                                    {
                                        mDirection = true;
                                        mCurrentDir = true;
                                        this.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                                    }
                                    else
                                    {
                                        mDirection = false;
                                        mCurrentDir = false;
                                        this.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                                    }
                                }
                                else
                                {
                                    this.mMoveState = false;
                                    FindTarget();
                                }
                            }
                            else
                            {
                                InBottomSlot();
                            }

                            mDragArrowController.mTargetObj.SetActive(false);
                            mDragArrowController.mInfoObj.SetActive(false);
                            mMainController.mDragGrid.gameObject.SetActive(false);
                            mCharDragObj.SetActive(false);
                            mDragArrowController.mIsPlay = false;
                            mDragArrowController.RefreshList();
                        }
                    }
                    else if (fingure1.phase == TouchPhase.Moved)
                    {
                        if (mClickMe == true)
                        {
                            mDragArrowController.mDragPos = touchPos;
                            // While above the field line, the arrow is shown, and the hit under
                            // the finger decides the target. A non-ore enemy is selected, and any
                            // other hit or no hit clears the selection.
                            if (touchPos.y >= 0)
                            {
                                if (mArrowState == false)
                                {
                                    mCharDragObj.SetActive(false);
                                    mArrowState = true;
                                    mMainController.mDragGrid.transform.position = this.transform.position;
                                    mMainController.mDragGrid.gameObject.SetActive(true);
                                    mDragArrowController.mIsPlay = true;
                                    mDragArrowController.mLastOpenIndex = 0;
                                }

                                Ray ray = mUiCam.ScreenPointToRay(postion);
                                RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

                                if (hit.collider != null)
                                {
                                    if (hit.collider.gameObject.tag == "enemy")
                                    {
                                        csEnemyBase enemy = hit.collider.gameObject.GetComponent<csEnemyBase>();

                                        if (!enemy.mIsOre)
                                        {
                                            mDragArrowController.ChangeArrow(true);
                                            mSelectEnemy = hit.collider.gameObject;
                                            mIsSelectEnemyMove = true;
                                        }
                                    }
                                    else
                                    {
                                        mDragArrowController.ChangeArrow(false);
                                        mSelectEnemy = null;
                                        mIsSelectEnemyMove = false;
                                    }
                                }
                                else
                                {
                                    mDragArrowController.ChangeArrow(false);
                                    mSelectEnemy = null;
                                    mIsSelectEnemyMove = false;
                                }
                            }
                            else
                            {
                                // Below the field line, the arrow and grid are hidden, and the
                                // drag icon follows the finger.
                                if (mCharDragObj.activeSelf == false)
                                {
                                    mCharDragObj.SetActive(true);
                                    mCharDragObj.GetComponent<UISprite>().spriteName = mIconName;
                                }

                                mDragArrowController.mTargetObj.SetActive(false);
                                mMainController.mDragGrid.gameObject.SetActive(false);
                                mDragArrowController.mIsPlay = false;
                                mDragArrowController.RefreshList();
                                mArrowState = false;
                                mCharDragObj.transform.position = touchPos;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the hero from the field to its slot. This is refused with a message while MapState_6
    /// or MapState_7 is "Battle", where [VALUE] names MapState_6's text when it is in battle and
    /// MapState_7's otherwise.
    /// </summary>
    public void InBottomSlot()
    {
        string sky = csPlayerSecure.GetInstance().GetString("MapState_6");
        string temple = csPlayerSecure.GetInstance().GetString("MapState_7");

        if (sky != "Battle" && temple != "Battle")
        {
            string count = csPlayerSecure.GetInstance().GetString("BattleHeroCount");
            count = count.Replace("Count_", string.Empty);

            if (count == string.Empty)
            {
                count = "0";
            }

            int value = int.Parse(count);
            value--;

            csPlayerSecure.GetInstance().SetString("BattleHeroCount", "Count_" + value);

            // A damaged hero is saved as "Refresh". A full-HP hero is saved as "BattleReady", and
            // its button's ready time is set to 3.
            if (mCurrHp < mMaxHp)
            {
                csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "Refresh");
            }
            else
            {
                csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "BattleReady");
                mHeroButton.mBattleReadyTime = 3;
            }

            // The aura withdrawals here match those in HeroDie one for one, so a change to one
            // block needs the same change in the other.
            if (mSkillKey_1 == "Skill_41" || mSkillKey_2 == "Skill_41")
            {
                List<GameObject> tempHero = FieldHeroes();
                float Per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_41", "SkillPer"));
                Per *= 0.01f;
                Per = Mathf.Ceil(Per / 0.01f) * 0.01f;

                for (int i = 0; i < tempHero.Count; i++)
                {
                    tempHero[i].GetComponent<csHeroBase>().mEnemyResistDown -= Per;
                }

                mMainController.mSkillController.mResistDown -= Per;
            }

            if (mSkillKey_1 == "Skill_25" || mSkillKey_2 == "Skill_25")
            {
                List<GameObject> tempHero = FieldHeroes();
                float Per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_25", "SkillPer"));
                Per *= 0.01f;
                Per = Mathf.Ceil(Per / 0.01f) * 0.01f;

                for (int i = 0; i < tempHero.Count; i++)
                {
                    tempHero[i].GetComponent<csHeroBase>().mFriendAttAdd -= Per;
                }
            }

            if (mSkillKey_1 == "Skill_34" || mSkillKey_2 == "Skill_34")
            {
                List<GameObject> tempHero = FieldHeroes();
                bool skill = false;

                float Per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_34", "SkillPer"));
                Per *= 0.01f;
                Per = Mathf.Ceil(Per / 0.01f) * 0.01f;

                for (int i = 0; i < tempHero.Count; i++)
                {
                    if (tempHero[i] != this.gameObject)
                    {
                        if (tempHero[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_34" || tempHero[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_34")
                        {
                            skill = true;
                        }
                    }
                }

                for (int i = 0; i < tempHero.Count; i++)
                {
                    if (skill == false)
                    {
                        tempHero[i].GetComponent<csHeroBase>().mAllDamageDown = 0;
                    }
                    else
                    {
                        tempHero[i].GetComponent<csHeroBase>().mAllDamageDown = Per;
                    }
                }               
            }

            if (mSkillKey_1 == "Skill_35" || mSkillKey_2 == "Skill_35" || mSkillKey_1 == "Skill_44" || mSkillKey_2 == "Skill_44")
            {
                List<GameObject> tempHero = FieldHeroes();

                float PerMagic = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_35", "SkillPer"));
                PerMagic *= 0.01f;
                PerMagic = Mathf.Ceil(PerMagic / 0.01f) * 0.01f;

                float PerLightning = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_44", "SkillPer"));
                PerLightning *= 0.01f;
                PerLightning = Mathf.Ceil(PerLightning / 0.01f) * 0.01f;
                mMainController.mSkillController.mSkillAdd = 0;

                for (int i = 0; i < tempHero.Count; i++)
                {
                    if (tempHero[i] != this.gameObject)
                    {
                        if (tempHero[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_35" || tempHero[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_35")
                        {
                            mMainController.mSkillController.mSkillAdd += PerMagic;
                        }

                        if (tempHero[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_44" || tempHero[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_44")
                        {
                            mMainController.mSkillController.mSkillAdd += PerLightning;
                        }

                    }
                }
            }

            if (mSkillKey_1 == "Skill_45" || mSkillKey_2 == "Skill_45" || mHeroKey == "Hero_69")
            {
                float Per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_45", "SkillPer"));
                Per *= 0.01f;
                Per = Mathf.Ceil(Per / 0.01f) * 0.01f;

                List<GameObject> tempHero = FieldHeroes();

                for (int i = 0; i < tempHero.Count; i++)
                {
                    csHeroBase hero = tempHero[i].GetComponent<csHeroBase>();
                    hero.mFriendAttAdd -= Per;
                }
            }

            if (mHeroKey == "Hero_71")
            {
                List<GameObject> tempHero = FieldHeroes();

                for (int i = 0; i < tempHero.Count; i++)
                {
                    if (tempHero[i] != this.gameObject)
                    {
                        if (tempHero[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_36" || tempHero[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_36")
                        {
                            tempHero[i].GetComponent<csHeroBase>().mDamageUpSkill = 0f;
                        }
                    }
                }
            }
            else if (mHeroKey == "Hero_63")
            {
                List<GameObject> tempHero = FieldHeroes();

                for (int i = 0; i < tempHero.Count; i++)
                {
                    if (tempHero[i] != this.gameObject)
                    {
                        if (tempHero[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_38" || tempHero[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_38")
                        {
                            tempHero[i].GetComponent<csHeroBase>().mDamageUpSkill = 0f;
                        }
                    }
                }
            }
            else if (mHeroKey == "Hero_67")
            {
                List<GameObject> tempHero = FieldHeroes();

                for (int i = 0; i < tempHero.Count; i++)
                {
                    if (tempHero[i] != this.gameObject)
                    {
                        if (tempHero[i].GetComponent<csHeroBase>().mSkillKey_1 == "Skill_39" || tempHero[i].GetComponent<csHeroBase>().mSkillKey_2 == "Skill_39")
                        {
                            tempHero[i].GetComponent<csHeroBase>().mDamageUpSkill = 0f;
                        }
                    }
                }
            }

            // Unlike HeroDie, removal is immediate: no death animation, no mDie flag and no
            // die-time records.
            mMainController.HeroDie(this.gameObject);
            Destroy(this.gameObject);
        }
        else
        {
            string msg = LO.UILabelString("Text_1_380");

            if (sky == "Battle")
            {
                msg = msg.Replace("[VALUE]", LO.UILabelString("Text_1_381"));
            }
            else
            {
                msg = msg.Replace("[VALUE]", LO.UILabelString("Text_1_382"));
            }

            mMainController.ShowSysMessage(msg);
        }
    }

    // The heroes on this scene's field: the stage's, or the dragon's.
    protected List<GameObject> FieldHeroes()
    {
        return mMainController.mEnemyCreateController != null ? mMainController.mEnemyCreateController.mHeroObj : mHeroButton.mDragonMapController.mHeroList;
    }

    public virtual void AttackTiming()
    {
        //Override Func
    }

    public virtual void AttackEnd()
    {
        //Override Func
    }

    /// <summary>
    /// Walks horizontally toward mMoveTargetPos, since its y is flattened to the hero's own y. It
    /// attacks when the chosen enemy comes within mRange or the point is reached, and falls back to
    /// FindTarget when the point is reached without a target or the chosen enemy disappears.
    /// </summary>
    public virtual void MoveToTartget()
    {
        if (mMoveState)
        {
            if (!mWhirlwindState)
            {
                mAnimation.PlayMove();
                mIsAttack = false;

                if (IsInvoking("SettingAttack"))
                {
                    CancelInvoke("SettingAttack");
                }

                mMoveTargetPos.y = this.transform.position.y;

                if (this.transform.position.x < mMoveTargetPos.x)
                {
                    mDirection = true;
                    mCurrentDir = true;
                    this.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                }
                else
                {
                    mDirection = false;
                    mCurrentDir = false;
                    this.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                }

                // Example: mMoveSpeed 0.5 with both the global speed-up and the skill speed-up
                // gives a step of 2.0 units per second.
                var step = mMoveSpeed;

                if (mSpeedUpState)
                {
                    step *= 2;
                }

                if(mSkillSpeedUp)
                {
                    step *= 2;
                }

                // With full gold and no mGoldMaxMoveSpeed, the step is replaced by a fixed crawl
                // of 0.3, or 0.1 while the global speed-up is on.
                if (mMoney >= mMaxMoney && !mGoldMaxMoveSpeed)
                {
                    if (mSpeedUpState == false)
                    {
                        step = 0.3f;
                    }
                    else
                    {
                        step = 0.1f;
                    }
                }

                Vector2 movePos = Vector2.MoveTowards(new Vector3(this.transform.position.x, this.transform.position.y), this.mMoveTargetPos, Time.deltaTime * step);
                this.transform.position = new Vector3(movePos.x, movePos.y, 0);

                var dis = Vector2.Distance(this.transform.position, mMoveTargetPos);

                if (dis < 0.01f)
                {                    
                    this.mIsSelectEnemyMove = false;
                    this.mMoveState = false;

                    if (mSelectEnemy == null)
                    {
                        FindTarget();
                    }
                    else
                    {
                        this.mIsAttack = true;
                        this.mRandomMoveState = false;
                        this.mMoveState = false;
                        HeroAttack(mDirection);
                    }
                }

                // The range check runs on every call during the walk, so an attack can start
                // before the walk target is reached.
                if (mSelectEnemy != null)
                {
                    float dis_skill = Vector2.Distance(this.transform.position, mSelectEnemy.transform.position);

                    if (dis_skill <= mRange)
                    {
                        this.mIsSelectEnemyMove = false;
                        this.mIsAttack = true;
                        this.mMoveState = false;
                        this.mRandomMoveState = false;
                        HeroAttack(mCurrentDir);
                    }
                }
                else
                {
                    if (this.mIsSelectEnemyMove)
                    {
                        this.mIsSelectEnemyMove = false;
                        this.mIsAttack = false;
                        this.mMoveState = false;
                        this.mRandomMoveState = false;
                        FindTarget();
                    }
                }
            }
        }
    }



    /// <summary>
    /// Idle wander while there is no target, at a fixed 0.1 units per second. FindTarget runs on
    /// every call, so an enemy entering the search window interrupts the wander.
    /// </summary>
    public virtual void MoveToRandom()
    {     
        if (mRandomMoveState)
        {
            if (!mWhirlwindState)
            {
                if (mSelectEnemy == null)
                {
                    this.mIsAttack = false;
                    this.mMoveState = false;
                    //MOVE

                    if (mMoveRandomPos == Vector3.zero)
                    {
                        mAnimation.PlayMove();
                        float addPos = UnityEngine.Random.Range(-1.4f, 1.4f);
                        mMoveRandomPos = new Vector3(addPos, this.transform.position.y, 0f);
                    }

                    if (this.transform.position.x < mMoveRandomPos.x)
                    {
                        mDirection = true;
                        mCurrentDir = true;
                        this.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                    }
                    else
                    {
                        mDirection = false;
                        mCurrentDir = false;
                        this.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                    }

                    Vector2 movePos = Vector2.MoveTowards(new Vector3(this.transform.position.x, this.transform.position.y), this.mMoveRandomPos, Time.deltaTime * 0.1f);
                    this.transform.position = new Vector3(movePos.x, movePos.y, 0);
                    var dis = Vector2.Distance(this.transform.position, mMoveRandomPos);

                    if (dis < 0.01f)
                    {
                        mRandomMoveState = false;
                        mMoveRandomPos = Vector3.zero;
                    }
                    
                    FindTarget();
                }
            }
        }
    }

    /// <summary>
    /// Moves during the whirlwind at 0.3 units per second. With a target, it picks waypoints within
    /// ±0.05 of the enemy's x and re-rolls them on arrival, so it hovers over the enemy. Without
    /// one, it heads for the nearest enemy in the window or to a random x.
    /// </summary>
    public virtual void WhirlwindMove()
    {
        if (mSelectEnemy != null)
        {
            if (mWhirldwindPos == Vector3.zero)
            {
                float EnemyPos = mSelectEnemy.transform.position.x;
                float PosX = UnityEngine.Random.Range(EnemyPos - 0.05f, EnemyPos + 0.05f);
                mWhirldwindPos = new Vector3(PosX, this.transform.position.y, 0f);
            }

            if (this.transform.position.x < mWhirldwindPos.x)
            {
                mDirection = true;
                mCurrentDir = true;
                this.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            }
            else
            {
                mDirection = false;
                mCurrentDir = false;
                this.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            }

            Vector2 movePos = Vector2.MoveTowards(new Vector3(this.transform.position.x, this.transform.position.y), this.mWhirldwindPos, Time.deltaTime * 0.3f);
            this.transform.position = new Vector3(movePos.x, movePos.y, 0);
            var dis = Vector2.Distance(this.transform.position, mWhirldwindPos);

            if (dis < 0.01f)
            {
                mWhirldwindPos = Vector3.zero;
            }
        }
        else
        {
            if (mWhirldwindPos == Vector3.zero)
            {
                List<GameObject> EnemyList = null;

                if (mMainController.mEnemyCreateController != null)
                {
                    EnemyList = mMainController.mEnemyCreateController.mEnemyContainer;
                }
                else if (mMainController.mWantedController != null)
                {
                    EnemyList = mMainController.mWantedController.mEnemyContainer;
                }
                else if (mHeroButton.mDragonMapController != null)
                {
                    EnemyList = new List<GameObject> { mHeroButton.mDragonMapController.mDragonController.gameObject };
                }

                // EnemyList stays null if no scene controller exists.
                if (EnemyList.Count > 0)
                {
                    float enemyDis = 0;
                    float minDis = 0;
                    int targetWindIndex = 0;
                    bool selectEnemy = false;

                    // The search starts with element 0 as the best, even if it lies outside the
                    // window. selectEnemy becomes true only if element 0 is inside the window or a
                    // later in-window enemy is strictly closer.
                    minDis = Vector2.Distance(this.transform.position, EnemyList[targetWindIndex].transform.position);

                    if (EnemyList[0].transform.position.x > -1.68f)
                    {
                        if (EnemyList[0].transform.position.x < 1.68f)
                        {
                            selectEnemy = true;
                        }
                    }

                    for (int i = 1; i < EnemyList.Count; i++)
                    {
                        if (EnemyList[i].transform.position.x > -1.68f)
                        {
                            if (EnemyList[i].transform.position.x < 1.68f)
                            {
                                enemyDis = Vector2.Distance(this.transform.position, EnemyList[i].transform.position);

                                if (enemyDis < minDis)
                                {
                                    selectEnemy = true;
                                    minDis = enemyDis;
                                    targetWindIndex = i;
                                }
                            }
                        }
                    }

                    if (selectEnemy)
                    {
                        float EnemyPos = EnemyList[targetWindIndex].transform.position.x;
                        mWhirldwindPos = new Vector3(EnemyPos, this.transform.position.y, 0f);
                        mSelectEnemy = EnemyList[targetWindIndex];
                    }
                    else
                    {
                        float PosX = UnityEngine.Random.Range(-1.4f, 1.4f);
                        mWhirldwindPos = new Vector3(PosX, this.transform.position.y, 0f);
                    }
                }
                else
                {
                    float PosX = UnityEngine.Random.Range(-1.4f, 1.4f);
                    mWhirldwindPos = new Vector3(PosX, this.transform.position.y, 0f);
                }
            }

            if (this.transform.position.x < mWhirldwindPos.x)
            {
                mDirection = true;
                mCurrentDir = true;
                this.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            }
            else
            {
                mDirection = false;
                mCurrentDir = false;
                this.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            }

            Vector2 movePos = Vector2.MoveTowards(new Vector3(this.transform.position.x, this.transform.position.y), this.mWhirldwindPos, Time.deltaTime * 0.3f);
            this.transform.position = new Vector3(movePos.x, movePos.y, 0);
            var dis = Vector2.Distance(this.transform.position, mWhirldwindPos);

            if (dis < 0.01f)
            {
                mWhirldwindPos = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Picks the nearest eligible enemy and either attacks it or walks to it; with none, it starts
    /// wandering. It does nothing during the whirlwind, before mIsPlay, after death or while a walk
    /// is in progress, and it cancels any pending SettingAttack.
    /// </summary>
    public virtual void FindTarget()
    {
        if (!mWhirlwindState)
        {
            if (mIsPlay)
            {
                if (!mDie)
                {
                    if (!mMoveState)
                    {
                        if (IsInvoking("SettingAttack"))
                        {
                            CancelInvoke("SettingAttack");
                        }

                        List<GameObject> EnemyList = mMainController.mEnemyCreateController != null ? mMainController.mEnemyCreateController.mEnemyContainer : new List<GameObject> { mHeroButton.mDragonMapController.mDragonController.gameObject };
                        List<int> tempWinIndex = new List<int>();
                        List<float> tempWinDis = new List<float>();

                        if (EnemyList.Count > 0)
                        {
                            for (int i = 0; i < EnemyList.Count; i++)
                            {
                                if (EnemyList[i] != null)
                                {
                                    csEnemyBase enemy = EnemyList[i].GetComponent<csEnemyBase>();

                                    if (!enemy.mDieState && !enemy.mIsOre)
                                    {
                                        float dis = Vector2.Distance(this.transform.position, EnemyList[i].transform.position);

                                        // Eligible means non-null, not dead, not ore, within 2.0
                                        // units and with x strictly inside (−1.70, 1.70). Example:
                                        // an enemy 1.5 away at x 1.0 qualifies, while one 0.8 away
                                        // at x 1.75 does not.
                                        if (dis <= 2.0f)
                                        {
                                            if (EnemyList[i].transform.position.x > -1.70f)
                                            {
                                                if (EnemyList[i].transform.position.x < 1.70f)
                                                {
                                                    tempWinIndex.Add(i);
                                                    tempWinDis.Add(dis);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (tempWinIndex.Count > 0)
                        {
                            int targetIndex = 0;
                            int index = FindEnemy(tempWinDis, tempWinIndex, 0);
                            targetIndex = tempWinIndex[index];
                            mSelectEnemy = EnemyList[targetIndex];
                            this.mMoveState = false;
                            this.mRandomMoveState = false;

                            var distance = Vector2.Distance(this.transform.position, mSelectEnemy.transform.position);

                            // The facing passed to HeroAttack comes from comparing x positions,
                            // true when the enemy is to the right.
                            if (distance <= this.mRange)
                            {
                                if (mSelectEnemy.transform.position.x > this.transform.position.x)
                                {
                                    HeroAttack(true);
                                }
                                else
                                {
                                    HeroAttack(false);
                                }
                            }
                            else
                            {
                                mIsSelectEnemyMove = true;
                                // Snapshots the enemy's current position. MoveToTartget flattens
                                // its y, and the range check there ends the walk once the enemy is
                                // reachable.
                                this.mMoveTargetPos = mSelectEnemy.transform.position;
                                this.mMoveState = true;
                                this.mIsAttack = false;
                            }
                        }
                        else
                        {
                            if (!mRandomMoveState)
                            {
                                // Clearing the wander point makes MoveToRandom roll a fresh
                                // destination.
                                mMoveRandomPos = Vector3.zero;
                                this.mRandomMoveState = true;
                                this.mIsAttack = false;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the position in _dis of the smallest distance, not the enemy index; the caller maps
    /// it through its index list. Ties keep the earlier entry, e.g. [1.2, 0.7, 0.7] returns 1.
    /// </summary>
    public int FindEnemy(List<float> _dis, List<int> _index, int _winIndex = 0)
    {
        for (int i = 1; i < _dis.Count; i++)
        {
            if (_dis[_winIndex] > _dis[i])
            {
                _winIndex = i;
            }
        }

        return _winIndex;
    }

    /// <summary>
    /// Chance-based flat bonus damage. The base amount is 5; Item_03 adds Value + Value_Add ×
    /// (level − 1), and Item_2_02 adds a rounded-up percent of that. With no items, the roll below
    /// is 0–99 against ≤ 5, so there is a 6 percent chance of dealing 5.
    /// </summary>
    private int AddDamage()
    {
        int addDamage = 0;

        string info = csCashItemInfoManager.GetInstance().GetItemCount("Item_12_Level");
        string damageAdd = csCashItemInfoManager.GetInstance().GetItemCount("Item_03_Level");

        int dAmageValueCalc = 5;

        if (damageAdd != "0")
        {
            int damageAddLevel = int.Parse(damageAdd);
            string damageAddValue = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value");
            string damageAddValueAdd = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value_Add");

            int damageAddCalc = int.Parse(damageAddValue);
            int damageAddAddCalc = int.Parse(damageAddValueAdd);

            damageAddCalc = damageAddCalc + (damageAddAddCalc * (damageAddLevel -1));

            dAmageValueCalc = dAmageValueCalc + damageAddCalc;
        }

        int Item_2_02_Level = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_02_Level"));
        if (Item_2_02_Level > 0)
        {

            int Item_2_02_Value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value"));
            int Item_2_02_Value_Add = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value_Add"));

            if (Item_2_02_Level > 1)
            {
                Item_2_02_Value += ((Item_2_02_Level-1) * Item_2_02_Value_Add);
            }

            float Item_2_02_Float = Item_2_02_Value * 0.01f;
            Item_2_02_Float = Mathf.Ceil(Item_2_02_Float / 0.01f) * 0.01f;
            float Item_2_02_Per = (dAmageValueCalc * Item_2_02_Float);
            Item_2_02_Per = Mathf.Ceil(Item_2_02_Per);
            // Example: Item_03 level 2, Value 3, Value_Add 2 gives 5 + 5 = 10. Item_2_02 at 20
            // percent then adds ceil(2), for 12.
            dAmageValueCalc += (int)Item_2_02_Per;
        }

        if (info != "0")
        {
            int level = int.Parse(info);
            string value = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value");
            string value_add = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value_Add");

            int Calc = int.Parse(value);
            int CalcAdd = int.Parse(value_add);

            Calc = Calc + ((level - 1) * CalcAdd);

            int rand = UnityEngine.Random.Range(0, 100);
            // The Item_12 chance is its scaled value plus the same base 5. For example, Value 10
            // at level 1 succeeds on rolls 0 through 15.
            Calc += 5;

            if (rand <= Calc)
            {
                addDamage = dAmageValueCalc;
            }
        }
        else
        {
            int rand = UnityEngine.Random.Range(0, 100);

            if (rand <= 5)
            {
                addDamage = dAmageValueCalc;
            }
        }

        if (addDamage > 0)
        {
            if (mAttackPlusAdd > 0)
            {
                // mAttackPlusAdd multiplies and truncates rather than adding. For example, 12 ×
                // 1.5 gives 18, and a value of 0.5 would halve the bonus.
                addDamage = (int)(addDamage * mAttackPlusAdd);
            }
        }

        return addDamage;
    }

    /// <summary>
    /// Runs when a scheduled call fires; the movers, FindTarget and a touch release cancel it by
    /// name. It re-attacks a live target, facing by x, and otherwise drops the attack and searches
    /// again.
    /// </summary>
    public virtual void SettingAttack()
    {
        if(mIsAttack)
        {
            if (mSelectEnemy != null)
            {
                if (!mSelectEnemy.GetComponent<csEnemyBase>().mDieState)
                {
                    if (this.transform.position.x < mSelectEnemy.transform.position.x)
                    {
                        HeroAttack(true);
                    }
                    else
                    {
                        HeroAttack(false);
                    }
                }
                else
                {
                    mIsAttack = false;
                    FindTarget();
                }
            }
            else
            {
                mIsAttack = false;
                FindTarget();
            }
        }
        else
        {
            FindTarget();
        }
    }

    private void MaterialChange()
    {
        mMaterialChange = false;
        mRenderer.material = mDefaultMaterial;
    }

    /// <summary>
    /// Applies a hit. Reductions run in order (mAllHitDamageSub, mDamageDown, mAllDamageDown, angel
    /// shield), each removing the rounded-up fraction of the already reduced damage, with a floor
    /// of 1 after each. Example: 100 with 0.2 then 0.1 gives 80, then 72. The whirlwind then zeroes
    /// the damage, and an active shield turns it into healing.
    /// </summary>
    public virtual void SubHp(int _damage, bool _cri = false, GameObject _obj = null, bool _type = false, bool _knockback = false, float _knockvalue = 0.2f, bool _stun = false, int _plus = 0, float _down = 0f)
    {
        if (!mDie)
        {
            // A hero already at 0 HP takes no further hits, so HeroDie cannot be triggered twice
            // from here.
            if (mCurrHp > 0)
            {
                if (!mMaterialChange)
                {
                    mMaterialChange = true;
                    mRenderer.material = mHitMaterial;
                    Invoke("MaterialChange", 0.1f);
                }

                if (mAllHitDamageSub > 0f)
                {
                    float Calc = _damage * mAllHitDamageSub;
                    Calc = Mathf.Ceil(Calc);
                    _damage -= (int)Calc;

                    if (_damage <= 0)
                    {
                        _damage = 1;
                    }
                }

                if(mDamageDown > 0f)
                {
                    float Value = mDamageDown;
                    float Calc = _damage * Value;
                    Calc = Mathf.Ceil(Calc);
                    _damage -= (int)Calc;

                    if (_damage <= 0)
                    {
                        _damage = 1;
                    }
                }

                if (mAllDamageDown > 0f)
                {
                    float Value = mAllDamageDown;
                    float Calc = _damage * Value;
                    Calc = Mathf.Ceil(Calc);
                    _damage -= (int)Calc;

                    if (_damage <= 0)
                    {
                        _damage = 1;
                    }
                }

                if (mAngelShieldObj != null)
                {
                    float Value = mAngelValue;
                    float Calc = _damage * Value;
                    Calc = Mathf.Ceil(Calc);
                    _damage -= (int)Calc;

                    if (_damage <= 0)
                    {
                        _damage = 1;
                    }
                }

                if (mWhirlwindState)
                {
                    _damage = 0;
                }

                if (mShieldObj == null)
                {

                    string info = csPlayerSecure.GetInstance().GetString("DamageLabelState");
                    if (info == "Y")
                    {
                        GameObject lblObj = null;

                        if (_cri)
                        {
                            lblObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/CriDamageLable", string.Empty);
                        }
                        else
                        {
                            lblObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DamageLabel", string.Empty);
                        }

                        lblObj.transform.parent = mMainController.mDamagePanel;
                        lblObj.transform.localScale = new Vector3(1f, 1f, 1f);
                        UIFollowTarget biu = lblObj.GetComponent<UIFollowTarget>();
                        biu.uiCamera = mUiCam;
                        biu.gameCamera = mMainCam;
                        biu.target = mDamagePosition.transform;
                        biu.mOnecFollow = true;
                        UILabel lbl = lblObj.GetComponentInChildren<UILabel>();
                        lbl.text = "[FF0000FF]" + _damage.ToString();
                    }

                    // HP is clamped at 0. The saved "Hp_N" value and the button labels are written
                    // only when mHeroButton is set.
                    mCurrHp -= _damage;

                    if (mCurrHp < 0)
                    {
                        mCurrHp = 0;
                    }

                    mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);

                    if (mHeroButton != null)
                    {
                        mHeroButton.mInfoHpLabel.text = mCurrHp.ToString();
                        mHeroButton.mInfoMaxHpLabel.text = "/" + mMaxHp.ToString();
                        mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
                        mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
                        mHeroButton.mCurrentHpValue = mCurrentHpValue;
                        csPlayerSecure.GetInstance().SetString("CurrentHp_" + mHeroKey, "Hp_" + mCurrHp);
                    }

                    if (mCurrHp <= 0)
                    {
                        HeroDie();
                    }
                }
                else
                {
                    ShieldHeal(_damage);
                }
            }
        }
    }

    /// <summary>
    /// Turns the reduced damage into healing, capped at max HP. The label shows the uncapped
    /// amount, so healing 100 at 950/1000 reads "+ 100" but ends at 1000. It uses mHeroButton
    /// without a null check, so that field must be set.
    /// </summary>
    private void ShieldHeal(int _damage)
    {
        int heal = _damage;

        string info = csPlayerSecure.GetInstance().GetString("DamageLabelState");
        if (info == "Y")
        {
            GameObject lblObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
            lblObj.transform.parent = mMainController.mDamagePanel;
            lblObj.transform.localScale = new Vector3(1f, 1f, 1f);
            UIFollowTarget biu = lblObj.GetComponent<UIFollowTarget>();
            biu.uiCamera = mUiCam;
            biu.gameCamera = mMainCam;
            biu.target = mDamagePosition.transform;
            biu.mOnecFollow = true;
            UILabel lbl = lblObj.GetComponentInChildren<UILabel>();
            lbl.text = "+ " + heal.ToString();
        }

        mCurrHp += heal;

        if (mCurrHp > mMaxHp)
        {
            mCurrHp = mMaxHp;
        }

        mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
        csPlayerSecure.GetInstance().SetString("CurrentHp_" + mHeroKey, "Hp_" + mCurrHp);

        mHeroButton.mInfoHpLabel.text = mCurrHp.ToString();
        mHeroButton.mInfoMaxHpLabel.text = "/" + mMaxHp.ToString();
        mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
        mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
        mHeroButton.mCurrentHpValue = mCurrentHpValue;
    }

    /// <summary>
    /// The base heal is mMaxHp × _per, truncated. mAllHealAdd and _add are each rounded up and
    /// applied in turn to the growing amount. Example: max 1000, _per 0.1, mAllHealAdd 0.2 and _add
    /// 0.5 give 100 → 120 → 180.
    /// </summary>
    public virtual void SkillHeal(float _per, float _add)
    {
        int heal = (int)(mMaxHp * _per);

        if(mAllHealAdd > 0f)
        {
            float Calc = heal;
            Calc *= mAllHealAdd;
            heal += (int)Mathf.Ceil(Calc);
        }

        if (_add > 0f)
        {
            float Calc = heal;
            Calc *= _add;
            heal += (int)Mathf.Ceil(Calc);
        }
       
        string info = csPlayerSecure.GetInstance().GetString("DamageLabelState");
        if (info == "Y")
        {
            GameObject lblObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
            lblObj.transform.parent = mMainController.mDamagePanel;
            lblObj.transform.localScale = new Vector3(1f, 1f, 1f);
            UIFollowTarget biu = lblObj.GetComponent<UIFollowTarget>();
            biu.uiCamera = mUiCam;
            biu.gameCamera = mMainCam;
            biu.target = mDamagePosition.transform;
            biu.mOnecFollow = true;
            UILabel lbl = lblObj.GetComponentInChildren<UILabel>();
            lbl.text = "+ " + heal.ToString();
        }

        mCurrHp += heal;

        if (mCurrHp > mMaxHp)
        {
            mCurrHp = mMaxHp;
        }

        mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
        csPlayerSecure.GetInstance().SetString("CurrentHp_" + mHeroKey, "Hp_" + mCurrHp);

        mHeroButton.mInfoHpLabel.text = mCurrHp.ToString();
        mHeroButton.mInfoMaxHpLabel.text = "/" + mMaxHp.ToString();
        mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
        mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
        mHeroButton.mCurrentHpValue = mCurrentHpValue;
    }

    /// <summary>
    /// Fixed heal plus a rounded-up mAllHealAdd share, e.g. 50 with 0.3 gives 50 + ceil(15) = 65.
    /// It is skipped after death.
    /// </summary>
    public virtual void SkillGrandHeal(int _heal)
    {
        if (!mDie)
        {
            if(mAllHealAdd > 0f)
            {
                float Calc = mAllHealAdd;
                Calc = _heal * Calc;
                Calc = Mathf.Ceil(Calc);
                _heal += (int)Calc;
            }

            int heal = _heal;

            string info = csPlayerSecure.GetInstance().GetString("DamageLabelState");
            if (info == "Y")
            {
                GameObject lblObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
                lblObj.transform.parent = mMainController.mDamagePanel;
                lblObj.transform.localScale = new Vector3(1f, 1f, 1f);
                UIFollowTarget biu = lblObj.GetComponent<UIFollowTarget>();
                biu.uiCamera = mUiCam;
                biu.gameCamera = mMainCam;
                biu.target = mDamagePosition.transform;
                biu.mOnecFollow = true;
                UILabel lbl = lblObj.GetComponentInChildren<UILabel>();
                lbl.text = "+ " + heal.ToString();
            }

            mCurrHp += heal;

            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }

            mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
            csPlayerSecure.GetInstance().SetString("CurrentHp_" + mHeroKey, "Hp_" + mCurrHp);

            mHeroButton.mInfoHpLabel.text = mCurrHp.ToString();
            mHeroButton.mInfoMaxHpLabel.text = "/" + mMaxHp.ToString();
            mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
            mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
            mHeroButton.mCurrentHpValue = mCurrentHpValue;
        }
    }

    public virtual void NaturalHeal(int _heal)
    {
        if (!mDie)
        {
            int AddHealCalc = _heal;
            // The regeneration bonus is truncated, not rounded up. For example, 7 with
            // mRefreshHpAdd 0.3 adds 2, for 9, and a bonus of 0 adds nothing.
            AddHealCalc = (int)(_heal * mRefreshHpAdd);
            _heal += (int)(AddHealCalc);

            string info = csPlayerSecure.GetInstance().GetString("DamageLabelState");
            if (info == "Y")
            {
                GameObject lblObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
                lblObj.transform.parent = mMainController.mDamagePanel;
                lblObj.transform.localScale = new Vector3(1f, 1f, 1f);
                UIFollowTarget biu = lblObj.GetComponent<UIFollowTarget>();
                biu.uiCamera = mUiCam;
                biu.gameCamera = mMainCam;
                biu.target = mDamagePosition.transform;
                biu.mOnecFollow = true;
                UILabel lbl = lblObj.GetComponentInChildren<UILabel>();
                lbl.text = "+ " + _heal.ToString();
            }

            mCurrHp += _heal;

            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }

            csPlayerSecure.GetInstance().SetString("CurrentHp_" + mHeroKey, "Hp_" + mCurrHp);
            mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);

            mHeroButton.mInfoHpLabel.text = mCurrHp.ToString();
            mHeroButton.mInfoMaxHpLabel.text = "/" + mMaxHp.ToString();
            mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
            mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
            mHeroButton.mCurrentHpValue = mCurrentHpValue;
        }
    }

    /// <summary>
    /// Heals exactly _value with no bonuses, capped at max HP, and is skipped after death.
    /// </summary>
    public virtual void SkillBlood(int _value)
    {
        if (!mDie)
        {
            int heal = _value;

            string info = csPlayerSecure.GetInstance().GetString("DamageLabelState");
            if (info == "Y")
            {
                GameObject lblObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HealLabel", string.Empty);
                lblObj.transform.parent = mMainController.mDamagePanel;
                lblObj.transform.localScale = new Vector3(1f, 1f, 1f);
                UIFollowTarget biu = lblObj.GetComponent<UIFollowTarget>();
                biu.uiCamera = mUiCam;
                biu.gameCamera = mMainCam;
                biu.target = mDamagePosition.transform;
                biu.mOnecFollow = true;
                UILabel lbl = lblObj.GetComponentInChildren<UILabel>();
                lbl.text = "+ " + heal.ToString();
            }

            mCurrHp += heal;

            if (mCurrHp > mMaxHp)
            {
                mCurrHp = mMaxHp;
            }

            mProgressController.SetHpProgressBar(mMaxHp, mCurrHp);
            csPlayerSecure.GetInstance().SetString("CurrentHp_" + mHeroKey, "Hp_" + mCurrHp);

            mHeroButton.mInfoHpLabel.text = mCurrHp.ToString();
            mHeroButton.mInfoMaxHpLabel.text = "/" + mMaxHp.ToString();
            mCurrentHpValue = (float)mCurrHp / (float)mMaxHp;
            mHeroButton.mInfoHpProgressbar.value = mCurrentHpValue;
            mHeroButton.mCurrentHpValue = mCurrentHpValue;
        }
    }

    /// <summary>
    /// Gold accrues only while below the cap. The crossing call clamps to the cap, sets mMoneyState
    /// and spawns one money button that reports to this hero. Example: 90/100 plus 25 gives 100 and
    /// a button. Further calls are ignored until ResetMoney.
    /// </summary>
    public virtual void AddMoney(int _money)
    {
        if (!mDie)
        {
            if (mMoney < mMaxMoney)
            {
                mMoney += _money;

                if (mMoney >= mMaxMoney)
                {
                    mMoneyState = true;
                    Debug.Log("MoneyButton");
                    mMoney = mMaxMoney;

                    GameObject moneyBtn = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/MoneyButton", string.Empty);
                    moneyBtn.transform.parent = mMainController.mChestAnchor;
                    moneyBtn.transform.localScale = new Vector3(1f, 1f, 1f);
                    mMoneyButtonObj = moneyBtn;

                    moneyBtn.GetComponent<csDefaultButtonListener>().mListener = this;

                    UIFollowTarget biu = moneyBtn.GetComponent<UIFollowTarget>();
                    biu.gameCamera = mMainCam;
                    biu.uiCamera = mUiCam;
                    biu.target = mDamagePosition.transform;
                }

                if (mMoney >= mMaxMoney)
                {
                    // With Skill_26 as the main or first skill, collection happens automatically
                    // 0.3 s after the gold fills.
                    if (mSkillKey == "Skill_26" || mSkillKey_1 == "Skill_26")
                    {
                        Invoke("GetMoneyListener", 0.3f);
                    }
                }

                mProgressController.SetGoldProgressBar(mMaxMoney, mMoney);
            }
        }
    }

    private void GetMoneyListener()
    {
        Listener("Money");
    }

    /// <summary>
    /// Empties carried gold and clears the gold-full flag, ending the gold-full attack bonus and
    /// the slow walk.
    /// </summary>
    public virtual void ResetMoney()
    {
        mMoneyState = false;
        mMoney = 0;
        mProgressController.SetGoldProgressBar(mMaxMoney, mMoney);
    }

    /// <summary>
    /// Ends the skill speed-up after _time seconds of scaled time through SpeedUpEnd, which in turn
    /// schedules SpeedUpReset 3 s later.
    /// </summary>
    public void SpeedUpSkillInvoke(int _time)
    {
        Invoke("SpeedUpEnd", _time);
    }

    /// <summary>
    /// Stops the double walking step and returns the animator to normal speed.
    /// </summary>
    private void SpeedUpEnd()
    {
        this.mSkillSpeedUp = false;
        this.mAnimation.mAnimator.speed = 1f;
        Invoke("SpeedUpReset", 3f);
    }

    private void SpeedUpReset()
    {
        mSkillSpeedUpState = true;
    }
}
