using UnityEngine;

public class csReviewPopupController : MonoBehaviour {

	// 승락 버튼~!
	public void ButtonActionYes(){
		// 승락 상태 저장~!
		csPlayerSecure.GetInstance().SetString("ReviewPopupState", "Success");
		// 구글 플레이 스토어로 이동~!
		csAndroidPlugInManager.GetInstance().MoveOtherProcess("https://play.google.com/store/apps/details?id=com.solrofen.salary");
		Destroy(this.gameObject);
	}
	
	// 거부 버튼~!
	public void ButtonActionNo(){
		// 하루에 거부 했다는 것을 저장하자~!
		csPlayerSecure.GetInstance().SetString("TodaySuccess", "Y");
		Destroy(this.gameObject);
	}
}
