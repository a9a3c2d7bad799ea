/*
 * Shows and sells the shop's upgrades: DieTimeAdd and RefreshHp bought with honor, GetGoldAuto and
 * the gold-mine plus bought with gems, a one-time GetBoxAuto unlock, and a 40-gem chest. Levels
 * and values are stored as strings in csCashItemInfoManager, and RefreshList turns them into
 * level, value and price labels on enable. Purchases arrive in Listener as the
 * ButtonActionListener tag, with the item name in the RESULT entry. Each branch checks currency
 * and the level cap, charges, raises level and value, and RefreshList then redraws every label.
 * Prices in RefreshList use the same formulas as the charges in Listener, so the two must change
 * together.
 */
using UnityEngine;
using System.Collections.Generic;

using uLink;

using System;

using MiniJSON;

public class csShopItemBaseController : csEventReceiver {

    /// <summary>
    /// Gives access to the main controller for messages, popups, saving and the enemy creation
    /// controller, and to RefreshCharge.
    /// </summary>
    public csShopController mShopController;

    //Die--------------------------------------
    public UILabel mDieLevelLabel;
    public UILabel mDieValueLabel;
    /// <summary>
    /// Shows 20 + 50 × level, or Max at level 10.
    /// </summary>
    public UILabel mDiePriceLabel;
    //Die--------------------------------------

    //HpAuto-----------------------------------
    public UILabel mHpLevelLabel;
    public UILabel mHpValueLabel;
    /// <summary>
    /// Same pricing as the Die row: 20 + 50 × level, or Max at level 10.
    /// </summary>
    public UILabel mHpPriceLabel;
    //HpAuto-----------------------------------


    //Gold-------------------------------------
    public UILabel mGoldLevelLabel;
    /// <summary>
    /// Shows the GetGoldAuto value as minutes:seconds.
    /// </summary>
    public UILabel mGoldValueLabel;
    /// <summary>
    /// Shows 80 + 10 × level, or Max at level 15.
    /// </summary>
    public UILabel mGoldPriceLabel;
    //Gold-------------------------------------


    //GoldPlus-------------------------------------
    public UILabel mGoldPlusLevelLabel;
    public UILabel mGoldPlusValueLabel;
    /// <summary>
    /// Shows 40 for levels 0 and 1, then 10 more for each level above 1; Max at level 10.
    /// </summary>
    public UILabel mGoldPlusPlriceLabel;
    //GoldPlus-------------------------------------


    //Get Box-------------------------------------
    public UILabel mGetBoxPricelabel;
    //Get Box-------------------------------------



    //LvUpEffect-------------------
    public List<Transform> mLvUpPos = new List<Transform>();
    //LvUpEffect-------------------

 

    void OnEnable()
    {
        // Labels are rebuilt each time the page is shown, from the current stored values.
        RefreshList();
    }




