/*
 * Moves an enemy projectile toward mTargetPos at the same rate as the hero projectile while
 * mIsPlay is set, and removes it on arrival. On touching an object tagged "hero" it plays a sound
 * chosen by mAttackType and deals mAttack through the hero's SubHp. It is then destroyed, so each
 * projectile damages at most one hero.
 */
using UnityEngine;

/// <summary>
/// @file CsArrowControllerEnemy.cs.
/// @brief 화살 컨트롤러(적) 클래스.
/// </summary>

public class csArrowControllerEnemy : MonoBehaviour
{
    public csEnemyBase mEnemyController;

    public int  mAttack;
    public bool mIsPlay;

    public Vector3  mTargetPos      = Vector3.zero;
    public string   mAttackType     = string.Empty;

    // Initialization.
	void Start ()
    {
		
	}
	
	// Refresh.
	void Update ()
    {
		if(mIsPlay == true)
        {
            MoveArrow();
        }
    }

    public void MoveArrow()
    {
        Vector3 pos = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y);
        float step = Time.deltaTime * 0.8f;

        Vector2 nextPos = Vector2.MoveTowards(pos, mTargetPos, step);

        this.transform.localPosition = new Vector3(nextPos.x, nextPos.y, 0);

        float MaxDis = Vector2.Distance(this.transform.localPosition, mTargetPos);
        // Arriving within 0.01 of the target without a hit removes the projectile silently.
        if (MaxDis < 0.01f)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("OnTriggerEnter2D");
        if(other.tag == "hero")
        {
            // Types other than "Long" and "Arrow" play no sound but still deal damage.
            if(mAttackType == "Long")
            {
                csBGMManager.PlayEffect("Sound_2_07_attack_seed");
            }
            else if (mAttackType == "Arrow")
            {
                csBGMManager.PlayEffect("Sound_2_02_attack_punch");
            }
            csHeroBase hero = other.gameObject.GetComponent<csHeroBase>();
            hero.SubHp(mAttack, false, null, false, false, 0.2f, false, 0, 0);
            
            Destroy(this.gameObject);
        }
    }
}
