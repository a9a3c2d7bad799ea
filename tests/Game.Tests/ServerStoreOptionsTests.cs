// Jobs through the server stand-in, the billing stand-in and the options: mail box, ranking and rank
// rewards, nickname, cash shop, offerwalls and ads, options and coupons, cloud save and load, exit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class ServerStoreOptionsTests
{
	static csPlayerSecure Save => csPlayerSecure.GetInstance();
	static string Count(string _key) => csCashItemInfoManager.GetInstance().GetItemCount(_key);
	/// <summary>
	/// Counts are decimal strings, and int.Parse throws on anything else.
	/// </summary>
	static string Plus(string _count, int _add) => (int.Parse(_count) + _add).ToString();

	// Frames, with real time between them for the server's answers.
	internal static bool Wait(Func<bool> _done) { for (int i = 0; i < 3000 && !_done(); i++) { EngineHost.Step(); System.Threading.Thread.Sleep(1); } return _done(); }

	// Sets one part of the server's data file (the parts added by hand: mails, coupons, target mails, ranks...).
	internal static void Data(GameWorld _w, string _key, string _json)
	{
		// A half-written file fails to parse. It is retried 20 times, 20 ms apart, and the 21st
		// failure escapes.
		for (int i = 0; ; i++)	// the server may be writing it
			try
			{
				// A missing file starts as an empty object; each call replaces the whole value
				// under _key.
				JsonObject d = File.Exists(_w.ServerDataFile) ? JsonNode.Parse(File.ReadAllText(_w.ServerDataFile)).AsObject() : new JsonObject();
				d[_key] = JsonNode.Parse(_json);
				File.WriteAllText(_w.ServerDataFile, d.ToJsonString());
				return;
			}
			catch (System.Text.Json.JsonException) when (i < 20) { System.Threading.Thread.Sleep(20); }
	}

	// A returning player at home: a first run (intro → story) writes the data, the tutorial's end flag is set
	// (csTutorialController.cs:397) and the intro's start then loads SceneHouse. _between runs before the second intro.
	static csMainGameController House(GameWorld _w, Action _between = null)
	{
		_w.Boot();
		Assert.True(Wait(() => Save.GetString("OpenHeroButtonSlot_0") == "Y"));	// the new player's heroes (csIntroController.cs:240)
		// The first start goes to the story, which writes the new player's data; the tutorial flag
		// then sends the second start home.
		Assert.True(Start("SceneStory"));
		Save.SetString("TutorialSate", "Y");
		// This runs before the intro reloads, so server data changed here is what the intro's
		// checks see.
		_between?.Invoke();
		UnityEngine.SceneManagement.SceneManager.LoadScene("SceneIntro");
		Assert.True(Start("SceneHouse"));
		EngineHost.RunSeconds(1);
		GameWorld.Tap("csSystemMessageController", "Listener", "MessageOff");	// the message clip's end: hidden until shown
		return GameWorld.Find<csMainGameController>();
	}

	// Taps the intro's start until it loads that scene (once the server chain lets it play).
	static bool Start(string _scene) => Wait(() => EngineHost.ActiveScene == _scene || GameWorld.Tap("Intro", "ButtonActionStart") && EngineHost.ActiveScene == _scene);

	/// <summary>
	/// The message is hidden after reading, so the next wait sees a new one.
	/// </summary>
	static string Message() { string m = GameWorld.Find<csSystemMessageController>().mMessageLabel.text; GameWorld.Tap("csSystemMessageController", "Listener", "MessageOff"); return m; }

	static void Click(csEventReceiver _to, string _result) => _to.Listener("ButtonActionListener", new Dictionary<string, string> { { "RESULT", _result } });

	[Fact]
	public void MailBox_LoadsOwnMails_ReadsClaimsOnce_Deletes()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		Data(w, "mails", "[{\"pid\":11,\"title\":\"Gift\",\"message\":\"Gems\",\"item\":\"Gem\",\"count\":\"50\"}," +
			"{\"pid\":12,\"title\":\"Pack\",\"message\":\"Month\",\"item\":\"Month\",\"count\":\"1\"}," +
			"{\"pid\":13,\"title\":\"테스트\",\"message\":\"x\",\"item\":\"Gem\",\"count\":\"9\"}," +
			"{\"pid\":14,\"uid\":\"someone-else\",\"title\":\"Not yours\",\"message\":\"x\",\"item\":\"Gem\",\"count\":\"9\"}]");
		main.ButtonActionMailBox();
		csMailPopupController box = main.mPopupController.mMailController;
		Assert.True(Wait(() => box.mMailDataContailner.Count > 0));
		Assert.Equal("1 / 1", box.mListLabel.text);		// the test mail and another user's are not listed
		Assert.False(box.mListObj[2].activeSelf);
		// Mail 12 is newer than 11, so it is listed first.
		csMailList pack = box.mListObj[0].GetComponent<csMailList>(), gift = box.mListObj[1].GetComponent<csMailList>();	// newest first
		Assert.Equal("[FBCA4FFF]Gift", gift.mMailTitleLabel.text);

		string gem = Count("CurrentGem");
		gift.ButtonActilRead();
		box.ButtonActionGetItem();
		box.mGetPopup.ButtonActionOk();
		// The title's colour prefix changes once a mail is claimed.
		Assert.Equal("[FFFFFF7D]Gift", gift.mMailTitleLabel.text);	// claimed
		gift.ButtonActilRead();
		box.ButtonActionGetItem();	// a claimed mail gives nothing more
		Assert.Equal(Plus(gem, 50), Count("CurrentGem"));
		pack.ButtonActilRead();
		box.ButtonActionGetItem();	// a package, through the in-app item controller
		Assert.Equal("Y", Save.GetString("GemMonthState"));
		// The package adds 200 gems on top of the 50, and sets the monthly flag.
		Assert.Equal(Plus(gem, 250), Count("CurrentGem"));

		box.ButtonAcionDeleteMail();
		Assert.Equal("0 / 0", box.mListLabel.text);
		// Splitting gives one more part than there are matches, so 2 means both mails are marked
		// deleted.
		Assert.Equal(2, Save.GetString("UserLocalMailReadState").Split("\"STATE\":\"DELETE\"").Length - 1);
	}

	[Fact]
	public void MailBox_HeroCardForAFullRostersMaxedHeroPaysItsPriceOnce()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		csPlayerInfoManager heroes = csPlayerInfoManager.GetInstance();
		string key = heroes.GetHeroInfo(0, "Key");
		// A maxed hero in a full roster of 12 turns the card into the hero's BuyPrice, paid in
		// gems when the type is "ZEM" and in honor otherwise.
		heroes.SetHeroInfo(0, "HeroUpGradeCount", heroes.GetXmlData("Hero", key, "GradeMax"));	// no copy needed any more
		while (heroes.GetHeroCount() < 12)
			heroes.AddHeroInfoDic(new Dictionary<string, string>(heroes.GetHeroInfo(0)));
		Data(w, "mails", "[{\"pid\":21,\"title\":\"Hero\",\"message\":\"card\",\"item\":\"Hero\",\"desc\":\"" + key + "\",\"count\":\"1\"}]");
		string type = heroes.GetXmlData("Hero", key, "BuyPriceType") == "ZEM" ? "CurrentGem" : "CurrentHonor";
		string before = Count(type);
		main.ButtonActionMailBox();
		csMailPopupController box = main.mPopupController.mMailController;
		Assert.True(Wait(() => box.mMailDataContailner.Count > 0));
		box.mListObj[0].GetComponent<csMailList>().ButtonActilRead();
		box.ButtonActionGetItem();
		Assert.Equal(Plus(before, int.Parse(heroes.GetXmlData("Hero", key, "BuyPrice"))), Count(type));
	}

	[Fact]
	public void Ranking_ShowsOwnRankAndTopFive_PastRanksArriveAsRewardMails()
	{
		using var w = new GameWorld(_server: true);
		Data(w, "rankEnd", "\"2099-01-10\"");
		// The end moves on and the past end equals the old one, so the intro sees a closed period
		// and sets RankEndState to "Y".
		var main = House(w, () => { Data(w, "rankEnd", "\"2099-01-17\""); Data(w, "pastRankEnd", "\"2099-01-10\""); });	// a period closed
		string uid = csStringUtill.GetUniqueKeyCloud();
		Save.SetString("UserNickName", "Hero11");
		Data(w, "nicks", "{\"other\":\"Rival\",\"" + uid + "\":\"Hero11\"}");
		// Floor 5 at 125 s shows as "02:05". The rival's floor 9 ranks above.
		Data(w, "results", "{\"M\":{\"other\":{\"floor\":9,\"time\":50},\"" + uid + "\":{\"floor\":5,\"time\":125}}}");
		Data(w, "pastRanks", "{\"M\":{\"" + uid + "\":{\"rank\":2,\"percentage\":\"50\"}},\"C\":{\"" + uid + "\":{\"rank\":30,\"percentage\":\"7.5\"}}}");
		Assert.Equal("Y", Save.GetString("RankEndState"));

		main.mPopupController.mEventPopupController.ButtonActionClose();	// the day's salary first
		Click(main, "OneDayReward");	// then, with a nickname, the rank reward
		var reward = GameWorld.Find<csRankRewardController>();
		Assert.True(Wait(() => reward.mDevilRankLabel.text != ""));
		// M fills the devil labels and C the heaven labels. "7.5" is shown as "7%", without its
		// fraction.
		Assert.Equal(new[] { "2", "50%", "200", "x4", "30", "7%", "100", "x2" }, new[] { reward.mDevilRankLabel.text, reward.mDevilInTopLabel.text,
			reward.mDevilGemLabel.text, reward.mDevilBoxLabel.text, reward.mHeavenRankLabel.text, reward.mHeavenInTopLabel.text, reward.mHeavenRainbowLabel.text, reward.mHeavenBoxLabel.text });
		string mails = Save.GetString("UserLocalMailReadState");
		foreach (string m in new[] { "\"item\":\"Gem\",\"desc\":\"C\",\"count\":\"200\"", "\"item\":\"ItemBox\",\"desc\":\"SS\",\"count\":\"4\"",
			"\"item\":\"RainBow\",\"desc\":\"C\",\"count\":\"100\"", "\"item\":\"ItemBox\",\"desc\":\"W\",\"count\":\"2\"" }) Assert.Contains(m, mails);
		// Flipping RankEndState back to "N" keeps the rewards from being sent twice.
		Assert.Equal("N", Save.GetString("RankEndState"));
		reward.ButtonActionClose();

		main.ButtonActionShowOptionPopup();
		main.mPopupController.mOptionPopupController.ButtonActionRankPopup();
		csRankPopupController rank = main.mPopupController.mRankPopupController;
		Assert.True(Wait(() => rank.mMyFloorLabel.text != "" && rank.mRankNickNameList[4].text != ""));
		Assert.Equal("5" + LO.UILabelString("Text_1_145") + " / 02:05", rank.mMyFloorLabel.text + " " + rank.mMyTimeLabel.text);
		Assert.Equal(new[] { "Rival", "Hero11", "-" }, new[] { rank.mRankNickNameList[0].text, rank.mRankNickNameList[1].text, rank.mRankNickNameList[2].text });
		// Second place gets the Rank2 sprite.
		Assert.Equal("Ui_Icon_Rank2", rank.mRankSprite[1].spriteName);
		rank.ButtonActionHeavenTap();	// no result there this period
		Assert.True(Wait(() => rank.mMyFloorLabel.text.StartsWith("-")));
		Assert.Equal("In Top - %", rank.mMyPerLabel.text);
	}

	[Fact]
	public void RankReward_WithoutAClosedPeriod_ShowsDashesAndSendsNoMail()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		var panel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankRewardPanel");
		var reward = panel.GetComponent<csRankRewardController>();
		reward.mMainController = main;
		reward.ShowRankReward();
		Assert.True(Wait(() => reward.mDevilRankLabel.text != ""));	// pastRank answers status -1
		Assert.Equal("-", reward.mHeavenRankLabel.text);
		Assert.Equal("x0", reward.mDevilBoxLabel.text);
		Assert.Equal("", Save.GetString("UserLocalMailReadState"));
	}

	[Fact]
	public void Nickname_TooShortRefused_CheckedBeforeCreate_FreeNameRegistered()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		main.ButtonActionShowOptionPopup();
		main.mPopupController.mOptionPopupController.ButtonActionRankPopup();	// no nickname yet: the nickname panel
		var nick = GameWorld.Find<csNickNameCreateController>();
		// A single character is refused with Text_1_442.
		nick.mNickNameLabel.text = "R";
		nick.ButtonActionNickNameIdentify();
		Assert.Equal("[FF5219FF]" + LO.UILabelString("Text_1_442"), nick.mNoticeLabel.text);
		nick.mNickNameLabel.text = "Hero11";
		// Creating before the name has been checked is refused.
		nick.ButtonActionNickNameCreate();
		Assert.Equal("[FF5219FF]중복확인을 해주세요.", nick.mNoticeLabel.text);
		nick.ButtonActionNickNameIdentify();
		// A green prefix means the name is free.
		Assert.True(Wait(() => nick.mNoticeLabel.text.StartsWith("[5DA210FF]")));
		nick.ButtonActionNickNameCreate();
		Assert.True(Wait(() => Save.GetString("UserNickName") == "Hero11"));
		// The match expects the spacing of the server's file.
		Assert.Contains("\"" + csStringUtill.GetUniqueKeyCloud() + "\": \"Hero11\"", File.ReadAllText(w.ServerDataFile));
	}

	[Fact]
	public void CashShop_ListsPrices_UnpaidGrantsNothing_PaidIsVerifiedThenGranted()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		main.ButtonActionShowShop();
		csShopController shop = main.mPopupController.mShopController;
		Assert.Equal("1.00", shop.mChargeController.mPriceLabel[3].text);
		shop.TapPakage();
		Assert.Equal("1.00", shop.mEventPopupController.mPriceLabel[0].text);
		string gem = Count("CurrentGem");
		// Without a paid answer, no gems, no package flag and no server record.
		Click(shop.mChargeController, "INAPP_5500");
		shop.mEventPopupController.ButtonActionSlot_3();
		EngineHost.RunSeconds(1);
		Assert.Equal(gem, Count("CurrentGem"));
		Assert.NotEqual("Y", Save.GetString("GemMonthState"));
		Assert.DoesNotContain("salarywarrior", File.ReadAllText(w.ServerDataFile));

		AndroidInAppPurchaseManager.TestAnswerPaid("salarywarrior_inapp_5500");	// paid, and verified (GameWorld.Dispose resets it)
		GameServerApp.TestVerifies = true;
		Click(shop.mChargeController, "INAPP_5500");
		// INAPP_5500 gives 50 gems and counts one purchase.
		Assert.True(Wait(() => Count("CurrentGem") == Plus(gem, 50)));
		Assert.Equal("1", Count("InAppCount"));
		AndroidInAppPurchaseManager.TestAnswerPaid("salarywarrior_package_month");
		shop.mEventPopupController.ButtonActionSlot_3();
		Assert.True(Wait(() => Save.GetString("GemMonthState") == "Y"));
		// The month package adds a further 200.
		Assert.Equal(Plus(gem, 250), Count("CurrentGem"));
		Assert.Contains("\"productId\": \"salarywarrior_package_month\"", File.ReadAllText(w.ServerDataFile));
	}

	[Fact]
	public void Purchase_MadeUpOrder_RefusedByVerification_GrantsNothing()
	{
		using var w = new GameWorld(_server: true);
		House(w);
		string gem = Count("CurrentGem");
		Assert.True(GameWorld.Tap("csSolrofenInAppManager", "CheckInappVerify", "packageName=local.app,productId=salarywarrior_inapp_5500,orderId=O-1,purchaseToken=T"));
		Assert.True(Wait(() => PlayerPrefs.GetString("InAppItemKey") == "O-1"));	// the refused branch keeps the order
		Assert.Equal(gem, Count("CurrentGem"));
		Assert.DoesNotContain("O-1", File.ReadAllText(w.ServerDataFile));
	}

	[Fact]
	public void Offerwalls_HaveNothing_UnityAdsNeverReady_HonorOfferGrantsWithoutAd()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		main.ButtonActionShowShop();
		string gem = Count("CurrentGem");
		// None of the three walls grants anything.
		foreach (string wall in new[] { "TNK", "POPCON", "TAPJOY" }) Click(main.mPopupController.mShopController.mChargeController, wall);
		EngineHost.RunSeconds(2);
		Assert.Equal(gem, Count("CurrentGem"));
		main.mPopupController.mShopController.ButtonActionExit();

		main.ButtonActionHonorPlus();
		var offer = main.mPopupController.mAddGetGoldPopup;
		// The "NoHave" tag means no ad is ready, and yes still grants honor.
		Assert.Equal("UnityAddHonorYes_NoHave", offer.mYesTag);
		offer.ButtonActionYes();
		// Honor falls between 50 and 300, inclusive.
		Assert.InRange(int.Parse(Count("CurrentHonor")), 50, 300);
		Assert.Equal("Count_2", Save.GetString("UnityAddHonorCount"));
	}

	[Fact]
	public void Options_TogglesAreKept_UserCodeShown()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		main.ButtonActionShowOptionPopup();
		csOptionPopupSetting opt = main.mPopupController.mOptionPopupController;
		// Setting "Y" first gives the toggle a known starting state.
		Save.SetString("BGM_AudioOption", "Y");
		opt.ButtonActionBgm();
		Assert.Equal(("N", 0f), (Save.GetString("BGM_AudioOption"), AudioController.GetCategoryVolume("BGM")));
		opt.ButtonActionBgm();
		Assert.Equal(("Y", 1f), (Save.GetString("BGM_AudioOption"), AudioController.GetCategoryVolume("Sound")));
		string damage = Save.GetString("DamageLabelState"), push = Save.GetString("BoxPushState");
		opt.ButtonActionDamageLabel();
		opt.ButtonActionBoxPush();
		// Each toggle flips whatever value was stored.
		Assert.Equal(damage == "Y" ? "N" : "Y", Save.GetString("DamageLabelState"));
		Assert.Equal(push == "Y" ? "N" : "Y", Save.GetString("BoxPushState"));
		Assert.Equal(opt.mDamageOnObj.activeSelf, Save.GetString("DamageLabelState") == "Y");
		opt.ButtonActionUserCodePopup();
		// Every "l" in the user code is wrapped in colour tags.
		Assert.Equal(csStringUtill.GetUniqueKeyCloud().Replace("l", "[5CD1E5]l[-]"), opt.mUserCodeLabel.text);
	}

	[Fact]
	public void Coupon_GrantedOnce_UnknownEmptyOrExpiredRefused_RestoreOnce()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		Data(w, "coupons", "[{\"number\":\"GEMS100\",\"type\":\"ALL\",\"rewardType\":\"Gem\",\"rewardValue\":\"100\"}," +
			"{\"number\":\"HONOR5\",\"type\":\"ONE\",\"rewardType\":\"Honor\",\"rewardValue\":\"5\"}," +
			"{\"number\":\"OLD\",\"type\":\"ALL\",\"rewardType\":\"Gem\",\"rewardValue\":\"1\",\"expires\":\"2000-01-01\"}," +
			"{\"number\":\"SWORD\",\"type\":\"ALL\",\"rewardType\":\"Item\",\"rewardDesc\":\"Item_Type_01\"}]");
		Data(w, "targetMails", "[{\"number\":\"R1\",\"type\":\"ONE\",\"rewardType\":\"Gem\",\"rewardValue\":\"30\",\"targetUser\":\"" + csStringUtill.GetUniqueKeyCloud() + "\"}]");
		main.ButtonActionShowOptionPopup();
		csOptionPopupSetting opt = main.mPopupController.mOptionPopupController;
		string Coupon(string _code)
		{
			opt.Listener("CouponEnter");
			opt.mInputLabel.text = _code;
			// Clearing the label lets the wait see the new message.
			opt.mCouponMsgLabel.text = "";
			opt.ButtonActionCouponSend();
			Assert.True(Wait(() => opt.mCouponMsgLabel.text != ""));
			return opt.mCouponMsgLabel.text;
		}
		string gem = Count("CurrentGem");
		Assert.Equal(LO.UILabelString("Text_1_155"), Coupon("GEMS100"));
		Assert.Equal(LO.UILabelString("Text_1_154"), Coupon("GEMS100"));	// "ALL": once per player
		Assert.Equal(Plus(gem, 100), Count("CurrentGem"));
		Assert.Equal(LO.UILabelString("Text_1_155"), Coupon("HONOR5"));
		// The test waits until the server has marked the single coupon used before reusing it.
		Assert.True(Wait(() => File.ReadAllText(w.ServerDataFile).Contains("\"used\": true")));
		Assert.Equal(LO.UILabelString("Text_1_154"), Coupon("HONOR5"));	// single: used up on the server
		Assert.Equal("5", Count("CurrentHonor"));
		Assert.Equal(LO.UILabelString("Text_1_346"), Coupon("NOSUCH"));
		Assert.Equal(LO.UILabelString("Text_1_346"), Coupon(""));
		Assert.Equal(LO.UILabelString("Text_1_347"), Coupon("OLD"));
		string slots = Save.GetString("OpenHeroItemButtonSlotCount");
		// With no free item slot, the item coupon is refused and stays usable; it works once the
		// slots are put back.
		Save.SetString("OpenHeroItemButtonSlotCount", "Count_0");
		Assert.Equal(LO.UILabelString("Text_1_122"), Coupon("SWORD"));	// no free slot: the coupon is kept
		Save.SetString("OpenHeroItemButtonSlotCount", slots);
		Assert.Equal(LO.UILabelString("Text_1_155"), Coupon("SWORD"));

		opt.mCouponMsgLabel.text = "";
		opt.ButtonactionRestored();
		// Restore adds the 30-gem target mail to the 100 already granted. A second restore gives
		// Text_1_338 and nothing more.
		Assert.True(Wait(() => Count("CurrentGem") == Plus(gem, 130)));
		opt.mCouponMsgLabel.text = "";
		opt.ButtonactionRestored();
		Assert.True(Wait(() => opt.mCouponMsgLabel.text == LO.UILabelString("Text_1_338")));
		Assert.Equal(Plus(gem, 130), Count("CurrentGem"));
	}

	[Fact]
	public void Cloud_SavedNowAndEveryFiveMinutes_LoadsIntoANewInstallAndReturnsToIntro()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentGem", "777");
		main.ButtonActionShowOptionPopup();
		main.mPopupController.mOptionPopupController.ButtonActionSaveData();
		// Each cloud save bumps the data version: 1 now, then 2 after the 300-second auto save.
		Assert.True(Wait(() => csStringUtill.GetCurrentUserDataVersion() == "1"));
		Assert.Equal("저장되었습니다.", Message());
		EngineHost.RunSeconds(300);
		Assert.True(Wait(() => csStringUtill.GetCurrentUserDataVersion() == "2"));

		// A new install: only the account's saved games are left.
		EngineHost.Reset();
		// With the local files gone, only the cloud save can restore the 777 gems.
		foreach (string f in Directory.GetFiles(Path.Combine(w.Dir, "persistent"))) File.Delete(f);
		Program.RegisterScenes();
		w.Boot();
		// LoadState becomes "Y" once the cloud data is loaded.
		Assert.True(Wait(() => Save.GetString("LoadState") == "Y"));
		Assert.Equal("SceneIntro", EngineHost.ActiveScene);
		Assert.Equal("777", Count("CurrentGem"));
		Assert.True(Start("SceneHouse"));
	}

	[Fact]
	public void CloudSave_Refused_AnotherDeviceQuits_NoUserCodeSays()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		csDataReadWriteManager data = csDataReadWriteManager.GetInstance();
		data.SaveData(true, false, false);
		Assert.True(Wait(() => csStringUtill.GetCurrentUserDataVersion() == "1"));
		// A local version behind the server's makes the save refused.
		csStringUtill.SetCurrentUserDataVersion("0");	// another device saved since
		EngineHost.RunSeconds(6);
		data.SaveData(true, false, false);
		// The refusal shows a popup tagged "PlayerOut", and the game quits by itself a few seconds
		// later.
		Assert.True(Wait(() => main.mMessagePopup.mButtonListner.mTag == "PlayerOut"));
		EngineHost.RunSeconds(6);
		Assert.True(EngineHost.Quitting);

		EngineHost.Quitting = false;
		// With no user code, saving shows a message instead.
		csStringUtill.SetUniqueKeyCloud("");
		EngineHost.RunSeconds(6);
		data.SaveData(true, false, false);
		Assert.True(Wait(() => GameWorld.Find<csSystemMessageController>().mMessageLabel.text == "사용자 코드가 없습니다."));
	}

	[Fact]
	public void BackKey_OpensExitDialog_NoResumesAutoSave_YesSavesAndQuits()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		main.mPopupController.mEventPopupController.ButtonActionClose();
		EngineHost.Step();
		// Escape opens the exit dialog in mSlotBuyPopup and stops the file auto save.
		Input.SetKeyDown(KeyCode.Escape);
		EngineHost.Step();
		csDataReadWriteManager data = csDataReadWriteManager.GetInstance();
		Assert.NotNull(main.mPopupController.mSlotBuyPopup);
		Assert.False(data.IsInvoking("AutoSaveFile"));
		Input.SetKeyDown(KeyCode.Escape);	// back again: the dialog's no
		EngineHost.RunSeconds(1);
		Assert.False(EngineHost.Quitting);
		Assert.True(data.IsInvoking("AutoSaveCloud"));
		// Unity's overloaded == sees the destroyed popup as null, which Assert.Null would not.
		Assert.True(main.mPopupController.mSlotBuyPopup == null);	// no closed it
		Input.SetKeyDown(KeyCode.Escape);
		EngineHost.Step();
		// Deleting the save file shows that yes writes it again before quitting.
		File.Delete(Path.Combine(w.Dir, "persistent", "user_data_solrofen.txt"));
		main.mPopupController.mSlotBuyPopup.mYesButton.ButtonAction();
		Assert.True(File.Exists(Path.Combine(w.Dir, "persistent", "user_data_solrofen.txt")));
		EngineHost.RunSeconds(1);
		Assert.True(EngineHost.Quitting);
	}
}