    void RefreshList()
    {

        //Die-----------------------------------------------------

        string _dieLevel = csCashItemInfoManager.GetInstance().GetItemCount("DieTimeAddCount");
        // Stored as a fraction and shown as a rounded-up percentage: 0.25 shows 25, and 0.125
        // becomes 12.5, then 13.
        float _dieValue = float.Parse(csCashItemInfoManager.GetInstance().GetItemCount("DieTimeAdd"));
        _dieValue = _dieValue * 100;
        _dieValue = Mathf.Ceil(_dieValue);

        mDieLevelLabel.text = "Lv." + _dieLevel;
        mDieValueLabel.text = "( " + _dieValue.ToString() + "% )";


        // The price shown is 20 + 50 per level and matches the honor charged in Listener.
        int _tempDieValue = 20;
        _tempDieValue += (50 * int.Parse(_dieLevel));

        // Level 10 is the cap, matching the _didLevleInt < 10 test in Listener.
        if (_dieLevel != "10")
        {
            mDiePriceLabel.text = _tempDieValue.ToString();
        }
        else
        {
            mDiePriceLabel.text = "Max";
        }
        //Die-----------------------------------------------------


        //Hp------------------------------------------------------
        _dieLevel = csCashItemInfoManager.GetInstance().GetItemCount("RefreshHpCount");
        // The HP row reuses the Die variables, with the same percentage display and price formula.
        _dieValue = float.Parse(csCashItemInfoManager.GetInstance().GetItemCount("RefreshHp"));
        _dieValue = _dieValue * 100;
        _dieValue = Mathf.Ceil(_dieValue);

        mHpLevelLabel.text = "Lv." + _dieLevel;
        mHpValueLabel.text = "( " + _dieValue.ToString() + "% )";

        _tempDieValue = 20;
        _tempDieValue += (50 * int.Parse(_dieLevel));

        if (_dieLevel != "10")
        {
            mHpPriceLabel.text = _tempDieValue.ToString();
        }
        else
        {
            mHpPriceLabel.text = "Max";
        }
        //Hp-----------------------------------------------------


        //Gold-----------------------------------------------------
        _dieLevel = csCashItemInfoManager.GetInstance().GetItemCount("GetGoldAutoCount");
        // GetGoldAuto holds seconds: 95 becomes 1 minute 35 seconds, shown as 01:35.
        int _time = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("GetGoldAuto"));
        mGoldLevelLabel.text = "Lv." + _dieLevel;


        int _min = _time / 60;
        int _sec = _time % 60;

        string _minStr = string.Format("{0:D2}", _min.ToString());
        string _secStr = string.Format("{0:D2}", _sec.ToString());


        // As in the chest timer, D2 does not pad a string, so these checks add the leading zero.
        if (_minStr.Length == 1) _minStr = "0" + _minStr;
        if (_secStr.Length == 1) _secStr = "0" + _secStr;
        mGoldValueLabel.text = _minStr + ":" + _secStr;




        _tempDieValue = 80;
        // 80 plus 10 per level: level 3 costs 110, the same number of gems Listener charges.
        _tempDieValue = 80 + (int.Parse(_dieLevel) * 10); ;
        // Level 15 is this row's cap, matching the _didLevleInt < 15 test in Listener.
        if (_dieLevel != "15")
        {
            mGoldPriceLabel.text = _tempDieValue.ToString();
        }
        else
        {
            mGoldPriceLabel.text = "Max";
        }
        //Gold-----------------------------------------------------



        //Gold Plus-----------------------------------------------------
        _dieLevel = csCashItemInfoManager.GetInstance().GetItemCount("GoldMineGoldPlusLevel");
        mGoldPlusLevelLabel.text = "Lv." + _dieLevel;

        // Read from the GoldMinegoldPlusValue key, spelled exactly as Listener writes it; 0.5
        // shows as 50%.
        _dieValue = float.Parse(csCashItemInfoManager.GetInstance().GetItemCount("GoldMinegoldPlusValue"));
        _dieValue = _dieValue * 100;
        _dieValue = Mathf.Ceil(_dieValue);
        mGoldPlusValueLabel.text = "( " + _dieValue.ToString() + "% )";




        _tempDieValue = 40;
        // Levels 0 and 1 both cost 40; level 3 costs 40 + 10 × 2 = 60.
        if (_dieLevel != "0")
        {
            _tempDieValue = _tempDieValue + (10 * (int.Parse(_dieLevel) - 1));
        }


        if (_dieLevel != "10")
        {
            mGoldPlusPlriceLabel.text = _tempDieValue.ToString();
        }
        else
        {
            mGoldPlusPlriceLabel.text = "Max";
        }
        //Gold Plus-----------------------------------------------------



