using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using GooglePlayGames;
using UnityEngine;

public class csOptionPopupSetting : csEventReceiver
{
	public csMainGameController mMainController;

	public GameObject mBgmOnObj;

	public GameObject mBgmOffObj;

	public UILabel mYearLabel;

	public UILabel mDaySalary;

	public UILabel mNickNameLabel;

	public UILabel mInputLabel;

	public GameObject mUserCodeObj;

	public UILabel mUserCodeLabel;

	public UILabel mUserDataVersion;

	public GameObject mRankingObj;

	public GameObject mCouponObj;

	public GameObject mCouponPopupObj;

	public GameObject mCouponMsgPopupObj;

	public UILabel mCouponMsgLabel;

	public GameObject mUserCodeButton;

	public GameObject mDataSaveButton;

	public UILabel mNoticeLabel;

	public GameObject mDamageOnObj;

	public GameObject mDamageOffObj;

	public GameObject mBoxPushOnObj;

	public GameObject mBoxPushOffObj;

	private string mCouponNumber = string.Empty;

	private string mCouponType = string.Empty;

	private void SetCPIState()
	{
		string cpiState = csPlayerSecure.GetInstance().GetString("CURRENT_CPI_SHOW_STATE");
		// While the state is "Loading", this polls itself every 0.1 s through Invoke by method
		// name. It stops only once a non-"Loading" value arrives. Any value other than "Y" hides
		// both buttons.
		if (cpiState == "Loading")
		{
			base.Invoke("SetCPIState", 0.1f);
		}
		else if (cpiState == "Y")
		{
			this.mUserCodeButton.SetActive(true);
			this.mDataSaveButton.SetActive(true);
		}
		else
		{
			this.mUserCodeButton.SetActive(false);
			this.mDataSaveButton.SetActive(false);
		}
	}

	private void OnEnable()
	{
		this.mNoticeLabel.text = LO.UILabelString("Text_1_335");
		string damageState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
		// Only "Y" counts as on. A missing or other stored value shows the off state.
		if (damageState == "Y")
		{
			this.mDamageOnObj.SetActive(true);
			this.mDamageOffObj.SetActive(false);
		}
		else
		{
			this.mDamageOnObj.SetActive(false);
			this.mDamageOffObj.SetActive(true);
		}
		string boxPushState = csPlayerSecure.GetInstance().GetString("BoxPushState");
		if (boxPushState == "Y")
		{
			this.mBoxPushOnObj.SetActive(true);
			this.mBoxPushOffObj.SetActive(false);
		}
		else
		{
			this.mBoxPushOnObj.SetActive(false);
			this.mBoxPushOffObj.SetActive(true);
		}
		string bgmState = csPlayerSecure.GetInstance().GetString("BGM_AudioOption");
		if (bgmState == "Y")
		{
			this.mBgmOnObj.SetActive(true);
			this.mBgmOffObj.SetActive(false);
		}
		else
		{
			this.mBgmOnObj.SetActive(false);
			this.mBgmOffObj.SetActive(true);
		}
		// Example: 123456789 gives a year label of ceil(12345.6789) = 12346, in units of 10000.
		// The day value is 123456789 / 365 = 338237 using integer division. The day value is
		// capped at 1500000, which is reached from 547500365 upward. The year value passes through
		// float, so very large amounts may round.
		string itemCount = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");
		int yearSalary = int.Parse(itemCount);
		float scaledSalary = (float)yearSalary;
		scaledSalary *= 0.0001f;
		scaledSalary = Mathf.Ceil(scaledSalary);
		yearSalary = (int)scaledSalary;
		int daySalary = int.Parse(itemCount) / 365;
		if (daySalary > 1500000)
		{
			daySalary = 1500000;
		}
		this.mYearLabel.text = string.Concat(new object[]
		{
			yearSalary,
			" ",
			LO.UILabelString("Text_1_199"),
			" G"
		});
		this.mDaySalary.text = daySalary + " G";
		string nickName = csPlayerSecure.GetInstance().GetString("UserNickName");
		if (nickName == string.Empty)
		{
			nickName = "-";
		}
		this.mNickNameLabel.text = nickName;
	}

