using UnityEngine;

public class csClockViewCounter : MonoBehaviour {
	public UILabel mCountLabel;

	void Start () {
	
	}

	void Update () {
	
	}

	public void ClockCheckRepeater()
	{
	}

	/// <summary>
	/// Cancels before starting, so disabling and re-enabling never stacks a second once-per-second
	/// call of the empty ClockCheckRepeater.
	/// </summary>
	public void OnEnable () {
		CancelInvoke("ClockCheckRepeater");
		InvokeRepeating("ClockCheckRepeater",0f,1f);
	}
	
	public void OnDisable () {
		CancelInvoke("ClockCheckRepeater");
	}
}
