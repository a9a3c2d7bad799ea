// The skill effect controllers: damage reaches what is in range and nothing else; the healing field heals and goes.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SkillEffectTests : IDisposable
{
	readonly GameWorld mWorld = new GameWorld();

	public void Dispose() => mWorld.Dispose();

	static T Body<T>(string _name, float _x, float _size, string _tag = "Untagged") where T : Component
	{
		var go = new GameObject(_name) { tag = _tag };
		go.transform.position = new Vector3(_x, 0f, 0f);
		go.AddComponent<BoxCollider2D>().size = new Vector2(_size, _size);
		return go.AddComponent<T>();
	}

	static csEnemyBase Enemy(float _x)
	{
		csEnemyBase enemy = Body<csEnemyBase>("Enemy", _x, 0.2f, "enemy");
		enemy.mMaxHp = enemy.mCurrHp = 1000;
		// A shield turns hits into heals; a plain enemy has none.
		enemy.mShieldObj = null;
		enemy.mHpBar = new GameObject("HpBar").AddComponent<csHeroProgressBarController>();
		return enemy;
	}

	[Fact]
	public void FireballHitsAnEnemyInRangeAndNotOneOutOfRange()
	{
		csEnemyBase near = Enemy(0.8f), far = Enemy(2.5f);
		csFireBallController fire = Body<csFireBallController>("Fireball", 0.1f, 0.1f);
		fire.mSelectEnemy = new List<GameObject> { near.gameObject, far.gameObject };
		fire.ShowFireBall(new GameObject("Hero"), 100, fire.gameObject.AddComponent<Animator>(), new Vector3(1.6f, 0f, 0f), false, 0, 0f, false, false);
		EngineHost.RunSeconds(3f);
		Assert.Equal(900, near.mCurrHp);
		Assert.Equal(1000, far.mCurrHp);
		Assert.True(fire == null);
	}

	[Fact]
	public void WhirlwindHitsAnEnemyInRangeAndNotOneOutOfRange()
	{
		csEnemyBase near = Enemy(0.3f), far = Enemy(1.2f);
		var hero = new GameObject("Hero").AddComponent<csHeroBase>();
		csWhirlwindController wind = Body<csWhirlwindController>("Whirlwind", 0f, 1f);
		wind.transform.parent = hero.transform;
		hero.mWhirlwindState = true;
		wind.ShowWhirlwind(10, hero.gameObject, false, 0);
		EngineHost.RunSeconds(6f);
		Assert.Equal(900, near.mCurrHp);
		Assert.Equal(1000, far.mCurrHp);
		Assert.False(hero.mWhirlwindState);
		Assert.True(wind == null);
	}

	[Fact]
	public void HealingFieldHealsAHurtHeroAndThenIsGone()
	{
		var hero = new GameObject("Hero").AddComponent<csHeroBase>();
		hero.mMaxHp = 1000;
		hero.mCurrHp = 500;
		hero.mProgressController = new GameObject("HpBar").AddComponent<csHeroProgressBarController>();
		hero.mHeroButton = new GameObject("HeroButton").AddComponent<csHeroButtonDragDrop>();
		var field = new GameObject("HealGround").AddComponent<csHealingFieldController>();
		hero.mHealingFieldObj = field.gameObject;
		field.mHeroObj = new List<GameObject> { hero.gameObject };
		field.mHeal = 50;
		field.StartHealingField();
		EngineHost.RunSeconds(6f);
		Assert.Equal(750, hero.mCurrHp);
		Assert.True(field == null);
		// The caster may cast a new field again.
		Assert.True(hero.mHealingFieldObj == null);
	}
}
