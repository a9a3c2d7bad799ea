/*
 * Applies the results of in-app purchases and random hero draws. Listener maps each purchase tag
 * to its rewards: event slot flags, gems, honor and boxes granted through the main controller,
 * followed by UI refreshes, a reward popup and a save. Hero packages and draws take a numeric key
 * from the lists built in Start. HeroKeySettig steers the pick away from heroes whose HeroCount
 * already covers every remaining upgrade. HeroGetSetting checks hero capacity before calling
 * HeroGet, which adds a new hero record or increments an existing one and saves. mHeroKey and
 * mRandomHeroState are shared by these calls, so HeroKeySettig has to run before mHeroKey is used.
 */
using UnityEngine;
using System.Collections.Generic;

public class csInAppItemController : csEventReceiver
{
	public csMainGameController mMainController;
	
	/// <summary>
	/// Result of the latest HeroKeySettig pass; recursive calls leave their answer here for the
	/// outermost call to return.
	/// </summary>
	bool				mRandomHeroState;
	/// <summary>
	/// Numeric hero key of the current draw; HeroKeySettig replaces it whenever it re-rolls.
	/// </summary>
	string				mHeroKey = string.Empty;

	List<int>			mRandomSList = new List<int>();
	List<int>			mRandomSSList = new List<int>();

	List<int>			mRandomSSListCoupon = new List<int>();

	private void Start()
	{
		// The S list gets 48 to 58 (11 keys) and the SS list gets 59 to 76 (18 keys). The coupon
		// list gets 59 to 64 plus 69, 70, 73 and 75 (10 keys).
		for(int i = 48 ; i < 77 ; ++i)
		{
			if(i < 59)
			{
				mRandomSList.Add(i);
			}
			else
			{
				mRandomSSList.Add(i);
				
				if(i < 65)
				{
					mRandomSSListCoupon.Add(i);
				}
				else if(i >= 69 && i != 71 && i != 72 && i != 74 && i != 76)
				{
					mRandomSSListCoupon.Add(i);
				}
			}
		}
	}


	#region Interface Functions

	/// <summary>
	/// Tags are matched once in order, and an unknown tag does nothing. Cash packages raise
	/// InAppCount by one before granting rewards; the coupon and Class_*_Random draws do not.
	/// </summary>
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if(_tag == "salarywarrior_package_month")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1");

			//월간다이아 구매
			
			csCashItemInfoManager.GetInstance().SetItemCount("GetMonthCount", "1");
			
			csPlayerSecure.GetInstance().SetString("GemMonthState", "Y");	//<하루 보상수령?
			csPlayerSecure.GetInstance().SetString("GemMonthCount", "Count_13");
			
