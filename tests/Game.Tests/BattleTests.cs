// The battle scene's jobs: waves, roster, map travel, dungeons, quests, deals, auto switches.
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using Xunit;

public class BattleTests
{
	// Boot → intro → story (its clip events) → battle → the tutorial's lines to its end.
	internal static void ToBattle(GameWorld _w)
	{
		// Boot comes first, and the three seconds let the intro finish loading before its start
		// button is tapped.
		_w.Boot();
		EngineHost.RunSeconds(3);
		GameWorld.Tap("Intro", "ButtonActionStart");
		Story();
		// StepUntil's result is ignored here. If the battle scene never loads, the failure shows
		// up at the tutorial taps that follow.
		GameWorld.StepUntil(() => EngineHost.ActiveScene == "SceneBattle");
		EngineHost.RunSeconds(5);
		// These two taps answer the tutorial's opening prompts before the step loop below runs.
		GameWorld.Tap("csTutorialController", "ButtonActionEnter");
		GameWorld.Tap("csTutorialController", "ButtonActionAdviceSuccess");
		// What ends each step: the guide panel's clips (the skill's sword aura kills the enemy, which drops the chest and
		// its guide arrow), then the chest taken, the box opened and the hero bought (their pay is left out).
		foreach (string tag in new[] { "HeroAnimationEnd", "MoveAnimationEnd", "AttackAnimationEnd", "SkillAnimationEnd", "BoxGet", "BoxOpenClear", "TutorialEnd" })
		{
			// Each tag is delivered through the tutorial controller's Listener, the same way a
			// clip event would arrive. The five seconds and the Enter tap then let the next step's
			// lines play and close. The order of the tags matters, because each one ends the step
			// that the previous one opened.
			GameWorld.Tap("csTutorialController", "Listener", tag);
			EngineHost.RunSeconds(5);
			GameWorld.Tap("csTutorialController", "ButtonActionEnter");
			EngineHost.RunSeconds(1);
		}
	}

	// The story's clip events: the comic pages, the fade that starts the lines, the fade after them and the move.
	static void Story()
	{
		for (int i = 1; i <= 8; i++) GameWorld.Tap("StorySceneController", "Listener", "ComicBook_" + i);
		GameWorld.Tap("StorySceneController", "Listener", "BlackCover");
		EngineHost.RunSeconds(60);
		GameWorld.Tap("StorySceneController", "Listener", "BlackCover");
		GameWorld.Tap("StorySceneController", "Listener", "MoveMap");
	}

