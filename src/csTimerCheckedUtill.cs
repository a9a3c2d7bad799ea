/*
 * Keeps an estimate of server time in whole seconds; the object is created lazily by GetInstance
 * and kept across scene loads. Until the first server reply arrives, Update fetches the time every
 * mGetServerTime seconds, and the reply sets mServerTime and mUpdate. From then on, Update adds
 * elapsed real seconds about once per mTime, saves the value as "ServerTime", counts up a
 * macro-popup timer and runs the dove countdown. When that countdown runs out, the main controller
 * is asked to create the dove once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class csTimerCheckedUtill : MonoBehaviour
{
	public csMainGameController mMainController = null;
	public int mServerTime = 0;
	public bool mUpdate = false;
	public float mUpdateTime = 0;
	public float mTime = 1;
	public float mGetServerTime = 30;

	public int mDoveCreateTime = 0;
	public int mDoveStartTime = 0;

	public bool mPause = false;

	public int mMacroPoupIngTime = 0;
	public int mMacroPopupEndTime = 1800;
	public bool mMacroPopupState = true;

	/// <summary>
	/// Set only by GetInstance; Awake does not assign it.
	/// </summary>
	public static csTimerCheckedUtill _instance = null;

	private void Awake()
	{
		DontDestroyOnLoad( gameObject );
	}

	public static csTimerCheckedUtill GetInstance()
	{
		if( _instance == null )
		{
			GameObject tObj = new GameObject("TimerCheckedUtill");
			tObj.AddComponent<csTimerCheckedUtill>();
			_instance = tObj.GetComponent<csTimerCheckedUtill>();
			_instance.CustomInit();
		}

		return _instance;
	}

	public void CustomInit()
	{
		string tTime = csPlayerSecure.GetInstance().GetString("DoveStartServerTime");
		// Stored times carry a "Time_" prefix that is stripped before parsing. The create time is
		// read only when a start time exists, and a missing or zero create time defaults to 300
		// and is saved.
		if(tTime != string.Empty )
		{
			tTime = tTime.Replace("Time_",string.Empty);
			mDoveStartTime = int.Parse(tTime);

			{
				tTime = csPlayerSecure.GetInstance().GetString("DoevCreateTime");
				tTime = tTime.Replace("Time_",string.Empty);

				if(tTime == "0" || tTime == string.Empty)
				{
					tTime = "300";
					csPlayerSecure.GetInstance().SetString("DoevCreateTime","Time_300");
				}

				mDoveCreateTime = int.Parse(tTime);
			}
		}
	}

	void Update ()
	{
		if( mUpdate )
		{
			float tDeltaTime = Time.realtimeSinceStartup - mUpdateTime;

			if( tDeltaTime >= mTime )
			{
				if(mMacroPoupIngTime >= mMacroPopupEndTime)
				{
					if(mMainController != null && mMacroPopupState)
					{
						mMainController.mPopupState = true;
						mMainController.MacroPopupCreate();
					}
				}
				else
				{
					// This uses truncated times: with mUpdateTime 10.9 and the current time 12.1,
					// it adds 12 - 10 = 2.
					mMacroPoupIngTime += (int)Time.realtimeSinceStartup - (int)mUpdateTime;
				}

				mPause = false;				
				// The fraction is dropped while mUpdateTime moves to now, so a 1.4 s gap adds 1.
				mServerTime += ( int )tDeltaTime;

				if(mDoveCreateTime != 0)
				{
					// A negative start time means the countdown has not begun; the current server
					// time becomes the start and is saved.
					if(mDoveStartTime < 0)
					{
						mDoveStartTime = mServerTime;
						csPlayerSecure.GetInstance().SetString("DoveStartServerTime" , "Time_" + mDoveStartTime.ToString());
					}

					// With start 1000, create time 300 and server time 1120, elapsed is 120, so
					// 180 seconds remain.
					int tTime = mServerTime - mDoveStartTime;

					if(mMainController != null)
						mMainController.SettingDoveTime(mDoveCreateTime - tTime);

					if(tTime >= mDoveCreateTime)
					{
						mDoveCreateTime = 0;
						mDoveStartTime = 0;

						string tCreateState = csPlayerSecure.GetInstance().GetString("BlackDoveCreateState");

						// The saved "Y" flag keeps the dove from being created more than once.
						if(tCreateState != "Y")
						{
							csPlayerSecure.GetInstance().SetString("BlackDoveCreateState" , "Y");

							GameObject tMainObj = GameObject.Find("MainController");
							
							if(tMainObj != null)
							{
								tMainObj.GetComponent<csMainGameController>().BlackDoveCreate();
							}
						}
					}
				}
				
				csPlayerSecure.GetInstance().SetString( "ServerTime" , "Time_" + mServerTime.ToString() );

				mUpdateTime = Time.realtimeSinceStartup;
			}
		
		}
		else
		{
			float tDeltaTime = Time.realtimeSinceStartup - mUpdateTime;
			if( tDeltaTime >= mGetServerTime )
			{
				mUpdateTime = Time.realtimeSinceStartup;
				GetServerTime();	
			}
		}
	}

	public void GetServerTime()
	{
		StartCoroutine( GetTimeFormServer() );
	}

	public IEnumerator GetTimeFormServer()
	{
		WWW www = new WWW( "http://gamedb1.timeserver.example/project/api/checkusertime.php" );
		yield return www;

		// Only the first reply is applied, while mServerTime is still 0; once mUpdate is set,
		// Update stops requesting. int.Parse throws on a non-integer body.
		if( www.text != string.Empty && mServerTime == 0)
		{
			string ServerTime = www.text;

			Debug.Log("ServerTimeGet ======= " + ServerTime);

			mServerTime = int.Parse( ServerTime );

			
			mUpdate = true;
			
			csPlayerSecure.GetInstance().SetString( "ServerTime" , "Time_" + ServerTime );				

			GameObject Main = GameObject.Find("MainController");

			if(Main != null)
			{
				Main.GetComponent<csMainGameController>().HeroDieTimeSetting();
			}
		}
	}

	void OnApplicationPause( bool _pause )
	{
		if( _pause && mUpdate)
		{
			mPause = true;
		}
	}

	public int GetTime()
	{
		// After the app was paused, the first call brings the clock up to date before returning
		// it.
		if( mPause && mUpdate)
		{
			mPause = false;

			float tDeltaTime = Time.realtimeSinceStartup - mUpdateTime;

			if( tDeltaTime >= mTime )
			{
				mServerTime += ( int )tDeltaTime;

				csPlayerSecure.GetInstance().SetString( "ServerTime" , "Time_" + mServerTime.ToString() );

				mUpdateTime = Time.realtimeSinceStartup;
			}		
		}

		return mServerTime;        
	}
	
	public int GetDoveStartTime()
	{
		return mDoveStartTime;
	}
	
	public int GetDoveEndTime()
	{
		return mDoveCreateTime;
	}
}
