/*
 * Drives one row of a hero house list. RefreshSlot shows a stored hero, an empty open slot or a
 * locked slot with its unlock price, and the button handlers act on that row. Moving a hero out
 * builds a dictionary from the row's data and the "Hero" XML record, adds it to the active heroes
 * and removes the row by mIndex. Unlocking a slot and recalling a dispatched hero both go through
 * a confirmation popup whose answer returns as a tag to Listener. A dispatch timer counts seconds
 * in mIngTime through a one-second Invoke loop and marks the row "End" when its end time is
 * reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cs hero house list.
/// </summary>
public class csHeroHouseList : csEventReceiver
{
    /// <summary>
    /// The m controller.
    /// </summary>
    public csHeroHousePopupController mController; 
    /// <summary>
    /// The m close object.
    /// </summary>
    public GameObject mCloseObj;
    /// <summary>
    /// The m open object.
    /// </summary>
    public GameObject mOpenObj;
    /// <summary>
    /// The m hero object.
    /// </summary>
    public GameObject mHeroObj;
    /// <summary>
    /// The m hero sprite.
    /// </summary>
    public UISprite mHeroSprite;
    /// <summary>
    /// The m level label.
    /// </summary>
    public UILabel mLevelLabel;
    /// <summary>
    /// The m class label.
    /// </summary>
    public UILabel mClassLabel;
    /// <summary>
    /// The m strong label.
    /// </summary>
    public UILabel mStrongLabel;
    /// <summary>
    /// Weapon-type icon. RefreshSlot sets its name to "Ui_WeaponType_" plus the XML AttackType plus
    /// "2".
    /// </summary>
    public UISprite mTypeSprite;
    /// <summary>
    /// Shows the hero's localized type text, read from the XML key "Type_" plus the current
    /// language code.
    /// </summary>
    public UILabel mTypeLabel;

    /// <summary>
    /// The m price type.
    /// </summary>
    public UISprite mPriceType;
    /// <summary>
    /// The m price label.
    /// </summary>
    public UILabel mPriceLabel;

    /// <summary>
    /// Container for the remaining-time display. It is shown only while DispatchState is "Y" or
    /// "End" and hidden for every other state.
    /// </summary>
    public GameObject mDispatchObj;
    /// <summary>
    /// Remaining dispatch time as HH:MM:SS. DispatchTimeLabel writes it once per tick, and
    /// RefreshSlot writes "00:00:00" when the dispatch has ended.
    /// </summary>
    public UILabel mDispatchTimeLabel;
    /// <summary>
    /// Its normalSprite is "Ui_Button_Popup_01" while a dispatch is running and
    /// "Ui_Button_Popup_02" in every other state.
    /// </summary>
    public UIButton mDispatchButton;
    /// <summary>
    /// Localized caption for the dispatch button, chosen from three texts: running, ended and idle.
    /// </summary>
    public UILabel mDispatchLabel;
    /// <summary>
    /// The m hero info.
    /// </summary>
    public Dictionary<string, string> mHeroInfo = new Dictionary<string, string>();
    /// <summary>
    /// The index of the m.
    /// </summary>
    private int mIndex;
    /// <summary>
    /// Seconds elapsed in the current dispatch. DispatchTimeSetting sets it, RefreshDispatchTime
    /// adds one per tick, and DispatchTimeLabel subtracts it from DispatchEndTime to get the time
    /// left.
    /// </summary>
    private int mIngTime;
    #region 
    /// <summary>
    /// Refreshs the slot.
    /// </summary>
    /// <param name="_info">Info.</param>
    /// <param name="_index">Index.</param>
    /// <param name="_state">State.</param>
    public void RefreshSlot(Dictionary<string, string> _info, int _index, string _state){
        // Keeps a reference to the caller's dictionary, not a copy. Later writes such as
        // DispatchState or DispatchIngTime therefore also change the dictionary the list passed
        // in.
        mHeroInfo = _info;
        mIndex = _index;
        // _state is one of "Hero", "Open" or "Close". Any other value changes nothing on the row
        // except the stored info and index.
        if(_state == "Hero"){
            string language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
            // If no language is stored, "kr" is used, so the XML lookup becomes "Type_kr".
            if( language == string.Empty ){
                language = "kr";
            }
            Dictionary<string,string> heroXml = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo["Key"]);

            mCloseObj.SetActive(false);
            mOpenObj.SetActive(true);
            mHeroObj.SetActive(true);
            mHeroSprite.spriteName=heroXml["Icon"];
            int maxLevel = int.Parse(heroXml["MaxLevel"]);
            // The level cap adds a cash-item bonus for the hero's class, so the label reads as
            // "Lv. 12/40" when MaxLevel is 30 and the bonus count is 10.
            int maxLevelPlus = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_"+heroXml["Class"]+"_MaxLevelPlus"));
            maxLevel += maxLevelPlus;
            mLevelLabel.text="Lv. "+mHeroInfo["Level"]+"/"+maxLevel.ToString();
            mTypeSprite.spriteName = "Ui_WeaponType_"+heroXml["AttackType"]+"2";
            mTypeLabel.text = heroXml["Type_"+language];
            // The class letter is passed through ConverterClass, which adds a color tag.
            mClassLabel.text = ConverterClass(heroXml["Class"]);
            mStrongLabel.text = "+"+mHeroInfo["HeroUpGradeCount"];

            // Rows saved without a DispatchState key are shown like an idle "N" row: no timer and
            // the idle caption.
            if( mHeroInfo.ContainsKey("DispatchState")){
                if( mHeroInfo["DispatchState"] == "Y"){
                    mDispatchObj.SetActive(true);
                    mDispatchButton.normalSprite = "Ui_Button_Popup_01";
                    // DispatchTimeSetting works out the elapsed time and starts the one-second
                    // refresh loop.
                    mDispatchLabel.text = LO.UILabelString("Text_1_426");
                    //파견중 남은시간 돌아가게 하기
                    DispatchTimeSetting();
                }else if ( mHeroInfo["DispatchState"]=="End" ){
                    mDispatchObj.SetActive(true);
                    mDispatchButton.normalSprite = "Ui_Button_Popup_02";
                    mDispatchLabel.text = LO.UILabelString("Text_1_428");
                    // The countdown is not running in this state, so the finished time is written
                    // directly.
                    mDispatchTimeLabel.text = "00:00:00";
                }else{
                    mDispatchObj.SetActive(false);
                    mDispatchButton.normalSprite = "Ui_Button_Popup_02";
                    mDispatchLabel.text = LO.UILabelString("Text_1_427");
                }

            }else{
                mDispatchObj.SetActive(false);
                mDispatchButton.normalSprite = "Ui_Button_Popup_02";
                mDispatchLabel.text = LO.UILabelString("Text_1_427");
            }

        }else if( _state == "Open" ){
            mDispatchObj.SetActive(false);
            mCloseObj.SetActive(false);
            mOpenObj.SetActive(true);
            mHeroObj.SetActive(false);
            // An open but empty slot. The hero block is hidden and the portrait is reset so an
            // earlier hero's icon does not stay on the row.
            mHeroSprite.spriteName = "Icon_Chara_None";
        }else if ( _state == "Close" ){
            mDispatchObj.SetActive(false);
            mCloseObj.SetActive(true);
            mOpenObj.SetActive(false);

            // HousePopupCount is stored as "Count_N". Removing the prefix leaves N, and an empty
            // value falls back to 3. The same parse and price formula appear in
            // ButtonActionSlotOpen and Listener, so the three places must stay the same.
            string slotState = csPlayerSecure.GetInstance().GetString("HousePopupCount");
            slotState=slotState.Replace("Count_",string.Empty);
            if( slotState == string.Empty ){
                slotState = "3";
            }

            int slotInteger = int.Parse(slotState);

            int price = 0;
            float price_state = slotInteger%2;
            // An odd count is priced in diamonds: 20 + (N/2 - 1)*10. For example, N=3 gives 1-1=0,
            // so 20, and N=5 gives 2-1=1, so 30.
            if( price_state>0 ){
                int numState = slotInteger/2;
                numState--;
                price = 20+numState*10;
                mPriceType.spriteName="Ui_Icon_Dia";
                mPriceLabel.text=price.ToString();
            }else{
                // An even count is priced in badges: 2000 + (N/2 - 2)*1000. For example, N=4 gives
                // 2000 and N=6 gives 3000.
                int numState = slotInteger/2;
                numState-=2;
                price = 2000+numState*1000;
                mPriceType.spriteName="Ui_Icon_Badge";
                mPriceLabel.text=price.ToString();
            }
        }
    }
     
    #endregion
    /// <summary>
    /// Buttons the action move to slot.
    /// </summary>
    public void ButtonActionMoveToSlot(){
        // Decides what the row button does from the dispatch state. "Y" asks before recalling the
        // hero, "End" collects the result, and any other state or a missing key moves the hero out
        // right away.
        if( mHeroInfo.ContainsKey("DispatchState") ){
            if( mHeroInfo["DispatchState"] == "Y"){
                GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
                obj.transform.parent = mController.mMainController.mAnchor_Center;
                obj.transform.position = Vector3.zero;
                obj.transform.localScale = new Vector3(1f,1f,1f);

                // The popup calls Listener on this object with "DispatchOutYes" when the player
                // confirms. The recall itself happens there.
                obj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_425"), "DispatchOutYes", "DispatchOutNo", false);
                // Registered with the popup controller so it can find the open confirmation popup.
                mController.mMainController.mPopupController.mSlotBuyPopup = obj.GetComponent<csSlotBuyPopup>();

            }else if(mHeroInfo["DispatchState"] == "End"){
                // Collecting a finished dispatch needs a LAN or mobile data connection, as
                // reported by CheckNetwork. With no connection, only a message is shown.
                if( CheckNetwork() ){
                    // Setting the state to "N" and saving it by mIndex before the result popup
                    // means the same result cannot be collected twice.
                    mHeroInfo["DispatchState"] = "N";
                    csPlayerInfoManager.GetInstance().SetHousePopupInfo(mIndex, mHeroInfo);
                    //컨트롤러에 표시해주기
                    string dispatchClass = mHeroInfo["Class"];
                    // The result popup key is the hero's Class followed by the chosen dispatch
                    // duration. For example, "A" and "60" give "A_60".
                    dispatchClass=dispatchClass+"_"+mHeroInfo["DispatchSelectTime"];
                    mController.DispatchResultPopup(dispatchClass);
                    //카운트 줄이기
                    string dispatchCount = csPlayerSecure.GetInstance().GetString("DispatchCount");
                    dispatchCount=dispatchCount.Replace("Count_",string.Empty);
                    if( dispatchCount == string.Empty ){
                        dispatchCount = "0";
                    }
                    int intCount = int.Parse(dispatchCount);
                    // Frees one of the running dispatch slots. The count never goes below 0, even
                    // if the stored value is missing or already 0.
                    intCount--;
                    if( intCount < 0){
                        intCount = 0;
                    }
                    csPlayerSecure.GetInstance().SetString("DispatchCount", "Count_"+intCount.ToString());
                    mController.RefreshList();
                }else{
                    mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
                }
                   
            }else{
                // DispatchState is present but is neither "Y" nor "End", for example "N", so the
                // hero is moved to the active list.
                SlotToMove();
            }
        }else{
            SlotToMove();
        }
    }

    private void SlotToMove(){
        int count = csPlayerInfoManager.GetInstance().GetHeroCount();
        // The move is allowed only if the key "OpenHeroButtonSlot_" followed by the current hero
        // count holds "Y". For example, with 4 active heroes the key checked is
        // "OpenHeroButtonSlot_4".
        string slotState = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_"+count.ToString());
        string speedUpState = csPlayerSecure.GetInstance().GetString("SpeedUpState");

        if( slotState == "Y" ){
            string heroInfoKey = mHeroInfo["Key"];
            Dictionary<string,string> heroInfo = csPlayerInfoManager.GetInstance().GetXmlData("Hero", heroInfoKey);

            Dictionary<string,string> moveInfo = new Dictionary<string, string>();
            moveInfo.Add("Key",heroInfoKey);
            moveInfo.Add("Level", mHeroInfo["Level"]);
            // The moved hero starts ready to fight. Its death timer is cleared both in the
            // dictionary and in csPlayerSecure under "DieTimeIng_" plus its key.
            moveInfo.Add("BattleState", "Ready");
            moveInfo.Add("CurrentDieTimeIng", "0");
            csPlayerSecure.GetInstance().SetString("DieTimeIng_"+heroInfoKey, "Time_0");
            moveInfo.Add("DieServerTime", "0");
            moveInfo.Add("AttackType", heroInfo["AttackType"]);
            moveInfo.Add("AttackCount", heroInfo["AttackCount"]);

            if( mHeroInfo.ContainsKey("HeroLockState")){
                moveInfo.Add("HeroLockState", mHeroInfo["HeroLockState"]);
            }else{
                // Rows with no lock state enter the active list unlocked.
                moveInfo.Add("HeroLockState", "UnLock");
            }

            if( mHeroInfo.ContainsKey("StatusCount")){
                // Only StatusCount is checked. The other four Status keys are read on the
                // assumption that they were saved together with it.
                moveInfo.Add("StatusCount", mHeroInfo["StatusCount"]);
                moveInfo.Add("StatusHp", mHeroInfo["StatusHp"]);
                moveInfo.Add("StatusGold", mHeroInfo["StatusGold"]);
                moveInfo.Add("StatusAtk", mHeroInfo["StatusAtk"]);
                moveInfo.Add("StatusCri", mHeroInfo["StatusCri"]);
            }


            // AttackType picks the animation trigger and the prefab. "Short" and "Sturn" use
            // "Attack" and "Spear" uses "Degger", all on Character_Base. "Gold" uses
            // CharacterGold_Base. Every other type uses CharacterArrow_Base, and only "Long" and
            // "Magic" get a trigger.
            if( heroInfo["AttackType"] == "Short" || heroInfo["AttackType"] == "Sturn" || heroInfo["AttackType"] == "Spear"){
                if( heroInfo["AttackType"] == "Short" || heroInfo["AttackType"] == "Sturn"){
                    moveInfo.Add("AttackTriger", "Attack");
                }else if( heroInfo["AttackType"] == "Spear" ){
                    moveInfo.Add("AttackTriger", "Degger");
                }
                moveInfo.Add("HeroObjName", "char/Character_Base");
            }else if( heroInfo["AttackType"] == "Gold" ){
                moveInfo.Add("AttackTriger", "Attack");
                moveInfo.Add("HeroObjName", "char/CharacterGold_Base");
            }else {
                if( heroInfo["AttackType"] == "Long"){
                    moveInfo.Add("AttackTriger", "Arrow");
                }else if( heroInfo["AttackType"] == "Magic" ){
                    moveInfo.Add("AttackTriger", "Magic");
                }
                moveInfo.Add("HeroObjName", "char/CharacterArrow_Base");
            }

            // Turns the level into a bonus factor of (Level-1)*0.1. Level 1 gives 0, and Level 6
            // gives 0.5.
            float level = float.Parse(mHeroInfo["Level"]);
            level--;
            level*=0.1f;

            ///현재 체력 보상시 체력에 레벨과 강화 적용 하는거
            int heroAtt = int.Parse(heroInfo["Att"]);
            int heroHp = int.Parse(heroInfo["MaxHp"]);
            // At level 1 the factor is 0, and the base MaxHp is kept.
            if( level != 0){
                // MultiplicationInfo returns value + ceil(value*factor). For example, MaxHp 100 at
                // Level 6 gives 100 + 50 = 150.
                int heroHpLevel = MultiplicationInfo(heroHp, level);
                heroHp = heroHpLevel;
            }

            int heroBaseHp = int.Parse(heroInfo["MaxHp"]);
            int upGradeCount = int.Parse(mHeroInfo["HeroUpGradeCount"]);
            // Upgrades add HP worked out from the hero's HP at the class level cap, not at its
            // current level.
            if( upGradeCount > 0 ){
                float upGradeAdd = upGradeCount*0.1f;
                int maxLevelPlus = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_"+heroInfo["Class"]+"_MaxLevelPlus"));
                float maxLevel = float.Parse(heroInfo["MaxLevel"]);
                maxLevel += maxLevelPlus;
                maxLevel--;
                // The cap factor is (MaxLevel + bonus - 1)*0.1. For example, MaxLevel 11 with no
                // bonus gives 1.0, so the HP at the cap is 100 + 100 = 200.
                maxLevel*=0.1f;
                int maxLevelHp = int.Parse(heroInfo["MaxHp"]);
                maxLevelHp = MultiplicationInfo(maxLevelHp, maxLevel);
                // UpGradeValue returns ceil(value*factor). For example, 5 upgrades give a factor
                // of 0.5, so 200 gives 100, and the stored HP becomes 150 + 100 = 250.
                heroBaseHp = UpGradeValue(maxLevelHp, upGradeAdd);
                heroHp += heroBaseHp;
            }

            // The new current HP is saved as "Hp_" plus the value, which gives the hero full HP
            // when it joins the list.
            csPlayerSecure.GetInstance().SetString("CurrentHp_"+heroInfoKey, "Hp_"+heroHp.ToString());
            moveInfo.Add("DieTimeAddCount", mHeroInfo["DieTimeAddCount"]);
            moveInfo.Add("CurrentDieTime", heroInfo["DieTime"]);
            moveInfo.Add("HeroCount", mHeroInfo["HeroCount"]);
            moveInfo.Add("HeroUpGradeCount", mHeroInfo["HeroUpGradeCount"]);
            moveInfo.Add("Class", heroInfo["Class"]);
            // The hero is added to the active list first. Then the row at mIndex is removed, and
            // the list is redrawn.
            csPlayerInfoManager.GetInstance().AddHeroInfoDic(moveInfo);
            csPlayerInfoManager.GetInstance().SellHousePopup(mIndex);
            mController.RefreshList();
        }else{
            // The next hero slot is not open, so the hero stays in the house.
            mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"));
        }
        
    }

    /// <summary>
    /// Buttons the action slot open.
    /// </summary>
    public void ButtonActionSlotOpen(){
        //csShopPopupListCell 참고 사용재화 체크
        string slotState = csPlayerSecure.GetInstance().GetString("HousePopupCount");
        // Works out the price with the same HousePopupCount parse and odd/even formula as
        // RefreshSlot, so the check uses the price the row shows.
        slotState=slotState.Replace("Count_",string.Empty);
        if( slotState == string.Empty ){
            slotState = "3";
        }

        int slotInteger = int.Parse(slotState);

        int price = 0;
        float price_state = slotInteger%2;
        string priceType = string.Empty;
        if( price_state>0 ){
            int numState = slotInteger/2;
            numState--;
            price = 20+numState*10;
            priceType = "Gem";
        }else{
            int numState = slotInteger/2;
            numState-=2;
            price = 2000+numState*1000;
            priceType = "Honor";
        }

        // The balance is read from "CurrentGem" or "CurrentHonor", matching the price type.
        int purchase = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Current"+priceType));
        if( purchase >= price){
            GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
            obj.transform.parent = mController.mMainController.mAnchor_Center;
            obj.transform.position = Vector3.zero;
            obj.transform.localScale = new Vector3(1f,1f,1f);

            // The popup calls Listener with "SlotOpenYes" when the player confirms, and the
            // purchase is made there.
            obj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_372"), "SlotOpenYes", "SlotOpenNo", false);
            mController.mMainController.mPopupController.mSlotBuyPopup = obj.GetComponent<csSlotBuyPopup>();
        }
        else if( priceType == "Honor"){
            // The Honor and Gem cases show different messages when the balance is too low.
            mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"));
        }
        else{
            mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
        }

        // Runs on every path, including when the confirmation popup has only just been opened.
        mController.RefreshList();
    }



    /// <summary>
    /// Listener the specified _tag, _info and _transform.
    /// </summary>
    /// <param name="_tag">Tag.</param>
    /// <param name="_info">Info.</param>
    /// <param name="_transform">Transform.</param>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null){
        // Receives the confirmation popup's answers. "SlotOpenYes" buys a house slot and
        // "DispatchOutYes" recalls a dispatched hero. Any other tag is ignored.
        if( _tag == "SlotOpenYes"){
            string slotState = csPlayerSecure.GetInstance().GetString("HousePopupCount");
            slotState=slotState.Replace("Count_",string.Empty);
            if( slotState == string.Empty ){
                slotState = "3";
            }

            int slotInteger = int.Parse(slotState);

            int price = 0;
            float price_state = slotInteger%2;
            string priceType = string.Empty;
            // The price is worked out from the count before it is increased, so the charge matches
            // the price that was shown and confirmed.
            if( price_state>0 ){
                int numState = slotInteger/2;
                numState--;
                price = 20+numState*10;
                priceType = "Gem";
            }else{
                int numState = slotInteger/2;
                numState-=2;
                price = 2000+numState*1000;
                priceType = "Honor";
            }

            ///카운트 증가, 화폐 감소
            slotInteger++;
            // The current and maximum slot counts are both set to the new value, and then the
            // price is taken from the matching currency.
            csPlayerSecure.GetInstance().SetString("HousePopupCount","Count_"+slotInteger.ToString());
            csPlayerSecure.GetInstance().SetString("HousePopupMaxCount","Count_"+slotInteger.ToString());
            csCashItemInfoManager.GetInstance().SubItemCount("Current"+priceType, price.ToString());
            mController.RefreshList();
        }else if( _tag == "DispatchOutYes" ){
            string dispatchCount = csPlayerSecure.GetInstance().GetString("DispatchCount");
            dispatchCount=dispatchCount.Replace("Count_",string.Empty);
            if( dispatchCount == string.Empty ){
                dispatchCount = "0";
            }
            int intCount = int.Parse(dispatchCount);
            intCount--;
            if( intCount < 0){
                intCount = 0;
            }
            csPlayerSecure.GetInstance().SetString("DispatchCount", "Count_"+intCount.ToString());
            // Stops the one-second countdown so it cannot mark this row "End" after the hero has
            // left.
            if( IsInvoking("RefreshDispatchTime")){
                CancelInvoke("RefreshDispatchTime");
            }

            // DispatchCount has already been lowered when SlotToMove runs.
            SlotToMove();
            mController.RefreshList();
        }
    }
    #region
    /// <summary>
    /// Converters the class.
    /// </summary>
    /// <returns>The class.</returns>
    /// <param name="_class">Class.</param>
    private string ConverterClass (string _class)
    {
        if (_class == "C") {
            // Each grade letter gets a color tag in square brackets before it for the label to
            // display. Any other value is returned unchanged.
            _class = "[E8CA97FF]C" ;
        } else if (_class == "B") {
            _class = "[21BFFAFF]B";
        } else if (_class == "A") {
            _class = "[FA4826FF]A";
        } else if (_class == "S") {
            _class = "[FDB349FF]S";
        } else if (_class == "SS") {
            _class = "[FE27E8FF]SS";
        }
        return _class;
    }

    private int UpGradeValue(int _value, float _add){
        // Rounds the scaled value up. For example, 77.2 becomes 78.
        float temp = _value*_add;
        temp = Mathf.Ceil(temp);
        _value = (int)temp;
        return _value;
    }

    private int MultiplicationInfo(int _value, float _add){
        // Unlike UpGradeValue, this adds the rounded-up increase to the original value.
        float temp = _value*_add;
        temp = Mathf.Ceil(temp);
        _value +=(int)temp;
        return _value;
    }
    #endregion
    #region
    /// <summary>
    /// Starts a dispatch, collects a finished one, or refuses while one is running, based on the
    /// row's DispatchState.
    /// </summary>
    public void ButtonActionDispatch(){
        string dispatchState = string.Empty;
        if( mHeroInfo.ContainsKey("DispatchState")){
            dispatchState = mHeroInfo["DispatchState"];
        }

        if( dispatchState == string.Empty || dispatchState == "N"){
            int round = 0;
            int yearSalary = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("YearSalary"));
            // The number of dispatches allowed at once depends on YearSalary: 3, 6 or 9 by band,
            // and 10 from 1,200,000,000 up. Below 1,000,000 round stays 0 and dispatch is refused.
            if( yearSalary >= 1000000 && yearSalary < 100000000 ){
                round = 3;
            }else if( yearSalary >= 100000000 && yearSalary < 500000000 ){
                round = 6;
            }else if( yearSalary >= 500000000 && yearSalary < 1200000000 ){
                round = 9;
            }else if( yearSalary >= 1200000000 ){
                round = 10;
            }

            if( round > 0 ){
                string dispatchCount = csPlayerSecure.GetInstance().GetString("DispatchCount");
                dispatchCount=dispatchCount.Replace("Count_",string.Empty);
                if( dispatchCount == string.Empty ){
                    dispatchCount = "0";
                }
                int intCount = int.Parse(dispatchCount);
                // The number of dispatches already running (DispatchCount) must be below the
                // allowed number, round. For example, with round 3 the fourth dispatch is refused.
                if( intCount < round ){
                    //파견 갈 지방 선택
                    mController.ShowDispatchPopup(mIndex, 0);
                }else{
                    mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_431"));
                }
            }else{
                mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_432"));
            }
        }else if (dispatchState == "End" ){
            if( CheckNetwork() ){
                //이미 진행이 끝났으면. 결과 보여주고 N으로 바꾸기-저장
                mHeroInfo["DispatchState"] = "N";
                // The state is saved as "N" before the result is shown, in the same way as in
                // ButtonActionMoveToSlot.
                csPlayerInfoManager.GetInstance().SetHousePopupInfo(mIndex, mHeroInfo);
                mController.RefreshList();

                //결과 칭호 호출 1등급, 랜덤 레이블, 시간
                string dispatchClass = mHeroInfo["Class"];
                // Builds the same Class_DispatchSelectTime result key as ButtonActionMoveToSlot.
                dispatchClass=dispatchClass+"_"+mHeroInfo["DispatchSelectTime"];
                mController.DispatchResultPopup(dispatchClass);

                //카운트 줄이기
                string dispatchCount = csPlayerSecure.GetInstance().GetString("DispatchCount");
                dispatchCount=dispatchCount.Replace("Count_",string.Empty);
                if( dispatchCount == string.Empty ){
                    dispatchCount = "0";
                }
                int intCount = int.Parse(dispatchCount);
                intCount--;
                if( intCount < 0){
                    intCount = 0;
                }
                csPlayerSecure.GetInstance().SetString("DispatchCount", "Count_"+intCount.ToString());

                // Stops any countdown still scheduled for this row.
                if( IsInvoking("RefreshDispatchTime")){
                    CancelInvoke("RefreshDispatchTime");
                }
            }else{
                mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
            }
               
        }else if (dispatchState == "Y"){
            //메시지  "파견중인 용병은 파견 취소 후 개조가 가능합니다."
            mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_433"));
                
        }
    }

    private void DispatchTimeSetting(){
        // DispatchStartTime is a server timestamp. When it is greater than 0, the elapsed time is
        // recalculated from the current time. Otherwise, the last saved DispatchIngTime is used.
        int serverStartTime = int.Parse(mHeroInfo["DispatchStartTime"]);
        int currentTime = csTimerCheckedUtill.GetInstance().GetTime();

        mIngTime = int.Parse(mHeroInfo["DispatchIngTime"]);
        if( serverStartTime > 0 ){
            mIngTime = currentTime-serverStartTime;
        }

        // The label is drawn right away so the row does not show an old value for the first
        // second.
        DispatchTimeLabel();
        // The IsInvoking check stops repeated refreshes of the row from scheduling more than one
        // tick at a time.
        if( !IsInvoking("RefreshDispatchTime") ){
            Invoke("RefreshDispatchTime",1.0f);
        }

    }

    /// <summary>
    /// One tick of the countdown. It adds one second, saves the elapsed time back into mHeroInfo,
    /// and either finishes the dispatch or schedules the next tick.
    /// </summary>
    private void RefreshDispatchTime(){
        mIngTime++;
        mHeroInfo["DispatchIngTime"] = mIngTime.ToString();

        int endTime = int.Parse(mHeroInfo["DispatchEndTime"]);

        // When the elapsed time reaches DispatchEndTime, the row is saved as "End" and the list is
        // redrawn. No further tick is scheduled.
        if( endTime <= mIngTime ){
            mHeroInfo["DispatchState"] = "End";
            csPlayerInfoManager.GetInstance().SetHousePopupInfo(mIndex, mHeroInfo);

            mController.RefreshList();
        }else if( !IsInvoking("RefreshDispatchTime") ){
            Invoke("RefreshDispatchTime",1.0f);
        }
        DispatchTimeLabel();
    }

    private void DispatchTimeLabel(){
        // Time left = DispatchEndTime - mIngTime. For example, 3725 seconds gives 1 hour and 125
        // seconds, or 2 minutes and 5 seconds.
        int time = int.Parse(mHeroInfo["DispatchEndTime"]) - mIngTime;
        if( time >= 3600){
            int hour = ( time / 3600);
            time -=  (3600*hour);
            int min = ( time /60);
            int sec = ( time % 60);
            string minToString = string.Format("{0:D2}",min.ToString());
            string secToString = string.Format("{0:D2}",sec.ToString());
            // The Length check adds a leading zero to one-digit minutes and seconds, so 2 and 5
            // become "02" and "05".
            if( minToString.Length == 1){
                minToString = "0"+minToString;
            }
            if( secToString.Length == 1){
                secToString = "0"+secToString;
            }
            // The hour always gets a "0" in front of it, so the example shows as "01:02:05".
            mDispatchTimeLabel.text = "0"+hour.ToString() + ":"+minToString+":"+secToString;
        }else{
            // An overrun is clamped to zero, so the label shows "00:00:00" and never a negative
            // time.
            if( time < 0 ){
                time = 0;
            }
            int min = ( time /60);
            int sec = ( time % 60);
            string minToString = string.Format("{0:D2}",min.ToString());
            string secToString = string.Format("{0:D2}",sec.ToString());
            if( minToString.Length == 1){
                minToString = "0"+minToString;
            }
            if( secToString.Length == 1){
                secToString = "0"+secToString;
            }
            mDispatchTimeLabel.text = "00:"+minToString+":"+secToString;
        }
    }

    /// <summary>
    /// Returns true if Unity reports a LAN or mobile data connection, and false when neither is
    /// available.
    /// </summary>
    private bool CheckNetwork(){
        switch( Application.internetReachability ){
        case NetworkReachability.ReachableViaLocalAreaNetwork:
            return true;
        case NetworkReachability.ReachableViaCarrierDataNetwork:
            return true;
        default:
            return false;
        }
    }
    #endregion
}
