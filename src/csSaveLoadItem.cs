using UnityEngine;
using System.Collections.Generic;

public class csSaveLoadItem : MonoBehaviour {

	public UILabel mTitleLabel;							// 타이틀 라벨~!
	public UISprite mCharaterSprite;					// 캐릭터 스프라이트~!
	public UILabel mPositionLabel;						// 직위 라벨~!
	public UILabel mTimeLabel;							// 시간 라벨~!
	public UISprite mButtonSprite;						// 버튼 스프라이트~!
	
	public csEventReceiver mControllerListener;			// 접속할 오브젝트~!
	
	public string mCurrentIndex = "0";					// 현재 인덱스 값~!
	public bool mEnableState = true;					// 활성화 상태~!
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	// 버튼 액션~!
	public void ButtonAction(){
		
		// Clicks are dropped while disabled or when no listener is set. The listener receives
		// "ButtonActionState" with INDEX set to mCurrentIndex.
		if(mControllerListener != null && mEnableState){
			Dictionary<string, string> Info = new Dictionary<string, string>();
			Info.Add("INDEX", mCurrentIndex);
			mControllerListener.Listener("ButtonActionState", Info, null);
		}
	}
}
