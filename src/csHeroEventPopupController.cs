/*
 * Fills an event-hero popup from values stored in csPlayerSecure and from hero XML data each time
 * it is enabled, and on close opens whichever follow-up panel is due. OnEnable picks one of two
 * layouts from the stored EventHeroKey and records in EventHeroAllBuy which one was shown. Both
 * buttons leave through ButtonActionClose, which picks the next panel, sets
 * mMainController.mPopupState to match whether a panel was opened, and destroys this popup.
 * mMainController and every UI reference are dereferenced without checks, so they must be assigned
 * before OnEnable or a button runs.
 */
using UnityEngine;

public class csHeroEventPopupController : MonoBehaviour 
{
	public csMainGameController mMainController;

	public UISprite mHeroSprite;
	public UILabel mHeroName;
	public UILabel mDayLabel;
	public UILabel mHiddenDayLabel;

	public GameObject mHonorTypeObj;
	public GameObject mGemTypeObj;

	public UILabel mHonorPriceLabel;
	public UILabel mGemPriceLabel;

	public GameObject mNormalObj;
	public GameObject mHiddenObj;


	#region UNITY_FUNCTION
	void OnEnable()
	{
		string EventHeroKey = csPlayerSecure.GetInstance().GetString ("EventHeroKey");
		// The key "ALL" selects the hidden layout, which shows only the date range; any other key
		// is treated as a single hero key of the form Hero_N.
		if(EventHeroKey != "ALL")
		{
			mNormalObj.SetActive(true);
			mHiddenObj.SetActive(false);
			
			csPlayerSecure.GetInstance().SetString("EventHeroAllBuy", "N");

			// Strips the Hero_ prefix and prepends Icon_Chara_0, so Hero_12 becomes
			// Icon_Chara_012.
			string HeroIconSprite = "Icon_Chara_0" + EventHeroKey.Replace("Hero_", string.Empty);
			mHeroSprite.spriteName = HeroIconSprite;
			
			string Language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
			// With no stored language the name is read from the Name_kr field.
			if(Language == string.Empty) Language = "kr";

			mHeroName.text = csPlayerInfoManager.GetInstance().GetXmlData("Hero", EventHeroKey , "Name_"+Language);

			// Only Hero_67 shows its BuyPrice in the gem layout; every other hero shows the same
			// field in the honor layout.
			if(EventHeroKey == "Hero_67")
			{            
				mHonorTypeObj.SetActive(false);
				mGemTypeObj.SetActive(true);

				mGemPriceLabel.text = csPlayerInfoManager.GetInstance().GetXmlData("Hero",EventHeroKey,"BuyPrice");
			}
			else
			{
				mHonorTypeObj.SetActive(true);
				mGemTypeObj.SetActive(false);

				mHonorPriceLabel.text = csPlayerInfoManager.GetInstance().GetXmlData("Hero",EventHeroKey,"BuyPrice");
			}

			string EventBegin = csPlayerSecure.GetInstance().GetString("EventHeroBegin");
			EventBegin = EventBegin.Replace("Date_", string.Empty);
			
			string EventEnd = csPlayerSecure.GetInstance().GetString("EventHeroEnd");
			EventEnd = EventEnd.Replace("Date_", string.Empty);
			string[] DateSplt = EventEnd.Split('-');
			// Keeps only the second and third dash-separated parts of the end date, so Date_A-B-C
			// is shown as B-C; an end value with fewer than three parts throws here.
			EventEnd = DateSplt[1] + "-" + DateSplt[2];
			
			mDayLabel.text = "(" + EventBegin + " ~ " + EventEnd + ")";
		}
		else
		{
			mNormalObj.SetActive(false);
			mHiddenObj.SetActive(true);
			
			string EventBegin = csPlayerSecure.GetInstance().GetString("EventHeroBegin");
			EventBegin = EventBegin.Replace("Date_", string.Empty);
			
			string EventEnd = csPlayerSecure.GetInstance().GetString("EventHeroEnd");
			EventEnd = EventEnd.Replace("Date_", string.Empty);
			// Same trimming as the single-hero branch, so the start date keeps all its parts while
			// the end date keeps only its last two.
			string[] DateSplt = EventEnd.Split('-');
			EventEnd = DateSplt[1] + "-" + DateSplt[2];
			
			mHiddenDayLabel.text = "(" + EventBegin + " ~ " + EventEnd + ")";

			csPlayerSecure.GetInstance().SetString("EventHeroAllBuy", "Y");
		}

	}
	#endregion


