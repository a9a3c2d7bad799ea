/*
 * A Unity popup that gates entry to a timed battle map. It keeps a countdown of mEndTime seconds
 * in csPlayerSecure under mServerKey (a base time) and mIngTimeKey (elapsed seconds), each stored
 * as "Time_" plus a number. On enable it reconciles both values with csTimerCheckedUtill's time
 * and shows what remains, then RefreshTime reschedules itself every second until the countdown
 * reaches zero and sets mEnterState. A free entry is allowed only at zero and restarts the
 * countdown. A gem entry goes through a confirm popup whose answer comes back through Listener,
 * and it leaves the timer keys untouched.
 */
using UnityEngine;
using System.Collections.Generic;

//던전 팝업 객체
public class csDavilEnterPopup : csEventReceiver
{
	//전투 생성 객체
	public csEnemyCreateController mEnemyCreateController;
	//타이머 텍스트
	public UILabel mTimeLabel;
	//잠금 객체
	public GameObject mNextMapLockObj;
	/// <summary>
	/// Check marks for the selected stage; the two stage buttons always show one and hide the
	/// other.
	/// </summary>
	public GameObject mFirstCheck;
	public GameObject mSecondCheck;
	/// <summary>
	/// Stays false until a countdown pass computes zero remaining seconds; the popup is destroyed
	/// on close, so the flag is never cleared.
	/// </summary>
	private bool mEnterState;
	/// <summary>
	/// Countdown length in seconds; 5400 is shown as 01:30:00.
	/// </summary>
	public int mEndTime = 5400;
	//스테이지
	private string mStage = "1";
	/// <summary>
	/// Keys into csPlayerSecure; an empty stored value is treated as never set.
	/// </summary>
	public string mClearKey = string.Empty;
	public string mServerKey = string.Empty;
	public string mIngTimeKey = string.Empty;
	/// <summary>
	/// Passed to EnterDavilBattle and chooses the rank board: 7 opens "M", any other value opens
	/// "C".
	/// </summary>
	public int mMapNumber = 7;
	/// <summary>
	/// Parsed with int.Parse, so it must hold digits only.
	/// </summary>
	public string mGemPrice = "30";
	
	private void OnEnable()
	{
		// Runs on every enable; the IsInvoking check inside keeps reopening from stacking extra
		// one-second ticks.
		SettingTimeLabel();
		MapSelectSetting();
	}
	
