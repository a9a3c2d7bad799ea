/*
 * Fills a hero detail panel, either for an owned hero picked by list index (ShowHeroBookInfo) or
 * for a hero table row shown at its maximum grade and level (ShowMaxHeroBookInfo). Both paths read
 * the hero's table row through csPlayerInfoManager, scale HP, attack and money with
 * MultiplicationInfo and UpGradeValue, and write the results as colour-tagged label text. The
 * button handlers act on the hero chosen by the last ShowHeroBookInfo call, through the mIndex and
 * mHeroKey fields, so that call must come first. Upgrading reads its price back from the price
 * labels, spends currency and cards, saves the new grade and redraws the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroInfoBookController : MonoBehaviour 
{
    /// <summary>
    /// Target of popup and message calls; the close, sell and upgrade handlers use its
    /// mPopupController, mHeroButtonController, RefreshCharge and ShowSysMessage. ShowHeroBookInfo
    /// also copies it into mStatusOpen.
    /// </summary>
    public csMainGameController mMainController = null;
	public csHeroStatusOpen mStatusOpen = null;

    /// <summary>
    /// Table key of the hero last shown by ShowHeroBookInfo. StrongCurrentHpUp, ButtonActionLock
    /// and ButtonActionHeroToHousePopup read it, and ShowMaxHeroBookInfo leaves it unchanged.
    /// </summary>
    private string mHeroKey = string.Empty;
    public UISprite mHeroSprite = null;

	/// <summary>
	/// ButtonActionClose checks whether this is active to decide if the status panel is closed
	/// before the whole panel.
	/// </summary>
	public GameObject mStatusOpenObj = null;

    public GameObject mSellPopup = null;

    public GameObject mTapHeroOn = null;
    public GameObject mTapHeroOff = null;
    public GameObject mHeroInfoBase = null;
    public GameObject mHeroListBase = null;
    
    public UILabel mHeroMoneyLabel = null;   

    /// <summary>
    /// Shown while the hero lacks cards for the next grade, and at max grade with "0/0". Once
    /// enough cards are held, mHeroMaxObj with its own slider and label replaces it.
    /// </summary>
    public UISlider mHeroCountSlider = null;
    public UILabel mHeroCountLabel = null;

    public GameObject mHeroMaxObj = null;
    public UISlider mHeroMaxCountSlider = null;
    public UILabel mHeroMAxCountLabel = null;

    /// <summary>
    /// Lock marker. Every branch that turns it on or off sets mSellCoverObj the same way.
    /// </summary>
    public GameObject mLockObj = null;

    /// <summary>
    /// Turned on only for the hero keyed "Hero_30" and in the max-grade view. ButtonActionLock also
    /// skips that hero.
    /// </summary>
    public GameObject mLockCoverObj = null;

    public UILabel mHeroNameLabel = null;
    public UILabel mHeroClassLabel = null;
    public UILabel mHeroLevelLabel = null;
	public UILabel mHeroMaxLevelLabel = null;
    public UILabel mHeroDecLabel = null;
    public UISprite mHeroTypeSprite = null;
	
	public GameObject mHeroStrongGold = null;
	public UILabel mHeroStrongGoldPriceLabel = null;
	
	public GameObject mHeroStrongGem = null;
	public UILabel mHeroStrongGemPriceLabel = null;

    public UILabel mHeroTypeLabel = null;
    public UILabel mHeroInfoLabel = null;

    public UILabel mSkillPerLabel = null;
    public UILabel mSkillDecLabel = null;

    public UILabel mSkillPerLabel_1 = null;
    public UILabel mSkillDecLabel_1 = null;

    public UILabel mSkillPerLabel_2 = null;
    public UILabel mSkillDecLabel_2 = null;

    /// <summary>
    /// Slot sprites with the suffixes none, _1 and _2 belong to skill slots 1, 2 and 3. Their icons
    /// come from the Skill table through csGameInfoController.
    /// </summary>
    public UISprite mSkillSprite = null;
    public UISprite mSkillSprite_1 = null;
    public UISprite mSkillSprite_2 = null;

    public GameObject mEmptySkillIcon = null;
    public GameObject mEmptySkillIcon_1 = null;
    public GameObject mEmptySkillIcon_2 = null;

    /// <summary>
    /// Lock overlays for skill slots 2 and 3. Here the suffixes none and _1 stand for slots 2 and
    /// 3, one step behind the sprite fields, and the same holds for the mLockOpenLabel pair.
    /// </summary>
    public GameObject mLockSkillObj = null;
    public GameObject mLockSkillObj_1 = null;

    public UILabel mLockOpenLabel = null;
    public UILabel mLockOpenLabel_1 = null;

    /// <summary>
    /// mStrongCoverObj is on whenever cards are short or the grade is already GradeMax.
    /// mSellCoverObj is on whenever the hero is locked.
    /// </summary>
    public GameObject mStrongCoverObj = null;
    public GameObject mSellCoverObj = null;

    public GameObject mHousePopupCoverObj = null;  

    public GameObject mStatusOpenCoverObj = null;

    public UILabel mHeroSellPriceLabel = null;

    /// <summary>
    /// World position where the level-up effect prefab is placed after an upgrade.
    /// </summary>
    public Transform mLevelUpPos = null;

    public GameObject mHeroStrongAskPopup = null;
    public csHeroStrongPopup mHeroStrongPopup = null;


    /// <summary>
    /// Index into the player's hero list. Only ShowHeroBookInfo sets it, and every action handler
    /// uses it to read and write that hero's data.
    /// </summary>
    private int mIndex = 0;

    /// <summary>
    /// Where the max-grade view was opened from. ButtonActionClose reopens the hero buy popup for
    /// "Buy" or the black market for "Black". Only ShowMaxHeroBookInfo sets it.
    /// </summary>
    private string mAgoType = string.Empty;



    /// <summary>
    /// Rebuilds every label for the owned hero at _index: name with grade and status marks, class,
    /// level over max level, upgrade price and card progress, stats, three skill slots, sell price
    /// and money. It reads the hero entry (Key, Level, HeroCount, HeroUpGradeCount, and the
    /// optional HeroLockState and Status keys) plus the hero's table row. A missing required key or
    /// a non-numeric value throws from the dictionary or int.Parse. ButtonActionHeroStrongAskYes
    /// calls it again to redraw after an upgrade.
    /// </summary>
    public void ShowHeroBookInfo(int _index)
    {
		// Hands the main controller to the status panel before ButtonActionStatusOpen can open it.
		mStatusOpen.mMainController = mMainController;
		
		// Uncovers the move-to-house action and covers the status action. The status cover is
		// lifted further down only when the hero has at least one grade.
		mHousePopupCoverObj.SetActive(false);
		mStatusOpenCoverObj.SetActive(true);
		
		csBGMManager.PlayEffect("Sound_0_08_Illustrated");
		
        mIndex = _index;


        Dictionary<string, string> mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex);
        mHeroKey = mHeroInfo["Key"];

        Dictionary<string, string> mKeyInfo = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroKey);

        bool mLockValue = false;
        // A hero entry without HeroLockState counts as unlocked.
        if (mHeroInfo.ContainsKey("HeroLockState"))
        {
            if (mHeroInfo["HeroLockState"] == "Lock")
            {
                mLockValue = true;
            }
            else
            {
                mLockValue = false;
            }
        }

        // Reset here so that only the Hero_30 case below turns it on.
        mLockCoverObj.SetActive(false);

        if (mLockValue)
        {
            mSellCoverObj.SetActive(true);
            mLockObj.SetActive(true);
        }
        else
        {
            mSellCoverObj.SetActive(false);
            mLockObj.SetActive(false);
        }

        // Runs after the normal lock handling, so Hero_30 always ends with all three covers on,
        // whatever its stored lock state.
        if (mHeroKey == "Hero_30")
        {
            mLockCoverObj.SetActive(true);
            mSellCoverObj.SetActive(true);
            mLockObj.SetActive(true);
        }

        int mGradeCount = int.Parse(mHeroInfo["HeroUpGradeCount"]);

        mHeroSprite.spriteName = mKeyInfo["Icon"];
      

        // Falls back to "kr" when no language is saved. The code is appended to the column names
        // Name_, Dec_, Type_ and SkillDec_.
        string mCurrentLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
        if (mCurrentLanguage == string.Empty)
        {
            mCurrentLanguage = "kr";
        }

        // Bracketed hex values are colour tags and "[-]" ends the latest one. The grade is
        // appended as "+N" in a second colour, and the status count later as a third part.
        mHeroNameLabel.text = "[756154FF]" + mKeyInfo["Name_" + mCurrentLanguage];

        if (mGradeCount > 0)
        {
            mHeroNameLabel.text += "[-] [CA3100FF]+" + mGradeCount.ToString();
        }

        mHeroClassLabel.text = ConverterClass(mKeyInfo["Class"]);
        mHeroLevelLabel.text = "LV." + mHeroInfo["Level"];

        mHeroTypeSprite.spriteName = "Ui_WeaponType_" + mKeyInfo["AttackType"];

        // Class-wide bonus to the maximum level, read from the item store as a numeric string and
        // added to the table's MaxLevel.
        int mPlusLevelTable = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + mHeroInfo["Class"] + "_MaxLevelPlus"));

        int mMaxLevel = int.Parse(mKeyInfo["MaxLevel"]);
        mMaxLevel += mPlusLevelTable;

        mHeroMaxLevelLabel.text = "/" + mMaxLevel.ToString();

        mHeroDecLabel.text = mKeyInfo["Dec_" + mCurrentLanguage];

		mHeroTypeLabel.text = mKeyInfo["Type_" + mCurrentLanguage];
		
		int mHeroMaxGradeValue = int.Parse(mKeyInfo["GradeMax"]);
		// Cards needed for the next grade. Up to grade 8 it is grade + 1, so grade 3 needs 4. From
		// grade 9, an HONOR hero needs 9 plus 5 per grade above 8 (grade 10 needs 9 + 2 * 5 = 19),
		// and any other hero needs a flat 10. ButtonActionHeroStrong and
		// ButtonActionHeroStrongAskYes repeat this rule and must stay in step with it.
		int mHeroCardCountValue = mGradeCount +1;
		
		if(mGradeCount > 8)
		{
			string mBuyPriceType = mKeyInfo["BuyPriceType"];
			if(mBuyPriceType == "HONOR")
			{
				mHeroCardCountValue = 9;
				mHeroCardCountValue += (mGradeCount - 8) * 5;
			}
			else
			{
				mHeroCardCountValue = 10;
			}
		}
		else
		{
			mHeroCardCountValue = mGradeCount +1;
		}

        int mHaveCardCount = int.Parse(mHeroInfo["HeroCount"]);
		
		// Classes other than SS pay in gold and SS pays in gems. Only the matching price group is
		// shown, and ButtonActionHeroStrong picks its label by the same class test.
		if(mKeyInfo["Class"] != "SS")
		{
			mHeroStrongGold.SetActive(true);
			mHeroStrongGem.SetActive(false);
			
			float mStrongAddState = mGradeCount;
			float mGradePriceValue = float.Parse(mKeyInfo["GradePrice"]);
			
			// The gold price grows by 20% of GradePrice per grade; the factor is rounded up to a
			// tenth and the price rounded up. Grade 1 with GradePrice 1000 gives factor 0.2 and a
			// price of 1200. Grade 0 keeps the table price.
			if(mStrongAddState >= 1.0f)
			{
				mStrongAddState *= 0.2f;				
				mStrongAddState = Mathf.Ceil(mStrongAddState / 0.1f) *  0.1f;
			
				mGradePriceValue += (mGradePriceValue * mStrongAddState);
				
				mGradePriceValue = Mathf.Ceil(mGradePriceValue);
			}
			
			mHeroStrongGoldPriceLabel.text = mGradePriceValue.ToString();
		}
		else
		{
			mHeroStrongGold.SetActive(false);
			mHeroStrongGem.SetActive(true);

			// The gem price is 50 plus 10 per grade, e.g. 70 at grade 2. From grade 9 the step is
			// 20 per grade, so grade 9 costs 50 + 180 = 230.
			int mGradePrice = 50 + (10 * mGradeCount);

			if (mGradeCount >= 9)
			{
				mGradePrice = 50 + (20 * mGradeCount);
			}
			
			mHeroStrongGemPriceLabel.text = mGradePrice.ToString();


		}


        // Below GradeMax the card progress is shown against the requirement. At GradeMax both
        // prices read "Max", the slider is set full with "0/0", and the upgrade cover stays on.
        if (mHeroMaxGradeValue > mGradeCount)
        {
			// With enough cards the upgrade is uncovered and mHeroMaxObj shows the count. The
			// ratio exceeds 1 when more cards are held than needed, e.g. 5/4.
			if(mHeroCardCountValue <= mHaveCardCount)
			{
                mStrongCoverObj.SetActive(false);
				
				mHeroCountSlider.gameObject.SetActive(false);
				
				mHeroMaxObj.SetActive(true);
				mHeroMAxCountLabel.text = mHaveCardCount.ToString() + "/" + mHeroCardCountValue.ToString();

				mHeroMaxCountSlider.value = (float)mHaveCardCount / (float)mHeroCardCountValue;
			}
			else
			{
				mStrongCoverObj.SetActive(true);
				
				mHeroCountSlider.gameObject.SetActive(true);
				
				mHeroMaxObj.SetActive(false);
				mHeroCountLabel.text = mHaveCardCount.ToString() + "/" + mHeroCardCountValue.ToString();
				
				mHeroCountSlider.value = (float)mHaveCardCount / (float)mHeroCardCountValue;
                
			}
        }
        else
        {		
			mHeroStrongGoldPriceLabel.text = "Max";
			mHeroStrongGemPriceLabel.text = "Max";	
			
			mHeroCountSlider.gameObject.SetActive(true);
				
			mHeroMaxObj.SetActive(false);
			mHeroCountLabel.text = "0/0";
			mHeroCountSlider.value = 1;

            mStrongCoverObj.SetActive(true);
        }

        

        int mMaxHp = int.Parse(mKeyInfo["MaxHp"]);
        int mAtt = int.Parse(mKeyInfo["Att"]);
        int mMoney = int.Parse(mKeyInfo["Money"]);

        // Unscaled copies of the base stats. When the hero has grades they are replaced by the
        // grade bonus, and mUpGradeMoney by the money bonus.
        int mUpGradeMaxHp = int.Parse(mKeyInfo["MaxHp"]);
        int mUpGradeAtt = int.Parse(mKeyInfo["Att"]);
        int mUpGradeMoney = int.Parse(mKeyInfo["Money"]);

        int mStatusHp = 0;
        int mStatusGold = 0; 
        int mStatusAtt = 0;
        float mStatusCri = 0;

        // Level scaling: each level above 1 adds 10% of the base, rounded up by
        // MultiplicationInfo. Level 11 gives a factor of 1.0, so a base of 100 shows 200. At level
        // 1 the factor is 0 and the base is kept.
        float mLevelAdd = float.Parse(mHeroInfo["Level"]);
        mLevelAdd--;
        mLevelAdd *= 0.1f;

        if (mLevelAdd != 0)
        {
            mMaxHp = MultiplicationInfo(mMaxHp, mLevelAdd);
            mAtt = MultiplicationInfo(mAtt, mLevelAdd);
        }
        
        string mHpStr = "[442F26FF]" + mMaxHp.ToString() + "[-]";
        string mAttStr = "[442F26FF]" + mAtt.ToString() + "[-]";

        // Grade bonuses are computed from the stats at the maximum level (MaxLevel plus the class
        // bonus), not the current level, so they do not change as the hero levels. Each grade adds
        // 10% of that value, rounded up, shown as a separate "+N" part.
        if (mGradeCount > 0)
        {
			// Status opening is uncovered only once the hero has at least one grade.
			mStatusOpenCoverObj.SetActive(false);
			
            float mLevelAddUpGrade = float.Parse(mKeyInfo["MaxLevel"]);
            mLevelAddUpGrade += mPlusLevelTable;
            mLevelAddUpGrade--;
            mLevelAddUpGrade *= 0.1f;

            int mMaxHpUpGrade = MultiplicationInfo(mUpGradeMaxHp, mLevelAddUpGrade);
            int mAttUpGrade = MultiplicationInfo(mUpGradeAtt, mLevelAddUpGrade);

            float mUpGradeAdd = mGradeCount;
            mUpGradeAdd *= 0.1f;

            mUpGradeMaxHp = UpGradeValue(mMaxHpUpGrade, mUpGradeAdd);
            mUpGradeAtt = UpGradeValue(mAttUpGrade, mUpGradeAdd);

            // The money bonus is half the base money, by integer division, per grade. Base 15 at
            // grade 2 gives 7 * 2 = 14.
            mUpGradeMoney = (mUpGradeMoney / 2) * mGradeCount;

            mHpStr += "[CE2D02FF] +" + mUpGradeMaxHp.ToString() + "[-]";
            mAttStr += "[CE2D02FF] +" + mUpGradeAtt.ToString() + "[-]";

			// When StatusCount is present, StatusHp, StatusGold, StatusAtk and StatusCri must all
			// be present too. The HP and attack ratios apply to the max-level stats, and the gold
			// ratio to base money, each rounded up.
			if (mHeroInfo.ContainsKey("StatusCount"))
			{
                int mStatusCount = int.Parse(mHeroInfo["StatusCount"]);
                if(mStatusCount > 0)
                {
                    mHeroNameLabel.text += "[-] [A407E2FF]+" + mHeroInfo["StatusCount"];
                }

                
                float mHp = float.Parse(mHeroInfo["StatusHp"]);
				float mGold = float.Parse(mHeroInfo["StatusGold"]);
				float mAtk = float.Parse(mHeroInfo["StatusAtk"]);
                mStatusCri = float.Parse(mHeroInfo["StatusCri"]);

				if(mHp > 0)
				{
					mStatusHp = (int)Mathf.Ceil(mMaxHpUpGrade * mHp);
				}
				if(mGold > 0)
				{
					mStatusGold = (int)Mathf.Ceil(mMoney * mGold);
				}
				if(mAtk > 0)
				{
					mStatusAtt = (int)Mathf.Ceil(mAttUpGrade * mAtk);
				}

				if(mStatusHp > 0)
				{
					mHpStr += "[A407E2FF]" + "+" + mStatusHp.ToString();
				}
				if(mStatusAtt > 0)
				{
					mAttStr += "[A407E2FF]" + "+" + mStatusAtt.ToString();
				}

			}
			


        }

        // A positive StatusCri adds a "+N%" part to the crit line; otherwise the plain table
        // values are shown.
        if (mStatusCri > 0)
        {
            mHeroInfoLabel.text = mHpStr + "\n" + mAttStr + "\n" + "[442F26FF]" + mKeyInfo["AttSpeed"]
                           + "\n" + mKeyInfo["MoveSpeed"] + "\n" + mKeyInfo["Cri"] + "%" + "[A407E2FF]" + "+" + mStatusCri.ToString() + "%";
        }
        else
        {
            mHeroInfoLabel.text = mHpStr + "\n" + mAttStr + "\n" + "[442F26FF]" + mKeyInfo["AttSpeed"]
                           + "\n" + mKeyInfo["MoveSpeed"] + "\n" + mKeyInfo["Cri"] + "%";
        }

        // Base skill chance from SkillPer. Below it is rewritten with a bonus part when the hero
        // has grades.
        mSkillPerLabel.text = "[442F26FF]" + LO.UILabelString("Text_1_120") + " " + mKeyInfo["SkillPer"] + "%";

        // A SkillType of "NULL" marks an empty slot: the empty icon and a generic text replace the
        // skill.
        if (mKeyInfo["SkillType"] == "NULL")
        {
            mSkillSprite.gameObject.SetActive(false);
            mEmptySkillIcon.SetActive(true);

            mSkillDecLabel.text = LO.UILabelString("Text_1_119");
        }
        else
        {
            mSkillSprite.gameObject.SetActive(true);
            mEmptySkillIcon.SetActive(false);

            string mSkillIcon = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mKeyInfo["SkillType"], "SkillIcon");
            mSkillSprite.spriteName = mSkillIcon;

            string mSkillDec = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mKeyInfo["SkillType"], "SkillDec_" + mCurrentLanguage);
            mSkillDecLabel.text = mSkillDec;

            if (mGradeCount > 0)
            {
                // Skill chance bonus: SkillPerAdd per grade up to 9, then half of it for each
                // grade beyond 9. SkillPerAdd 2 at grade 11 gives 2 * 9 + 1 * 2 = 20.
                float mPer = int.Parse(mKeyInfo["SkillPerAdd"]);
                if (mGradeCount > 9)
                {
                    float mAddPer = mPer / 2.0f;

                    mPer = mPer * 9.0f;
                    mAddPer = mAddPer * (mGradeCount - 9);

                    mPer = mPer + mAddPer;
                }
                else
                {
                    mPer = mPer * mGradeCount;
                }

                mSkillPerLabel.text = "[442F26FF]" + LO.UILabelString("Text_1_120") + " " + mKeyInfo["SkillPer"] + "[-][CE2D02FF] +" + mPer.ToString() + "%";
            }
        }

        // 스킬슬롯 2
        mSkillPerLabel_1.text = "[442F26FF]" + LO.UILabelString("Text_1_329");
        if(mKeyInfo["SkillType2"] == "NULL")
        {
            mSkillSprite_1.gameObject.SetActive(false);
            mEmptySkillIcon_1.SetActive(true);

            mSkillDecLabel_1.text = LO.UILabelString("Text_1_119");
        }
        else
        {
			mSkillSprite_1.gameObject.SetActive(true);
            mEmptySkillIcon_1.SetActive(false);

            // OpenLevel "NULL" means the skill has no level requirement. Otherwise the lock
            // overlay with "Lv.N" shows until the hero's Level reaches N. The icon and description
            // are filled in either way.
            string mOpenLevelData = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mKeyInfo["SkillType2"], "OpenLevel");
			
			if(mOpenLevelData == "NULL")
			{
				mLockSkillObj.SetActive(false);
				
				string mSkillIcon = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mKeyInfo["SkillType2"], "SkillIcon");
				mSkillSprite_1.spriteName = mSkillIcon;
				
				string mSkillDec = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mKeyInfo["SkillType2"], "SkillDec_" + mCurrentLanguage);
				mSkillDecLabel_1.text = mSkillDec;
			}
			else
			{
				int mGetLevel = int.Parse(mOpenLevelData);
				int mHeroLevel = int.Parse(mHeroInfo["Level"]);
				
				if(mGetLevel <= mHeroLevel)
				{
					mLockSkillObj.SetActive(false);
				}
				else
				{
					mLockSkillObj.SetActive(true);
					mLockOpenLabel.text = "Lv." + mOpenLevelData;
				}
				
				string mSkillIcon = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mKeyInfo["SkillType2"], "SkillIcon");
				mSkillSprite_1.spriteName = mSkillIcon;
				
				string mSkillDec = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mKeyInfo["SkillType2"], "SkillDec_" + mCurrentLanguage);
				mSkillDecLabel_1.text = mSkillDec;
			}
        }

        // 스킬슬롯 3
        mSkillPerLabel_2.text = "[442F26FF]" + LO.UILabelString("Text_1_329");
        if (mKeyInfo["SkillType3"] == "NULL")
        {
            mSkillSprite_2.gameObject.SetActive(false);
            mEmptySkillIcon_2.SetActive(true);

            mSkillDecLabel_2.text = LO.UILabelString("Text_1_119");
        }
        else
        {
			mSkillSprite_2.gameObject.SetActive(true);
            mEmptySkillIcon_2.SetActive(false);

            // Same rule as slot 2, using mLockSkillObj_1 and mLockOpenLabel_1.
            string mOpenLevelData = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mKeyInfo["SkillType3"], "OpenLevel");
			
			if(mOpenLevelData == "NULL")
			{
				mLockSkillObj_1.SetActive(false);
				
				string mSkillIcon = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mKeyInfo["SkillType3"], "SkillIcon");
				mSkillSprite_2.spriteName = mSkillIcon;
				
				string mSkillDec = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mKeyInfo["SkillType3"], "SkillDec_" + mCurrentLanguage);
				mSkillDecLabel_2.text = mSkillDec;
			}
			else
			{
				int mGetLevel = int.Parse(mOpenLevelData);
				int mHeroLevel = int.Parse(mHeroInfo["Level"]);
				
				if(mGetLevel <= mHeroLevel)
				{
					mLockSkillObj_1.SetActive(false);
				}
				else
				{
					mLockSkillObj_1.SetActive(true);
					mLockOpenLabel_1.text = "Lv." + mOpenLevelData;
				}
				
				string mSkillIcon = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mKeyInfo["SkillType3"], "SkillIcon");
				mSkillSprite_2.spriteName = mSkillIcon;
				
				string mSkillDec = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mKeyInfo["SkillType3"], "SkillDec_" + mCurrentLanguage);
				mSkillDecLabel_2.text = mSkillDec;
			}

        }

		// The sell price is shown straight from the table. ButtonActionSellPopupYes pays out this
		// same SellPrice column as honor.
		mHeroSellPriceLabel.text = mKeyInfo["SellPrice"];


        mHeroMoneyLabel.text = "[FFF9D4FF]" + mMoney.ToString();

        // The grade money bonus and the status gold bonus are each appended in their own colour.
        if (mGradeCount > 0)
        {
            mHeroMoneyLabel.text += "[-]" + "[CA3100FF] +" + mUpGradeMoney.ToString();
        }
		
		if(mStatusGold > 0)
		{
			mHeroMoneyLabel.text += "[-]" + "[A407E2FF] +" + mStatusGold.ToString();
		}


    }
   
    /// <summary>
    /// Shows a hero from the table by key, at GradeMax and at MaxLevel plus the class bonus. It
    /// does not set mIndex or mHeroKey and switches to the info tab. At the end it turns on every
    /// action cover, so none of the upgrade, sell, lock, house or status actions are open for it.
    /// _ago records where ButtonActionClose returns to.
    /// </summary>
    public void ShowMaxHeroBookInfo(string _key, string _ago = "")
    {
		csBGMManager.PlayEffect("Sound_0_08_Illustrated");
		
        mAgoType = _ago;
        ButtonActionTapInfo();

        Dictionary<string, string> mKeyInfo = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key);

        mHeroSprite.spriteName = mKeyInfo["Icon"];


		int mGradeValue = int.Parse(mKeyInfo["GradeMax"]);
		
        string mCurrentLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
        if (mCurrentLanguage == string.Empty)
        {
            mCurrentLanguage = "kr";
        }

        mHeroNameLabel.text = "[756154FF]" + mKeyInfo["Name_" + mCurrentLanguage];
		// The name shows GradeMax as the grade.
		if(mGradeValue > 0)
		{
			mHeroNameLabel.text += "[-] [CA3100FF]+" + mGradeValue.ToString();
		}

        mHeroClassLabel.text = ConverterClass(mKeyInfo["Class"]);

        int mPlusLevelTable = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + mKeyInfo["Class"] + "_MaxLevelPlus"));

        int mHeroLevel = int.Parse(mKeyInfo["MaxLevel"]);
        mHeroLevel += mPlusLevelTable;

        mHeroLevelLabel.text = "LV." + mHeroLevel.ToString();
        mHeroMaxLevelLabel.text = "/" + mHeroLevel.ToString();

        mHeroDecLabel.text = mKeyInfo["Dec_" + mCurrentLanguage];

        mHeroTypeSprite.spriteName = "Ui_WeaponType_" + mKeyInfo["AttackType"];

		if(mKeyInfo["Class"] != "SS")
		{
			mHeroStrongGold.SetActive(true);
			mHeroStrongGem.SetActive(false);
			
			mHeroStrongGoldPriceLabel.text = "Max";
		}
		else
		{
			mHeroStrongGold.SetActive(false);
			mHeroStrongGem.SetActive(true);
			
			mHeroStrongGemPriceLabel.text = "Max";
		}
        mHeroTypeLabel.text = mKeyInfo["Type_" + mCurrentLanguage];
        

        int mMaxHp = int.Parse(mKeyInfo["MaxHp"]);
        int mAtt = int.Parse(mKeyInfo["Att"]);
        int mMoney = int.Parse(mKeyInfo["Money"]);

        int mUpGradeMaxHp = int.Parse(mKeyInfo["MaxHp"]);
        int mUpGradeAtt = int.Parse(mKeyInfo["Att"]);
        int mUpGradeMoney = int.Parse(mKeyInfo["Money"]);

        // The level factor uses the maximum level; a hero with MaxLevel 11 and no class bonus
        // doubles its base stats.
        float mLevelAdd = float.Parse(mKeyInfo["MaxLevel"]);
        mLevelAdd += mPlusLevelTable;
        mLevelAdd--;
        mLevelAdd *= 0.1f;

        if (mLevelAdd != 0)
        {
			mMaxHp = MultiplicationInfo(mMaxHp, mLevelAdd);
			mAtt = MultiplicationInfo(mAtt, mLevelAdd);
        }
        
        string mHpStr = "[442F26FF]" + mMaxHp.ToString() + "[-]";
        string mAttStr = "[442F26FF]" + mAtt.ToString() + "[-]";

        // Unlike ShowHeroBookInfo, the grade bonus is taken from the already level-scaled mMaxHp
        // and mAtt, and no status bonuses are shown.
        if (mGradeValue > 0)
        {
            float mLevelAddUpGrade = float.Parse(mKeyInfo["MaxLevel"]);
            mLevelAddUpGrade += mPlusLevelTable;
            mLevelAddUpGrade--;
            mLevelAddUpGrade *= 0.1f;

            float mUpGradeAdd = mGradeValue;
            mUpGradeAdd *= 0.1f;

            mUpGradeMaxHp = UpGradeValue(mMaxHp, mUpGradeAdd);
            mUpGradeAtt = UpGradeValue(mAtt, mUpGradeAdd);

            mUpGradeMoney = (mUpGradeMoney / 2) * mGradeValue;

            mHpStr += "[CE2D02FF] +" + mUpGradeMaxHp.ToString() + "[-]";
            mAttStr += "[CE2D02FF] +" + mUpGradeAtt.ToString() + "[-]";

        }

        mHeroInfoLabel.text = mHpStr + "\n" + mAttStr + "\n" + "[442F26FF]" + mKeyInfo["AttSpeed"]
                           + "\n" + mKeyInfo["MoveSpeed"] + "\n" + mKeyInfo["Cri"] + "%";

        

        mSkillPerLabel.text = "[442F26FF]" + LO.UILabelString("Text_1_120") + " " + mKeyInfo["SkillPer"] + "%";

        if (mKeyInfo["SkillType"] == "NULL")
        {
            mSkillSprite.gameObject.SetActive(false);
            mEmptySkillIcon.SetActive(true);

            mSkillDecLabel.text = LO.UILabelString("Text_1_119");
        }
        else
        {
            mSkillSprite.gameObject.SetActive(true);
            mEmptySkillIcon.SetActive(false);

            string mSkillIcon = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mKeyInfo["SkillType"], "SkillIcon");
            mSkillSprite.spriteName = mSkillIcon;

            string mSkillDec = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mKeyInfo["SkillType"], "SkillDec_" + mCurrentLanguage);
            mSkillDecLabel.text = mSkillDec;

            if (mGradeValue > 0)
            {
                float mPer = int.Parse(mKeyInfo["SkillPerAdd"]);
                if (mGradeValue > 9)
                {
                    float mAddPer = mPer / 2.0f;

                    mPer = mPer * 9.0f;
                    mAddPer = mAddPer * (mGradeValue - 9);

                    mPer = mPer + mAddPer;
                }
                else
                {
                    mPer = mPer * mGradeValue;
                }

                mSkillPerLabel.text = "[442F26FF]" + LO.UILabelString("Text_1_120") + " " + mKeyInfo["SkillPer"] + "[-][CE2D02FF] +" + mPer.ToString() + "%";
            }

        }
		
		// Skill slots 2 and 3 are shown without lock overlays, whatever their OpenLevel.
		mLockSkillObj.SetActive(false);
		mLockSkillObj_1.SetActive(false);
		
        // 스킬슬롯 2
        mSkillPerLabel_1.text = "[442F26FF]" + LO.UILabelString("Text_1_329");
        if (mKeyInfo["SkillType2"] == "NULL")
        {
            mSkillSprite_1.gameObject.SetActive(false);
            mEmptySkillIcon_1.SetActive(true);

            mSkillDecLabel_1.text = LO.UILabelString("Text_1_119");
        }
        else
        {
			mSkillSprite_1.gameObject.SetActive(true);
            mEmptySkillIcon_1.SetActive(false);

            string mSkillIcon = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mKeyInfo["SkillType2"], "SkillIcon");
            mSkillSprite_1.spriteName = mSkillIcon;

            string mSkillDec = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mKeyInfo["SkillType2"], "SkillDec_" + mCurrentLanguage);
            mSkillDecLabel_1.text = mSkillDec;
        }

        // 스킬슬롯 3
        mSkillPerLabel_2.text = "[442F26FF]" + LO.UILabelString("Text_1_329");
        if (mKeyInfo["SkillType3"] == "NULL")
        {
            mSkillSprite_2.gameObject.SetActive(false);
            mEmptySkillIcon_2.SetActive(true);

            mSkillDecLabel_2.text = LO.UILabelString("Text_1_119");
        }
        else
        {
			mSkillSprite_2.gameObject.SetActive(true);
            mEmptySkillIcon_2.SetActive(false);

            string mSkillIcon = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mKeyInfo["SkillType3"], "SkillIcon");
            mSkillSprite_2.spriteName = mSkillIcon;

            string mSkillDec = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mKeyInfo["SkillType3"], "SkillDec_" + mCurrentLanguage);
            mSkillDecLabel_2.text = mSkillDec;
        }

        mHeroSellPriceLabel.text = mKeyInfo["SellPrice"];


        mHeroMoneyLabel.text = "[FFF9D4FF]" + mMoney.ToString();

        if (mGradeValue > 0)
        {
            mHeroMoneyLabel.text += "[-]" + "[CA3100FF] +" + mUpGradeMoney.ToString();
        }


        // Covers every action; the card progress widgets are hidden below.
        mStrongCoverObj.SetActive(true);       
        mSellCoverObj.SetActive(true);
        mLockCoverObj.SetActive(true);

        mHousePopupCoverObj.SetActive(true);
        mStatusOpenCoverObj.SetActive(true);


        mHeroCountSlider.gameObject.SetActive(false);
        mHeroMaxObj.SetActive(false);
    }

    /// <summary>
    /// Returns _value plus _value * _add rounded up. With 100 and 1.0 the result is 200, and with
    /// _add 0 it returns _value unchanged. Callers pass the level factor (level - 1) * 0.1.
    /// </summary>
    private int MultiplicationInfo(int _value, float _add)
    {
        float mLevelAddUpValue = 0.0f;

        mLevelAddUpValue = _value * _add;
        mLevelAddUpValue = Mathf.Ceil(mLevelAddUpValue);

        _value += (int)mLevelAddUpValue;

        return _value;
    }

    /// <summary>
    /// Returns only the bonus, _value * _add rounded up, not the sum. With 200 and 0.1 (one grade)
    /// it returns 20. Callers show it as a separate "+N" or add it themselves.
    /// </summary>
    private int UpGradeValue(int _value, float _add)
    {
        float mUpGradeValue = 0.0f;

        mUpGradeValue = _value * _add;
        mUpGradeValue = Mathf.Ceil(mUpGradeValue);

        _value = (int)mUpGradeValue;
        return _value;
    }


    /// <summary>
    /// Wraps a class letter in its colour tag. Any value other than C, B, A, S or SS comes back
    /// unchanged.
    /// </summary>
    private string ConverterClass(string _class)
    {
        if (_class == "C")
        {
            _class = "[E8CA97FF]C";
        }
        else if (_class == "B")
        {
            _class = "[21BFFAFF]B";
        }
        else if (_class == "A")
        {
            _class = "[FA4826FF]A";
        }
        else if (_class == "S")
        {
            _class = "[FDB349FF]S";
        }
		else if(_class == "SS")
		{
			_class = "[FE27E8FF]SS";
		}
    

        return _class;
    }

    /// <summary>
    /// Switches to the info tab. ShowMaxHeroBookInfo calls it too, so that view always opens on
    /// info.
    /// </summary>
    public void ButtonActionTapInfo()
    {
		
		csBGMManager.PlayEffect("Sound_0_01_button1");
		
        mTapHeroOn.SetActive(true);
        mTapHeroOff.SetActive(false);
	

        mHeroInfoBase.SetActive(true);
        mHeroListBase.SetActive(false);
    }

    /// <summary>
    /// Switches to the hero list tab.
    /// </summary>
    public void ButtonActionTapList()
    {
		csBGMManager.PlayEffect("Sound_0_01_button1");
        mTapHeroOn.SetActive(false);
        mTapHeroOff.SetActive(true);
        

        mHeroInfoBase.SetActive(false);
        mHeroListBase.SetActive(true);
    }

    /// <summary>
    /// Closes one layer per call. First any open sell, upgrade-confirm or upgrade-result popup,
    /// then the status panel, and only then the whole panel. On the last step it returns to the
    /// screen named in mAgoType, or otherwise clears mPopupState, before destroying this
    /// GameObject.
    /// </summary>
    public void ButtonActionClose()
    {
		csBGMManager.PlayEffect("Sound_0_01_button1");
        if (mSellPopup.activeSelf || mHeroStrongAskPopup.activeSelf || mHeroStrongPopup.gameObject.activeSelf)
        {
            mSellPopup.SetActive(false);
			mHeroStrongAskPopup.SetActive(false);
            mHeroStrongPopup.ButtonActionClose();
        }
        else if (mStatusOpenObj.activeSelf == true)
        {
            mStatusOpen.ButtonActionClose();
        }
        else
        {
            if (mAgoType == "Buy")
            {
                mMainController.mPopupController.HeroBuyPopupCreate();
            }
            else if (mAgoType == "Black")
            {
                mMainController.ButtonActionBlackMarket();
            }
            else
            {
                mMainController.mPopupState = false;
            }
            Destroy(this.gameObject);
        }

    }

	/// <summary>
	/// Checks that an upgrade can go ahead and opens the confirm popup. The price is parsed back
	/// from the gold or gem label that ShowHeroBookInfo wrote, so ShowHeroBookInfo must have run
	/// for this hero. In both class branches this replaces the GradePrice read first.
	/// </summary>
	public void ButtonActionHeroStrong()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

        string mChoiceKey = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex, "Key");

        int mGetGoldValue = int.Parse(csPlayerInfoManager.GetInstance().GetXmlData("Hero", mChoiceKey, "GradePrice"));

        string mClass = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mChoiceKey, "Class");
        string mStrongCash = "Gold";

        if (mClass != "SS")
		{
			mGetGoldValue = int.Parse(mHeroStrongGoldPriceLabel.text);
			mStrongCash = "Gold";
		}
		else
		{
			mGetGoldValue = int.Parse(mHeroStrongGemPriceLabel.text);
			mStrongCash = "Gem";
		}

        // The currency held is read from "CurrentGold" or "CurrentGem". If the player has the
        // currency but too few cards, no popup and no message appear.
        int mGetHave = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Current" + mStrongCash));
		if (mGetHave >= mGetGoldValue)
        {
			int mCurrentGradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex, "HeroUpGradeCount"));
			int mCurrentHeroCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex, "HeroCount"));
			
			int mMaxHeroCount = 0;
			
			// Same card requirement as ShowHeroBookInfo: grade + 1 below grade 9, otherwise the
			// HONOR or flat-10 rule.
			if(mCurrentGradeCount < 9)
			{
				mMaxHeroCount = mCurrentGradeCount + 1;
			}
			else
			{
				string mBuyPriceType = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mChoiceKey, "BuyPriceType");
				if(mBuyPriceType == "HONOR")
				{
					mMaxHeroCount = 9;
					mMaxHeroCount += (mCurrentGradeCount - 8) * 5;
				}
				else
				{
					mMaxHeroCount = 10;
				}
			}
			
			if(mCurrentHeroCount >= mMaxHeroCount)
			{
				mHeroStrongAskPopup.SetActive(true);
			}
        }
        else
        {
            if (mStrongCash == "Gold")
            {
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_121"));
            }
            else if (mStrongCash == "Gem")
            {
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
            }
            
        }
		
	}
	
	public void ButtonActionHeroStrongAskNo()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		
		mHeroStrongAskPopup.SetActive(false);
	}
	
	/// <summary>
	/// Performs the upgrade. It spends the shown price, places the level-up effect, and shows the
	/// result popup. It then raises HeroUpGradeCount by one and removes the cards that step needed.
	/// Afterwards the stored current HP is refreshed and the panel, hero list and currency display
	/// are redrawn.
	/// </summary>
	public void ButtonActionHeroStrongAskYes()
	{
		csBGMManager.PlayEffect("Sound_0_11_hero_add");
        mHeroStrongAskPopup.SetActive(false);

        string mChoiceKey = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex, "Key");

        int mGetGoldValue = int.Parse(csPlayerInfoManager.GetInstance().GetXmlData("Hero", mChoiceKey, "GradePrice"));

        string mClass = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mChoiceKey, "Class");

        string mStrongCash = "Gold";

        if (mClass != "SS")
        {
            mGetGoldValue = int.Parse(mHeroStrongGoldPriceLabel.text);
            mStrongCash = "Gold";
        }
        else
        {
            mGetGoldValue = int.Parse(mHeroStrongGemPriceLabel.text);
            mStrongCash = "Gem";
        }

        csCashItemInfoManager.GetInstance().SubItemCount("Current" + mStrongCash, mGetGoldValue.ToString(), false);

		GameObject mLevelUpObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup", string.Empty);
        mLevelUpObj.transform.position = mLevelUpPos.position;


		
        int mChangeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex, "HeroUpGradeCount"));
        int mCardCountChange = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex, "HeroCount"));
		
		// The result popup receives the grade before the increment.
		mHeroStrongPopup.ShowHeroStrongValue(mIndex, mChangeCount);
		mChangeCount++;
		
		// mChangeCount now holds the new grade, so the cards removed equal the requirement at the
		// old grade. Reaching grade 4 removes 4. An HONOR hero going from grade 10 to 11 removes 9
		// + (11 - 1 - 8) * 5 = 19.
		if(mChangeCount <= 9)
		{
			mCardCountChange -= mChangeCount;
		}
		else
		{
			string mBuyPriceType = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mChoiceKey, "BuyPriceType");
			if(mBuyPriceType == "HONOR")
			{
				mCardCountChange -= 9 + ((mChangeCount - 1 - 8) * 5);
			}
			else
			{
				mCardCountChange -= 10;
			}
		}
		
        csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "HeroUpGradeCount", mChangeCount.ToString());
        csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "HeroCount", mCardCountChange.ToString());

        // Runs before ShowHeroBookInfo redraws, using mHeroKey from the earlier display, which
        // names this same hero.
        StrongCurrentHpUp();
        ShowHeroBookInfo(mIndex);

        mMainController. mHeroButtonController.RefreshList(false);
        mMainController.RefreshCharge();
	}


    /// <summary>
    /// Recomputes the hero's HP at its current level and grade and stores it as "Hp_N" under
    /// "CurrentHp_" plus mHeroKey. As in ShowHeroBookInfo, the grade bonus is 10% per grade of the
    /// max-level HP, rounded up. The stored value must already exist in "Hp_N" form, since it is
    /// parsed before being replaced.
    /// </summary>
    private void StrongCurrentHpUp()
    {
        Dictionary<string, string> mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex);
        Dictionary<string, string> mKeyInfo = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo["Key"]);

        string mSaveInfo = csPlayerSecure.GetInstance().GetString("CurrentHp_" + mHeroKey);
        mSaveInfo = mSaveInfo.Replace("Hp_", string.Empty);

        int mGetSaveValue = int.Parse(mSaveInfo);


        float mGetHeroUpItemCount = float.Parse(mHeroInfo["HeroUpGradeCount"]);


        // max
        int mMaxHp = int.Parse(mKeyInfo["MaxHp"]);
        int mPlusLevelTable = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + mKeyInfo["Class"] + "_MaxLevelPlus"));

        float mLevelAddUpGrade = float.Parse(mKeyInfo["MaxLevel"]);
        mLevelAddUpGrade += mPlusLevelTable;
        mLevelAddUpGrade--;
        mLevelAddUpGrade *= 0.1f;

        int mMaxHpUpGrade = MultiplicationInfo(mMaxHp, mLevelAddUpGrade);

        // level up
        float mLevelAdd = float.Parse(mHeroInfo["Level"]);
        mLevelAdd--;
        mLevelAdd *= 0.1f;

        mGetHeroUpItemCount *= 0.1f;
 
        mMaxHpUpGrade = UpGradeValue(mMaxHpUpGrade, mGetHeroUpItemCount);

        // At level 1 the factor is 0 and base HP is kept. Base 100 at level 11 with no grades
        // stores Hp_200.
        if (mLevelAdd > 0)
        {
            mMaxHp = MultiplicationInfo(mMaxHp, mLevelAdd);
        }

        mMaxHp += mMaxHpUpGrade;

        csPlayerSecure.GetInstance().SetString("CurrentHp_" + mHeroKey, "Hp_" + mMaxHp.ToString());


    }

    /// <summary>
    /// Only opens the confirm popup; selling happens in ButtonActionSellPopupYes.
    /// </summary>
    public void ButtonActionSell()
    {
		csBGMManager.PlayEffect("Sound_0_01_button1");
        mSellPopup.SetActive(true);
    }

    /// <summary>
    /// Selling clears the MaxGradeState flag for this key, adds SellPrice to CurrentHonor, removes
    /// the hero and refreshes the list. Both ButtonActionClose calls are needed: the first only
    /// hides the still-open sell popup, and the second closes and destroys the panel.
    /// </summary>
    public void ButtonActionSellPopupYes()
    {
		csBGMManager.PlayEffect("Sound_0_01_button1");
        string mChoiceKey = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex, "Key");

        csPlayerSecure.GetInstance().SetString(mChoiceKey + "_MaxGradeState", "N");

        string mGetSellValue = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mChoiceKey, "SellPrice");
        csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", mGetSellValue, false);

        mMainController.RefreshCharge();

        csPlayerInfoManager.GetInstance().SellHero(mIndex);

        mMainController.mHeroButtonController.RefreshList(false);


        ButtonActionClose();
        ButtonActionClose();
    }

    public void ButtonActionSellPopupNo()
    {
		csBGMManager.PlayEffect("Sound_0_01_button1");
        mSellPopup.SetActive(false);
    }

    /// <summary>
    /// Toggles the lock for any hero except Hero_30. Locking turns on the sell cover and marker,
    /// and unlocking removes them. The new state is written into the dictionary returned by
    /// GetHeroInfo and also saved with SetHeroInfo.
    /// </summary>
    public void ButtonActionLock()
    {
        if (mHeroKey != "Hero_30")
        {
            string mLockState = "Lock";
            string mLockMessage = string.Empty;

            Dictionary<string, string> mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex);
            bool mLockValue = false;
            if (mHeroInfo.ContainsKey("HeroLockState"))
            {
                if (mHeroInfo["HeroLockState"] == "Lock")
                {
                    mLockValue = true;
                }
                else
                {
                    mLockValue = false;
                }
            }

            if (mLockValue)
            {
                mSellCoverObj.SetActive(false);
                mLockObj.SetActive(false);

                mHeroInfo["HeroLockState"] = "UnLock";


                mLockState = "UnLock";

                mLockMessage = LO.UILabelString("Text_1_410");
            }
            else
            {
                mSellCoverObj.SetActive(true);
                mLockObj.SetActive(true);

                mHeroInfo["HeroLockState"] = "Lock";

                mLockMessage = LO.UILabelString("Text_1_411");
            }

            mMainController.ShowSysMessage(mLockMessage);

            csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "HeroLockState", mLockState);
        }
        
    }

    /// <summary>
    /// Moves the hero into the house list while it has room. The limit comes from the saved
    /// "HousePopupCount" in "Count_N" form, or 3 when nothing is saved. The hero entry and its
    /// table Class and ImageIndex are copied into a new dictionary, with HeroLockState defaulting
    /// to "UnLock". The hero is then removed from the owned list with SellHero, without the honor
    /// payout of ButtonActionSellPopupYes.
    /// </summary>
    public void ButtonActionHeroToHousePopup()
    {
        string mHousePopupCount = csPlayerSecure.GetInstance().GetString("HousePopupCount");
        mHousePopupCount = mHousePopupCount.Replace("Count_", string.Empty);

        if (mHousePopupCount == string.Empty)
        {
            mHousePopupCount = "3";
        }

        int mHousePopupValue = int.Parse(mHousePopupCount);
        int mNowHousePopupCount = csPlayerInfoManager.GetInstance().GetHousePopupCount();

        // When the house list is already at the limit, only a message is shown and nothing moves.
        if (mNowHousePopupCount < mHousePopupValue)
        {
            Dictionary<string, string> mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex);
            Dictionary<string, string> mKeyInfo = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroKey);

            Dictionary<string, string> mPopupData = new Dictionary<string, string>();
            mPopupData.Add("Key", mHeroInfo["Key"]);
            mPopupData.Add("Level", mHeroInfo["Level"]);
            mPopupData.Add("HeroCount", mHeroInfo["HeroCount"]);
            mPopupData.Add("HeroUpGradeCount", mHeroInfo["HeroUpGradeCount"]);
            mPopupData.Add("Class", mKeyInfo["Class"]);
            mPopupData.Add("ImageIndex", mKeyInfo["ImageIndex"]);
            mPopupData.Add("DieTimeAddCount", mHeroInfo["DieTimeAddCount"]);

            if (mHeroInfo.ContainsKey("StatusCount"))
            {
                mPopupData.Add("StatusCount", mHeroInfo["StatusCount"]);
                mPopupData.Add("StatusHp", mHeroInfo["StatusHp"]);
                mPopupData.Add("StatusGold", mHeroInfo["StatusGold"]);
                mPopupData.Add("StatusAtk", mHeroInfo["StatusAtk"]);
                mPopupData.Add("StatusCri", mHeroInfo["StatusCri"]);
            }

            if (mHeroInfo.ContainsKey("HeroLockState"))
            {
                mPopupData.Add("HeroLockState", mHeroInfo["HeroLockState"]);
            }
            else
            {
                mPopupData.Add("HeroLockState", "UnLock");
            }

            csPlayerInfoManager.GetInstance().AddHousePopupInfoDic(mPopupData);
            
            csPlayerInfoManager.GetInstance().SellHero(mIndex);
			
            mMainController.mHeroButtonController.RefreshList(false);
            ButtonActionClose();
            
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"));
        }
    }

	/// <summary>
	/// Opens the status panel for the hero at mIndex. ShowHeroBookInfo has already handed
	/// mStatusOpen the main controller.
	/// </summary>
	public void ButtonActionStatusOpen()
	{
		mStatusOpen.ShowStatus(mIndex);
	}



}
