using UnityEngine;

/// <summary>
/// 서버에서 처리되지 못한 결제 주문번호 보관, 탭조이 적립 중복 방지.
/// </summary>
public class csInAppItemManager
{
	static csInAppItemManager _instance = null;
	public static csInAppItemManager GetInstance()
	{
		if(_instance == null)
		{
			_instance = new csInAppItemManager();
		}
		return _instance;
	}

	string mWaitTapjoyPoint = "0";
	int mTapjoySpendCounter = 0;

	// 주문번호를 로컬에 저장하여 차후 다시 처리 (',' 로 구분)
	public void AddItemKey(string _orderId)
	{
		string tKeys = PlayerPrefs.GetString("InAppItemKey", string.Empty);
		PlayerPrefs.SetString("InAppItemKey", tKeys == string.Empty ? _orderId : tKeys + "," + _orderId);
		PlayerPrefs.Save();
	}

	// 적립(Spend) 응답을 기다리는 중
	public bool IsWaitForTapjoy()
	{
		return mWaitTapjoyPoint != "0";
	}

	public void SetgWaitTapjoyPoint(string _point)
	{
		mWaitTapjoyPoint = _point;
	}

	public string GetgWaitTapjoyPoint()
	{
		return mWaitTapjoyPoint;
	}

	// 기다리는 중 잔액 call back 이 2회 오면 Spend 응답이 없던 것으로 보고 대기를 푼다.
	public void CheckTapjoy_Spend_Counter()
	{
		mTapjoySpendCounter++;
		if(mTapjoySpendCounter >= 2)
		{
			ResetTapjoy_Spend_Counter();
			mWaitTapjoyPoint = "0";
		}
	}

	public void ResetTapjoy_Spend_Counter()
	{
		mTapjoySpendCounter = 0;
	}
}
