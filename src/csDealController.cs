/*
 * Runs the salary negotiation popup. It rolls a raise rate, shows current and projected yearly and
 * daily pay, and prices two paid rounds that can raise the rate before the player signs. Normal
 * and gem rounds charge honor or gems and may increase mDealUpValue, and signing applies that rate
 * to YearSalary. Each action hides the base panel, sets mDealState, then schedules DealState at
 * 2.5 s and DealEnd at 3 s, which shows the result, bumps the stored DealCount and re-enables
 * exit. A signed deal also resets the black dove timer and its push notice.
 */
using UnityEngine;
using System.Collections.Generic;

public class csDealController : csEventReceiver {

	public csMainGameController mMainController;

	public GameObject mBaseObj;
	public GameObject mLoadingObj;
	public GameObject mFailObj;
	public GameObject mSuccessObj;
	public GameObject mVerySuccessObj;
	public GameObject mLoadingLabelObj;

	public UILabel mYearLabel;
	public UILabel mNextYearLabel;
	public UILabel mDaySalaryLabel;
	public UILabel mNextDaySalaryLabel;
	public UILabel mPriceHonorLabel;
	public UILabel mPriceGemLabel;
	public UILabel mDealPerLabel;

	public List<UILabel> mSuccessLabel = new List<UILabel>();
	public List<UILabel> mSuccessPerLabel = new List<UILabel>();

	public List<GameObject> mCoverObj;
	public List<GameObject> mYesObj;

	public GameObject mLoadingSuccess;
	public GameObject mLoadingFail;

	private int mHonorPrice;
	private int mGemPrice;

	/// <summary>
	/// Raise rate as a fraction, where 0.03 means 3%. It persists across rounds on this instance,
	/// so paid rounds stack onto it and signing applies the total.
	/// </summary>
	private float mDealUpValue;

	private string mDealState = string.Empty;

	/// <summary>
	/// Cleared while a paid round is pending so ButtonActionExit cannot destroy the popup before
	/// DealEnd runs; DealEnd sets it back.
	/// </summary>
	private bool mExitState = true;

	void Start()
	{
		// Integer Random.Range excludes the upper bound, so _rand is 0–99: a 10% chance of 1%, 30%
		// of 2% and 60% of 3%.
		int _rand = Random.Range(0,100);
		if(_rand < 10)
		{
			mDealUpValue = 0.01f;
		}
		else if(_rand >= 10 && _rand < 40)
		{
			mDealUpValue = 0.02f;
		}
		else
		{
			mDealUpValue = 0.03f;
		}

		string _curYearSalary = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");
		
		int i_curYearSalary = int.Parse(_curYearSalary);
		
		// Salaries of 500,000,000 or more override the roll with a flat 1%.
		if(i_curYearSalary >= 500000000)
		{
			mDealUpValue = 0.01f;
		}

		Setting();
	}

