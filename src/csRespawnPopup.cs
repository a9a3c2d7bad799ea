/*
 * Popup for reviving heroes, either by watching an ad or by paying gems or gold. ShowRespawnPopup
 * sets up the buttons and the price. The buttons then call ButtonActionUnityAdd,
 * ButtonActionRespawn or ButtonActionClose, and each successful path destroys the popup.
 */
using UnityEngine;

public class csRespawnPopup : MonoBehaviour 
{
	public csHeroButtonDragDrop mHeroButton = null;
	public string mButtonIndex = string.Empty;
	private string mType = string.Empty;

	public GameObject mCoverObj = null;
	public GameObject mYesObj = null;

	public GameObject mGemType = null;
	public UILabel mGemPriceLabel = null;
	public GameObject mGoldType = null;
	public UILabel mGoldPriceLabel = null;
	
	private int mPrice = 0;

	public void ShowRespawnPopup( csHeroButtonDragDrop _com , string _index , string _type , string _price )
	{
		mHeroButton = _com;
		mButtonIndex = _index;

		string tStr = LO.UILabelString("Text_1_48");

		bool tBool = csSolrofenInAppManager.GetInstance().GetEnableReadyUnityAD();

		// The ad button is shown only when the in-app manager reports an ad is ready; otherwise
		// the cover object is shown in its place.
		if(tBool)
		{
			mCoverObj.SetActive(false);
			mYesObj.SetActive(true);
		}
		else
		{
			mCoverObj.SetActive(true);
			mYesObj.SetActive(false);
		}

		// int.Parse throws if the price string is not an integer.
		mPrice = int.Parse(_price);

		mType = _type;
		if(_type == "Gem")
		{
			mGemType.SetActive(true);
			mGemPriceLabel.text = _price;
		}
		else
		{
			mGoldType.SetActive(true);
			mGoldPriceLabel.text = _price;
		}

	}


	public void ButtonActionUnityAdd()
	{
		int tType = 0;
		if(mHeroButton.mMainController.mEnemyCreateController != null)
			tType = mHeroButton.mMainController.mEnemyCreateController.mMapNumber;

		// Map numbers 7 and 12 refuse the ad option and only show a message. On other maps, the
		// respawn request and button index are stored in csPlayerSecure before the ad is shown.
		if(tType != 7 && tType != 12)
		{
			csPlayerSecure.GetInstance().SetString("UnityAddState","Respawn");
			csPlayerSecure.GetInstance().SetString("UnityAddRespawnIndex","Index_" + mButtonIndex);
			csSolrofenInAppManager.GetInstance().ShowUnityAD();
			ButtonActionClose();
		}
		else
		{
			mHeroButton.mMainController.ShowSysMessage(LO.UILabelString("Text_1_384"));
		}
	}

	public void ButtonActionRespawn()
	{
		// The balance key is "Current" plus the type, for example "CurrentGem". With 30 in stock
		// and a price of 50, the purchase is refused and a currency-specific message is shown.
		string tStr = csCashItemInfoManager.GetInstance().GetItemCount("Current" + mType);
		int tCount = int.Parse(tStr);

		if(tCount >= mPrice)
		{
			csCashItemInfoManager.GetInstance().SubItemCount("Current" + mType , mPrice.ToString() , false);
			mHeroButton.AllRespawn();
			mHeroButton.mMainController.RefreshCharge();
			ButtonActionClose();
		}
		else
		{
			string tString = string.Empty;
			if(mType == "Gem")
			{
				tString = LO.UILabelString("Text_1_127");
			}
			else
			{
				tString = LO.UILabelString("Text_1_121");
			}

			mHeroButton.mMainController.ShowSysMessage(tString);
		}
	}
	
	public void ButtonActionClose()
	{
		Destroy(gameObject);
	}
}
