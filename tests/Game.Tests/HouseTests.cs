// The house's jobs: hero shop, hero book, item slots and chests, item info, break and develop, safe,
// village and arbeit, mansion dispatch, black market, the house's start (event hero, salary), shop, incentive.
using System.Linq;
using UnityEngine;
using Xunit;

public class HouseTests
{
	/// <summary>
	/// The property is evaluated on every use rather than cached, so after EngineHost.Reset and a
	/// new Boot it reaches whatever instance GetInstance returns then.
	/// </summary>
	static csPlayerSecure Save => csPlayerSecure.GetInstance();
	static csCashItemInfoManager Cash => csCashItemInfoManager.GetInstance();

	// A returning player: the first run writes its data (intro → story), then the flag the tutorial's end writes
	// (csTutorialController.cs:397) is set, and the intro is started again → SceneHouse.
	static csMainGameController House(GameWorld _w)
	{
		_w.Boot();
		// The first run goes to the story scene, which is where first-run data is written.
		Assert.True(Start("SceneStory"));
		// Setting the tutorial flag by hand and reloading the intro makes the second start go to
		// SceneHouse.
		Save.SetString("TutorialSate", "Y");
		UnityEngine.SceneManagement.SceneManager.LoadScene("SceneIntro");
		Assert.True(Start("SceneHouse"));
		EngineHost.RunSeconds(1);
		// Ending the message clip leaves the label hidden, so Message() later reads only what a
		// tap produced.
		GameWorld.Tap("csSystemMessageController", "Listener", "MessageOff");	// the message clip's end: hidden until shown
		return GameWorld.Find<csMainGameController>();
	}

	// Frames in real time, for the server's answers.
	static bool Until(System.Func<bool> _done) { for (int i = 0; i < 2000 && !_done(); i++) System.Threading.Thread.Sleep(5); return _done(); }

	// Once the intro's server chain let it play (and its first-run data is written), taps start.
	static bool Start(string _scene)
	{
		// Until sleeps 5 ms per try for at most 2000 tries, roughly ten seconds of wall time, and
		// returns the final check. The ?. gives null while the intro controller is missing, so ==
		// true stays false until it exists and has been cleared to play.
		Until(() => { EngineHost.Step(); return GameWorld.Find<csIntroController>()?.mPlay == true; });
		EngineHost.RunSeconds(1);
		GameWorld.Tap("Intro", "ButtonActionStart");
		// The method returns whether the requested scene became active within Until's bound.
		return Until(() => { EngineHost.Step(); return EngineHost.ActiveScene == _scene; });
	}

	static string Count(string _key) => Cash.GetItemCount(_key);
	/// <summary>
	/// Reads the system message and then ends its clip. That way, a later call cannot return a
	/// stale message.
	/// </summary>
	static string Message() { string m = GameWorld.Find<csSystemMessageController>().mMessageLabel.text; GameWorld.Tap("csSystemMessageController", "Listener", "MessageOff"); return m; }
	// The newest confirm popup's yes button.
	static void Yes()
	{
		// The confirm popup is found by its clone name, taking the last active one. The frame
		// after the press lets the purchase it triggers run.
		EngineHost.AllObjects.Last(g => g.activeInHierarchy && g.name == "SlotExtendPanel(Clone)").GetComponent<csSlotBuyPopup>().mYesButton.ButtonAction();
		EngineHost.Step();
	}