	/// <summary>
	/// Matches only objects active in the hierarchy. GetComponents&lt;T&gt; also returns subclasses
	/// of T, so asking for csEnemyBase finds csEnemyController too. The sequence is lazy and is
	/// re-read each time it is enumerated.
	/// </summary>
	internal static IEnumerable<T> All<T>() where T : Component =>
		EngineHost.AllObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>());

	// The heroes' attack clip events: each swing's hit (AttackTiming) and its end (AttackEnd), every half second.
	internal static void Clips(int _swings)
	{
		// With _swings = 2, every hero gets two hits and two ends, one second of game time in all.
		for (int i = 0; i < _swings; i++)
		{
			// The ToList snapshot keeps the loop from enumerating a live scene that a hit may
			// change, for example by killing an enemy or spawning a drop.
			foreach (csHeroBase c in All<csHeroBase>().ToList())
			{
				EngineHost.Call(c, "AttackTiming");
				EngineHost.Call(c, "AttackEnd");
			}
			// The half second between swings gives the engine time to move heroes and process
			// deaths before the next hit.
			EngineHost.RunSeconds(0.5f);
		}
	}

	// The player's touch of the dove (one is flying): where the camera shows it, so the dove's own raycast finds its collider.
	static void Touch()
	{
		// Program.Touch reports whether it found something to touch. Asserting it makes the test
		// fail right away if no dove is on screen.
		Assert.True(Program.Touch("csDoveController"));
		EngineHost.Step();
		EngineHost.Step();	// the popup's Start
	}

	/// <summary>
	/// Returns null when no active dove is in the requested state. Callers poll it until it becomes
	/// non-null.
	/// </summary>
	static csDoveController Dove(string _state) => All<csDoveController>().FirstOrDefault(d => d.mDoveState == _state);

	/// <summary>
	/// Saved values come back as strings, often with a prefix such as "Count_5" or "Number_2", so
	/// callers compare them as text.
	/// </summary>
	static string Get(string _key) => csPlayerSecure.GetInstance().GetString(_key);
	/// <summary>
	/// Counts are also strings. Tests parse them with int or long before doing arithmetic on them.
	/// </summary>
	static string Count(string _key) => csCashItemInfoManager.GetInstance().GetItemCount(_key);

	internal static csHeroBase Deploy(int _slot)
	{
		// The slot index is the position in mListButton, starting at 0.
		csHeroButtonDragDrop button = GameWorld.Find<csHeroButtonController>().mListButton[_slot];
		// The same battle button sends a hero in and calls it back. Deploy relies on the slot's
		// hero being out of battle when it is called.
		EngineHost.Call(button, "ButtonActionBattle");
		// One frame lets the button spawn the hero, so mHeroBase is set before it is returned.
		EngineHost.Step();
		return button.mHeroBase;
	}

	[Fact]
	public void HeroesKillTheWaveAndTheFullPurseIsPaidAsGold()
	{
		using var w = new GameWorld(_server: true);
		ToBattle(w);
		// The stage label after the tutorial is map 1, stage 1.
		Assert.Equal("초원 1 - 1", GameWorld.Find<csEnemyCreateController>().mStageLabel.text);
		csHeroBase hero = Deploy(0);
		// The hero list's BattleState flips to "Battle" as soon as the hero is deployed.
		Assert.Equal("Battle", csPlayerInfoManager.GetInstance().GetHeroInfo()[0]["BattleState"]);
		// Each try swings once and then checks whether the purse's money button has appeared. The
		// 120 bounds the number of tries, so a wave that never fills the purse makes full false.
		bool full = GameWorld.StepUntil(() => { Clips(1); return hero.mMoneyButtonObj != null; }, 120);
		Assert.True(full);
		GameWorld.Tap("MoneyButton(Clone)", "ButtonAction");
		// Equality with mMaxMoney alone assumes CurrentGold starts at zero after ToBattle. Any
		// earlier gold would add to it.
		Assert.Equal(hero.mMaxMoney.ToString(), Count("CurrentGold"));
		// Collecting the purse empties it to zero.
		Assert.Equal(0, hero.mMoney);
	}

	[Fact]
	public void TheCalledBossClearsTheMapPaysTheSalaryOpensTheNextStageAndTheNextMap()
	{
		using var w = new GameWorld(_server: true);
		ToBattle(w);
		var ec = GameWorld.Find<csEnemyCreateController>();
		csHeroBase hero = Deploy(0);
		// Going forward is refused until the current stage is cleared, so the label is unchanged.
		GameWorld.Tap("csEnemyCreateController", "ButtonActionNextStage");
		Assert.Equal("초원 1 - 1", ec.mStageLabel.text);	// stage 1 not cleared yet
		GameWorld.Tap("csEnemyCreateController", "ButtonActionBossCreate");
		// The boss only appears once the warning clip's end is delivered. Without this tap, the
		// Single below finds no boss.
		GameWorld.Tap("csEnemyCreateController", "Listener", "BossWarningEnd");	// the warning clip's end
		csEnemyBase boss = All<csEnemyBase>().Single(e => e.mIsBoss);
		// Salary and honor are read before the kill, so the later checks measure only what the
		// clear pays.
		string salary = Count("YearSalary"), honor = Count("CurrentHonor");
		// The damage equals the boss's full max HP and is credited to the hero, which makes the
		// hero the killer.
		boss.SubHp(boss.mMaxHp, hero.gameObject, true);
		// One frame lets the death run its rewards and the clear panel.
		EngineHost.Step();
		Assert.Equal(hero.mMaxMoney, hero.mMoney);	// the boss's money fills the killer's purse
		Assert.Equal("Y", Get("MapClearState_1"));
		Assert.Equal("Y", Get("Map_1_1_State"));
		Assert.Contains(Program.Screen(), l => l.EndsWith("MapClearPanel(Clone)"));
		// The map clear adds 200000 to the yearly salary and 500 to honor.
		Assert.Equal(long.Parse(salary) + 200000, long.Parse(Count("YearSalary")));
		Assert.Equal(int.Parse(honor) + 500, int.Parse(Count("CurrentHonor")));
		GameWorld.Tap("csEnemyCreateController", "ButtonActionNextStage");
		Assert.Equal("Number_2", Get("StageNumber"));
		Assert.Equal("초원 1 - 2", ec.mStageLabel.text);
		GameWorld.Tap("csEnemyCreateController", "ButtonActionPrevStage");
		Assert.Equal("Number_1", Get("StageNumber"));
		// Each pass marks stage i as cleared and then moves forward. Starting from stage 1, i = 1
		// to 5 ends on stage 6.
		for (int i = 1; i <= 5; i++)
		{
			csPlayerSecure.GetInstance().SetString("Map_1_" + i + "_State", "Y");
			GameWorld.Tap("csEnemyCreateController", "ButtonActionNextStage");
		}
		Assert.Equal(15, ec.mEnemyDieMaxCount);	// stage 6: the base 10 and 5 for each full 5 stages
		GameWorld.Tap("csEnemyCreateController", "ButtonActionPrevStage");
		// Going back from 6 lands on 5.
		Assert.Equal(15, ec.mEnemyDieMaxCount);	// stage 5, the same target as going forward
		// Closing the clear panel asks for a review once; then the cleared map's button leads on to map 2 through its story.
		GameWorld.Tap("csMapClearController", "ButtonActionClose");
		GameWorld.Tap("csReviewPopupController", "ButtonActionNo");
		Assert.Equal("Y", Get("TodaySuccess"));
		GameWorld.Tap("csMapButtonController", "Listener", "ButtonReady", "RESULT=1");
		// The button starts the story scene for the new map before any battle.
		Assert.True(GameWorld.StepUntil(() => EngineHost.ActiveScene == "SceneStory"));
		Story();
		Assert.True(GameWorld.StepUntil(() => EngineHost.ActiveScene == "SceneBattle"));
		EngineHost.RunSeconds(1);
		Assert.Equal("Number_2", Get("MapNumber"));
		Assert.Equal("Battle", Get("MapState_1"));
		// The label's prefix comes from the localization table, so the test compares against
		// LO.UILabelString and not a literal.
		Assert.StartsWith(LO.UILabelString("Text_1_137"), GameWorld.Find<csEnemyCreateController>().mStageLabel.text);
	}

	[Fact]
	public void ResistanceCutsAHitsShareAndACriticalHitDoesHalfAgain()
	{
		using var w = new GameWorld(_server: true);
		ToBattle(w);
		csHeroBase hero = Deploy(0);
		// The enemy is filtered down to an ordinary, living, unshielded one. That keeps boss, ore,
		// gold and shield rules out of the damage arithmetic.
		csEnemyBase enemy = All<csEnemyController>().First(e => !e.mIsBoss && !e.mIsMiddleBoss && !e.mIsOre && !e.mIsGold && !e.mDieState && e.mShieldObj == null && e.mCurrHp > 0);
		// Setting both fields to 1000 gives every assertion below a round starting point. SubHp
		// returns the HP left after each hit.
		enemy.mMaxHp = enemy.mCurrHp = 1000;
		enemy.mDamageDown = 0.25f;
		// 100 × (1 − 0.25) = 75 taken, so 1000 − 75 = 925.
		Assert.Equal(925, enemy.SubHp(100, null, true));	// physical: a quarter held back
		// The full 100 lands: 925 − 100 = 825.
		Assert.Equal(825, enemy.SubHp(100, null, false));	// magic: no magic resistance here
		Assert.Equal(738, enemy.SubHp(100, null, true, false, false, 0.2f, false, 0, 0.125f));	// armour break: 12.5 held back, rounded up
		// Setting mSelectEnemy makes the normal attack hit this enemy instead of one the hero
		// picks itself.
		hero.mSelectEnemy = enemy.gameObject;
		// mCri is set to 100 so that the hit comes out critical, as the asserted damage of 30
		// shows.
		hero.mCri = 100;
		hero.mAttack = 20;
		// Resistance is cleared so the critical hit arrives unreduced: 738 − 30 = 708.
		enemy.mDamageDown = 0;
		UnityEngine.Random.InitState(1);	// no 6% bonus roll (csHeroBase.AddDamage) on this hit
		EngineHost.Call(hero, "HeroNormalAttack");
		Assert.Equal(708, enemy.mCurrHp);	// 20 × 1.5
	}

	[Fact]
	public void RosterSendsAHeroInAndBackLevelsItUpAndOpensASlot()
	{
		using var w = new GameWorld(_server: true);
		ToBattle(w);
		var buttons = GameWorld.Find<csHeroButtonController>().mListButton;
		// The count is kept as a string to compare before and after, with no parsing.
		string before = Get("BattleHeroCount");
		csHeroBase hero = Deploy(0);
		Assert.Equal("Battle", csPlayerInfoManager.GetInstance().GetHeroInfo(0, "BattleState"));
		Assert.NotEqual(before, Get("BattleHeroCount"));
		// A deployed hero gets an HP bar on screen.
		Assert.Contains(Program.Screen(), l => l.Contains("HeroHpBar(Clone)/mHpLabel"));
		// With 1000 gold added, the level-up below costs 200 (1000 → 800) and the fifth slot costs
		// 500 (800 → 300).
		csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", "1000", false);
		EngineHost.Call(buttons[0], "ButtonActionHeroLevelUp");
		Assert.Equal("2", csPlayerInfoManager.GetInstance().GetHeroInfo(0, "Level"));
		Assert.Equal("800", Count("CurrentGold"));
		EngineHost.Call(buttons[0], "ButtonActionBattle");	// back to its slot
		// A tenth of a second lets the recalled hero and its bar be removed.
		EngineHost.RunSeconds(0.1f);
		Assert.DoesNotContain(Program.Screen(), l => l.Contains("HeroHpBar"));	// its bar went with it
		Assert.Equal(before, Get("BattleHeroCount"));
		Assert.NotEqual("Battle", csPlayerInfoManager.GetInstance().GetHeroInfo(0, "BattleState"));
		EngineHost.Call(buttons[4], "ButtonActionSlotOpen");	// the fifth slot is for sale: 500 gold
		// The slot purchase completes through the confirm popup's Listener with "ButtonActionYes",
		// not through the first button alone.
		EngineHost.Call(buttons[4], "Listener", "ButtonActionYes");
		Assert.Equal("Count_5", Get("OpenHeroButtonSlotCount"));
		Assert.Equal("300", Count("CurrentGold"));
	}

	[Fact]
	public void TheWhiteDovesQuestIsAcceptedIntoTheBookAndSpendsADailyCharge()
	{
		using var w = new GameWorld(_server: true);
		ToBattle(w);
		GameWorld.Tap("csHeroEventPopupController", "ButtonActionClose");	// the event popup that the tutorial's end opens
		// Waiting for the black dove first clears it out of the way, so the white dove that
		// follows is the one touched.
		Assert.True(GameWorld.StepUntil(() => Dove("Black") != null));	// the black dove comes first: its deal is left
		Touch();
		GameWorld.Tap("csDealController", "ButtonActionExit");
		// The white dove can take a long time to appear, so the bound is 60 × 400 tries.
		Assert.True(GameWorld.StepUntil(() => Dove("White") != null, 60 * 400));
		// The daily quest charge is read before acceptance, so the decrement can be checked.
		string charges = Count("QuestCount");
		Touch();
		GameWorld.Tap("csQuestScrollController", "ButtonActionOk");
		Assert.Equal(int.Parse(charges) - 1, int.Parse(Count("QuestCount")));
		// Accepting files exactly one quest in the book.
		Assert.Single(csPlayerInfoManager.GetInstance().GetQuestInfo());
		var quest = csPlayerInfoManager.GetInstance().GetQuestInfo(0);
		GameWorld.Tap("MainController", "ButtonActionShowQuestPopup");
		// The "0" and "Y" passed to RefreshRightPage select the first quest in the list, as a tap
		// on its entry would.
		GameWorld.Tap("csQuestPopupController", "RefreshRightPage", "0", "Y");	// the list entry's tap
		// Claiming an unfinished quest leaves it in the book.
		GameWorld.Tap("csQuestPopupController", "ButtonActionGet");
		Assert.Single(csPlayerInfoManager.GetInstance().GetQuestInfo());	// not done yet: nothing paid
		// The quest type is chosen at random, so only one branch runs per test run.
		if (quest["Type"] == "Monster")
		{
			csHeroBase hero = Deploy(0);
			GameWorld.StepUntil(() =>
			{
				// Triple max HP as magic damage kills each living enemy in one hit and credits the
				// hero.
				foreach (csEnemyBase e in All<csEnemyController>().Where(e => !e.mDieState).ToList()) e.SubHp(e.mMaxHp * 3, hero.gameObject, false);
				var ec = GameWorld.Find<csEnemyCreateController>();
				if (ec.mBossCreating) GameWorld.Tap("csEnemyCreateController", "Listener", "BossWarningEnd");	// ten kills call the boss
				// The cover clip's end is delivered every try, which lets a new wave or stage
				// start after a boss.
				GameWorld.Tap("csEnemyCreateController", "Listener", "BlackCoverOn");
				// The loop ends when the quest's CurrentCount string equals its target Count
				// string.
				return csPlayerInfoManager.GetInstance().GetQuestInfo(0, "CurrentCount") == quest["Count"];
			}, 60 * 120);
			string before = Count("CurrentGold");	// a monster quest pays gold
			GameWorld.Tap("csQuestPopupController", "RefreshRightPage", "0", "Y");
			GameWorld.Tap("csQuestPopupController", "ButtonActionGet");
			Assert.Empty(csPlayerInfoManager.GetInstance().GetQuestInfo());
			// The reward is the quest's RewardValue added to the gold held just before the claim.
			Assert.Equal(int.Parse(before) + int.Parse(quest["RewardValue"]), int.Parse(Count("CurrentGold")));
		}
		else
		{
			GameWorld.Tap("csQuestPopupController", "ButtonActionGiveUp");
			GameWorld.Tap("csQuestPopupController", "ButtonActionGiveUpOk");
			Assert.Empty(csPlayerInfoManager.GetInstance().GetQuestInfo());
			Assert.Equal(charges, Count("QuestCount"));	// giving up returns the day's charge
		}
	}

	[Fact]
	public void TheBlackDovesGemDealRaisesTheYearSalaryAndAnotherDoveCanBeBought()
	{
		using var w = new GameWorld(_server: true);
		ToBattle(w);
		GameWorld.Tap("csHeroEventPopupController", "ButtonActionClose");	// a touch counts with no popup open
		// The 1000 extra gems cover both the gem deal and the dove bought at the end.
		csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "1000", false);
		GameWorld.StepUntil(() => Dove("Black") != null);	// the tutorial's end starts the dove timer
		csDoveController dove = Dove("Black");
		long salary = long.Parse(Count("YearSalary"));
		string deals = Get("DealCount");
		Touch();
		// Unity's == treats a destroyed object as null, so this checks that the touched dove was
		// destroyed.
		Assert.True(dove == null);	// the touched dove flies off
		GameWorld.Tap("csDealController", "ButtonActionGemDeal");
		GameWorld.Tap("csDealController", "Listener", "GemDealYes");
		// The four seconds let the deal's result clip play before the contract is signed.
		EngineHost.RunSeconds(4);
		GameWorld.Tap("csDealController", "ButtonActionSign");
		EngineHost.RunSeconds(4);
		long raised = long.Parse(Count("YearSalary"));
		// Integer arithmetic: with a salary of 700000, 700000 × 103 / 100 = 721000, and the raise
		// must go past that. The message shows both values on failure.
		Assert.True(raised > salary * 103 / 100, raised + " after " + salary);
		// A signed deal changes DealCount.
		Assert.NotEqual(deals, Get("DealCount"));
		string gems = Count("CurrentGem");
		GameWorld.Tap("MainController", "ButtonActionDove");	// buy a dove now: 5 gems at this salary
		GameWorld.Tap("csBlackDoveCreatePopup", "ButtonActionGem");
		// The dove costs exactly 5 gems at this salary, from the count taken just before the
		// purchase.
		Assert.Equal(int.Parse(gems) - 5, int.Parse(Count("CurrentGem")));
		Assert.Contains(All<csDoveController>(), d => d.mDoveState == "Black");
	}

	[Fact]
	public void TheNormalDealSpendsHonorAndFailsThreeTimesInTen()
	{
		using var w = new GameWorld(_server: true);
		ToBattle(w);
		// 200 honor pays for exactly two normal deals of 100 each (200 → 100 → 0).
		csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "200", false);
		long salary = long.Parse(Count("YearSalary"));
		GameWorld.Tap("csPopupController", "DealPopupCreate");	// what the black dove's touch opens
		// Seeding Unity's random generator makes the deal's roll repeat from run to run.
		UnityEngine.Random.InitState(2);	// the roll: 77, a fail
		GameWorld.Tap("csDealController", "ButtonActionNormalDeal");
		EngineHost.RunSeconds(4);
		Assert.Equal("100", Count("CurrentHonor"));
		// A failed deal leaves the salary as it was.
		Assert.Equal(salary, long.Parse(Count("YearSalary")));
		// DealCount stays empty until a deal is signed.
		Assert.Equal("", Get("DealCount"));
		// The deal panel is shown again so a second deal can be started.
		GameWorld.Tap("csDealController", "ButtonActionShow");
		UnityEngine.Random.InitState(3);	// 29, a success, and 4% more
		GameWorld.Tap("csDealController", "ButtonActionNormalDeal");
		EngineHost.RunSeconds(4);
		GameWorld.Tap("csDealController", "ButtonActionSign");
		EngineHost.RunSeconds(4);
		Assert.Equal("0", Count("CurrentHonor"));
		// Both bounds use integer division and InRange includes both ends. The upper bound adds
		// 10000 of room.
		Assert.InRange(long.Parse(Count("YearSalary")), salary * 105 / 100, salary * 107 / 100 + 10000);
	}

	[Fact]
	public void TheGoldMinesOrePaysItsLevelsGoldAndLeadsBackToTheMap()
	{
		using var w = new GameWorld(_server: true);
		ToBattle(w);
		csHeroBase hero = Deploy(0);
		// "RESULT=10" picks the gold mine's map button.
		GameWorld.Tap("csMapButtonController", "Listener", "ButtonReady", "RESULT=10");
		GameWorld.Tap("csGoldMineEnterController", "ButtonActionGoldMine2");
		Assert.Equal("Number_11", Get("MapNumber"));
		Assert.Equal("Level_2", Get("GoldMineLevel"));
		// The ore spawns some frames after entry, so the test polls for it.
		GameWorld.StepUntil(() => All<csEnemyBase>().Any(e => e.mIsGold));
		csEnemyBase ore = All<csEnemyBase>().Single(e => e.mIsGold);
		int gold = int.Parse(Count("CurrentGold"));
		ore.SubHp(ore.mMaxHp, hero.gameObject, true);
		EngineHost.Step();
		// A level 2 mine's ore pays 24000 gold.
		Assert.Equal(gold + 24000, int.Parse(Count("CurrentGold")));
		GameWorld.Tap("csGoldMineClearController", "ButtonActionOk");
		// One second lets the clear panel's OK move back to the map.
		EngineHost.RunSeconds(1);
		Assert.Equal("Number_1", Get("MapNumber"));
	}

	[Fact]
	public void TheGoldMineRunsOutAfterTwoMinutesAndALateOrePaysNothing()
	{
		using var w = new GameWorld(_server: true);
		ToBattle(w);
		csHeroBase hero = Deploy(0);
		GameWorld.Tap("csMapButtonController", "Listener", "ButtonReady", "RESULT=10");
		// Level 1 is enough here, since the ore is never paid.
		GameWorld.Tap("csGoldMineEnterController", "ButtonActionGoldMine1");
		GameWorld.StepUntil(() => All<csEnemyBase>().Any(e => e.mIsGold));
		string gold = Count("CurrentGold");
		// 125 seconds of game time passes the mine's two-minute limit by five seconds.
		EngineHost.RunSeconds(125);	// two minutes on the clock
		Assert.Contains(Program.Screen(), l => l.EndsWith("GoldMineFailPanel(Clone)"));
		csEnemyBase ore = All<csEnemyBase>().Single(e => e.mIsGold);
		ore.SubHp(ore.mMaxHp, hero.gameObject, true);
		EngineHost.Step();
		// The gold count is compared as a string with the value from before the timeout, so any
		// payment would fail it.
		Assert.Equal(gold, Count("CurrentGold"));
		GameWorld.Tap("csGoldMineClearController", "ButtonActionOk");
		EngineHost.RunSeconds(1);
		Assert.Equal("Number_1", Get("MapNumber"));
	}

	[Fact]
	public void TheTowerTakesOneOfThreeDailyEntriesPaysWhatItsFloorsGaveAndTheTreeCountsApart()
	{
		using var w = new GameWorld(_server: true);
		ToBattle(w);
		csHeroBase hero = Deploy(0);
		// "RESULT=11" picks the tower's map button.
		GameWorld.Tap("csMapButtonController", "Listener", "ButtonReady", "RESULT=11");
		GameWorld.Tap("csTowerPopupController", "ButtonActionEnter");
		// One of the three daily entries is spent, leaving Count_2.
		Assert.Equal("Count_2", Get("WaveEnterCount"));
		Assert.Equal("Number_12", Get("MapNumber"));
		GameWorld.StepUntil(() => All<csEnemyBase>().Any(e => e.mIsCastle));
		csEnemyBase castle = All<csEnemyBase>().Single(e => e.mIsCastle);
		// Killing the castle ends the floor and moves the tower to the next wave.
		castle.SubHp(castle.mMaxHp, hero.gameObject, true);
		EngineHost.RunSeconds(1);
		Assert.Equal("Wave_2", Get("WaveStage"));
		// WaveGetGem carries a "Count_" prefix, which is stripped so the gems won on the floor can
		// be parsed.
		string gems = Get("WaveGetGem").Replace("Count_", ""), total = Count("CurrentGem");
		Assert.NotEqual("0", gems);
		// Giving up banks the gems gathered so far.
		GameWorld.Tap("csEnemyCreateController", "TowerGiveUp");
		EngineHost.RunSeconds(2);
		Assert.Equal(int.Parse(total) + int.Parse(gems), int.Parse(Count("CurrentGem")));
		GameWorld.Tap("csTowerPopupController", "ButtonActionClearEnd");
		EngineHost.RunSeconds(1);
		Assert.Equal("Number_1", Get("MapNumber"));
		// "RESULT=20" picks the Christmas tree.
		GameWorld.Tap("csMapButtonController", "Listener", "ButtonReady", "RESULT=20");	// the Christmas tree keeps its own count
		GameWorld.Tap("csTowerPopupController", "ButtonActionEnter");
		Assert.Equal("Count_2", Get("TreeEnterCount"));
		// The tower's count still reads Count_2, so the tree's entry did not spend it.
		Assert.Equal("Count_2", Get("WaveEnterCount"));
	}

	[Fact]
	public void TheDevilDomesFloorIsPostedToTheRankingWhenThePlayerLeavesAndHeavenIsMapEight()
	{
		using var w = new GameWorld(_server: true);
		ToBattle(w);
		// The dome's entry popup opens from the battle scene's stage controller.
		GameWorld.Tap("csEnemyCreateController", "ButtonActionDavilEnterPopup");
		GameWorld.Tap("csDavilEnterPopup", "ButtonActionEnter");
		Assert.True(GameWorld.StepUntil(() => EngineHost.ActiveScene == "SceneStory"));	// the first entry tells its story
		Story();
		Assert.True(GameWorld.StepUntil(() => EngineHost.ActiveScene == "SceneBattle"));
		EngineHost.RunSeconds(1);
		Assert.Equal("Number_7", Get("MapNumber"));	// and leads into the dome
		// "RESULT=0" leaves the dome for map 1. The dome's floor is only posted on this leave.
		GameWorld.Tap("csMapButtonController", "Listener", "ButtonReady", "RESULT=0");
		EngineHost.RunSeconds(1);
		Assert.Equal("Number_1", Get("MapNumber"));
		// The 100 extra gems pay for the gem entry, which costs 20 (100 → 80).
		csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "100", false);
		GameWorld.Tap("csEnemyCreateController", "ButtonActionDavilEnterPopup");
		GameWorld.Tap("csDavilEnterPopup", "ButtonActionSecondStage");
		GameWorld.Tap("csDavilEnterPopup", "ButtonActionGemEnter");	// the free entry waits out its cooldown
		GameWorld.Tap("csDavilEnterPopup", "Listener", "GemEnterYes");
		// The second stage starts on floor 26.
		Assert.Equal("Number_26", Get("StageNumber"));
		Assert.Equal("80", Count("CurrentGem"));
		csHeroBase hero = Deploy(0);
		GameWorld.Tap("csEnemyCreateController", "ButtonActionBossCreate");
		GameWorld.Tap("csEnemyCreateController", "Listener", "BossWarningEnd");
		csEnemyBase boss = All<csEnemyBase>().Single(e => e.mIsBoss);
		boss.SubHp(boss.mMaxHp * 3, hero.gameObject, false);	// magic: the dome holds back physical hits
		GameWorld.Tap("csEnemyCreateController", "Listener", "BlackCoverOn");	// the floor change's cover clip
		// Beating the boss moves up one floor, to 27. The label ends with a space, the floor
		// number and a localized suffix.
		Assert.EndsWith(" 27" + LO.UILabelString("Text_1_145"), GameWorld.Find<csEnemyCreateController>().mStageLabel.text);
		GameWorld.Tap("csMapButtonController", "Listener", "ButtonReady", "RESULT=0");
		EngineHost.RunSeconds(1);
		GameWorld.Tap("csEnemyCreateController", "ButtonActionHeavenEnterPopup");	// heaven is map 8, with its own story first
		GameWorld.Tap("csDavilEnterPopup", "ButtonActionEnter");	// free: its own cooldown, while the dome's runs
		Assert.Equal("Number_8", Get("StorySceneNumber"));
		// The server data file is normalized by removing spaces and lowercasing, so "floor":26
		// matches however the JSON is formatted. The posted floor is 26, not 27.
		Assert.Contains("\"floor\":26", File.ReadAllText(w.ServerDataFile).Replace(" ", "").ToLowerInvariant());	// the server stand-in keeps the best floor
		Story();
		Assert.True(GameWorld.StepUntil(() => EngineHost.ActiveScene == "SceneBattle"));
		EngineHost.RunSeconds(1);
		Assert.Equal("Number_8", Get("MapNumber"));
		hero = Deploy(0);
		GameWorld.Tap("csEnemyCreateController", "ButtonActionBossCreate");
		GameWorld.Tap("csEnemyCreateController", "Listener", "BossWarningEnd");
		boss = All<csEnemyBase>().Single(e => e.mIsBoss);
		// Heaven takes a physical hit.
		boss.SubHp(boss.mMaxHp * 3, hero.gameObject, true);
		GameWorld.Tap("csEnemyCreateController", "Listener", "BlackCoverOn");
		// Heaven's floor label reads 2 after one boss.
		Assert.EndsWith(" 2" + LO.UILabelString("Text_1_145"), GameWorld.Find<csEnemyCreateController>().mStageLabel.text);
		GameWorld.Tap("csMapButtonController", "Listener", "ButtonReady", "RESULT=0");
		EngineHost.RunSeconds(1);
		// Leaving heaven at floor 2 adds no "C" entry to the server file.
		Assert.DoesNotContain("\"C\"", File.ReadAllText(w.ServerDataFile));	// heaven's first floors (under 26) go unranked
		Assert.Equal("Number_1", Get("MapNumber"));
	}

	[Fact]
	public void AutoSwitchesWithNoAdReadyGrantTheSpeedUpAndRefuseAutoGoldWithoutItsUpgrade()
	{
		using var w = new GameWorld(_server: true);
		ToBattle(w);
		GameWorld.Tap("MainController", "ButtonActionShowAutoPopup");
		GameWorld.Tap("csAutoPopupController", "ButtonAction_2_On");
		csSlotBuyPopup ask = GameWorld.Find<csSlotBuyPopup>();
		// The yes button's mTag names the branch for when no ad is available.
		Assert.Equal("UnityAdsSpeddUpYes_NoHave", ask.mYesButton.mTag);	// the ads stand-in has nothing ready
		// Pressing that yes grants the speed-up directly: state Y and Time_1200.
		EngineHost.Call(ask.mYesButton, "ButtonAction");
		Assert.Equal("Y", Get("HeroSpeedUpState"));
		Assert.Equal("Time_1200", Get("HeroSpeedUpTime"));
		GameWorld.Tap("csAutoPopupController", "ButtonAction_1_On");
		// Last picks the popup this tap just opened, since the speed-up's popup may still be
		// active.
		ask = All<csSlotBuyPopup>().Last();
		Assert.Equal("UnityAddSkillYes_NoHave", ask.mYesButton.mTag);
		Assert.False(ask.mYesButton.gameObject.activeSelf);	// no ad: the offer is shown under a cover, with no yes
		GameWorld.Tap("csAutoPopupController", "Listener", "UnityAddSkillYes");	// the yes when an ad is ready
		// The two calls imitate a ready ad being accepted and then finished, and only then does
		// SkillAutoState turn to Y.
		GameWorld.Tap("MainController", "UnityAddEnd");	// what the finished ad calls
		Assert.Equal("Y", Get("SkillAutoState"));
		GameWorld.Tap("csAutoPopupController", "ButtonAction_3_On");
		Assert.NotEqual("Y", Get("GetGoldAutoState"));	// auto gold needs the Item_06 upgrade
		// Item_06_Level at 1 meets the upgrade that auto gold checks.
		csCashItemInfoManager.GetInstance().SetItemCount("Item_06_Level", "1");
		GameWorld.Tap("csAutoPopupController", "ButtonAction_3_On");
		Assert.Equal("Y", Get("GetGoldAutoState"));
	}

	[Fact]
	public void TheAntiMacroQuizComesAfterHalfAnHourAndTheRightSumPaysHonor()
	{
		using var w = new GameWorld(_server: true);
		ToBattle(w);
		// The in-progress time is set five short of the popup's end time, so the quiz is due
		// within a few seconds of game time.
		csTimerCheckedUtill.GetInstance().mMacroPoupIngTime = csTimerCheckedUtill.GetInstance().mMacroPopupEndTime - 5;	// half an hour has gone by
		// The bound is 60 × 10 tries.
		Assert.True(GameWorld.StepUntil(() => GameWorld.Find<csMacroPopup>() != null, 60 * 10));
		csMacroPopup quiz = GameWorld.Find<csMacroPopup>();
		// One more frame lets the popup fill its labels.
		EngineHost.Step();
		// Every space-separated token made only of digits is added up. For example, "12 + 7 = ?"
		// gives 12 + 7 = 19.
		int sum = quiz.mQuestLabel.text.Split(' ').Where(t => t.All(char.IsDigit)).Sum(int.Parse);
		// Buttons are named from 1, so the 0-based index of the matching label is raised by one.
		int right = quiz.mButtonLabel.FindIndex(l => l.text == sum.ToString()) + 1;
		string honor = Count("CurrentHonor");
		GameWorld.Tap("csMacroPopup", "ButtonAction_" + right);
		// A right answer pays 10 to 50 honor, both ends included.
		Assert.InRange(int.Parse(Count("CurrentHonor")) - int.Parse(honor), 10, 50);
	}

	[Fact]
	public void TheDragonFightsTheDeployedHeroesAndItsDeathLeadsBackToTheHouse()
	{
		using var w = new GameWorld(_server: true);
		ToBattle(w);
		GameWorld.Tap("csMapButtonController", "ButtonActionHouseMove");
		// The move clip's end is delivered by hand. Without it, the scene change does not start.
		GameWorld.Tap("csMapButtonController", "Listener", "MoveMent");	// the move clip's end
		Assert.True(GameWorld.StepUntil(() => EngineHost.ActiveScene == "SceneHouse"));
		EngineHost.RunSeconds(1);
		GameWorld.Tap("MainController", "ButtonActionDragonMove");
		GameWorld.Tap("csHouseController", "Listener", "MoveMent");
		Assert.True(GameWorld.StepUntil(() => EngineHost.ActiveScene == "SceneDragon"));
		EngineHost.RunSeconds(1);
		var map = GameWorld.Find<csDragonMapController>();
		csEnemyDragonController dragon = map.mDragonController;
		// The dragon starts at the MaxHp given in its XML data for dragon "1".
		Assert.Equal(int.Parse(csPlayerInfoManager.GetInstance().GetXmlData("Dragon", "1")["MaxHp"]), dragon.mCurrHp);
		var buttons = GameWorld.Find<csHeroButtonController>().mListButton;
		csHeroBase hero = Deploy(0);
		// The breath's start and end are fired by hand. The hero is hit once, for exactly mAtk_1.
		GameWorld.Tap("csEnemyDragonController", "Attack_1_Start");	// the breath reaches the hero where it was sent in
		GameWorld.Tap("csEnemyDragonController", "Attack_1_End");
		Assert.Equal(hero.mMaxHp - dragon.mAtk_1, hero.mCurrHp);
		EngineHost.Call(buttons[0], "ButtonActionBattle");	// back to its slot
		// Recalling the only hero empties the map's hero list.
		Assert.Empty(map.mHeroList);
		hero = Deploy(1);
		// The second hero walks for three seconds to reach melee range. Clips then lands at least
		// one hit.
		EngineHost.RunSeconds(3);	// it walks up to the dragon
		Clips(1);
		Assert.True(dragon.mCurrHp < dragon.mMaxHp);
		GameWorld.Tap("csEnemyDragonController", "AttackTiming");	// the close attack
		// The close attack hits the new hero once, for mAtk_2.
		Assert.Equal(hero.mMaxHp - dragon.mAtk_2, hero.mCurrHp);
		// Up to 1000 hits are dealt until the dragon dies. The assertion that follows checks its
		// HP reached exactly 0, not below.
		for (int i = 0; i < 1000 && !dragon.mDieState; i++) EngineHost.Call(hero, "AttackTiming");
		Assert.Equal(0, dragon.mCurrHp);
		GameWorld.Tap("csDragonMapController", "Listener", "MoveMent");	// the scene move's clip end
		Assert.True(GameWorld.StepUntil(() => EngineHost.ActiveScene == "SceneHouse"));
	}

	[Fact]
	public void AFallenHeroRespawnsForAGemButNotForAnAdThatIsNeverReady()
	{
		using var w = new GameWorld(_server: true);
		ToBattle(w);
		var button = GameWorld.Find<csHeroButtonController>().mListButton[0];
		csHeroBase hero = Deploy(0);
		// Damage of twice the max HP is enough to kill the hero.
		hero.SubHp(hero.mMaxHp * 2);
		// One second lets the death update the hero's saved BattleState.
		EngineHost.RunSeconds(1);
		Assert.Equal("Die", csPlayerInfoManager.GetInstance().GetHeroInfo(0, "BattleState"));
		EngineHost.Call(button, "ButtonActionRespawn");
		// The ad path does not respawn the hero, because no ad is ready. UnityAddState is left as
		// "Respawn".
		GameWorld.Tap("csRespawnPopup", "ButtonActionUnityAdd");
		EngineHost.RunSeconds(1);
		Assert.Equal("Die", csPlayerInfoManager.GetInstance().GetHeroInfo(0, "BattleState"));
		Assert.Equal("Respawn", Get("UnityAddState"));
		string gems = Count("CurrentGem");
		EngineHost.Call(button, "ButtonActionRespawn");
		GameWorld.Tap("csRespawnPopup", "ButtonActionRespawn");
		// A gem respawn costs 1 gem and changes the state from "Die".
		Assert.Equal(int.Parse(gems) - 1, int.Parse(Count("CurrentGem")));
		Assert.NotEqual("Die", csPlayerInfoManager.GetInstance().GetHeroInfo(0, "BattleState"));
	}

	[Fact]
	public void TheChristmasEventBossComesOnCallAndLeavesTheMapUncleared()
	{
		using var w = new GameWorld(_server: true);
		// The file is written before ToBattle, so the event list is in place when the game reads
		// it at boot.
		File.WriteAllText(w.ServerDataFile, "{\"events\":[\"EVENT_CHRISTMAS\"]}");	// the server's event list, kept by hand
		ToBattle(w);
		// The event is saved as a "Y" flag under its own name.
		Assert.Equal("Y", Get("EVENT_CHRISTMAS"));
		csHeroBase hero = Deploy(0);
		GameWorld.Tap("MainController", "EventBoss");
		csEnemyBase boss = All<csEnemyBase>().Single(e => e.mIsBoss);
		Assert.True(boss.mChristmasBoss);
		boss.SubHp(boss.mMaxHp * 3, hero.gameObject, false);
		EngineHost.Step();
		Assert.True(boss.mDieState);
		// MapClearState_1 stays empty, as it was before, unlike the regular boss, which sets it to
		// "Y".
		Assert.Equal("", Get("MapClearState_1"));
	}
}
