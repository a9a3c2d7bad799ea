using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The first jobs a player meets, from the program's start: boot and language, the intro (new and returning player,
// no network, version-check errors), reset data and first run, the story and the tutorial.
public class IntroStoryTutorialTests
{
	/// <summary>
	/// The shared save store that every check in this file reads and writes.
	/// </summary>
	static csPlayerSecure Save => csPlayerSecure.GetInstance();
	/// <summary>
	/// Counts come back as strings, so each assertion compares text such as "0" or "700000".
	/// </summary>
	static string Cash(string _key) => csCashItemInfoManager.GetInstance().GetItemCount(_key);

	// Boots and waits until the intro lets the player in (on a first run, after InitHeroData has written its state).
	static csIntroController Intro(GameWorld _w)
	{
		_w.Boot();
		csIntroController intro = null;
		// The lambda stores the controller while it polls, so the one returned is the one that
		// passed the wait. Waiting on mPlay alone could return before the first-run hero slot is
		// written.
		Assert.True(GameWorld.StepUntil(() => (intro = GameWorld.Find<csIntroController>()) != null && intro.mPlay && Save.GetString("OpenHeroButtonSlot_0") == "Y", 1200));
		return intro;
	}

	// Back to the intro, as the game does after a long pause.
	static csIntroController Reenter()
	{
		// LoadScene only takes effect on the next frame, so one Step runs before Find looks for
		// the new controller.
		SceneManager.LoadScene("SceneIntro");
		EngineHost.Step();
		csIntroController intro = GameWorld.Find<csIntroController>();
		Assert.True(GameWorld.StepUntil(() => intro.mPlay, 1200));
		return intro;
	}

	/// <summary>
	/// Column 0 of each row is the key, and columns 1 to 4 hold the four languages. First throws
	/// when no row matches, which fails the test.
	/// </summary>
	static XmlNode Row(string _table, string _key) =>
		csXMLParserManager.GetInstance().GetXmlDocumentFileName(_table).DocumentElement.ChildNodes.Cast<XmlNode>().First(n => n.ChildNodes[0].InnerText == _key);

	[Fact]
	public void BootOpensTheIntroInKoreanAndTheLanguageButtonsSwitchTheLabels()
	{
		using var w = new GameWorld();
		w.Boot();
		Assert.True(GameWorld.StepUntil(() => EngineHost.ActiveScene == "SceneIntro"));
		// A first boot with no saved language starts in Korean.
		Assert.Equal("kr", Save.GetString("CURRENT_PLAYER_LANGUAGE"));
		XmlNode row = Row("UiLabelString", "Text_1_29");
		// Button i sets the language in column i + 1.
		string[] buttons = { "TestKr", "TestEn", "TestJp", "TestCh" };
		// Ending on 0 means the first tap already changes away from the default "kr", and the last
		// tap returns to it.
		foreach (int i in new[] { 1, 2, 3, 0 })
		{
			Assert.True(GameWorld.Tap("Intro", buttons[i]));
			Assert.Equal(row.ChildNodes[i + 1].InnerText, LO.UILabelString("Text_1_29"));
		}
	}

	[Fact]
	public void WithNoServerTheIntroShowsItsNoNetworkMessageAndStartStaysPut()
	{
		using var w = new GameWorld();
		w.Boot();
		Assert.True(GameWorld.StepUntil(() => EngineHost.ActiveScene == "SceneIntro"));
		// One second lets the failed connection reach the message controller.
		EngineHost.RunSeconds(1);
		// Column 1 is the Korean text, because the language is still the default.
		Assert.Contains("csSystemMessageController/mMessageLabel: " + Row("UiLabelString", "Text_1_312").ChildNodes[1].InnerText, Program.Screen());
		GameWorld.Tap("Intro", "ButtonActionStart");
		EngineHost.RunSeconds(1);
		Assert.Equal("SceneIntro", EngineHost.ActiveScene);
	}

