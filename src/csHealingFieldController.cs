using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Healing field: heals the listed heroes every second, five times, then removes itself so the
/// caster may cast it again.
/// </summary>
public class csHealingFieldController : MonoBehaviour 
{
	public List<GameObject> mHeroObj = new List<GameObject>();
	public int mHeal = 0;

	private int mCount = 0;

	// mHeroObj and mHeal are set before this is called.
	public void StartHealingField()
	{
		mCount = 0;
		Invoke("HealingField" , 1f);
	}

	private void HealingField()
	{
		for(int i = 0; i < mHeroObj.Count; i++)
		{
			if(mHeroObj[i] != null)
			{
				csHeroBase tBase = mHeroObj[i].GetComponent<csHeroBase>();
				if(!tBase.mDie)
				{
					tBase.SkillGrandHeal(mHeal);
				}
			}
		}

		mCount++;
		if(mCount < 5)
		{
			Invoke("HealingField" , 1f);
		}
		else
		{
			Destroy( gameObject );
		}
	}
}
