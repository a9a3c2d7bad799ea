using UnityEngine;

public class csTimerUIController : MonoBehaviour {

	public UILabel mCountLabel;				// 카운트 라벨~!
	public csEventReceiver mListener;		// 리스너~!
	public int mTimeCount;					// 타임 카운트~!
	public string mTag = string.Empty;		// 태그값~!
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	// 타이머 보여주기~!
	public void ShowTimer(int _seconds, csEventReceiver _listener, string _tag){
		// Cancelling first keeps only one TimerLoop chain running when a timer is restarted.
		mTag= _tag;
		mListener = _listener;
		mTimeCount = _seconds;
		this.gameObject.SetActive(true);
		CurrentLabelRefresh();
		CancelInvoke("TimerLoop");
		Invoke("TimerLoop", 1.0f);
	}
	
	// 타이머 루프~!
	public void TimerLoop(){
		// Ticks once per second. When the count reaches zero, the listener gets mTag once, and
		// then TimerClose cancels the tick queued just before it.
		mTimeCount --;
		if(mTimeCount > 0){
			CurrentLabelRefresh();
			Invoke("TimerLoop", 1.0f);
		}else{
			CurrentLabelRefresh();
			Invoke("TimerLoop", 1.0f);
			mListener.Listener(mTag, null, null);
			mListener = null;
			TimerClose();
		}
	}
	
	// 현재 시간을 가져오자~!
	public int GetCurrentCount(){
		return mTimeCount;
	}
	
	// 타이머 닫아주기~!
	public void TimerClose(){
		CancelInvoke("TimerLoop");
		this.gameObject.SetActive(false);
	}
	
	// 타이머 갱신 활성화~!
	public void ResumeTimer(csEventReceiver _listener, string _tag){
		// A countdown that already ended calls the listener at once and shows nothing. mTag is not
		// changed by a resume.
		if(mTimeCount <= 0){
			_listener.Listener(_tag, null, null);
			return;
		}
		
		mListener = _listener;
		this.gameObject.SetActive(true);
		CurrentLabelRefresh();
		CancelInvoke("TimerLoop");
		Invoke("TimerLoop", 1.0f);
	}
	
	// 현재 카운트 라벨 갱신~!
	public void CurrentLabelRefresh(){
		// For example, 125 seconds shows "02:05". Minutes above 99 print in full.
		int Min = mTimeCount / 60;
		int Sec = mTimeCount % 60;
		string MinString = string.Format("{0:D2}", Min);
		string SecString = string.Format("{0:D2}", Sec);
		mCountLabel.text = MinString + ":" + SecString;
	}
}