	[Fact]
	public void AVersionCheckErrorOtherThanUpdateOffersOnlyToQuit()
	{
		using var w = new GameWorld();
		w.Boot();
		Assert.True(GameWorld.StepUntil(() => GameWorld.Find<csIntroController>() != null));
		csIntroController intro = GameWorld.Find<csIntroController>();
		// Port 0 lets the OS pick a free port. The listener is stopped again so HttpListener can
		// bind that port.
		var port = new TcpListener(IPAddress.Loopback, 0);
		port.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port;
		port.Stop();
		using var http = new HttpListener();
		http.Prefixes.Add(url + "/");
		http.Start();
		// Only the first request gets an answer. Error 3 is not the update code, and the text is
		// URL-encoded ("%20"), so the assertion below expects it decoded.
		http.GetContextAsync().ContinueWith(t =>
		{
			byte[] body = Encoding.UTF8.GetBytes("<result><error>3</error><text>Server%20closed</text><time>2026-01-01</time></result>");
			t.Result.Response.OutputStream.Write(body, 0, body.Length);
			t.Result.Response.Close();
		});
		// This must be set before CheckTime so the check reaches this listener.
		Environment.SetEnvironmentVariable("GAME_SERVER", url);
		intro.CheckTime();
		Assert.True(GameWorld.StepUntil(() => intro.mMessagePopup.mButtonListner.mTag == "QuitGame"));
		Assert.Equal("Server closed", intro.mMessagePopup.mMsgLabel.text);
		// The intro stays unplayable, so start does nothing.
		Assert.False(intro.mPlay);
		intro.mMessagePopup.mButtonListner.ButtonAction();
		Assert.True(EngineHost.Quitting);
	}

