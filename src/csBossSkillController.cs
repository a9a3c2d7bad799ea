/*
 * Applies boss skill damage to a list of heroes: ShowBossSkill resets the hit counter, stores the
 * damage and hero list, and immediately invokes the method named "BossSkill_" plus the act string.
 * Every skill damages each non-null, not-dead hero by mAtt. The skills differ only in timing, from
 * a single hit to repeated hits rescheduled through Invoke.
 */
using System.Collections.Generic;
using UnityEngine;

public class csBossSkillController : MonoBehaviour 
{
	public int mAtt = 0;
	private int mCount = 0;
	public List<GameObject> mHeroList = new List<GameObject>();

	public string mAct = "1";

	private GameObject mSkillObj;

	public void ShowBossSkill( int _att , string _act , List<GameObject> _hero , GameObject _obj = null)
	{
		mCount = 0;
		mAtt = _att;
		// The caller's list object is kept, not copied, so later changes to that list affect the
		// remaining hits.
		mHeroList = _hero;
		mAct = _act;
		mSkillObj = _obj;
		Invoke("BossSkill_"+ mAct , 0);
	}

	private void BossSkill_1()
	{
		for(int i = 0; i < mHeroList.Count; i++)
		{
			if(mHeroList[i] != null)
			{
				csHeroBase tBase = mHeroList[i].GetComponent<csHeroBase>();
				if(!tBase.mDie)
				{
					tBase.SubHp(mAtt , false , null , false , false , 0.2f , false , 0 , 0);
				}
			}
		}

		mCount++;
		// Since ShowBossSkill resets mCount to 0, this gives 6 hits at 0, 0.5, … 2.5 s.
		if(mCount < 6)
		{
			Invoke("BossSkill_1" , 0.5f);
		}
	}

	private void BossSkill_2()
	{
		for(int i = 0; i < mHeroList.Count; i++)
		{
			if(mHeroList[i] != null)
			{
				csHeroBase tBase = mHeroList[i].GetComponent<csHeroBase>();
				if(!tBase.mDie)
				{
					tBase.SubHp(mAtt , false , null , false , false , 0.2f , false , 0 , 0);
				}
			}
		}
	}

	private void BossSkill_3()
	{
		for(int i = 0; i < mHeroList.Count; i++)
		{
			if(mHeroList[i] != null)
			{
				csHeroBase tBase = mHeroList[i].GetComponent<csHeroBase>();
				if(!tBase.mDie)
				{
					tBase.SubHp(mAtt , false , null , false , false , 0.2f , false , 0 , 0);
				}
			}
		}
	}

	private void BossSkill_4()
	{
		// Skill 4 hits once, 3.5 s after it is triggered.
		Invoke("SkillStart" , 3.5f);
	}

	private void SkillStart()
	{
		for(int i = 0; i < mHeroList.Count; i++)
		{
			if(mHeroList[i] != null)
			{
				csHeroBase tBase = mHeroList[i].GetComponent<csHeroBase>();
				if(!tBase.mDie)
				{
					tBase.SubHp(mAtt , false , null , false , false , 0.2f , false , 0 , 0);
				}
			}
		}
	}

	private void BossSkill_5()
	{
		for(int i = 0; i < mHeroList.Count; i++)
		{
			if(mHeroList[i] != null)
			{
				csHeroBase tBase = mHeroList[i].GetComponent<csHeroBase>();
				if(!tBase.mDie)
				{
					tBase.SubHp(mAtt , false , null , false , false , 0.2f , false , 0 , 0);
				}
			}
		}

		mCount++;
		// This gives four hits, 0.5 s apart.
		if(mCount < 4)
		{
			Invoke("BossSkill_5" , 0.5f);
		}
	}

	private void BossSkill_8()
	{
		for(int i = 0; i < mHeroList.Count; i++)
		{
			if(mHeroList[i] != null)
			{
				csHeroBase tBase = mHeroList[i].GetComponent<csHeroBase>();
				if(!tBase.mDie)
				{
					tBase.SubHp(mAtt , false , null , false , false , 0.2f , false , 0 , 0);
				}
			}
		}

		mCount++;
		// This gives five hits 2 s apart, the last at 8 s; after that hit, the optional skill
		// object passed to ShowBossSkill is destroyed.
		if(mCount < 5)
		{
			Invoke("BossSkill_8" , 2f);
		}
		else
		{
			if(mSkillObj != null)
			{
				Destroy(mSkillObj);
			}
		}
	}
}
