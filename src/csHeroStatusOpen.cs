/*
 * Shows one hero's stat sheet and sells random permanent stat bonuses for honor, with a gem-priced
 * reset. ShowStatus loads the hero at an index, computes level and upgrade stats, and stores the
 * next bonus price in mStatusOpenPrice. The open and reset buttons check network and currency,
 * then spawn a confirmation panel whose answer returns through Listener tags. "ItemEnchanceYes"
 * spends the price, adds one random bonus and saves. The "SettingValue" and "EnchanceEnd" branches
 * then show the result and redraw the sheet. mPopup blocks closing while a confirmation is
 * pending.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class csHeroStatusOpen : csEventReceiver {
	#region Variables
	public csHeroInfoBookController mHeroInfoController;
	public csMainGameController mMainController;
	public csAnimationReceiver mEnchanceReceiver;

	public GameObject mStatusPopupObj;

	public GameObject mEnchanceObj;
	public GameObject mSuccessObj;

	public UISprite mSuccessHeroSprite;
	public UILabel mSuccessLabel;

	public UISprite mEnchanceHeroSprite;
	public UISprite mHeroSprite;
	public UILabel mHeroNameLabel;
	public UILabel mHeroClassLabel;
	public UILabel mHeroInfoLabel;
	public UILabel mHeroMoneyLabel;

	public UILabel mHonorLabel;
	public UILabel mGemLabel;
	public UILabel mHonorPriceLabel;
	public UILabel mGemPricelabel;

	/// <summary>
	/// Hero index used for loading, saving and returning to the hero book.
	/// </summary>
	private int mIndex = 0;
	/// <summary>
	/// Last bonus amount in percent units, formatted by the "SettingValue" branch.
	/// </summary>
	private float mAddValue = 0;

	private string mHeroKey = string.Empty;
	private Dictionary<string,string> mHeroInfo = new Dictionary<string, string>();

	/// <summary>
	/// True while a confirmation panel is open; ButtonActionClose does nothing while it is set.
	/// </summary>
	private bool mPopup = false;

	/// <summary>
	/// mAddType is the localized stat name; mAddType2 is the internal kind that picks the number
	/// format.
	/// </summary>
	private string mAddType = string.Empty;
	private string mAddType2 = string.Empty;

	/// <summary>
	/// Honor price of the next bonus, recomputed in ShowStatus and read by the open button and the
	/// "ItemEnchanceYes" branch.
	/// </summary>
	private int mStatusOpenPrice = 100;
	#endregion
	#region Functions
	public void ShowStatus(int _index){
		RefreshCharge();
		gameObject.SetActive(true);

		mIndex = _index;


		mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex);
		mHeroKey = mHeroInfo["Key"];
		Dictionary<string,string> _info = csPlayerInfoManager.GetInstance().GetXmlData("Hero",mHeroKey);

		int _plus = int.Parse(mHeroInfo["HeroUpGradeCount"]);

		mHeroSprite.spriteName = _info["Icon"];


		// An empty language setting falls back to "kr" when choosing the Name_ column.
		string _lan = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if( _lan == string.Empty){
			_lan = "kr";
		}

		// Bracketed hex values are NGUI color tags, and "[-]" ends the current color.
		mHeroNameLabel.text =  "[FCE9D0FF]"+_info["Name_"+_lan];
		if(_plus>0){
			mHeroNameLabel.text += "[-] [CA3100FF]+"+_plus.ToString()+"[-]";
		}


		mHeroClassLabel.text = ConverterClass(_info["Class"]);

		// Level cap is the data's MaxLevel plus a class-wide bonus item.
		int _plusMax = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_"+mHeroInfo["Class"]+"_MaxLevelPlus"));
		int _getMax = int.Parse(_info["MaxLevel"]);
		_getMax += _plusMax;

		int _getUpGradeMax = int.Parse(_info["GradeMax"]);
		int _getNextUpgrade = _plus+1;

		if(_plus>8){
			string _honorType = _info["BuyPriceType"];
			if(_honorType == "HONOR"){
				_getNextUpgrade = 9;

				_getNextUpgrade += (_plus-8)*5;
		    }else{
				_getNextUpgrade = 10;
		    }
		}else{
			_getNextUpgrade = _plus+1;
		}

		int _getMaxHp = int.Parse(_info["MaxHp"]);
		int _getAtt = int.Parse(_info["Att"]);
		int _getMoney = int.Parse(_info["Money"]);

		int _getMaxHp2 = int.Parse(_info["MaxHp"]);
		int _getAtt2 = int.Parse(_info["Att"]);
		int _getMoney2 = int.Parse(_info["Money"]);

		int _statusHp = 0;
		int _statusGold = 0;
		int _statusAtk = 0;
		float _statusCri = 0;

		// Level scaling is (Level-1)*0.1, so level 11 gives 1.0, and MultiplicationInfo turns HP
		// 500 into 1000. Level 1 gives 0 and is skipped.
		float _levelUpRate = float.Parse(mHeroInfo["Level"]);
		_levelUpRate--;
		_levelUpRate *= 0.1f;

		if(_levelUpRate != 0){
			_getMaxHp = MultiplicationInfo(_getMaxHp, _levelUpRate);
			_getAtt = MultiplicationInfo(_getAtt, _levelUpRate);
		}

		string _hpLabel = "[442F26FF]"+_getMaxHp.ToString()+"[-]";
		string _attLabel = "[442F26FF]"+_getAtt.ToString()+"[-]";

		int _addStatusCount = 0;

		// The upgrade bonus starts from the stat at the level cap. With MaxLevel 11 and no cap
		// bonus the rate is 1.0, so HP 100 becomes 200. With +5 upgrades UpGradeValue adds
		// ceil(200*0.5) = 100, shown as "+100".
		if(_plus>0){
			float _rate = float.Parse(_info["MaxLevel"]);
			_rate += _plusMax;
			_rate --;
			_rate *= 0.1f;
			int _hpReset = MultiplicationInfo(_getMaxHp2,_rate);
			int _attReset = MultiplicationInfo(_getAtt2,_rate);

			float _gradeUp = _plus;
			_gradeUp *= 0.1f;
			
			_getMaxHp = UpGradeValue(_hpReset, _gradeUp);
			_getAtt = UpGradeValue(_attReset, _gradeUp);

			// Integer division: Money 15 with +3 upgrades gives 15/2 = 7, then 7*3 = 21.
			_getMoney2 = _getMoney2/2*_plus;

			_hpLabel += "[CE2D02FF] +"+_getMaxHp.ToString()+"[-]";
			_attLabel += "[CE2D02FF] +"+_getAtt.ToString()+"[-]";

			// Status bonuses are added to the labels here only when the hero has at least one
			// upgrade.
			if(mHeroInfo.ContainsKey("StatusCount")){
				_addStatusCount = int.Parse(mHeroInfo["StatusCount"]);
				if(_addStatusCount>0){
					mHeroNameLabel.text += "[A407E2FF]+"+ _addStatusCount.ToString();

					float _getStatusHp = float.Parse(mHeroInfo["StatusHp"]);
					float _getStatusGold = float.Parse(mHeroInfo["StatusGold"]);
					float _getStatusAtk = float.Parse(mHeroInfo["StatusAtk"]);
					 _statusCri = float.Parse(mHeroInfo["StatusCri"]);

					if(_getStatusHp>0){
						// Each stored status value is a fraction applied to the capped stat and
						// rounded up.
						_statusHp = (int)Mathf.Ceil(_hpReset*_getStatusHp);
					}
					if(_getStatusGold>0){
						// Gold uses the unscaled base Money.
						_statusGold = (int)Mathf.Ceil(_getMoney*_getStatusGold);
					}
					if(_getStatusAtk>0){
						_statusAtk= (int)Mathf.Ceil(_attReset*_getStatusAtk);
					}
					if(_statusHp>0){
						_hpLabel+= "[A407E2FF]+"+_statusHp.ToString();
					}
					if(_statusAtk>0){
						_attLabel+= "[A407E2FF]+"+_statusAtk.ToString();
					}
				}
			}
		}

		// Price is 100, plus 100 per bonus up to 9, plus 200 per bonus from the tenth up to 10
		// more, plus 500 per bonus from the twentieth. Counts 5, 12 and 25 cost 600, 1600 and
		// 6000.
		if(mHeroInfo.ContainsKey("StatusCount")){
			_addStatusCount = int.Parse(mHeroInfo["StatusCount"]);
		}
		int _addUnit = 100;
		mStatusOpenPrice = 100;

		int _costResult = _addStatusCount;
		if(_costResult > 9){
			_costResult = 9;
		}
		mStatusOpenPrice += _costResult*_addUnit;

		if(_addStatusCount > 9){
			if(_addStatusCount<20){
				_costResult = _addStatusCount-9;
			}else{
				_costResult = 10;
			}
			
			_addUnit = 200;
			mStatusOpenPrice += _costResult*_addUnit;
		}
		if(_addStatusCount>= 20){
			_costResult = _addStatusCount-19;
			_addUnit = 500;
			mStatusOpenPrice += _costResult*_addUnit;
		}
		
		// At 30 bonuses the price shows "Max", matching the open button's limit.
		if(_addStatusCount < 30){
			mHonorPriceLabel.text = mStatusOpenPrice.ToString();
		}else{
			mHonorPriceLabel.text = "Max";	
		}

		// Crit bonus is appended in purple only when positive.
		if(_statusCri>0){
			mHeroInfoLabel.text = _hpLabel+"\n"+_attLabel+"\n[442F26FF]"+_info["AttSpeed"]+"\n"+_info["MoveSpeed"]+"\n"+_info["Cri"]+"%"+"[A407E2FF]+"+_statusCri.ToString()+"%";
		}else{
			mHeroInfoLabel.text = _hpLabel+"\n"+_attLabel+"\n[442F26FF]"+_info["AttSpeed"]+"\n"+_info["MoveSpeed"]+"\n"+_info["Cri"]+"%";
		}

		mHeroMoneyLabel.text = "[FFF9D4FF]"+_getMoney.ToString();
		if(_plus>0){
			mHeroMoneyLabel.text +="[-][CA3100FF] +"+_getMoney2.ToString();
		}

		if(_statusGold>0){
			mHeroMoneyLabel.text +="[-][A407E2FF] +"+_statusGold.ToString();
		}
	}
	#region Listener
	public override void Listener (string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		// Spends the price from the last ShowStatus, creates zeroed status keys if missing, then
		// picks one of four stats; the integer range excludes 4.
		if(_tag == "ItemEnchanceYes"){
			csCashItemInfoManager.GetInstance().SubItemCount("CurrentHonor",mStatusOpenPrice.ToString(),false);

			mEnchanceReceiver.mFirstTag = "SettingValue";

			mAddValue = 0;
			if(!mHeroInfo.ContainsKey("StatusCount")){
				mHeroInfo.Add("StatusCount","0");

				mHeroInfo.Add("StatusHp","0");
				mHeroInfo.Add("StatusGold","0");
				mHeroInfo.Add("StatusAtk","0");
				mHeroInfo.Add("StatusCri","0");
			}
			int _statusIndex = UnityEngine.Random.Range(0,4);
			// hp, gold, atk, cri
			if(_statusIndex == 0){
				float _hp = float.Parse(mHeroInfo["StatusHp"]);

				// HP gains 1 to 9, stored as 0.01 to 0.09 and rounded up to hundredths.
				int _ranBase = UnityEngine.Random.Range(1,10);

				mAddValue = _ranBase;
				float _ranValue = _ranBase*0.01f;
				_hp += _ranValue;
				_hp = Mathf.Ceil(_hp/0.01f)*0.01f;


				mHeroInfo["StatusHp"] = _hp.ToString();

				mAddType = LO.UILabelString("Text_1_398");
				mAddType2 = "Hp";
			}else if(_statusIndex == 1){
				
				float _gold = float.Parse(mHeroInfo["StatusGold"]);
				
				// Gold gains 5 to 19, stored as 0.05 to 0.19.
				int _ranBase = UnityEngine.Random.Range(5,20);
				mAddValue = _ranBase;
				
				float _ranValue = _ranBase*0.01f;
				_gold += _ranValue;
				_gold = Mathf.Ceil(_gold/0.01f)*0.01f;
				
				mHeroInfo["StatusGold"] = _gold.ToString();

				mAddType = LO.UILabelString("Text_1_399");
				mAddType2 = "Gold";
			}else if(_statusIndex == 2){
				float _atk = float.Parse(mHeroInfo["StatusAtk"]);

				// Attack rolls 0.5 to 10, rounded up to tenths: 3.24 becomes 3.3, stored as 0.033
				// after rounding to thousandths.
				float _ranBase = UnityEngine.Random.Range(0.5f,10);
				_ranBase = Mathf.Ceil(_ranBase/0.1f)*0.1f;
				mAddValue = _ranBase;

				float _ranValue = _ranBase*0.01f;
				_atk += _ranValue;
				_atk = Mathf.Ceil(_atk/0.001f)*0.001f;
				mHeroInfo["StatusAtk"] = _atk.ToString();

				mAddType = LO.UILabelString("Text_1_400");
				mAddType2 = "Atk";
			}else if(_statusIndex == 3){

				float _cri = float.Parse(mHeroInfo["StatusCri"]);
				// Crit rolls 0.1 to 0.5, rounded up to tenths, and is added directly as percentage
				// points.
				float _ranValue = UnityEngine.Random.Range(0.1f,0.5f);
				_ranValue = Mathf.Ceil(_ranValue/0.1f)*0.1f;
				mAddValue = _ranValue;
				_cri += _ranValue;
				mHeroInfo["StatusCri"] = _cri.ToString();	

				mAddType = LO.UILabelString("Text_1_401");
				mAddType2 = "Cri";
			}

			// Bump the count, write the hero back, start the enhance animation, then save.
			int _getCount = int.Parse(mHeroInfo["StatusCount"]);
			_getCount ++;
			mHeroInfo["StatusCount"] = _getCount.ToString();

			csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex,mHeroInfo);

			mEnchanceObj.SetActive(true);
			mEnchanceHeroSprite.spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero",mHeroInfo["Key"],"Icon");

			csDataReadWriteManager.GetInstance().SaveData(true, false, false);
		}else if(_tag == "StatusResetNo" || _tag == "ItemEnchanceNo"){
			mPopup = false;
		}else if(_tag == "SettingValue"){
				// Attack shows two decimals, crit one, and the others the raw value.
				mSuccessObj.SetActive(true);
				mSuccessHeroSprite.spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero",mHeroInfo["Key"],"Icon");
				if(mAddType2 == "Atk"){
					mSuccessLabel.text = mAddType+"+"+mAddValue.ToString("N2")+"%";
				}else if(mAddType2 == "Cri"){
					mSuccessLabel.text = mAddType+"+"+mAddValue.ToString("N1")+"%";
				}else{
					mSuccessLabel.text = mAddType+"+"+mAddValue.ToString()+"%";
				}
		}else if( _tag == "EnchanceEnd"){
			// Redraws so the price and labels reflect the new count.
			mEnchanceObj.SetActive(false);
			mPopup = false;
			ShowStatus(mIndex);
		}else if(_tag == "StatusResetYes"){
			mPopup = false;

			// The 100-gem cost matches the check in ButtonActionStatusReset; all status fields are
			// zeroed and saved.
			csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem","100",false);

			mHeroInfo["StatusCount"] = "0";
			
			mHeroInfo["StatusHp"] = "0";
			mHeroInfo["StatusGold"] = "0";
			mHeroInfo["StatusAtk"] = "0";
			mHeroInfo["StatusCri"] = "0";
			
			csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex,mHeroInfo);

			ShowStatus(mIndex);

			csDataReadWriteManager.GetInstance().SaveData(true, false, false);
		}
	}
	#endregion

	public void ButtonActionSuccessClose(){
		mSuccessObj.SetActive(false);
	}

	/// <summary>
	/// Requires network, at least 100 gems and a count above zero; a zero or missing count does
	/// nothing and shows no message.
	/// </summary>
	public void ButtonActionStatusReset(){
		if(CheckNetwork()){
			int _gem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
			if(_gem >= 100){
				if(mHeroInfo.ContainsKey("StatusCount")){
					int _count = int.Parse(mHeroInfo["StatusCount"]);
					if(_count>0){

						GameObject _buy = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel",string.Empty);
						_buy.transform.parent = mMainController.mAnchor_Center;
						_buy.transform.localScale = new Vector3(1f,1f,1f);
						_buy.transform.localPosition = Vector3.zero;
						
						_buy.GetComponent<csSlotBuyPopup>().SettingListener(this,LO.UILabelString("Text_1_409"),"StatusResetYes","StatusResetNo",false);
						mMainController.mPopupController.mSlotBuyPopup = _buy.GetComponent<csSlotBuyPopup>();
						mPopup = true;
					}
				}
			}else{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
			}
		}else{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
		}
	}

	public void ButtonActionStatusOpen(){
		csBGMManager.PlayEffect("Sound_0_01_button1");
		if(CheckNetwork()){
			int _value = 0;
			if(mHeroInfo.ContainsKey("StatusCount")){
				_value = int.Parse(mHeroInfo["StatusCount"]);
			}

			// Bonuses stop at 30; below that, current honor must cover mStatusOpenPrice.
			if(_value<30){

				int _getP = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor"));
				int _price = int.Parse(mStatusOpenPrice.ToString());

				if(_getP >= _price ){
					GameObject _buy = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel",string.Empty);
					_buy.transform.parent = mMainController.mAnchor_Center;
					_buy.transform.localScale = new Vector3(1f,1f,1f);
					_buy.transform.localPosition = Vector3.zero;

					_buy.GetComponent<csSlotBuyPopup>().SettingListener(this,LO.UILabelString("Text_1_408"),"ItemEnchanceYes","ItemEnchanceNo",false);
					mMainController.mPopupController.mSlotBuyPopup = _buy.GetComponent<csSlotBuyPopup>();
					mPopup = true;
				}else{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"));
				}
			}else{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_415"));
			}
		}else{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
		}
	}

	private bool CheckNetwork(){
		switch (Application.internetReachability)
		{
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			return true;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Closes the success panel first; otherwise hides this view and reopens the hero book at the
	/// same index.
	/// </summary>
	public void ButtonActionClose(){
		if(!mPopup){
			if(mSuccessObj.activeSelf){
				mSuccessObj.SetActive(false);
			}else{
				gameObject.SetActive(false);
				mHeroInfoController.ShowHeroBookInfo(mIndex);
			}
		}
	}

	private void RefreshCharge(){
		mHonorLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");
		mGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
		
		mMainController.RefreshCharge();
	}

	/// <summary>
	/// Returns value + ceil(value*add), so (500, 1.0) gives 1000.
	/// </summary>
	private int MultiplicationInfo(int _value, float _add){
		float _getValue = _value*_add;
		_getValue = Mathf.Ceil(_getValue);
		_value+= (int)_getValue;
		return _value;
	}

	/// <summary>
	/// Returns only ceil(value*add), so (200, 0.5) gives 100.
	/// </summary>
	private int UpGradeValue(int _value, float _add){
		float _getValue = _value*_add;
		_getValue = Mathf.Ceil(_getValue);
		_value= (int)_getValue;
		return _value;
	}

	/// <summary>
	/// Adds a color tag for grades C, B, A, S and SS; other strings come back unchanged.
	/// </summary>
	private string ConverterClass(string _class){
		if(_class == "C"){
			_class = "[E8CA97FF]C";
		}else if(_class == "B"){
			_class = "[21BFFAFF]B";
		}else if(_class == "A"){
			_class = "[FA4826FF]A";
		}else if(_class == "S"){
			_class = "[FDB349FF]S";
		}else if(_class == "SS"){
			_class = "[FE27E8FF]SS";
		}
			
		return _class;
	}
	#endregion
}