			//=====다이아 획득
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "200");
			csPlayerSecure.GetInstance().SetString("EventSlot_3", "Y"); //<다이아몬드 패키지 구매!
			
			// The purchase date is the server time last stored in the secure store, copied
			// unchanged.
			string sDate = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_SERVER_TIME");

			csPlayerSecure.GetInstance().SetString("GemMonthBuyDate", sDate);

			GameObject boxObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DailyDiaPanel", string.Empty);
			// The popup is parented under the center anchor first, then reset to unit scale and
			// the origin.
			boxObj.transform.parent = mMainController.mAnchor_Center;
			
			boxObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			boxObj.transform.position = Vector3.zero;

			// The localized texts contain a "[VALUE]" placeholder that is replaced with the day
			// count before the popup shows it with the 200-gem amount.
			string strTeampText = LO.UILabelString("Text_1_297");
			strTeampText = strTeampText.Replace("[VALUE]", "13");
			
			boxObj.GetComponent<csGoodsGetPopup>().SettingPopup(LO.UILabelString("Text_1_295"),
			                                                    LO.UILabelString("Text_1_296"),
			                                                    strTeampText,
			                                                    LO.UILabelString("Text_1_298"),
			                                                    "200",
			                                                    "Ui_Icon_Dia");

			// The shop may not be open, so its event list is refreshed only when the shop
			// controller exists.
			if(mMainController.mPopupController.mShopController != null)
			{
				mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
			}
			
			// Saved last, so every reward granted above is written in one save.
			csDataReadWriteManager.GetInstance().SaveData();
			
		}
		else if(_tag == "salarywarrior_package_starting")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1");

			csPlayerSecure.GetInstance().SetString("EventSlot_4", "Y");		//<스타터 패키지 구매!
			
			// Three boxes of grade A are granted with identical arguments, followed by 2500 honor
			// and 200 gems.
			mMainController.BoxGet(null, "A", 0, "EVENT", true);
			mMainController.BoxGet(null, "A", 0, "EVENT", true);
			mMainController.BoxGet(null, "A", 0, "EVENT", true);
			
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "2500");
			
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "200");
			
			if(mMainController.mItemButtonController != null)
				mMainController.mItemButtonController.RefreshList();

			mMainController.RefreshCharge();

			if(mMainController.mPopupController.mShopController != null)
			{
				mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
			}
			
			// The reward popup gets the honor and gem amounts as strings, matching what was just
			// added.
			GameObject rewardPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/PaymentPanel");
			rewardPopup.transform.parent = mMainController.mAnchor_Center;
			rewardPopup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			rewardPopup.transform.localPosition = Vector3.zero;
			rewardPopup.GetComponent<csPackageBoxPopup>().ShowPopup("2500", "200", "B", "3");
			
			csDataReadWriteManager.GetInstance().SaveData();
		}
		else if(_tag == "salarywarrior_package_legend")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1");

			csPlayerSecure.GetInstance().SetString("EventSlot_5", "Y");
			
			// Four grade S boxes, 9000 honor and 1200 gems.
			mMainController.BoxGet(null, "S", 0, "EVENT", true);
			mMainController.BoxGet(null, "S", 0, "EVENT", true);
			mMainController.BoxGet(null, "S", 0, "EVENT", true);
			mMainController.BoxGet(null, "S", 0, "EVENT", true);
			
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "9000");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "1200");
			
			mMainController.mItemButtonController.RefreshList();
			mMainController.RefreshCharge();

			if(mMainController.mPopupController.mShopController != null)
			{
				mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
			}
			GameObject rewardPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/PaymentPanel");
			rewardPopup.transform.parent = mMainController.mAnchor_Center;
			rewardPopup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			rewardPopup.transform.localPosition = Vector3.zero;
			rewardPopup.GetComponent<csPackageBoxPopup>().ShowPopup("9000", "1200", "A", "4");
			
			csDataReadWriteManager.GetInstance().SaveData();
		}
		else if(_tag == "salarywarrior_package_rank_s")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1");

			// The hero comes from RandomHeroGetKey, which must already be in the secure store; S
			// grants 300 gems with the hero and SS grants 600.
			string strHeroKey = csPlayerSecure.GetInstance().GetString("RandomHeroGetKey");
			
			HeroGetSetting(strHeroKey, "S", "300");
		}
		else if(_tag == "salarywarrior_package_rank_ss")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1");

			string strHeroKey = csPlayerSecure.GetInstance().GetString("RandomHeroGetKey");
			
			HeroGetSetting(strHeroKey, "SS", "600");
		}
		else if(_tag == "salarywarrior_package_rank_s_Coupon")
		{
			mRandomHeroState = false;
			
			// A random index into the S list; HeroKeySettig may replace mHeroKey with another S
			// key before it is granted.
			int nRanIndex = Random.Range(0, mRandomSList.Count);
			
			mHeroKey = mRandomSList[nRanIndex].ToString();
			
			if(HeroKeySettig(mRandomSList, nRanIndex))
			{
				HeroGetSetting(mHeroKey, "S", "300");
			}
			else
			{
				//모든 히어로가 최대레벨일때!!
				
				string strTeampText0 = LO.UILabelString("Text_1_325");
				strTeampText0 = strTeampText0.Replace("[VALUE]", "S");
				
				mMainController.ShowSysMessage(strTeampText0);
			}
		}
		else if(_tag == "salarywarrior_package_rank_ss_Coupon")
		{
			mRandomHeroState = false;
			
			int nRanIndex = Random.Range(0, mRandomSSListCoupon.Count);
			
			mHeroKey = mRandomSSListCoupon[nRanIndex].ToString();
			
			if(HeroKeySettig(mRandomSSListCoupon, nRanIndex))
			{
				HeroGetSetting(mHeroKey, "SS", "600");
			}
			else
			{
				//모든 히어로가 최대레벨일때!!
				
				string strTeampText0 = LO.UILabelString("Text_1_325");
				strTeampText0 = strTeampText0.Replace("[VALUE]", "SS");
				
				mMainController.ShowSysMessage(strTeampText0);
			}		
		}
		//SS급 랜던 캐릭터 뽑기 시스템
		else if(_tag == "Class_SS_Random")
		{
			// Unlike the coupons, these draws call HeroGet directly, without the slot check,
			// capacity check or gem reward of HeroGetSetting.
			mRandomHeroState = false;

			int nRanIndex = Random.Range(0, mRandomSSList.Count);

			mHeroKey = mRandomSSList[nRanIndex].ToString();

			if(HeroKeySettig(mRandomSSList, nRanIndex))
			{
				HeroGet("Hero_" + mHeroKey);
			}
			else
			{
				//모든 히어로가 최대레벨일때!!
				
				string strTeampText0 = LO.UILabelString("Text_1_325");
				strTeampText0 = strTeampText0.Replace("[VALUE]", "SS");
				
				mMainController.ShowSysMessage(strTeampText0);
			}
		}
		//S급 랜던 캐릭터 뽑기 시스템
		else if(_tag == "Class_S_Random")
		{
			mRandomHeroState = false;
			

			int nRanIndex = Random.Range(0, mRandomSList.Count);
			
			mHeroKey = mRandomSList[nRanIndex].ToString();
			
			if(HeroKeySettig(mRandomSList, nRanIndex))
			{
				HeroGet("Hero_" + mHeroKey);
			}
			else
			{
				//모든 히어로가 최대레벨일때!!
				string strTeampText0 = LO.UILabelString("Text_1_325");
				strTeampText0 = strTeampText0.Replace("[VALUE]", "S");
				
				mMainController.ShowSysMessage(strTeampText0);

			}		
		}
		else if(_tag == "salarywarrior_package_honor")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1");
			
			// This package grants only the event slot, 40000 honor and 600 gems, then refreshes
			// the charge display and the shop list.
			csPlayerSecure.GetInstance().SetString("EventSlot_10", "Y");
			
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "40000");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "600");

			mMainController.RefreshCharge();

			if(mMainController.mPopupController.mShopController != null)
			{
				mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
			}
		}
		else if(_tag == "salarywarrior_package_devilbox")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1");
			
			csPlayerSecure.GetInstance().SetString("EventSlot_11", "Y");
			
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "20000");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "2000");

			// Four grade SS boxes with identical arguments, on top of 20000 honor and 2000 gems.
			mMainController.BoxGet(null, "SS", 7, "EVENT", true);
			mMainController.BoxGet(null, "SS", 7, "EVENT", true);
			mMainController.BoxGet(null, "SS", 7, "EVENT", true);
			mMainController.BoxGet(null, "SS", 7, "EVENT", true);
			
			if(mMainController.mItemButtonController != null)
				mMainController.mItemButtonController.RefreshList();

			mMainController.RefreshCharge();
			
			if(mMainController.mPopupController.mShopController != null)
			{
				mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
			}

			GameObject rewardPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/PaymentPanel");
			rewardPopup.transform.parent = mMainController.mAnchor_Center;
			rewardPopup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			rewardPopup.transform.localPosition = Vector3.zero;
			rewardPopup.GetComponent<csPackageBoxPopup>().ShowPopup("20000", "2000", "S", "4");
			
			csDataReadWriteManager.GetInstance().SaveData();
		}

	}

	/// <summary>
	/// Decides whether the hero at _index can still take another copy. It works on a copy of _list,
	/// so removing full keys never changes the class's lists. A hero owned nowhere returns true at
	/// once. For an owned hero it sums the copies still needed for every remaining upgrade and
	/// compares that sum with HeroCount. When the hero is full, the key is removed, a new random
	/// key is written into mHeroKey, and the method recurses.
	/// </summary>
	private bool HeroKeySettig(List<int> _list, int _index)
	{
		List<int> mTeampList = new List<int>(_list);
		
		bool bState = false;
		bool hState = false;

		string strKey = mTeampList[_index].ToString();
		// Pads single digits to two; the keys built in Start run from 48 to 76 and are already two
		// digits.
		if(strKey.Length == 1)
		{
			strKey = "0" + strKey;
		}

		
		// Lookup order is the main hero list, then the house list (bState), then the house popup
		// list (hState); the flag set decides which store the counts are read from.
		int nHIndex =  csPlayerInfoManager.GetInstance().HaveHeroState("Hero_" + strKey);

		if(nHIndex == -1)
		{
			nHIndex =  csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_" + strKey);
			if(nHIndex != -1)
			{
				bState = true;
			}
			else
			{
				nHIndex =  csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_" + strKey);
				
				if(nHIndex != -1)
				{
					hState = true;
				}
			}
		}
		
		if(nHIndex != -1)
		{
			int nCount = 0;
			int nUpCount = 0;
			
			if(bState)
			{
				nCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(nHIndex, "HeroCount"));
				nUpCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(nHIndex, "HeroUpGradeCount"));
			}
			else if(hState)
			{
				nCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(nHIndex, "HeroCount"));
				nUpCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(nHIndex, "HeroUpGradeCount"));
			}
			else
			{
				nCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(nHIndex, "HeroCount"));
				nUpCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(nHIndex, "HeroUpGradeCount"));
			}
			
			Dictionary<string, string> heroXmlData0 = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_" + strKey);

			int nGradeMax = int.Parse(heroXmlData0["GradeMax"]);

			int nMaxTotal = 0;

			// Grades below 9 need i+1 copies; from grade 9 on, HONOR heroes need 9+5*(i-8) and
			// others need 10. E.g. nUpCount 7 and GradeMax 11 give 8+9+14+19 = 50 for HONOR, or
			// 8+9+10+10 = 37 otherwise.
			for(int i = nUpCount ; i < nGradeMax ; ++i)
			{
				if(i < 9)
				{
					nMaxTotal += (i + 1);
				}
				else
				{
					if(heroXmlData0["BuyPriceType"] == "HONOR")
					{
						nMaxTotal += 9 + ((i - 8) * 5);
					}
					else
					{
						nMaxTotal += 10;
					}
					
				}
			}
			
			// True while copies are still needed, e.g. total 50 with HeroCount 40; with HeroCount
			// 50 the hero is full and another key is tried.
			if(nMaxTotal > nCount)
			{
				mRandomHeroState = true;

				return mRandomHeroState;
			}
			else
			{
				// With one key left and that one full, no hero in the list can take a copy, so
				// false makes the caller show the all-maxed message.
				if(mTeampList.Count < 2)
				{
					mRandomHeroState = false;
					return mRandomHeroState;
				}


				mTeampList.RemoveAt(_index);

				_index = Random.Range(0, mTeampList.Count);
				mHeroKey = mTeampList[_index].ToString();

				// The return value is not read here; the recursive call sets mHeroKey and
				// mRandomHeroState, and the final return passes that state out.
				HeroKeySettig(mTeampList, _index);
			}
		}
		else
		{
			// A hero the player does not own in any list can always be given.
			mRandomHeroState = true;
			
			return mRandomHeroState;
		}

		return mRandomHeroState;
	}

	/// <summary>
	/// Grants _hero, a two-digit key without the "Hero_" prefix, adds _gem gems, refreshes the UI
	/// and shows the rolling popup, or shows a message when the hero cannot be taken.
	/// </summary>
	private void HeroGetSetting(string _hero, string _class, string _gem)
	{
		int nMaxHero = csPlayerInfoManager.GetInstance().GetHeroCount();

		// Slot flag for the next hero position, keyed by the current hero count, e.g. 5 heroes
		// reads OpenHeroButtonSlot_5.
		string sHeroSlot = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + nMaxHero.ToString());
		

		int nHIndex =  csPlayerInfoManager.GetInstance().HaveHeroState("Hero_" + _hero);
		
		if(nHIndex == -1)
		{
			nHIndex =  csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_" + _hero);

			if(nHIndex == -1)
			{
				nHIndex =  csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_" + _hero);
			}
		}
		
		// Under 12 heroes, the next slot must be open ("Y") even for an owned hero. At 12 or more,
		// only a hero already held in some list can be granted, since HeroGet then only raises its
		// HeroCount.
		if(nMaxHero < 12)
		{
			if(sHeroSlot == "Y")
			{
				HeroGet("Hero_" + _hero);
				
				csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", _gem);
				mMainController.RefreshCharge();

				if(mMainController.mPopupController.mShopController != null)
				{
					mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
				}
				
				GameObject rendomRoll = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RandomHeroPanel");
				rendomRoll.transform.parent = mMainController.mAnchor_Center;
				rendomRoll.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				rendomRoll.transform.localPosition = Vector3.zero;
				rendomRoll.GetComponent<csHeroRollingController>().ShowRandomHeroRolling("Hero_" + _hero, _class);	
			}
			else
			{
				// Text_1_133 is shown when the next hero slot is not open.
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"));
			}
		}
		else if(nHIndex != -1)
		{
			HeroGet("Hero_" + _hero);
			
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", _gem);
			mMainController.RefreshCharge();

			if(mMainController.mPopupController.mShopController != null)
			{
				mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
			}
			
			GameObject rendomRoll = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RandomHeroPanel");
			rendomRoll.transform.parent = mMainController.mAnchor_Center;
			rendomRoll.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			rendomRoll.transform.localPosition = Vector3.zero;
			rendomRoll.GetComponent<csHeroRollingController>().ShowRandomHeroRolling("Hero_" + _hero, _class);	
		}
		else
		{
			//영웅 최대치를 넘었을 때(12마리 보유하므로...)
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_132"));
		}
	}

	/// <summary>
	/// Takes _key with the "Hero_" prefix. It adds a new record to the main hero list, or raises
	/// HeroCount by one in whichever list already holds the hero, then saves.
	/// </summary>
	public void HeroGet(string _key)
	{
		bool bState = false;
		bool hState = false;

		//_key를 가지고 있는 지 체크
		int _nIndex =  csPlayerInfoManager.GetInstance().HaveHeroState(_key);

		if(_nIndex == -1)
		{
			_nIndex = csPlayerInfoManager.GetInstance().HouseHaveHeroState(_key);
			
			if(_nIndex != -1)
			{
				bState = true;
			}
			else
			{
				_nIndex = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState(_key);
				
				if(_nIndex != -1)
				{
					hState = true;
				}
			}
		}
		
		
		// The XML row is read in both cases but used only when a new record is built.
		Dictionary<string, string> values = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key);

		
		// The record layout matches the house test hero button, with HeroUpGradeCount 0 and no
		// HeroLockState; the attack type picks the trigger and prefab in the same way.
		if(_nIndex ==  - 1)
		{
			Dictionary<string, string> heroValues = new Dictionary<string, string>();
			
			heroValues.Add("Key", _key);
			
			
			heroValues.Add("Level", "1");	//기본 1
			
			//========================Hero 전투정보

			heroValues.Add("BattleState", "Ready");
			
			heroValues.Add("CurrentDieTimeIng", "0");			//사망후 대기시간
			// The death wait and current HP are kept in the secure store under per-hero keys, as
			// "Time_0" and "Hp_" plus MaxHp.
			csPlayerSecure.GetInstance().SetString("DieTimeIng_" + _key, "Time_0");
			
			heroValues.Add("DieServerTime", "0");
			
			heroValues.Add("AttackType", values["AttackType"]);
			heroValues.Add("AttackCount", values["AttackCount"]);
			
			if(values["AttackType"] == "Short" || values["AttackType"] == "Sturn" || values["AttackType"] == "Spear")
			{
				if(values["AttackType"] == "Short" || values["AttackType"] == "Sturn")
					heroValues.Add("AttackTriger", "Attack");
				else if(values["AttackType"] == "Spear")
					heroValues.Add("AttackTriger", "Degger");
				
				heroValues.Add("HeroObjName", "char/Character_Base");
			}
			else if(values["AttackType"] == "Gold")
			{
				heroValues.Add("AttackTriger", "Attack");
				heroValues.Add("HeroObjName", "char/CharacterGold_Base");
			}
			else
			{
				if(values["AttackType"] == "Long")
					heroValues.Add("AttackTriger", "Arrow");
				else if(values["AttackType"] == "Magic")
					heroValues.Add("AttackTriger", "Magic");
				
				heroValues.Add("HeroObjName", "char/CharacterArrow_Base");
			}
			
			csPlayerSecure.GetInstance().SetString("CurrentHp_" + _key, "Hp_" + values["MaxHp"]);

			
			heroValues.Add("DieTimeAddCount", "0");
			heroValues.Add("CurrentDieTime", values["DieTime"]);
			
			
			heroValues.Add("HeroCount", "0");
			heroValues.Add("HeroUpGradeCount", "0");

			heroValues.Add("Class", values["Class"]);
			
			csPlayerInfoManager.GetInstance().AddHeroInfoDic(heroValues);
		}
		else
		{
			// HeroCount is read from and written back to the store where the hero was found, e.g.
			// a house hero at index 2 with HeroCount 4 becomes 5 through SetHouseHeroInfo.
			int nCount = 0;
			
			if(bState)
				nCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(_nIndex, "HeroCount"));
			else if(hState)
				nCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(_nIndex, "HeroCount"));
			else
				nCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(_nIndex, "HeroCount"));
			
			nCount++;
			
			if(bState)
				csPlayerInfoManager.GetInstance().SetHouseHeroInfo(_nIndex, "HeroCount", nCount.ToString());
			else if(hState)
				csPlayerInfoManager.GetInstance().SetHousePopupInfo(_nIndex, "HeroCount", nCount.ToString());
			else
				csPlayerInfoManager.GetInstance().SetHeroInfo(_nIndex, "HeroCount", nCount.ToString());
		}
		
		// Saves in every case, including when called directly by the Class_*_Random draws.
		csDataReadWriteManager.GetInstance().SaveData();

	}
	
	#endregion
}
