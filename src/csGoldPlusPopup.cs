using UnityEngine;

// 골드 추가 팝업
public class csGoldPlusPopup : MonoBehaviour
{
	public csDefaultButtonListener mYesListener;
	
	//팝업 설정 함수
	public void ShowGoldPlusPopup(csEventReceiver _listener)
	{
		// The yes button reports to the given receiver, while the no button only closes this
		// popup.
		mYesListener.mListener = _listener;
	}
	
	//아니오 버튼 클릭 함수
	public void ButtonActionNo()
	{
		Destroy(gameObject);
	}
}