	//씬을 활성화할 때 실행 함수
	private void MapSelectSetting()
	{
		string clear = csPlayerSecure.GetInstance().GetString(mClearKey);
		
		// Only the exact value "Y" unlocks the next map; otherwise the lock object keeps its scene
		// state.
		if(clear == "Y")
		{
			mNextMapLockObj.SetActive(false);
		}
	}
	//첫 스테이지 버튼 클릭 함수
	public void ButtonActionFirstStage()
	{
		mFirstCheck.SetActive(true);
		mSecondCheck.SetActive(false);
		mStage = "1";
	}
	//다음 스테이지 버튼 클릭 함수
	public void ButtonActionSecondStage()
	{
		mFirstCheck.SetActive(false);
		mSecondCheck.SetActive(true);
		mStage = "26";
	}
	//씬을 활성화할 때 실행 함수
	//타이머 시간 출력 함수
	private void SettingTimeLabel()
	{
		//서버의 시간
		string serverTime = csPlayerSecure.GetInstance().GetString(mServerKey);
		string ingTime = csPlayerSecure.GetInstance().GetString(mIngTimeKey);
		
		// An empty elapsed value starts at mEndTime, so a first visit shows 00:00:00 and entry is
		// open at once.
		ingTime = ingTime.Replace("Time_", string.Empty);
		if(ingTime == string.Empty)
		{
			ingTime = mEndTime.ToString();
			csPlayerSecure.GetInstance().SetString(mIngTimeKey, "Time_"+mEndTime.ToString());
		}
		
		serverTime = serverTime.Replace("Time_", string.Empty);
		if(serverTime == string.Empty)
		{
			serverTime = "0";
		}
		
		// int.Parse throws if the stored text after "Time_" is not a number.
		int serverPer = int.Parse(serverTime);
		
		if(serverPer < 0)
		{
			serverTime = "0";
			serverPer = 0;
			csPlayerSecure.GetInstance().SetString(mServerKey, "Time_0");
		}
		
		int ingPer = int.Parse(ingTime);
		
		if(ingPer < 0)
		{
			ingPer = 0;
			csPlayerSecure.GetInstance().SetString(mIngTimeKey, "Time_0");
		}
		
		// A positive total means a current time is available; otherwise only the locally counted
		// elapsed seconds are used.
		int totalSecond = csTimerCheckedUtill.GetInstance().GetTime();
		
		int resultTime = 0;
		
		//용사의 제단을 초기화한 상태이면 서버로 부터 시간을 받아 왔는 지 체크
		if(totalSecond > 0)
		{
			//서버의 시간이 총시간보다 클수는 없음
			if(serverPer > totalSecond)
			{
				// A base later than the current time is discarded, which sends control to the
				// branch that rebuilds it.
				serverTime = "0";
				serverPer = 0;
				csPlayerSecure.GetInstance().SetString(mServerKey, "Time_0");
			}
			
			//받아온 시간이 있으면 받아온 시간으로 체크
			if(serverTime != "0")
			{
				//지나간 시간
				ingPer = totalSecond-serverPer;
				// Elapsed equals now minus base. For example, total 10000 and base 9000 give 1000
				// elapsed, so 4400 remain, shown as 01:13:20.
				csPlayerSecure.GetInstance().SetString(mIngTimeKey, "Time_"+ingPer.ToString());
				
				resultTime = mEndTime - ingPer;
				
				if(resultTime < 0)
				{
					resultTime = 0;
				}
				TimeLabelSetting(resultTime);
			}
			//받아온 시간이 없으면
			else
			{
				//게임 서버 -> 현재 서버
				serverPer = totalSecond;
				//게임 서버 시간에서 지나간 시간을 빼줌
				if(ingPer > 0)
				{
					// Back-dates the base by the elapsed seconds so that later passes compute the
					// same elapsed value. For example, total 10000 with 600 elapsed stores base
					// 9400 and leaves 4800 remaining.
					serverPer -= ingPer;
				}
				csPlayerSecure.GetInstance().SetString(mServerKey, "Time_"+serverPer.ToString());
				resultTime = mEndTime - ingPer;
				if(resultTime < 0)
				{
					resultTime = 0;
				}
				TimeLabelSetting(resultTime);
			}
			
		}
		//용사의 단을 초기화하지 않은 상태이면 지나간 시간으로 체크
		else
		{
			// No current time is available, so the remaining time comes from the stored elapsed
			// count alone.
			ingPer = int.Parse(ingTime);
			resultTime = mEndTime - ingPer;
			
			if(resultTime < 0)
			{
				resultTime = 0;
			}
			TimeLabelSetting(resultTime);
		}
		
		// Zero opens entry; any other value starts the once-per-second RefreshTime loop.
		if(resultTime == 0)
		{
			mEnterState = true;
		}
		else
		{
			//1초 후 타이머 증가 호출
			if(!IsInvoking("RefreshTime"))
			{
				Invoke("RefreshTime", 1);
			}
		}
	}
	//타이머 시간 갱신 함수
	private void RefreshTime()
	{
		string ingTime = csPlayerSecure.GetInstance().GetString(mIngTimeKey);
		
		ingTime = ingTime.Replace("Time_", string.Empty);
		if(ingTime == string.Empty)
		{
			ingTime = "0";
		}
		
		int ingPer = int.Parse(ingTime);
		
		// Adds one second per tick and saves it, so closing and reopening resumes from the saved
		// count.
		ingPer++;
		csPlayerSecure.GetInstance().SetString(mIngTimeKey, "Time_"+ingPer.ToString());
		
		int resultTime = mEndTime - ingPer;
		
		if(resultTime < 0)
		{
			resultTime = 0;	
		}
		
		TimeLabelSetting(resultTime);
		
		if(resultTime == 0)
		{
			mEnterState = true;
		}
		else
		{
			if(!IsInvoking("RefreshTime"))
			{
				Invoke("RefreshTime", 1);
			}
		}
	}
	
