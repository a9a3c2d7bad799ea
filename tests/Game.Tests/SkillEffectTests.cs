// Shots and skills in the battle, through the game's own prefabs: a hero from a mail's hero card is deployed, its
// skill is cast with its skill button, and what its effect's trigger meets loses or gains HP.
using System.Linq;
using UnityEngine;
using Xunit;

public class SkillEffectTests
{
	// A new player in the battle with one more hero, from a mail's hero card; the hero deployed from its slot (2).
	static csHeroBase Recruit(GameWorld _w, string _key)
	{
		ServerStoreOptionsTests.Data(_w, "mails", "[{\"pid\":30,\"title\":\"Hero\",\"message\":\"card\",\"item\":\"Hero\",\"desc\":\"" + _key + "\",\"count\":\"1\"}]");
		BattleTests.ToBattle(_w);
		GameWorld.Tap("csHeroEventPopupController", "ButtonActionClose");
		GameWorld.Tap("MainController", "ButtonActionMailBox");
		Assert.True(ServerStoreOptionsTests.Wait(() => GameWorld.Find<csMailPopupController>().mMailDataContailner.Count > 0));
		GameWorld.Tap("csPopupController/mAnchor_Center/Message_Panel(Clone)/mListObj_0", "ButtonActilRead");
		GameWorld.Tap("csMailPopupController", "ButtonActionGetItem");
		GameWorld.Tap("csMailGetPopup", "ButtonActionOk");
		GameWorld.Tap("csMailPopupController", "ButtonActilClose");
		return BattleTests.Deploy(2);
	}

	// Swings until the hero's skill button shows, then lets the shots in flight land.
	static void SkillButton()
	{
		Assert.True(GameWorld.StepUntil(() => { BattleTests.Clips(1); return GameObject.Find("SkillButton(Clone)") != null; }, 200));
		EngineHost.RunSeconds(3);
	}

	static csEnemyBase[] Enemies() => BattleTests.All<csEnemyBase>().Where(e => !e.mDieState && e.mCurrHp > 0).ToArray();

	[Fact]
	public void AMagesShotLowersAnEnemysHp()
	{
		using var w = new GameWorld(_server: true);
		Recruit(w, "Hero_16");
		Assert.True(GameWorld.StepUntil(() => { BattleTests.Clips(1); return Enemies().Any(e => e.mCurrHp < e.mMaxHp); }, 20));
	}

	[Fact]
	public void TheFireballHitsTheEnemyItMeetsAndNotOneAwayFromIt()
	{
		using var w = new GameWorld(_server: true);
		csHeroBase mage = Recruit(w, "Hero_16");	// Skill_20
		Assert.True(GameWorld.StepUntil(() => { BattleTests.Clips(1); return Enemies().Length >= 2; }, 100));
		SkillButton();
		csEnemyBase target = mage.mSelectEnemy.GetComponent<csEnemyBase>(), far = Enemies().First(e => e != target);
		float side = target.transform.position.x > mage.transform.position.x ? 1f : -1f;
		far.transform.position = new Vector3(Mathf.Clamp(target.transform.position.x + side, -1.6f, 1.6f), far.transform.position.y, 0f);
		int targetHp = target.mCurrHp, farHp = far.mCurrHp;
		GameWorld.Tap("SkillButton(Clone)", "ButtonAction");
		EngineHost.Call(mage, "AttackTiming");
		Assert.NotNull(GameObject.Find("Skill_Fireball(Clone)"));
		EngineHost.RunSeconds(0.5f);
		Assert.True(target.mCurrHp < targetHp);
		Assert.Equal(farHp, far.mCurrHp);
	}

	[Fact]
	public void TheHealingFieldHealsAHurtHero()
	{
		using var w = new GameWorld(_server: true);
		csHeroBase healer = Recruit(w, "Hero_10");	// Skill_4
		SkillButton();
		csHeroBase hurt = BattleTests.Deploy(0);
		hurt.SubHp(hurt.mMaxHp / 2);
		int hp = hurt.mCurrHp;
		GameWorld.Tap("SkillButton(Clone)", "ButtonAction");
		EngineHost.Call(healer, "AttackTiming");
		Assert.NotNull(healer.mHealingFieldObj);
		EngineHost.RunSeconds(6);
		Assert.True(hurt.mCurrHp > hp);
		Assert.True(healer.mHealingFieldObj == null);
	}
}