	private void Setting()
	{
		string _curYearSalary = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");

		int 	i_curYearSalary = int.Parse(_curYearSalary);

		float 	f_curYearSalary = (float)i_curYearSalary;

		// Labels show salary in units of 10,000, rounded up: 12,345,678 becomes 1234.5678 and then
		// 1235.
		f_curYearSalary = f_curYearSalary * 0.0001f;

		f_curYearSalary = Mathf.Ceil(f_curYearSalary);

		i_curYearSalary = (int)f_curYearSalary;

		// Daily pay uses the exact salary rather than the rounded figure: 12,345,678 / 365 =
		// 33,823, capped at 1,500,000.
		int i_curDayValue = int.Parse(_curYearSalary) / 365;

		if(i_curDayValue > 1500000)
		{
			i_curDayValue = 1500000;
		}
		
		mYearLabel.text = i_curYearSalary.ToString()+" "+LO.UILabelString("Text_1_199")+" G";

		mDaySalaryLabel.text = i_curDayValue.ToString()+" G";

		int i_nextYearSalary = int.Parse(_curYearSalary);
		
		// The projected salary adds the truncated raise. At 3%, 12,345,678 gains 370,370 and
		// becomes 12,716,048, which is shown as 1272.
		i_nextYearSalary = i_nextYearSalary + (int)(i_nextYearSalary * mDealUpValue);

		float 	f_nextYearSalary = (float)i_nextYearSalary;
		
		f_nextYearSalary = f_nextYearSalary * 0.0001f;
		
		f_nextYearSalary = Mathf.Ceil(f_nextYearSalary);
		
		i_nextYearSalary = (int)f_nextYearSalary;

		mNextYearLabel.text = i_nextYearSalary.ToString()+" "+LO.UILabelString("Text_1_199")+" G";

		// Next daily pay comes from the rounded figure scaled back up: 1272 × 10,000 / 365 =
		// 34,849.
		i_nextYearSalary = i_nextYearSalary * 10000;
		
		i_curDayValue = i_nextYearSalary / 365;
		
		if(i_curDayValue > 1500000)
		{
			i_curDayValue = 1500000;
		}
		
		mNextDaySalaryLabel.text = i_curDayValue.ToString()+" G";

		// Ceil turns the fractional rate into a whole percentage for the label.
		int i_tempDealPer = (int)Mathf.Ceil(mDealUpValue * 100);

		mDealPerLabel.text = i_tempDealPer.ToString()+"%";

		// Prices depend on DealCount, so they are recomputed whenever the labels refresh.
		DealCountRefresh();
	}

	private void DealCountRefresh()
	{
		// DealCount is stored as "Count_N"; an empty value after the prefix is stripped counts as
		// zero.
		string _value = csPlayerSecure.GetInstance().GetString("DealCount");
		_value = _value.Replace("Count_","");
		if(_value == string.Empty)
			_value = "0";

		int _tempValue = int.Parse(_value);

		// With a DealCount of zero the prices stay at the base 100 honor and 5 gems; after that
		// they scale with salary.
		mHonorPrice = 100;
		mGemPrice = 5;
		if(_tempValue > 0)
		{
			string _curYearSalary = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");
			int _yearValue = int.Parse(_curYearSalary);

			// Example with a salary of 60,000,000: gems become 5 + 12 × 10 = 125, capped at 300.
			// Because the salary is at least 50,000,000 the honor step is 200, so honor becomes
			// 100 + 6 × 200 = 1300.
			int _loopCount = (_yearValue / 5000000);
			if(_loopCount > 0)
			{
				mGemPrice = mGemPrice + (_loopCount*10);
			}
			
			if(mGemPrice > 300)
			{
				mGemPrice = 300;
			}
			
			int _rate = 100;
			if(_yearValue >= 50000000)
			{
				_rate = 200;
			}
			_loopCount = (_yearValue / 10000000);
			if(_loopCount > 0)
			{
				mHonorPrice = mHonorPrice + (_loopCount * _rate);
			}
		}
		mPriceGemLabel.text = mGemPrice.ToString();
		mPriceHonorLabel.text = mHonorPrice.ToString();
	}

