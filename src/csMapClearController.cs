using UnityEngine;

/// <summary>
/// Shows the clear popup for an act and grants its rewards.
/// </summary>
public class csMapClearController : MonoBehaviour {

	public csMainGameController mMainController;
	
	public UILabel mTitleLabel;
	public UILabel mUpYearMoneyLabel;
	public UILabel mGetHonorLabel;
	public UILabel mGetGemlabel;
	
	/// <summary>
	/// Only "1" to "6" grant anything. Any other value sets the title only and leaves the labels
	/// unchanged. Rewards are added on every call.
	/// </summary>
	public void ShowMapClear(string _index) {
		mTitleLabel.text = "ACT. " + _index + " 클리어";
		
		if(_index == "1") {
			// Each label must match the amount granted below. 만 is 10,000, so 20만 G equals 200000.
			mUpYearMoneyLabel.text = "20만 G";
			mGetHonorLabel.text = "500";
			mGetGemlabel.text = "10";
			
			csCashItemInfoManager.GetInstance().AddItemCount( "YearSalary" , "200000" );
			csCashItemInfoManager.GetInstance().AddItemCount( "CurrentHonor" , "500" );
			csCashItemInfoManager.GetInstance().AddItemCount( "CurrentGem" , "10" );
		}
		else if(_index == "2") {
			mUpYearMoneyLabel.text = "40만 G";
			mGetHonorLabel.text = "1000";
			mGetGemlabel.text = "20";
			
			csCashItemInfoManager.GetInstance().AddItemCount( "YearSalary" , "400000" );
			csCashItemInfoManager.GetInstance().AddItemCount( "CurrentHonor" , "1000" );
			csCashItemInfoManager.GetInstance().AddItemCount( "CurrentGem" , "20" );
		}
		else if(_index == "3") {
			mUpYearMoneyLabel.text = "60만 G";
			mGetHonorLabel.text = "1500";
			mGetGemlabel.text = "30";
			
			csCashItemInfoManager.GetInstance().AddItemCount( "YearSalary" , "600000" );
			csCashItemInfoManager.GetInstance().AddItemCount( "CurrentHonor" , "1500" );
			csCashItemInfoManager.GetInstance().AddItemCount( "CurrentGem" , "30" );
		}
		else if(_index == "4") {
			mUpYearMoneyLabel.text = "80만 G";
			mGetHonorLabel.text = "2000";
			mGetGemlabel.text = "40";
			
			csCashItemInfoManager.GetInstance().AddItemCount( "YearSalary" , "800000" );
			csCashItemInfoManager.GetInstance().AddItemCount( "CurrentHonor" , "2000" );
			csCashItemInfoManager.GetInstance().AddItemCount( "CurrentGem" , "40" );
		}
		else if(_index == "5") {
			mUpYearMoneyLabel.text = "100만 G";
			mGetHonorLabel.text = "3000";
			mGetGemlabel.text = "50";
			
			csCashItemInfoManager.GetInstance().AddItemCount( "YearSalary" , "1000000" );
			csCashItemInfoManager.GetInstance().AddItemCount( "CurrentHonor" , "3000" );
			csCashItemInfoManager.GetInstance().AddItemCount( "CurrentGem" , "50" );
		}
		else if(_index == "6") {
			mUpYearMoneyLabel.text = "200만 G";
			mGetHonorLabel.text = "4000";
			mGetGemlabel.text = "80";
			
			csCashItemInfoManager.GetInstance().AddItemCount( "YearSalary" , "2000000" );
			csCashItemInfoManager.GetInstance().AddItemCount( "CurrentHonor" , "4000" );
			csCashItemInfoManager.GetInstance().AddItemCount( "CurrentGem" , "80" );
		}
		
	}
	
	public void ButtonActionClose() {
		
		csBGMManager.PlayEffect( "Sound_0_01_button1" );
		
		string tReview = csPlayerSecure.GetInstance().GetString("ReviewPopupState");
		// The review popup appears at most once. The state becomes "Y" before the popup is built,
		// and it is skipped after "Success" or when TodaySuccess is "Y".
		if(tReview != "Y" && tReview != "Success") {
			
			string tTodaySuccess = csPlayerSecure.GetInstance().GetString("TodaySuccess");
			
			if(tTodaySuccess != "Y") {
				csPlayerSecure.GetInstance().SetString("ReviewPopupState", "Y");
				
				GameObject tPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("popup/Comment", string.Empty);
				tPopup.transform.parent = mMainController.mAnchor_Center;
				tPopup.transform.localPosition = Vector3.zero;
				tPopup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
		}
		// The new popup is parented to the anchor, so it outlives this object.
		mMainController.mPopupState = false;
		Destroy(this.gameObject);
	}
}
