/*
 * Runs an in-game black market panel with five purchase slots. The slot contents are rolled at
 * random and stored through csPlayerSecure as prefixed strings, and they are re-rolled when a
 * 5400-second countdown ends or when the player pays 10 gems. ShowMarket draws the slots from
 * stored state, starts the countdown and shows currency totals; TimeSetting and TimeRefresh tick
 * once per second and call ListTypeSetting to roll and redraw on expiry. A slot button reaches
 * Listener with its index, which opens a confirmation popup and, on "ItemBuyYes", trades
 * currencies or opens a chest, marks the slot sold and redraws. Hero purchases go through HeroGet,
 * which adds the hero or one upgrade count and animates a bar with ProgressUp.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Refresh walks every index of mPriceLabel. Indices 0 to 2 hold a rolled box or hero, index 3
/// trades honor for rainbow stones, and index 4 trades gems for honor. Each per-slot list is
/// indexed the same way, and the lists touched only for indices 0 to 2 (price type, half price)
/// need at least three entries.
/// </summary>
public class csBlackMarketController : csEventReceiver {
    public List<UILabel> mPriceLabel = new List<UILabel>();
    public List<UILabel> mNameLabel = new List<UILabel>();
    public List<UISprite> mTopSprite = new List<UISprite>();
    public List<UISprite> mBottomSprite = new List<UISprite>();
    public Animator mPanelAnim;
    public csMainGameController mMainController;

    /// <summary>
    /// Per-slot objects that switch a box slot between its chest view and its hero view.
    /// </summary>
    public List<GameObject> mChestType = new List<GameObject>();
    public List<GameObject> mHeroType = new List<GameObject>();

    public UILabel mRainBowStoneLabel, mGemLabel, mHonorLabel;

    /// <summary>
    /// Sold-out marker and buy button for each slot; Refresh shows exactly one of the two per slot.
    /// </summary>
    public List<GameObject> mSoldOutList = new List<GameObject>();
    public List<GameObject> mBuyObj = new List<GameObject>();
    public List<GameObject> mHalfObj = new List<GameObject>();
    /// <summary>
    /// Half-price label and full-price label, filled only when the hero offer is for a hero the
    /// player already holds.
    /// </summary>
    public List<UILabel> mHalfPriceLabel = new List<UILabel>();
    public List<UILabel> mHalfDownPriceLabel = new List<UILabel>();
    /// <summary>
    /// 30 * 60 * 3 is 5400 seconds, the length of one market period, which TimeLabelSetting shows
    /// as 01:30:00 at the start.
    /// </summary>
    private int mEndTime = 30 * 60 * 3;
    /// <summary>
    /// Honor granted per 10 gems spent in slot 4 is 10 * 50 = 500, so a 30-gem offer pays 3 * 500 =
    /// 1500 honor.
    /// </summary>
    private int mAddGem = 50 * 10;
    public List<GameObject> mPriceTypeObj = new List<GameObject>();
    public GameObject mGetHeroPopup;
    public UISlider mMaxProgress, mProgress;
    public UILabel mMaxCountLabel, mCountLabel;
    /// <summary>
    /// Rainbow stone prices: a Devil box costs 15, an Angel box costs 60, and the hero costs 800,
    /// or 400 when the player already holds that hero.
    /// </summary>
    private int mDevilBoxPrice = 15;
    private int mHeavenBoxPrice = 60;
    private int mAngelHeroPrice = 800;
    public UILabel mTimeLabel;
    void OnEnable() {

    }
    /// <summary>
    /// Seconds elapsed in the current period, rebuilt from server time by TimeSetting and advanced
    /// by one on each TimeRefresh.
    /// </summary>
    private int mIngTime;
    /// <summary>
    /// Slot index from the last "ButtonActionListener" event; the later "ItemBuyYes" event reads
    /// it, so a confirmation applies to the slot pressed last.
    /// </summary>
    private int mBuyIndex;
    /// <summary>
    /// Start and end fractions of the upgrade bar animation; HeroGet sets them and ProgressUp moves
    /// the bar between them.
    /// </summary>
    private float mCurrentValue;
    private float mAgoValue;
    /// <summary>
    /// False animates mProgress; true animates mMaxProgress, which is the bar shown once the count
    /// reaches the next upgrade requirement.
    /// </summary>
    private bool mProgressState;
    /// <summary>
    /// Only shows a localized system message.
    /// </summary>
    public void ButtonActionDragonEnter() {
        mMainController.ShowSysMessage(LO.UILabelString("Text_1_389"));
    }

    /// <summary>
    /// Clears the main controller's popup flag, destroys this panel and asks the main controller to
    /// open the black market again.
    /// </summary>
    public void ButtonActionShowBlackMarket()
    {
        mMainController.mPopupState = false;
        Destroy(gameObject);
        mMainController.ButtonActionBlackMarket();
    }
    /// <summary>
    /// Clears the popup flag and destroys this panel without any animation.
    /// </summary>
    public void ButtonActionPopupClose()
    {
        mMainController.mPopupState = false;
        Destroy(gameObject);
    }
    /// <summary>
    /// Entry point for drawing the market. Refresh reads the stored slots, TimeSetting may re-roll
    /// them if the period already ended, and RefreshCharge shows the currency totals.
    /// </summary>
    public void ShowMarket()
    {
        Refresh();
        TimeSetting();
        RefreshCharge();
    }
    /// <summary>
    /// Copies the rainbow stone, gem and honor totals into this panel's labels, then has the main
    /// controller refresh its own display.
    /// </summary>
    public void RefreshCharge() {
        mRainBowStoneLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentRainBow");
        mGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
        mHonorLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");
        mMainController.RefreshCharge();
    }

    /// <summary>
    /// Rebuilds every slot's visuals from stored state. A slot stored as "Y" is sold out, so its
    /// buy button is hidden and the sold-out marker is shown; any other value shows the slot as
    /// buyable.
    /// </summary>
    void Refresh() {
        for (int i = 0; i < mPriceLabel.Count; i++) {
            string slot = csPlayerSecure.GetInstance().GetString("BlackMarket_Slot_" + (i));
            if (slot == "Y") {
                if (i <= 2) {
                    mPriceTypeObj[i].SetActive(false);
                    mHalfObj[i].SetActive(false);
                }
                mBuyObj[i].SetActive(false);
                mSoldOutList[i].SetActive(true);
            } else {
                if (i <= 2) {
                    mPriceTypeObj[i].SetActive(true);
                    mHalfObj[i].SetActive(false);
                }
                 mBuyObj[i].SetActive(true);
                 mSoldOutList[i].SetActive(false);
            }
            // The half-price object for box slots is hidden here on every redraw; only the hero
            // branch below can show it again.
            if (i <= 2) {
                mHalfObj[i].SetActive(false);
            }
           
            // Honor slot: the stored honor price is 3000, 6000 or 9000 with a "Count_" prefix, and
            // the reward shown is price / 3000 rainbow stones, for example 6000 / 3000 = 2.
            if (i == 3) {
                string honorCount = csPlayerSecure.GetInstance().GetString("Black_Honor_Count");
                honorCount = honorCount.Replace("Count_", string.Empty);
                mPriceLabel[i].text =  honorCount;
                int intHonor = int.Parse(honorCount);
                intHonor = intHonor / 3000;
                mNameLabel[i].text = intHonor.ToString();
            }else if (i == 4) {
                string gemCount = csPlayerSecure.GetInstance().GetString("Black_Gem_Count");
                gemCount = gemCount.Replace("Count_", string.Empty);
                mPriceLabel[i].text =  gemCount;
                int intGem = int.Parse(gemCount);
                intGem = (intGem / 10);
                intGem = intGem * mAddGem;
                mNameLabel[i].text = intGem.ToString();
            } else {
                string type = csPlayerSecure.GetInstance().GetString("Black_Box_Type_" + i);
               string boxKey = string.Empty;
               string price = string.Empty;
               string nameKey = string.Empty;
               if (type == "Devil") {
                   boxKey = "S";
                   price = mDevilBoxPrice.ToString();
                   nameKey = LO.UILabelString("Text_1_376");
                   // Sprite names are built from the box letter, so the atlas needs "box_S_1",
                   // "box_S_2", "box_W_1" and "box_W_2".
                   mTopSprite[i].spriteName = "box_" + boxKey + "_2";
                   mBottomSprite[i].spriteName = "box_" + boxKey + "_1";
                   mChestType[i].SetActive(true);
                   mHeroType[i].SetActive(false);
               } else if (type == "Angel") {
                                      boxKey = "W";
                                      price = mHeavenBoxPrice.ToString();
                                      nameKey = LO.UILabelString("Text_1_378");
                   mTopSprite[i].spriteName = "box_" + boxKey + "_2";
                   mBottomSprite[i].spriteName = "box_" + boxKey + "_1";
                   
                   mChestType[i].SetActive(true);
                   mHeroType[i].SetActive(false);
               } else if (type == "Hero") {
                   price = mAngelHeroPrice.ToString();
                   mChestType[i].SetActive(false);
                   mHeroType[i].SetActive(true);
                   // The hero name is read from the hero data under "Name_" plus the stored
                   // language code, falling back to "kr" when none is stored.
                   string lang = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
                   if (lang == string.Empty) {
                       lang = "kr";
                   }
                   nameKey = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_72", "Name_" + lang);
                   // The code treats -1 as "not held" and checks the roster, then the house, then
                   // the house popup collection, in that order.
                   int state = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_72");
                   if (state == -1) {
                       state = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_72");
                       if (state == -1) {
                           state = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_72");
                       }
                   }
                   
                   // A player who already holds this hero sees the half price of 400 with the full
                   // 800 beside it, but only while the slot is unsold.
                   if (state != -1 && slot != "Y") {
                       mBuyObj[i].SetActive(false);
                       mHalfObj[i].SetActive(true);
                       mHalfPriceLabel[i].text = (mAngelHeroPrice / 2).ToString();
                       mHalfDownPriceLabel[i].text = mAngelHeroPrice.ToString();
                   }
               }
               mPriceLabel[i].text = price;
               mNameLabel[i].text = nameKey;
           }  
        }
        
    }

    /// <summary>
    /// Rolls new offers, restarts the panel animation, redraws and restarts the countdown. Reset
    /// must run before Refresh so the redraw reads the new rolls.
    /// </summary>
    void ListTypeSetting() {
        Reset();
        mPanelAnim.SetTrigger("Reset");
        Refresh();
        TimeSetting();
    }
    /// <summary>
    /// Rolls and stores the offers for a new period and marks every slot unsold. It changes stored
    /// state and the sold-out markers of slots 0 to 2 only, leaving the other visuals to Refresh.
    /// </summary>
    void Reset() {
        // Random.Range with int bounds excludes the upper bound, so this gives 0, 1 or 2 and an
        // honor price of 3000, 6000 or 9000.
        int honor = UnityEngine.Random.Range(0, 3);
        honor = 3000 + (3000 * honor);
        csPlayerSecure.GetInstance().SetString("Black_Honor_Count", "Count_" + honor.ToString());
        csPlayerSecure.GetInstance().SetString("BlackMarket_Slot_3", "N");

        // Gives 1 to 7, so the gem price is 20 to 80 in steps of 10.
        int gem = UnityEngine.Random.Range(1, 8);
        gem = 10 + (10 * gem);
        csPlayerSecure.GetInstance().SetString("Black_Gem_Count", "Count_" + gem.ToString());
        csPlayerSecure.GetInstance().SetString("BlackMarket_Slot_4", "N");
       
        for (int i = 0; i < 3; i++) {
            csPlayerSecure.GetInstance().SetString("BlackMarket_Slot_" +i, "N");
            mSoldOutList[i].SetActive(false);
            // Rolls 0 to 9: six of ten rolls give Devil, three give Angel and one gives Hero.
            int type = UnityEngine.Random.Range(0, 10);
            string typeString = string.Empty;
            if (type >= 0 && type <= 5) {
                typeString = "Devil";
            } else if (type >= 6 && type <= 8) {
                typeString = "Angel";
            } else {
                typeString = "Hero";
            }
            csPlayerSecure.GetInstance().SetString("Black_Box_Type_" + i, typeString);
        }
    }
    /// <summary>
    /// Handles three events. "ButtonActionListener" records the slot and opens the popup,
    /// "ItemBuyYes" performs the purchase for that slot, and "ShowHeroInfo" opens the hero's info
    /// book and destroys this panel.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null) {
        if (_tag == "ButtonActionListener") {
            // Expects the slot index as a decimal string under "RESULT"; a missing key or a
            // non-number throws here.
            mBuyIndex = int.Parse(_info["RESULT"]);
            bool httpState = false;
            String text = string.Empty;
            if (mBuyIndex == 3) {
                text = LO.UILabelString("Text_1_368");
            } else if (mBuyIndex == 4) {
                text = LO.UILabelString("Text_1_370");
            } else {
                string type = csPlayerSecure.GetInstance().GetString("Black_Box_Type_" + mBuyIndex);
                if (type != "Hero") {
                    text = LO.UILabelString("Text_1_369");
                } else {
                    text = LO.UILabelString("Text_1_366");
                    // Only the hero purchase is gated on network reachability; the other slots
                    // open the popup without that check.
                    httpState = true;
                }
            }

            if (!httpState) {
                // The popup is parented to the main controller's center anchor and registered with
                // the popup controller. It reports back to this Listener with "ItemBuyYes" or
                // "ItemBuyNo".
                GameObject play = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                play.transform.parent = mMainController.mAnchor_Center;
                play.transform.position = Vector3.zero;
                play.transform.localScale = new Vector3(1, 1, 1);
                play.GetComponent<csSlotBuyPopup>().SettingListener(this, text, "ItemBuyYes", "ItemBuyNo");
                mMainController.mPopupController.mSlotBuyPopup = play.GetComponent<csSlotBuyPopup>();
            }  else if (CheckNetwork()) {
                GameObject play = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                play.transform.parent = mMainController.mAnchor_Center;
                play.transform.position = Vector3.zero;
                play.transform.localScale = new Vector3(1, 1, 1);
                play.GetComponent<csSlotBuyPopup>().SettingListener(this, text, "ItemBuyYes", "ItemBuyNo");
                mMainController.mPopupController.mSlotBuyPopup = play.GetComponent<csSlotBuyPopup>();
            }  else {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
            }       
        } else if (_tag == "ItemBuyYes") {
            // Each purchase branch rechecks the stored sold flag, so confirming twice for the same
            // slot does nothing the second time.
            if (mBuyIndex == 3) {
                string slot = csPlayerSecure.GetInstance().GetString("BlackMarket_Slot_3");
                if (slot != "Y") {
                    string honorCount = csPlayerSecure.GetInstance().GetString("Black_Honor_Count");
                    honorCount = honorCount.Replace("Count_", string.Empty);
                    int intHonor = int.Parse(honorCount);
                    int currentHonor = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor"));
                    // Example: with a price of 9000 and 10000 honor held, 9000 honor is taken and
                    // 9000 / 3000 = 3 rainbow stones are added.
                    if (currentHonor >= intHonor) {
                        int  _intRainbowStone = intHonor;
                        _intRainbowStone /= 3000;
                        csCashItemInfoManager.GetInstance().SubItemCount("CurrentHonor", honorCount);
                        csCashItemInfoManager.GetInstance().AddItemCount("CurrentRainBow", _intRainbowStone.ToString());
                        csPlayerSecure.GetInstance().SetString("BlackMarket_Slot_3", "Y");
                        RefreshCharge();
                        Refresh();
                    } else {
                        mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"));
                    }
                }
            } else if (mBuyIndex == 4) {
                string slot = csPlayerSecure.GetInstance().GetString("BlackMarket_Slot_4");
                if (slot != "Y") {
                    string gemCount = csPlayerSecure.GetInstance().GetString("Black_Gem_Count");
                    gemCount = gemCount.Replace("Count_", string.Empty);
                    int intGem = int.Parse(gemCount);
                    // The honor reward uses the same formula as Refresh, so the amount granted
                    // matches the amount shown, and the gem balance is checked against the gem
                    // price.
                    int intHonorCount = (intGem/10);
                    intHonorCount = intHonorCount * mAddGem;
                    int currentGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
                    if (currentGem >= intGem) {
                        csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", gemCount);
                        csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", intHonorCount.ToString());
                        csPlayerSecure.GetInstance().SetString("BlackMarket_Slot_4", "Y");
                        RefreshCharge();
                        Refresh();
                    } else {
                        mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
                    }
                }
            } else {
                string slot = csPlayerSecure.GetInstance().GetString("BlackMarket_Slot_" + mBuyIndex);
            
                if (slot != "Y") {
                    string type = csPlayerSecure.GetInstance().GetString("Black_Box_Type_" + mBuyIndex);
                    // The hero costs 800 rainbow stones, halved to 400 when the same
                    // three-collection lookup finds the hero already held.
                    if (type == "Hero") {
                        int currentRainBow = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentRainBow"));
                        int price =  mAngelHeroPrice;
                        int state = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_72");
                       if (state == -1) {
                           state = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_72");
                           if (state == -1) {
                               state = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_72");
                           }
                       }
                       if (state != -1) {
                           price /= 2;
                       }
                        if (currentRainBow >= (price)) {
                            // Stones are taken only after HeroGet succeeds, so a failed grant
                            // costs nothing and leaves the slot buyable.
                            bool heroGet = HeroGet();
                            if (heroGet) {
                                csCashItemInfoManager.GetInstance().SubItemCount("CurrentRainBow", price.ToString());
                                
                                csPlayerSecure.GetInstance().SetString("BlackMarket_Slot_" + mBuyIndex, "Y");
                                RefreshCharge();
                                Refresh();
                            }
                        } else {
                            mMainController.ShowSysMessage(LO.UILabelString("Text_1_371"));
                        }

                    } else {
                        int currentRainBow = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentRainBow"));
                        int price = mDevilBoxPrice;
                        string keyBox = string.Empty;
                        // The chest key and lock state passed to the chest panel depend on the box
                        // type: Devil uses "Box_7_5" with -3, and Angel uses "Box_8_5" with -4.
                        int lockState = -3;
                        if (type == "Devil") {
                            keyBox = "Box_7_5";
                            lockState = -3;
                        } else if (type == "Angel") {
                            keyBox = "Box_8_5";
                            lockState = -4;
                            price = mHeavenBoxPrice;
                        }
                        if (currentRainBow >= price) {
                            string addHeroCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
                            addHeroCount = addHeroCount.Replace("Count_", string.Empty);
                            int intHeroItemCount = int.Parse(addHeroCount);
                            int intCurrentBoxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
                            int ineCurrentItemCount= int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
                           // The purchase needs free storage: the stored slot count must exceed
                           // the boxes plus items already held. For example, 10 slots with 6 boxes
                           // and 3 items leaves room, while 10 held leaves none.
                           if (intHeroItemCount > (intCurrentBoxCount + ineCurrentItemCount)) {
                                   csCashItemInfoManager.GetInstance().SubItemCount("CurrentRainBow", price.ToString());
                                   GameObject play = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel", string.Empty);
                                   play.transform.parent = mMainController.mAnchor_Center;
                                   play.transform.localScale = new Vector3(1, 1, 1);
                                   play.transform.localPosition = Vector3.zero;
                                   play.GetComponent<csChestOpenController>().mMainController = mMainController;
                                   play.GetComponent<csChestOpenController>().ShowChestOpen(keyBox, lockState, "Box");
                                   // Sets the main controller's popup flag while the chest panel
                                   // is shown, and saves box-open data before the slot is marked
                                   // sold.
                                   mMainController.mPopupState = true;

                                   mMainController.BoxOpenSaveData();
                               
                                csPlayerSecure.GetInstance().SetString("BlackMarket_Slot_" + mBuyIndex, "Y");
                                RefreshCharge();
                                Refresh();
                            }else {
                                mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
                            }
                        } else {
                            mMainController.ShowSysMessage(LO.UILabelString("Text_1_371"));
                        }
                    }
                }
            }
        } else if (_tag == "ShowHeroInfo") {
            mMainController.mPopupController.HeroMaxInfoBookPopupCreate("Hero_72", "Black");
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Grants the hero "Hero_72" and returns true, or shows a message and returns false. With an
    /// open roster slot and the hero not held, it builds a new level-1 hero record. With the hero
    /// held, it adds one to its count while further upgrades still need counts, reading and writing
    /// the collection that found it.
    /// </summary>
    bool HeroGet() {

        int haveHeroCount = csPlayerInfoManager.GetInstance().GetHeroCount();

        string strKey = "Hero_72";
        Dictionary<string, string> xmlData
= csPlayerInfoManager.GetInstance().GetXmlData("Hero", strKey);

        bool isHaveHouseHero = false;
        bool isPopupHouseHero = false;
        // The lookup goes roster, then house, then house popup. The flags record which collection
        // found the hero, and state keeps its index within that collection.
        int state = csPlayerInfoManager.GetInstance().HaveHeroState(strKey);
        if (state == -1) {
            state = csPlayerInfoManager.GetInstance().HouseHaveHeroState(strKey);
            if (state != -1) {
                isHaveHouseHero = true;
            }
            
           else if (state == -1) {
               state = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState(strKey);
               if (state != -1) {
                   isPopupHouseHero = true;
               }
           }
        }
        // The roster can take a hero when the slot numbered by the current hero count is stored as
        // open and fewer than 12 heroes are held.
        string slot = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + haveHeroCount.ToString());
        if (slot == "Y" && haveHeroCount < 12) {
            // New hero: the record starts at level 1, ready and unlocked, with zero counts and
            // full HP. It copies attack type, attack count, die time and class from the hero data.
            if (state == -1) {
                RefreshCharge();
                Dictionary<string, string> data
                    = new Dictionary<string, string>();
                data.Add("Key", strKey);
                data.Add("Level", "1");
                data.Add("BattleState", "Ready");
                data.Add("CurrentDieTimeIng", "0");
                
                csPlayerSecure.GetInstance().SetString("DieTimeIng_" + strKey, "Time_0");

                data.Add("DieServerTime", "0");
                data.Add("AttackType", xmlData
                         ["AttackType"]);
                data.Add("AttackCount", xmlData
                         ["AttackCount"]);
                data.Add("HeroLockState", "UnLock");

                // Attack type picks the animation trigger and base prefab. Short and Sturn use
                // "Attack" and Spear uses "Degger", all three with the base prefab; Gold uses
                // "Attack" with the gold prefab; any other type uses the arrow prefab, with
                // "Arrow" for Long and "Magic" for Magic.
                if (xmlData["AttackType"] == "Short"
                    || xmlData["AttackType"] == "Sturn"
                    || xmlData["AttackType"] == "Spear") {
                    if (xmlData["AttackType"] == "Short"
                        || xmlData["AttackType"] == "Sturn") {
                        data.Add("AttackTriger", "Attack");
                    } else if (xmlData["AttackType"] == "Spear") {
                        data.Add("AttackTriger", "Degger");
                    }
                    data.Add("HeroObjName", "char/Character_Base");
                } else if (xmlData["AttackType"] == "Gold") {
                    data.Add("AttackTriger", "Attack");
                    data.Add("HeroObjName", "char/CharacterGold_Base");
                } else {
                    if (xmlData["AttackType"] == "Long") {
                        data.Add("AttackTriger", "Arrow");
                    } else if (xmlData["AttackType"] == "Magic") {
                        data.Add("AttackTriger", "Magic");
                    }
                    data.Add("HeroObjName", "char/CharacterArrow_Base");
                }
                csPlayerSecure.GetInstance().SetString("CurrentHp_" + strKey, "Hp_" + xmlData["MaxHp"]);
                data.Add("DieTimeAddCount", "0");
                data.Add("CurrentDieTime", xmlData["DieTime"]);

                data.Add("HeroCount", "0");
                data.Add("HeroUpGradeCount", "0");
                data.Add("Class", xmlData["Class"]);
               
                
                // 가지고 있는 용사라면.
                if (isHaveHouseHero) {
                csPlayerInfoManager.GetInstance().AddHouseHeroInfoDic(data);
                } else if (isPopupHouseHero) {
                    csPlayerInfoManager.GetInstance().AddHousePopupInfoDic(data);
                } else {
                    csPlayerInfoManager.GetInstance().AddHeroInfoDic(data);
                }
                // A newly added hero shows the result popup with the bar at 0 of 1.
                mGetHeroPopup.SetActive(true);
                mProgress.gameObject.SetActive(true);
                mCountLabel.text = "0 / 1";
                mProgress.value = 0.0f;
                return true;
            } else {
                // 용사 보유 갯수
                int count = 0;
                int heroUpgradeCount = 0;
                if (isHaveHouseHero) {
                    count = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(state, "HeroCount"));
                    heroUpgradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(state, "HeroUpGradeCount"));
                } else if (isPopupHouseHero) {
                    count = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(state, "HeroCount"));
                    heroUpgradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(state, "HeroUpGradeCount"));                   
                } else {
                    count = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(state, "HeroCount"));
                    heroUpgradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(state, "HeroUpGradeCount"));
                }
                // needCount totals the counts still needed from the current upgrade level up to
                // GradeMax. Each level below 9 needs level + 1; from level 9, HONOR heroes need 9
                // + (level - 8) * 5 and other heroes need 10. Example: level 7, GradeMax 10, not
                // HONOR gives 8 + 9 + 10 = 27.
                int intGradeCount = int.Parse(xmlData["GradeMax"]);

                int needCount = 0;
                for (int i = heroUpgradeCount; i < intGradeCount; i++) {
                    if (i < 9) {
                        needCount = needCount + (i + 1);
                    } else {
                        if (xmlData["BuyPriceType"] == "HONOR") {
                            needCount = needCount + (9 + ((i - 8) * 5));
                        } else {
                            needCount = needCount + 10;
                        }
                    }
                }
                // A count is added only while it is below what the remaining upgrades need; once
                // that total is reached, the grant fails with a message and returns false.
                if (needCount > count) {
                    count++;
                    if (isPopupHouseHero) {
                        csPlayerInfoManager.GetInstance().SetHousePopupInfo(state, "HeroCount", count.ToString());
                    } else if (!isHaveHouseHero) {
                        csPlayerInfoManager.GetInstance().SetHeroInfo(state, "HeroCount", count.ToString());
                    } else {
                        csPlayerInfoManager.GetInstance().SetHouseHeroInfo(state, "HeroCount", count.ToString());
                    }
                    mGetHeroPopup.SetActive(true);
                    // upgCount is the requirement of the next upgrade alone, by the same rule as
                    // one step of the loop above; for an HONOR hero at level 10 it is 9 + 2 * 5 =
                    // 19.
                    int upgCount = 0;
                    upgCount = heroUpgradeCount + 1;
                    if (heroUpgradeCount > 8) {
                        string priceType = xmlData["BuyPriceType"];
                        if (priceType == "HONOR") {
                            upgCount = 9;
                            upgCount = upgCount + (heroUpgradeCount - 8) * 5;
                        } else {
                            upgCount = 10;
                        }
                    }
                    
                    // Example: the count goes from 2 to 3 with upgCount 4, so the bar animates
                    // from 0.5 to 0.75 on mProgress; at 4 of 4 the max bar is used instead.
                    mAgoValue = (float)(count - 1) / ((float)upgCount);
                    mCurrentValue = (float)count / ((float)upgCount);
                
                    if (count < upgCount) {
                        mProgressState = false;
                        mProgress.gameObject.SetActive(true);
                        mCountLabel.text = count + "/" + upgCount.ToString();
                        mProgress.value = mAgoValue;
                    } else {
                        mProgressState = true;
                        mMaxProgress.gameObject.SetActive(true);
                        mMaxCountLabel.text = count + "/" + upgCount.ToString();
                        mMaxProgress.value = mAgoValue;
                    }
                    ProgressUp();
                    RefreshCharge();
                    return true;
                } else {
                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_258"));
                    return false;
                }
            }
        } else {
            // Roster full or its next slot not open: a held hero still gains a count, but a hero
            // not held cannot be granted and the call returns false.
            csBGMManager.PlayEffect("Sound_0_02_boxopen");
            mProgress.gameObject.SetActive(false);
            mMaxProgress.gameObject.SetActive(false);
            if (state != -1) {
                // 용사 보유 갯수
                int count = 0;
                int heroUpgradeCount = 0;
                if (isPopupHouseHero) {
                    count = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(state, "HeroCount"));
                    heroUpgradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(state, "HeroUpGradeCount"));
                } else if (!isHaveHouseHero) {
                    count = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(state, "HeroCount"));
                    heroUpgradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(state, "HeroUpGradeCount"));
                } else {
                    count = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(state, "HeroCount"));
                    heroUpgradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(state, "HeroUpGradeCount"));
                }
                int intGradeCount = int.Parse(xmlData["GradeMax"]);
                
                int needCount = 0;
                for (int i = heroUpgradeCount; i < intGradeCount; i++) {
                    if (i < 9) {
                        needCount = needCount + (i + 1);
                    } else {
                        if (xmlData["BuyPriceType"] == "HONOR") {
                            needCount = needCount + (9 + ((i - 8) * 5));
                        } else {
                            needCount = needCount + 10;
                        }
                    }
                }
                if (needCount > count) {
                    count++;
                    // Same count update as the branch above, with the collections checked in a
                    // different order; it also refreshes the main controller's currency display.
                    if (isHaveHouseHero) {
                        csPlayerInfoManager.GetInstance().SetHouseHeroInfo(state, "HeroCount", count.ToString());
                    } else if (isPopupHouseHero) {
                        csPlayerInfoManager.GetInstance().SetHousePopupInfo(state, "HeroCount", count.ToString());
                    } else {
                        csPlayerInfoManager.GetInstance().SetHeroInfo(state, "HeroCount", count.ToString());
                    }
                   
                    mMainController.RefreshCharge();
                    RefreshCharge();
                    mGetHeroPopup.SetActive(true);
                    int upgCount = 0;
                    upgCount = heroUpgradeCount + 1;
                    if (heroUpgradeCount > 8) {
                        string priceType = xmlData["BuyPriceType"];
                        if (priceType == "HONOR") {
                            upgCount = 9;
                            upgCount = upgCount + (heroUpgradeCount - 8) * 5;
                        } else {
                            upgCount = 10;
                        }
                    }
                    
                    mAgoValue = (float)(count - 1) / ((float)upgCount);
                    mCurrentValue = (float)count / ((float)upgCount);
                    
                    if (count < upgCount) {
                        mProgressState = false;
                        mProgress.gameObject.SetActive(true);
                        mCountLabel.text = count + "/" + upgCount.ToString();
                        mProgress.value = mAgoValue;
                    } else {
                        mProgressState = true;
                        mMaxProgress.gameObject.SetActive(true);
                        mMaxCountLabel.text = count + "/" + upgCount.ToString();
                        mMaxProgress.value = mAgoValue;
                    }
                    ProgressUp();
                    return true;
                } else {
                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_258"));
                    return false;
                }
            } else { 
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"));
                return false;
            }
        }
    }

    /// <summary>
    /// Moves the active bar by 5% of the gap between start and end every 0.05 seconds, about 20
    /// steps or one second in all. It stops scheduling once the bar value is no longer below
    /// mCurrentValue.
    /// </summary>
    void ProgressUp() {
        float scaleValue = mCurrentValue - mAgoValue;
        scaleValue *= 0.05f;
        if (!mProgressState) {
            mProgress.value += scaleValue;
            if (mProgress.value < mCurrentValue) {
                Invoke("ProgressUp", 0.05f);
            }
        } else {
            mMaxProgress.value += scaleValue;
            if (mMaxProgress.value < mCurrentValue) {
                Invoke("ProgressUp", 0.05f);
            }
        }      
    }
    
    /// <summary>
    /// Restores the elapsed time for the current period from stored server times; the values are
    /// stored with a "Time_" prefix that is stripped before parsing.
    /// </summary>
    void TimeSetting() {
        string ingTime = csPlayerSecure.GetInstance().GetString("BlackIngTime");
        ingTime = ingTime.Replace("Time_", string.Empty);
        string startServerTime = csPlayerSecure.GetInstance().GetString("BlackStartServerTime");
        startServerTime = startServerTime.Replace("Time_", string.Empty);
        int currentTime = csTimerCheckedUtill.GetInstance().GetTime();
        if (ingTime != string.Empty) {
            mIngTime = int.Parse(ingTime);
        } else {
            mIngTime = 0;
        }
        if (mIngTime < 0) {
            mIngTime = 0;
            csPlayerSecure.GetInstance().SetString("BlackIngTime", "Time_0");
        }
        
        // No start time yet (empty, or reset to "0"): the current server time becomes the start if
        // the timer reports one above zero, and the elapsed time stays as read from storage.
        if (startServerTime == string.Empty || startServerTime == "0") {
            if (currentTime > 0) {
                csPlayerSecure.GetInstance().SetString("BlackStartServerTime", "Time_" + currentTime);
            }
        } else {
            int intStartTime = int.Parse(startServerTime);
            // A start time that is negative or later than now is treated as invalid, and both
            // stored values are reset to zero so the next call starts a fresh period.
            if (intStartTime < 0 || intStartTime > currentTime) {
                intStartTime = 0;
                mIngTime = 0;
                csPlayerSecure.GetInstance().SetString("BlackIngTime", "Time_0");
                csPlayerSecure.GetInstance().SetString("BlackStartServerTime", "Time_0");
            } else {
                mIngTime =  currentTime - intStartTime;
            }
        }
        // If the period already ended while the panel was closed, the offers are re-rolled at
        // once. ListTypeSetting calls TimeSetting again, which now finds the start reset and
        // records a new one.
        if (mIngTime >= mEndTime) {
            csPlayerSecure.GetInstance().SetString("BlackIngTime", "Time_0");
            csPlayerSecure.GetInstance().SetString("BlackStartServerTime", "Time_0");
            ListTypeSetting();
        } else {
            // The IsInvoking check keeps at most one pending tick, so repeated calls to
            // TimeSetting do not speed up the countdown.
            if (!IsInvoking("TimeRefresh")) {
                Invoke("TimeRefresh", 1);
            }
            TimeLabelSetting(mIngTime);
        }
    }
    /// <summary>
    /// One-second tick driven by Invoke that schedules the next tick itself. At expiry it resets
    /// the stored times, re-rolls the offers and restarts the timing.
    /// </summary>
    void TimeRefresh() {
        mIngTime++;
        if (mIngTime >= mEndTime) {
            csPlayerSecure.GetInstance().SetString("BlackIngTime", "Time_0");
            csPlayerSecure.GetInstance().SetString("BlackStartServerTime", "Time_0");
            ListTypeSetting();
            TimeSetting();
            
        } else {
            if (!IsInvoking("TimeRefresh")) {
                Invoke("TimeRefresh", 1);
            }
            TimeLabelSetting(mIngTime);
        }
    }
    /// <summary>
    /// Shows the remaining time as hours, minutes and seconds, with the hour field only 00 or 01
    /// because the period is 5400 seconds. Example: 1400 seconds elapsed leaves 4000, shown as
    /// "01:" followed by the remaining 400 seconds as 06:40, giving "01:06:40".
    /// </summary>
    void TimeLabelSetting(int _time) {
        int endTime = mEndTime - _time;
        if (endTime < 0) endTime = 0;
        if (endTime >= 3600) {
            endTime = endTime - 3600;
            mTimeLabel.text = "01:";
        } else {
            mTimeLabel.text = "00:";
        }
        
        
        int min  = endTime/ 60;
        int sec = endTime % 60;
        // min and sec are passed in as strings, so the two-digit padding comes from the length
        // checks below.
        string minuteString = string.Format("{0:D2}", min.ToString());
        string secondString = string.Format("{0:D2}", sec.ToString());
        if (minuteString.Length == 1) {
            minuteString = "0" + minuteString;
        }
        if (secondString.Length == 1) {
            secondString = "0" + secondString;
        }
        mTimeLabel.text += minuteString + ":" + secondString;
    }
    
    
    /// <summary>
    /// Returns true when the device reports reachability over a carrier network or a local network,
    /// and false otherwise.
    /// </summary>
    bool CheckNetwork() {
        switch (Application.internetReachability) {
        case NetworkReachability.NotReachable:
            return false;
        case NetworkReachability.ReachableViaCarrierDataNetwork:
            return true;
        case NetworkReachability.ReachableViaLocalAreaNetwork:
            return true;
        }
        return false;
    }
    /// <summary>
    /// Paid re-roll: with network access and at least 10 gems, it takes 10 gems, resets the stored
    /// period times and rolls new offers. With fewer than 10 gems, nothing happens and no message
    /// is shown.
    /// </summary>
    public void ButtonActionReset() {
        if (CheckNetwork()) {
            int gem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
            if (gem >= 10) {
                csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", 10.ToString());
                csPlayerSecure.GetInstance().SetString("BlackIngTime", "Time_0");
                csPlayerSecure.GetInstance().SetString("BlackStartServerTime", "Time_0");
                TimeSetting();
                RefreshCharge();
                ListTypeSetting();
                mMainController.RefreshCharge();
            }
        } else {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
        }
    }

    #region ButtonEvent
    /// <summary>
    ///  종료
    /// </summary>
    public void ButtonActionClose() {
        // The first close dismisses the hero-result popup if it is showing; otherwise it clears
        // the popup flag and plays the "Exit" animation trigger, without destroying the panel
        // here.
        if (mGetHeroPopup.activeSelf) {
            mGetHeroPopup.SetActive(false);
        } else {
            mMainController.mPopupState = false;
            mPanelAnim.SetTrigger("Exit");
        }
    }
    /// <summary>
    /// Only hides the hero-result popup.
    /// </summary>
    public void ButtonActionGetPopupOk() {
        mGetHeroPopup.SetActive(false);
        
    }
    #endregion ButtonEvent
}