	public void ButtonActionClose()
	{
		// Close acts in two steps. The first press only hides the user-code panel. The next one
		// clears the main controller's popup flag and destroys this popup.
		if (this.mUserCodeObj.activeSelf)
		{
			this.mUserCodeObj.SetActive(false);
		}
		else
		{
			this.mMainController.mPopupState = false;
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public void ButtonActionUserCodePopup()
	{
		string userCode = csStringUtill.GetUniqueKeyCloud();
		this.mUserCodeObj.SetActive(true);
		// Every lowercase l is wrapped in an NGUI colour tag, so it renders in a different colour
		// from the surrounding code text.
		userCode = userCode.Replace("l", "[5CD1E5]l[-]");
		this.mUserCodeLabel.text = userCode;
		this.mUserDataVersion.text = LO.UILabelString("Text_1_417") + " : " + csStringUtill.GetCurrentUserDataVersion();
	}

	public void ButtonActionUserCodeOk()
	{
		this.mUserCodeObj.SetActive(false);
	}

	public void ButtonActionCouponMsgOk()
	{
		this.mCouponMsgPopupObj.SetActive(false);
	}

	public void ButtonActionKakao()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		GameObject mainControllerObject = GameObject.Find("MainController");
		if (mainControllerObject != null)
		{
			mainControllerObject.GetComponent<csMainGameController>().ButtonActionKakao();
		}
	}

	public void ButtonActionBgm()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		string bgmState = csPlayerSecure.GetInstance().GetString("BGM_AudioOption");
		// Turning this option off mutes both the BGM and Sound categories, not only music.
		if (bgmState == "Y")
		{
			this.mBgmOnObj.SetActive(false);
			this.mBgmOffObj.SetActive(true);
			csPlayerSecure.GetInstance().SetString("BGM_AudioOption", "N");
			AudioController.SetCategoryVolume("BGM", 0f);
			AudioController.SetCategoryVolume("Sound", 0f);
		}
		else
		{
			this.mBgmOnObj.SetActive(true);
			this.mBgmOffObj.SetActive(false);
			csPlayerSecure.GetInstance().SetString("BGM_AudioOption", "Y");
			AudioController.SetCategoryVolume("BGM", 1f);
			AudioController.SetCategoryVolume("Sound", 1f);
			// When a house controller exists, its track plays. Otherwise the track follows the map
			// number after "Number_" is removed. Numbers not listed, such as 9 or 10, start no
			// track.
			if (this.mMainController.mHouseController != null)
			{
				csBGMManager.PlayBGM("BGM_Scott_Holmes_03_Mother_Nature");
			}
			else
			{
				string mapNumber = csPlayerSecure.GetInstance().GetString("MapNumber");
				mapNumber = mapNumber.Replace("Number_", string.Empty);
				if (mapNumber == "1")
				{
					csBGMManager.PlayBGM("BGM_Inn");
				}
				else if (mapNumber == "2")
				{
					csBGMManager.PlayBGM("BGM_Hookah_Bar");
				}
				else if (mapNumber == "3")
				{
					csBGMManager.PlayBGM("BGM_Orientation");
				}
				else if (mapNumber == "4")
				{
					csBGMManager.PlayBGM("BGM_Square_Pound");
				}
				else if (mapNumber == "5")
				{
					csBGMManager.PlayBGM("BGM_Chee_Zee_Cave_Video_Classica");
				}
				else if (mapNumber == "6")
				{
					csBGMManager.PlayBGM("BGM_Meditation");
				}
				else if (mapNumber == "7")
				{
					csBGMManager.PlayBGM("BGM_Echinoderm_Regeneration");
				}
				else if (mapNumber == "8")
				{
					csBGMManager.PlayBGM("BGM_Sergey_Cheremisinov_Naive");
				}
				else if (mapNumber == "11")
				{
					csBGMManager.PlayBGM("BGM_Takeoff");
				}
				else if (mapNumber == "12")
				{
					csBGMManager.PlayBGM("BGM_Warrior_Strife");
				}
			}
		}
	}

