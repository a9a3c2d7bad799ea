/*
 * Drives a two-slot item upgrade panel. RefreshList builds an item key for each slot from an index
 * and mXmlKey, then checks whether the slot's unlock stage is cleared. A locked slot shows a lock
 * description; an unlocked one goes to Upgrade_1 or Upgrade_2, which fill in the icon, level,
 * effect preview and price and set per-slot open, upgradable and class-up flags. The buy buttons
 * read those flags and the price label, spend currency, raise the stored level and call
 * RefreshList again with the remembered indices, so RefreshList must run before either button does
 * anything useful.
 */
using UnityEngine;
using System.Collections.Generic;


public class csItemDevlopList : MonoBehaviour {
    
	/// <summary>
	/// Selects the data table; only "GameItem" and "GameItem_2" produce item keys, and any other
	/// value leaves both slot keys empty.
	/// </summary>
	public string mXmlKey = string.Empty;
	
	public csMainGameController mMainController;
	public csItemDevelopController mDevelopController;
	
	// 개발정보 UI
	
	public GameObject mRighObj;
	
	/// <summary>
	/// Each list below is indexed by slot, 0 for the left and 1 for the right, so every list needs
	/// at least two entries.
	/// </summary>
	public List<GameObject> mLockObj = new List<GameObject>();
	public List<GameObject> mUnLockObj = new List<GameObject>();
	public List<UILabel> mLockDec = new List<UILabel>();
	public List<UILabel> mOpenStage = new List<UILabel>();
	
	public List<UISprite> mItemSprite = new List<UISprite>();
	public List<UILabel> mItemLevel = new List<UILabel>();
	public List<UILabel> mItemTotalLevel = new List<UILabel>();
	public List<UILabel> mItemDec = new List<UILabel>();
	public List<UILabel> mItemPrice = new List<UILabel>();
	
	public List<UISprite> mItemPriceType = new List<UISprite>();
	public List<UILabel> mItemMaxLevel = new List<UILabel>();
	
	public List<GameObject> mNewObj = new List<GameObject>();
	
	/// <summary>
	/// Indices from the last RefreshList call, reused when a purchase redraws the panel.
	/// </summary>
	private int mFirst;
	private int mSecond;
	
	/// <summary>
	/// Padded item keys such as "Item_03", kept so the buy buttons can raise the right level
	/// counter.
	/// </summary>
	private string mItemKey_1 = string.Empty;
	private string mItemKey_2 = string.Empty;
	
	/// <summary>
	/// True only after the slot's stage is cleared and Upgrade_1 or Upgrade_2 has filled it; the
	/// buy buttons refuse a slot that is not open.
	/// </summary>
	private bool mOpenState_1 = false;
	private bool mOpenState_2 = false;
	
	/// <summary>
	/// True while the stored level parsed as an integer is below MaxLevel.
	/// </summary>
	private bool mUpgradeState_1 = false;
	private bool mUpgradeState_2 = false;
	
	/// <summary>
	/// Set when the slot's index selects a class counter; a purchase then raises
	/// "Class_&lt;letter&gt;_MaxLevelPlus" instead of the item's own level.
	/// </summary>
	private bool mSlot_1_ClassUp = false;
	private bool mSlot_2_ClassUp = false;
	
	private string mSlot_1_Class = string.Empty;
	private string mSlot_2_Class = string.Empty;
	
	/// <summary>
	/// Reset to true for each slot in RefreshList, so only the right slot can end up hidden.
	/// </summary>
	private bool mRightState = true;
	
	/// <summary>
	/// Holds the PriceType of each visible slot in slot order and is cleared on every refresh;
	/// Upgrade_1, Upgrade_2 and the buy buttons index it by slot number.
	/// </summary>
	private List<string> mPriceType = new List<string>();
	
