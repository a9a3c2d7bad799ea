/*
 * Shows the reward-received popup for a mail item. ShowGetPopup turns on one of four panels in
 * mTypeObjList, with 0 for currency, 1 for box, 2 for hero and 3 for item, and fills that panel's
 * sprites and the heading, which is a name or type text followed by the Text_1_131 string.
 * ButtonActionOk closes the mail read popup through mMailController and then hides this popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class csMailGetPopup : MonoBehaviour {

	public csMailPopupController mMailController;
	
	public UILabel mGetTypeLabel;

	public UISprite mMoneySprite;
	public UISprite mSmallMoneySprite;
	
	public UILabel mMoneyCountLabel;
	
	public UISprite mChestTopSprite;
	public UISprite mChestBottomSprite;
	
	public UISprite mHeroSprite;
	public UILabel mHeroClassLabel;
	
	public UISprite mItemSprite;
	
	public List<GameObject> mTypeObjList = new List<GameObject>();
	
	#region 탈착자 에셋
	
	/// <summary>
	/// _count carries the amount for currencies and the class letter for boxes and heroes, while
	/// _hero carries the hero or item key. A type outside the listed ones only activates the popup
	/// and leaves the panels as they were.
	/// </summary>
	public void ShowGetPopup(string _type, string _count, string _hero = "")
	{
		gameObject.SetActive(true);
		
		if(_type == "Gold" || _type == "Gem" || _type == "Honor" || _type == "RainBow")
		{
			mTypeObjList[0].SetActive(true);
			mTypeObjList[1].SetActive(false);
			mTypeObjList[2].SetActive(false);
			mTypeObjList[3].SetActive(false);

			string strTemp = string.Empty;
			
			if(_type == "Gold") 
			{
				// Each currency sets a large and a small icon; RainBow uses the Dia_04 shop icon.
				strTemp = LO.UILabelString("TexT_1_210");
				mMoneySprite.spriteName = "Ui_Icon_Shop_Gold";
				mSmallMoneySprite.spriteName = "Ui_Icon_Gold";
			}
			else if(_type == "Gem")
			{
				strTemp = LO.UILabelString("TexT_1_212");
				mMoneySprite.spriteName = "Ui_Icon_Shop_Dia_02";
				mSmallMoneySprite.spriteName = "Ui_Icon_Dia";
			}
			else if(_type == "Honor") 
			{
				strTemp = LO.UILabelString("TexT_1_211");
				mMoneySprite.spriteName = "Ui_Icon_Shop_Badge";
				mSmallMoneySprite.spriteName = "Ui_Icon_Badge";
			}
			else if(_type == "RainBow") 
			{
				strTemp = LO.UILabelString("TexT_1_396");
				mMoneySprite.spriteName = "Ui_Icon_Shop_Dia_04";
				mSmallMoneySprite.spriteName = "Ui_IconDiamond";
			}
			
			mMoneyCountLabel.text = _count;
			mGetTypeLabel.text = strTemp + LO.UILabelString("Text_1_131");
		}
		else if(_type == "ItemBox")
		{
			mTypeObjList[0].SetActive(false);
			mTypeObjList[1].SetActive(true);
			mTypeObjList[2].SetActive(false);
			mTypeObjList[3].SetActive(false);

			string strBoxBottom = string.Empty;
			string strBoxTop = string.Empty;
			
			// Box sprites run one tier letter off from the class, e.g. class "C" uses "box_D_1"
			// and "box_D_2"; an unknown letter leaves both sprite names empty.
			if(_count == "C") 
			{
				strBoxBottom = "box_D_1";
				strBoxTop = "box_D_2";
			}
			else if(_count == "B") 
			{
				strBoxBottom = "box_C_1";
				strBoxTop = "box_C_2";
			}
			else if(_count == "A") 
			{
				strBoxBottom = "box_B_1";
				strBoxTop = "box_B_2";
			}
			else if(_count == "S") 
			{
				strBoxBottom = "box_A_1";
				strBoxTop = "box_A_2";
			}
			else if(_count == "SS") 
			{
				strBoxBottom = "box_S_1";
				strBoxTop = "box_S_2";
			}
			else if(_count == "W") 
			{
				strBoxBottom = "box_W_1";
				strBoxTop = "box_W_2";
			}
			else if(_count == "X") 
			{
				strBoxBottom = "box_X_1";
				strBoxTop = "box_X_2";
			}
			else if(_count == "XX") 
			{
				strBoxBottom = "box_XX_1";
				strBoxTop = "box_XX_2";
			}
			
			mChestBottomSprite.spriteName = strBoxBottom;
			mChestTopSprite.spriteName = strBoxTop;
			
			mGetTypeLabel.text = "상자" + LO.UILabelString("Text_1_131");
		}
		else if(_type == "Hero")
		{
			mTypeObjList[0].SetActive(false);
			mTypeObjList[1].SetActive(false);
			mTypeObjList[2].SetActive(true);
			mTypeObjList[3].SetActive(false);

			string strKey = _hero;

			// The hero icon and name come from the "Hero" table, with the name column chosen by
			// the player language and falling back to "kr".
			string strIcon = csPlayerInfoManager.GetInstance().GetXmlData ("Hero", strKey, "Icon");

			mHeroSprite.spriteName = strIcon;
			mHeroClassLabel.text = ConverterClass(_count);
			
			string strIn = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
			if(strIn == string.Empty)
				strIn = "kr";
			
			string strName = csPlayerInfoManager.GetInstance().GetXmlData ("Hero", strKey, "Name_" + strIn);
			
			mGetTypeLabel.text = strName + LO.UILabelString("Text_1_131");
		}
		else if(_type == "Item")
		{
			mTypeObjList[0].SetActive(false);
			mTypeObjList[1].SetActive(false);
			mTypeObjList[2].SetActive(false);
			mTypeObjList[3].SetActive(true);

			string strKey = _hero;
			
			// The item icon and name come from the "Item" table by the key passed in _hero.
			string strIcon = csGameInfoController.GetInstance().GetItemXmlInfo("Item", strKey, "Icon");
			
			mItemSprite.spriteName = strIcon;
			
			string strIn = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
			if(strIn == string.Empty)
				strIn = "kr";
			
			string strItemName = csGameInfoController.GetInstance().GetItemXmlInfo("Item", strKey, "Name_" + strIn);
			
			mGetTypeLabel.text = strItemName + LO.UILabelString("Text_1_131");
		}
	}
	
	#endregion

	#region 버튼 엑션
	
	/// <summary>
	/// Closes the read popup first, then hides this popup.
	/// </summary>
	public void ButtonActionOk()
	{
		mMailController.ReadPopupClose();
		gameObject.SetActive(false);	
	}
	
	#endregion
	
	#region 유틸
	
	/// <summary>
	/// Prefixes a class letter with an NGUI color tag, e.g. "S" becomes "[FDB349FF]S"; any other
	/// value comes back unchanged.
	/// </summary>
	string ConverterClass(string _class)
	{
		if(_class == "C")
			_class = "[E8CA97FF]C";
		else if(_class == "B")
			_class = "[21BFFAFF]B";
		else if(_class == "A")
			_class = "[FA4826FF]A";
		else if(_class == "S")
			_class = "[FDB349FF]S";
		else if(_class == "SS")
			_class = "[FE27E8FF]SS";
			
			
		return _class;
	}
	
	#endregion
}
