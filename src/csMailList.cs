using UnityEngine;
using System.Collections.Generic;

public class csMailList : MonoBehaviour {
	
	public csMailPopupController mMailController;
	
	public GameObject mOldMailObj;
	
	public UILabel mMailTitleLabel;
	public UILabel mMailDecLabel;
	
	public GameObject mCompleteObj;
	
	public UISprite mMoneySprite;
	
	public UISprite mChestTopSprite;
	public UISprite mChestBottomSprite;
	
	public UISprite mHeroSprite;
	public UISprite mHeroRandom;
	
	public UISprite mItemSprite;
	
	public List<GameObject> mTypeList = new List<GameObject>();
	public List<UILabel> mRewardCountLabel = new List<UILabel>();
	
	public string mMailPid = string.Empty;
	
	Dictionary<string, string> mInfo = new Dictionary<string, string>();
	
	#region 탈착자 에셋
	
	public void ShowList(Dictionary<string, string> _data)
	{
		mInfo = _data;
		
		string strType = _data["item"];
		
		mMailPid = _data["pid"];
		string strTitle = _data["title"];
		string strDec = _data["message"];
		
		if(strDec.Length > 10)
		{
			strDec = strDec.Remove(10);
			strDec += "...";
		}
		
		mOldMailObj.SetActive(false);
		mCompleteObj.SetActive(false);
		
		if(_data["STATE"] == "GETITEM")
		{
			if(strType != "NOTICE")
				mCompleteObj.SetActive(true);
		
			mOldMailObj.SetActive(true);
				
			strTitle = "[FFFFFF7D]" + strTitle;
			strDec = "[FFFFFF7D]" + strDec;
		}
		else if(_data["STATE"] == "READ")
		{
			mOldMailObj.SetActive(true);
			strTitle = "[FFFFFF7D]" + strTitle;
			strDec = "[FFFFFF7D]" + strDec;
		}
		else
		{
			strTitle = "[FBCA4FFF]" + strTitle;
			strDec = "[FBCA4FFF]" + strDec;
		}
		
		
		mMailTitleLabel.text = strTitle;
		mMailDecLabel.text = strDec;
		
		if(strType == "NOTICE")
		{
			mTypeList[0].SetActive(false);
			mTypeList[1].SetActive(false);
			mTypeList[2].SetActive(false);
			mTypeList[3].SetActive(false);
			mTypeList[4].SetActive(false);
		}
		else if(strType == "RandomHero")
		{
			mTypeList[0].SetActive(false);
			mTypeList[1].SetActive(false);
			mTypeList[2].SetActive(true);
			mTypeList[3].SetActive(false);
			mTypeList[4].SetActive(false);
			
			string strDesc = _data["desc"];
			
			mHeroSprite.gameObject.SetActive(false);
			mHeroRandom.gameObject.SetActive(true);
			mHeroRandom.spriteName = "Ui_Icon_Random" + strDesc;
			mRewardCountLabel[2].text = "X 1";
		}
		else if(strType == "Gem" || strType == "Gold" || strType == "Honor" || strType == "RainBow")
		{
			mTypeList[0].SetActive(true);
			mTypeList[1].SetActive(false);
			mTypeList[2].SetActive(false);
			mTypeList[3].SetActive(false);
			mTypeList[4].SetActive(false);
			
			if(strType == "Gold")
			{
				mMoneySprite.spriteName = "Ui_Icon_Gold";
			}
			else if(strType == "Gem")
			{
				mMoneySprite.spriteName = "Ui_Icon_Dia";
			}
			else if(strType == "Honor")
			{
				mMoneySprite.spriteName = "Ui_Icon_Badge";
			}
			else if(strType == "RainBow")
			{
				mMoneySprite.spriteName = "Ui_IconDiamond";
			}
			
			mRewardCountLabel[0].text = _data["count"];
		}
		else if(strType == "ItemBox")
		{
			mTypeList[0].SetActive(false);
			mTypeList[1].SetActive(true);
			mTypeList[2].SetActive(false);
			mTypeList[3].SetActive(false);
			mTypeList[4].SetActive(false);
			
			string strDesc = _data["desc"];
			
			if(strDesc == "C") 
			{
				mChestBottomSprite.spriteName = "box_D_1";
				mChestTopSprite.spriteName = "box_D_2";
			}
			else if(strDesc == "B") 
			{
				mChestBottomSprite.spriteName = "box_C_1";
				mChestTopSprite.spriteName = "box_C_2";
			}
			else if(strDesc == "A") 
			{
				mChestBottomSprite.spriteName = "box_B_1";
				mChestTopSprite.spriteName = "box_B_2";
			}
			else if(strDesc == "S") 
			{
				mChestBottomSprite.spriteName = "box_A_1";
				mChestTopSprite.spriteName = "box_A_2";
			}
			else if(strDesc == "SS") 
			{
				mChestBottomSprite.spriteName = "box_S_1";
				mChestTopSprite.spriteName = "box_S_2";
			}
			else if(strDesc == "W") 
			{
				mChestBottomSprite.spriteName = "box_W_1";
				mChestTopSprite.spriteName = "box_W_2";
			}
			else if(strDesc == "X") 
			{
				mChestBottomSprite.spriteName = "box_X_1";
				mChestTopSprite.spriteName = "box_X_2";
			}
			else if(strDesc == "XX") 
			{
				mChestBottomSprite.spriteName = "box_XX_1";
				mChestTopSprite.spriteName = "box_XX_2";
			}
			
			mRewardCountLabel[1].text = "X " + _data["count"];
		}
		else if(strType == "Hero")
		{
			mTypeList[0].SetActive(false);
			mTypeList[1].SetActive(false);
			mTypeList[2].SetActive(true);
			mTypeList[3].SetActive(false);
			mTypeList[4].SetActive(false);
			
			string strDesc = _data["desc"];

			string strCheck = strDesc.Replace("Hero_", string.Empty);
			strCheck = '0' + strCheck;
			
			mHeroSprite.gameObject.SetActive(true);
			mHeroRandom.gameObject.SetActive(false);
			mHeroSprite.spriteName = "Icon_Chara_" + strCheck;
			mRewardCountLabel[2].text = "X 1";
		}
		else if(strType == "Item")
		{
			mTypeList[0].SetActive(false);
			mTypeList[1].SetActive(false);
			mTypeList[2].SetActive(false);
			mTypeList[3].SetActive(true);
			mTypeList[4].SetActive(false);
			
			string strDesc = _data["desc"];
			
			mItemSprite.spriteName = csGameInfoController.GetInstance().GetItemXmlInfo("Item", strDesc, "Icon");
		}
		else if(strType == "Month" || strType == "Starting" || strType == "Legend" || strType == "Class_S_Package" ||strType == "Class_SS_Package" ||strType == "Class_SS_Random" || strType == "Class_S_Random" || strType == "Honor_Package" || strType == "Devil_Package" || strType == "AutoBoxOpen" || strType == "AutoBoxOpen_Coupon")
		{
			mTypeList[0].SetActive(false);
			mTypeList[1].SetActive(false);
			mTypeList[2].SetActive(false);
			mTypeList[3].SetActive(false);
			mTypeList[4].SetActive(true);
		}
	}


	#endregion

	#region 버튼 엑션
	
	public void ButtonActilRead()
	{
		if(CheckNetwork())
		{
			csBGMManager.PlayEffect("Sound_0_08_Illustrated");
			Dictionary<string, string> tempDictionary = new Dictionary<string, string>();
			tempDictionary.Add("STATE", mInfo["STATE"]);
			tempDictionary.Add("Type", mInfo["item"]);
			tempDictionary.Add("Pid", mMailPid);
			tempDictionary.Add("Message", mInfo["message"]);
			tempDictionary.Add("Desc", mInfo["desc"]);
			tempDictionary.Add("Count", mInfo["count"]);
			
			mMailController.ShowReadPopup(tempDictionary);
		}
		else
		{
			mMailController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
		}
	}
	
	#endregion
	
	private bool CheckNetwork()
	{
		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			return true;
		}
		else if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
        #if UNITY_WINPHONE
			return false;
		#else
			return true;
		#endif
		}
		else
		{
			return false;
		}
	}
}
