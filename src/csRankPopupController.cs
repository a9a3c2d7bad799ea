/*
 * Shows the rank popup for one of two rankings: M for the devil tab and any other code for the
 * heaven tab. The popup is filled from three rank-server requests run as coroutines. ServerTime
 * reads the seconds left until the next ranking and starts a once-a-second RefreshTime countdown
 * that refetches when it runs out. MyRankGet fills the player's own row and AllRankGet the top
 * five rows. mType holds the active ranking for the request coroutines, the tab buttons and the
 * reward info button, so RefreshTap, MyRankRefresh and AllRankRefresh are called together whenever
 * the ranking changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class csRankPopupController : MonoBehaviour
{
	public csRankRewardInfoPopup			mRankInfo;

	public UILabel							mTimeLabel;

	public UILabel							mMyNickNameLabel;
	public UILabel							mMyFloorLabel;
	public UILabel							mMyTimeLabel;
	public UILabel							mMyPerLabel;
	public UILabel							mMyRankLabel;

	public List<UILabel>					mRankNickNameList	= new List<UILabel>();
	public List<UILabel>					mRankFloorList		= new List<UILabel>();
	public List<UILabel>					mRankTimeList		= new List<UILabel>();
	public List<UISprite>					mRankSprite			= new List<UISprite>();

	public GameObject						mDevilTapObj;
	public GameObject						mHeavenTapObj;

	/// <summary>
	/// Countdown parts filled by ServerTime and decremented by RefreshTime.
	/// </summary>
	private int								mDay;
	private int								mHour;
	private int								mMinute;
	private int								mSecond;

	/// <summary>
	/// Active ranking code sent as rankGb. MyRankRefresh and AllRankRefresh set it, and the tab
	/// buttons compare against it to skip reloading the current tab.
	/// </summary>
	private string							mType = string.Empty;
	
	//=============================================================================================
	// Method
	//=============================================================================================
	// Rank Popup
	public void ShowRankPopup(string _type)
	{
		RefreshTap(_type);

		MyRankRefresh(_type);
		AllRankRefresh(_type);
		ServerTimeGet();
	}
	
	//----------------------------------------------------------------------------------------
	// Tap Refresh
	public void RefreshTap(string _type)
	{
		if( _type == "M" )
		{
			mDevilTapObj.SetActive(true);
			mHeavenTapObj.SetActive(false);
		}
		else
		{
			mDevilTapObj.SetActive(false);
			mHeavenTapObj.SetActive(true);
		}
	}

	//=============================================================================================
	// Server - Rank Time
	public void ServerTimeGet()
	{
		StartCoroutine(ServerTime());
	}
	
	//-------------------------------------------------------------------------------------------
	// ServerTime
	public IEnumerator ServerTime()
	{
		// Waits for the request, then reads NEXT_RANK_REMAINING_TIME as seconds.
		WWW reqPost = new WWW("http://rank-server.example/rank/rankInfo");

		yield return reqPost;

		Valvivel.JSON.JSONObject	JsonTemp = new Valvivel.JSON.JSONObject(reqPost.text);
		Dictionary<string, string> 	Info	= JsonTemp.ToDictionary();

		int							AllTime = int.Parse(Info["NEXT_RANK_REMAINING_TIME"]);

		// Seconds are split into days, hours, minutes and seconds, e.g. 90061 gives 1 day, 1 hour,
		// 1 minute and 1 second; under 86400 the day part is 0.
		if(AllTime >= 86400)
		{
			int TempTime = AllTime;
			mDay = AllTime / 86400;
			TempTime -= 86400 * mDay;

			mHour = TempTime / 3600;
			TempTime -= 3600 * mHour;
			
			mMinute = TempTime / 60;
			
			mSecond = TempTime % 60;
		}
		else
		{
			mDay = 0;
			int TempTime = AllTime;
			mHour = TempTime / 3600;
			TempTime -= 3600 * mHour;
			
			mMinute = TempTime / 60;
			
			mSecond = TempTime % 60;
		}

		string 	StrDay = mDay.ToString();
		string 	StrHour = mHour.ToString();
		string 	StrMinute = mMinute.ToString();
		
		if(StrHour.Length == 1)
		{
			StrHour = "0" + StrHour;
		}
		
		if(StrMinute.Length == 1)
		{
			StrMinute = "0" + StrMinute;
		}

		// The label shows days plus hours:minutes with two-digit padding; seconds are counted but
		// not shown.
		mTimeLabel.text = StrDay + LO.UILabelString("Text_1_439") + " " + StrHour + ":" + StrMinute;		

		// A pending countdown is cancelled first, so a refetch never leaves two RefreshTime chains
		// running.
		if( IsInvoking("RefreshTime") == true )
		{
			CancelInvoke("RefreshTime");
		}

		Invoke("RefreshTime", 1.0f);
	}

	//---------------------------------------------------------------------------------------
	// Refresh Time Space
	private void RefreshTime()
	{
		// Ticks one second with borrowing: at 0 seconds the value becomes 59 and a minute is
		// taken, and the same rule carries up through hours to days.
		if(mSecond > 0)
		{
			mSecond--;
		}
		else
		{
			mSecond = 59;

			if(mMinute > 0)
			{
				mMinute--;
			}
			else
			{
				mMinute = 59;

				if(mHour > 0)
				{
					mHour--;
				}
				else
				{
					mHour = 23;

					// When days, hours, minutes and seconds are all used up, the time is fetched
					// again. ServerTime schedules the next tick, so this path returns without one.
					if(mDay > 0)
					{
						mDay--;
					}
					else
					{
						ServerTimeGet();
						return;
					}
				}
			}

			// The label changes only on a minute rollover, since it shows no seconds.
			string 	StrDay = mDay.ToString();
			string 	StrHour = mHour.ToString();
			string 	StrMinute = mMinute.ToString();
			
			if(StrHour.Length == 1)
			{
				StrHour = "0" + StrHour;
			}
			
			if(StrMinute.Length == 1)
			{
				StrMinute = "0" + StrMinute;
			}
			
			mTimeLabel.text = StrDay + LO.UILabelString("Text_1_439") + " " + StrHour + ":" + StrMinute;		
		}

		Invoke("RefreshTime", 1.0f);
	}

	//-------------------------------------------------------------------------------------------
	// MyRank
	public void MyRankRefresh(string _type)
	{
		mType = _type;

		StartCoroutine(MyRankGet());
	}
	
	//----------------------------------------------------------------------------------------
	// My Rank
	public IEnumerator MyRankGet()
	{
		// A coroutine runs up to its first yield as soon as it starts, so the URL uses the mType
		// set just before; the user id comes from csStringUtill.GetUniqueKeyCloud.
		WWW reqPost = new WWW("http://rank-server.example/rank/checkRank?userId=" + csStringUtill.GetUniqueKeyCloud() + "&rankGb=" + mType );

		yield return reqPost;
		
		Valvivel.JSON.JSONObject	JsonTemp = new Valvivel.JSON.JSONObject(reqPost.text);
		Dictionary<string, string> 	Info	= JsonTemp.ToDictionary();

		// The nickname comes from local storage; only the error case replaces it with a dash.
		mMyNickNameLabel.text = csPlayerSecure.GetInstance().GetString("UserNickName");

		// Status 1 means a ranking record exists and 2 means the player has none yet; any other
		// result is shown as no data.
		if(Info != null && Info["status"] == "1")	// 확인 완료 
		{
			mMyFloorLabel.text = Info["RANK_FLOOR"] + LO.UILabelString("Text_1_145");

			// RANK_TIME is seconds shown as mm:ss, e.g. 125 gives 02:05 after the padding below.
			int ClearTime = int.Parse(Info["RANK_TIME"]);
			
			int nMinute = ClearTime / 60;				// 몫
			int nSecond = ClearTime % 60;				// 나머지
			
			string minute = string.Format("{0:D2}", nMinute.ToString());
			string second = string.Format("{0:D2}", nSecond.ToString());
			
			if(minute.Length == 1)
			{
				minute = "0" + minute;
			}
			
			if(second.Length == 1)
			{
				second = "0" + second;
			}

			mMyTimeLabel.text = "/ " + minute + ":" + second;		
			float	TempPer = float.Parse(Info["PERSENTAGE"]);

			// The percentage is truncated and 0 is raised to 1, so 0.4 shows as In Top1%.
			int 	Per		= (int)TempPer;

			if(Per == 0)
			{
				Per = 1;
			}

			mMyPerLabel.text = "In Top" + Per.ToString() + "%";
			mMyRankLabel.text = "[D1C49AFF]My Rank[-] [D4B542FF]" + Info["RANK_FLOOR"];
		}
		else if(Info != null && Info["status"] == "2")			// Notupsert Data
		{
			mMyFloorLabel.text		= "-" + LO.UILabelString("Text_1_145");
			mMyTimeLabel.text 		= "/ 00:00";		
			mMyPerLabel.text		= "In Top - %";
			mMyRankLabel.text 		= "[D1C49AFF]My Rank[-] [D4B542FF]-[-]";
		}
		else									// Not Data or Error
		{
			mMyNickNameLabel.text	= "-";
			mMyFloorLabel.text		= "-" + LO.UILabelString("Text_1_145");
			mMyTimeLabel.text 		= "/ 00:00";		
			mMyPerLabel.text		= "In Top - %";
			mMyRankLabel.text 		= "[D1C49AFF]My Rank[-] [D4B542FF]-[-]";
		}
	}
	
	//-------------------------------------------------------------------------------------------
	// AllRank
	public void AllRankRefresh(string _type)
	{
		mType = _type;

		StartCoroutine(AllRankGet());
	}
	
	//---------------------------------------------------------------------------------------
	// All Rank
	public IEnumerator AllRankGet()
	{
		WWW 	reqPost = new WWW("http://rank-server.example/rank/totalCheck?rankGb=" + mType );
		
		yield return reqPost;

		Valvivel.JSON.JSONObject	JsonTemp = new Valvivel.JSON.JSONObject(reqPost.text);

		// The response is a JSON array; each element becomes one row dictionary.
		List<Dictionary<string, string>> 			JsonList = new List<Dictionary<string, string>>();

		for(int i = 0; i < JsonTemp.list.Count; i++)
		{
			Valvivel.JSON.JSONObject JsonLisTemp = JsonTemp.list[i];

			Dictionary<string, string> Temp = JsonLisTemp.ToDictionary();

			JsonList.Add(Temp);
		}

		for(int i = 0; i < JsonList.Count; i++)
		{
			// A row that cannot be converted clears the whole list, so every row falls back to the
			// placeholders below.
			if(JsonList[i] == null)
			{
				JsonList.Clear();
				break;
			}

			// The rank number picks the sprite, e.g. rank 3 uses Ui_Icon_Rank3.
			int 	Rank = int.Parse(JsonList[i]["RANK"]);
			mRankSprite[i].spriteName = "Ui_Icon_Rank" + Rank.ToString();

			string	Nick = JsonList[i]["USER_NICK"];

			// Non-empty nicknames go through csStringUtill.DecodeEncodedNonAsciiCharacters; empty
			// ones show a dash.
			if(Nick != string.Empty)
			{
				Nick = csStringUtill.DecodeEncodedNonAsciiCharacters(Nick);
			}
			else
			{
				Nick = "-";
			}
			
			mRankNickNameList[i].text = Nick;
			mRankFloorList[i].text = JsonList[i]["RANK_FLOOR"] + LO.UILabelString("Text_1_145");

			int ClearTime = int.Parse(JsonList[i]["RANK_TIME"]);
			
			int nMinute = ClearTime / 60;				// 몫
			int nSecond = ClearTime % 60;				// 나머지
			
			string minute = string.Format("{0:D2}", nMinute.ToString());
			string second = string.Format("{0:D2}", nSecond.ToString());
			
			if(minute.Length == 1)
			{
				minute = "0" + minute;
			}
			
			if(second.Length == 1)
			{
				second = "0" + second;
			}

			mRankTimeList[i].text = "/ " + minute + ":" + second;		
		}

		// The board has five rows, and rows without data get the Rank5 icon and dash placeholders,
		// so each label and sprite list needs at least five entries.
		if(JsonList.Count != 5)
		{
			for(int i = JsonList.Count; i < 5; i++)
			{
				mRankSprite[i].spriteName	= "Ui_Icon_Rank5";
				mRankNickNameList[i].text		= "-";
				mRankFloorList[i].text 		= "-" + LO.UILabelString("Text_1_145");
				mRankTimeList[i].text 		= "/ 00:00";		}
		}
	}

	//=============================================================================================
	// ButtonAction
	//=============================================================================================
	// Devil Btn
	public void ButtonActionDevilTap()
	{
		// Switching reloads only when the tab differs from mType.
		if(mType != "M")
		{
			RefreshTap("M");
			MyRankRefresh("M");
			AllRankRefresh("M");
		}
	}

	// Heaven Btn
	public void ButtonActionHeavenTap()
	{
		if(mType != "C")
		{
			RefreshTap("C");
			MyRankRefresh("C");
			AllRankRefresh("C");
		}
	}

	// Info Btn
	public void ButtonActionInfo()
	{
		// The reward info popup is shown for the currently active ranking.
		mRankInfo.gameObject.SetActive(true);
		mRankInfo.ShowRewardInfo(mType);
	}

	// Close Btn
	public void ButtonActionClose()
	{
		// Destroying the object also stops its running coroutines.
		Destroy(this.gameObject);
	}
}