	public void ButtonActionBookInfo()
	{
		mMainController.mPopupState = true;
		GameObject Popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HeroBookPanel",string.Empty);
		Popup.transform.parent = mMainController.mAnchor_Center;
		// Setting transform.parent keeps the world transform, so the local scale is reset to one
		// after reparenting.
		Popup.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		
		csHeroInfoBookController HeroBookController = Popup.GetComponent<csHeroInfoBookController>();
		mMainController.mPopupController.mInfoBookController = HeroBookController;
		HeroBookController.mMainController = mMainController;

		string EventHeroKey = csPlayerSecure.GetInstance().GetString ("EventHeroKey");
		HeroBookController.ShowMaxHeroBookInfo(EventHeroKey, string.Empty);

		// Unity's Destroy takes effect after the current frame, so the line below still runs even
		// though ButtonActionClose destroys this popup.
		ButtonActionClose();
		// The book panel stays open, so the popup state stays set.
		mMainController.mPopupState = true;
	}

	public void ButtonActionClose()
	{
		// Checks run in a fixed order: one-day reward, then nickname creation, then rank reward;
		// each close opens at most one of these panels.
		string OneDayRewardState = csPlayerSecure.GetInstance().GetString("OneDayRewardState");
		//원데이 보상 미보였으면 먼저
		if(OneDayRewardState != "Y")
		{
			mMainController.ShowOneDayReward();
			mMainController.mPopupState = false;
		}
		else
		{
			string UserNickName = csPlayerSecure.GetInstance().GetString("UserNickName");
			if(UserNickName == string.Empty)
			{
				//닉네임 바로 생성창 엽니다 
				string Udid = csStringUtill.GetUniqueKeyCloud();
				// Without a non-empty cloud key no nickname panel opens and the popup state is
				// cleared.
				if(Udid != string.Empty)
				{
					mMainController.mPopupState = true;
					GameObject NickNamePanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel",string.Empty);
					NickNamePanel.transform.parent = mMainController.mAnchor_Center;
					NickNamePanel.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
					NickNamePanel.transform.localPosition = Vector3.zero;
					NickNamePanel.GetComponent<csNickNameCreateController>().mMainController = mMainController;
				}
				else
				{
					mMainController.mPopupState = false;
				}
			}
			else
			{
				string Udid = csStringUtill.GetUniqueKeyCloud();
				if(Udid != string.Empty)
				{
					// The placeholder names - and NoName count as missing, so those players also
					// get the creation panel.
					if(UserNickName == "-" || UserNickName == "NoName")
					{
						mMainController.mPopupState = true;
						GameObject NickNamePanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel",string.Empty);
						NickNamePanel.transform.parent = mMainController.mAnchor_Center;
						NickNamePanel.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
						NickNamePanel.transform.localPosition = Vector3.zero;
						NickNamePanel.GetComponent<csNickNameCreateController>().mMainController = mMainController;
					}
					else
					{
						string RankReward = csPlayerSecure.GetInstance().GetString("RankEndState");			
						// The rank reward panel opens only when RankEndState is exactly Y; any
						// other value clears the popup state.
						if(RankReward =="Y")
						{		
							//랭킹보상창
							mMainController.mPopupState = true;
							GameObject RankRewardPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankRewardPanel",string.Empty);
							RankRewardPanel.transform.parent = mMainController.mAnchor_Center;
							RankRewardPanel.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
							RankRewardPanel.transform.localPosition = Vector3.zero;
							RankRewardPanel.GetComponent<csRankRewardController>().mMainController = mMainController;
							RankRewardPanel.GetComponent<csRankRewardController>().ShowRankReward();						
						}
						else
						{
							mMainController.mPopupState = false;
						}
					}
				}
				else
				{
					mMainController.mPopupState = false;
				}
			}
		}
		// Reached on every path, after the next panel, if any, has been created.
		Destroy(this.gameObject);
	}
}
