/*
 * A popup that counts down to the dove end time and offers two ways to pay for creating a black
 * dove, gems or honor, with prices derived from stored counts. OnEnable reads the times from
 * csTimerCheckedUtill, starts a countdown that reschedules itself every second through Invoke, and
 * fills in the price labels. A successful purchase deducts the currency, records the payment type
 * and resets the dove timer state through SettingBlackDove. It then asks the main controller to
 * create the dove and destroys the popup.
 */
using UnityEngine;
using System;

public class csBlackDoveCreatePopup : MonoBehaviour {
	public csMainGameController mMainController = null;

	public UILabel mTimeLabel = null;

	public UILabel mGemLabel = null;

	public UILabel mHonorLabel = null;

	public UILabel mYearLabel = null;

	public UILabel mOneDayLabel = null;

	public UIButton mHonorButton = null;

	public GameObject mUseHonorObj = null;

	public GameObject mUnuseHonorObj = null;

	/// <summary>
	/// TimeSetting subtracts mIngTime from mEndTime, so both are treated as seconds on the same
	/// scale. TimeInvoke adds one to mIngTime on each tick.
	/// </summary>
	int mIngTime = 0;

	int mEndTime = 0;

	void OnEnable()
	{
		int nowTime = csTimerCheckedUtill.GetInstance().GetTime();
		
		int startTime = csTimerCheckedUtill.GetInstance().GetDoveStartTime();
		
	    mEndTime = csTimerCheckedUtill.GetInstance().GetDoveEndTime();

		// Elapsed seconds since the dove started; the countdown resumes from this point each time
		// the popup is enabled.
		mIngTime = nowTime - startTime;

		TimeSetting( mIngTime ,mEndTime );

		RefreshPrice();
	}

	void RefreshPrice()
	{

		string salaryCount = csCashItemInfoManager.GetInstance().GetItemCount( "YearSalary" );

		int salaryValue = int.Parse( salaryCount );

		// The gem price rises by 5 for each whole 5,000,000 of YearSalary. A salary of 12,000,000
		// gives 12,000,000 / 5,000,000 = 2, so the price is 5 + 2 * 5 = 15.
		int saleryCount = salaryValue / 5000000;

		int gemPrice = 5 + saleryCount * 5;

		mGemLabel.text = gemPrice.ToString();

		string honorCount = csCashItemInfoManager.GetInstance().GetItemCount( "BlackDoveCreateHonorCount" );

		int honorInt = int.Parse(honorCount);

		// The honor price rises by 50 with each honor purchase, because ButtonActionHonor
		// increments BlackDoveCreateHonorCount. After 2 purchases it is 100 + 2 * 50 = 200.
		int honorPrice = 100 + honorInt * 50;

		mHonorLabel.text = honorPrice.ToString();

		// At a salary of 500,000,000 or more, the honor button switches to its unusable look.
		// ButtonActionHonor checks mUseHonorObj.activeSelf, so this also blocks honor purchases.
		if( salaryValue >= 500000000 )
		{
			mHonorButton.normalSprite = "Ui_Button_Popup_01";

			mUseHonorObj.SetActive( false );

			mUnuseHonorObj.SetActive( true );
		}

		// The yearly figure is shown in units of 10,000, rounded up. For example, 123,456 * 0.0001
		// = 12.3456, which is ceiled to 13.
		float salaryFloat = salaryValue;

		salaryFloat = salaryFloat * 0.0001f;

		salaryFloat = Mathf.Ceil( salaryFloat );

		salaryValue = (int)salaryFloat;

		// The per-day figure divides the raw salary by 365 using integer division and is capped at
		// 1,500,000. For example, 730,000 gives 2,000.
		int dayCountValue = int.Parse( salaryCount ) / 365;

		if( dayCountValue > 1500000 )
		{
			dayCountValue = 1500000;
		}

		mYearLabel.text = salaryValue.ToString() + " " + LO.UILabelString( "Text_1_199") + " G";

		mOneDayLabel.text = dayCountValue.ToString();
	}


	void TimeInvoke()
	{
		mIngTime++;

		TimeSetting( mIngTime , mEndTime );
	}



