/*
 * Runs a hero shop panel with up to five slots whose heroes are rerolled on a timed cycle of
 * mMaxTime seconds, and handles buying heroes, buying extra slots and paying for an early reroll
 * with in-game currencies. Listener receives tags from UI buttons and from the csSlotBuyPopup
 * confirmation panel it spawns, and its purchase branches deduct currency, update hero ownership
 * or slot counts, then refresh the display. ShowHeroBuy is the central refresh: it updates
 * currency labels, runs TimeRefresh (which may call TimeReset and reroll), runs ListReset to open
 * or close slots, then fills each slot from hero XML data and records the slot's hero key in
 * mListHeroXmlIndex. Slot contents, purchase flags and timer values persist as csPlayerSecure
 * strings with prefixes such as Count_, Index_ and Time_ that are stripped before parsing, and
 * timer values are also sent through csGameInfoController.SetPlayerSecureData.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroBuyController : csEventReceiver
{

	/// <summary>
	/// The per-slot UI lists are indexed by shop slot, and ListReset touches indices 0 to 4 of
	/// mOpenList, mCloseList, mCompleteObj, mBuyPriceLabel, mBuyTypeSprite and mBuyButtonList, so
	/// each of those needs at least five entries.
	/// </summary>
	public List<GameObject> mOpenList = new List<GameObject>();
	public List<GameObject> mCloseList = new List<GameObject>();

	public List<UISprite> mHeroSprite = new List<UISprite>();
	public List<UILabel> mClassLabel = new List<UILabel>();
	public List<UILabel> mNameLabel = new List<UILabel>();

	public List<UILabel> mBuyPriceLabel = new List<UILabel>();
	public List<UISprite> mBuyTypeSprite = new List<UISprite>();

	public List<GameObject> mCompleteObj = new List<GameObject>();
	public List<UIButton> mBuyButtonList = new List<UIButton>();

	/// <summary>
	/// Hero XML keys such as Hero_07, in slot order, rebuilt by ShowHeroBuy. Listener uses the slot
	/// number from RESULT as an index here, so this list must be filled before HeroBuyYes or
	/// ShowInfo arrive.
	/// </summary>
	private List<string> mListHeroXmlIndex = new List<string>();

	public List<GameObject> mBuyObjList = new List<GameObject>();
	public List<GameObject> mBuyHalfObjList = new List<GameObject>();
	public List<UILabel> mBuyHalfPriceLabel = new List<UILabel>();
	public List<UILabel> mBuyHalfDownPriceLabel = new List<UILabel>();

	/// <summary>
	/// Two labels that show the gem price of the next extra slot; RefreshSlotBuyPrice writes
	/// entries 0 and 1.
	/// </summary>
	public List<UILabel> mSlotBuyPriceLabel = new List<UILabel>();

	/// <summary>
	/// Length of one reroll cycle in the seconds counted by IngTimer. 1800 is shown by
	/// TimeLabelSetting as 00:30:00.
	/// </summary>
	private int mMaxTime = 1800;
	private bool mCloseState = true;
	/// <summary>
	/// Slot chosen before the purchase popup opens. It is -1 when none is pending and goes back to
	/// -1 after HeroBuyYes or HeroBuyNo.
	/// </summary>
	private int mHeroBuyIndex = -1;

	public GameObject mTutorial_6_Obj = null;
	public GameObject mTutorial_7_Obj = null;

	public Animator mPanelAnim = null;
	public csMainGameController mMainController = null;

	public UILabel mNoticeLabel = null;

	public GameObject mGetHeroPopup = null;

	public UILabel mBuyClassLabel = null;
	public UISprite mBuyHeroSprite = null;
	public UILabel mBuyNameLabel = null;

	public UILabel mBuyHeroCountLabel = null;
	public UISlider mbuyHeroCountProgress = null;

	public UILabel mMaxHeroCountLabel = null;
	public UISlider mMaxHeroCountProgress = null;

	/// <summary>
	/// Selects which slider ProgressUp animates: false for mbuyHeroCountProgress, true for
	/// mMaxHeroCountProgress once the copy count reaches the grade's requirement.
	/// </summary>
	private bool mProgressState = false;
	/// <summary>
	/// Start and target fractions for the copy-count slider animation. HeroBuyYes sets them before
	/// calling ProgressUp.
	/// </summary>
	private float mAgoValue = 0;
	private float mCurrentValue = 0;

	public UILabel mTimeLabel = null;
	public UILabel mGemLabel = null;
	public UILabel mHonorLabel = null;
	public UILabel mRainbowLabel = null;

	/// <summary>
	/// Seconds elapsed in the current cycle, persisted as HeroBuyIngTime. mEndTime is the
	/// server-time end of the cycle, or 0 while it has not been set from server time.
	/// </summary>
	private int mIngTime = 0;
	private int mEndTime = 0;

	/// <summary>
	/// Set by TimeReset so the next ListReset rerolls every open slot; ListReset clears it
	/// afterwards.
	/// </summary>
	private bool mResetHeroSlot = false;

	private int mBuyIndex = 0;

	/// <summary>
	/// Record where the pending hero was found: mHouseHero for HouseHaveHeroState, mPopupHero for
	/// HousePopupHaveHeroState, and neither for HaveHeroState. They choose the matching getter and
	/// setter when a copy is added.
	/// </summary>
	private bool mHouseHero = false;
	private bool mPopupHero = false;

	/// <summary>
	/// Recomputes the slot price labels every time the panel becomes active.
	/// </summary>
	void OnEnable()
	{
		RefreshSlotBuyPrice();
	}

	/// <summary>
	/// Prefixes a grade letter with an NGUI color tag for its label. Any other value is returned
	/// unchanged.
	/// </summary>
	private	string	ConverterClass(string _class)
	{
		if(_class == "C")
		{
			_class = "[E5C795FF]C";
		}
		else if(_class == "B")
		{
			_class = "[21BFFAFF]B";
		}
		else if(_class == "A")
		{
			_class = "[FA4826FF]A";
		}
		else if(_class == "S")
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
	/// The extra slot costs 20 while the stored slot count is 3, which is also the default when
	/// HeroBuySlotCount is empty, and 50 for any other count. This matches the price charged in the
	/// ButtonActionYes branch.
	/// </summary>
	private void RefreshSlotBuyPrice()
	{
		int price = 20;
		string count = csPlayerSecure.GetInstance().GetString("HeroBuySlotCount");
		count = count.Replace("Count_", string.Empty);
		if(count == string.Empty)
		{
			count = "3";
		}

		int c = int.Parse(count);

		if(c != 3)
		{
			price = 50;
		}

		mSlotBuyPriceLabel[0].text = price.ToString();
		mSlotBuyPriceLabel[1].text = price.ToString();
	}

	/// <summary>
	/// Copies the three currency counts into this panel's labels. mMainController.RefreshCharge
	/// updates the main screen separately, so purchases call both.
	/// </summary>
	private void RefreshCharge()
	{
		mGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
		mHonorLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");
		mRainbowLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentRainBow");
	}

	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		// A slot's buy button: remember the slot from RESULT and open the confirmation panel,
		// passing the HeroBuyYes and HeroBuyNo tags that this method handles further down.
		if(_tag == "ButtonActionListener")
		{
			mHeroBuyIndex = int.Parse(_info["RESULT"]);

			GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);

			// Parent to the center anchor first, then reset position and scale so the new panel
			// sits in the middle at its normal size.
			obj.transform.parent = mMainController.mAnchor_Center;
			obj.transform.position = Vector3.zero;
			obj.transform.localScale = new Vector3(1f, 1f, 1f);

			obj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_366"), "HeroBuyYes", "HeroBuyNo", false);

			mMainController.mPopupController.mSlotBuyPopup = obj.GetComponent<csSlotBuyPopup>();
		}
		else if(_tag == "HeroBuyYes")
		{
			// Confirmed purchase: decide whether this is a new hero or another copy of a hero
			// already owned, check the balance, and apply the purchase.
			mHouseHero = false;
			mPopupHero = false;

			// Current hero total. It selects which OpenHeroButtonSlot flag is read and caps new
			// heroes at 12.
			int allCount = csPlayerInfoManager.GetInstance().GetHeroCount();

			// Y once this slot's hero has been bought in the current cycle; a sold slot takes no
			// further purchase until it is rerolled.
			string buyState = csPlayerSecure.GetInstance().GetString("CharacterBuyIndex_" + mHeroBuyIndex.ToString());

			string heroIndex = mListHeroXmlIndex[mHeroBuyIndex];

			Dictionary<string, string> info = csPlayerInfoManager.GetInstance().GetXmlData("Hero", heroIndex);

			// Ownership is searched in three stores in turn. The first non-negative index wins,
			// and the flags record which store it came from.
			int havingIndex = csPlayerInfoManager.GetInstance().HaveHeroState(heroIndex);

			if(havingIndex == -1)
			{
				havingIndex = csPlayerInfoManager.GetInstance().HouseHaveHeroState(heroIndex);
				if(havingIndex != -1)
				{
					mHouseHero = true;
				}
				else
				{
					havingIndex = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState(heroIndex);
					if(havingIndex != -1)
						mPopupHero = true;
				}
			}

			bool priceCheck = false;

			// BuyPriceType is mapped to the currency item suffix (HONOR to Honor, ZEM to Gem,
			// RainBow to RainBow), which is read as CurrentHonor, CurrentGem or CurrentRainBow.
			string priceType = info["BuyPriceType"];
			int price = int.Parse(info["BuyPrice"]);

			string pType = string.Empty;

			if(priceType == "HONOR")
			{
				pType = "Honor";
			}
			else if(priceType == "ZEM")
			{
				pType = "Gem";
			}
			else if(priceType == "RainBow")
			{
				pType = "RainBow";
			}

			int playerDia = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Current" + pType));

			// An owned hero costs half, using integer division: a price of 25 becomes 12. This
			// halved value is also the amount deducted below.
			if(havingIndex == -1)
			{
				if(playerDia >= price)
				{
					priceCheck = true;
				}
			}
			else
			{
				price = price / 2;
				if(playerDia >= price)
				{
					priceCheck = true;
				}
			}

			// A short balance shows the message for its currency here, before the slot checks
			// below.
			if(!priceCheck)
			{
				if(pType == "Honor")
				{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"));
				}
				else if(pType == "Gem")
				{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
				}
				else if(pType == "RainBow")
				{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_371"));
				}
			}

			// A new hero can only be added when the flag for the current hero count is Y and fewer
			// than 12 heroes are held. Otherwise the else branch sells copies of owned heroes
			// only.
			string buyOpenState = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + allCount.ToString());

			if(buyOpenState == "Y" && allCount < 12)
			{
				if(buyState != "Y")
				{
					if(priceCheck == true)
					{

						csBGMManager.PlayEffect("Sound_0_02_boxopen");

						// Both progress sliders are hidden first; only the one that matches the
						// outcome is shown again.
						mMaxHeroCountProgress.gameObject.SetActive(false);
						mbuyHeroCountProgress.gameObject.SetActive(false);

						if(havingIndex == -1)
						{
							if(allCount < 12)
							{
								csCashItemInfoManager.GetInstance().SubItemCount("Current" + pType, price.ToString(), false);
								mMainController.RefreshCharge();
								RefreshCharge();

								// Record for a new level 1 hero. The die timer and current HP are
								// stored separately in csPlayerSecure, under keys that include the
								// hero key.
								Dictionary<string, string> data = new Dictionary<string, string>();

								data.Add("Key", heroIndex);
								data.Add("Level", "1");
								data.Add("BattleState", "Ready");
								data.Add("CurrentDieTimeIng", "0");
								csPlayerSecure.GetInstance().SetString("DieTimeIng_" + heroIndex, "Time_0");
								data.Add("DieServerTime", "0");
								data.Add("AttackType", info["AttackType"]);
								data.Add("AttackCount", info["AttackCount"]);

								data.Add("HeroLockState", "UnLock");

								// AttackType chooses the animation trigger and base prefab. Short
								// and Sturn use Attack and Spear uses Degger, all three with
								// Character_Base; Gold uses Attack with CharacterGold_Base. Long
								// uses Arrow and Magic uses Magic, both with CharacterArrow_Base,
								// and any other type gets that prefab with no AttackTriger entry.
								if(info["AttackType"] == "Short" || info["AttackType"] == "Sturn" || info["AttackType"] == "Spear")
								{
									if(info["AttackType"] == "Short" || info["AttackType"] == "Sturn")
									{
										data.Add("AttackTriger", "Attack");
									}
									else if(info["AttackType"] == "Spear")
									{
										data.Add("AttackTriger", "Degger");
									}
									
									data.Add("HeroObjName", "char/Character_Base");
								}
								else if(info["AttackType"] == "Gold")
								{
									data.Add("AttackTriger", "Attack");
									
									data.Add("HeroObjName", "char/CharacterGold_Base");
								}
								else
								{
									if(info["AttackType"] == "Long")
									{
										data.Add("AttackTriger", "Arrow");
									}
									else if(info["AttackType"] == "Magic")
									{
										data.Add("AttackTriger", "Magic");
									}
									
									
									data.Add("HeroObjName", "char/CharacterArrow_Base");
								}
								
								csPlayerSecure.GetInstance().SetString("CurrentHp_" + heroIndex, "Hp_" + info["MaxHp"]);
								data.Add("DieTimeAddCount", "0");
								data.Add("CurrentDieTime", info["DieTime"]);
								
								data.Add("HeroCount", "0");
								data.Add("HeroUpGradeCount", "0");

								// Mark the slot as sold in the UI and persist CharacterBuyIndex,
								// so ShowHeroBuy still shows it as complete after a refresh.
								mCompleteObj[mHeroBuyIndex].SetActive(true);
								mBuyPriceLabel[mHeroBuyIndex].gameObject.SetActive(false);
								mBuyTypeSprite[mHeroBuyIndex].gameObject.SetActive(false);
								mBuyButtonList[mHeroBuyIndex].enabled = false;
								csPlayerSecure.GetInstance().SetString("CharacterBuyIndex_" + mHeroBuyIndex.ToString(), "Y");

								data.Add("Class", info["Class"]);

								csPlayerInfoManager.GetInstance().AddHeroInfoDic(data);

								// Reward popup with grade, icon and name. An empty language
								// setting falls back to kr when choosing the Name_ column.
								mGetHeroPopup.SetActive(true);
								mBuyClassLabel.text = ConverterClass(info["Class"]);
								mBuyHeroSprite.spriteName = info["Icon"];
								string lan = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
								if(lan == string.Empty)
								{
									lan = "kr";
								}
								mBuyNameLabel.text = info["Name_" + lan] + LO.UILabelString("Text_1_131");

								// A new hero starts the copy bar at 0 of 1.
								mbuyHeroCountProgress.gameObject.SetActive(true);
								mBuyHeroCountLabel.text = "0 / 1";
								mbuyHeroCountProgress.value = 0;

								// ShowHeroBuy rebuilds every slot, so other slots offering the
								// same hero now show the half price.
								ShowHeroBuy();
							}
							else
							{
								mMainController.ShowSysMessage(LO.UILabelString("Text_1_132"));
							}
						}
						else
						{
							// Owned hero: buy one more copy toward grade upgrades, using counts
							// read from whichever store holds the hero.
							int buyCount = 0;
							int gradeCount = 0;

							if(mHouseHero)
							{
								buyCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(havingIndex, "HeroCount"));
								gradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(havingIndex, "HeroUpGradeCount"));
							}
							else if(mPopupHero)
							{
								buyCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(havingIndex, "HeroCount"));
								gradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(havingIndex, "HeroUpGradeCount"));
							}
							else
							{
								buyCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(havingIndex, "HeroCount"));
								gradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(havingIndex, "HeroUpGradeCount"));
							}


							// heroMax is the total number of copies still needed to go from the
							// current grade to GradeMax. Grade i needs i + 1 copies below 9, and
							// from 9 it needs 9 + (i - 8) * 5 for HONOR heroes or 10 otherwise.
							// With gradeCount 0 and GradeMax 3 it is 1 + 2 + 3 = 6.
							int gradeMax = int.Parse(info["GradeMax"]);

							int heroMax = 0;

							for(int i = gradeCount; i < gradeMax; i ++)
							{
								if(i < 9)
								{
									heroMax += i + 1;
								}
								else
								{
									if(info["BuyPriceType"] == "HONOR")
									{
										heroMax += 9 + ((i - 8) * 5);
									}
									else
									{
										heroMax += 10;
									}
								}
							}

							// A copy is sold only while the stored count is below heroMax.
							// Otherwise Text_1_258 is shown and nothing is charged.
							if(heroMax > buyCount)
							{
								csCashItemInfoManager.GetInstance().SubItemCount("Current" + pType, price.ToString(), false);

								buyCount += 1;

								if(mHouseHero)
								{
									csPlayerInfoManager.GetInstance().SetHouseHeroInfo(havingIndex, "HeroCount", buyCount.ToString());
								}
								else if(mPopupHero)
								{
									csPlayerInfoManager.GetInstance().SetHousePopupInfo(havingIndex, "HeroCount", buyCount.ToString());
								}
								else
								{
									csPlayerInfoManager.GetInstance().SetHeroInfo(havingIndex, "HeroCount", buyCount.ToString());
								}

								// Reaching heroMax sets the _MaxGradeState flag for this hero key.
								if(buyCount == heroMax)
								{
									csPlayerSecure.GetInstance().SetString(heroIndex + "_MaxGradeState", "Y");
								}

								mCompleteObj[mHeroBuyIndex].SetActive(true);
								mBuyPriceLabel[mHeroBuyIndex].gameObject.SetActive(false);
								mBuyTypeSprite[mHeroBuyIndex].gameObject.SetActive(false);
								mBuyHalfObjList[mHeroBuyIndex].gameObject.SetActive(false);
								mBuyButtonList[mHeroBuyIndex].enabled = false;
								csPlayerSecure.GetInstance().SetString("CharacterBuyIndex_" + mHeroBuyIndex.ToString(), "Y");
								mGetHeroPopup.SetActive(true);
								mBuyClassLabel.text = ConverterClass(info["Class"]);
								mBuyHeroSprite.spriteName = info["Icon"];
								string lan = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
								if(lan == string.Empty)
								{
									lan = "kr";
								}
								mBuyNameLabel.text = info["Name_" + lan] + LO.UILabelString("Text_1_131");

								// max is the copy requirement of the current grade alone, which is
								// the first term of the heroMax sum. gradeCount 2 gives 3, while
								// gradeCount 10 gives 9 + 2 * 5 = 19 for HONOR or 10 otherwise.
								int max = gradeCount + 1;

								if(gradeCount > 8)
								{
									string key = info["BuyPriceType"];
									
									if(key == "HONOR")
									{
										max = 9;
										max += (gradeCount - 8) * 5;
									}
									else
									{
										max = 10;
									}
								}

								// The bar animates from the count before this purchase to the
								// count after it: buyCount 2 with max 3 goes from 0.33 to 0.67.
								mAgoValue = (float)(buyCount - 1) / (float)max;
								mCurrentValue = (float)(buyCount) / (float)max;

								// Below the requirement the normal bar is used. At or above it the
								// max bar is shown, and mProgressState makes ProgressUp animate
								// that one.
								if(buyCount < max)
								{
									mProgressState = false;
									mbuyHeroCountProgress.gameObject.SetActive(true);
									mBuyHeroCountLabel.text = buyCount + "/" + max.ToString();
									mbuyHeroCountProgress.value = mAgoValue;
								}
								else
								{
									mProgressState = true;
									mMaxHeroCountProgress.gameObject.SetActive(true);
									mMaxHeroCountLabel.text = buyCount + "/" + max.ToString();
									mMaxHeroCountProgress.value = mAgoValue;
								}

								ProgressUp();

								RefreshCharge();
								mMainController.RefreshCharge();
							}
							else
							{
								mMainController.ShowSysMessage(LO.UILabelString("Text_1_258"));
							}
						}
					}
					else
					{
						if(priceType == "HONOR")
						{
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"));
						}
						else if(priceType == "ZEM")
						{
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
						}
						else if(priceType == "RainBow")
						{
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_371"));
						}
					}
				}
			}
			else
			{
				// When the new-hero gate is closed, only heroes already owned can be bought, and
				// an unowned hero shows Text_1_133. A short balance has already shown its message
				// above.
				if(buyState != "Y" && priceCheck == true)
				{

					csBGMManager.PlayEffect("Sound_0_02_boxopen");

					mMaxHeroCountProgress.gameObject.SetActive(false);
					mbuyHeroCountProgress.gameObject.SetActive(false);

					if(havingIndex != -1)
					{
						// Same copy purchase as in the branch above, with the same heroMax and max
						// calculations.
						int buyCount = 0;
						int gradeCount = 0;

						if(mHouseHero)
						{
							buyCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(havingIndex, "HeroCount"));
							gradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(havingIndex, "HeroUpGradeCount"));
						}
						else if(mPopupHero)
						{
							buyCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(havingIndex, "HeroCount"));
							gradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(havingIndex, "HeroUpGradeCount"));
						}
						else
						{
							buyCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(havingIndex, "HeroCount"));
							gradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(havingIndex, "HeroUpGradeCount"));
						}

						int gradeMax = int.Parse(info["GradeMax"]);
						
						int heroMax = 0;
						
						for(int i = gradeCount; i < gradeMax; i ++)
						{
							if(i < 9)
							{
								heroMax += i + 1;
							}
							else
							{
								if(info["BuyPriceType"] == "HONOR")
								{
									heroMax += 9 + ((i - 8) * 5);
								}
								else
								{
									heroMax += 10;
								}
							}
						}
						
						if(heroMax > buyCount)
						{
							csCashItemInfoManager.GetInstance().SubItemCount("Current" + pType, price.ToString(), false);

							buyCount += 1;
							
							if(mHouseHero)
							{
								csPlayerInfoManager.GetInstance().SetHouseHeroInfo(havingIndex, "HeroCount", buyCount.ToString());
							}
							else if(mPopupHero)
							{
								csPlayerInfoManager.GetInstance().SetHousePopupInfo(havingIndex, "HeroCount", buyCount.ToString());
							}
							else
							{
								csPlayerInfoManager.GetInstance().SetHeroInfo(havingIndex, "HeroCount", buyCount.ToString());
							}
							
							mMainController.RefreshCharge();
							RefreshCharge();
							
							mCompleteObj[mHeroBuyIndex].SetActive(true);
							mBuyPriceLabel[mHeroBuyIndex].gameObject.SetActive(false);
							mBuyTypeSprite[mHeroBuyIndex].gameObject.SetActive(false);
							mBuyHalfObjList[mHeroBuyIndex].gameObject.SetActive(false);
							mBuyButtonList[mHeroBuyIndex].enabled = false;
							csPlayerSecure.GetInstance().SetString("CharacterBuyIndex_" + mHeroBuyIndex.ToString(), "Y");
							mGetHeroPopup.SetActive(true);
							mBuyClassLabel.text = ConverterClass(info["Class"]);
							mBuyHeroSprite.spriteName = info["Icon"];
							string lan = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
							if(lan == string.Empty)
							{
								lan = "kr";
							}
							mBuyNameLabel.text = info["Name_" + lan] + LO.UILabelString("Text_1_131");

							
							int max = gradeCount + 1;

							if(gradeCount > 8)
							{
								string key = info["BuyPriceType"];
								
								if(key == "HONOR")
								{
									max = 9;
									max += (gradeCount - 8) * 5;
								}
								else
								{
									max = 10;
								}
							}
							
							mAgoValue = (float)(buyCount - 1) / (float)max;
							mCurrentValue = (float)(buyCount) / (float)max;
							
							if(buyCount < max)
							{
								mProgressState = false;
								mbuyHeroCountProgress.gameObject.SetActive(true);
								mBuyHeroCountLabel.text = buyCount + "/" + max.ToString();
								mbuyHeroCountProgress.value = mAgoValue;
							}
							else
							{
								mProgressState = true;
								mMaxHeroCountProgress.gameObject.SetActive(true);
								mMaxHeroCountLabel.text = buyCount + "/" + max.ToString();
								mMaxHeroCountProgress.value = mAgoValue;
							}
							
							ProgressUp();
						}
						else
						{
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_258"));
						}
					}
					else
					{
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"));
					}
				}
			}

			// Clears the pending slot whatever the outcome.
			mHeroBuyIndex = -1;
		}
		else if(_tag == "HeroBuyNo")
		{
			mHeroBuyIndex = -1;
		}
		else if(_tag == "SlotBuy")
		{
			// Extra slot request: opens the same confirmation panel with empty tags. The slot
			// purchase itself is done in the ButtonActionYes branch below.
			mBuyIndex = int.Parse(_info["RESULT"]);
			
			GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
			
			obj.transform.parent = mMainController.mAnchor_Center;
			obj.transform.position = Vector3.zero;
			obj.transform.localScale = new Vector3(1f, 1f, 1f);
			obj.GetComponent<csSlotBuyPopup>().SettingListener(this, string.Empty, string.Empty, string.Empty, false);
			mMainController.mPopupController.mSlotBuyPopup = obj.GetComponent<csSlotBuyPopup>();
		}
		else if(_tag == "ButtonActionNo")
		{

		}
		else if(_tag == "ButtonActionYes")
		{
			// Buys one more shop slot with gems at the same 20 or 50 price as RefreshSlotBuyPrice.
			// With the default count 3, c becomes 4, slot 3 is flagged open and given a random
			// hero, and the panel and price labels are refreshed.
			int playerDia = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));

			int price = 20;
			string count = csPlayerSecure.GetInstance().GetString("HeroBuySlotCount");
			count = count.Replace("Count_", string.Empty);
			if(count == string.Empty)
			{
				count = "3";
			}
			
			int c = int.Parse(count);
			
			if(c != 3)
			{
				price = 50;
			}

			if(playerDia >= price)
			{
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", price.ToString(), false);
				mMainController.RefreshCharge();
				c += 1;
				csPlayerSecure.GetInstance().SetString("HeroBuySlotCount", "Count_" + c.ToString());
				csPlayerSecure.GetInstance().SetString("HeroBuySlotOpen_" + (c - 1).ToString(), "Y");
				RefreshList(c - 1);
				ShowHeroBuy();
				RefreshSlotBuyPrice();
				mPanelAnim.SetTrigger("Reset");
			}
			else
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
			}
		}
		else if(_tag == "ShowInfo")
		{
			// Opens the info book for the slot's hero, then destroys this panel's GameObject, so
			// nothing after this may use it.
			int index = int.Parse(_info["RESULT"]);

			string heroIndex = mListHeroXmlIndex[index];

			mMainController.mPopupController.HeroMaxInfoBookPopupCreate(heroIndex, "Buy");
			Destroy(gameObject);

		}
	}

	/// <summary>
	/// Moves the active slider by 5% of the total gap every 0.05 seconds through Invoke, so it
	/// reaches mCurrentValue in about 20 steps or one second. It stops at the first step that
	/// reaches or passes the target.
	/// </summary>
	private void ProgressUp()
	{
		float max = mCurrentValue - mAgoValue;

		max = max * 0.05f;

		if(!mProgressState)
		{
			mbuyHeroCountProgress.value += max;

			if(mbuyHeroCountProgress.value < mCurrentValue)
			{
				Invoke("ProgressUp", 0.05f);
			}
		}
		else
		{
			mMaxHeroCountProgress.value += max;

			if(mMaxHeroCountProgress.value < mCurrentValue)
			{
				Invoke("ProgressUp", 0.05f);
			}
		}
	}

	/// <summary>
	/// Closes the reward popup. When TutorialSate is not Y, the tutorial listener is told
	/// HeroBuySuccess first.
	/// </summary>
	public void ButtonActionBuyPopupClose()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		string tuto = csPlayerSecure.GetInstance().GetString("TutorialSate");

		if(tuto != "Y")
		{
			mMainController.mTutorialListener.Listener("HeroBuySuccess");
		}

		mGetHeroPopup.SetActive(false);
	}

	/// <summary>
	/// Rebuilds mIngTime from storage and reconciles it with the server time from
	/// csTimerCheckedUtill, where 0 means no server time is available.
	/// </summary>
	private void TimeRefresh()
	{
		string endTime = csPlayerSecure.GetInstance().GetString("HeroBuyEndTime");
		endTime = endTime.Replace("Time_", string.Empty);

		string ingTime = csPlayerSecure.GetInstance().GetString("HeroBuyIngTime");
		ingTime = ingTime.Replace("Time_", string.Empty);

		string startTime = csPlayerSecure.GetInstance().GetString("HeroBuyStartServerTime");
		startTime = startTime.Replace("Time_", string.Empty);

		if(ingTime != string.Empty)
		{
			mIngTime = int.Parse(ingTime);
		}
		else
		{
			mIngTime = 0;
		}

		int time = csTimerCheckedUtill.GetInstance().GetTime();

		// No end time stored yet: start and end are placed around now, shifted back by the seconds
		// already counted. With 100 seconds elapsed this gives start = now - 100 and end = now +
		// 1700.
		if(endTime == string.Empty || endTime == "0")
		{
			if(time != 0)
			{
				int end = time + mMaxTime;
				int start = time;

				if(mIngTime != 0)
				{
					start -= mIngTime;
					end -= mIngTime;
				}

				List<string> localKey = new List<string>();
				List<string> localValue = new List<string>();

				localKey.Add("HeroBuyStartServerTime");
				localKey.Add("HeroBuyEndTime");

				localValue.Add("Time_" + start.ToString());
				localValue.Add("Time_" + end.ToString());

				csPlayerSecure.GetInstance().SetString("HeroBuyStartServerTime", "Time_" + start.ToString());
				csPlayerSecure.GetInstance().SetString("HeroBuyEndTime", "Time_" + end.ToString());

				csGameInfoController.GetInstance().SetPlayerSecureData(localKey, localValue);
			}

			TimeLabelSetting(mMaxTime, mIngTime);
			// An elapsed count at or past mMaxTime starts a new cycle; otherwise the per-second
			// counter is scheduled.
			if(mIngTime >= mMaxTime)
			{
				TimeReset();
			}
			else
			{
				TimeLabelSetting(mMaxTime, mIngTime);
				if(!IsInvoking("IngTimer"))
				{
					Invoke("IngTimer", 1.0f);
				}
			}
		}
		else
		{
			// With an end time stored, server time decides. If the end has passed, the cycle
			// resets; otherwise any gap between server time and start beyond the counted seconds
			// is added. Example: start 1000, counted 100 and now 1500 give 400 more, so mIngTime
			// becomes 500. This branch also sets mEndTime for IngTimer.
			mEndTime = int.Parse(endTime);

			if(time != 0)
			{
				if(mEndTime <= time)
				{
					TimeReset();
				}
				else
				{
					int start = int.Parse(startTime);

					time = time - start;
					time = time - mIngTime;

					if(time > 0)
					{
						mIngTime = mIngTime + time;
					}

					if(mIngTime >= mMaxTime)
					{
						TimeReset();
					}
					else
					{
						TimeLabelSetting(mMaxTime, mIngTime);
						if(!IsInvoking("IngTimer"))
						{
							Invoke("IngTimer", 1.0f);
						}
					}
				}
			}
			else
			{
				// Without server time, the stored counter alone decides.
				if(mIngTime >= mMaxTime)
				{
					TimeReset();
				}
				else
				{
					TimeLabelSetting(mMaxTime, mIngTime);
					if(!IsInvoking("IngTimer"))
					{
						Invoke("IngTimer", 1.0f);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Runs once a second. It counts up, persists the count locally and through
	/// csGameInfoController, and ends the cycle when server time reaches mEndTime, or when the
	/// counter reaches mMaxTime if server time or mEndTime is missing.
	/// </summary>
	private void IngTimer()
	{
		mIngTime += 1;

		csPlayerSecure.GetInstance().SetString("HeroBuyIngTime", "Time_" + mIngTime.ToString());
		csGameInfoController.GetInstance().SetPlayerSecureData("HeroBuyIngTime", "Time_" + mIngTime.ToString());

		int time = csTimerCheckedUtill.GetInstance().GetTime();
		
		if(time != 0 && mEndTime != 0)
		{
			if(time >= mEndTime)
			{
				TimeReset();
			}
			else
			{
				TimeLabelSetting(mMaxTime, mIngTime);
				// IsInvoking keeps only one IngTimer pending, since TimeLabelSetting may already
				// have scheduled it.
				if(!IsInvoking("IngTimer"))
				{
					Invoke("IngTimer", 1.0f);
				}
			}
		}
		else
		{
			if(mIngTime >= mMaxTime)
			{
				TimeReset();
			}
			else
			{
				TimeLabelSetting(mMaxTime, mIngTime);
				if(!IsInvoking("IngTimer"))
				{
					Invoke("IngTimer", 1.0f);
				}
			}
		}
	}
	
	/// <summary>
	/// Shows the remaining seconds as HH:MM:SS, with an hour part of only 00 or 01. Example: max
	/// 1800 with 1795 elapsed leaves 5, shown as 00:00:05; with none elapsed it shows 00:30:00.
	/// </summary>
	private void TimeLabelSetting(int _maxTime, int _ingTime)
	{
		_maxTime = _maxTime - _ingTime;
		if(_maxTime >= 3600)
		{
			_maxTime = _maxTime - 3600;
			mTimeLabel.text = "01:";
		}
		else
		{
			mTimeLabel.text = "00:";
		}

		int min = _maxTime / 60;

		int sec = _maxTime % 60;
		
		// Two-digit padding comes from the Length checks that follow.
		string mMin = string.Format("{0:D2}",min.ToString());
		string mSec = string.Format("{0:D2}",sec.ToString());
		if(mMin.Length == 1)
		{
			mMin = "0" + mMin;
		}
		if(mSec.Length == 1)
		{
			mSec = "0" + mSec;
		}
		mTimeLabel.text += mMin + ":" + mSec;

		// Also keeps the countdown running, which is how TimeReset restarts IngTimer.
		if(!IsInvoking("IngTimer"))
		{
			Invoke("IngTimer", 1.0f);
		}
	}
	
	/// <summary>
	/// Starts a new cycle: zero the counter, set start and end from server time when it is
	/// available, persist them, and reroll the slots. Without server time both are stored as
	/// Time_0, which TimeRefresh treats as no end time.
	/// </summary>
	private void TimeReset()
	{
		// Must be set before ListReset so that call rerolls the heroes. The ListReset inside
		// ShowHeroBuy then only refreshes the slot visuals, because the flag has been cleared by
		// then.
		mResetHeroSlot = true;
		int startTime = 0;
		int endTime = 0;

		mIngTime = 0;
		mEndTime = 0;
		
		int time = csTimerCheckedUtill.GetInstance().GetTime();
		if(time != 0)
		{
			startTime = time;
			endTime = time + mMaxTime;
			mEndTime = endTime;
		}
		
		List<string> localKey = new List<string>();
		List<string> localValue = new List<string>();
		
		localKey.Add("HeroBuyStartServerTime");
		localKey.Add("HeroBuyEndTime");
		localKey.Add("HeroBuyIngTime");
		
		localValue.Add("Time_" + startTime.ToString());
		localValue.Add("Time_" + endTime.ToString());
		localValue.Add("Time_0");
		
		csPlayerSecure.GetInstance().SetString("HeroBuyStartServerTime", "Time_" + startTime.ToString());
		csPlayerSecure.GetInstance().SetString("HeroBuyEndTime", "Time_" + endTime.ToString());
		csPlayerSecure.GetInstance().SetString("HeroBuyIngTime", "Time_0");
		csGameInfoController.GetInstance().SetPlayerSecureData(localKey, localValue);
		
		TimeLabelSetting(mMaxTime, mIngTime);
		ListReset();
		// ShowHeroBuy runs TimeRefresh again. With the counter at 0 and the new end time stored,
		// it does not reset a second time.
		ShowHeroBuy();
	}
	
	/// <summary>
	/// Updates slots 0 to 4. Any slot below HeroBuySlotCount (3 by default) is flagged open; open
	/// slots are set back to a buyable state, and closed ones show their closed object.
	/// </summary>
	private void ListReset()
	{
		Debug.Log("ListReset_Start");

		for(int i = 0; i < 5; i ++)
		{
			string openState = csPlayerSecure.GetInstance().GetString("HeroBuySlotOpen_" + i.ToString());

			if(openState == string.Empty || openState == "N")
			{
				string buyCount = csPlayerSecure.GetInstance().GetString("HeroBuySlotCount");
				buyCount = buyCount.Replace("Count_", string.Empty);
				if(buyCount == string.Empty)
				{
					buyCount = "3";
				}

				int count = int.Parse(buyCount);

				if(count > i)
				{
					openState = "Y";
					csPlayerSecure.GetInstance().SetString("HeroBuySlotOpen_" + i.ToString(), "Y");
				}
			}

			if(openState == "Y")
			{
				mCompleteObj[i].SetActive(false);
				mBuyPriceLabel[i].gameObject.SetActive(true);
				mBuyTypeSprite[i].gameObject.SetActive(true);
				mBuyButtonList[i].gameObject.SetActive(true);
				mOpenList[i].SetActive(true);
				mCloseList[i].SetActive(false);
				mBuyButtonList[i].enabled = true;

				// Only right after TimeReset: clear each open slot's sold flag and roll a new
				// hero. While TutorialSate is not Y, slot 0 always gets hero 19.
				if(mResetHeroSlot)
				{
					string tutoState = csPlayerSecure.GetInstance().GetString("TutorialSate");

					if(tutoState != "Y")
					{
						mPanelAnim.SetTrigger("Reset");
						csPlayerSecure.GetInstance().SetString("CharacterBuyIndex_" + i.ToString(), "N");
						string heroIndex = "19";
						if(i != 0)
						{
							heroIndex = RandomHero();
						}
						csPlayerSecure.GetInstance().SetString("HeroBuySlotHero_" + i.ToString(), "Index_" + heroIndex);
					}
					else
					{
						mPanelAnim.SetTrigger("Reset");
						csPlayerSecure.GetInstance().SetString("CharacterBuyIndex_" + i.ToString(), "N");
						string heroIndex = RandomHero();
						csPlayerSecure.GetInstance().SetString("HeroBuySlotHero_" + i.ToString(), "Index_" + heroIndex);
					}
				}
			}
			else
			{
				mOpenList[i].SetActive(false);
				mCloseList[i].SetActive(true);
			}
		}

		if(mResetHeroSlot)
		{
			mResetHeroSlot = false;
		}
	}

	/// <summary>
	/// Opens one newly bought slot: clear its sold flag, make it buyable and roll its hero. It does
	/// nothing unless the slot's open flag is Y, which ButtonActionYes sets just before calling it.
	/// </summary>
	private void RefreshList(int _index)
	{
		string openState = csPlayerSecure.GetInstance().GetString("HeroBuySlotOpen_" + _index.ToString());

		if(openState == "Y")
		{
			csPlayerSecure.GetInstance().SetString("CharacterBuyIndex_" + _index.ToString(), "N");
			mCompleteObj[_index].SetActive(false);
			mBuyPriceLabel[_index].gameObject.SetActive(true);
			mBuyTypeSprite[_index].gameObject.SetActive(true);
			mBuyButtonList[_index].gameObject.SetActive(true);
			mOpenList[_index].SetActive(true);
			mCloseList[_index].SetActive(false);
			mBuyButtonList[_index].enabled = true;
			
			string heroRandomIndex = RandomHero();
			
			Debug.Log("ListReset_Index_" + heroRandomIndex);
			
			csPlayerSecure.GetInstance().SetString("HeroBuySlotHero_" + _index.ToString(), "Index_" + heroRandomIndex);
		}
	}
	
	/// <summary>
	/// Returns a bare hero number as a string, without the Index_ prefix or the Hero_ key format.
	/// </summary>
	private string RandomHero()
	{
		string heroIndex = string.Empty;

		heroIndex = YearHeroSetting();

		return heroIndex;
	}

	/// <summary>
	/// Picks the roll thresholds for HeroSetting from the YearSalary count (below 3000000, below
	/// 8000000, or higher) and from whether EventHeroAllBuy is Y. The event tables give the final
	/// branch a larger share, for example 16 rolls of 100 with (10, 44, 84).
	/// </summary>
	private string YearHeroSetting()
	{
		string cashYear = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");

		int year = int.Parse(cashYear);

		string className = csPlayerSecure.GetInstance().GetString("EventHeroKey");
		className = className.Replace("Hero_", string.Empty);

		string eventBuy = csPlayerSecure.GetInstance().GetString("EventHeroAllBuy");

		if(eventBuy == "Y")
		{
			if(year < 3000000)
			{
				return HeroSetting(10, 44, 84);
			}
			else if(year < 8000000)
			{
				return HeroSetting(10, 20, 50, 84);
			}
			else
			{
				return HeroSetting(10, 20, 40, 60, 84);
			}
		}
		else
		{
			if(year < 3000000)
			{
				return HeroSetting(40, 70, 99);
			}
			else if(year < 8000000)
			{
				return HeroSetting(40, 70, 85, 99);
			}
			else
			{
				return HeroSetting(39, 68, 83, 93, 98);
			}
		}
	}

	/// <summary>
	/// Rolls 0 to 99 and picks a hero number from the threshold band the roll falls in. Integer
	/// Random.Range excludes its upper bound, so the first four bands yield 1-20, 21-36, 37-47 and
	/// 48-58. An omitted _s or _ss is -1, which empties its band, so with (40, 70, 99) a roll of 99
	/// goes to the last branch.
	/// </summary>
	private string HeroSetting(int _c, int _b, int _a, int _s = -1, int _ss = -1)
	{
		string className = csPlayerSecure.GetInstance().GetString("EventHeroKey");
		className = className.Replace("Hero_", string.Empty);

		int heroIndexValue = Random.Range(0, 100);

		if(heroIndexValue < _c)
		{
			int index = Random.Range(1, 21);
			return index.ToString();
		}
		else if(heroIndexValue >= _c && heroIndexValue < _b)
		{
			int index = Random.Range(21, 37);
			return index.ToString();
		}
		else if(heroIndexValue >= _b && heroIndexValue < _a)
		{
			int index = Random.Range(37, 48);
			return index.ToString();
		}
		else if(heroIndexValue >= _a && heroIndexValue < _s)
		{
			int index = Random.Range(48, 59);
			return index.ToString();
		}
		else if(heroIndexValue >= _s && heroIndexValue < _ss)
		{
			// The fifth band draws 59 to 68 and remaps: 65 to 68 become 69 to 72, then 71 becomes
			// 73 and 72 becomes 75. The results are therefore 59-64, 69, 70, 73 or 75.
			int index = Random.Range(59, 69);
			if(index >= 65)
			{
				index += 4;
			}
			if(index == 71)
			{
				index = 73;
			}
			else if(index == 72)
			{
				index = 75;
			}
			return index.ToString();
		}
		else
		{
			// Last band. With EventHeroAllBuy set to Y it returns 76 on 1 roll in 100, 71 on 3,
			// and otherwise 65 to 68, or 74 in place of 69. Without the event it returns the
			// number stored in EventHeroKey after removing Hero_, which must parse as an integer.
			int index = 0;
			
			string eventHero = csPlayerSecure.GetInstance().GetString("EventHeroAllBuy");

			if(eventHero == "Y")
			{
				int all = Random.Range(0, 100);
				
				if(all < 1)
				{
					index = 76;
				}
				else if(all >= 1 && all < 4)
				{
					index = 71;
				}
				else
				{
					index = Random.Range(65, 70);
					if(index == 69)
					{
						index = 74;
					}
				}
			}
			else
			{
				index = int.Parse(className);
			}
			
			return index.ToString();
		}
	}

	/// <summary>
	/// Refreshes the whole panel. The time and list steps run first because they may reroll the
	/// stored heroes that are read below.
	/// </summary>
	public void ShowHeroBuy()
	{
		string cashYear = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");

		int year = int.Parse(cashYear);

		if(year < 3000000)
		{
			mNoticeLabel.text = LO.UILabelString("Text_1_134");
		}
		else
		{
			mNoticeLabel.text = LO.UILabelString("Text_1_135");
		}

		RefreshCharge();
		TimeRefresh();
		ListReset();

		// Rebuilt in slot order so the indices Listener receives match the visible slots.
		mListHeroXmlIndex.Clear();

		string buyCount = csPlayerSecure.GetInstance().GetString("HeroBuySlotCount");
		buyCount = buyCount.Replace("Count_", string.Empty);
		if(buyCount == string.Empty)
		{
			buyCount = "3";
		}
		
		int count = int.Parse(buyCount);

		for(int i = 0; i < count; i ++)
		{
			string heroIndex = csPlayerSecure.GetInstance().GetString("HeroBuySlotHero_" + i.ToString());
			heroIndex = heroIndex.Replace("Index_", string.Empty);

			// A slot with no stored hero gets one now and it is saved, so later refreshes show the
			// same hero. While TutorialSate is not Y, slot 0 gets 19.
			if(heroIndex == string.Empty)
			{
				string hIndex = "19";
				string tuto = csPlayerSecure.GetInstance().GetString("TutorialSate");

				if(tuto != "Y")
				{
					if(i != 0)
					{
						hIndex = RandomHero();
					}
				}
				else
				{
					hIndex = RandomHero();
				}

				heroIndex = hIndex;

				csPlayerSecure.GetInstance().SetString("HeroBuySlotHero_" + i.ToString(), "Index_" + hIndex);
			}

			int indexValue = int.Parse(heroIndex);

			string heroKey = string.Empty;

			// XML keys use two digits: 7 becomes Hero_07, and 19 stays Hero_19.
			if(indexValue < 10)
			{
				heroKey = "Hero_0" + indexValue.ToString();
			}
			else
			{
				heroKey = "Hero_" + indexValue.ToString();
			}

			Dictionary<string, string> info = csPlayerInfoManager.GetInstance().GetXmlData("Hero", heroKey);

			bool h = false;

			// Same three-store ownership lookup as in HeroBuyYes; a hit in any store shows the
			// half-price layout.
			int index = csPlayerInfoManager.GetInstance().HaveHeroState(heroKey);

			if(index == -1)
			{
				index = csPlayerInfoManager.GetInstance().HouseHaveHeroState(heroKey);
				if(index != -1)
				{
					h = true;
				}

				if(index == -1)
				{
					index = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState(heroKey);
				}
			}

			string key = info["BuyPriceType"];

			// Owned heroes show the full price next to half of it, rounded down by integer
			// division, which matches the price HeroBuyYes charges.
			if(index != -1)
			{
				mBuyObjList[i].SetActive(false);
				mBuyHalfObjList[i].SetActive(true);
				int value = int.Parse(info["BuyPrice"]);

				mBuyHalfPriceLabel[i].text = value.ToString();
				mBuyHalfDownPriceLabel[i].text = (value / 2).ToString();
			}
			else
			{
				mBuyObjList[i].SetActive(true);
				mBuyHalfObjList[i].SetActive(false);
				mBuyPriceLabel[i].text = info["BuyPrice"];
			}
			mListHeroXmlIndex.Add(heroKey);
			mHeroSprite[i].spriteName = info["Icon"];
			mClassLabel[i].text = ConverterClass(info["Class"]);
			string lan = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
			if(lan == string.Empty)
			{
				lan = "kr";
			}
			mNameLabel[i].text = info["Name_" + lan];

			// The currency type picks the price icon sprite.
			if(key == "HONOR")
			{
				key = "Reword_popup_";
			}
			else if(key == "ZEM")
			{
				key = "Ui_Icon_Dia";
			}
			else if(key == "RainBow")
			{
				key = "Ui_Icon_Rainbow";
			}
			mBuyTypeSprite[i].spriteName = key;

			string buyState = csPlayerSecure.GetInstance().GetString("CharacterBuyIndex_" + i.ToString());

			// A sold slot hides its price and disables its button until the next reroll.
			if(buyState == "Y")
			{
				mBuyHalfObjList[i].SetActive(false);
				mBuyTypeSprite[i].gameObject.SetActive(false);
				mBuyPriceLabel[i].gameObject.SetActive(false);
				mCompleteObj[i].SetActive(true);
				mBuyButtonList[i].enabled = false;
			}
		}
	}

	private bool HalfPriceCheck(int _index, bool _house = false)
	{
		return true;
	}

	/// <summary>
	/// Exit path. With mCloseState set, it notifies the tutorial, clears the main popup state and
	/// plays the Exit animation; otherwise it only closes the reward popup.
	/// </summary>
	public void ButtonActionClose()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		if(mCloseState)
		{
			string tuto = csPlayerSecure.GetInstance().GetString("TutorialSate");
			if(tuto != "Y")
			{
				mMainController.mTutorialListener.Listener("TutorialMapTap");
			}
			mMainController.mPopupState = false;
			mPanelAnim.SetTrigger("Exit");
		}
		else
		{
			ButtonActionBuyPopupClose();
		}
	}

	/// <summary>
	/// Paid early reroll. It needs network reachability and 4 gems, then stores an elapsed time of
	/// 5400, above mMaxTime, so every path of the TimeRefresh inside ShowHeroBuy starts a new cycle
	/// and rerolls the slots.
	/// </summary>
	public void ButtonActionListReset()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		if(CheckNetwork())
		{
			int playerDia = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
			
			if(playerDia >= 4)
			{
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "4", false);
				
				csPlayerSecure.GetInstance().SetString("HeroBuyIngTime", "Time_5400");
				csGameInfoController.GetInstance().SetPlayerSecureData("HeroBuyIngTime", "Time_5400");
				
				mMainController.RefreshCharge();
				
				ShowHeroBuy();
			}
			else
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
			}
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
		}
	}

	/// <summary>
	/// True for carrier data or local network reachability, false when the network is not
	/// reachable.
	/// </summary>
	private bool CheckNetwork()
	{
		bool isNetwork = false;
		
		switch(Application.internetReachability) 
		{
			case NetworkReachability.NotReachable:
				isNetwork = false;
				break;
			case NetworkReachability.ReachableViaCarrierDataNetwork:
				isNetwork = true;
				break;
			case NetworkReachability.ReachableViaLocalAreaNetwork:
				isNetwork = true;
				break;
		}

		return isNetwork;
	}
}