	public void ButtonActionExit()
	{
		// Ignored while a round is in progress.
		if(mExitState)
		{
			csBGMManager.PlayEffect("Sound_0_01_button1");
			// Clears the main controller's popup flag before the popup destroys itself.
			mMainController.mPopupState = false;
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Returns from a result screen to the base panel and hides all result and loading markers. It
	/// then recomputes labels and prices so they reflect the updated salary, rate and DealCount.
	/// </summary>
	public void ButtonActionShow()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		mBaseObj.SetActive(true);
		
		mFailObj.SetActive(false);

		mSuccessObj.SetActive(false);

		mVerySuccessObj.SetActive(false);

		mLoadingSuccess.SetActive(false);

		mLoadingFail.SetActive(false);

		Setting();
	}

	/// <summary>
	/// Signing sets the Success state unconditionally; DealEnd then applies mDealUpValue to the
	/// stored salary.
	/// </summary>
	public void ButtonActionSign()
	{
        
		mLoadingLabelObj.SetActive(false);

		mLoadingObj.SetActive(true);

		mBaseObj.SetActive(false);

		mDealState = "Success";
		
		// DealState reveals the outcome marker inside the loading view half a second before
		// DealEnd hides that view and shows the result panel.
		Invoke("DealState",2.5f);
		
		Invoke("DealEnd",3.0f);                            
	}

	public void ButtonActionNormalDeal()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		string _currItemValueStr = csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");

		int _currItemValue = int.Parse(_currItemValueStr);

		// Honor is deducted before the roll, so a failed round still consumes it.
		if(_currItemValue >= mHonorPrice)
		{
			mExitState = false;

			csCashItemInfoManager.GetInstance().SubItemCount("CurrentHonor",mHonorPrice.ToString(),false);

			mMainController.RefreshCharge();

			mBaseObj.SetActive(false);

			mLoadingObj.SetActive(true);

			mFailObj.SetActive(false);

			mSuccessObj.SetActive(false);

			// Values 0–69 succeed, a 70% chance. A failure leaves the rate unchanged.
			int _rand = Random.Range(0,100);

			if(_rand < 70)
			{
				mCoverObj[0].SetActive(true);
				
				mYesObj[0].SetActive(false);

				string 	_curYearSalary = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");
								
				int 	i_curYearSalary = int.Parse(_curYearSalary);
				
				// High salaries get a fixed +1%. Others get +1% to +5% with equal odds, because
				// Range(1,6) yields 1–5.
				if(i_curYearSalary >= 500000000)
				{
					mDealUpValue = mDealUpValue + 0.01f;
				}
				else
				{
					int	_rand1 = Random.Range(1,6);
					if(_rand1 == 1)
					{
						mDealUpValue = mDealUpValue + 0.01f;
					}
					else if(_rand1 == 2)
					{
						mDealUpValue = mDealUpValue + 0.02f;
					}
					else if(_rand1 == 3)
					{
						mDealUpValue = mDealUpValue + 0.03f;
					}
					else if(_rand1 == 4)
					{
						mDealUpValue = mDealUpValue + 0.04f;
					}
					else if(_rand1 == 5)
					{
						mDealUpValue = mDealUpValue + 0.05f;
					}
				}
				// Rounds the accumulated rate up to a whole hundredth, so the percentage label and
				// the later salary arithmetic use whole percents.
				mDealUpValue = (Mathf.Ceil(mDealUpValue / 0.01f) * 0.01f) ;

				mDealState = "VerySuccess";
			}
			else
			{
				mDealState = "Fail";
			}

			Invoke("DealState",2.5f);
			
			Invoke("DealEnd",3.0f);
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"));
		}
	}

