/*
 * A popup showing two name and value rows for obtained goods, with the second value coloured
 * according to its sprite. When mIsMonth is set, closing it opens the nickname panel if the player
 * has no usable nickname and csStringUtill.GetUniqueKeyCloud returns a non-empty key. The popup is
 * then destroyed in every case.
 */
using UnityEngine;

public class csGoodsGetPopup : MonoBehaviour {

	public UILabel mTitleLabel;

	public UILabel mFirstNameLabel;
	
	public UILabel mFirstValueLabel;
	
	public UILabel mSecondNameLabel;
	
	public UILabel mSecondValueLabel;
	
	public UISprite mSecondValueSprite;

	public csMainGameController mMainController = null;

	public bool mIsMonth = false;

	public void SettingPopup(   string _title ,
	                            string _1stName , string _1stValue , 
	                            string _2ndName , string _2ndValue , string _2ndSprite )
	{
		mTitleLabel.text = _title;

		mFirstNameLabel.text = _1stName;

		mFirstValueLabel.text = _1stValue;

		mSecondNameLabel.text = _2ndName;

		// The NGUI colour markup in brackets colours the value. "Ui_Icon_Dia" gets one colour, and
		// every other sprite gets the other.
		if( _2ndSprite == "Ui_Icon_Dia")
		{
			mSecondValueLabel.text = "[50ECFFFF]" + _2ndValue;
		}
		else
		{
			mSecondValueLabel.text = "[FFEBBDFF]" + _2ndValue;
		}

		mSecondValueSprite.spriteName = _2ndSprite;
	}

	public void ButtonActionClose()
	{	
		if( mIsMonth == true )
		{
			string userNick = csPlayerSecure.GetInstance().GetString( "UserNickName" );

			// An empty nickname, "-" and "NoName" are all treated as having no nickname, and both
			// branches do the same thing.
			if( userNick == string.Empty )
			{
				string keyValue = csStringUtill.GetUniqueKeyCloud();
				
				if( keyValue != string.Empty )
				{
					// The main controller's popup flag is set before the panel opens, and the
					// panel receives the controller reference.
					mMainController.mPopupState = true;
					
					GameObject nickObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "ui/NickName_Panel" , string.Empty );
					
					// After parenting to the centre anchor, scale and position are reset so the
					// panel appears centred at unit scale.
					nickObj.transform.parent = mMainController.mAnchor_Center;
					
					nickObj.transform.localScale = new Vector3( 1f , 1f , 1f );
					
					nickObj.transform.localPosition = Vector3.zero;
					
					nickObj.GetComponent<csNickNameCreateController>().mMainController = mMainController;
				}
			}
			else if( userNick == "-" || userNick == "NoName" )
			{
				string keyValue = csStringUtill.GetUniqueKeyCloud();
				
				if( keyValue != string.Empty )
				{
					mMainController.mPopupState = true;
					
					GameObject nickObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString( "ui/NickName_Panel" , string.Empty );
					
					nickObj.transform.parent = mMainController.mAnchor_Center;
					
					nickObj.transform.localScale = new Vector3( 1f , 1f , 1f );
					
					nickObj.transform.localPosition = Vector3.zero;
					
					nickObj.GetComponent<csNickNameCreateController>().mMainController = mMainController;
				}
			}
		}

		// Runs whether or not the nickname panel was opened.
		Destroy( gameObject );
	}

}
