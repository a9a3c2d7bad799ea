/*
 * Turns a skill id string such as "Skill_5" into its in-game effect. It plays a sound, spawns the
 * skill's prefab and reads the skill's percentage or duration from the item XML table through
 * csGameInfoController. It then scales the caster's attack by that value and hands the result to
 * an enemy, a hero or the spawned controller. Most public Action methods pick a branch by
 * comparing _type, so an id they do not list does nothing; ActionSkillHellBoom and ActionSpeedUp
 * have no such branches. Heroes and enemies come from the stage's enemy controller or, when that
 * reference is null, from the dragon map controller. Timed effects (thunder strikes, shields, the
 * attack buff) are finished by Invoke callbacks on this component, which read fields the casting
 * method set beforehand.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroSkillController : MonoBehaviour
{
	/// <summary>
	/// Skill_3 and Skill_37 overwrite this with FieldHeroes() before looping, so afterwards it
	/// refers to the same list object the field controller holds, not a copy.
	/// </summary>
	public List<GameObject> mHeroObj = new List<GameObject>();
	/// <summary>
	/// Every use reassigns it first: HellBoom and Aggro store a copy of the field's enemies, while
	/// SkillThunder stores what FieldEnemies returns directly.
	/// </summary>
	public List<GameObject> mEnemyObj = new List<GameObject>();
	/// <summary>
	/// When set, this supplies the stage's heroes and enemies; when null, every lookup goes to
	/// mDragonMapController instead, so one of the two must be assigned.
	/// </summary>
	public csEnemyCreateController mEnemyCreateController;
	public csDragonMapController mDragonMapController;

	private int mShieldTime = 0;
	/// <summary>
	/// The last shield object made by Skill_40; whether a new one is made depends on the hero's own
	/// mAngelShieldObj, not on this field.
	/// </summary>
	private GameObject mAngelShieldObj;
	/// <summary>
	/// Shields waiting for their AngelShieldEnd call, oldest at the front, one entry per Skill_40
	/// cast.
	/// </summary>
	private Queue<GameObject> mAngelShieldQueue = new Queue<GameObject>();

	/// <summary>
	/// Shields made by the current Skill_33 cast. An empty list means none are up, and ActionShield
	/// only casts again in that state.
	/// </summary>
	List<GameObject> mShieldObj = new List<GameObject>();

	/// <summary>
	/// A fraction added on top of most skill results: a damage or heal of 100 with 0.5 becomes 100
	/// + ceil(100 × 0.5) = 150. A value of zero or less leaves results unchanged.
	/// </summary>
	public float mSkillAdd;
	/// <summary>
	/// Passed into every damage call and spawned controller made here, so the value at cast time is
	/// the one the skill uses.
	/// </summary>
	public float mResistDown; //적 물리) 마법저항 감소(아이템)

	/// <summary>
	/// Strikes already made in the current thunder sequence; SkillThunder stops rescheduling itself
	/// once this reaches mThunderMaxCount.
	/// </summary>
	private int mThunderCount;
	private int mThunderMaxCount;
	/// <summary>
	/// Damage for one strike, already divided by the strike count and including the bonus.
	/// </summary>
	private int mThunderAtt;
	/// <summary>
	/// Copy of mResistDown taken at cast time, so later strikes use that value even if mResistDown
	/// changes in between.
	/// </summary>
	private float mThunderResistDown; //적 물리) 마법저항 감소(아이템)
	/// <summary>
	/// The caster, passed as the damage source for every strike.
	/// </summary>
	private GameObject mThunderHero;

	/// <summary>
	/// Prefab path spawned for each strike; Skill_23 sets a different prefab from Skill_21 and
	/// Skill_22.
	/// </summary>
	string mThunderObj = string.Empty;
	/// <summary>
	/// Critical flag for the thunder strikes, set by the casting branch and read by each later
	/// SkillThunder call.
	/// </summary>
	private bool mCri = false;
	/// <summary>
	/// Extra attack value passed to each thunder strike's SubHp call.
	/// </summary>
	private int mAttPlus;

	// The heroes and the enemies on this scene's field: the stage's, or the dragon's.
	List<GameObject> FieldHeroes()
	{
		// Returns the controller's own list object, not a copy, so a caller that keeps it sees
		// later additions and removals.
		return mEnemyCreateController != null ? mEnemyCreateController.mHeroObj : mDragonMapController.mHeroList;
	}

	List<GameObject> FieldEnemies()
	{
		// The stage case returns the live enemy container; the dragon case builds a new
		// one-element list holding only the dragon on each call.
		return mEnemyCreateController != null ? mEnemyCreateController.mEnemyContainer : new List<GameObject> { mDragonMapController.mDragonController.gameObject };
	}

	//////////////////////////////////////////////////////////////////////////////////////path heal
	public void ActionSkillHeal(string _type, GameObject _target, int _att = 0, float _healAdd = 0, csHeroBase _healingObj = null)
	{
		// Skill_1 and Skill_2 heal one target by SkillPer rounded up to tenths. SkillPer 125 gives
		// 1.25, then ceil(12.5) = 13, so 1.3 goes to SkillHeal together with _healAdd.
		if(_type == "Skill_1")
		{
			csBGMManager.PlayEffect("Sound_1_02_skill_hill");
			GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal", string.Empty);
			_skill.transform.position = _target.transform.position;

			float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
			_per *= 0.01f;
			_per = Mathf.Ceil(_per/0.1f) * 0.1f;
			_target.GetComponent<csHeroBase>().SkillHeal(_per, _healAdd);
		}
		else if(_type == "Skill_2")
		{
			csBGMManager.PlayEffect("Sound_1_02_skill_hill");
			GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal", string.Empty);
			_skill.transform.position = _target.transform.position;

			float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
			_per *= 0.01f;
			_per = Mathf.Ceil(_per/0.1f) * 0.1f;
			_target.GetComponent<csHeroBase>().SkillHeal(_per, _healAdd);
		}
		else if(_type == "Skill_3")
		{
			csBGMManager.PlayEffect("Sound_1_02_skill_hill");
			mHeroObj = FieldHeroes();
			float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
			_per *= 0.01f;
			// Skill_3 rounds SkillPer up to a whole multiplier and multiplies _att by it before
			// the _healAdd share is added. SkillPer 150 gives 1.5 and then 2, so _att 40 becomes
			// 80, and with _healAdd 0.5 it becomes 120 for every hero.
			_per = Mathf.Ceil(_per);

			_att *= (int)_per;

			if(_healAdd > 0)
			{
				float _healAtt = _att;
				_healAtt *= _healAdd;
				_att += (int)Mathf.Ceil((float)_healAtt);
			}

			for(int i = 0; i < mHeroObj.Count; i++)
			{
				// The count is checked again because the loop walks the field's live hero list;
				// null entries get neither effect nor heal.
				if(mHeroObj.Count > i && mHeroObj[i] != null)
				{
					GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal", string.Empty);
					_skill.transform.position = mHeroObj[i].transform.position;
					mHeroObj[i].GetComponent<csHeroBase>().SkillGrandHeal(_att);
				}
			}
		}
		else if(_type == "Skill_4")
		{
			csBGMManager.PlayEffect("Sound_1_03_skill_hill_field");
			GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_HealGround", string.Empty);
			// Skill_4 stores the spawned field on _healingObj, so callers must pass a hero for
			// this type. The heal amount is _att plus the _healAdd share, with no SkillPer lookup.
			_healingObj.mHealingFieldObj = _skill;
			_skill.transform.position = _target.transform.position;
			// The healing field gets the live hero list, its heal amount is set, and
			// StartHealingField is called last.
			_skill.GetComponent<csHealingFieldController>().mHeroObj = FieldHeroes();

			if(_healAdd > 0)
			{
				float _healAtt = _att;
				_healAtt *= _healAdd;
				_att += (int)Mathf.Ceil((float)_healAtt);
			}
			_skill.GetComponent<csHealingFieldController>().mHeal = _att;
			_skill.GetComponent<csHealingFieldController>().StartHealingField();

		}
		else if(_type == "Skill_37")//전체 힐링
		{
			csBGMManager.PlayEffect("Sound_1_02_skill_hill");
			mHeroObj = FieldHeroes();
			float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
			_per *= 0.01f;
			// Skill_37 rounds up to hundredths instead: SkillPer 12.5 gives 0.125, then ceil(12.5)
			// = 13, so 0.13 goes to SkillHeal for every non-null hero.
			_per = Mathf.Ceil((float)_per/0.01f) * 0.01f;
			

			for(int i = 0; i < mHeroObj.Count; i++)
			{
				if(mHeroObj.Count > i && mHeroObj[i] != null)
				{
					GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal", string.Empty);
					_skill.transform.position = mHeroObj[i].transform.position;
					mHeroObj[i].GetComponent<csHeroBase>().SkillHeal(_per, _healAdd);
				}
			}
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////path bash
	public void ActionSkillBash(string _type, bool _dir, GameObject _target, GameObject _hero, int _att, bool _cri, int _plus = 0)
	{
		// Skill_5, Skill_6 and Skill_7 run the same steps and differ only in the SkillPer row they
		// read. A null target skips the sound, the effect and the damage.
		if(_type == "Skill_5")
		{
			if(_target != null)
			{
				csBGMManager.PlayEffect("Sound_1_06_skill_critical");
				Debug.Log("Smash");
				GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Smash", string.Empty);
				_skill.transform.position = _target.transform.position;

				if(_dir)
				{
					// When _dir is false, a 180-degree turn about Y mirrors the effect; when it is
					// true, the rotation is reset to zero.
					_skill.transform.rotation =  Quaternion.Euler(0f,0f,0f);
				}
				else
				{
					_skill.transform.rotation =  Quaternion.Euler(0f,180f,0f);
				}
				csEnemyBase _enemy =  _target.GetComponent<csEnemyBase>();

				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				// SkillPer is rounded up to a whole multiplier: 150 gives 1.5 and then 2, so _att
				// 100 deals 200, or 300 with mSkillAdd 0.5.
				_per = Mathf.Ceil(_per);
				int _skillAtt = (int)Mathf.Ceil(_att * _per);

				if(mSkillAdd > 0)
				{
					float _skillSwordAtt = _skillAtt;
					_skillSwordAtt *= mSkillAdd;
					_skillAtt += (int)Mathf.Ceil((float)_skillSwordAtt);
				}
				// _hero, _cri, _plus and mResistDown are passed through; the remaining arguments
				// are the same for all three bash skills.
				_enemy.SubHp(_skillAtt, _hero, true, _cri, true, 0.2f, false, _plus, mResistDown);
			}
		}
		else if(_type == "Skill_6")
		{
			if(_target != null)
			{
				csBGMManager.PlayEffect("Sound_1_06_skill_critical");
				GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Smash", string.Empty);
				_skill.transform.position = _target.transform.position;
				
				if(_dir)
				{
					_skill.transform.rotation =  Quaternion.Euler(0f,0f,0f);
				}
				else
				{
					_skill.transform.rotation =  Quaternion.Euler(0f,180f,0f);
				}
				csEnemyBase _enemy =  _target.GetComponent<csEnemyBase>();


				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				_per = Mathf.Ceil(_per);
				int _skillAtt = (int)Mathf.Ceil(_att * _per);

				if(mSkillAdd > 0)
				{
					float _skillSwordAtt = _skillAtt;
					_skillSwordAtt *= mSkillAdd;
					_skillAtt += (int)Mathf.Ceil((float)_skillSwordAtt);
				}
				_enemy.SubHp(_skillAtt, _hero, true, _cri, true, 0.2f, false, _plus, mResistDown);
			}
		}
		else if(_type == "Skill_7")
		{
			if(_target != null)
			{
				csBGMManager.PlayEffect("Sound_1_06_skill_critical");
				GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Smash", string.Empty);
				_skill.transform.position = _target.transform.position;

				if(_dir)
				{
					_skill.transform.rotation =  Quaternion.Euler(0f,0f,0f);
				}
				else
				{
					_skill.transform.rotation =  Quaternion.Euler(0f,180f,0f);
				}
				csEnemyBase _enemy =  _target.GetComponent<csEnemyBase>();

				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				_per = Mathf.Ceil(_per);
				int _skillAtt = (int)Mathf.Ceil(_att * _per);

				if(mSkillAdd > 0)
				{
					float _skillSwordAtt = _skillAtt;
					_skillSwordAtt *= mSkillAdd;
					_skillAtt += (int)Mathf.Ceil((float)_skillSwordAtt);
				}
				_enemy.SubHp(_skillAtt, _hero, true, _cri, true, 0.2f, false, _plus, mResistDown);
			}
		}
	}
	//////////////////////////////////////////////////////////////////////////////////path sword
	public void ActionSkillSwordAura(string _type, bool _dir, GameObject _hero, int _att, bool _cri, int _plus = 0, float _skillUpItem = 0)
	{
		// Every sword skill is skipped when the caster is null or its mDie flag is set.
		if(_hero != null&&!_hero.GetComponent<csHeroBase>().mDie)
		{
			if(_type == "Skill_8")
			{
				csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
				GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword01", string.Empty);

				Vector3 _pos =  Vector3.zero;
				Vector3 _heroPos = _hero.transform.position;
				// The effect starts at the hero's x, moved 0.2 toward the facing side, with y
				// forced to 0. The controller's mTargetPos gets x 1.8 or -1.8 for the same
				// direction.
				_heroPos.y = 0;

				if(_dir)
				{
					_heroPos.x += 0.2f;
					_pos.x = 1.80f;
					_skill.transform.rotation =  Quaternion.Euler(0f,0f,0f);
				}
				else
				{
					_heroPos.x -= 0.2f;
					_pos.x = -1.80f;
					_skill.transform.rotation =  Quaternion.Euler(0f,180f,0f);
				}
				_skill.transform.position = _heroPos; 


				// The controller is given its owner, target offset, _plus, mResistDown and cleared
				// mWanted flags before its damage is figured.
				csHeroSwordAuraController _swordController = _skill.GetComponent<csHeroSwordAuraController>();
				_swordController.mHeroObj = _hero;
				_swordController.mTargetPos = _pos;
				_swordController.mAttPlus = _plus;
				_swordController.mResistDown = mResistDown;
				_swordController.mWantedState = false;
				_swordController.mWantedEnemy = false;

				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				_per = Mathf.Ceil(_per);
				int _skillAtt = (int)Mathf.Ceil(_att * _per);

				// Skill_8 uses mSkillAdd alone as its bonus, while Skill_9, Skill_10 and Skill_11
				// first add _skillUpItem to it.
				if(mSkillAdd > 0)
				{
					float _skillSwordAtt = _skillAtt;
					_skillSwordAtt *= mSkillAdd;
					_skillAtt += (int)Mathf.Ceil((float)_skillSwordAtt);
				}
				_swordController.mAtt = _skillAtt;

				_swordController.mIsPlay = true;
				_swordController.mCri = _cri;

			}
			else if(_type == "Skill_9")
			{
				csBGMManager.PlayEffect("Sound_1_07_skill_black_aura");
				GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword02", string.Empty);


				Vector3 _pos =  Vector3.zero;
				Vector3 _heroPos = _hero.transform.position;
				_heroPos.y = 0;
				if(_dir)
				{
					_heroPos.x += 0.2f;
					_pos.x = 1.80f;
					_skill.transform.rotation =  Quaternion.Euler(0f,0f,0f);
				}
				else
				{
					_heroPos.x -= 0.2f;
					_pos.x = -1.80f;
					_skill.transform.rotation =  Quaternion.Euler(0f,180f,0f);
				}

				_skill.transform.position = _heroPos; 

				csHeroSwordAuraController _swordController = _skill.GetComponent<csHeroSwordAuraController>();
				_swordController.mHeroObj = _hero;
				_swordController.mTargetPos = _pos;
				_swordController.mAttPlus = _plus;
				_swordController.mResistDown = mResistDown;
				_swordController.mWantedState = false;
				_swordController.mWantedEnemy = false;

				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				_per = Mathf.Ceil(_per);
				int _skillAtt = (int)Mathf.Ceil(_att * _per);

				// For example, _skillUpItem 0.3 and mSkillAdd 0.2 give 0.5, so a scaled 200
				// becomes 300.
				_skillUpItem += mSkillAdd;
				if(_skillUpItem > 0)
				{
					float _skillSwordAtt = _skillAtt;
					_skillSwordAtt *= _skillUpItem;
					_skillAtt += (int)Mathf.Ceil((float)_skillSwordAtt);
				}
				_swordController.mAtt = _skillAtt;

				_swordController.mIsPlay = true;
				_swordController.mCri = _cri;
			}
			else if(_type == "Skill_10")
			{
				csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
				// Besides the aura, Skill_10 sets the caster's mIsAgainAttack, fixes
				// mMaxAgainAttack at 6 and runs its animator at speed 4.
				_hero.GetComponent<csHeroBase>().mIsAgainAttack = true;
				_hero.GetComponent<csHeroBase>().mAnimation.mAnimator.speed = 4.00f;
				_hero.GetComponent<csHeroBase>().mMaxAgainAttack = 6;
				GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword01", string.Empty);


				Vector3 _pos =  Vector3.zero;
				Vector3 _heroPos = _hero.transform.position;
				_heroPos.y = 0;
				if(_dir)
				{
					_heroPos.x += 0.2f;
					_pos.x = 1.80f;
					_skill.transform.rotation =  Quaternion.Euler(0f,0f,0f);
				}
				else
				{
					_heroPos.x -= 0.2f;
					_pos.x = -1.80f;
					_skill.transform.rotation =  Quaternion.Euler(0f,180f,0f);
				}

				_skill.transform.position = _heroPos; 

				csHeroSwordAuraController _swordController = _skill.GetComponent<csHeroSwordAuraController>();
				_swordController.mHeroObj = _hero;
				_swordController.mTargetPos = _pos;
				_swordController.mAttPlus = _plus;
				_swordController.mResistDown = mResistDown;
				_swordController.mWantedState = false;
				_swordController.mWantedEnemy = false;

				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				_per = Mathf.Ceil(_per);
				int _skillAtt = (int)Mathf.Ceil(_att * _per);

				_skillUpItem += mSkillAdd;
				if(_skillUpItem > 0)
				{
					float _skillSwordAtt = _skillAtt;
					_skillSwordAtt *= _skillUpItem;
					_skillAtt += (int)Mathf.Ceil((float)_skillSwordAtt);
				}
				_swordController.mAtt = _skillAtt;

				_swordController.mIsPlay = true;
				_swordController.mCri = _cri;
			}
			else if(_type =="Skill_11")
			{
				csBGMManager.PlayEffect("Sound_1_08_skill_white_aura");
				GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword03", string.Empty);


				Vector3 _pos =  Vector3.zero;
				Vector3 _heroPos = _hero.transform.position;
				_heroPos.y = 0;
				if(_dir)
				{
					_heroPos.x += 0.2f;
					_pos.x = 1.80f;
					_skill.transform.rotation =  Quaternion.Euler(0f,0f,0f);
				}
				else
				{
					_heroPos.x -= 0.2f;
					_pos.x = -1.80f;
					_skill.transform.rotation =  Quaternion.Euler(0f,180f,0f);
				}
				_skill.transform.position = _heroPos; 


				csHeroSwordAuraController _swordController = _skill.GetComponent<csHeroSwordAuraController>();
				_swordController.mHeroObj = _hero;
				_swordController.mTargetPos = _pos;
				_swordController.mAttPlus = _plus;
				_swordController.mResistDown = mResistDown;
				_swordController.mWantedState = false;
				_swordController.mWantedEnemy = false;

				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				_per = Mathf.Ceil(_per);
				int _skillAtt = (int)Mathf.Ceil(_att * _per);

				_skillUpItem += mSkillAdd;
				if(_skillUpItem > 0)
				{
					float _skillSwordAtt = _skillAtt;
					_skillSwordAtt *= _skillUpItem;
					_skillAtt += (int)Mathf.Ceil((float)_skillSwordAtt);
				}

				_swordController.mAtt = _skillAtt;
				_swordController.mIsPlay = true;
				_swordController.mCri = _cri;
			}
		}
	}
	public void ActionSkillWhirlwind(string _type)
	{
		if(_type == "Skill_12")
		{
		}
		else if(_type == "Skill_13")
		{
		}
	}
	//////////////////////////////////////////////////////////////////////////path arrow
	public void ActionSkillArrow(string _type, GameObject _target, int _att, GameObject _hero, bool _cri, bool _dir = true, int _plus = 0)
	{
		if(_hero != null && !_hero.GetComponent<csHeroBase>().mDie)
		{
			// Skill_14 and Skill_15 read SkillPer as an integer stored in mMaxAgainAttack, so that
			// row must hold a whole number or int.Parse throws.
			if(_type == "Skill_14")
			{
				csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
				_hero.GetComponent<csHeroBase>().mIsAgainAttack = true;
				_hero.GetComponent<csHeroBase>().mAnimation.mAnimator.speed = 4.00f;
				int _num = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_hero.GetComponent<csHeroBase>().mMaxAgainAttack = _num;

				GameObject _skillObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skil_ArrowBase", string.Empty);
				_skillObj.transform.localScale = new Vector3(1,1,1);

				Vector3 _targetPos =  Vector3.zero;
				if(_dir)
				{
					// The arrow starts 0.1 in front of the hero at y and z 0 and is given a target
					// offset of x 1.6 or -1.6.
					_skillObj.transform.position =  new Vector3(_hero.transform.position.x + 0.1f, 0f,0f);
					_skillObj.transform.rotation =  Quaternion.Euler(0f, 0f,0f);
					_targetPos =  new Vector3(1.6f, 0f,0f);
				}
				else
				{
					_skillObj.transform.position =  new Vector3(_hero.transform.position.x - 0.1f, 0f,0f);
					_skillObj.transform.rotation =  Quaternion.Euler(0f, 180f,0f);
					_targetPos =  new Vector3(-1.6f, 0f,0f);
				}

				// These arrows deal _att plus the mSkillAdd bonus, with no SkillPer percentage
				// applied.
				int _skillAtt = _att;

				if(mSkillAdd > 0)
				{
					float _skillArrowAtt = _skillAtt;
					_skillArrowAtt *= mSkillAdd;
					_skillAtt += (int)Mathf.Ceil((float)_skillArrowAtt);
				}
				_skillObj.GetComponent<csSkillArrowController>().ShowSkill(_hero, _targetPos, _skillAtt, _cri, false, _plus, mResistDown, false, false);
			}
			else if(_type == "Skill_15")
			{
				csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
				_hero.GetComponent<csHeroBase>().mIsAgainAttack = true;
				_hero.GetComponent<csHeroBase>().mAnimation.mAnimator.speed = 4.00f;
				int _num = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_hero.GetComponent<csHeroBase>().mMaxAgainAttack = _num;

				GameObject _skillObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skil_ArrowBase", string.Empty);
				_skillObj.transform.localScale = new Vector3(1,1,1);

				Vector3 _targetPos =  Vector3.zero;
				if(_dir)
				{
					_skillObj.transform.position =  new Vector3(_hero.transform.position.x + 0.1f, 0f,0f);
					_skillObj.transform.rotation =  Quaternion.Euler(0f, 0f,0f);
					_targetPos =  new Vector3(1.6f, 0f,0f);
				}
				else
				{
					_skillObj.transform.position =  new Vector3(_hero.transform.position.x - 0.1f, 0f,0f);
					_skillObj.transform.rotation =  Quaternion.Euler(0f, 180f,0f);
					_targetPos =  new Vector3(-1.6f, 0f,0f);
				}

				int _skillAtt = _att;

				if(mSkillAdd > 0)
				{
					float _skillArrowAtt = _skillAtt;
					_skillArrowAtt *= mSkillAdd;
					_skillAtt += (int)Mathf.Ceil((float)_skillArrowAtt);
				}
				_skillObj.GetComponent<csSkillArrowController>().ShowSkill(_hero, _targetPos, _skillAtt, _cri, false, _plus, mResistDown, false, false);
			}
			else if(_type == "Skill_16")
			{
				csBGMManager.PlayEffect("Sound_1_05_skill_arrow_drill");
				GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_drill", string.Empty);
				_skill.transform.localScale = new Vector3(1,1,1);

				Vector3 _pos =  Vector3.zero;
				Vector3 _heroPos = _hero.transform.position;
				_heroPos.y = 0;
				if(_dir)
				{
					_heroPos.x += 0.2f;
					_pos.x = 1.80f;
					_skill.transform.rotation =  Quaternion.Euler(0f,0f,0f);
				}
				else
				{
					_heroPos.x -= 0.2f;
					_pos.x = -1.80f;
					_skill.transform.rotation =  Quaternion.Euler(0f,180f,0f);
				}
				_skill.transform.position = _heroPos; 

				// Skill_16 and Skill_17 reuse the sword aura controller with the bash skills'
				// whole-number multiplier. They also set mKnockValue to 0.4, which the sword
				// skills do not.
				csHeroSwordAuraController _arrowCon = _skill.GetComponent<csHeroSwordAuraController>();
				_arrowCon.mHeroObj = _hero;
				_arrowCon.mTargetPos = _pos;

				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				_per = Mathf.Ceil(_per);
				int _skillAtt = (int)Mathf.Ceil(_att * _per);

				if(mSkillAdd > 0)
				{
					float _skillSwordAtt = _skillAtt;
					_skillSwordAtt *= mSkillAdd;
					_skillAtt += (int)Mathf.Ceil((float)_skillSwordAtt);
				}


				_arrowCon.mWantedState = false;
				_arrowCon.mWantedEnemy = false;
				_arrowCon.mAtt = _skillAtt;
				_arrowCon.mIsPlay = true;
				_arrowCon.mCri = _cri;
				_arrowCon.mKnockValue = 0.4f;
				_arrowCon.mAttPlus = _plus;
				_arrowCon.mResistDown = mResistDown;
			}
			else if(_type == "Skill_17")
			{
				csBGMManager.PlayEffect("Sound_1_05_skill_arrow_drill");
				GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_drill", string.Empty);
				_skill.transform.localScale = new Vector3(1,1,1);

				Vector3 _pos =  Vector3.zero;
				Vector3 _heroPos = _hero.transform.position;
				_heroPos.y = 0;
				if(_dir)
				{
					_heroPos.x += 0.2f;
					_pos.x = 1.80f;
					_skill.transform.rotation =  Quaternion.Euler(0f,0f,0f);
				}
				else
				{
					_heroPos.x -= 0.2f;
					_pos.x = -1.80f;
					_skill.transform.rotation =  Quaternion.Euler(0f,180f,0f);
				}
				_skill.transform.position = _heroPos; 

				csHeroSwordAuraController _arrowCon = _skill.GetComponent<csHeroSwordAuraController>();
				_arrowCon.mHeroObj = _hero;
				_arrowCon.mTargetPos = _pos;

				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				_per = Mathf.Ceil(_per);
				int _skillAtt = (int)Mathf.Ceil(_att * _per);

				if(mSkillAdd > 0)
				{
					float _skillSwordAtt = _skillAtt;
					_skillSwordAtt *= mSkillAdd;
					_skillAtt += (int)Mathf.Ceil((float)_skillSwordAtt);
				}

				_arrowCon.mWantedState = false;
				_arrowCon.mWantedEnemy = false;
				_arrowCon.mAtt = _skillAtt;
				_arrowCon.mCri = _cri;
				_arrowCon.mKnockValue = 0.4f;
				_arrowCon.mIsPlay = true;
				_arrowCon.mAttPlus = _plus;
				_arrowCon.mResistDown = mResistDown;
			}
			else if(_type == "Skill_18")
			{
				// Skill_18 rounds SkillPer up to tenths and Skill_19 rounds it up to hundredths;
				// with SkillPer 125, Skill_18 scales _att by 1.3. A null target skips the whole
				// cast.
				if(_target != null)
				{
					csBGMManager.PlayEffect("Sound_1_10_skill_arrow_rain");
					GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_ArrowShawer", string.Empty);
					_skill.transform.position = _target.transform.position;
					float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
					_per *= 0.01f;
					_per = Mathf.Ceil(_per/0.1f) * 0.1f;
					int _skillAtt = (int)Mathf.Ceil(_att * _per);

					if(mSkillAdd > 0)
					{
						float _skillArrowAtt = _skillAtt;
						_skillArrowAtt *= mSkillAdd;
						_skillAtt += (int)Mathf.Ceil((float)_skillArrowAtt);
					}

					_skill.GetComponent<csArrowShawerController>().ShowArrowShawer(_skillAtt, _hero, _cri, _plus, mResistDown, false, false);
				}
			}
			else if(_type == "Skill_19")
			{
				if(_target != null)
				{
					csBGMManager.PlayEffect("Sound_1_10_skill_arrow_rain");
					GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_ArrowShawer", string.Empty);
					_skill.transform.position = _target.transform.position;
					float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
					_per *= 0.01f;
					_per = Mathf.Ceil(_per/0.01f) * 0.01f;
					int _skillAtt = (int)Mathf.Ceil(_att * _per);

					if(mSkillAdd > 0)
					{
						float _skillArrowAtt = _skillAtt;
						_skillArrowAtt *= mSkillAdd;
						_skillAtt += (int)Mathf.Ceil((float)_skillArrowAtt);
					}

					_skill.GetComponent<csArrowShawerController>().ShowArrowShawer(_skillAtt, _hero, _cri, _plus, mResistDown, false, false);
				}
			}
		}
	}

	/////////////////////////////////////////////////////////////////////////path magician
	public void ActionSkillMagic(string _type, int _att, GameObject _hero, GameObject _target, bool _cri, bool _dir = true, int _plus = 0, float _skillUpItem = 0)
	{
		if(_hero != null && !_hero.GetComponent<csHeroBase>().mDie)
		{
			// The fireball receives the field's enemies as mSelectEnemy and the Animator found in
			// its children, and uses the same whole-number multiplier as the bash skills.
			if(_type == "Skill_20")
			{
				csBGMManager.PlayEffect("Sound_1_11_skill_fire");
				GameObject _fireObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Fireball", string.Empty);
				_fireObj.transform.localScale = new Vector3(1,1,1);

				Vector3 _targetPos =  Vector3.zero;
				if(_dir)
				{
					_fireObj.transform.position =  new Vector3(_hero.transform.position.x + 0.1f, 0f,0f);
					_fireObj.transform.rotation =  Quaternion.Euler(0f, 0f,0f);
					_targetPos =  new Vector3(1.6f, 0f,0f);
				}
				else
				{
					_fireObj.transform.position =  new Vector3(_hero.transform.position.x - 0.1f, 0f,0f);
					_fireObj.transform.rotation =  Quaternion.Euler(0f, 180f,0f);
					_targetPos =  new Vector3(-1.6f, 0f,0f);
				}
				Animator _ani = _fireObj.GetComponentInChildren<Animator>();

				_fireObj.GetComponent<csFireBallController>().mSelectEnemy = FieldEnemies();

				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				_per = Mathf.Ceil(_per);
				int _skillAtt = (int)Mathf.Ceil(_att * _per);

				if(mSkillAdd > 0)
				{
					float _skillMagicAtt = _skillAtt;
					_skillMagicAtt *= mSkillAdd;
					_skillAtt += (int)Mathf.Ceil((float)_skillMagicAtt);
				}
				_fireObj.GetComponent<csFireBallController>().ShowFireBall(_hero, _skillAtt, _ani, _targetPos, _cri, _plus, mResistDown, false, false);
			}
			else if(_type == "Skill_21")
			{
				// Skill_21, Skill_22 and Skill_23 spread the damage over 6, 7 and 8 strikes. Each
				// strike deals (int)(_att × SkillPer/100 ÷ count), so _att 100 with SkillPer 200
				// over 6 strikes gives 33 per strike.
				mThunderResistDown = mResistDown;
				mThunderAtt = _att;
				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				mThunderMaxCount = 6;
				mThunderAtt = (int)((float)mThunderAtt *_per / mThunderMaxCount);
				int _attaa = mThunderAtt;

				// The bonus is figured from the per-strike value, so mSkillAdd 0.5 turns 33 into
				// 33 + ceil(16.5) = 50.
				if(mSkillAdd > 0)
				{
					float _skillThunder = _attaa;
					_skillThunder *= mSkillAdd;
					mThunderAtt += (int)Mathf.Ceil((float)_skillThunder);
				}
				mThunderCount = 0;
				mThunderHero = _hero;
				mCri = _cri;
				mAttPlus = _plus;
				// All strike values go into fields before SkillThunder runs; it makes the first
				// strike at once and schedules the rest.
				mThunderObj = "skill/Skill_Thunder";

				SkillThunder();
			}
			else if(_type == "Skill_22")
			{
				mThunderResistDown = mResistDown;
				mThunderAtt = _att;
				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				mThunderMaxCount = 7;
				mThunderAtt = (int)((float)mThunderAtt *_per / mThunderMaxCount);
				int _attaa = mThunderAtt;

				if(mSkillAdd > 0)
				{
					float _skillThunder = _attaa;
					_skillThunder *= mSkillAdd;
					mThunderAtt += (int)Mathf.Ceil((float)_skillThunder);
				}
				mThunderCount = 0;
				mThunderHero = _hero;
				mCri = _cri;
				mAttPlus = _plus;
				mThunderObj = "skill/Skill_Thunder";

				SkillThunder();
			}
			else if(_type == "Skill_23")
			{
				mThunderResistDown = mResistDown;
				mThunderAtt = _att;
				float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
				_per *= 0.01f;
				mThunderMaxCount = 8;
				mThunderAtt = (int)((float)mThunderAtt *_per / mThunderMaxCount);

				// Skill_23 alone among the thunder skills adds _skillUpItem to mSkillAdd, as the
				// later sword skills do.
				_skillUpItem += mSkillAdd;
				if(_skillUpItem > 0)
				{
					int _attaa = mThunderAtt;
					float _skillThunder = _attaa;
					_skillThunder *= _skillUpItem;
					_attaa += (int)Mathf.Ceil((float)_skillThunder);
					mThunderAtt = _attaa;
				}
				mThunderCount = 0;
				mThunderHero = _hero;
				mCri = _cri;
				mAttPlus = _plus;
				mThunderObj = "skill/Skill_DarkThunder";

				SkillThunder();
			}
			else if(_type == "Skill_24")
			{
				if(_target != null)
				{
					csBGMManager.PlayEffect("Sound_1_13_skill_meteo");
					GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_meteor", string.Empty);

					Vector3 _pos = _target.transform.position;
					// The meteor appears above the target at height 1.0, and the point passed to
					// ShowMeteor has its y set to 0.
					_skill.transform.position = new Vector3(_pos.x,1.0f,0);
					_pos.y = 0;
					float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
					_per *= 0.01f;
					_per = Mathf.Ceil(_per);
					// The rounded multiplier is cast to int before multiplying, so SkillPer 150
					// doubles _att exactly.
					int _skillAtt = _att * (int)_per;

					_skillUpItem += mSkillAdd;
					if(_skillUpItem > 0)
					{
						float _skillMeteorAtt = _skillAtt;
						_skillMeteorAtt *= _skillUpItem;
						_skillAtt += (int)Mathf.Ceil((float)_skillMeteorAtt);
					}
					_skill.GetComponent<csMeteorController>().ShowMeteor(_hero, _pos, _skillAtt, _cri, true, true, _plus, mResistDown, false, false);
				}
			}
		}
	}

	////////////////////////////////////////////////////////////////////////////////
	public void ActionSkillHellBoom(string _type, int _att, bool _cri, GameObject _hero, int _plus = 0, float _skillUpItem = 0)
	{
		// There is no _type branch: any id whose SkillPer row parses is accepted. The damage hits
		// every enemy on the field that is not in mDieState, with no range check and no check on
		// the caster.
		csBGMManager.PlayEffect("Sound_1_19_skill_boss5_volcano");
		GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_HellBoom", string.Empty);
		_skill.transform.localScale = new Vector3(1,1,1);

		float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
		_per *= 0.01f;
		_per = Mathf.Ceil(_per);
		int _skillAtt = _att * (int)_per;
		_skillUpItem += mSkillAdd;
		if(_skillUpItem > 0)
		{
			float _skillBoom = _skillAtt;
			_skillBoom *= _skillUpItem;
			_skillAtt += (int)Mathf.Ceil((float)_skillBoom);
		}
		// The loop walks a copy, so changes to the field's enemy list during SubHp do not shift
		// its indices.
		mEnemyObj = new List<GameObject>(FieldEnemies());

		for(int i = 0; i < mEnemyObj.Count; i++)
		{
			if(mEnemyObj[i] != null)
			{
				csEnemyBase _enemy = mEnemyObj[i].GetComponent<csEnemyBase>();
				if(!_enemy.mDieState)
				{
					_enemy.SubHp(_skillAtt, _hero, false, _cri, false, 0, false, _plus, mResistDown);
				}
			}
		}
	}

	///////////////////////////////////////////////////////////////////////////
	public void ActionSkillAggro(string _type, GameObject _hero)
	{
		// Skill_40 points every living enemy on the field at the casting hero.
		if(_type == "Skill_40")
		{
			mEnemyObj = new List<GameObject>(FieldEnemies());
			
			for(int i = 0; i < mEnemyObj.Count; i++)
			{
				if(mEnemyObj[i] != null)
				{
					csEnemyBase _enemy = mEnemyObj[i].GetComponent<csEnemyBase>();
					if(!_enemy.mDieState)
					{
						_enemy.mTargetObj = _hero;
					}
				}
			}

			csHeroBase _heroBase = _hero.GetComponent<csHeroBase>();

			// A shield is made only when the hero has none yet; it is parented to the hero's
			// mShieldPosition at zero local offset.
			if(_heroBase.mAngelShieldObj == null)
			{
				GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Shield", string.Empty);

				_skill.transform.parent = _heroBase.mShieldPosition;
				_skill.transform.localPosition = Vector3.zero;

				mAngelShieldObj = _skill;
				_heroBase.mAngelShieldObj = _skill;

			}

			float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
			_per *= 0.01f;
			// SkillPer is rounded up to hundredths before it is stored in mAngelValue, so 30 gives
			// 0.3.
			_per = Mathf.Ceil(_per/0.01f) * 0.01f;
			_heroBase.mAngelValue = _per;
			// SkillTime is read as a whole number of seconds and used as the Invoke delay.
			int _time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillTime"));
			// Each cast adds its own invoke, and each one destroys the shield that was current for
			// its own cast, oldest first.
			mAngelShieldQueue.Enqueue(_heroBase.mAngelShieldObj);
			Invoke("AngelShieldEnd",_time);
		}
	}
	/// <summary>
	/// Removes and destroys the oldest queued shield. The count check stops Dequeue from throwing
	/// when the queue is empty.
	/// </summary>
	private void AngelShieldEnd()
	{
		if(mAngelShieldQueue.Count > 0)
			Destroy(mAngelShieldQueue.Dequeue());
	}
	///////////////////////////////////////////////////////////////////////////path ect
	public void ActionSkillEtc(string _type, int _att,  GameObject _hero, bool _cri, GameObject _target, int _plus = 0)
	{
		// A target, a caster and a living csHeroBase are all required, or nothing happens.
		if(_target != null && _hero != null)
		{
			csEnemyBase _enemy = _target.GetComponent<csEnemyBase>();
			csHeroBase _heroBase = null;
			if(_hero !=null)
			{
				_heroBase = _hero.GetComponent<csHeroBase>();
			}

			if(_heroBase != null && !_heroBase.mDie)
			{
				// Skill_27 and Skill_28 deal _att unchanged to the enemy, then heal the caster by
				// ceil(_att × SkillPer/100) plus the mSkillAdd bonus. With _att 200, SkillPer 50
				// and mSkillAdd 0.5, the heal is 100 + 50 = 150.
				if(_type == "Skill_27")
				{
					csBGMManager.PlayEffect("Sound_1_14_skill_blood");
					GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_blood", string.Empty);
					_skill.transform.position = _target.GetComponent<csEnemyBase>().mHpBarPos.transform.position;

					if(_enemy != null)
					{
						_enemy.SubHp(_att, _hero, true, _cri, false, 0, false, 0, mResistDown);
					}

					float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
					_per *= 0.01f;
					int _skillAtt = (int)Mathf.Ceil(_att * _per);

					if(mSkillAdd > 0)
					{
						float _skillBlood = _skillAtt;
						_skillBlood *= mSkillAdd;
						_skillAtt += (int)Mathf.Ceil((float)_skillBlood);
					}
					float _bloodHeal = _skillAtt;
					_bloodHeal = Mathf.Ceil(_bloodHeal);

					if(_heroBase != null)
					{
						_heroBase.SkillBlood((int)_bloodHeal);
					}
				}
				else if(_type == "Skill_28")
				{
					csBGMManager.PlayEffect("Sound_1_14_skill_blood");
					GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_blood", string.Empty);
					_skill.transform.position = _target.GetComponent<csEnemyBase>().mHpBarPos.transform.position;

					if(_enemy != null)
					{
						_enemy.SubHp(_att, _hero, true, _cri, false, 0, false, 0, mResistDown);
					}

					float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
					_per *= 0.01f;
					int _skillAtt = (int)Mathf.Ceil(_att * _per);
					
					if(mSkillAdd > 0)
					{
						float _skillBlood = _skillAtt;
						_skillBlood *= mSkillAdd;
						_skillAtt += (int)Mathf.Ceil((float)_skillBlood);
					}
					float _bloodHeal = _skillAtt;
					_bloodHeal = Mathf.Ceil(_bloodHeal);
					
					if(_heroBase != null)
					{
						_heroBase.SkillBlood((int)_bloodHeal);
					}
				}
				else if(_type == "Skill_42")
				{
					// Skill_42 spawns its effect at the origin and sets every field hero's
					// mAttackPlusAdd to SkillPer/100; the row is read again for each hero.
					csBGMManager.PlayEffect("Sound_1_21_skill_buff1");
					GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Doro", string.Empty);
					_skill.transform.position = Vector3.zero;
					List<GameObject> _hero1 = FieldHeroes();

					for(int i = 0; i < _hero1.Count; i++)
					{
						float _per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillPer"));
						_per *= 0.01f;

						csHeroBase _hero2 = _hero1[i].GetComponent<csHeroBase>();
						_hero2.mAttackPlusAdd = _per;
					}
					int _time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillTime"));

					// A reset is scheduled only when none is pending, so a recast inside the
					// window updates the value but not the timer. Heroes are reset SkillTime
					// seconds after the cast that started the pending call.
					if(!IsInvoking("AttackAddDonw"))
					{
						Invoke("AttackAddDonw",_time);
					}
				}
			}
		}
	}
	/// <summary>
	/// Clears mAttackPlusAdd on the heroes that are on the field when it runs, which need not be
	/// the ones that were buffed.
	/// </summary>
	void AttackAddDonw()
	{
		List<GameObject> _hero = FieldHeroes();
		
		for(int i = 0; i < _hero.Count; i++)
		{
			csHeroBase _hero2 = _hero[i].GetComponent<csHeroBase>();
			_hero2.mAttackPlusAdd = 0;
		}
	}
	///////////////////////////////////////////////////////////////////////////////shield
	public void ActionShield(string _type, List<GameObject> _hero)
	{
		if(_type == "Skill_33")
		{
			int _time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill",_type,"SkillTime"));
			// Skill_33 runs only when no shields are up, so recasting during the effect does
			// nothing. Each non-null hero in _hero gets a shield at its mShieldPosition, and its
			// mTinaShield is cleared.
			if(mShieldObj.Count == 0)
			{
				for(int i = 0; i < _hero.Count; i++)
				{
					if(_hero.Count > i && _hero[i] != null)
					{
						csHeroBase _hero2 = _hero[i].GetComponent<csHeroBase>();
						GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Shield", string.Empty);

						_skill.transform.parent = _hero2.mShieldPosition;
						_skill.transform.localPosition = Vector3.zero;
						
						mShieldObj.Add(_skill);
						_hero2.mShieldObj = _skill;
						_hero2.mTinaShield = false;
					}
				}
				// The timer starts only if at least one shield was made; otherwise the list stays
				// empty and a later cast can try again.
				if(mShieldObj.Count > 0)
				{
					Invoke("ShieldDestroy",_time);
				}
			}
		}
	}
	public void ActionSpeedUp(csHeroBase _base)
	{
		_base.mSkillSpeedUp = true;
		_base.mSkillSpeedUpState = false;
		_base.mAnimation.mAnimator.speed = 8f;
		// The duration always comes from Skill_46's SkillTime. The same value goes to the hero's
		// SpeedUpSkillInvoke and to the effect's deadTime.
		int _time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill","Skill_46","SkillTime"));
		_base.SpeedUpSkillInvoke(_time);

		GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_GolemFast", string.Empty);
		Vector3 _pos = _base.gameObject.transform.position;
		_pos.y = 0;
		// The effect is placed at the hero with y set to 0, and its csTargetFollow is given the
		// hero's transform.
		_skill.transform.position = _pos;
		_skill.GetComponent<csTargetFollow>().mTargetObj = _base.gameObject.transform;
		_skill.GetComponent<FTCT02_DeadTime>().deadTime = _time;
	}
	private void ShieldDestroy()
	{
		// Destroys every Skill_33 shield and empties the list, which lets ActionShield cast again.
		// One second later mTinaShield is set back on.
		for(int i = 0; i < mShieldObj.Count; i++)
		{
			Destroy(mShieldObj[i]);
		}
		mShieldObj.Clear();
		Invoke("TinaShieldState",1f);
	}
	private void TinaShieldState()
	{
		// Sets mTinaShield on every non-null hero on the field at this moment, working from a copy
		// of the list.
		List<GameObject> _hero = new List<GameObject>(FieldHeroes());
		for(int i = 0; i < _hero.Count; i++)
		{
			if(_hero[i] != null)
			{
				_hero[i].GetComponent<csHeroBase>().mTinaShield = true;
			}
		}
	}
	///////////////////////////////////////////////////////////////////////////////================================================
	private void SkillThunder()
	{
		mEnemyObj = FieldEnemies();
		if(mEnemyObj.Count > 0)
		{
			csBGMManager.PlayEffect("Sound_1_12_skill_thunder");
			// The index is drawn over the whole list, with the upper bound excluded. A strike
			// lands only when that entry is non-null and its x lies strictly between -1.75 and
			// 1.75; otherwise the strike is spent with no hit.
			int _healthEnemy = Random.Range(0,mEnemyObj.Count);
			if(mEnemyObj.Count > _healthEnemy && mEnemyObj[_healthEnemy] != null)
			{
				if(mEnemyObj[_healthEnemy].transform.position.x > -1.75f)
				{
					if(mEnemyObj[_healthEnemy].transform.position.x < 1.75f)
					{
						csEnemyBase _enemy = mEnemyObj[_healthEnemy].GetComponent<csEnemyBase>();
						GameObject _skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(mThunderObj, string.Empty);
						// The strike effect is placed at the enemy's x with y and z at 0, and the
						// stored per-strike damage, caster, critical flag and resist value are
						// applied.
						_skill.transform.position = new Vector3(mEnemyObj[_healthEnemy].transform.position.x, 0f,0f);
						int _hp = (int)(float)mThunderAtt;
						_enemy.SubHp(_hp, mThunderHero, false, mCri, false, 0, false, mAttPlus, mThunderResistDown);
					}
				}
			}
		}
		// The count rises whether a strike landed or not, and even when the field has no enemies.
		// With 6 strikes, the first comes at once and the rest follow 0.5 seconds apart, so the
		// last lands 2.5 seconds after the cast.
		mThunderCount ++;
		
		if(mThunderCount < mThunderMaxCount)
		{
			Invoke("SkillThunder",0.5f);
		}
	}
}
