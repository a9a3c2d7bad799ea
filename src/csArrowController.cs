/*
 * Drives a hero projectile that slides toward mTargetPos each frame while mIsPlay is set and
 * damages an enemy it touches inside the play area. On a hit, OnTriggerEnter2D rolls a critical
 * from mCri plus the hero's bonuses, then adds flat percentage bonuses taken from mHeroController.
 * It also gets an extra-damage roll from AddDamage and applies the total through the enemy's
 * SubHp. "Long" projectiles hit one target. Other types either splash every listed enemy near the
 * one hit or hit it alone and are destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// @file CsArrowController.cs.
/// @brief 화살 컨트롤러 클래스.
/// </summary>

public class csArrowController : MonoBehaviour
{
    public GameObject mHeroObj;

    public Animator mCamAnim;
    public csHeroBase mHeroController;
    public int  mAttack;
    public bool mIsPlay;
    public float mCri;

    public Animator             mMagicAnim;
    public ParticleSystem       mMagicParticle;

    public Vector3 mTargetPos = Vector3.zero;
    public string mType = string.Empty;

    public bool mIsPass = false;

    // Initialization.
    void Start()
    {

    }

    // Refresh.
    void Update()
    {
        // Movement runs only while mIsPlay is true; the magic branch clears it on impact so the
        // projectile stops where it hit.
        if(mIsPlay == true)
        {
            MoveArrow();
        }
    }

    public void MoveArrow()
    {
        // Only x and y are kept, so motion happens in the local XY plane with z forced to 0.
        Vector3 pos = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y);
        // Speed is 0.8 local units per second, independent of frame rate.
        float step = Time.deltaTime * 0.8f;

        Vector2 nextPos = Vector2.MoveTowards(pos, mTargetPos, step);

        this.transform.localPosition = new Vector3(nextPos.x, nextPos.y, 0);

        float MaxDis = Vector2.Distance(this.transform.localPosition, mTargetPos);
        // Reaching the target without touching anything removes the projectile; for example, 0.4
        // units away takes about half a second.
        if(MaxDis < 0.01f)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "enemy" || other.tag == "Wall")
        {
            // GetComponent<csEnemyBase>() is read here for both tags, and targets flagged mIsOre
            // are ignored entirely.
            if(other.gameObject.GetComponent<csEnemyBase>().mIsOre == false)
            {
                // Hits count only while the target's world x is strictly between -1.7 and 1.7;
                // contacts outside that band do nothing.
                if(other.transform.position.x > -1.7f && 1.7 > other.transform.position.x)
                {
                    bool    critical    = false;

                    // Random.Range with floats gives 0 to 100, so criPer works as a percent
                    // chance; with mCri 10 and a mAllCriAdd of 5, a roll under 15 is critical.
                    float rand = Random.Range(0.0f, 100f);
                    int atk = this.mAttack;
                    float cri = 1.5f;
                    float criPer = this.mCri;

                    if(mHeroController.mAllCriAdd > 0)
                    {
                        criPer += mHeroController.mAllCriAdd;
                    }

                    if(mHeroController.mAllCriAddSkill > 0.0)
                    {
                        criPer += (float)mHeroController.mAllCriAddSkill;
                    }

                    if(rand < criPer)
                    {
                        if(mHeroController.mAllCriValueAdd > 0)
                        {
                            cri += mHeroController.mAllCriValueAdd;
                        }

                        critical = true;

                        // A critical multiplies the base attack, for example 100 with cri 1.5 plus
                        // a mAllCriValueAdd of 0.5 gives 200.
                        atk = (int)(this.mAttack * cri);
                    }

                    if(mHeroController.mAllAttAdd > 0 || mHeroController.mAngelSkillOffValue > 0)
                    {
                        // mAngelSkillOffValue can open this block, but it is only added while
                        // mAngelSkillOff is true.
                        float percentAtt = mHeroController.mAllAttAdd;

                        if(mHeroController.mAngelSkillOff == true)
                        {
                            percentAtt += mHeroController.mAngelSkillOffValue;
                        }

                        // Every bonus below is a fraction of the base mAttack rounded up, not of
                        // the critical value; 100 with 0.1 adds 10, so a 200 critical becomes 210.
                        float upAtk = this.mAttack * percentAtt;
                        upAtk = Mathf.Ceil(upAtk);

                        atk += (int)(upAtk);
                    }

                    //데미지 업
                    if(mHeroController.mDamageUpSkill > 0)
                    {
                        float upAtk = this.mAttack * mHeroController.mDamageUpSkill;
                        upAtk = Mathf.Ceil(upAtk);

                        atk += (int)(upAtk);
                    }

                    //금탄 중에 추가 공격력
                    if(mHeroController.mMoneyState == true && mHeroController.mAllGoldMaxAttAdd > 0)
                    {
                        float upAtk = this.mAttack * mHeroController.mAllGoldMaxAttAdd;
                        upAtk = Mathf.Ceil(upAtk);

                        atk += (int)(upAtk);
                    }

                    //데미지 업 이벤트
                    if(mHeroController.mDamageUp > 0)
                    {
                        float upAtk = this.mAttack * mHeroController.mDamageUp;
                        upAtk = Mathf.Ceil(upAtk);

                        atk += (int)(upAtk);
                    }

                    csEnemyBase enemy = other.gameObject.GetComponent<csEnemyBase>();

                    // The boss bonus applies to both bosses and middle bosses.
                    if(enemy.mIsBoss == true || enemy.mIsMiddleBoss == true)
                    {
                        //보스 공격력
                        if(mHeroController.mAllBossAttAdd > 0)
                        {
                            float upAtk = this.mAttack * mHeroController.mAllBossAttAdd;
                            upAtk = Mathf.Ceil(upAtk);

                            atk += (int)(upAtk);
                        }
                    }

                    //모험가 친구 이벤트
                    if(mHeroController.mFriendAttAdd > 0)
                    {
                        float upAtk = this.mAttack * mHeroController.mFriendAttAdd;
                        upAtk = Mathf.Ceil(upAtk);

                        atk += (int)(upAtk);
                    }

                    if(critical == true)
                    {
                        GameObject crossAttackEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri");

                        crossAttackEffect.transform.position = this.transform.position;

                        // The critical effect spawns at the projectile's position, and the map
                        // shake trigger fires only when an enemy create controller exists.
                        if (mHeroController.mMainController.mEnemyCreateController != null) mHeroController.mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Cri");
                    }

                    // AddDamage is rolled once per hit and shared by every target hit below,
                    // including all splash targets.
                    int addDamage = AddDamage();

                    if(mType == "Long")
                    {
                        csBGMManager.PlayEffect("Sound_2_02_attack_punch");

                        GameObject crossAttackEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase");

                        crossAttackEffect.transform.position = other.gameObject.transform.position;

                        // Destroy is deferred to the end of the frame in Unity, so SubHp below
                        // still runs; with mIsPass set the projectile keeps flying and can hit
                        // more enemies.
                        if(mIsPass == false)
                        {
                            Destroy(this.gameObject);
                        }

                        enemy.SubHp(atk, mHeroObj, true, critical, false, 0, false, addDamage, mHeroController.mEnemyResistDown);
                    }
                    else
                    {
                        csBGMManager.PlayEffect("Sound_2_03_attack_magic");

                        mMagicAnim.SetTrigger("Boom");

                        // This branch itself does not destroy the projectile; it halts movement
                        // and plays the "Boom" animation.
                        mIsPlay = false;

                        if(mHeroController.mMagicSplashDamage == true)
                        {
                            // Without an enemy create controller, the list holds only the enemy
                            // that was hit, so splash damages just that one.
                            List<GameObject> enemyList = mHeroController.mMainController.mEnemyCreateController != null ? mHeroController.mMainController.mEnemyCreateController.mEnemyContainer : new List<GameObject> { other.gameObject };

                            for(int i = 0; i < enemyList.Count; i++)
                            {
                                if(enemyList[i] != null)
                                {
                                    float dis = Vector2.Distance(other.transform.position, enemyList[i].transform.position);

                                    // Distance is measured in world units from the hit enemy, so
                                    // that enemy (distance 0) is always included; every enemy
                                    // within 0.3 takes the full atk.
                                    if(dis <= 0.3f)
                                    {
                                        csEnemyBase splashEnemy = enemyList[i].GetComponent<csEnemyBase>();

                                        splashEnemy.SubHp(atk, mHeroObj, false, critical, false, 0, false, addDamage, mHeroController.mEnemyResistDown);
                                    }
                                }
                            }
                        }
                        else
                        {
                            GameObject crossAttackEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase");

                            crossAttackEffect.transform.position = other.gameObject.transform.position;

                            enemy.SubHp(atk, mHeroObj, false, critical, false, 0, false, addDamage, mHeroController.mEnemyResistDown);

                            Destroy(this.gameObject);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns a bonus damage that is either 0 or atkValue. Its base of 5 is raised by two item
    /// levels read as strings from the cash item manager, and the values come from the game item
    /// XML. A chance roll then decides whether the bonus is granted.
    /// </summary>
    int AddDamage()
    {
        int atk = 0;

        string fireBallCount = csCashItemInfoManager.GetInstance().GetItemCount("Item_12_Level");
        string killRecipeCount = csCashItemInfoManager.GetInstance().GetItemCount("Item_03_Level");

        int atkValue = 5;

        // "0" is compared as text, so a level of "0" skips parsing.
        if(killRecipeCount != "0")
        {
            int killCount = int.Parse(killRecipeCount);

            int value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value"));
            int valueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value_Add"));

            // Level k adds Value plus Value_Add for each level above 1; with Value 10, Value_Add 2
            // and level 3 it adds 14, making atkValue 19.
            value += valueAdd * (killCount - 1);
            atkValue += value;
        }

        int monsterDefAtt = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_02_Level"));

        //몬스터를 이기자 : 몬스터는 방어합니다.
        if(monsterDefAtt > 0)
        {
            int value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value"));
            int valueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value_Add"));

            if(monsterDefAtt > 1)
            {
                value += (monsterDefAtt - 1) * valueAdd;
            }

            float per = value * 0.01f;
            // The percentage is rounded up to whole hundredths before use.
            per = Mathf.Ceil(per / 0.01f) * 0.01f;

            float comComAtt = atkValue;

            comComAtt *= per;

            // atkValue grows by that percent of itself rounded up; 19 at 20% adds ceil(3.8) = 4,
            // giving 23.
            atkValue += (int)Mathf.Ceil(comComAtt);
        }
        
        if(fireBallCount != "0")
        {
            int count = int.Parse(fireBallCount);

            int value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value"));
            int valueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value_Add"));

            value += (count - 1) * valueAdd;

            // Integer Random.Range excludes 100, so rolls run 0 to 99 and the check passes for
            // value + 6 of those 100 outcomes.
            int rand = Random.Range(0, 100);

            value += 5;

            if(rand <= value)
            {
                atk = atkValue;
            }
        }
        else
        {
            int rand = Random.Range(0, 100);

            // Without the item, 0 through 5 pass, a 6 in 100 chance.
            if(rand <= 5)
            {
                atk = atkValue;
            }
        }

        if(atk > 0)
        {
            if(mHeroController.mAttackPlusAdd > 0)
            {
                // mAttackPlusAdd is a multiplier applied only to a granted bonus and truncated
                // toward zero; 23 times 1.5 gives 34.
                atk = (int)(atk * mHeroController.mAttackPlusAdd);
            }
        }

        return atk;
    }
}