    public void RefreshList(int _first, int _second)
	{
		mFirst = _first;
		mSecond = _second;
		
		mPriceType.Clear();
		
		// Runs once per slot; the slot's flags are cleared first so a slot that ends up locked
		// keeps no state from the previous refresh.
		for(int i = 0; i < 2; ++i)
		{
			if(i == 0)
			{
				mSlot_1_ClassUp = false;
				mUpgradeState_1 = false;
				mOpenState_1 = false;
			
				mSlot_1_Class = string.Empty;
			}
			else
			{
				mSlot_2_ClassUp = false;
				mUpgradeState_2 = false;
				mOpenState_2 = false;
				
				mSlot_2_Class = string.Empty;
			}
			
			mRighObj.SetActive(true);
			mRightState = true;
			// Hiding the new marker on every refresh means it stays visible only on the refresh
			// that first unlocks the item.
			mNewObj[i].SetActive(false);
			
			string strIndex = string.Empty;
			
			if(i == 0)
				strIndex = _first.ToString();
			else
				strIndex = _second.ToString();
			
			string strKey = string.Empty;
			if(mXmlKey == "GameItem")
			{
				// A single-digit index gets a leading zero, e.g. 3 becomes "03" and the key
				// "Item_03"; Upgrade_1 and Upgrade_2 compare indices in this padded form.
				if(strIndex.Length == 1)
					strIndex = "0" + strIndex;
				
				strKey = "Item_" + strIndex;
			}
			else if(mXmlKey == "GameItem_2")
			{
				if(strIndex.Length == 1)
					strIndex = "0" + strIndex;
				
				strKey = "Item_2_" + strIndex;
			
				// In the "GameItem_2" table, index 6 in the right slot hides the whole right panel
				// and skips the rest of that slot's work.
				if(i == 1 && mSecond == 6)
				{
					mRighObj.SetActive(false);
					mRightState = false;
				}
			}
			
			if(i == 0)
				mItemKey_1 = strKey;
			else
				mItemKey_2 = strKey;
	
			if(mRightState)
			{	
				// The Stage value is split on '_' and needs at least two parts; for "2_5" the
				// label reads "STAGE 2-5" and the cleared check reads "Map_2_5_State".
				string strStage = csGameInfoController.GetInstance().GetItemXmlInfo(mXmlKey, strKey, "Stage");
				string[] strTemp = strStage.Split('_');
				
				
				string strCheackStage = csPlayerSecure.GetInstance().GetString("Map_" + strTemp[0] + "_" + strTemp[1] + "_State");
				
				Dictionary<string, string> shitem_data = csGameInfoController.GetInstance().GetItemXmlInfo(mXmlKey , strKey);
				// Added before the slot is drawn because Upgrade_1 and Upgrade_2 read mPriceType
				// at this slot's index right away.
				mPriceType.Add(shitem_data["PriceType"]);
				
				mOpenStage[i].text =  "STAGE " + strTemp[0] + "-" + strTemp[1];
				
				// Only "Y" counts as cleared; any other stored value, including empty, shows the
				// lock.
				if( strCheackStage == "Y")
				{
					if(mXmlKey == "GameItem")
						Upgrade_1( i, strKey, strIndex);
					else if(mXmlKey == "GameItem_2")
						Upgrade_2( i, strKey, strIndex);
				}
	
				else
				{
					// A missing language setting falls back to "kr", which selects the "Dec_kr"
					// column.
					string strIn = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
					if(strIn == string.Empty)
						strIn = "kr";

					
					if(i == 0)
						mOpenState_1 = false;
					else
						mOpenState_2 = false;
					
					
					mLockObj[ i ].SetActive(true);
					mLockDec[ i ].text = csGameInfoController.GetInstance().GetItemXmlInfo(mXmlKey, strKey, "Dec_" + strIn);
					mUnLockObj[ i ].SetActive(false);
				}
			}
			
		
		}
		
		
   	}
	
