using UnityEngine;
using System.Collections.Generic;

public class csShopController : MonoBehaviour {

	public csMainGameController mMainController;		// 메인 컨트롤러~!
	public csEventPopupController mEventPopupController;// 이벤트 팝업 컨트롤러~!
	public csChargeBaseController mChargeController;	// 차지 컨트롤러~!
	
	public UILabel mGemLabel;							// 다이아 라벨~!
	public UILabel mHonorLabel;							// 명예 라벨~!
	public UILabel mTapStateLabel;						// 턱 상태 라벨~!
	
	public List<UIButton> mTapButton = new List<UIButton>();				// 턱 버튼 리스트~!
	public List<GameObject> mBaseList = new List<GameObject>();				// 베이스 오브젝트 리스트~!
	
	// Use this for initialization
	void Start () {
		RefreshCharge();
	}
	
	// 상점 보여주기~!
	public void ShowShop(string _type){
		// An unknown type leaves every tab unchanged. "Pakage" and "Inventive" are the exact
		// strings callers must pass.
		if(_type == "Shop"){
			TapShop();
		}else if(_type == "Chest"){
			TapChest();
		}else if(_type == "Pakage"){
			TapPakage();
		}else if(_type == "Inventive"){
			TapIncentive();
		}
	}

	// 닫기 버튼~!
	public void ButtonActionExit(bool _deal = false){
		csBGMManager.PlayEffect("Sound_0_01_button1");
		mMainController.mPopupState = false;
		Destroy(this.gameObject);
	}

	// 충전 갱신~!
	public void RefreshCharge(bool _main = false){
		mGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
		mHonorLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");
		if(_main){
			mMainController.RefreshCharge();
		}
	}
	
	// 샵 보기~!
	public void TapShop(){
		csBGMManager.PlayEffect("Sound_0_01_button1");
		// mTapButton and mBaseList share indices: 0 is shop, 1 is chest, 2 is package and 3 is
		// incentive. mBaseList must be at least as long as mTapButton. Only one base is ever
		// active at a time.
		for(int i = 0; i < mTapButton.Count; i++){
			if(i == 0){
				mTapButton[i].normalSprite = "Ui_Button_List_Popup_able";
				mBaseList[i].SetActive(true);
			}else{
				mTapButton[i].normalSprite  = "Ui_Button_List_Popup_Unable";
				mBaseList[i].SetActive(false);
			}
		}
	}
	
	// 보물상자 보기~!
	public void TapChest(){
		csBGMManager.PlayEffect("Sound_0_01_button1");
		for(int i = 0; i < mTapButton.Count; i++){
			if(i == 1){
				mTapButton[i].normalSprite = "Ui_Button_List_Popup_able";
				mBaseList[i].SetActive(true);
			}else{
				mTapButton[i].normalSprite  = "Ui_Button_List_Popup_Unable";
				mBaseList[i].SetActive(false);
			}
		}
	}
	
	// 패키지 보기~!
	public void TapPakage(){
		csBGMManager.PlayEffect("Sound_0_01_button1");
		for(int i = 0; i < mTapButton.Count; i++){
			if(i == 2){
				mTapButton[i].normalSprite = "Ui_Button_List_Popup_able";
				mBaseList[i].SetActive(true);
			}else{
				mTapButton[i].normalSprite  = "Ui_Button_List_Popup_Unable";
				mBaseList[i].SetActive(false);
			}
		}
	}
	
	// 인센티브 상품 보기~!
	public void TapIncentive(){
		csBGMManager.PlayEffect("Sound_0_01_button1");
		for(int i = 0; i < mTapButton.Count; i++){
			if(i == 3){
				mTapButton[i].normalSprite = "Ui_Button_List_Popup_able";
				mBaseList[i].SetActive(true);
			}else{
				mTapButton[i].normalSprite  = "Ui_Button_List_Popup_Unable";
				mBaseList[i].SetActive(false);
			}
		}
	}
}
