using UnityEngine;

/// <summary>
/// Cs soul timer controller.
/// </summary>
public class csSoulTimerController : MonoBehaviour
{
	/// <summary>
	/// The m time. 영혼의 콜라 남은 시간 
	/// </summary>
	private int mTime = 7200;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake ()
	{
		// The object persists across scenes, so the countdown keeps running through scene changes.
		DontDestroyOnLoad(this.transform.gameObject);
	}

	/// <summary>
	/// The m instance.
	/// </summary>
	static public csSoulTimerController _instance = null;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <returns>The instance.</returns>
	static public csSoulTimerController GetInstance ()
	{
		if (_instance == null)
		{
			GameObject NewGameObject = new GameObject("DrinkTimerController");
			NewGameObject.AddComponent<csSoulTimerController>();
			_instance = NewGameObject.GetComponent<csSoulTimerController>();
			_instance.CustomInit();
		}

		return _instance;
	}

	/// <summary>
	/// Custom init.
	/// </summary>
	public void CustomInit()
	{
		string t_state = csPlayerSecure.GetInstance().GetString("DrinkItemState");

		if (t_state == "Y")
		{
			string t_currentTime = csPlayerSecure.GetInstance().GetString("CURRETN_DRINK_TIME");
			if (t_currentTime == string.Empty)
			{
				// A missing saved time means the full 7200 seconds, two hours. The value is stored
				// as "Time_<seconds>", and the prefix is removed before parsing; any other form
				// makes int.Parse throw.
				t_currentTime = "Time_7200";
			}

			t_currentTime = t_currentTime.Replace("Time_", string.Empty);
			
			mTime = int.Parse(t_currentTime);
			// Ticks once a second, starting one second from now, only while the bonus state is
			// "Y".
			InvokeRepeating("Timer", 1f, 1f);
		}
	}


	/// <summary>
	/// Starts the timer.
	/// </summary>
	public void StartTimer()
	{
		// The guard keeps a second call from starting another repeat, which would make the timer
		// count down twice as fast.
		if (IsInvoking("Timer"))
		{
			return;
		}

		string t_currentTime = csPlayerSecure.GetInstance().GetString("CURRETN_DRINK_TIME");

		if (t_currentTime == string.Empty)
		{
			t_currentTime = "Time_7200";
		}
		
		t_currentTime = t_currentTime.Replace("Time_", string.Empty);
		
		mTime = int.Parse(t_currentTime);
		InvokeRepeating("Timer", 1f, 1f);
	}

	/// <summary>
	/// Timers this instance.
	/// </summary>
	public void Timer()
	{
		mTime -= 1;
		// The remaining time is saved on every tick, so a restart resumes from the last whole
		// second.
		csPlayerSecure.GetInstance().SetString("CURRETN_DRINK_TIME", "Time_" + mTime.ToString());
		if (mTime <= 0)
		{
			csPlayerSecure.GetInstance().SetString("DrinkItemState", "N");
			// When the time reaches zero, the state is set to "N" and ResetTime stops the ticks
			// and saves the full 7200 again for the next use.
			ResetTime();
		}
	}

	/// <summary>
	/// Gets the time.
	/// </summary>
	/// <returns>The time.</returns>
	public int GetTime()
	{
		string t_state = csPlayerSecure.GetInstance().GetString("DrinkItemState");
		if (t_state == "N")
		{
			// Reports 0 only when the state is exactly "N"; a missing state returns mTime, which
			// starts at 7200.
			return 0;
		}
		return mTime;
	}

	/// <summary>
	/// Resets the time.
	/// </summary>
	public void ResetTime()
	{
		if (IsInvoking("Timer"))
		{
			CancelInvoke("Timer");
		}
		
		mTime = 7200;
		csPlayerSecure.GetInstance().SetString("CURRETN_DRINK_TIME", "Time_" + mTime.ToString());
	}
}