	/// <summary>
	/// Fills an unlocked slot from the "GameItem" table and builds the "old&gt;new" effect preview.
	/// With Value 10, Value_Add 2 and a stored level of 3 below MaxLevel, index "01" shows
	/// 16&gt;18, index "06" shows 6&gt;4, and other non-class indices show 14&gt;16.
	/// </summary>
	void Upgrade_1(int _index, string _key, string _strIndex)
	{
		string strIn = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		
		if(strIn == string.Empty)
			strIn = "kr";
		
		string iou_check = csPlayerSecure.GetInstance().GetString(_key + "_NewState");
		
		Dictionary<string, string> shitem_data = csGameInfoController.GetInstance().GetItemXmlInfo(mXmlKey , _key);
				
		// The new marker is shown once per item key; storing "Y" keeps later refreshes from
		// showing it again.
		if(iou_check != "Y")
		{
			mNewObj[ _index ].SetActive(true);
			csPlayerSecure.GetInstance().SetString(_key + "_NewState", "Y");
		}
		
		if(_index == 0)
			mOpenState_1 = true;
		else
			mOpenState_2 = true;
			
		mLockObj[ _index ].SetActive(false);	
		mUnLockObj[ _index ].SetActive(true);
		mItemSprite[ _index ].spriteName = shitem_data["Icon"];
		
		string strLevel = string.Empty;
		int iOldLevel = 0;
							
		string strMaxLevle = shitem_data["MaxLevel"];
		
		
		int iOldValue = 0;
		int iNewValue = 0;
		
		float fOldValue = 0f;
		float fNewValue = 0f;
		
		// Index "01" counts its base Value as level 0, so the current value is Value plus level
		// times Value_Add; at level 0 it shows 10>12 for the numbers above.
		if(_strIndex == "01")
		{
			strLevel = (string)csCashItemInfoManager.GetInstance().GetItemCount(_key + "_Level");
							
			iOldLevel = int.Parse(strLevel);
			iOldValue = int.Parse(shitem_data["Value"]);
			iNewValue = iOldValue;
			
			int iAddValue = int.Parse(shitem_data["Value_Add"]);
							
			if(iOldLevel != 0)
			{
				iOldValue +=  iOldLevel * iAddValue;
				// Level and MaxLevel are compared as strings, so at the cap the preview repeats
				// the current value, e.g. 16>16.
				if(strLevel !=  strMaxLevle)
					iNewValue += (iOldLevel + 1) * iAddValue;
				else
					iNewValue = iOldValue;
			}
			else
			{
				iNewValue +=  iAddValue;
			}
		}
		else if(_strIndex != "07" && _strIndex != "08" && _strIndex != "15" && _strIndex != "19" && _strIndex != "20")
		{
			// Other non-class indices treat Value as level 1, so level L shows Value plus (L-1)
			// steps; at level 0 the current value reads 0 and the next reads Value.
			strLevel = (string)csCashItemInfoManager.GetInstance().GetItemCount(_key + "_Level");
						
			iOldLevel = int.Parse(strLevel);
				
			if(shitem_data["ValueType"] == "Int")
			{
				iOldValue = int.Parse(shitem_data["Value"]);
				iNewValue = iOldValue;
				int iAddValue = int.Parse(shitem_data["Value_Add"]);
				
				if(iOldLevel != 0)
				{
					// Index "06" subtracts its steps, so its value falls as the level rises.
					if(_strIndex == "06")
					{
						iOldValue -= ((iOldLevel - 1) * iAddValue);
						
						if(strLevel !=  strMaxLevle)
							iNewValue -= iOldLevel * iAddValue;
						else
							iNewValue = iOldValue;
						
					}
					else
					{
						iOldValue +=  (iOldLevel - 1) * iAddValue;
						
						if(strLevel !=  strMaxLevle)
							iNewValue += iOldLevel * iAddValue;
						else
							iNewValue = iOldValue;
					}
				}
				else
				{
					iOldValue = 0;
				}
			}
			else if(shitem_data["ValueType"] == "Float")
			{
				// Float-typed items follow the same level rule in float arithmetic while the int
				// preview fields stay 0.
				fOldValue = float.Parse(shitem_data["Value"]);
				fNewValue = fOldValue;
				float fAddValue = float.Parse(shitem_data["Value_Add"]);
				
				if(iOldLevel != 0)
				{
					fOldValue +=  (iOldLevel - 1) * fAddValue;
					
					if(strLevel !=  strMaxLevle)
						fNewValue += iOldLevel * fAddValue;
					else
						fNewValue = fOldValue;
				}
				else
				{
					fOldValue = 0f;
				}
			}
		}
		else
		{	
			// Indices "07", "08", "15", "19" and "20" map to classes C, B, A, S and SS; their
			// level is the shared class counter, previewed as level>level+1, e.g. 2>3, or 0>1 at
			// zero.
			string strClass = string.Empty;
			
			if(_strIndex == "07")	strClass = "C";
			else if(_strIndex == "08")	strClass = "B";
			else if(_strIndex == "15")	strClass = "A";
			else if(_strIndex == "19")	strClass = "S";
			else if(_strIndex == "20")	strClass = "SS";
			
			if(_index == 0)
			{
				mSlot_1_ClassUp = true;
				mSlot_1_Class = strClass;
			}
			else
			{
				mSlot_2_ClassUp = true;
				mSlot_2_Class = strClass;
			}
			
			strLevel = (string)csCashItemInfoManager.GetInstance().GetItemCount("Class_" + strClass + "_MaxLevelPlus");
							
			iOldLevel = int.Parse(strLevel);
			iOldValue = 0;
			if(iOldLevel != 0)
			{
				iOldValue = iOldLevel;
				iNewValue = iOldLevel + 1;
			}
			else
			{
				iNewValue = 1;
			}
		}
							
		int iSetMaxLevel = int.Parse(strMaxLevle);
								
		// Upgrading stays allowed while the level is below MaxLevel; the buy buttons check this
		// flag.
		if(iOldLevel < iSetMaxLevel)
		{
			if(_index == 0)
				mUpgradeState_1 = true;
			else
				mUpgradeState_2 = true;
		}
		else
		{
			if(_index == 0)
				mUpgradeState_1 = false;
			else
				mUpgradeState_2 = false;
		}

							
		mItemLevel[ _index ].text =  "Lv." + strLevel;
		mItemTotalLevel[ _index ].text =  strLevel;
		mItemMaxLevel[ _index ].text =  "/" + strMaxLevle;
		
		string strValuePer = shitem_data["ValuePer"];
		// "NULL" in the table means the value has no unit suffix.
		if(strValuePer == "NULL")
			strValuePer = string.Empty;
		
		// The bracketed hex values are NGUI color tags: the description and current value use one
		// color, the arrow and next value another.
		if(shitem_data["ValueType"] == "Int")
			mItemDec[ _index ].text = "[322B22FF]" + shitem_data[ "Dec_" + strIn ] + "\n" + iOldValue.ToString() + strValuePer + "[FF5028FF]>" + iNewValue.ToString() + strValuePer;
		else if(shitem_data["ValueType"] == "Float")
			mItemDec[ _index ].text = "[322B22FF]" + shitem_data[ "Dec_" + strIn ] + "\n" + fOldValue.ToString() + strValuePer + "[FF5028FF]>" + fNewValue.ToString() + strValuePer;
							
		
							
		if(mPriceType[_index] == "Gold" || mPriceType[_index] == "Honor")
		{
			int iOldPrice = int.Parse(shitem_data["UpgradePrice"]);
			
			if(iOldLevel != 0)
			{
				// Gold and Honor prices grow as base plus (1 + 0.3 × level) × 0.4 × base,
				// truncated; base 100 at level 2 gives 100 + 1.6 × 40 = 164.
				iOldPrice += (int)((float)(1f + (iOldLevel * 0.3f)) * (float)(iOldPrice * 0.4f));
			}
			
			mItemPrice[ _index ].text =  iOldPrice.ToString();
			
			if(mPriceType[_index] == "Gold")
				mItemPriceType[ _index ].spriteName = "Ui_Icon_Gold";
			else
				mItemPriceType[ _index ].spriteName = "Ui_Icon_Badge";
		}
		else if(mPriceType[_index] == "Gem")
		{
			int iOldPrice = int.Parse(shitem_data["UpgradePrice"]);
			
			// Gem prices grow by one per level, so base 5 at level 3 costs 8.
			if(iOldLevel != 0)
				iOldPrice += iOldLevel;
				
			mItemPrice[ _index ].text =  iOldPrice.ToString();
			mItemPriceType[ _index ].spriteName = "Ui_Icon_Dia";
		}
	}
	
	
	/// <summary>
	/// Mirrors Upgrade_1 for the "GameItem_2" table. No index gets the "01" or subtracting rules
	/// here: every index but "06" uses the Value plus (level-1) steps rule, "06" takes the
	/// class-counter branch reading a "Class_2_" key, and any price type other than Gold or Honor
	/// is priced like Gem.
	/// </summary>
	void Upgrade_2(int _index, string _key, string _strIndex)
	{
		string strIn = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		
		if(strIn == string.Empty)
			strIn = "kr";
		
		string iou_check = csPlayerSecure.GetInstance().GetString(_key + "_NewState");
		
		Dictionary<string, string> shitem_data = csGameInfoController.GetInstance().GetItemXmlInfo(mXmlKey , _key);
				
		if(iou_check != "Y")
		{
			mNewObj[ _index ].SetActive(true);
			csPlayerSecure.GetInstance().SetString(_key + "_NewState", "Y");
		}
		
		if(_index == 0)
			mOpenState_1 = true;
		else
			mOpenState_2 = true;
			
		mLockObj[ _index ].SetActive(false);	
		mUnLockObj[ _index ].SetActive(true);
		mItemSprite[ _index ].spriteName = shitem_data["Icon"];
		
		string strLevel = string.Empty;
		int iOldLevel = 0;
							
		string strMaxLevle = shitem_data["MaxLevel"];
		
		
		int iOldValue = 0;
		int iNewValue = 0;
		
		float fOldValue = 0f;
		float fNewValue = 0f;
		
		if(_strIndex != "06")
		{
			strLevel = (string)csCashItemInfoManager.GetInstance().GetItemCount(_key + "_Level");
						
			iOldLevel = int.Parse(strLevel);
				
			if(shitem_data["ValueType"] == "Int")
			{
				iOldValue = int.Parse(shitem_data["Value"]);
				iNewValue = iOldValue;
				int iAddValue = int.Parse(shitem_data["Value_Add"]);
				
				if(iOldLevel != 0)
				{
					
					iOldValue +=  (iOldLevel - 1) * iAddValue;
						
					if(strLevel !=  strMaxLevle)
						iNewValue += iOldLevel * iAddValue;
					else
						iNewValue = iOldValue;
				
				}
				else
				{
					iOldValue = 0;
				}
			}
			else if(shitem_data["ValueType"] == "Float")
			{
				fOldValue = float.Parse(shitem_data["Value"]);
				fNewValue = fOldValue;
				float fAddValue = float.Parse(shitem_data["Value_Add"]);
				
				if(iOldLevel != 0)
				{
					fOldValue +=  (iOldLevel - 1) * fAddValue;
					
					if(strLevel !=  strMaxLevle)
						fNewValue += iOldLevel * fAddValue;
					else
						fNewValue = fOldValue;
				}
				else
				{
					fOldValue = 0f;
				}
			}
		}
		else
		{	
			string strClass = string.Empty;
			
			if(_strIndex == "07")	strClass = "C";
			else if(_strIndex == "08")	strClass = "B";
			else if(_strIndex == "15")	strClass = "A";
			else if(_strIndex == "19")	strClass = "S";
			else if(_strIndex == "20")	strClass = "SS";
			
			if(_index == 0)
			{
				mSlot_1_ClassUp = true;
				mSlot_1_Class = strClass;
			}
			else
			{
				mSlot_2_ClassUp = true;
				mSlot_2_Class = strClass;
			}
			
			strLevel = (string)csCashItemInfoManager.GetInstance().GetItemCount("Class_2_" + strClass + "_MaxLevelPlus");
							
			iOldLevel = int.Parse(strLevel);
			iOldValue = 0;
			if(iOldLevel != 0)
			{
				iOldValue = iOldLevel;
				iNewValue = iOldLevel + 1;
			}
			else
			{
				iNewValue = 1;
			}
		}
							
		int iSetMaxLevel = int.Parse(strMaxLevle);
								
		if(iOldLevel < iSetMaxLevel)
		{
			if(_index == 0)
				mUpgradeState_1 = true;
			else
				mUpgradeState_2 = true;
		}
		else
		{
			if(_index == 0)
				mUpgradeState_1 = false;
			else
				mUpgradeState_2 = false;
		}

							
		mItemLevel[ _index ].text =  "Lv." + strLevel;
		mItemTotalLevel[ _index ].text =  strLevel;
		mItemMaxLevel[ _index ].text =  "/" + strMaxLevle;
		
		string strValuePer = shitem_data["ValuePer"];
		if(strValuePer == "NULL")
			strValuePer = string.Empty;
		
		if(shitem_data["ValueType"] == "Int")
			mItemDec[ _index ].text = "[322B22FF]" + shitem_data[ "Dec_" + strIn ] + "\n" + iOldValue.ToString() + strValuePer + "[FF5028FF]>" + iNewValue.ToString() + strValuePer;
		else if(shitem_data["ValueType"] == "Float")
			mItemDec[ _index ].text = "[322B22FF]" + shitem_data[ "Dec_" + strIn ] + "\n" + fOldValue.ToString() + strValuePer + "[FF5028FF]>" + fNewValue.ToString() + strValuePer;
							
		
							
		if(mPriceType[_index] == "Gold" || mPriceType[_index] == "Honor")
		{
			int iOldPrice = int.Parse(shitem_data["UpgradePrice"]);
			
			if(iOldLevel != 0)
			{
				iOldPrice += (int)((float)(1f + (iOldLevel * 0.3f)) * (float)(iOldPrice * 0.4f));
			}
			
			mItemPrice[ _index ].text =  iOldPrice.ToString();
			
			if(mPriceType[_index] == "Gold")
				mItemPriceType[ _index ].spriteName = "Ui_Icon_Gold";
			else
				mItemPriceType[ _index ].spriteName = "Ui_Icon_Badge";
		}
		else
		{
			int iOldPrice = int.Parse(shitem_data["UpgradePrice"]);
			
			if(iOldLevel != 0)
				iOldPrice += iOldLevel;
				
			mItemPrice[ _index ].text =  iOldPrice.ToString();
			mItemPriceType[ _index ].spriteName = "Ui_Icon_Dia";
		}
	}
    