	/// <summary>
	/// Formats the remaining seconds as HH:MM:SS and, while time remains, schedules TimeInvoke one
	/// second later. Each tick therefore triggers the next one until leftTime reaches 0 or less,
	/// which shows 00:00:00 and stops the chain. Example: 3725 seconds gives 1 hour, leaving 125,
	/// which is 2 minutes and 5 seconds, shown as "01:02:05".
	/// </summary>
	void TimeSetting( int _ing , int _end )
	{
		int leftTime = _end - _ing;

		if( leftTime > 0 )
		{
			if( leftTime > 3600 )
			{
				int hour = leftTime / 3600;

				leftTime = leftTime - ( 3600 * hour );

				int minute = leftTime / 60;

				int sec = leftTime % 60;

				// "{0:D2}" is given a string, which has no numeric formatting, so it pads nothing.
				// The length checks below add the leading zero instead.
				string minuteS = string.Format("{0:D2}" , minute.ToString() );

				string secS = string.Format("{0:D2}" ,sec.ToString() );

				if( minuteS.Length == 1 )
				{
					minuteS = "0" + minuteS;
				}
				
				if( secS.Length == 1 )
				{
					secS = "0" + secS;
				}

				string hourS = hour.ToString();

				if( hourS.Length == 1 )
				{
					hourS = "0" + hourS;
				}

				mTimeLabel.text = hourS + ":" + minuteS + ":" + secS;
			}
			else
			{
				int minute = leftTime / 60;
				
				int sec = leftTime % 60;
				
				string minuteS = string.Format("{0:D2}" , minute.ToString() );
				
				string secS = string.Format("{0:D2}" , sec.ToString() );
				
				if( minuteS.Length == 1 )
				{
					minuteS = "0" + minuteS;
				}
				
				if( secS.Length == 1 )
				{
					secS = "0" + secS;
				}
				
				mTimeLabel.text = "00:" + minuteS + ":" + secS;
			}

			Invoke("TimeInvoke" , 1f );
		}
		else
		{
			mTimeLabel.text = "00:00:00";
		}
	}

	public void ButtonActionClose()
	{
		// Clears the main controller's popup flag before the popup object is destroyed.
		mMainController.mPopupState = false;
		
		UnityEngine.Object.Destroy( gameObject );
	}

	/// <summary>
	/// Recalculates the gem price from YearSalary with the same formula as RefreshPrice instead of
	/// reading the label. If the player has too few gems, nothing happens.
	/// </summary>
	public void ButtonActionGem()
	{
		string salaryCount = csCashItemInfoManager.GetInstance().GetItemCount( "YearSalary" );

		int salaryValue = int.Parse( salaryCount );

		int saleryCount = salaryValue / 5000000;
		
		int gemPrice = 5 + saleryCount * 5;

		string gemCount = csCashItemInfoManager.GetInstance().GetItemCount( "CurrentGem" );

		int gemInt = int.Parse(gemCount);

		if( gemInt >= gemPrice )
		{
			csCashItemInfoManager.GetInstance().SubItemCount( "CurrentGem" , gemPrice.ToString() , false );

			csPlayerSecure.GetInstance().SetString( "BlackDoveCreateType" , "Gem" );

			mMainController.RefreshCharge();

			SettingBlackDove();
		}
	}

	public void ButtonActionHonor()
	{
		// The button only works while mUseHonorObj is active; RefreshPrice turns it off for high
		// salaries.
		if( mUseHonorObj.activeSelf == true )
		{
			string honorCount = csCashItemInfoManager.GetInstance().GetItemCount( "BlackDoveCreateHonorCount" );
			
			int honorInt = int.Parse(honorCount);
			
			int honorPrice = 100 + honorInt * 50;

			string currentHonor = csCashItemInfoManager.GetInstance().GetItemCount( "CurrentHonor" );
		
			int currentHonorInt = int.Parse( currentHonor );
		
			if( currentHonorInt >= honorPrice )
			{
				csCashItemInfoManager.GetInstance().SubItemCount( "CurrentHonor" , honorPrice.ToString() , false );

				csCashItemInfoManager.GetInstance().AddItemCount( "BlackDoveCreateHonorCount" , "1" , false );

				csPlayerSecure.GetInstance().SetString( "BlackDoveCreateType" , "Honor" );
				
				mMainController.RefreshCharge();
				
				SettingBlackDove();
			}
		}
	}

	void SettingBlackDove()
	{
		// 블랙돛 생성 상태 푼다
		csPlayerSecure.GetInstance().SetString("DoveStartServerTime" , "Time_0" );

		// Resets the stored dove start marker and the timer utility's create and start times to 0,
		// then marks the creation state as "Y" before the main controller creates the dove.
		csTimerCheckedUtill.GetInstance().mDoveCreateTime = 0;

		csTimerCheckedUtill.GetInstance().mDoveStartTime = 0;

		csPlayerSecure.GetInstance().SetString( "BlackDoveCreateState" , "Y" );
		
		mMainController.BlackDoveCreate();
		
		// Destroy takes effect at the end of the frame, so the RefreshPrice call below still
		// writes to labels that exist.
		ButtonActionClose();

		RefreshPrice();
	}
}
