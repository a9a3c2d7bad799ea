/*
 * Runs an item's random status enchantment view. ShowItemSuatus loads one entry of a given list
 * and shows its current status. An enchant goes through a confirmation popup, then a
 * "ItemEnchanceYes" step that spends currency, rolls and saves the new status while an animation
 * object is shown. After that an "EnchanceEnd" step arms the animation receiver with
 * "SettingValue", and the "SettingValue" step shows the result panel. Closing is blocked while the
 * animation or the result panel is visible, and when it does close it reopens csItemInfoController
 * on the same entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class csItemStatusOpen : csEventReceiver {
	public csMainGameController			mMainController;
	public csItemInfoController 		mItemInfoController;

	public csAnimationReceiver			mEnchanceReceiver;

	public UISprite 					mItemSprite;
	public UILabel 						mStatusLabel;
	public UILabel						mRainbowLabel;

	public GameObject					mEnchanceObj;
	public GameObject					mSuccessObj;
	public UILabel						mSuccessLabel;
	public UISprite						mSuccessSprite;


	/// <summary>
	/// Entry index and list name from the last ShowItemSuatus call, reused when saving and when
	/// reopening the info panel.
	/// </summary>
	private int 						mIndex;
	private float						mEnchanceValue;
	/// <summary>
	/// Working copy of the entry; the enchant writes StatusType and StatusValue into it before
	/// SetItemInfo stores it.
	/// </summary>
	private Dictionary<string,string> 	mItemInfo = new Dictionary<string, string>();
	private string						mType = string.Empty;
	private string 						mEnchanceType = string.Empty;


	/// <summary>
	/// Updates the currency label each time the view is activated.
	/// </summary>
	void OnEnable () {

		RefreshCharge();
	}
	
	public void ShowItemSuatus(string _type, int _index) {
	
		mIndex = _index;
		mType = _type;

		mItemInfo = csGameInfoController.GetInstance().GetItemInfo(_type, _index);

		Dictionary<string,string>  xmlInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item",mItemInfo["Key"]);


		mItemSprite.spriteName = xmlInfo["Icon"];

		// Entries without StatusType show a fallback text instead of a stat line.
		if(mItemInfo.ContainsKey("StatusType")){
			string statusType = mItemInfo["StatusType"];

			if( statusType == "Atk" ) {
				statusType = LO.UILabelString("Text_1_402");
			} else if( statusType == "Cri" ) {
				statusType = LO.UILabelString("Text_1_403");
			} else if( statusType == "Hp" ) {
				statusType = LO.UILabelString("Text_1_404");
			} else if( statusType == "AtkSpeed" ) {
				statusType = LO.UILabelString("Text_1_405");
			} else if( statusType == "SkillPer" ) {
				statusType = LO.UILabelString("Text_1_406");
			}


			mStatusLabel.text = statusType + " + " + mItemInfo["StatusValue"] + "%";
		} else {
			mStatusLabel.text = LO.UILabelString("Text_1_407");
		}
	}

	/// <summary>
	/// Each step of an enchant arrives as a tag: "ItemEnchanceYes" from the popup, then
	/// "EnchanceEnd", then "SettingValue".
	/// </summary>
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)	{

		// 강화 확인
		if(_tag == "ItemEnchanceYes") {

			// 강화 수행
			csCashItemInfoManager.GetInstance().SubItemCount("CurrentRainBow","10",false);
			// Showing mEnchanceObj blocks ButtonActionClose and ButtonActionPopupOk until
			// "EnchanceEnd" hides it.
			mEnchanceObj.SetActive(true);


			// 강화 효과 부여

			// random 처리
			int number = Random.Range(0,5);
			// The integer Random.Range(0,5) returns 0 to 4, so each of the five stat types has an
			// equal chance; a new roll replaces any old status.
			if(number == 0) {
				// 공격력
				int value = Random.Range(1,6); // 1 ~ 5
				mEnchanceType = "Atk";
				mEnchanceValue = value;
			} else if(number == 1) {
				// 치명타
				float value = Random.Range(0.1f,1.0f);
				
				// Rounds up to a tenth, for example 0.43 → 4.3 → ceil 5 → 0.5, giving 0.1 to 1.0.
				value = Mathf.Ceil(value / 0.1f) * 0.1f;
				
				mEnchanceType = "Cri";
				mEnchanceValue = value;
			} else if(number == 2) {
				// 체력
				int value = Random.Range(10,31); // 10 ~ 30
				mEnchanceType = "Hp";
				mEnchanceValue = value;
			} else if(number == 3) {
				// 공격 속도
				int value = Random.Range(1,11); // 1 ~ 10
				mEnchanceType = "AtkSpeed";
				mEnchanceValue = value;
			} else if(number == 4) {
				// 스킬 주기
				float value = Random.Range(0.1f,0.5f);
				
				value = Mathf.Ceil(value / 0.1f) * 0.1f;
				
				mEnchanceType = "SkillPer";
				mEnchanceValue = value;
			}

			mItemInfo["StatusType"] = mEnchanceType;
			mItemInfo["StatusValue"] = mEnchanceValue.ToString();

			// Stores the entry and saves at once, so the currency already spent and the new status
			// are written together.
			csGameInfoController.GetInstance().SetItemInfo(mType,mIndex,mItemInfo,false);
			csDataReadWriteManager.GetInstance().SaveData(true,false,false);

		} else if(_tag == "SettingValue") { 
			
			// 강화 완료 팝업 표시
			mSuccessObj.SetActive(true);

			mSuccessSprite.spriteName = csGameInfoController.GetInstance().GetItemXmlInfo("Item",mItemInfo["Key"],"Icon");

			string lableType = mEnchanceType;
			if( lableType == "Atk" ) {
				lableType = LO.UILabelString("Text_1_402");
			} else if( lableType == "Cri" ) {
				lableType = LO.UILabelString("Text_1_403");
			} else if( lableType == "Hp" ) {
				lableType = LO.UILabelString("Text_1_404");
			} else if( lableType == "AtkSpeed" ) {
				lableType = LO.UILabelString("Text_1_405");
			} else if( lableType == "SkillPer" ) {
				lableType = LO.UILabelString("Text_1_406");
			}

			// Fractional stats are shown with one decimal, for example 0.5 gives "0.5"; the
			// integer stats use default formatting.
			if(mEnchanceType == "SkillPer" || mEnchanceType == "Cri")
				mSuccessLabel.text = lableType + " + " + mEnchanceValue.ToString("N1") + "%";
			else
				mSuccessLabel.text = lableType + " + " + mEnchanceValue.ToString() + "%";

			// Redraws the status line and the currency now that the stored entry has changed.
			ShowItemSuatus(mType, mIndex);
			RefreshCharge();

			
		}else if(_tag == "EnchanceEnd") { 
			
			mEnchanceObj.SetActive(false);
			// Sets the receiver's tag so that the next event it sends arrives here as
			// "SettingValue" and shows the result.
			mEnchanceReceiver.mFirstTag = "SettingValue";
			
		}

	}

	public void ButtonActionEnchance() {

		if( CheckNetwork() ) {
			csBGMManager.PlayEffect("Sound_0_01_button1");
			// An enchant costs 10 CurrentRainBow, the same amount that "ItemEnchanceYes"
			// subtracts.
			int mine = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentRainBow"));


			// 강화 가능확인
			if(mine >= 10) {
				// 강화 팝업 표시

				GameObject mSellPopupObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel",string.Empty);
				mSellPopupObj.transform.parent = mMainController.mAnchor_Center;
				mSellPopupObj.transform.localScale = new Vector3(1f,1f,1f);
				mSellPopupObj.transform.localPosition = Vector3.zero;
				mSellPopupObj.GetComponent<csSlotBuyPopup>().SettingListener(this,LO.UILabelString("Text_1_408"),"ItemEnchanceYes","ItemEnchanceNo");

				mMainController.mPopupController.mSlotBuyPopup = mSellPopupObj.GetComponent<csSlotBuyPopup>();
			} else {
				// 재화부족 팝업 표시
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_371"));
			}
		} else {
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
		}
	}

	bool CheckNetwork() {
		
		switch( Application.internetReachability ) {
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			return true;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			return true;
		default:
			return false;
			
		}
		
	}

	public void RefreshCharge() {
		// refresh charge
		mRainbowLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentRainBow");
		
		mMainController.RefreshCharge();
	}

	public void ButtonActionPopupOk() {
		// The result panel can only be dismissed once the enchant animation has finished.
		if(!mEnchanceObj.activeSelf){
			mSuccessObj.SetActive(false);
		}

	}

	public void ButtonActionClose() {
		// A full close runs only when both the animation and the result panel are hidden;
		// otherwise it only hides the result panel.
		if(!mSuccessObj.activeSelf &&  !mEnchanceObj.activeSelf){

			mMainController.mPopupState = false;
			
			bool hInventory = false;
			if(mType == "HouseItem"){
				hInventory = true;
			}

			mItemInfoController.mInfoObj.SetActive(true);
			gameObject.SetActive(false);
			// Reopens the info panel on the same entry so that it shows the new status, using the
			// list that mType records.
			mItemInfoController.ShowItemInfo(mIndex,hInventory);


		}else if(!mEnchanceObj.activeSelf){
			mSuccessObj.SetActive(false);
		}


	}
}