	public void ButtonActionSaveData()
	{
		Debug.Log("Data Server Save Start");
		csDataReadWriteManager.GetInstance().SaveData(true, false, true);
	}

	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		// A "LogOut" message must carry a "RESULT" entry, or the lookup throws.
		if (_tag == "LogOut")
		{
			string result = _info["RESULT"];
			if (result == "Y")
			{
			}
		}
		else if (_tag == "CouponEnter")
		{
			// "CouponEnter" reopens the coupon input popup. The input is kept, because only Cancel
			// clears it.
			this.mCouponPopupObj.SetActive(true);
		}
	}

	public void ButtonActionCouponSend()
	{
		// StartCoroutine runs the coroutine up to its first yield right away. That means the
		// coupon text is copied from mInputLabel before the popup is hidden. The coroutine is
		// started by name, so renaming it breaks this call.
		base.StartCoroutine("CheckCouponFromServer");
		this.mCouponPopupObj.SetActive(false);
	}

	public void ButtonActionCouponCancel()
	{
		this.mCouponPopupObj.SetActive(false);
		this.mInputLabel.text = string.Empty;
	}

	public void ButtonactionAchievements()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		Social.ShowAchievementsUI();
	}

	public void ButtonactionLeaderBoard()
	{
		// On a device reported as rooted, the tap does nothing at all, not even a sound.
		if (!csAndroidPlugInManager.GetInstance().IsRootingPhone())
		{
			csBGMManager.PlayEffect("Sound_0_01_button1");
			// An unauthenticated tap only starts the login, so the leaderboard needs a second tap.
			// The cast requires Social.Active to be the Play Games platform.
			if (!Social.localUser.authenticated)
			{
				GPGSMng.GetInstance().LoginGPGS();
			}
			else
			{
				((PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
			}
		}
	}

	public void ButtonActionNaverCafe()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		csAndroidPlugInManager.GetInstance().MoveOtherProcess("http://cafe.naver.com/salarywarrior");
	}

	public void ButtonActionFaceBook()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		csAndroidPlugInManager.GetInstance().MoveOtherProcess("https://www.facebook.com/SalaryWarrior");
	}

	public void ButtonactionRestored()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		csSolrofenInAppManager.GetInstance().RestoreIphone();
		base.StartCoroutine(this.CheckRestored());
	}

	public void ButtonActionDamageLabel()
	{
		string damageState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
		// Toggling from any non-"Y" value, including an empty one, stores "Y".
		if (damageState == "Y")
		{
			csPlayerSecure.GetInstance().SetString("DamageLabelState", "N");
			this.mDamageOnObj.SetActive(false);
			this.mDamageOffObj.SetActive(true);
		}
		else
		{
			csPlayerSecure.GetInstance().SetString("DamageLabelState", "Y");
			this.mDamageOnObj.SetActive(true);
			this.mDamageOffObj.SetActive(false);
		}
	}

	public void ButtonActionBoxPush()
	{
		string boxPushState = csPlayerSecure.GetInstance().GetString("BoxPushState");
		if (boxPushState == "Y")
		{
			csPlayerSecure.GetInstance().SetString("BoxPushState", "N");
			this.mBoxPushOnObj.SetActive(false);
			this.mBoxPushOffObj.SetActive(true);
		}
		else
		{
			csPlayerSecure.GetInstance().SetString("BoxPushState", "Y");
			this.mBoxPushOnObj.SetActive(true);
			this.mBoxPushOffObj.SetActive(false);
		}
	}

	public IEnumerator CheckRestored()
	{
		WWWForm form = new WWWForm();
		string UserCode = csStringUtill.GetUniqueKeyCloud();
		form.AddField("target_user", UserCode);
		WWW www = new WWW("http://gamedb1.game-server.example/project/salaryhero/CheckTargetMail.php", form);
		yield return www;
		XmlDocument xmlDoc = new XmlDocument();
		// With no resolver, the parser fetches no external DTDs or entities referenced by the
		// server response.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(www.text);
		XmlNode rootNode = xmlDoc.DocumentElement;
		Debug.Log(rootNode.InnerXml);
		Dictionary<string, string> Info = new Dictionary<string, string>();
		// If the root has no children, "error" is never added, and the ContainsKey check below
		// then shows nothing.
		if (rootNode.HasChildNodes)
		{
			XmlNodeList childs = rootNode.ChildNodes;
			Info.Add("error", rootNode.ChildNodes[0].InnerXml);
			Info.Add("error text", rootNode.ChildNodes[1].InnerXml);
			if (rootNode.ChildNodes[0].InnerXml == "0")
			{
				Info.Add("coupon_number", rootNode.ChildNodes[2].InnerXml);
				Info.Add("coupon_type", rootNode.ChildNodes[3].InnerXml);
				Info.Add("reward_type", rootNode.ChildNodes[4].InnerXml);
				Info.Add("reward_desc", rootNode.ChildNodes[5].InnerXml);
				Info.Add("reward_value", rootNode.ChildNodes[6].InnerXml);
			}
		}
		if (Info.ContainsKey("error"))
		{
			if (Info["error"] == "0")
			{
				// The restore result is sent straight to CouponReward without setting mCouponType,
				// so the value from the last coupon is used.
				this.CouponReward(Info["reward_type"], Info["reward_value"], Info["reward_desc"]);
			}
			else
			{
				this.mCouponMsgPopupObj.SetActive(true);
				this.mCouponMsgLabel.text = LO.UILabelString("Text_1_338");
			}
		}
	}

	public IEnumerator CheckCouponFromServer()
	{
		WWWForm form = new WWWForm();
		this.mCouponNumber = this.mInputLabel.text;
		form.AddField("coupon_number", this.mCouponNumber);
		WWW www = new WWW("http://gamedb1.game-server.example/project/salaryhero/CheckCouponNew.php", form);
		yield return www;
		Debug.Log(www.text);
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(www.text);
		XmlNode rootNode = xmlDoc.DocumentElement;
		Dictionary<string, string> container = new Dictionary<string, string>();
		if (rootNode.HasChildNodes)
		{
			XmlNodeList childs = rootNode.ChildNodes;
			container.Add("error", rootNode.ChildNodes[0].InnerXml);
			container.Add("errortext", rootNode.ChildNodes[1].InnerXml);
			if (rootNode.ChildNodes[0].InnerXml == "0")
			{
				container.Add("coupon_number", rootNode.ChildNodes[2].InnerXml);
				container.Add("coupon_type", rootNode.ChildNodes[3].InnerXml);
				container.Add("reward_type", rootNode.ChildNodes[4].InnerXml);
				container.Add("reward_desc", rootNode.ChildNodes[5].InnerXml);
				container.Add("reward_value", rootNode.ChildNodes[6].InnerXml);
			}
		}
		// The response root must have child nodes. Otherwise "error" was never added, and this
		// lookup throws before any message is shown.
		string result = container["error"];
		int errorCode = int.Parse(result);
		// Codes 1, 2 and 3 each show their own message. Any other non-zero code shows nothing.
		if (errorCode == 0)
		{
			// This is reset before branching so a type left over from an earlier coupon cannot
			// route this reward. CouponReward reads it to choose between the server report and the
			// local "USED_" flag.
			this.mCouponType = string.Empty;
			string couponType = container["coupon_type"];
			// "ALL" coupons are shared codes, and their use is tracked only locally under "USED_"
			// plus the coupon number, so each profile can redeem one once. Every other type is
			// treated as single-use and reported back to the server through CouponStateFromServer.
			if (couponType == "ALL")
			{
				string usedState = csPlayerSecure.GetInstance().GetString("USED_" + this.mCouponNumber);
				if (usedState == string.Empty)
				{
					this.mCouponType = "All";
					this.CouponReward(container["reward_type"], container["reward_value"], container["reward_desc"]);
				}
				else
				{
					this.mCouponMsgPopupObj.SetActive(true);
					this.mCouponMsgLabel.text = LO.UILabelString("Text_1_154");
				}
			}
			else
			{
				this.mCouponType = "Single";
				this.CouponReward(container["reward_type"], container["reward_value"], container["reward_desc"]);
			}
		}
		else if (errorCode == 1)
		{
			this.mCouponMsgPopupObj.SetActive(true);
			this.mCouponMsgLabel.text = LO.UILabelString("Text_1_346");
		}
		else if (errorCode == 2)
		{
			this.mCouponMsgPopupObj.SetActive(true);
			this.mCouponMsgLabel.text = LO.UILabelString("Text_1_154");
		}
		else if (errorCode == 3)
		{
			this.mCouponMsgPopupObj.SetActive(true);
			this.mCouponMsgLabel.text = LO.UILabelString("Text_1_347");
		}
	}

	/// <summary>
	/// Grants one coupon reward by type. Every successful branch must then either start
	/// CouponStateFromServer ("Single") or write the "USED_" flag. Only the currency and ItemBox
	/// branches also call SaveData. An unknown type grants nothing and only refreshes the charge
	/// display.
	/// </summary>
	private void CouponReward(string _type, string _cashReward, string _desc)
	{
		GameObject inAppObject = GameObject.Find("InAppItemController");
		csInAppItemController inAppController = inAppObject.GetComponent<csInAppItemController>();
		Debug.Log("Coupon ===  " + _type + "---" + _cashReward + "---" + _desc);
		if (_type == "Gem")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", _cashReward, false);
			this.mCouponMsgPopupObj.SetActive(true);
			this.mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
			if (this.mCouponType == "Single")
			{
				base.StartCoroutine("CouponStateFromServer");
			}
			else
			{
				csPlayerSecure.GetInstance().SetString("USED_" + this.mCouponNumber, "Y");
			}
			csDataReadWriteManager.GetInstance().SaveData(true, false, false);
		}
		else if (_type == "RainBow")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentRainBow", _cashReward, false);
			this.mCouponMsgPopupObj.SetActive(true);
			this.mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
			if (this.mCouponType == "Single")
			{
				base.StartCoroutine("CouponStateFromServer");
			}
			else
			{
				csPlayerSecure.GetInstance().SetString("USED_" + this.mCouponNumber, "Y");
			}
			csDataReadWriteManager.GetInstance().SaveData(true, false, false);
		}
		else if (_type == "Honor")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", _cashReward, false);
			this.mCouponMsgPopupObj.SetActive(true);
			this.mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
			if (this.mCouponType == "Single")
			{
				base.StartCoroutine("CouponStateFromServer");
			}
			else
			{
				csPlayerSecure.GetInstance().SetString("USED_" + this.mCouponNumber, "Y");
			}
			csDataReadWriteManager.GetInstance().SaveData(true, false, false);
		}
		else if (_type == "Gold")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", _cashReward, false);
			this.mCouponMsgPopupObj.SetActive(true);
			this.mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
			if (this.mCouponType == "Single")
			{
				base.StartCoroutine("CouponStateFromServer");
			}
			else
			{
				csPlayerSecure.GetInstance().SetString("USED_" + this.mCouponNumber, "Y");
			}
			csDataReadWriteManager.GetInstance().SaveData(true, false, false);
		}
		else if (_type == "Month")
		{
			inAppController.Listener("salarywarrior_package_month", null, null);
			if (this.mCouponType == "Single")
			{
				base.StartCoroutine("CouponStateFromServer");
			}
			else
			{
				csPlayerSecure.GetInstance().SetString("USED_" + this.mCouponNumber, "Y");
			}
		}
		else if (_type == "Starting")
		{
			string slotType = string.Empty;
			// The add-box slots are tried only when this incentive is "Y". An empty slot count
			// there defaults to 1. The hero item slot count below has no default, so it must parse
			// as a number after "Count_" is stripped, or int.Parse throws.
			string incentiveState = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
			if (incentiveState == "Y")
			{
				string addBoxSlotText = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
				addBoxSlotText = addBoxSlotText.Replace("Count_", string.Empty);
				if (addBoxSlotText == string.Empty)
				{
					addBoxSlotText = "1";
				}
				int addBoxSlotCount = int.Parse(addBoxSlotText);
				int addBoxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
				// Requires at least three free slots: the slot count must exceed the count used
				// plus 2. Example: 10 slots with 7 used passes, 10 slots with 8 used does not.
				if (addBoxSlotCount > addBoxCount + 2)
				{
					slotType = "AddBox";
				}
			}
			if (slotType == string.Empty)
			{
				string itemSlotText = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
				itemSlotText = itemSlotText.Replace("Count_", string.Empty);
				int itemSlotCount = int.Parse(itemSlotText);
				int boxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
				int itemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
				if (itemSlotCount > boxCount + itemCount + 2)
				{
					slotType = "Box";
				}
			}
			if (slotType != string.Empty)
			{
				inAppController.Listener("salarywarrior_package_starting", null, null);
				if (this.mCouponType == "Single")
				{
					base.StartCoroutine("CouponStateFromServer");
				}
				else
				{
					csPlayerSecure.GetInstance().SetString("USED_" + this.mCouponNumber, "Y");
				}
			}
			else
			{
				this.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
			}
		}
		else if (_type == "Legend")
		{
			string slotType = string.Empty;
			string incentiveState = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
			if (incentiveState == "Y")
			{
				string addBoxSlotText = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
				addBoxSlotText = addBoxSlotText.Replace("Count_", string.Empty);
				if (addBoxSlotText == string.Empty)
				{
					addBoxSlotText = "1";
				}
				int addBoxSlotCount = int.Parse(addBoxSlotText);
				int addBoxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
				// Legend needs one more free slot than Starting: at least four.
				if (addBoxSlotCount > addBoxCount + 3)
				{
					slotType = "AddBox";
				}
			}
			if (slotType == string.Empty)
			{
				string itemSlotText = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
				itemSlotText = itemSlotText.Replace("Count_", string.Empty);
				int itemSlotCount = int.Parse(itemSlotText);
				int boxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
				int itemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
				if (itemSlotCount > boxCount + itemCount + 3)
				{
					slotType = "Box";
				}
			}
			if (slotType != string.Empty)
			{
				inAppController.Listener("salarywarrior_package_legend", null, null);
				if (this.mCouponType == "Single")
				{
					base.StartCoroutine("CouponStateFromServer");
				}
				else
				{
					csPlayerSecure.GetInstance().SetString("USED_" + this.mCouponNumber, "Y");
				}
			}
			else
			{
				this.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
			}
		}
		else if (_type == "Class_S_Package")
		{
			inAppController.Listener("salarywarrior_package_rank_s_Coupon", null, null);
			if (this.mCouponType == "Single")
			{
				base.StartCoroutine("CouponStateFromServer");
			}
			else
			{
				csPlayerSecure.GetInstance().SetString("USED_" + this.mCouponNumber, "Y");
			}
		}
		else if (_type == "Class_SS_Package")
		{
			inAppController.Listener("salarywarrior_package_rank_ss_Coupon", null, null);
			if (this.mCouponType == "Single")
			{
				base.StartCoroutine("CouponStateFromServer");
			}
			else
			{
				csPlayerSecure.GetInstance().SetString("USED_" + this.mCouponNumber, "Y");
			}
		}
		else if (_type == "Class_SS_Random")
		{
			inAppController.Listener("Class_SS_Random", null, null);
			if (this.mCouponType == "Single")
			{
				base.StartCoroutine("CouponStateFromServer");
			}
			else
			{
				csPlayerSecure.GetInstance().SetString("USED_" + this.mCouponNumber, "Y");
			}
		}
		else if (_type == "Class_S_Random")
		{
			inAppController.Listener("Class_S_Random", null, null);
			if (this.mCouponType == "Single")
			{
				base.StartCoroutine("CouponStateFromServer");
			}
			else
			{
				csPlayerSecure.GetInstance().SetString("USED_" + this.mCouponNumber, "Y");
			}
		}
		else if (_type == "Honor_Package")
		{
			inAppController.Listener("salarywarrior_package_honor", null, null);
			if (this.mCouponType == "Single")
			{
				base.StartCoroutine("CouponStateFromServer");
			}
			else
			{
				csPlayerSecure.GetInstance().SetString("USED_" + this.mCouponNumber, "Y");
			}
		}
		else if (_type == "Devil_Package")
		{
			inAppController.Listener("salarywarrior_package_devilbox", null, null);
			if (this.mCouponType == "Single")
			{
				base.StartCoroutine("CouponStateFromServer");
			}
			else
			{
				csPlayerSecure.GetInstance().SetString("USED_" + this.mCouponNumber, "Y");
			}
		}
		else if (_type == "Hero")
		{
			this.mCouponMsgPopupObj.SetActive(true);
			string heroKey = _desc;
			bool inHouse = false;
			bool inHousePopup = false;
			int heroCount = csPlayerInfoManager.GetInstance().GetHeroCount();
			string slotOpenState = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + heroCount.ToString());
			// The hero is looked up in order: the main list, then the house, then the house popup.
			// The first hit decides which info getter is used below.
			int heroIndex = csPlayerInfoManager.GetInstance().HaveHeroState(heroKey);
			if (heroIndex == -1)
			{
				heroIndex = csPlayerInfoManager.GetInstance().HouseHaveHeroState(heroKey);
				if (heroIndex != -1)
				{
					inHouse = true;
				}
				else
				{
					heroIndex = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState(heroKey);
					if (heroIndex != -1)
					{
						inHousePopup = true;
					}
				}
			}
			// Below 12 heroes, the slot at index heroCount must already be open before any hero
			// coupon applies. At 12 or more, only heroes already owned can take a copy; new ones
			// are refused.
			if (heroCount < 12)
			{
				if (slotOpenState == "Y")
				{
					if (heroIndex == -1)
					{
						inAppController.HeroGet(heroKey);
						this.mCouponMsgPopupObj.SetActive(true);
						this.mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
						if (this.mCouponType == "Single")
						{
							base.StartCoroutine("CouponStateFromServer");
						}
						else
						{
							csPlayerSecure.GetInstance().SetString("USED_" + this.mCouponNumber, "Y");
						}
					}
					else
					{
						int ownedCount = 0;
						int upgradeCount = 0;
						if (inHouse)
						{
							ownedCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(heroIndex, "HeroCount"));
							upgradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(heroIndex, "HeroUpGradeCount"));
						}
						else if (inHousePopup)
						{
							ownedCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(heroIndex, "HeroCount"));
							upgradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(heroIndex, "HeroUpGradeCount"));
						}
						else
						{
							ownedCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(heroIndex, "HeroCount"));
							upgradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(heroIndex, "HeroUpGradeCount"));
						}
						int gradeMax = int.Parse(csPlayerInfoManager.GetInstance().GetXmlData("Hero", heroKey, "GradeMax"));
						Dictionary<string, string> heroData = csPlayerInfoManager.GetInstance().GetXmlData("Hero", heroKey);
						int requiredCount = 0;
						// Sums the copies still needed to reach GradeMax from the current upgrade
						// level. Levels below 9 need level+1 copies. From level 9 on, HONOR heroes
						// need 9+(level-8)*5 and others need 10. Example: upgrade 7, GradeMax 11
						// gives 8+9+10+10 = 37, or 8+9+14+19 = 50 for HONOR.
						for (int i = upgradeCount; i < gradeMax; i++)
						{
							if (i < 9)
							{
								requiredCount += i + 1;
							}
							else if (heroData["BuyPriceType"] == "HONOR")
							{
								requiredCount += 9 + (i - 8) * 5;
							}
							else
							{
								requiredCount += 10;
							}
						}
						// An owned hero is granted another copy only while its copies fall short
						// of that total. Otherwise the reward is refused with Text_1_132.
						if (requiredCount > ownedCount)
						{
							inAppController.HeroGet(heroKey);
							this.mCouponMsgPopupObj.SetActive(true);
							this.mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
							if (this.mCouponType == "Single")
							{
								base.StartCoroutine("CouponStateFromServer");
							}
							else
							{
								csPlayerSecure.GetInstance().SetString("USED_" + this.mCouponNumber, "Y");
							}
						}
						else
						{
							this.mCouponMsgPopupObj.SetActive(true);
							this.mCouponMsgLabel.text = LO.UILabelString("Text_1_132");
						}
					}
				}
				else
				{
					this.mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"));
				}
			}
			else if (heroIndex != -1)
			{
				int ownedCount = 0;
				int upgradeCount = 0;
				if (inHouse)
				{
					ownedCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(heroIndex, "HeroCount"));
					upgradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(heroIndex, "HeroUpGradeCount"));
				}
				else if (inHousePopup)
				{
					ownedCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(heroIndex, "HeroCount"));
					upgradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(heroIndex, "HeroUpGradeCount"));
				}
				else
				{
					ownedCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(heroIndex, "HeroCount"));
					upgradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(heroIndex, "HeroUpGradeCount"));
				}
				int gradeMax = int.Parse(csPlayerInfoManager.GetInstance().GetXmlData("Hero", heroKey, "GradeMax"));
				Dictionary<string, string> heroData = csPlayerInfoManager.GetInstance().GetXmlData("Hero", heroKey);
				int requiredCount = 0;
				for (int j = upgradeCount; j < gradeMax; j++)
				{
					if (j < 9)
					{
						requiredCount += j + 1;
					}
					else if (heroData["BuyPriceType"] == "HONOR")
					{
						requiredCount += 9 + (j - 8) * 5;
					}
					else
					{
						requiredCount += 10;
					}
				}
				if (requiredCount > ownedCount)
				{
					inAppController.HeroGet(heroKey);
					this.mCouponMsgPopupObj.SetActive(true);
					this.mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
					if (this.mCouponType == "Single")
					{
						base.StartCoroutine("CouponStateFromServer");
					}
					else
					{
						csPlayerSecure.GetInstance().SetString("USED_" + this.mCouponNumber, "Y");
					}
				}
				else
				{
					this.mCouponMsgPopupObj.SetActive(true);
					this.mCouponMsgLabel.text = LO.UILabelString("Text_1_132");
				}
			}
			else
			{
				this.mCouponMsgPopupObj.SetActive(true);
				this.mCouponMsgLabel.text = LO.UILabelString("Text_1_132");
			}
		}
		else if (_type == "ItemBox")
		{
			this.mCouponMsgPopupObj.SetActive(true);
			int rewardCount = int.Parse(_cashReward);
			// Needs rewardCount free slots, because the check is slots > used + (rewardCount-1).
			// Example: a reward of 3 with 10 slots and 7 used passes.
			int extraSlots = rewardCount - 1;
			string slotType = string.Empty;
			string incentiveState = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
			if (incentiveState == "Y")
			{
				string addBoxSlotText = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
				addBoxSlotText = addBoxSlotText.Replace("Count_", string.Empty);
				if (addBoxSlotText == string.Empty)
				{
					addBoxSlotText = "1";
				}
				int addBoxSlotCount = int.Parse(addBoxSlotText);
				int addBoxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
				if (addBoxSlotCount > addBoxCount + extraSlots)
				{
					slotType = "AddBox";
				}
			}
			if (slotType == string.Empty)
			{
				string itemSlotText = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
				itemSlotText = itemSlotText.Replace("Count_", string.Empty);
				int itemSlotCount = int.Parse(itemSlotText);
				int boxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
				int itemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
				if (itemSlotCount > boxCount + itemCount + extraSlots)
				{
					slotType = "Box";
				}
			}
			if (slotType != string.Empty)
			{
				for (int k = 0; k < rewardCount; k++)
				{
					string boxGrade = _desc;
					// SS maps to box level 7 and W to 8. Any other grade is passed with level 0.
					int boxLevel = 0;
					if (boxGrade == "SS")
					{
						boxLevel = 7;
					}
					else if (boxGrade == "W")
					{
						boxLevel = 8;
					}
					this.mMainController.BoxGet(null, boxGrade, boxLevel, "EVENT", true);
				}
				this.mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
				if (this.mCouponType == "Single")
				{
					base.StartCoroutine("CouponStateFromServer");
				}
				else
				{
					csPlayerSecure.GetInstance().SetString("USED_" + this.mCouponNumber, "Y");
				}
				csDataReadWriteManager.GetInstance().SaveData(true, false, false);
			}
			else
			{
				this.mCouponMsgPopupObj.SetActive(true);
				this.mCouponMsgLabel.text = LO.UILabelString("Text_1_122");
			}
		}
		else if (_type == "Item")
		{
			this.mCouponMsgPopupObj.SetActive(true);
			string slotType = string.Empty;
			string incentiveState = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
			if (incentiveState == "Y")
			{
				string addBoxSlotText = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
				addBoxSlotText = addBoxSlotText.Replace("Count_", string.Empty);
				if (addBoxSlotText == string.Empty)
				{
					addBoxSlotText = "1";
				}
				int addBoxSlotCount = int.Parse(addBoxSlotText);
				int addBoxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
				// A single item needs only one free slot.
				if (addBoxSlotCount > addBoxCount)
				{
					slotType = "AddBox";
				}
			}
			if (slotType == string.Empty)
			{
				string itemSlotText = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
				itemSlotText = itemSlotText.Replace("Count_", string.Empty);
				int itemSlotCount = int.Parse(itemSlotText);
				int boxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
				int itemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
				if (itemSlotCount > boxCount + itemCount)
				{
					slotType = "Box";
				}
			}
			if (slotType != string.Empty)
			{
				string itemKey = _desc;
				Dictionary<string, string> itemInfo = new Dictionary<string, string>();
				itemInfo.Add("Key", itemKey);
				itemInfo.Add("Level", "1");
				itemInfo.Add("ItemLockState", "UnLock");
				csGameInfoController.GetInstance().AddItemInfo("Item", itemInfo, false);
				// The item list is refreshed only when the item button controller exists.
				// Otherwise the item is still stored and shown later.
				if (this.mMainController.mItemButtonController != null)
				{
					this.mMainController.mItemButtonController.RefreshList();
				}
				this.mCouponMsgPopupObj.SetActive(true);
				this.mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
				if (this.mCouponType == "Single")
				{
					base.StartCoroutine("CouponStateFromServer");
				}
				else
				{
					csPlayerSecure.GetInstance().SetString("USED_" + this.mCouponNumber, "Y");
				}
			}
			else
			{
				this.mCouponMsgPopupObj.SetActive(true);
				this.mCouponMsgLabel.text = LO.UILabelString("Text_1_122");
			}
		}
		else if (_type == "AutoBoxOpen")
		{
			// Unlike "AutoBoxOpen_Coupon", this type also counts as an in-app purchase and adds
			// 100 gems.
			csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "100", false);
			csPlayerSecure.GetInstance().SetString("EventSlot_12", "Y");
			csPlayerSecure.GetInstance().SetString("BoxAutoOpenState", "Y");
			this.mMainController.RefreshCharge();
			this.mMainController.AutoBoxOpenStart();
			// The event list is refreshed only if the shop popup is currently open.
			if (this.mMainController.mPopupController.mShopController != null)
			{
				this.mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
			}
			this.mCouponMsgPopupObj.SetActive(true);
			this.mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
			if (this.mCouponType == "Single")
			{
				base.StartCoroutine("CouponStateFromServer");
			}
			else
			{
				csPlayerSecure.GetInstance().SetString("USED_" + this.mCouponNumber, "Y");
			}
		}
		else if (_type == "AutoBoxOpen_Coupon")
		{
			csPlayerSecure.GetInstance().SetString("EventSlot_12", "Y");
			csPlayerSecure.GetInstance().SetString("BoxAutoOpenState", "Y");
			this.mMainController.RefreshCharge();
			this.mMainController.AutoBoxOpenStart();
			if (this.mMainController.mPopupController.mShopController != null)
			{
				this.mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
			}
			this.mCouponMsgPopupObj.SetActive(true);
			this.mCouponMsgLabel.text = LO.UILabelString("Text_1_155");
		}
		// Runs for every type, including unknown ones. After this, only "AutoBoxOpen_Coupon" goes
		// on to record its use, because its branch above does not.
		this.mMainController.RefreshCharge();
		if (_type != "AutoBoxOpen_Coupon")
		{
			return;
		}
		if (this.mCouponType == "Single")
		{
			base.StartCoroutine("CouponStateFromServer");
		}
		else
		{
			csPlayerSecure.GetInstance().SetString("USED_" + this.mCouponNumber, "Y");
		}
	}

	/// <summary>
	/// Reads mCouponNumber when started, so the number must still be set at that point. It is
	/// cleared only after the server replies.
	/// </summary>
	public IEnumerator CouponStateFromServer()
	{
		WWWForm form = new WWWForm();
		form.AddField("coupon_number", this.mCouponNumber);
		WWW www = new WWW("http://gamedb1.game-server.example/project/salaryhero/ChangeCoupon.php", form);
		yield return www;
		this.mCouponNumber = string.Empty;
	}

	public void ButtonActionRankPopup()
	{
		if (this.CheckNetwork())
		{
			string nickName = csPlayerSecure.GetInstance().GetString("UserNickName");
			// An empty nickname, "-" or "NoName" counts as unset. The nickname panel opens only if
			// a user code exists; without one, the rank panel opens directly.
			if (nickName == string.Empty)
			{
				string userCode = csStringUtill.GetUniqueKeyCloud();
				if (userCode != string.Empty)
				{
					GameObject nickNamePanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel", string.Empty);
					nickNamePanel.transform.parent = this.mMainController.mAnchor_Center;
					nickNamePanel.transform.localScale = new Vector3(1f, 1f, 1f);
					nickNamePanel.transform.localPosition = Vector3.zero;
					nickNamePanel.GetComponent<csNickNameCreateController>().mMainController = this.mMainController;
					nickNamePanel.GetComponent<csNickNameCreateController>().mPopupSate = true;
				}
				else
				{
					GameObject rankPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankPanel", string.Empty);
					rankPanel.transform.parent = this.mMainController.mAnchor_Center;
					rankPanel.transform.localScale = new Vector3(1f, 1f, 1f);
					rankPanel.transform.localPosition = Vector3.zero;
					this.mMainController.mPopupController.mRankPopupController = rankPanel.GetComponent<csRankPopupController>();
					rankPanel.GetComponent<csRankPopupController>().ShowRankPopup("M");
				}
			}
			else if (nickName == "-" || nickName == "NoName")
			{
				string userCode = csStringUtill.GetUniqueKeyCloud();
				if (userCode != string.Empty)
				{
					GameObject nickNamePanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel", string.Empty);
					nickNamePanel.transform.parent = this.mMainController.mAnchor_Center;
					nickNamePanel.transform.localScale = new Vector3(1f, 1f, 1f);
					nickNamePanel.transform.localPosition = Vector3.zero;
					nickNamePanel.GetComponent<csNickNameCreateController>().mMainController = this.mMainController;
					nickNamePanel.GetComponent<csNickNameCreateController>().mPopupSate = true;
				}
				else
				{
					GameObject rankPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankPanel", string.Empty);
					rankPanel.transform.parent = this.mMainController.mAnchor_Center;
					rankPanel.transform.localScale = new Vector3(1f, 1f, 1f);
					rankPanel.transform.localPosition = Vector3.zero;
					this.mMainController.mPopupController.mRankPopupController = rankPanel.GetComponent<csRankPopupController>();
					rankPanel.GetComponent<csRankPopupController>().ShowRankPopup("M");
				}
			}
			else
			{
				GameObject rankPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankPanel", string.Empty);
				rankPanel.transform.parent = this.mMainController.mAnchor_Center;
				rankPanel.transform.localScale = new Vector3(1f, 1f, 1f);
				rankPanel.transform.localPosition = Vector3.zero;
				this.mMainController.mPopupController.mRankPopupController = rankPanel.GetComponent<csRankPopupController>();
				rankPanel.GetComponent<csRankPopupController>().ShowRankPopup("M");
			}
		}
		else
		{
			this.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
		}
	}

	private bool CheckNetwork()
	{
		// Only LAN or carrier reachability counts as online. NotReachable and any other value
		// return false.
		switch (Application.internetReachability)
		{
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			return true;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			return true;
		}
		return false;
	}
}