        //GetBox Set----------------------
        string _getBoxState = csPlayerSecure.GetInstance().GetString("GetBoxAutoState");
        // Only the Y state changes this label; otherwise it keeps the text it already has.
        if (_getBoxState == "Y")
        {
            mGetBoxPricelabel.text = "Max";
        }
        //GetBox Set----------------------

    }







    /// <summary>
    /// Only carrier data or local area network reachability count as online; anything else is
    /// false.
    /// </summary>
    bool CheckNetwork()
    {
		switch(Application.internetReachability)
		{
		    case NetworkReachability.ReachableViaCarrierDataNetwork:
				return true;
			case NetworkReachability.ReachableViaLocalAreaNetwork:
				return true;
			case NetworkReachability.NotReachable:
				return false;
		}
		
		return false;
	}




    /// <summary>
    /// Handles buttons routed with the ButtonActionListener tag. _info must carry a RESULT entry
    /// naming the item, or the dictionary lookup throws.
    /// </summary>
    public override void Listener( string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null )
	{
		if(_tag == "ButtonActionListener")
		{
			string _i = _info["RESULT"];
			Debug.Log("csChargeBaseController Index:" + _i);
			
			
			
            if (_i == "GoldBox")
            {
                
                // This branch checks network first and shows Text_1_388 when offline, then checks
                // gems, then slot room.
                if (CheckNetwork())
                {
                    csBGMManager.PlayEffect("Sound_0_10_item_buy");
                    int _currentGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
                    if (_currentGem >= 40)
                    {
                        string _slotCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
                        _slotCount = _slotCount.Replace("Count_", string.Empty);
                        int _maxCount = int.Parse(_slotCount);
                        int _currentBoxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
                        int _currentItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));


                        if (_maxCount > (_currentBoxCount + _currentItemCount))
                        {
                            // Takes 40 gems and also one from the stored ShopFreeBox count, then
                            // opens the Box_0_3 chest.
                            csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "40",false);

                            csCashItemInfoManager.GetInstance().SubItemCount("ShopFreeBox", "1",false);

                            GameObject _popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel", string.Empty);
                            _popup.transform.parent = mShopController.mMainController.mAnchor_Center;
                            _popup.transform.localScale = new Vector3(1, 1, 1);
                            _popup.transform.localPosition = Vector3.zero;

                            _popup.GetComponent<csChestOpenController>().mMainController = mShopController.mMainController;
                            _popup.GetComponent<csChestOpenController>().ShowChestOpen("Box_0_3", -2, "Box");

                            mShopController.mMainController.mPopupState = true;
                            mShopController.RefreshCharge(false);
                            mShopController.mMainController.BoxOpenSaveData();
                        }
                        else
                        {
                            mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
                    }
                }
                else
                {
                    mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
                }
            }
            else if (_i == "GoldMinePlus")
            {
                // The purchase sound plays before the cap and gem checks, so refused attempts play
                // it too.
                csBGMManager.PlayEffect("Sound_0_10_item_buy");

                string _level = csCashItemInfoManager.GetInstance().GetItemCount("GoldMineGoldPlusLevel");

                // Level 10 is the cap, and the price is worked out only below it.
                if (_level == "10")
                {
                    mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"));
                }
                else
                {
                    int _tempDieValue = 40;
                    if (_level != "0")
                    {
                        _tempDieValue = _tempDieValue + (10 * (int.Parse(_level) - 1));
                    }

                    int _currentGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));

                    // Example: at level 3 the price is 60, so at least 60 gems are needed.
                    if (_tempDieValue <= _currentGem)
                    {
                        csBGMManager.PlayEffect("Sound_0_09_level_up");

                        //Effect------------------------------
                        GameObject _lvEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup", string.Empty);
                        // mLvUpPos needs at least five entries: this row uses index 4, and the
                        // others use 0, 1 and 2.
                        _lvEffect.transform.position = mLvUpPos[4].position;
                        //Effect------------------------------

                        csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", _tempDieValue.ToString(), false);
                        // Each level adds 0.1 to the bonus, which RefreshList shows as 10 more
                        // percentage points.
                        csCashItemInfoManager.GetInstance().AddItemCount("GoldMinegoldPlusValue", "0.1",true);
                        csCashItemInfoManager.GetInstance().AddItemCount("GoldMineGoldPlusLevel", "1", false);
                        
                        mShopController.RefreshCharge(false);
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
                    }
                }
            }
            else if (_i == "DieTimeAdd")
            {
                // Costs 20 + 50 × level honor. Honor is checked before the level cap, so a capped
                // player short of honor sees Text_1_128, not Text_1_129.
                csBGMManager.PlayEffect("Sound_0_10_item_buy");
                int _currentHonor = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor"));
                string _dieLevel = csCashItemInfoManager.GetInstance().GetItemCount("DieTimeAddCount");
                int _didLevleInt = int.Parse(_dieLevel);
                int _tempDieValue = 20;
                _tempDieValue += (50 * _didLevleInt);

                if (_currentHonor >= _tempDieValue)
                {
                    // Level 0 takes the first-purchase branch below, which adds 0.1. Each later
                    // level below 10 adds 0.05. Example: level 0 costs 20 and gives +0.1; level 1
                    // costs 70 and gives +0.05.
                    if (_didLevleInt > 0)
                    {
                        if (_didLevleInt < 10)
                        {
                            csBGMManager.PlayEffect("Sound_0_09_level_up");

                            //Sell
                            csCashItemInfoManager.GetInstance().SubItemCount("CurrentHonor", _tempDieValue.ToString(), false);

                            //Effect------------------------------
                            GameObject _lvEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup", string.Empty);
                            _lvEffect.transform.position = mLvUpPos[0].position;
                            //Effect------------------------------

                            string _sValue = csCashItemInfoManager.GetInstance().GetItemCount("DieTimeAdd");
                            float _locationValue = float.Parse(_sValue);
                            _locationValue += 0.05f;
                            // Later levels use SetItemCount and write the new level and value
                            // outright.
                            csCashItemInfoManager.GetInstance().SetItemCount("DieTimeAddCount", (_didLevleInt + 1).ToString());
                            csCashItemInfoManager.GetInstance().SetItemCount("DieTimeAdd", _locationValue.ToString());
                            mShopController.RefreshCharge(false);
                        }
                        else
                        {
                            mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"));
                        }
                    }
                    else
                    {
                        // First purchase at level 0 needs no cap check. AddItemCount is passed
                        // _didLevleInt + 1, which is 1 here.
                        csBGMManager.PlayEffect("Sound_0_09_level_up");

                        //Sell
                        csCashItemInfoManager.GetInstance().SubItemCount("CurrentHonor", _tempDieValue.ToString(), false);

                        //Effect------------------------------
                        GameObject _lvEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup", string.Empty);
                        _lvEffect.transform.position = mLvUpPos[0].position;
                        //Effect------------------------------


                        csCashItemInfoManager.GetInstance().AddItemCount("DieTimeAddCount", (_didLevleInt + 1).ToString(),false);
                        csCashItemInfoManager.GetInstance().AddItemCount("DieTimeAdd", "0.1",true);
                        mShopController.RefreshCharge(false);
                    }
                }
                else
                {
                    mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"));
                }
			}
            else if (_i == "RefreshHpAdd")
            {
                // Same honor price as DieTimeAdd, but with no separate first-purchase branch:
                // every level below 10 adds 0.5 to RefreshHp.
                csBGMManager.PlayEffect("Sound_0_10_item_buy");
                int _currentHonor = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor"));
                string _dieLevel = csCashItemInfoManager.GetInstance().GetItemCount("RefreshHpCount");
                int _didLevleInt = int.Parse(_dieLevel);

                int _tempDieValue = 20;
                _tempDieValue += (50 * _didLevleInt);

                if (_currentHonor >= _tempDieValue)
                {
                    if (_didLevleInt < 10)
                    {
                        csBGMManager.PlayEffect("Sound_0_09_level_up");

                        //Effect------------------------------
                        GameObject _lvEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup", string.Empty);
                        _lvEffect.transform.position = mLvUpPos[1].position;
                        //Effect------------------------------

                        csCashItemInfoManager.GetInstance().SubItemCount("CurrentHonor", _tempDieValue.ToString(), false);

                        string _sValue = csCashItemInfoManager.GetInstance().GetItemCount("RefreshHp");
                        float _locationValue = float.Parse(_sValue);
                        // Example: 1.0 becomes 1.5, which RefreshList shows as 150%.
                        _locationValue += 0.5f;
                        csCashItemInfoManager.GetInstance().SetItemCount("RefreshHpCount", (_didLevleInt + 1).ToString());
                        csCashItemInfoManager.GetInstance().SetItemCount("RefreshHp", _locationValue.ToString());
                        mShopController.RefreshCharge(false);
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"));
                    }
                }
                else
                {
                    mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"));
                }
            }
            else if (_i == "GetGoldAuto")
            {
                // Costs 80 + 10 × level gems, and the gems are checked before the cap of 15.
                csBGMManager.PlayEffect("Sound_0_10_item_buy");
                int _currentGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
                string _dieLevel = csCashItemInfoManager.GetInstance().GetItemCount("GetGoldAutoCount");
                int _didLevleInt = int.Parse(_dieLevel);

                int _tempDieValue = 80;
                _tempDieValue += (_didLevleInt * 10);

                if (_currentGem >= _tempDieValue)
                {
                    // Level 0 takes the first-purchase branch, which passes 1 for the level and
                    // 100 for GetGoldAuto, with no level-up sound or effect. Each later level
                    // lowers the value by 5 seconds: 100 becomes 95, shown as 01:35.
                    if (_didLevleInt > 0)
                    {
                        if (_didLevleInt < 15)
                        {
                            csBGMManager.PlayEffect("Sound_0_09_level_up");

                            //Effect------------------------------
                            GameObject _lvEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup", string.Empty);
                            _lvEffect.transform.position = mLvUpPos[2].position;
                            //Effect------------------------------

                            csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", _tempDieValue.ToString(), false);

                            string _sValue = csCashItemInfoManager.GetInstance().GetItemCount("GetGoldAuto");
                            int _iValue = int.Parse(_sValue);
                            _iValue -= 5;
                            csCashItemInfoManager.GetInstance().SetItemCount("GetGoldAutoCount", (_didLevleInt + 1).ToString());
                            csCashItemInfoManager.GetInstance().SetItemCount("GetGoldAuto", _iValue.ToString());

                            // GetAutoGoldSetting is called after the new value is stored, in both
                            // branches.
                            mShopController.mMainController.mEnemyCreateController.GetAutoGoldSetting();
                            mShopController.RefreshCharge(false);
                        }
                        else
                        {
                            mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"));
                        }
                    }
                    else
                    {
                        csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", _tempDieValue.ToString(), false);
                        csCashItemInfoManager.GetInstance().AddItemCount("GetGoldAutoCount", (_didLevleInt + 1).ToString(),false);
                        csCashItemInfoManager.GetInstance().AddItemCount("GetGoldAuto", "100",false);
                        mShopController.mMainController.mEnemyCreateController.GetAutoGoldSetting();
                        mShopController.RefreshCharge(false);
                    }
                }
                else
                {
                    mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
                }
            }
            else if (_i == "GetBoxAuto")
            {
                // One-time unlock for 400 gems, recorded as GetBoxAutoState Y. Once it is set,
                // further presses show Text_1_129. This branch has no network check and plays no
                // sound.
                Debug.Log("GetBoxAuto");
                string _autoState = csPlayerSecure.GetInstance().GetString("GetBoxAutoState");
                if (_autoState != "Y")
                {

                    int _currentGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
                    if (_currentGem >= 400)
                    {
                        csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "400", false);
                        csPlayerSecure.GetInstance().SetString("GetBoxAutoState", "Y");
                        mShopController.RefreshCharge(false);
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
                    }
                }
                else
                {
                    mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"));
                }
            }



            // Runs after every RESULT, refused ones included, so all labels match the stored
            // values.
            RefreshList();
			
		}
	}
}
