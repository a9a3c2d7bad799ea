/*
 * Carries out hero skills chosen by a "Skill_N" id string. Each Action method plays a sound and
 * spawns an effect prefab through csGameObjectManager. It reads the skill's SkillPer or SkillTime
 * value from csGameInfoController, then either applies damage or healing at once or hands the
 * computed numbers to the spawned object's controller. Hero and enemy lists come from
 * mWantedController, and the bonus fields mSkillAdd and mResistDown are set from outside and read
 * by every later cast that uses them. Timed effects are ended or repeated with
 * MonoBehaviour.Invoke by method name, so those private methods must keep their names and
 * overlapping casts share this component's fields.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Needs mWantedController assigned before any skill that reads the party or enemy lists. Skill_1,
/// Skill_2, the bash skills and the drain skills work only on the objects passed in.
/// </summary>
public class csHeroEnemySkillController : MonoBehaviour {
   
    /// <summary>
    /// Skill_3 and Skill_37 replace this with the controller's hero list itself. After those casts
    /// it is the same list object as mWantedController.mHeroObj, not a copy.
    /// </summary>
    public List<GameObject> mHeroObj = new List<GameObject>();
    /// <summary>
    /// A working enemy list. HellBoom and Aggro fill it with a fresh copy of the enemy container,
    /// while SkillThunder points it at the container itself.
    /// </summary>
    public List<GameObject> mEnemyObj = new List<GameObject>();
    /// <summary>
    /// Holds the shields of the current Skill_33 cast. While it is non-empty a new Skill_33 cast
    /// does nothing, and ShieldDestroy empties it.
    /// </summary>
    private List<GameObject> mShieldObj = new List<GameObject>();
    public csWantedController mWantedController;

    /// <summary>
    /// Fractional bonus added on top of most damage skills and the drain heal. A positive value
    /// raises the computed amount by ceil(amount × mSkillAdd), so 0.25 turns 240 into 300.
    /// </summary>
    public float mSkillAdd;


    private int mShieldTime;
    /// <summary>
    /// Holds the last angel shield made by Skill_40. The queue keeps one entry per cast so each
    /// delayed AngelShieldEnd call removes exactly one entry.
    /// </summary>
    private GameObject mAngelShieldObj;
    private Queue<GameObject> mAngelShieldQueue = new Queue<GameObject>();

    /// <summary>
    /// This is thunder-chain state shared between a Skill_21 to Skill_23 cast and the SkillThunder
    /// calls it schedules. It holds the strike count so far and its limit, the per-strike damage,
    /// the prefab path, the caster, and the critical and plus values.
    /// </summary>
    private int mThunderCount;
    private int mThunderMaxCount;
    private int mThunderAtt;
    private string mThunderObj = string.Empty;
    private float mThunderResistDown;
    private GameObject mThunderHero;
    private bool mCri;
    private int mAttPlus;

    /// <summary>
    /// Passed unchanged to each sword wave, drill, arrow, arrow shower, fireball and meteor the
    /// skills spawn, and copied into the thunder state.
    /// </summary>
    public float mResistDown;
		

    //회복
    public void ActionSkillHeal(string _type, GameObject _target, int _att = 0, float _healAdd = 0, csHeroBase _healingObj = null)
    {    
        // Skill_1 and Skill_2 run identical steps and differ only in the SkillPer row they read.
        // Both need _target to carry a csHeroBase.
        if (_type == "Skill_1")//회복1
        {
            csBGMManager.PlayEffect("Sound_1_02_skill_hill");
            GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal", string.Empty);
            skill.transform.position = _target.transform.position;

            float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
            per *= 0.01f;
            // The percentage becomes a fraction rounded up to the next tenth before it reaches
            // SkillHeal together with _healAdd. For example, SkillPer 25 gives 0.25, then 2.5
            // tenths, rounded up to 3, so 0.3.
            per = (Mathf.Ceil(per / 0.1f)) * 0.1f;

            _target.GetComponent<csHeroBase>().SkillHeal(per, _healAdd);
        }
        else if (_type == "Skill_2")//회복2
        {
            csBGMManager.PlayEffect("Sound_1_02_skill_hill");
            GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal", string.Empty);
            skill.transform.position = _target.transform.position;

            float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
            per *= 0.01f;
            per = (Mathf.Ceil(per / 0.1f)) * 0.1f;

            _target.GetComponent<csHeroBase>().SkillHeal(per, _healAdd);
        }
        else if (_type == "Skill_3")//회복3
        {
            csBGMManager.PlayEffect("Sound_1_02_skill_hill");
            // Heals the whole party from the controller's hero list. Null entries are skipped, and
            // each living entry gets its own heal effect.
            mHeroObj = mWantedController.mHeroObj;
            float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
            per *= 0.01f;
            // Here the percentage becomes a whole multiplier rounded up. SkillPer 150 gives 1.5,
            // then 2, so an _att of 50 becomes 100.
            per = Mathf.Ceil(per);
            _att *= (int)per;

            // _healAdd adds its fraction on top, rounded up: with 0.25, 100 becomes 125. Every
            // hero then receives that same fixed amount through SkillGrandHeal, not a percentage
            // of their own health.
            if (_healAdd > 0)
            {
                float att = (float)_att;
                att *= _healAdd;
                _att += (int)Mathf.Ceil(att);
            }

            for (int i = 0; i < mHeroObj.Count; ++i)
            {
                if (mHeroObj.Count > i)
                {
                    if (mHeroObj[i] != null)
                    {
                        GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal", string.Empty);
                        skill.transform.position = mHeroObj[i].transform.position;

                        mHeroObj[i].GetComponent<csHeroBase>().SkillGrandHeal(_att);
                    }
                }
            }
        }
        else if (_type == "Skill_4")//회복4
        {
            // _healingObj is dereferenced here, so callers of Skill_4 must pass it even though the
            // parameter defaults to null. The caster keeps a reference to the field object it
            // spawned.
            csBGMManager.PlayEffect("Sound_1_03_skill_hill_field");
            GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_HealGround", string.Empty);
            _healingObj.mHealingFieldObj = skill;
            skill.transform.position = _target.transform.position;
            // The field gets the live hero list rather than a copy. Its heal amount is set before
            // StartHealingField is called, and the heal is _att raised by the _healAdd fraction
            // with no SkillPer scaling.
            skill.GetComponent<csHealingFieldController>().mHeroObj = mWantedController.mHeroObj;
            if (_healAdd > 0)
            {
                float att = (float)_att;
                att *= _healAdd;
                _att += (int)Mathf.Ceil(att);
            }
            skill.GetComponent<csHealingFieldController>().mHeal = _att;
            skill.GetComponent<csHealingFieldController>().StartHealingField();
        }
        else if (_type == "Skill_37")
        {
            csBGMManager.PlayEffect("Sound_1_02_skill_hill");
            mHeroObj = mWantedController.mHeroObj;
            float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
            per *= 0.01f;
            // Skill_37 rounds its fraction up to the next hundredth instead of the next tenth.
            // SkillPer 12.5 gives 0.125, then 12.5 hundredths, rounded up to 13, so 0.13, and that
            // percentage heal goes to every hero in the list.
            per = (Mathf.Ceil(per / 0.01f)) * 0.01f;
            for (int i = 0; i < mHeroObj.Count; ++i)
            {
                if (mHeroObj.Count > i)
                {
                    if (mHeroObj[i] != null)
                    {
                        GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Heal", string.Empty);
                        skill.transform.position = mHeroObj[i].transform.position;

                        mHeroObj[i].GetComponent<csHeroBase>().SkillHeal(per, _healAdd);
                    }
                }
            }
        }
    }

    //강타
    public void ActionSkillBash(string _type, bool _dir, GameObject _target, GameObject _hero, int _att, bool _cri, int _plus = 0)
    {
        // Skills 5, 6 and 7 share one formula and one effect; only Skill_5 also writes a debug log
        // line. A null target makes the call do nothing.
        if (_type == "Skill_5")
        {
            if (_target != null)
            {
                csBGMManager.PlayEffect("Sound_1_06_skill_critical");
                Debug.Log("Smash");

                GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Smash", string.Empty);
                skill.transform.position = _target.transform.position;

                // When _dir is true the effect faces right. When it is false the effect turns 180
                // degrees about Y to face left.
                if (_dir)
                    skill.transform.rotation = Quaternion.Euler(0, 0, 0);
                else
                    skill.transform.rotation = Quaternion.Euler(0, 180, 0);

                csHeroBase enemy = _target.GetComponent<csHeroBase>();
                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                // Damage is _att times a whole multiplier rounded up. With _att 80 and SkillPer
                // 250, the 2.5 becomes 3, giving 240. An mSkillAdd of 0.25 then adds 60, so SubHp
                // receives 300 with the critical flag.
                per = Mathf.Ceil(per);
                int att = (int)Mathf.Ceil(_att * per);
                if (mSkillAdd > 0)
                {
                    float attAdd = att * mSkillAdd;
                    att += (int)Mathf.Ceil(attAdd);
                }
                enemy.SubHp(att, _cri);
            }
        }
        else if (_type == "Skill_6")
        {
            if (_target != null)
            {
                csBGMManager.PlayEffect("Sound_1_06_skill_critical");
                GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Smash", string.Empty);
                skill.transform.position = _target.transform.position;

                if (_dir)
                    skill.transform.rotation = Quaternion.Euler(0, 0, 0);
                else
                    skill.transform.rotation = Quaternion.Euler(0, 180, 0);

                csHeroBase enemy = _target.GetComponent<csHeroBase>();
                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                per = Mathf.Ceil(per);
                int att = (int)Mathf.Ceil(_att * per);
                if (mSkillAdd > 0)
                {
                    float attAdd = att * mSkillAdd;
                    att += (int)Mathf.Ceil(attAdd);
                }
                enemy.SubHp(att, _cri);
            }
        }
        else if (_type == "Skill_7")
        {
            if (_target != null)
            {
                csBGMManager.PlayEffect("Sound_1_06_skill_critical");
                GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Smash", string.Empty);
                skill.transform.position = _target.transform.position;

                if (_dir)
                    skill.transform.rotation = Quaternion.Euler(0, 0, 0);
                else
                    skill.transform.rotation = Quaternion.Euler(0, 180, 0);

                csHeroBase enemy = _target.GetComponent<csHeroBase>();
                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                per = Mathf.Ceil(per);
                int att = (int)Mathf.Ceil(_att * per);
                if (mSkillAdd > 0)
                {
                    float attAdd = att * mSkillAdd;
                    att += (int)Mathf.Ceil(attAdd);
                }
                enemy.SubHp(att, _cri);
            }
        }
    }

    //검기
    public void ActionSkillSwordAura(string _type, bool _dir, GameObject _hero, int _att, bool _cri, int _plus = 0, float _skillUpItem = 0, bool _wantedEnemy = false)
    {
        // Nothing is spawned when the caster is null or already dead. This guard also stops the
        // GetComponent calls below from running on a missing hero.
        if (_hero != null && !_hero.GetComponent<csHeroBase>().mDie)
        {
            if (_type == "Skill_8")
            {
                csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
                GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword01", string.Empty);
                // The wave starts 0.2 in front of the hero on the ground line (y = 0). It travels
                // toward x = 1.80 or -1.80, the same side the hero faces.
                Vector3 targetPos = Vector3.zero;
                Vector3 pos = _hero.transform.position;
                pos.y = 0;

                if (_dir)
                {
                    pos.x += 0.2f;
                    targetPos.x = 1.80f;
                    skill.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    pos.x -= 0.2f;
                    targetPos.x = -1.80f;
                    skill.transform.rotation = Quaternion.Euler(0, 180, 0);
                }
                skill.transform.position = pos;

                // The controller receives the caster, the destination, the plus and resist values
                // and the wanted flags. It is switched on through mIsPlay only after its damage is
                // set.
                csHeroSwordAuraController swordAura = skill.GetComponent<csHeroSwordAuraController>();
                swordAura.mHeroObj = _hero;
                swordAura.mTargetPos = targetPos;
                swordAura.mAttPlus = _plus;
                swordAura.mResistDown = mResistDown;
                swordAura.mWantedState = true;
                swordAura.mWantedEnemy = _wantedEnemy;

                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                // Skill_8 uses the same whole-multiplier rounding as the bash skills and takes
                // only the mSkillAdd bonus. Any _skillUpItem passed in is ignored for this id.
                per = Mathf.Ceil(per);
                int att = (int)Mathf.Ceil(_att * per);
                if (mSkillAdd > 0)
                {
                    float attAdd = att * mSkillAdd;
                    att += (int)Mathf.Ceil(attAdd);
                }
                swordAura.mAtt = att;
                swordAura.mIsPlay = true;
                swordAura.mCri = _cri;
            }
            else if (_type == "Skill_9")
            {
                csBGMManager.PlayEffect("Sound_1_07_skill_black_aura");
                GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword02", string.Empty);
                Vector3 targetPos = Vector3.zero;
                Vector3 pos = _hero.transform.position;
                pos.y = 0;

                if (_dir)
                {
                    pos.x += 0.2f;
                    targetPos.x = 1.80f;
                    skill.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    pos.x -= 0.2f;
                    targetPos.x = -1.80f;
                    skill.transform.rotation = Quaternion.Euler(0, 180, 0);
                }
                skill.transform.position = pos;

                csHeroSwordAuraController swordAura = skill.GetComponent<csHeroSwordAuraController>();
                swordAura.mHeroObj = _hero;
                swordAura.mTargetPos = targetPos;
                swordAura.mAttPlus = _plus;
                swordAura.mResistDown = mResistDown;
                swordAura.mWantedState = true;
                swordAura.mWantedEnemy = _wantedEnemy;

                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                per = Mathf.Ceil(per);
                int att = (int)Mathf.Ceil(_att * per);
                // Skills 9, 10 and 11 add the item bonus to mSkillAdd, so the two fractions stack.
                // With 0.25 from each, 300 becomes 450.
                _skillUpItem += mSkillAdd;
                if (_skillUpItem > 0)
                {
                    float attAdd = att * _skillUpItem;
                    att += (int)Mathf.Ceil(attAdd);
                }
                swordAura.mAtt = att;
                swordAura.mIsPlay = true;
                swordAura.mCri = _cri;
            }
            else if (_type == "Skill_10")
            {
                csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
                // Skill_10 also puts the hero into repeated attacks. The animator runs at speed 4
                // and the repeat limit is a fixed 6, while the arrow skills read their limit from
                // SkillPer. The wave itself uses the same prefab and path as Skill_8.
                _hero.GetComponent<csHeroBase>().mIsAgainAttack = true;
                _hero.GetComponent<csHeroBase>().mAnimation.mAnimator.speed = 4;
                _hero.GetComponent<csHeroBase>().mMaxAgainAttack = 6;

                GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword01", string.Empty);
                Vector3 targetPos = Vector3.zero;
                Vector3 pos = _hero.transform.position;
                pos.y = 0;

                if (_dir)
                {
                    pos.x += 0.2f;
                    targetPos.x = 1.80f;
                    skill.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    pos.x -= 0.2f;
                    targetPos.x = -1.80f;
                    skill.transform.rotation = Quaternion.Euler(0, 180, 0);
                }
                skill.transform.position = pos;

                csHeroSwordAuraController swordAura = skill.GetComponent<csHeroSwordAuraController>();
                swordAura.mHeroObj = _hero;
                swordAura.mTargetPos = targetPos;
                swordAura.mAttPlus = _plus;
                swordAura.mResistDown = mResistDown;
                swordAura.mWantedState = true;
                swordAura.mWantedEnemy = _wantedEnemy;

                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                per = Mathf.Ceil(per);
                int att = (int)Mathf.Ceil(_att * per);
                _skillUpItem += mSkillAdd;
                if (_skillUpItem > 0)
                {
                    float attAdd = att * _skillUpItem;
                    att += (int)Mathf.Ceil(attAdd);
                }
                swordAura.mAtt = att;
                swordAura.mIsPlay = true;
                swordAura.mCri = _cri;
            }
            else if (_type == "Skill_11")
            {
                csBGMManager.PlayEffect("Sound_1_08_skill_white_aura");
                GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword03", string.Empty);
                Vector3 targetPos = Vector3.zero;
                Vector3 pos = _hero.transform.position;
                pos.y = 0;

                if (_dir)
                {
                    pos.x += 0.2f;
                    targetPos.x = 1.80f;
                    skill.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    pos.x -= 0.2f;
                    targetPos.x = -1.80f;
                    skill.transform.rotation = Quaternion.Euler(0, 180, 0);
                }
                skill.transform.position = pos;

                csHeroSwordAuraController swordAura = skill.GetComponent<csHeroSwordAuraController>();
                swordAura.mHeroObj = _hero;
                swordAura.mTargetPos = targetPos;
                swordAura.mAttPlus = _plus;
                swordAura.mResistDown = mResistDown;
                swordAura.mWantedState = true;
                swordAura.mWantedEnemy = _wantedEnemy;

                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                per = Mathf.Ceil(per);
                int att = (int)Mathf.Ceil(_att * per);
                _skillUpItem += mSkillAdd;
                if (_skillUpItem > 0)
                {
                    float attAdd = att * _skillUpItem;
                    att += (int)Mathf.Ceil(attAdd);
                }
                swordAura.mAtt = att;
                swordAura.mIsPlay = true;
                swordAura.mCri = _cri;
            }
        }
    }


    //회오리
    public void ActionSkillWhirlwind(string _type)
    {
        if (_type == "Skill_12")
        {
        }
        else if (_type == "Skill_13")
        {

        }
    }


    //화살
    public void ActionSkillArrow(string _type, GameObject _target, int _att, GameObject _hero, bool _cri, bool _dir = true, int _plus = 0, bool _wantedEnemy = false)
    {
        // Same caster guard as the sword skills. Skills 16 to 19 below also read _hero, so the
        // guard protects them too.
        if (_hero != null && !_hero.GetComponent<csHeroBase>().mDie)
        {
            if (_type == "Skill_14")
            {
                csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
                _hero.GetComponent<csHeroBase>().mIsAgainAttack = true;
                _hero.GetComponent<csHeroBase>().mAnimation.mAnimator.speed = 4;
                // For Skill_14 and Skill_15, SkillPer is read as a whole-number repeat count for
                // the hero, not as a percentage. int.Parse throws if the stored text is not an
                // integer.
                int againNum = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                _hero.GetComponent<csHeroBase>().mMaxAgainAttack = againNum;

                GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skil_ArrowBase", string.Empty);
                // The arrow starts 0.1 in front of the hero on the x axis. It flies toward x =
                // 1.60 or -1.60 on the facing side.
                skill.transform.localScale = new Vector3(1, 1, 1);
                Vector3 targetPos = Vector3.zero;

                if (_dir)
                {
                    skill.transform.position = new Vector3(_hero.transform.position.x + 0.1f, 0, 0);
                    skill.transform.rotation = Quaternion.Euler(0, 0, 0);
                    targetPos = new Vector3(1.60f, 0, 0);
                }
                else
                {
                    skill.transform.position = new Vector3(_hero.transform.position.x - 0.1f, 0, 0);
                    skill.transform.rotation = Quaternion.Euler(0, 180, 0);
                    targetPos = new Vector3(-1.60f, 0, 0);
                }

                // Arrow damage is not scaled by SkillPer. Only the mSkillAdd bonus is added to the
                // incoming _att, so 200 with 0.25 becomes 250.
                int att = _att;
                if (mSkillAdd > 0)
                {
                    float attAdd = att * mSkillAdd;
                    att += (int)Mathf.Ceil(attAdd);
                }

                skill.GetComponent<csSkillArrowController>().ShowSkill(_hero, targetPos, att, _cri, false, _plus, mResistDown, true, _wantedEnemy);
            }
            else if (_type == "Skill_15")
            {
                csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
                _hero.GetComponent<csHeroBase>().mIsAgainAttack = true;
                _hero.GetComponent<csHeroBase>().mAnimation.mAnimator.speed = 4;
                int againNum = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                _hero.GetComponent<csHeroBase>().mMaxAgainAttack = againNum;

                GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skil_ArrowBase", string.Empty);
                skill.transform.localScale = new Vector3(1, 1, 1);
                Vector3 targetPos = Vector3.zero;

                if (_dir)
                {
                    skill.transform.position = new Vector3(_hero.transform.position.x + 0.1f, 0, 0);
                    skill.transform.rotation = Quaternion.Euler(0, 0, 0);
                    targetPos = new Vector3(1.60f, 0, 0);
                }
                else
                {
                    skill.transform.position = new Vector3(_hero.transform.position.x - 0.1f, 0, 0);
                    skill.transform.rotation = Quaternion.Euler(0, 180, 0);
                    targetPos = new Vector3(-1.60f, 0, 0);
                }

                int att = _att;
                if (mSkillAdd > 0)
                {
                    float attAdd = att * mSkillAdd;
                    att += (int)Mathf.Ceil(attAdd);
                }

                skill.GetComponent<csSkillArrowController>().ShowSkill(_hero, targetPos, att, _cri, false, _plus, mResistDown, true, _wantedEnemy);
            }
            else if (_type == "Skill_16")
            {
                csBGMManager.PlayEffect("Sound_1_05_skill_arrow_drill");
                // Skills 16 and 17 reuse the sword-wave controller on a drill prefab, with the
                // same 0.2 start offset and ±1.80 range as the sword waves. They add a knockback
                // value of 0.4 and take no item bonus.
                GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_drill", string.Empty);
                skill.transform.localScale = new Vector3(1, 1, 1);
                Vector3 targetPos = Vector3.zero;
                Vector3 pos = _hero.transform.position;
                pos.y = 0;

                if (_dir)
                {
                    pos.x += 0.2f;
                    targetPos.x = 1.80f;
                    skill.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    pos.x -= 0.2f;
                    targetPos.x = -1.80f;
                    skill.transform.rotation = Quaternion.Euler(0, 180, 0);
                }
                skill.transform.position = pos;

                csHeroSwordAuraController swordAura = skill.GetComponent<csHeroSwordAuraController>();
                swordAura.mHeroObj = _hero;
                swordAura.mTargetPos = targetPos;

                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                per = Mathf.Ceil(per);
                // Same rounding as Skill_8: SkillPer 150 gives a multiplier of 2. An _att of 100
                // then becomes 200 before mSkillAdd.
                int att = (int)Mathf.Ceil(_att * per);
                if (mSkillAdd > 0)
                {
                    float attAdd = att * mSkillAdd;
                    att += (int)Mathf.Ceil(attAdd);
                }

                swordAura.mWantedState = true;
                swordAura.mWantedEnemy = _wantedEnemy;
                swordAura.mAtt = att;
                swordAura.mIsPlay = true;
                swordAura.mCri = _cri;
                swordAura.mKnockValue = 0.4f;
                swordAura.mAttPlus = _plus;
                swordAura.mResistDown = mResistDown;
            }
            else if (_type == "Skill_17")
            {
                csBGMManager.PlayEffect("Sound_1_05_skill_arrow_drill");
                GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_drill", string.Empty);
                skill.transform.localScale = new Vector3(1, 1, 1);
                Vector3 targetPos = Vector3.zero;
                Vector3 pos = _hero.transform.position;
                pos.y = 0;

                if (_dir)
                {
                    pos.x += 0.2f;
                    targetPos.x = 1.80f;
                    skill.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    pos.x -= 0.2f;
                    targetPos.x = -1.80f;
                    skill.transform.rotation = Quaternion.Euler(0, 180, 0);
                }
                skill.transform.position = pos;

                csHeroSwordAuraController swordAura = skill.GetComponent<csHeroSwordAuraController>();
                swordAura.mHeroObj = _hero;
                swordAura.mTargetPos = targetPos;

                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                per = Mathf.Ceil(per);
                int att = (int)Mathf.Ceil(_att * per);
                if (mSkillAdd > 0)
                {
                    float attAdd = att * mSkillAdd;
                    att += (int)Mathf.Ceil(attAdd);
                }

                swordAura.mWantedState = true;
                swordAura.mWantedEnemy = _wantedEnemy;
                swordAura.mAtt = att;
                swordAura.mCri = _cri;
                swordAura.mKnockValue = 0.4f;
                swordAura.mIsPlay = true;
                swordAura.mAttPlus = _plus;
                swordAura.mResistDown = mResistDown;
            }
            else if (_type == "Skill_18")
            {
                // The arrow shower lands on the target's position, so a null target skips the
                // whole cast, sound included.
                if (_target != null)
                {
                    csBGMManager.PlayEffect("Sound_1_10_skill_arrow_rain");
                    GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_ArrowShawer", string.Empty);
                    skill.transform.position = _target.transform.position;
                    float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                    per *= 0.01f;
                    // Skill_18 rounds its fraction up to a tenth: 35 gives 0.35, then 0.4. The
                    // damage is _att times that, rounded up. Skill_19 below rounds to a hundredth
                    // instead, keeping finer percentages.
                    per = (Mathf.Ceil(per / 0.1f) * 0.1f);
                    int att = (int)Mathf.Ceil(_att * per);
                    if (mSkillAdd > 0)
                    {
                        float attAdd = att * mSkillAdd;
                        att += (int)Mathf.Ceil(attAdd);
                    }
                    skill.GetComponent<csArrowShawerController>().ShowArrowShawer(att, _hero, _cri, _plus, mResistDown, true, _wantedEnemy);
                }
            }
            else if (_type == "Skill_19")
            {
                if (_target != null)
                {
                    csBGMManager.PlayEffect("Sound_1_10_skill_arrow_rain");
                    GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_ArrowShawer", string.Empty);
                    skill.transform.position = _target.transform.position;
                    float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                    per *= 0.01f;
                    per = (Mathf.Ceil(per / 0.01f) * 0.01f);
                    int att = (int)Mathf.Ceil(_att * per);
                    if (mSkillAdd > 0)
                    {
                        float attAdd = att * mSkillAdd;
                        att += (int)Mathf.Ceil(attAdd);
                    }
                    skill.GetComponent<csArrowShawerController>().ShowArrowShawer(att, _hero, _cri, _plus, mResistDown, true, _wantedEnemy);
                }
            }
        }
    }


    //마법
    public void ActionSkillMagic(string _type, int _att, GameObject _hero, GameObject _target, bool _cri, bool _dir = true, int _plus = 0, float _skillUpItem = 0, bool _wantedEnemy = false)
    {
        // Same caster guard as the other projectile skills; a dead or null caster casts nothing.
        if (_hero != null && !_hero.GetComponent<csHeroBase>().mDie)
        {
            if (_type == "Skill_20")
            {
                csBGMManager.PlayEffect("Sound_1_11_skill_fire");
                GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Fireball", string.Empty);
                skill.transform.localScale = new Vector3(1, 1, 1);
                Vector3 targetPos = Vector3.zero;

                if (_dir)
                {
                    skill.transform.position = new Vector3(_hero.transform.position.x + 0.1f, 0, 0);
                    skill.transform.rotation = Quaternion.Euler(0, 0, 0);
                    targetPos = new Vector3(1.60f, 0, 0);
                }
                else
                {
                    skill.transform.position = new Vector3(_hero.transform.position.x - 0.1f, 0, 0);
                    skill.transform.rotation = Quaternion.Euler(0, 180, 0);
                    targetPos = new Vector3(-1.60f, 0, 0);
                }

                Animator fireAni = skill.GetComponentInChildren<Animator>();
                // The fireball receives the live enemy container as its list of candidate targets,
                // not a copy.
                skill.GetComponent<csFireBallController>().mSelectEnemy = mWantedController.mEnemyContainer;

                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                per = Mathf.Ceil(per);
                // Same whole-multiplier rounding as the bash skills. _att 80 with SkillPer 250
                // becomes 240, and mSkillAdd 0.25 makes it 300.
                int att = (int)Mathf.Ceil(_att * per);
                if (mSkillAdd > 0)
                {
                    float attAdd = att * mSkillAdd;
                    att += (int)Mathf.Ceil(attAdd);
                }

                skill.GetComponent<csFireBallController>().ShowFireBall(_hero, att, fireAni, targetPos, _cri, _plus, mResistDown, true, _wantedEnemy);
            }
            else if (_type == "Skill_21")
            {
                // The total damage is split evenly over the strikes before the bonus. With _att
                // 120 and SkillPer 300, the total is 360 and each of 6 strikes deals 60. An
                // mSkillAdd of 0.5 then makes each strike 90.
                mThunderResistDown = mResistDown;
                mThunderAtt = _att;
                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                mThunderMaxCount = 6;
                mThunderAtt = (int)(mThunderAtt * per / mThunderMaxCount);
                int att = (int)mThunderAtt;
                if (mSkillAdd > 0)
                {
                    float attAdd = att * mSkillAdd;
                    mThunderAtt += (int)Mathf.Ceil(attAdd);
                }
                mThunderCount = 0;
                mThunderHero = _hero;
                mCri = _cri;
                mAttPlus = _plus;
                mThunderObj = "skill/Skill_Thunder";
                // The first strike happens immediately. SkillThunder reschedules itself every 0.5
                // seconds until the count reaches the limit, so Skill_21 strikes six times over
                // 2.5 seconds.
                SkillThunder();
            }
            else if (_type == "Skill_22")
            {
                mThunderResistDown = mResistDown;
                mThunderAtt = _att;
                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                // Skill_22 differs from Skill_21 only in using 7 strikes.
                mThunderMaxCount = 7;
                mThunderAtt = (int)(mThunderAtt * per / mThunderMaxCount);
                int att = (int)mThunderAtt;
                if (mSkillAdd > 0)
                {
                    float attAdd = att * mSkillAdd;
                    mThunderAtt += (int)Mathf.Ceil(attAdd);
                }
                mThunderCount = 0;
                mThunderHero = _hero;
                mCri = _cri;
                mAttPlus = _plus;
                mThunderObj = "skill/Skill_Thunder";
                SkillThunder();
            }
            else if (_type == "Skill_23")
            {
                mThunderResistDown = mResistDown;
                mThunderAtt = _att;
                float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                per *= 0.01f;
                // Skill_23 uses 8 strikes and the dark thunder prefab. Unlike Skills 21 and 22, it
                // adds the item bonus to mSkillAdd before raising the per-strike damage.
                mThunderMaxCount = 8;
                mThunderAtt = (int)(mThunderAtt * per / mThunderMaxCount);
                _skillUpItem += mSkillAdd;
                if (_skillUpItem > 0)
                {
                    int att = (int)mThunderAtt;
                    float attAdd = att * _skillUpItem;
                    att += (int)Mathf.Ceil(attAdd);
                    mThunderAtt = att;
                }

                mThunderCount = 0;
                mThunderHero = _hero;
                mCri = _cri;
                mAttPlus = _plus;
                mThunderObj = "skill/Skill_DarkThunder";
                SkillThunder();
            }
            else if (_type == "Skill_24")
            {
                if (_target != null)
                {
                    csBGMManager.PlayEffect("Sound_1_13_skill_meteo");
                    GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_meteor", string.Empty);

                    Vector3 pos = _target.transform.position;
                    // The meteor spawns above the target at height 1.0. It is given the same x on
                    // the ground line as its landing point.
                    skill.transform.position = new Vector3(pos.x, 1.0f, 0);
                    pos.y = 0f;

                    float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                    per *= 0.01f;
                    per = Mathf.Ceil(per);
										
                    // The damage is _att times the whole multiplier, plus the combined bonus. With
                    // _att 100, SkillPer 150 gives ×2, so 200, and a combined bonus of 0.5 brings
                    // it to 300.
                    int att = _att * (int)per;
                    _skillUpItem += mSkillAdd;
                    if (_skillUpItem > 0)
                    {
                        float attAdd = att * _skillUpItem;
                        att += (int)Mathf.Ceil(attAdd);
                    }
                    skill.GetComponent<csMeteorController>().ShowMeteor(_hero, pos, att, _cri, true, true, _plus, mResistDown, true, _wantedEnemy);
                }
            }
        }
    }


    //헬부메랑
    public void ActionSkillHellBoom(string _type, int _att, bool _cri, GameObject _hero, int _plus = 0, float _skillUpItem = 0)
    {
        // Nothing checks the skill id. Every call plays the same sound and spawns the same prefab,
        // and the damage itself is dealt here at once rather than by the prefab.
        csBGMManager.PlayEffect("Sound_1_19_skill_boss5_volcano");
        GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_HellBoom", string.Empty);
        skill.transform.localScale = new Vector3(1, 1, 1);

        float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
        per *= 0.01f;
        per = Mathf.Ceil(per);
        // Same formula as the meteor. SkillPer 150 turns _att 100 into 200 before the item and
        // mSkillAdd bonus.
        int att = _att * (int)per;
        _skillUpItem += mSkillAdd;
        if (_skillUpItem > 0)
        {
            float attAdd = att * _skillUpItem;
            att += (int)Mathf.Ceil(attAdd);
        }

        // The loop walks a copy of the enemy container. Any change to the container while SubHp
        // runs does not shift this loop's indices. Null and dead enemies are skipped.
        mEnemyObj = new List<GameObject>(mWantedController.mEnemyContainer);
        for (int i = 0; i < mEnemyObj.Count; ++i)
        {
            if (mEnemyObj[i] != null)
            {
                csHeroBase enemyHero = mEnemyObj[i].GetComponent<csHeroBase>();
                if (!enemyHero.mDie)
                {
                    enemyHero.SubHp(att, _cri);
                }
            }
        }
    }


    //어그로
    public void ActionSkillAggro(string _type, GameObject _hero)
    {
        if (_type == "Skill_40")
        {
            // Every living enemy in a copy of the container switches its selected target to the
            // caster.
            mEnemyObj = new List<GameObject>(mWantedController.mEnemyContainer);
            for (int i = 0; i < mEnemyObj.Count; ++i)
            {
                if (mEnemyObj[i] != null)
                {
                    csHeroBase enemyHero = mEnemyObj[i].GetComponent<csHeroBase>();
                    if (!enemyHero.mDie)
                    {
                        enemyHero.mSelectEnemy = _hero;
                    }
                }
            }

            csHeroBase _heroBase = _hero.GetComponent<csHeroBase>();
            // A shield is spawned only if the hero has none. It is parented to the hero's shield
            // anchor at zero offset so it moves with the hero.
            if (_heroBase.mAngelShieldObj == null)
            {
                GameObject shield = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Shield", string.Empty);
                shield.transform.parent = _heroBase.mShieldPosition;
                shield.transform.localPosition = Vector3.zero;
                mAngelShieldObj = shield;
                _heroBase.mAngelShieldObj = shield;
            }
            float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
            per *= 0.01f;
            // The fraction is rounded up to the next hundredth, so SkillPer 12.5 gives 0.13. It is
            // written over any value left by an earlier cast.
            per = (Mathf.Ceil(per / 0.01f)) * 0.01f;
            _heroBase.mAngelValue = per; 


            // SkillTime is in whole seconds and must parse as an integer. It is the delay before
            // this cast's AngelShieldEnd runs.
            int time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillTime"));
            // Each cast queues its own AngelShieldEnd, and each one destroys the shield that
            // was current for its own cast, oldest first.
            mAngelShieldQueue.Enqueue(_heroBase.mAngelShieldObj);
            Invoke("AngelShieldEnd", time);
        }
    }
    /// <summary>
    /// Runs once per Skill_40 cast. The guard keeps a call with an empty queue from throwing.
    /// </summary>
    void AngelShieldEnd()
    {
        if (mAngelShieldQueue.Count > 0)
            Destroy(mAngelShieldQueue.Dequeue());
    }


    public void ActionSkillEtc(string _type, int _att, GameObject _hero, bool _cri, GameObject _target, int _plus = 0)
    {
        // Every skill here needs both a target and a living caster to do anything. That includes
        // Skill_42, whose buff does not read the target.
        if (_target != null && _hero != null)
        {
            csHeroBase enemy = _target.GetComponent<csHeroBase>();
            csHeroBase hero = null;
            if (_hero != null)
            {
                hero = _hero.GetComponent<csHeroBase>();
            }
            if (hero != null && !hero.mDie)
            {
                // Skills 27 and 28 run identical steps. The target takes the full _att, and the
                // caster heals a SkillPer share of it.
                if (_type == "Skill_27")
                {
                    csBGMManager.PlayEffect("Sound_1_14_skill_blood");
                    GameObject effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_blood", string.Empty);
                    // The blood effect is placed at the target's health bar, so the target must
                    // have a csHeroBase with a progress controller.
                    effect.transform.position = _target.GetComponent<csHeroBase>().mProgressController.mHpBar.transform.position;
                    if (enemy != null)
                    {
                        enemy.SubHp(_att, _cri);
                    }
                    // The heal is a fraction of _att, rounded up, plus the mSkillAdd bonus. With
                    // _att 200, SkillPer 25 gives 50, and mSkillAdd 0.5 makes it 75, which goes to
                    // SkillBlood.
                    float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                    per *= 0.01f;
                    int att = (int)Mathf.Ceil(_att * per);
                    if (mSkillAdd > 0)
                    {
                        float attAdd = att * mSkillAdd;
                        att += (int)Mathf.Ceil(attAdd);
                    }
                    float skillHeal = (int)att;
                    skillHeal = Mathf.Ceil(skillHeal);

                    if (hero != null)
                    {
                        hero.SkillBlood((int)skillHeal);
                    }
                }
                else if (_type == "Skill_28")
                {
                    csBGMManager.PlayEffect("Sound_1_14_skill_blood");
                    GameObject effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_blood", string.Empty);
                    effect.transform.position = _target.GetComponent<csHeroBase>().mProgressController.mHpBar.transform.position;
                    if (enemy != null)
                    {
                        enemy.SubHp(_att, _cri);
                    }
                    float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                    per *= 0.01f;
                    int att = (int)Mathf.Ceil(_att * per);
                    if (mSkillAdd > 0)
                    {
                        float attAdd = att * mSkillAdd;
                        att += (int)Mathf.Ceil(attAdd);
                    }
                    float skillHeal = (int)att;
                    skillHeal = Mathf.Ceil(skillHeal);

                    if (hero != null)
                    {
                        hero.SkillBlood((int)skillHeal);
                    }
                }
                else if (_type == "Skill_42")
                {
                    csBGMManager.PlayEffect("Sound_1_21_skill_buff1");
                    GameObject effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Doro", string.Empty);
                    effect.transform.position = Vector3.zero;



                    // Sets the same attack bonus fraction on every hero, replacing it rather than
                    // adding to it.
                    List<GameObject> heroObj = mWantedController.mHeroObj;
                    for (int i = 0; i < heroObj.Count; ++i)
                    {
                        float per = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillPer"));
                        per *= 0.01f;
                        csHeroBase Hero = heroObj[i].GetComponent<csHeroBase>();
                        Hero.mAttackPlusAdd = per;
                    }
                    int time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillTime"));
                    // The reset is scheduled only if none is pending. A recast refreshes the value
                    // but not the timer, so the bonus ends SkillTime seconds after the first cast
                    // of a run.
                    if (!IsInvoking("AttackAddDonw"))
                    {
                        Invoke("AttackAddDonw", time);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Sets the bonus back to zero on every hero in the list at reset time. That includes heroes
    /// added after the cast.
    /// </summary>
    void AttackAddDonw()
    {
        List<GameObject> heroObj = mWantedController.mHeroObj;
        for (int i = 0; i < heroObj.Count; ++i)
        {
            csHeroBase Hero = heroObj[i].GetComponent<csHeroBase>();
            Hero.mAttackPlusAdd = 0;
        }
    }


    //방어도
    public void ActionShield(string _type, List<GameObject> _hero)
    {
        // Skill_33 shields a whole group at once. Each hero's mTinaShield is cleared while its
        // group shield is up.
        if (_type == "Skill_33")
        {
            int time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _type, "SkillTime"));

            // A cast while a group is still active is ignored entirely, so the running timer is
            // neither extended nor restarted.
            if (mShieldObj.Count == 0)
            {
                for (int i = 0; i < _hero.Count; ++i)
                {
                    if (_hero.Count > i)
                    {
                        if (_hero[i] != null)
                        {
                            csHeroBase Hero = _hero[i].GetComponent<csHeroBase>();
                            GameObject shield = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Shield", string.Empty);
                            shield.transform.parent = Hero.mShieldPosition;
                            shield.transform.localPosition = Vector3.zero;
                            mShieldObj.Add(shield);
                            Hero.mShieldObj = shield;
                            Hero.mTinaShield = false;
                        }
                    }
                }
                if (mShieldObj.Count > 0)
                {
                    // The timer starts only if at least one shield was made. An empty or all-null
                    // list leaves mShieldObj empty, so the skill can be cast again at once.
                    Invoke("ShieldDestroy", time);
                }
            }
        }
    }

    //스피드
    public void ActionSpeedUp(csHeroBase _base)
    {
        // Uses Skill_46's SkillTime for both the hero's speed-up timer and the lifetime of the
        // effect. Both therefore get the same duration.
        _base.mSkillSpeedUp = true;
        _base.mSkillSpeedUpState = false;
        _base.mAnimation.mAnimator.speed = 8;
        int time = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_46", "SkillTime"));
        _base.SpeedUpSkillInvoke(time);

        GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_GolemFast", string.Empty);
        Vector3 pos = _base.gameObject.transform.position;
        pos.y = 0;
        skill.transform.position = pos;
        // The effect follows the hero's transform after it is placed on the ground line under the
        // hero.
        skill.GetComponent<csTargetFollow>().mTargetObj = _base.gameObject.transform;
        skill.GetComponent<FTCT02_DeadTime>().deadTime = time;
    }


    //실드 타임이 끝나면~
    void ShieldDestroy()
    {
        for (int i = 0; i < mShieldObj.Count; ++i)
        {
            Destroy(mShieldObj[i]);
        }
        mShieldObj.Clear();
        Invoke("TinaShieldState", 1.0f);
    }
    void TinaShieldState()
    {
        // Works on a copy of the current hero list. Heroes that are null by then are skipped.
        List<GameObject> heroObj = new List<GameObject>(mWantedController.mHeroObj);
        for (int i = 0; i < heroObj.Count; ++i)
        {
            if (heroObj[i] != null)
            {
                heroObj[i].GetComponent<csHeroBase>().mTinaShield = true;
            }
        }
    }



    /// <summary>
    /// Each call picks one random index in the live container. A null entry, or an enemy at or
    /// beyond x = 1.75 or -1.75, takes no damage but still uses up a strike. Every hit applies the
    /// same fixed per-strike damage and critical flag.
    /// </summary>
    private void SkillThunder()
    {
        mEnemyObj = mWantedController.mEnemyContainer;
        if (mEnemyObj.Count > 0)
        {
            csBGMManager.PlayEffect("Sound_1_12_skill_thunder");
            // The integer Random.Range excludes its upper bound, so the index is always inside the
            // list. An empty list plays no sound and only counts the strike.
            int index = UnityEngine.Random.Range(0, mEnemyObj.Count);

            if (mEnemyObj.Count > index)
            {
                if (mEnemyObj[index] != null)
                {
                    if (mEnemyObj[index].transform.position.x > -1.75f)
                    {
                        if (mEnemyObj[index].transform.position.x < 1.75f)
                        {
                            csHeroBase enemy = mEnemyObj[index].GetComponent<csHeroBase>();
                            GameObject skill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(mThunderObj, string.Empty);
                            skill.transform.position = new Vector3(mEnemyObj[index].transform.position.x, 0, 0);

                            int att = (int)(float)mThunderAtt;
                            enemy.SubHp(att, mCri);
                        }
                    }
                }
            }
        }
        // A new Skill_21 to 23 cast resets these fields while earlier Invokes may still be
        // pending. Those pending calls then continue with the new cast's values and count.
        ++mThunderCount;
        if (mThunderCount < mThunderMaxCount)
        {
            Invoke("SkillThunder", 0.5f);
        }
    }
}
