/*
 * Relays animation-event tags from the tutorial guide panel to the csTutorialController held in
 * mController, which must be assigned before any tag arrives. Only EnemyAnimationEnd is handled
 * locally, and tags it does not list are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class csTutorialAnimationController : csEventReceiver
{
    public csTutorialController mController;
    public Animator mAnimator;

    public GameObject mHeroObj;
    public GameObject mEnemy_1;
    public GameObject mEnemy_2;
    public GameObject mEnemy_3;

    private void OnEnable()
    {

    }

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "HeroAnimationEnd")
        {
            mController.Listener("HeroAnimationEnd");
        }
        else if (_tag == "MoveAnimationEnd")
        {
            mController.Listener("MoveAnimationEnd");
        }
        else if (_tag == "EnemyAnimationEnd")
        {            
            // Chains the enemy animation straight into the Attack trigger; the resulting
            // AttackAnimationEnd tag is then forwarded like the others.
            mAnimator.SetTrigger("Attack");
        }
        else if (_tag == "AttackAnimationEnd")
        {
            mController.Listener("AttackAnimationEnd");
        }
        else if (_tag == "SkillAnimationEnd")
        {
            mController.Listener("SkillAnimationEnd");
        }
    }
}