	[Fact]
	public void AReturningPlayerGoesToTheHouseAndDailyCountersResetOncePerDay()
	{
		using var w = new GameWorld(_server: true);
		Intro(w);
		Save.SetString("TutorialSate", "Y");
		// A stored date before today makes the next intro count as a new day and refill
		// WaveEnterCount to Count_3.
		Save.SetString("CURRENT_PLAYER_SERVER_TIME", "2000-01-01");
		Save.SetString("WaveEnterCount", "Count_0");
		Reenter();
		Assert.Equal("Count_3", Save.GetString("WaveEnterCount"));
		// After the refill, the stored day is today's local date as yyyy-MM-dd.
		Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), Save.GetString("CURRENT_PLAYER_SERVER_TIME"));

		// A second entry on the same day leaves the counter as it is.
		Save.SetString("WaveEnterCount", "Count_0");
		Reenter();
		Assert.Equal("Count_0", Save.GetString("WaveEnterCount"));
		Assert.Equal("Y", Save.GetString("TutorialSate"));
		GameWorld.Tap("Intro", "ButtonActionStart");
		Assert.True(GameWorld.StepUntil(() => EngineHost.ActiveScene == "SceneHouse"));
		Assert.Equal("Y", Save.GetString("HouseState"));
	}

	/// <summary>
	/// A new player's state: two heroes, no gold, gems or honor, a salary of 700000, map 1 and
	/// story 1 with no earlier map, four hero slots, and no tutorial flag.
	/// </summary>
	static void AssertStartingState()
	{
		Assert.Equal(new[] { "Hero_30", "Hero_36" }, csPlayerInfoManager.GetInstance().GetHeroInfo().Select(h => h["Key"]));
		Assert.Equal(new[] { "0", "0", "0", "700000" }, new[] { "CurrentGold", "CurrentGem", "CurrentHonor", "YearSalary" }.Select(Cash));
		Assert.Equal(new[] { "Battle", "Number_1", "Number_0", "Number_1", "Count_4" },
			new[] { "MapState_0", "MapNumber", "AgoMapNumber", "StorySceneNumber", "OpenHeroButtonSlotCount" }.Select(Save.GetString));
		// An empty value, not "N", marks an unfinished tutorial.
		Assert.Equal("", Save.GetString("TutorialSate"));
	}

	[Fact]
	public void DeleteAllTurnsAReturningPlayerIntoANewOne()
	{
		using var w = new GameWorld(_server: true);
		Intro(w);
		AssertStartingState();
		Save.SetString("TutorialSate", "Y");
		Save.SetString("MapNumber", "Number_3");
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentGold", "5000");
		Reenter();
		// Re-entering the intro keeps progress; only the delete-all button resets it.
		Assert.Equal("5000", Cash("CurrentGold"));

		GameWorld.Tap("Intro", "ButtonActionDeleteAll");
		// The reset lands over several frames, so the test waits for both gold and hero count.
		Assert.True(GameWorld.StepUntil(() => Cash("CurrentGold") == "0" && csPlayerInfoManager.GetInstance().GetHeroCount() == 2));
		AssertStartingState();
		GameWorld.Tap("Intro", "ButtonActionStart");
		Assert.True(GameWorld.StepUntil(() => EngineHost.ActiveScene == "SceneStory"));
	}

	// Plays the story's comic and dialogue as the clips would, until both lines of the given story are shown.
	static csStorySceneController PlayStory(int _number, bool _comic)
	{
		EngineHost.Step();
		csStorySceneController story = GameWorld.Find<csStorySceneController>();
		// Rows whose column 0 is the story number. Column 1 is the act name, 5 the speaker, 7 the
		// side, and 11 the line text.
		XmlNode[] lines = csXMLParserManager.GetInstance().GetXmlDocumentFileName("story_ment_table").DocumentElement.ChildNodes.Cast<XmlNode>()
			.Where(n => n.ChildNodes[0].InnerText == _number.ToString()).ToArray();
		Assert.Equal(lines[0].ChildNodes[1].InnerText, story.mActNameLabel.text);
		Assert.Equal(lines[0].ChildNodes[5].InnerText, story.mCharacterNameLabel.text);
		// ComicBook_1 to ComicBook_8 end in order; the comic only plays when _comic is set.
		for (int i = 1; _comic && i <= 8; i++) GameWorld.Tap("StorySceneController", "Listener", "ComicBook_" + i);
		// The first BlackCover ends the fade and starts the dialogue. The second one, after the
		// lines, moves on.
		GameWorld.Tap("StorySceneController", "Listener", "BlackCover");
		UILabel Side(XmlNode _n) => _n.ChildNodes[7].InnerText == "Right" ? story.mRightTalkLabel : story.mLeftTalkLabel;
		Assert.True(GameWorld.StepUntil(() => lines.All(n => Side(n).text == n.ChildNodes[11].InnerText), 1200));
		GameWorld.Tap("StorySceneController", "Listener", "BlackCover");
		return story;
	}

	[Fact]
	public void ANewPlayerReadsTheFirstStoryThenFightsOnMapOne()
	{
		using var w = new GameWorld(_server: true);
		Intro(w);
		Assert.NotEqual("", csStringUtill.GetUniqueKeyCloud());    // the first-run reset keeps the user code the sign-in reads
		GameWorld.Tap("Intro", "ButtonActionStart");
		Assert.True(GameWorld.StepUntil(() => EngineHost.ActiveScene == "SceneStory"));
		PlayStory(1, true);
		GameWorld.Tap("StorySceneController", "Listener", "MoveMap");
		Assert.True(GameWorld.StepUntil(() => EngineHost.ActiveScene == "SceneBattle"));
		Assert.Equal(new[] { "Battle", "Number_1", "Number_0" }, new[] { "MapState_0", "MapNumber", "AgoMapNumber" }.Select(Save.GetString));
	}

	[Fact]
	public void ALaterStoryMovesThePlayerFromTheMapBeforeToItsOwn()
	{
		using var w = new GameWorld(_server: true);
		Intro(w);
		Save.SetString("TutorialSate", "Y");    // finished: no comic, the fade starts the dialogue
		Save.SetString("StorySceneNumber", "Number_2");
		SceneManager.LoadScene("SceneStory");
		EngineHost.Step();
		PlayStory(2, false);
		// The earlier map goes to Wait, the second map becomes the battle, and the stage starts
		// again at 1.
		Assert.Equal(new[] { "Number_0", "Wait", "Battle", "Number_2", "Number_1" },
			new[] { "AgoMapNumber", "MapState_0", "MapState_1", "MapNumber", "StageNumber" }.Select(Save.GetString));
	}

	// Waits for the tutorial's line to be typed, then taps it on.
	static void Read(csTutorialController _tuto)
	{
		// The test waits until typing has finished and no typing invoke is pending, so Enter acts
		// on a whole line.
		Assert.True(GameWorld.StepUntil(() => _tuto.mMentLabel.text != "" && !_tuto.IsInvoking("ShowMent") && !_tuto.IsInvoking("MentSetting")));
		_tuto.ButtonActionEnter();
		EngineHost.Step();
	}

	/// <summary>
	/// Tap returns false when no such listener exists, so a missing clip fails here.
	/// </summary>
	static void Clip(string _tag) => Assert.True(GameWorld.Tap("csTutorialAnimationController", "Listener", _tag));

	[Fact]
	public void TheTutorialTeachesTheFightTheChestAndTheFirstHeroThenEnds()
	{
		using var w = new GameWorld(_server: true);
		Intro(w);
		SceneManager.LoadScene("SceneBattle");
		Assert.True(GameWorld.StepUntil(() => GameWorld.Find<csTutorialController>() != null));
		csTutorialController tuto = GameWorld.Find<csTutorialController>();
		csMainGameController main = GameWorld.Find<csMainGameController>();
		// The battle routes its events to this tutorial instance.
		Assert.Same(tuto, main.mTutorialListener);
		Assert.Equal("(3/4)", GameWorld.Find<csItemButtonController>().mListButton[2].mCountLabel.text);    // an empty slot's own number

		Read(tuto);    // 1: advice panel
		tuto.ButtonActionAdviceSuccess();
		Clip("HeroAnimationEnd");
		Read(tuto);    // 2
		Clip("MoveAnimationEnd");
		Read(tuto);    // 3
		Clip("EnemyAnimationEnd");
		Clip("AttackAnimationEnd");
		Read(tuto);    // 4
		Clip("SkillAnimationEnd");    // the sword aura kills the enemy, which drops the tutorial chest
		Assert.True(GameWorld.StepUntil(() => GameWorld.Find<csChestButtonSetting>() != null));
		Read(tuto);    // 5: gems to open it
		// Step 5 gives exactly 10 gems from a start of 0.
		Assert.Equal("10", Cash("CurrentGem"));
		GameWorld.Find<csChestButtonSetting>().ButtonActionBoxGet();
		Read(tuto);    // 6: the arrow points at the item tab

		GameWorld.Find<csBottomTapController>().ButtonActionTapItem();
		GameWorld.Find<csItemButtonController>().mListButton[0].ButtonActionGemOpen();
		EngineHost.Step();
		csChestOpenController chest = GameWorld.Find<csChestOpenController>();
		chest.ButtonActionBoxOpen();
		chest.Listener("BoxOpen");
		chest.ButtonActionYes();
		// From a start of 0, the tutorial chest gives 20000 gold and 500 honor.
		Assert.Equal(new[] { "20000", "500" }, new[] { "CurrentGold", "CurrentHonor" }.Select(Cash));
		Read(tuto);    // 7: the arrow points at the hero tab

		GameWorld.Find<csBottomTapController>().ButtonActionTapHero();
		main.ShowHeroBuyPopup();
		csHeroBuyController buy = main.mPopupController.mHeroBuyController;
		Assert.Same(buy, tuto.mHeroBuyController);
		buy.Listener("ButtonActionListener", new Dictionary<string, string> { ["RESULT"] = "0" });
		main.mPopupController.mSlotBuyPopup.mYesButton.ButtonAction();
		// Two starting heroes plus the one bought.
		Assert.Equal(3, csPlayerInfoManager.GetInstance().GetHeroCount());
		buy.ButtonActionBuyPopupClose();
		buy.ButtonActionClose();
		GameWorld.Find<csBottomTapController>().ButtonActionTapMap();
		GameWorld.Find<csMapButtonController>().ButtonActionHouseMove();
		// The closing line has to be on screen before step 8's Enter can end the tutorial.
		Assert.True(GameWorld.StepUntil(() => Program.Screen().Any(l => l.EndsWith(": 이제 스테이지를 깨며 군대를 키우세요!"))));
		Read(tuto);    // 8: its Enter ends the tutorial
		Assert.True(GameWorld.StepUntil(() => Save.GetString("TutorialSate") == "Y"));
		Assert.StartsWith("Time_", Save.GetString("DoveStartServerTime"));
		EngineHost.Step();
		// The controller is destroyed one frame after the flag is written.
		Assert.Null(GameWorld.Find<csTutorialController>());
	}
}
