/*
 * Runs a popup that lists part-time job slots and lets the player buy more house hero capacity
 * with gems. On enable, RefreshList fills each csVillageList entry from the "Arbeit" item XML and
 * the stage-unlock flags, and RefreshHouseCount reads the stored capacity to set the upgrade
 * price. mCountPrice is shared state: ButtonActionHouseCountPlus charges whatever
 * RefreshHouseCount last computed, then saves the new capacity and recomputes the price.
 */
using UnityEngine;
using System.Collections.Generic;

public class csVillageController : MonoBehaviour {

	public csMainGameController mMainController;

	public UILabel mCurrentCountLabel;
	public UILabel mCountPriceLabel;

	public List<csVillageList>	mVillageList = new List<csVillageList>();


	/// <summary>
	/// This 10 stays only while stored capacity is 2 or less, because RefreshHouseCount changes the
	/// price only when capacity is above 2.
	/// </summary>
	int mCountPrice = 10;

	void OnEnable()
	{	
		RefreshList();
		RefreshHouseCount();
	}

	public void RefreshHouseCount()
	{
		// The stored value looks like "Count_4". Empty means it was never set, so capacity
		// defaults to 2. Any other non-numeric remainder makes int.Parse throw.
		string strCount = csPlayerSecure.GetInstance().GetString("HouseMaxHeroCount");
		strCount = strCount.Replace("Count_", "");
		if(strCount == "") strCount = "2";
		mCurrentCountLabel.text = strCount;


		int nCount = int.Parse(strCount);
		nCount -= 2;
		if(nCount > 0)
		{
			// Prices by capacity: 3 gives 20, 4 gives 30, 5 gives 80, 6 gives 100.
			if(nCount < 3)
			{
				mCountPrice = 10 + (nCount * 10);
			}
			else
			{
				mCountPrice = 20 + (nCount * 20);
			}
		}

		mCountPriceLabel.text = mCountPrice.ToString();

	}