	/// <summary>
	/// Reacts only to the "GemDealYes" tag sent by the confirmation popup that ButtonActionGemDeal
	/// opens; other tags do nothing.
	/// </summary>
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if(_tag == "GemDealYes")
		{
			mCoverObj[1].SetActive(true);
			
			mYesObj[1].SetActive(false);

			mExitState = false;
			
			// Gems are deducted here, after confirmation, not when the popup opens.
			csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem",mGemPrice.ToString(),false);
			
			mMainController.RefreshCharge();
			
			mBaseObj.SetActive(false);
			
			mLoadingObj.SetActive(true);
			
			mFailObj.SetActive(false);
			
			mSuccessObj.SetActive(false);
			
			string 	_curYearSalary = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");
			
			int 	i_curYearSalary = int.Parse(_curYearSalary);
			
			// Gem rounds always end in VerySuccess. High salaries get +2%; others get +3% to +5%
			// from Range(3,6).
			if(i_curYearSalary >= 500000000)
			{
				mDealUpValue = mDealUpValue + 0.02f;
			}
			else
			{
				int	_rand1 = Random.Range(3,6);
				if(_rand1 == 3)
				{
					mDealUpValue = mDealUpValue + 0.03f;
				}
				else if(_rand1 == 4)
				{
					mDealUpValue = mDealUpValue + 0.04f;
				}
				else if(_rand1 == 5)
				{
					mDealUpValue = mDealUpValue + 0.05f;
				}
			}
			mDealUpValue = (Mathf.Ceil(mDealUpValue / 0.01f) * 0.01f) ;

			mDealState = "VerySuccess";
			
			Invoke("DealState",2.5f);
			
			Invoke("DealEnd",3.0f);
			
		}
			
	}

	public void ButtonActionGemDeal()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		string _currItemValueStr = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
		
		int _currItemValue = int.Parse(_currItemValueStr);
		
		if(_currItemValue >= mGemPrice)
		{
			// Opens a confirmation popup under the center anchor; it reports back to Listener with
			// the "GemDealYes" or "GemDealNo" tag.
			GameObject _instance = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);

			_instance.transform.parent = mMainController.mAnchor_Center;

			_instance.transform.position = Vector3.zero;

			_instance.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		
			_instance.GetComponent<csSlotBuyPopup>().SettingListener(this,LO.UILabelString("Text_1_360"),"GemDealYes","GemDealNo",false);
			
			mMainController.mPopupController.mSlotBuyPopup = _instance.GetComponent<csSlotBuyPopup>();
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
		}
	}

	/// <summary>
	/// Fail shows the failure marker; Success and VerySuccess share the success marker.
	/// </summary>
	void DealState()
	{
		if(mDealState == "Fail")
		{
			mLoadingFail.SetActive(true);
		}
		else
		{
			mLoadingSuccess.SetActive(true);
		}	
	}

	void DealEnd()
	{
		mLoadingObj.SetActive(false);

		string _value = csPlayerSecure.GetInstance().GetString("DealCount");
		_value = _value.Replace("Count_","");
		if(_value == string.Empty)
			_value = "0";
		
		int _tempValue = int.Parse(_value);

		// The incremented count is saved only in the Success and VerySuccess branches, so a
		// failure leaves DealCount unchanged.
		_tempValue = _tempValue + 1;
		
		if(mDealState == "Success")
		{	
			csBGMManager.PlayEffect("Sound_0_04_success");

			csPlayerSecure.GetInstance().SetString("DealCount","Count_"+_tempValue);

			mSuccessObj.SetActive(true);

			// Copies the pre-sign labels as the "before" figures.
			mSuccessLabel[0].text = mYearLabel.text;
			mSuccessLabel[1].text = mDaySalaryLabel.text;

			string 	_curYearSalary = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");

			int 	i_curYearSalary = int.Parse(_curYearSalary);
			
			// The new salary is stored rounded up to a multiple of 10,000. For example, 12,345,678
			// at 3% becomes 12,716,048, is shown as 1272 and is saved as 12,720,000.
			i_curYearSalary = i_curYearSalary + (int)(i_curYearSalary * mDealUpValue);


			float 	f_curYearSalary = (float)i_curYearSalary;
			
			f_curYearSalary = f_curYearSalary * 0.0001f;
			
			f_curYearSalary = Mathf.Ceil(f_curYearSalary);
			
			i_curYearSalary = (int)f_curYearSalary;
			
			mSuccessLabel[2].text = i_curYearSalary.ToString()+" "+LO.UILabelString("Text_1_199")+" G";

			i_curYearSalary = i_curYearSalary * 10000;

			int i_curDayValue = i_curYearSalary / 365;
			
			if(i_curDayValue > 1500000)
			{
				i_curDayValue = 1500000;
			}

			mSuccessLabel[3].text = i_curDayValue.ToString()+" G";

			csCashItemInfoManager.GetInstance().SetItemCount("YearSalary",i_curYearSalary.ToString());

			// The leaderboard score is submitted only on devices not reported as rooted.
			if(!csAndroidPlugInManager.GetInstance().IsRootingPhone() )
			{
				csGoogleplayGameServiceManager.SendLeaderBoardScore(i_curYearSalary, "LEADERBOARD_ID_PLACEHOLDER");
			}

			int i_tempDealPer = (int)Mathf.Ceil(mDealUpValue * 100);

			string _tempStr = LO.UILabelString("Text_1_39");

			_tempStr = _tempStr.Replace("[VALUE]",i_tempDealPer.ToString());

			mSuccessPerLabel[0].text = _tempStr;

			DoveTimeRefresh();
		}
		else if(mDealState == "VerySuccess")
		{
			// A boosted rate updates only the percentage label; the salary changes when the player
			// later signs.
			csBGMManager.PlayEffect("Sound_0_06_great_success");

			csPlayerSecure.GetInstance().SetString("DealCount","Count_"+_tempValue);

			mVerySuccessObj.SetActive(true);

			int i_tempDealPer = (int)Mathf.Ceil(mDealUpValue * 100);
			
			string _tempStr = LO.UILabelString("Text_1_39");
			
			_tempStr = _tempStr.Replace("[VALUE]",i_tempDealPer.ToString());
			
			mSuccessPerLabel[1].text = _tempStr;
		}
		else
		{
			csBGMManager.PlayEffect("Sound_0_05_fail");

			mFailObj.SetActive(true);
		}

		// Re-enables exit whatever the outcome.
		mExitState = true;
	}

	/// <summary>
	/// Restarts the black dove timer from the current time and lengthens its interval. Unless the
	/// create type is "Gem", 300 seconds are added, capped at 86,400, so 600 becomes 900; a value
	/// of zero becomes 300. An interval already at 86,400 is left unchanged.
	/// </summary>
	private void DoveTimeRefresh()
	{
		// 시간 설정 기록
		int _timeGap = csTimerCheckedUtill.GetInstance().GetTime();

		
		csPlayerSecure.GetInstance().SetString("DoveStartServerTime", ("Time_"+_timeGap.ToString()));

		// 기존에 있던 시간
		string _doveValue = csPlayerSecure.GetInstance().GetString("DoevCreateTime");

		_doveValue = _doveValue.Replace("Time_",string.Empty);

		int i_doveValue = int.Parse(_doveValue);

		if(i_doveValue != 86400)
		{
			string _BlackDoveCreateType = csPlayerSecure.GetInstance().GetString("BlackDoveCreateType");
			if(_BlackDoveCreateType != "Gem")
			{
				i_doveValue = i_doveValue + 300;
			}

			if(i_doveValue > 86400)
			{
				i_doveValue = 86400;
			}

			if(i_doveValue == 0)
			{
				i_doveValue = 300;
			}
		}

		// Resetting the create type means the next signed deal adds the 300 seconds again.
		csPlayerSecure.GetInstance().SetString("BlackDoveCreateType","NULL");

		// Any pending notice with id 500 is cancelled before one is scheduled for the new
		// interval.
		IgaworksUnityPluginAOS.LiveOps.cancelClientPushEvent(500);

		IgaworksUnityPluginAOS.LiveOps.setNormalClientPushEvent(i_doveValue, LO.UILabelString("Text_1_272"), 500, false);
		
		// 값 갱신
		csPlayerSecure.GetInstance().SetString("DoevCreateTime", ("Time_"+i_doveValue.ToString()));
		
		// 갱신할 시간
		csTimerCheckedUtill.GetInstance().mDoveCreateTime = i_doveValue;
		// Copies the saved values into the timer utility's in-memory fields.
		csTimerCheckedUtill.GetInstance().mDoveStartTime = _timeGap;
		csPlayerSecure.GetInstance().SetString("BlackDoveCreateState","N");

	}

	/// <summary>
	/// Returns local time plus the given seconds as a yyyyMMddHHmmss string; double.Parse throws if
	/// the argument is not a number.
	/// </summary>
	public string GetAfterTime(string _addSec)
	{
		return System.DateTime.Now.AddSeconds(double.Parse(_addSec)).ToString("yyyyMMddHHmmss");
	}

}