	/// <summary>
	/// Buys one level for the left slot. The price is parsed back from the label text written by
	/// Upgrade_1 or Upgrade_2, and the balance is the "Current&lt;PriceType&gt;" count, e.g.
	/// "CurrentGold".
	/// </summary>
	public void ButtonActionBuy_1()
	{
		if(mOpenState_1)
		{
			int iPrice = int.Parse(mItemPrice[0].text);
			int iCurrentPrice = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Current" + mPriceType[0]));
			
			// Funds are checked before the level cap, so a capped item with too little currency
			// gets the shortage message rather than Text_1_129.
			if(iPrice <= iCurrentPrice)
			{
				if(mUpgradeState_1)
				{
					csBGMManager.PlayEffect("Sound_0_11_hero_add");
					
					GameObject effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup");
					effect.transform.position = mItemSprite[ 0 ].transform.position;
					
					// Currency is taken before the level is raised; RefreshList then redraws both
					// slots from the new counts, and the charge displays update after that.
					csCashItemInfoManager.GetInstance().SubItemCount("Current" + mPriceType[0], iPrice.ToString());
					
					if(mSlot_1_ClassUp)
						csCashItemInfoManager.GetInstance().AddItemCount("Class_" + mSlot_1_Class + "_MaxLevelPlus", "1");
					else
					{
						csCashItemInfoManager.GetInstance().AddItemCount(mItemKey_1 + "_Level", "1");
						// Buying Item_06 or Item_17 also stores a persistent "GetGoldAutoState" or
						// "GetBoxAutoState" flag.
						if(mItemKey_1 == "Item_06")
						{
							csPlayerSecure.GetInstance().SetString("GetGoldAutoState","Y");
						}
						else if(mItemKey_1 == "Item_17")
						{
							csPlayerSecure.GetInstance().SetString("GetBoxAutoState","Y");
						}
					}
					
					RefreshList(mFirst, mSecond);
					mDevelopController.RefreshCharge();
					mMainController.RefreshCharge();
				}
				else
				{
					mMainController.ShowSysMessage( LO.UILabelString("Text_1_129"));
				}
			}
			else
			{
				// Only Gold and Gem have a shortage message; other price types show nothing here.
				if(mPriceType[0] == "Gold")
					mMainController.ShowSysMessage( LO.UILabelString("Text_1_121"));
				else if(mPriceType[0] == "Gem")
					mMainController.ShowSysMessage( LO.UILabelString("Text_1_127"));
			}
		}
		else
		{
			// A locked slot reports its stage label followed by the Text_1_262 string.
			mMainController.ShowSysMessage( mOpenStage[0].text  + " " + LO.UILabelString("Text_1_262"));
		}
	}
	