	public void RefreshList()
	{
		string strLanguage = csPlayerSecure.GetInstance ().GetString ("CURRENT_PLAYER_LANGUAGE");
		if (strLanguage == "") strLanguage = "kr";

		for(int i=0;i<mVillageList.Count;i++)
		{
			Dictionary<string, string> assetInfo;
			// Slot i reads Item_Type_{i+1}, so list order must match the XML numbering. A missing
			// Stage, Time, ValueType or Value key throws.
			assetInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Arbeit", "Item_Type_" + (i+1).ToString() );

			mVillageList[i].mXmlInfo = assetInfo;
			mVillageList[i].mVillageController = this;
			mVillageList[i].mIndex = (i+1).ToString();

			// "0" means the slot is open from the start. Other values are split on '_' into area
			// and sub-stage, and a value without '_' throws at token[1].
			string strStage = assetInfo["Stage"];
			if(strStage == "0")
			{
				mVillageList[i].mLockObj.SetActive(false);
				mVillageList[i].mUnLockObj.SetActive(true);
				mVillageList[i].mNameLabel.text = assetInfo["Name_" + strLanguage];
				string strCountText = "[E22B3AFF]" + csCashItemInfoManager.GetInstance().GetItemCount("Arbeit_Count_" + (i+1).ToString()) + "[-] [9B8365FF]" + LO.UILabelString("Text_1_260") + "[-]";
				mVillageList[i].mCountLabel.text = strCountText;

				int nCT = int.Parse(assetInfo ["Time"]);
				int nMin = nCT / 60;
				int nSec = nCT % 60;
				
				// Formatting a string argument leaves it unchanged, so the Length checks below do
				// the zero padding. For example, 125 seconds becomes "02:05".
				string strMin = string.Format ("{0:D2}", nMin.ToString ());
				string strSec = string.Format ("{0:D2}", nSec.ToString ());

				if (strMin.Length == 1)strMin = "0" + strMin;
				if (strSec.Length == 1)strSec = "0" + strSec;
				mVillageList [i].mTimeLabel.text = strMin + ":" + strSec;

			}
			else
			{
				string[] token = strStage.Split('_');
				string strSubCode = string.Empty;
				// A leading zero is dropped, so "05" becomes "5". Only tokens starting with '0'
				// have their zeros removed.
				if(token[1][0] == '0')
				{
					strSubCode = token[1].Replace("0","");
				}
				else
				{
					strSubCode = token[1];
				}

				
				// For example, Stage "1_05" checks Map_1_5_State.
				string strStageOpen = csPlayerSecure.GetInstance().GetString("Map_" + token[0] + "_" + strSubCode + "_State");
				if(strStageOpen == "Y")
				{
					mVillageList[i].mLockObj.SetActive(false);
					mVillageList[i].mUnLockObj.SetActive(true);
					mVillageList[i].mNameLabel.text = assetInfo["Name_" + strLanguage];
					string strCountText = "[E22B3AFF]" + csCashItemInfoManager.GetInstance().GetItemCount("Arbeit_Count_" + (i+1).ToString()) + "[-] [9B8365FF]" + LO.UILabelString("Text_1_260") + "[-]";
					mVillageList[i].mCountLabel.text = strCountText;


					int nCT = int.Parse(assetInfo ["Time"]);
					int nMin = nCT / 60;
					int nSec = nCT % 60;
					
					string strMin = string.Format ("{0:D2}", nMin.ToString ());
					string strSec = string.Format ("{0:D2}", nSec.ToString ());
					
					if (strMin.Length == 1)strMin = "0" + strMin;
					if (strSec.Length == 1)strSec = "0" + strSec;
					mVillageList [i].mTimeLabel.text = strMin + ":" + strSec;

				}
				else
				{
					mVillageList[i].mLockObj.SetActive(true);
					mVillageList[i].mUnLockObj.SetActive(false);
					// Shows the raw stage token, for example "1 - 05Clear".
					mVillageList[i].mLockOpenLabel.text = token[0] + " - " + token[1] + "Clear";
				}
			}
			// Any ValueType other than Gem or Honor is shown as gold.
			if(assetInfo["ValueType"] == "Gem")
			{
				mVillageList[i].mGetValueSprite.spriteName = "Ui_Icon_Dia";
				mVillageList[i].mGetValueLabel.text = "[27FFF2FF]" + assetInfo["Value"];
			}
			else if(assetInfo["ValueType"] == "Honor")
			{
				mVillageList[i].mGetValueSprite.spriteName = "Ui_Icon_Badge";
				mVillageList[i].mGetValueLabel.text = "[FFC046FF]" + assetInfo["Value"];
			}
			else
			{
				mVillageList[i].mGetValueSprite.spriteName = "Ui_Icon_Gold";
				mVillageList[i].mGetValueLabel.text = "[FEEBBDFF]" + assetInfo["Value"];
			}

		}
	}


	public void ButtonActionHouseCountPlus()
	{
		string strCount = csPlayerSecure.GetInstance().GetString("HouseMaxHeroCount");
		strCount = strCount.Replace("Count_", "");
		if(strCount == "") strCount = "2";

		int nCount = int.Parse(strCount);

		// Capacity stops at 7. At that point only the "space full" message is shown.
		if(nCount < 7)
		{
			int gemCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
			if(gemCount >= mCountPrice)
			{
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", mCountPrice.ToString(), false);
				nCount++;

				csPlayerSecure.GetInstance().SetString("HouseMaxHeroCount", "Count_" + nCount.ToString());

				// The price is recomputed after saving, so the label and the next purchase use the
				// new capacity.
				mMainController.RefreshCharge();
				RefreshHouseCount();
			}
			else
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_127")); //보유한 다이아가 부족합니다.
			}
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_261")); //알바하실 수 있는 공간이 다 찼습니다.
		}

	}

	public void ButtonActionClose()
	{
		// Clears the main controller's popup flag before destroying this popup object.
		mMainController.mPopupState = false;
		Destroy (gameObject);
	}

}
