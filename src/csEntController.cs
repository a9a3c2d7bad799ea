/*
 * Reacts to tagged events sent to this receiver. "AttackTiming" plays a hit sound and deals mAtt
 * to mHeroBase, and "Destroy" removes this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class csEntController : csEventReceiver
{
    public csHeroBase mHeroBase;
    public int mAtt;
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if(_tag == "AttackTiming")
        {
            // Damage is skipped when the hero is missing or already dead.
            if (mHeroBase != null && mHeroBase.gameObject != null && mHeroBase.mDie == false)
            {
                csBGMManager.PlayEffect("Sound_2_02_attack_punch");
                mHeroBase.SubHp(mAtt, false, null, false, false, 0.2f, false, 0, 0);
            }
        }
        else if(_tag == "Destroy")
        {
            Destroy(this.gameObject);
        }
    }
}