	/// <summary>
	/// Right-slot counterpart of ButtonActionBuy_1, using index 1 and the slot-2 fields.
	/// </summary>
	public void ButtonActionBuy_2()
	{
		if(mOpenState_2)
		{
			int iPrice = int.Parse(mItemPrice[1].text);
			int iCurrentPrice =  int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Current" + mPriceType[1]) );
			
			if(iPrice <= iCurrentPrice)
			{
				if(mUpgradeState_2)
				{
					csBGMManager.PlayEffect("Sound_0_11_hero_add");
					GameObject effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup");
					effect.transform.position = mItemSprite[ 1 ].transform.position;
						
					csCashItemInfoManager.GetInstance().SubItemCount("Current" + mPriceType[1], iPrice.ToString());
					
					if(mSlot_2_ClassUp)
						csCashItemInfoManager.GetInstance().AddItemCount("Class_" + mSlot_2_Class + "_MaxLevelPlus", "1");
					else
					{
						csCashItemInfoManager.GetInstance().AddItemCount(mItemKey_2 + "_Level", "1");
						if(mItemKey_2 == "Item_06")
						{
							csPlayerSecure.GetInstance().SetString("GetGoldAutoState","Y");
						}
						else if(mItemKey_2 == "Item_17")
						{
							csPlayerSecure.GetInstance().SetString("GetBoxAutoState","Y");
						}
						
					}
					
					RefreshList(mFirst, mSecond);
					mDevelopController.RefreshCharge();
					mMainController.RefreshCharge();
				}
				else
				{
					mMainController.ShowSysMessage( LO.UILabelString("Text_1_129"));
				}
			}
			else
			{
				if(mPriceType[1] == "Gold")
					mMainController.ShowSysMessage( LO.UILabelString("Text_1_121"));
				else if(mPriceType[1] == "Gem")
					mMainController.ShowSysMessage( LO.UILabelString("Text_1_127"));
				
			}
		}
		else
		{
			mMainController.ShowSysMessage( mOpenStage[1].text + " " + LO.UILabelString("Text_1_262"));
		}
	}
	
}