	[Fact]
	public void BuyHero_RefusesShortHonor_BuysWithEnough_ResetsForGems()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		main.ShowHeroBuyPopup();
		EngineHost.Step();
		// The slot holds "Index_N", which becomes a two-digit hero key. For example, "Index_7"
		// gives "Hero_07".
		string key = "Hero_" + int.Parse(Save.GetString("HeroBuySlotHero_1").Replace("Index_", "")).ToString("00");
		int price = int.Parse(csPlayerInfoManager.GetInstance().GetXmlData("Hero", key, "BuyPrice"));
		var heroes = csPlayerInfoManager.GetInstance();
		int cost = heroes.HaveHeroState(key) == -1 ? price : price / 2;	// an owned hero's card costs half
		// One honor short of the price must be refused with message Text_1_128, and the honor is
		// left untouched.
		Cash.SetItemCount("CurrentHonor", (cost - 1).ToString());
		GameWorld.Tap("csHeroBuyController", "Listener", "ButtonActionListener", "RESULT=1");
		Yes();
		Assert.Equal(LO.UILabelString("Text_1_128"), Message());
		Assert.Equal((cost - 1).ToString(), Count("CurrentHonor"));
		// An exact amount must be accepted and leave 0.
		Cash.SetItemCount("CurrentHonor", cost.ToString());
		GameWorld.Tap("csHeroBuyController", "Listener", "ButtonActionListener", "RESULT=1");
		Yes();
		Assert.Equal("0", Count("CurrentHonor"));
		Assert.NotEqual(-1, heroes.HaveHeroState(key));
		// CharacterBuyIndex_1 marks the first shop slot as bought.
		Assert.Equal("Y", Save.GetString("CharacterBuyIndex_1"));
		Cash.SetItemCount("CurrentGem", "3");
		// The list reset costs 4 gems. At 3 it is refused with message Text_1_127.
		GameWorld.Tap("csHeroBuyController", "ButtonActionListReset");
		Assert.Equal(LO.UILabelString("Text_1_127"), Message());
		Cash.SetItemCount("CurrentGem", "4");
		GameWorld.Tap("csHeroBuyController", "ButtonActionListReset");
		Assert.Equal("0", Count("CurrentGem"));
		// A reset clears the bought mark back to N.
		Assert.Equal("N", Save.GetString("CharacterBuyIndex_1"));
		GameWorld.Tap("csHeroBuyController", "ButtonActionClose");
		// The exit clip's end is what destroys the panel. Without it, Open would still find the
		// panel.
		GameWorld.Tap("HeroRecruitPanel(Clone)", "DestoryGameObject");	// the exit clip's end
		Assert.False(Open("HeroRecruitPanel"));
		Cash.SetItemCount("CurrentGem", "7");
		main.ShowHeroBuyPopup();	// a fresh panel with the current gems
		Assert.Equal("7", main.mPopupController.mHeroBuyController.mGemLabel.text);
	}

	/// <summary>
	/// Checks screen lines that start with "[open]" and end with the panel's clone name.
	/// </summary>
	static bool Open(string _panel) => Program.Screen().Any(l => l.StartsWith("[open]") && l.EndsWith(_panel + "(Clone)"));

	[Fact]
	public void ConfirmDialog_YesBuysARosterSlotAndCloses_NoCloses()
	{
		using var w = new GameWorld(_server: true);
		House(w);
		Cash.SetItemCount("CurrentGold", "3500");
		// The buttons are reached by path. mListButton_4 is the fifth slot.
		GameWorld.Tap("csHeroButtonController/mListButton_4", "ButtonActionSlotOpen");	// the 5th slot: 500 gold
		GameWorld.Tap("MainController/mAnchor_Center/SlotExtendPanel(Clone)/mYesButton", "ButtonAction");
		Assert.Equal("Count_5", Save.GetString("OpenHeroButtonSlotCount"));
		// 3500 − 500 = 3000.
		Assert.Equal("3000", Count("CurrentGold"));
		Assert.False(Open("SlotExtendPanel"));
		// The sixth slot is offered and declined, so the open count stays at Count_5.
		GameWorld.Tap("csHeroButtonController/mListButton_5", "ButtonActionSlotOpen");
		GameWorld.Tap("MainController/mAnchor_Center/SlotExtendPanel(Clone)/mNoButton", "ButtonAction");
		Assert.Equal("Count_5", Save.GetString("OpenHeroButtonSlotCount"));
		Assert.False(Open("SlotExtendPanel"));
	}

	[Fact]
	public void HeroBook_ClosesByItsButton_OpensAgainOnAnotherHero()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		var heroes = csPlayerInfoManager.GetInstance();
		main.ShowHeroInfo(1);
		GameWorld.Tap("csHeroInfoBookController", "ButtonActionClose");
		// The book's close button destroys the panel.
		Assert.False(Open("HeroBookPanel"));
		main.ShowHeroInfo(0);
		Assert.True(Open("HeroBookPanel"));
		// The expected text includes the label's leading markup before the hero's Name_kr from the
		// XML.
		Assert.Equal("[756154FF]" + heroes.GetXmlData("Hero", heroes.GetHeroInfo(0, "Key"), "Name_kr"), GameWorld.Find<csHeroInfoBookController>().mHeroNameLabel.text);
	}

	[Fact]
	public void HeroBook_StrengthenLockSell()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		var heroes = csPlayerInfoManager.GetInstance();
		int n = heroes.GetHeroCount();
		string key = heroes.GetHeroInfo(1, "Key");
		main.ShowHeroInfo(1);
		EngineHost.Step();
		// With no gold, strengthening is refused with message Text_1_121.
		Cash.SetItemCount("CurrentGold", "0");
		GameWorld.Tap("csHeroInfoBookController", "ButtonActionHeroStrong");
		Assert.Equal(LO.UILabelString("Text_1_121"), Message());
		// The price is read from the book's own label, so the test follows whatever the data sets.
		int price = int.Parse(GameWorld.Find<csHeroInfoBookController>().mHeroStrongGoldPriceLabel.text);
		Cash.SetItemCount("CurrentGold", price.ToString());
		// The test sets HeroCount to 1 before the paid attempt.
		heroes.SetHeroInfo(1, "HeroCount", "1");
		GameWorld.Tap("csHeroInfoBookController", "ButtonActionHeroStrong");
		// The strengthen goes through its ask popup's yes. It spends exactly the price and raises
		// HeroUpGradeCount to 1.
		GameWorld.Tap("csHeroInfoBookController", "ButtonActionHeroStrongAskYes");
		Assert.Equal("0", Count("CurrentGold"));
		Assert.Equal("1", heroes.GetHeroInfo(1, "HeroUpGradeCount"));
		// The lock button toggles: the first press locks and shows message Text_1_411, and the
		// second unlocks.
		GameWorld.Tap("csHeroInfoBookController", "ButtonActionLock");
		Assert.Equal(LO.UILabelString("Text_1_411"), Message());
		Assert.Equal("Lock", heroes.GetHeroInfo(1, "HeroLockState"));
		GameWorld.Tap("csHeroInfoBookController", "ButtonActionLock");
		Assert.Equal("UnLock", heroes.GetHeroInfo(1, "HeroLockState"));
		Cash.SetItemCount("CurrentHonor", "0");
		// Selling after the unlock pays the hero's SellPrice in honor and removes it from the
		// roster.
		GameWorld.Tap("csHeroInfoBookController", "ButtonActionSellPopupYes");
		Assert.Equal(heroes.GetXmlData("Hero", key, "SellPrice"), Count("CurrentHonor"));
		Assert.Equal(n - 1, heroes.GetHeroCount());
	}

	[Fact]
	public void ItemSlots_OpenForGems_BoxOpensForGems_ExtraSlotAfterIncentive12()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		var info = csGameInfoController.GetInstance();
		Cash.SetItemCount("CurrentGem", "4");
		// Four gems are one short of the fifth slot's price, so the request is refused with
		// message Text_1_127.
		main.mItemButtonController.mListButton[4].ButtonActionSlotOpen();	// 5 gems for the 5th slot
		Assert.Equal(LO.UILabelString("Text_1_127"), Message());
		Cash.SetItemCount("CurrentGem", "5");
		// The purchase completes through the slot's Listener with "ButtonActionYes".
		main.mItemButtonController.mListButton[4].Listener("ButtonActionYes");
		Assert.Equal("0", Count("CurrentGem"));
		Assert.Equal("Count_5", Save.GetString("OpenHeroItemButtonSlotCount"));
		// BoxGet with a null source, class "B", 1 and "Map" returns true when the box is stored.
		Assert.True(main.BoxGet(null, "B", 1, "Map"));
		// The box count is read after the new box is added, so opening it must bring the count
		// down by one.
		int boxes = int.Parse(info.GetItemCount("Box"));
		Cash.SetItemCount("CurrentGem", "2");	// a B box opens for 2 gems
		main.mItemButtonController.mListButton[0].ButtonActionGemOpen();
		Yes();
		Assert.Equal("0", Count("CurrentGem"));
		Assert.Contains(Program.Screen(), l => l.StartsWith("[open]") && l.Contains("ChestOpenPanel"));
		GameWorld.Tap("csChestOpenController", "ButtonActionBoxOpen");
		// The box is consumed when the opening clip ends, not when its button is pressed.
		GameWorld.Tap("csChestOpenController", "Listener", "BoxOpen");	// the opening clip's end
		Assert.Equal(boxes - 1, int.Parse(info.GetItemCount("Box")));
		Save.SetString("GetIncentiveState_12", "Y");	// the 12th incentive opens the extra box slot
		// With incentive 12 marked as taken, the next box goes to the extra slot, and AddBox reads
		// 1.
		Assert.True(main.BoxGet(null, "B", 1, "Map"));
		Assert.Equal("1", info.GetItemCount("AddBox"));
	}

	// An item of the slot list, as a chest gives it, and its info panel opened from its slot.
	static void NewItem(csMainGameController _main, string _key)
	{
		var info = csGameInfoController.GetInstance();
		// Level "1" matches a freshly dropped item, so the level-up costs below start at level 1.
		info.AddItemInfo("Item", new System.Collections.Generic.Dictionary<string, string> { ["Key"] = _key, ["Level"] = "1" });
		// RefreshList rebuilds the slot buttons so the new item has one.
		_main.mItemButtonController.RefreshList();
		// The item's button is taken at the index equal to the box count, so items sit after the
		// boxes in the list. With no boxes, the first item is button 0.
		_main.mItemButtonController.mListButton[int.Parse(info.GetItemCount("Box"))].ShowItemInfo();
	}

	[Fact]
	public void ItemInfo_LevelUpSellToSafe_BreakPaysGoldByClass()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		var info = csGameInfoController.GetInstance();
		NewItem(main, "Item_Type_01");	// class B: level-up 100 gold (+50 a level), sells for 10 honor
		// 99 gold is one short of the 100 needed, so the level stays 1.
		Cash.SetItemCount("CurrentGold", "99");
		GameWorld.Tap("csItemInfoController", "ButtonActionLevelUp");
		Assert.Equal(LO.UILabelString("Text_1_121"), Message());
		Assert.Equal("1", info.GetItemInfo("Item", 0, "Level"));
		Cash.SetItemCount("CurrentGold", "100");
		GameWorld.Tap("csItemInfoController", "ButtonActionLevelUp");
		Assert.Equal("2", info.GetItemInfo("Item", 0, "Level"));
		Assert.Equal("0", Count("CurrentGold"));
		Cash.SetItemCount("CurrentHonor", "0");
		GameWorld.Tap("csItemInfoController", "ButtonActionSell");
		Yes();
		Assert.Equal("10", Count("CurrentHonor"));
		// Selling removes the item from the list, leaving an Item count of 0.
		Assert.Equal("0", info.GetItemCount("Item"));

		NewItem(main, "Item_Type_01");
		GameWorld.Tap("csItemInfoController", "ButtonActionToHouse");	// into the safe (7 places a row)
		// Moving the item to the safe takes it out of the list and into HouseItem.
		Assert.Equal("1", info.GetItemCount("HouseItem"));
		Assert.Equal("0", info.GetItemCount("Item"));
		NewItem(main, "Item_Type_01");
		GameWorld.Tap("csItemInfoController", "ButtonActionBreak");
		GameWorld.Tap("csItemBreakController", "ButtonActionBreak");
		Yes();
		Assert.Equal("0", info.GetItemCount("Item"));
		// Gold was 0 after the level-up, so the range is exactly what the break paid.
		Assert.InRange(int.Parse(Count("CurrentGold")), 100, 599);	// B: 100-599 gold
	}

	[Fact]
	public void HouseStart_ShowsTheServersEventHero_PaysDailySalaryCapped()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		// The server names an event hero at every start (its default when its data holds none).
		Assert.Contains(Program.Screen(), l => l.Contains("EventHeroPopupPanel(Clone)/mHeroName") && l.Contains("mHeroName: " + csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_65", "Name_kr")));
		Cash.SetItemCount("CurrentGold", "0");
		GameWorld.Tap("csHeroEventPopupController", "ButtonActionClose");	// the event hero, then the day's salary
		// The day's salary is YearSalary / 365 in integer division: 700000 / 365 = 1917.
		Assert.Equal((700000 / 365).ToString(), Count("CurrentGold"));
		// OneDayRewardState marks the day's salary as paid.
		Assert.Equal("Y", Save.GetString("OneDayRewardState"));
		Cash.SetItemCount("CurrentGold", "0");
		Cash.SetItemCount("YearSalary", "2000000000");
		main.ShowOneDayReward();
		// 2000000000 / 365 is about 5.48 million, which is capped at 1500000.
		Assert.Equal("1500000", Count("CurrentGold"));
	}

	// The house builds no stage and no wanted hero: their controllers are not in its scene.
	[Fact]
	public void House_HoldsNoStageNorWantedController()
	{
		using var w = new GameWorld(_server: true);
		House(w);
		// Find returns null because no instance exists in this scene.
		Assert.Null(GameWorld.Find<csEnemyCreateController>());
		Assert.Null(GameWorld.Find<csWantedController>());
	}

	[Fact]
	public void Village_MoreHousesForGems()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		main.ButtonActionShowArbeit();
		EngineHost.Step();
		var village = GameWorld.Find<csVillageController>();
		Cash.SetItemCount("CurrentGem", "0");
		// With no gems, adding a house is refused with message Text_1_127.
		village.ButtonActionHouseCountPlus();
		Assert.Equal(LO.UILabelString("Text_1_127"), Message());
		Cash.SetItemCount("CurrentGem", "10000");
		village.ButtonActionHouseCountPlus();
		// After paying, the house limit becomes Count_3, and the gems drop below 10000.
		Assert.Equal("Count_3", Save.GetString("HouseMaxHeroCount"));
		Assert.True(int.Parse(Count("CurrentGem")) < 10000);
	}

	[Fact]
	public void BlackMarket_HonorForRainbowStones_ResetForTenGems()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		main.ButtonActionBlackMarket();
		EngineHost.Step();
		// The market's time label is checked to read from "01:" when the market opens.
		Assert.Contains(Program.Screen(), l => l.Contains("BlackMarketPanel") && l.Contains("mTimeLabel: 01:"));
		// The honor price is saved with a "Count_" prefix and is parsed here so the test can go
		// one under it.
		int honor = int.Parse(Save.GetString("Black_Honor_Count").Replace("Count_", ""));
		Cash.SetItemCount("CurrentHonor", (honor - 1).ToString());
		GameWorld.Tap("csBlackMarketController", "Listener", "ButtonActionListener", "RESULT=3");	// honor → rainbow stones
		Yes();
		Assert.Equal(LO.UILabelString("Text_1_128"), Message());
		Cash.SetItemCount("CurrentHonor", honor.ToString());
		Cash.SetItemCount("CurrentRainBow", "0");
		GameWorld.Tap("csBlackMarketController", "Listener", "ButtonActionListener", "RESULT=3");
		Yes();
		Assert.Equal("0", Count("CurrentHonor"));
		// The stones bought are honor / 3000 in integer division. For example, 6000 honor buys 2.
		Assert.Equal((honor / 3000).ToString(), Count("CurrentRainBow"));
		// BlackMarket_Slot_3 at "Y" marks that slot as sold.
		Assert.Equal("Y", Save.GetString("BlackMarket_Slot_3"));
		Cash.SetItemCount("CurrentGem", "10");
		GameWorld.Tap("csBlackMarketController", "ButtonActionReset");	// a new roll for 10 gems
		Assert.Equal("0", Count("CurrentGem"));
		// A reset rolls new goods, so slot 3 is no longer marked sold.
		Assert.NotEqual("Y", Save.GetString("BlackMarket_Slot_3"));
		GameWorld.Tap("csBlackMarketController", "ButtonActionClose");
		GameWorld.Tap("BlackMarketPanel(Clone)", "DestoryGameObject");	// the exit clip's end
		Assert.False(Open("BlackMarketPanel"));
	}

	[Fact]
	public void BlackMarket_HeroDealCostsItsPriceOnce()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		main.ButtonActionBlackMarket();
		EngineHost.Step();
		// Slot 0 is forced to a hero deal and marked unsold, so the purchase below takes the hero
		// path.
		Save.SetString("Black_Box_Type_0", "Hero");
		Save.SetString("BlackMarket_Slot_0", "N");
		Cash.SetItemCount("CurrentRainBow", "1000");
		GameWorld.Tap("csBlackMarketController", "Listener", "ButtonActionListener", "RESULT=0");
		Yes();
		Assert.NotEqual(-1, csPlayerInfoManager.GetInstance().HaveHeroState("Hero_72"));
		// 1000 − 800 = 200: the deal's price is charged once.
		Assert.Equal("200", Count("CurrentRainBow"));	// the deal's 800, not 200 more
	}

	[Fact]
	public void BattleGoldCap_OpensItemDevelopInTheHouse()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		main.Listener("ButtonActionGoldYes");	// the battle's gold-cap popup's yes
		// The develop panel opens over several frames, so the test polls the screen in real time.
		Assert.True(Until(() => { EngineHost.Step(); return Program.Screen().Any(l => l.StartsWith("[open]") && l.Contains("ItmeDevelopPanel")); }));
		// Once the panel is shown, ShowItemDevelopState is reset to N.
		Assert.Equal("N", Save.GetString("ShowItemDevelopState"));
	}

	[Fact]
	public void ShopGemBox_RefusedUnderFortyGems_OpensForForty()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		main.ButtonActionShowShop();
		EngineHost.Step();
		// The chest controller is a component on the same shop object, reached through
		// GetComponent.
		var chest = main.mPopupController.mShopController.GetComponent<csShopChestBaseController>();	// the shop prefab's chest part
		Cash.SetItemCount("CurrentGem", "39");
		chest.ButtonActionGoldBoxBuy();
		Assert.Equal(LO.UILabelString("Text_1_127"), Message());
		Cash.SetItemCount("CurrentGem", "40");
		chest.ButtonActionGoldBoxBuy();
		Yes();
		// 40 gems are spent exactly, and the chest-open panel appears.
		Assert.Equal("0", Count("CurrentGem"));
		Assert.Contains(Program.Screen(), l => l.StartsWith("[open]") && l.Contains("ChestOpenPanel"));
	}

	[Fact]
	public void Mansion_HeroMovesIn_DispatchedTenHours_PaysGoldFromDispatch()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		var heroes = csPlayerInfoManager.GetInstance();
		main.ShowHeroInfo(1);	// Hero_36, class B
		EngineHost.Step();
		GameWorld.Tap("csHeroInfoBookController", "ButtonActionHeroToHousePopup");
		// Sending the hero to the mansion adds one entry to the house popup list.
		Assert.Equal(1, heroes.GetHousePopupCount());
		main.ButtonActionHousePopup();
		EngineHost.Step();
		var pop = main.mPopupController.mHousePopupController;
		var row = pop.mList[0];
		Assert.EndsWith("(0/0)", pop.mDispatchCountLabel.text);	// a new player's 700,000 salary
		row.ButtonActionDispatch();
		// At the starting salary, dispatch is refused with message Text_1_432.
		Assert.Equal(LO.UILabelString("Text_1_432"), Message());
		// A salary of 1000000 allows a dispatch.
		Cash.SetItemCount("YearSalary", "1000000");
		row.ButtonActionDispatch();
		// Time choice "3" selects the ten-hour dispatch, which pays 4000 gold.
		pop.Listener("SelectTime", new System.Collections.Generic.Dictionary<string, string> { ["RESULT"] = "3" });
		Assert.Equal("4000", pop.mDisGoldLabel.text);	// Dispatch B_10
		pop.Listener("DispatchYes");
		// 10 hours × 3600 s = 36000, saved as the dispatch's length.
		Assert.Equal("36000", heroes.GetHousePopupInfo(0)["DispatchEndTime"]);
		Assert.Equal("Count_1", Save.GetString("DispatchCount"));
		var info = heroes.GetHousePopupInfo(0);
		// Backdating the start by 36000 s makes the dispatch due now. SetHousePopupInfo saves the
		// change.
		info["DispatchStartTime"] = (csTimerCheckedUtill.GetInstance().GetTime() - 36000).ToString();	// ten hours later
		heroes.SetHousePopupInfo(0, info);
		pop.RefreshList();
		// Two seconds let the refreshed list notice the end and set DispatchState to "End".
		EngineHost.RunSeconds(2);
		Assert.Equal("End", heroes.GetHousePopupInfo(0)["DispatchState"]);
		Cash.SetItemCount("CurrentGold", "0");
		row.ButtonActionMoveToSlot();
		// Moving the hero back pays the 4000 and frees the dispatch count to Count_0.
		Assert.Equal("4000", Count("CurrentGold"));
		Assert.Equal("Count_0", Save.GetString("DispatchCount"));
	}

	[Fact]
	public void Mansion_HeroMovedInThenQuitAtOnce_IsStillThereAfterARestart()
	{
		using var w = new GameWorld(_server: true);
		House(w).ShowHeroInfo(1);
		EngineHost.Step();
		GameWorld.Tap("csHeroInfoBookController", "ButtonActionHeroToHousePopup");
		// Quitting straight after the move, followed by a reset and a fresh boot, checks that the
		// move was saved at once.
		Program.Quit();	// before the 3-second save
		EngineHost.Reset();
		// Scenes are registered again after the reset, before the world boots.
		Program.RegisterScenes();
		w.Boot();
		Assert.True(Start("SceneHouse"));
		Assert.Equal(1, csPlayerInfoManager.GetInstance().GetHousePopupCount());
		// After the restart, the roster count reads 1 alongside the mansion entry.
		Assert.Equal(1, csPlayerInfoManager.GetInstance().GetHeroCount());
	}

	[Fact]
	public void Incentive_PaysEachMilestoneOnceItsSalaryIsReached()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		main.ButtonActionShowShop();
		EngineHost.Step();
		var inc = main.mPopupController.mShopController.GetComponent<csIncentiveController>();
		Cash.SetItemCount("CurrentGold", "0");
		Cash.SetItemCount("YearSalary", "999999");
		inc.ShowIncentivePopup();
		// At 999999, one under the 1000000 threshold, nothing is paid.
		inc.ButtonActionGet();
		Assert.Equal("0", Count("CurrentGold"));
		Cash.SetItemCount("YearSalary", "1000000");
		inc.ShowIncentivePopup();
		inc.ButtonActionGet();
		// Two gets at 1000000 pay only the first milestone: 30000 gold and Count_1.
		inc.ButtonActionGet();	// the next one needs 2,000,000
		Assert.Equal("30000", Count("CurrentGold"));
		Assert.Equal("Count_1", Save.GetString("GetIncentiveCount"));
		Assert.Equal("0", Count("CurrentGem"));
		var heroes = csPlayerInfoManager.GetInstance();
		// The hero dictionary is copied from hero 0 and given key Hero_54 and upgrade count 10, so
		// the fifth milestone finds that hero already owned.
		var hero = new System.Collections.Generic.Dictionary<string, string>(heroes.GetHeroInfo(0)) { ["Key"] = "Hero_54", ["HeroUpGradeCount"] = "10" };	// the 5th milestone's hero, no copy needed any more
		heroes.AddHeroInfoDic(hero);
		// Opens the slot keyed by the roster count after the add.
		Save.SetString("OpenHeroButtonSlot_" + heroes.GetHeroCount(), "Y");
		// Count_4 places the next get on the fifth milestone, which needs the 8000000 salary set
		// below.
		Save.SetString("GetIncentiveCount", "Count_4");
		Cash.SetItemCount("YearSalary", "8000000");
		Cash.SetItemCount("CurrentHonor", "0");
		inc.ShowIncentivePopup();
		inc.ButtonActionGet();
		// The owned hero is paid as honor, equal to its BuyPrice, only once.
		Assert.Equal("8000", Count("CurrentHonor"));	// its BuyPrice, once
	}

	[Fact]
	public void HeroStatus_EnchantCostsHonorAddsAStat_ResetCostsHundredGems()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		var heroes = csPlayerInfoManager.GetInstance();
		main.ShowHeroInfo(1);
		EngineHost.Step();
		GameWorld.Tap("csHeroInfoBookController", "ButtonActionStatusOpen");
		Cash.SetItemCount("CurrentHonor", "99");
		// At 99 honor, one short, the enchant is refused with message Text_1_128.
		GameWorld.Tap("csHeroStatusOpen", "ButtonActionStatusOpen");
		Assert.Equal(LO.UILabelString("Text_1_128"), Message());
		Cash.SetItemCount("CurrentHonor", "100");
		GameWorld.Tap("csHeroStatusOpen", "ButtonActionStatusOpen");
		Yes();
		Assert.Equal("0", Count("CurrentHonor"));
		var h = heroes.GetHeroInfo(1);
		Assert.Equal("1", h["StatusCount"]);
		// The enchant raises one of the four stats at random. The check only asks that some stat
		// is above 0.
		Assert.Contains(new[] { "StatusHp", "StatusGold", "StatusAtk", "StatusCri" }, k => float.Parse(h[k]) > 0);
		Cash.SetItemCount("CurrentGem", "99");
		GameWorld.Tap("csHeroStatusOpen", "ButtonActionStatusReset");
		Assert.Equal(LO.UILabelString("Text_1_127"), Message());
		Cash.SetItemCount("CurrentGem", "100");
		GameWorld.Tap("csHeroStatusOpen", "ButtonActionStatusReset");
		Yes();
		Assert.Equal("0", Count("CurrentGem"));
		// The reset costs 100 gems and clears StatusCount back to "0".
		Assert.Equal("0", heroes.GetHeroInfo(1)["StatusCount"]);
	}

	/// <summary>
	/// RefreshCharge updates the gold label first. The cap is whatever follows its last '/', so
	/// "1234/50000" gives 50000.
	/// </summary>
	static int Cap(csMainGameController _main) { _main.RefreshCharge(); string t = _main.mGoldLabel.text; return int.Parse(t.Substring(t.LastIndexOf('/') + 1)); }

	[Fact]
	public void ItemDevelop_GoldLimitLevelRaisesTheCap()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		main.ButtonActionShowItemDevelop();
		EngineHost.Step();
		// The row is built by hand and wired to the main and develop controllers, so its buy
		// button works without the panel's list.
		var row = new GameObject("Row").AddComponent<csItemDevlopList>();	// the first row of the panel's list (Upgrade Item_01, Item_02)
		row.mXmlKey = "GameItem";
		row.mMainController = main;
		row.mDevelopController = GameWorld.Find<csItemDevelopController>();
		// Clearing stage 1-1 is set before RefreshList, so the row's items are open to buy.
		Save.SetString("Map_1_1_State", "Y");
		row.RefreshList(1, 2);
		int price = int.Parse(row.mItemPrice[0].text), cap = Cap(main);
		// One gold short is refused with message Text_1_121. The exact price raises Item_01_Level
		// to 1.
		Cash.SetItemCount("CurrentGold", (price - 1).ToString());
		row.ButtonActionBuy_1();
		Assert.Equal(LO.UILabelString("Text_1_121"), Message());
		Cash.SetItemCount("CurrentGold", price.ToString());
		row.ButtonActionBuy_1();
		Assert.Equal("0", Count("CurrentGold"));
		Assert.Equal("1", Count("Item_01_Level"));
		// The first develop level raises the gold cap read from the label.
		Assert.True(Cap(main) > cap);
	}

	[Fact]
	public void Arbeit_HouseHeroTakesAJobByClass_PayIsTrimmedToTheGoldCap()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		var heroes = csPlayerInfoManager.GetInstance();
		// Marking stage 1-5 cleared opens Parttime 3.
		Save.SetString("Map_1_5_State", "Y");	// Parttime 3 (a B job) opens at stage 1-5
		main.mHeroButtonController.mListButton[1].ButtonActionInHouse();	// Hero_36, class B
		Assert.Equal(1, heroes.GetHouseHeroCount());
		// The class B hero is given job 3, and Arbeit_State_3 marks the job as taken.
		Assert.Equal("3", heroes.GetHouseHeroInfo(0, "ArbeitIndex"));
		Assert.Equal("Y", Save.GetString("Arbeit_State_3"));
		var hero = GameWorld.Find<csHouseController>().mHouseHeroList[0].GetComponent<csHouseHeroController>();
		int cap = Cap(main);
		// Starting 100 under the cap, the 1500 pay would pass the cap by 1400, so the gold stops
		// exactly at the cap.
		Cash.SetItemCount("CurrentGold", (cap - 100).ToString());
		hero.ArbeitEnd(Vector3.zero);	// Parttime 3 pays 1500 gold
		Assert.Equal(cap.ToString(), Count("CurrentGold"));
		hero.ArbeitEnd(Vector3.zero);
		// At the cap, a second pay is refused with message Text_1_313.
		Assert.Equal(LO.UILabelString("Text_1_313"), Message());
	}

	[Fact]
	public void HeroShop_SlotOpensForTwentyThenFifty_ListRefillsWhenTheHalfHourEnds()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		main.ShowHeroBuyPopup();
		EngineHost.Step();
		Cash.SetItemCount("CurrentGem", "19");
		// The slot-extension yes is sent straight to the shop's Listener. The first extra slot
		// costs 20 gems.
		GameWorld.Tap("csHeroBuyController", "Listener", "ButtonActionYes");	// the slot-extension popup's yes
		Assert.Equal(LO.UILabelString("Text_1_127"), Message());
		Cash.SetItemCount("CurrentGem", "20");
		GameWorld.Tap("csHeroBuyController", "Listener", "ButtonActionYes");
		Assert.Equal("0", Count("CurrentGem"));
		Assert.Equal("Count_4", Save.GetString("HeroBuySlotCount"));
		// The new fourth slot is filled at once with an "Index_" hero.
		Assert.StartsWith("Index_", Save.GetString("HeroBuySlotHero_3"));
		Cash.SetItemCount("CurrentGem", "49");
		// The next slot costs 50, so 49 is refused.
		GameWorld.Tap("csHeroBuyController", "Listener", "ButtonActionYes");
		Assert.Equal(LO.UILabelString("Text_1_127"), Message());
		int now = csTimerCheckedUtill.GetInstance().GetTime();
		Save.SetString("CharacterBuyIndex_1", "Y");
		// An end time one second in the past makes ShowHeroBuy refill the list.
		Save.SetString("HeroBuyEndTime", "Time_" + (now - 1));	// the 1800 s window is over
		GameWorld.Tap("csHeroBuyController", "ShowHeroBuy");
		Assert.Equal("N", Save.GetString("CharacterBuyIndex_1"));
		// The refill clears the bought marks and sets a new end time at least 1800 s past the time
		// read before.
		Assert.True(int.Parse(Save.GetString("HeroBuyEndTime").Replace("Time_", "")) >= now + 1800);
	}

	/// <summary>
	/// Builds the one-entry map that button listeners read their choice from.
	/// </summary>
	static System.Collections.Generic.Dictionary<string, string> Result(string _v) => new System.Collections.Generic.Dictionary<string, string> { ["RESULT"] = _v };

	[Fact]
	public void MonthlyGems_HundredOnceADayWhileTheMonthPackageLasts()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		GameWorld.Find<csInAppItemController>().Listener("salarywarrior_package_month");	// the package, bought or from the mail box
		Cash.SetItemCount("CurrentGem", "0");
		// The OneDayReward result stands for the day's salary panel being closed, which is what
		// pays the month gems.
		main.Listener("ButtonActionListener", Result("OneDayReward"));	// the day's salary panel closed
		Assert.Equal("100", Count("CurrentGem"));
		// After the first payment, the month count reads Count_12.
		Assert.Equal("Count_12", Save.GetString("GemMonthCount"));
		main.Listener("ButtonActionListener", Result("OneDayReward"));
		// A second close on the same day pays nothing more.
		Assert.Equal("100", Count("CurrentGem"));
		Save.SetString("GetMonthGemState", "N");	// a later day, none left
		Save.SetString("GemMonthCount", "Count_0");
		main.Listener("ButtonActionListener", Result("OneDayReward"));
		// With no days left, nothing is paid and GemMonthState turns to N.
		Assert.Equal("100", Count("CurrentGem"));
		Assert.Equal("N", Save.GetString("GemMonthState"));
	}

	[Fact]
	public void Shop_FreeBoxAfterEightHours_MineUpgradeForGems_RespawnForHonor()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		int now = csTimerCheckedUtill.GetInstance().GetTime();
		// 28700 s is 100 short of the 8-hour (28800 s) wait, so the free box is refused with
		// message Text_1_148.
		Save.SetString("ShopFreeBoxStartTime", "Time_" + (now - 28700));
		main.ButtonActionShowShop();
		EngineHost.Step();
		var shop = main.mPopupController.mShopController;
		var chest = shop.GetComponent<csShopChestBaseController>();
		chest.ButtonActionFreeBoxGet();
		Assert.Equal(LO.UILabelString("Text_1_148"), Message());
		Save.SetString("ShopFreeBoxStartTime", "Time_" + (now - 28800));
		// Disabling and then enabling the component makes Unity run its OnDisable and OnEnable
		// again, which rereads the start time.
		chest.enabled = false;
		chest.enabled = true;	// the chest tab shown again
		chest.ButtonActionFreeBoxGet();
		Assert.Contains(Program.Screen(), l => l.StartsWith("[open]") && l.Contains("ChestOpenPanel"));
		// Taking the free box sets ShopFreeBoxOpenState to "Ready" and opens the chest panel.
		Assert.Equal("Ready", Save.GetString("ShopFreeBoxOpenState"));
		var up = shop.GetComponent<csShopItemBaseController>();
		Cash.SetItemCount("CurrentGem", "39");
		// The mine upgrade costs 40 gems. The result "GoldMinePlus" picks it through the shop's
		// listener.
		up.Listener("ButtonActionListener", Result("GoldMinePlus"));
		Assert.Equal(LO.UILabelString("Text_1_127"), Message());
		Cash.SetItemCount("CurrentGem", "40");
		up.Listener("ButtonActionListener", Result("GoldMinePlus"));
		Assert.Equal("0", Count("CurrentGem"));
		Assert.Equal("1", Count("GoldMineGoldPlusLevel"));
		Assert.Equal("20", up.mDiePriceLabel.text);	// the honor that the upgrades charge
		Assert.Equal("20", up.mHpPriceLabel.text);
		Cash.SetItemCount("CurrentHonor", "19");
		// The respawn-time upgrade ("DieTimeAdd") costs 20 honor. At 19 it is refused with message
		// Text_1_128.
		up.Listener("ButtonActionListener", Result("DieTimeAdd"));
		Assert.Equal(LO.UILabelString("Text_1_128"), Message());
		Cash.SetItemCount("CurrentHonor", "20");
		up.Listener("ButtonActionListener", Result("DieTimeAdd"));
		Assert.Equal("0", Count("CurrentHonor"));
		Assert.Equal("1", Count("DieTimeAddCount"));
	}

	[Fact]
	public void ItemInfo_Lock_EnchantForTenStones_OutOfTheSafe()
	{
		using var w = new GameWorld(_server: true);
		var main = House(w);
		var info = csGameInfoController.GetInstance();
		NewItem(main, "Item_Type_01");
		GameWorld.Tap("csItemInfoController", "ButtonActionLock");
		Assert.Equal(LO.UILabelString("Text_1_393"), Message());
		// GetRealItemInfo is used to read the lock state from the stored entry.
		Assert.Equal("Lock", info.GetRealItemInfo("Item", 0)["ItemLockState"]);
		GameWorld.Tap("csItemInfoController", "ButtonActionStatusOpen");
		Cash.SetItemCount("CurrentRainBow", "9");
		GameWorld.Tap("csItemStatusOpen", "ButtonActionEnchance");
		// Nine stones are one short of ten, so the enchant is refused with message Text_1_371.
		Assert.Equal(LO.UILabelString("Text_1_371"), Message());
		Cash.SetItemCount("CurrentRainBow", "10");
		GameWorld.Tap("csItemStatusOpen", "ButtonActionEnchance");
		Yes();
		Assert.Equal("0", Count("CurrentRainBow"));
		// The enchant assigns one of the five stat types.
		Assert.Contains(info.GetItemInfo("Item", 0)["StatusType"], new[] { "Atk", "Cri", "Hp", "AtkSpeed", "SkillPer" });
		// The safe item is added directly to HouseItem, and the house inventory is then opened to
		// show it.
		info.AddItemInfo("HouseItem", new System.Collections.Generic.Dictionary<string, string> { ["Key"] = "Item_Type_01", ["Level"] = "1" });
		main.ButtonActionHouseInventory();
		EngineHost.Step();
		GameWorld.Find<csHouseItemListController>().mItemList[0].ButtonActionShowInfoPopup();
		// The info panel opened from the safe is found as the last active ItemInfo panel.
		EngineHost.AllObjects.Last(g => g.activeInHierarchy && g.name == "ItemInfo_Panel(Clone)").GetComponent<csItemInfoController>().ButtonActionToHouse();	// out of the safe
		Assert.Equal("0", info.GetItemCount("HouseItem"));
		// The locked item plus the one taken from the safe makes two in the list.
		Assert.Equal("2", info.GetItemCount("Item"));
	}
}