	//시간 텍스트 반환
	private void TimeLabelSetting(int _time)
	{
		// From one hour up, the label prefixes the hour with "0", giving two digits for hours 1 to
		// 9.
		if(_time >= 3600)
		{
			//시간   3600 시간분은  3600으로 나눈 몫
			int hour = _time/3600;
			//초만남김
			_time -= (3600*hour);
			//분   60     분분은   60으로 나눈 몫
			int minute = _time/60;
			//초   60           나눈 나머지인 초만 남김
			int second = _time%60;
			
			// Minutes and seconds stay below 60; the Length checks below pad single digits, so 5
			// becomes "05".
			string minuteString = string.Format("{0:D2}", minute.ToString());
			string secondString = string.Format("{0:D2}", second.ToString());
			
			if(minuteString.Length == 1)
			{
				minuteString = "0"+minuteString;
			}
			if(secondString.Length == 1)
			{
				secondString = "0"+secondString;
			}
			
			// For example, 5400 gives hour 1 and 1800 left over, then 30 minutes and 0 seconds,
			// shown as 01:30:00.
			mTimeLabel.text = "0"+hour.ToString()+":"+minuteString+":"+secondString;
		}
		else
		{
			//분   60  분분은   60으로 나눈 몫
			int minute = _time/60;
			//초   60    나눈 나머지인 초만 남김
			int second = _time%60;
			
			string minuteString = string.Format("{0:D2}", minute.ToString());
			string secondString = string.Format("{0:D2}", second.ToString());
			
			if(minuteString.Length == 1)
			{
				minuteString = "0"+minuteString;
			}
			if(secondString.Length == 1)
			{
				secondString = "0"+secondString;
			}
			
			// For example, 59 gives 0 minutes and 59 seconds, shown as 00:00:59.
			mTimeLabel.text = "00:"+minuteString+":"+secondString;
		}
	}
	
	//입장 버튼 클릭 함수
	public void ButtonActionEnter()
	{
		if(mEnterState)
		{
			// The timer is reset and the popup closed only when EnterDavilBattle reports success.
			bool enterState = mEnemyCreateController.EnterDavilBattle(mStage, mMapNumber);
			//만들 타이밍에 타이머가 0이 되어 생성되는 상황을 방지하기 위해 mEnterState 체크
			if(enterState)
			{
				int totalSecond = csTimerCheckedUtill.GetInstance().GetTime();
				
				if(totalSecond > 0)
				{
					// Sets the base to now and elapsed to zero, so the next countdown runs the
					// full mEndTime.
					csPlayerSecure.GetInstance().SetString(mServerKey, "Time_"+totalSecond.ToString());
				}
				else
				{
					csPlayerSecure.GetInstance().SetString(mServerKey, "Time_0");
				}
				
				csPlayerSecure.GetInstance().SetString(mIngTimeKey, "Time_0");
				ButtonActionClose();
			}
		}
		else
		{
			// Shown while the countdown has not reached zero.
			mEnemyCreateController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_364"));
		}
	}
	
