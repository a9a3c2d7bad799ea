/*
 * Calls ClockCheckRepeater every second while enabled, starting immediately, and stops on disable.
 */
using UnityEngine;

public class csWaterViewCounter : MonoBehaviour
{
	public UILabel	mCountLabel;


	void Start()
	{
	}
	
	void Update()
	{
	}
	
	// 카운트 텍스트를 1초마다 갱신 
	public void	ClockCheckRepeater()
	{
	}
		
	public void	OnEnable()
	{
		// Cancelling first keeps repeated enables from stacking two schedules.
		CancelInvoke("ClockCheckRepeater");
		InvokeRepeating("ClockCheckRepeater", 0.0f, 1f);
	}

	public void OnDisable()
	{
		CancelInvoke("ClockCheckRepeater");
	}
}