	// 젬 입장 팝업 응답 처리
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		// Only the yes tag registered in ButtonActionGemEnter is handled; "GemEnterNo" does
		// nothing here.
		if(_tag == "GemEnterYes")
		{
			bool enterState = mEnemyCreateController.EnterDavilBattle(mStage, mMapNumber);
			if(enterState)
			{
				// Gems are deducted only after the battle is created, and the charge display is
				// refreshed afterwards.
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", mGemPrice, false);
				mEnemyCreateController.mMainController.RefreshCharge();
				ButtonActionClose();
			}
		}
	}
	
	//구매 버튼 클릭 함수
	public void ButtonActionGemEnter()
	{
		// Maps 11 and 12, read from the controller rather than mMapNumber, refuse gem entry with a
		// message.
		if(mEnemyCreateController.mMapNumber != 12 && mEnemyCreateController.mMapNumber != 11)
		{
			int price = int.Parse(mGemPrice);
			
			int currentGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
			
			if(currentGem >= price)
			{
				//실수 방지를 위해 구매팝업 띄워줌
				GameObject slotPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
				slotPopup.transform.parent = mEnemyCreateController.mMainController.mAnchor_Center;
				slotPopup.transform.position = Vector3.zero;
				slotPopup.transform.localScale = new Vector3(1, 1, 1);
				
				// Registers this popup as the listener, so the yes answer arrives in Listener with
				// the tag "GemEnterYes".
				slotPopup.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "GemEnterYes", "GemEnterNo", false);
				mEnemyCreateController.mMainController.mPopupController.mSlotBuyPopup = slotPopup.GetComponent<csSlotBuyPopup>();		
			}
			else
			{
				mEnemyCreateController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
			}
		}
		else
		{
			mEnemyCreateController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"));
		}
	}
	
	//닫기 버튼 클릭 함수
	public void ButtonActionClose()
	{
		// Clears the main controller's popup flag before this object is destroyed.
		mEnemyCreateController.mMainController.mPopupState = false;
		Destroy(gameObject);
	}
	
	// 랭킹 버튼 실행
	public void ButtonActionRankPopup()
	{
		// The rank flow needs carrier or LAN reachability; otherwise a message is shown.
		bool networkCheck = this.CheckNetwork();
		
		if(networkCheck)
		{
			string userNickName = csPlayerSecure.GetInstance().GetString("UserNickName");
			
			if(userNickName == string.Empty)
			{
				// With no nickname, a non-empty cloud key opens nickname creation; without that
				// key the rank panel opens directly.
				string uniqueKey = csStringUtill.GetUniqueKeyCloud();
				
				if(uniqueKey != string.Empty)
				{
					GameObject gameObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel", string.Empty);
					gameObject.transform.parent = mEnemyCreateController.mMainController.mAnchor_Center;
					gameObject.transform.localScale = new Vector3(1, 1, 1);
					gameObject.transform.localPosition = Vector3.zero;
					gameObject.GetComponent<csNickNameCreateController>().mMainController = mEnemyCreateController.mMainController;
					gameObject.GetComponent<csNickNameCreateController>().mPopupSate = true;
				}
				else
				{
					GameObject gameObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankPanel", string.Empty);
					gameObject.transform.parent = mEnemyCreateController.mMainController.mAnchor_Center;
					gameObject.transform.localScale = new Vector3(1, 1, 1);
					gameObject.transform.localPosition = Vector3.zero;
					mEnemyCreateController.mMainController.mPopupController.mRankPopupController = gameObject.GetComponent<csRankPopupController>();
					
					if(mMapNumber == 7)
					{
						gameObject.GetComponent<csRankPopupController>().ShowRankPopup("M");
					}
					else
					{
						gameObject.GetComponent<csRankPopupController>().ShowRankPopup("C");
					}
					
				}
			}
			else
			{
				// The placeholder names "-" and "NoName" count as no nickname and open the
				// nickname panel.
				if(userNickName == "-" || userNickName == "NoName")
				{
					GameObject gameObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel", string.Empty);
					gameObject.transform.parent = mEnemyCreateController.mMainController.mAnchor_Center;
					gameObject.transform.localScale = new Vector3(1, 1, 1);
					gameObject.transform.localPosition = Vector3.zero;
					gameObject.GetComponent<csNickNameCreateController>().mMainController = mEnemyCreateController.mMainController;
					gameObject.GetComponent<csNickNameCreateController>().mPopupSate = true;
				}
				else
				{
					GameObject gameObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankPanel", string.Empty);
					gameObject.transform.parent = mEnemyCreateController.mMainController.mAnchor_Center;
					gameObject.transform.localScale = new Vector3(1, 1, 1);
					gameObject.transform.localPosition = Vector3.zero;
					mEnemyCreateController.mMainController.mPopupController.mRankPopupController = gameObject.GetComponent<csRankPopupController>();
					
					if(mMapNumber == 7)
					{
						gameObject.GetComponent<csRankPopupController>().ShowRankPopup("M");	
					}
					else
					{
						gameObject.GetComponent<csRankPopupController>().ShowRankPopup("C");
					}
					
				}
			}
			
		}
		else
		{
			mEnemyCreateController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
		}
	}
	
	// 네트워크 연결 상태를 반환
	private bool CheckNetwork()
	{
		// Returns true for carrier data or local network reachability and false for NotReachable.
		switch(Application.internetReachability)
		{
			case NetworkReachability.ReachableViaCarrierDataNetwork: 
				return true;
		}
		
		switch(Application.internetReachability)
		{
			case NetworkReachability.ReachableViaLocalAreaNetwork:
				return true;
		}
		
		return false;
	}
}
