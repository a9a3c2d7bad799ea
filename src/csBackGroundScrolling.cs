/*
 * Loops three background pieces held in m1stBg. Each frame they slide toward three fixed slots at
 * mSpeed; when the leading piece arrives it jumps to mChangePos and the roles rotate, so the
 * pieces cycle endlessly. A controller holding others in mBgControllerList pushes speed changes
 * down that list, halving at each step.
 */
using UnityEngine;
using System.Collections.Generic;

public class csBackGroundScrolling : MonoBehaviour
{
	public List<csBackGroundScrolling> mBgControllerList = new List<csBackGroundScrolling>();
	
	public List<GameObject> m1stBg = new List<GameObject>();
	public Vector3 m1stPos = new Vector3();
	public Vector3 m2ndPos = new Vector3();
	public Vector3 m3rdPos = new Vector3();
	public Vector3 mChangePos = new Vector3();
	public float mSpeed = 2;
	/// <summary>
	/// Starts unequal to mSpeed's default of 2, so the first Update sees a change and propagates
	/// speeds.
	/// </summary>
	float mDefaultSpeed = 3;
	int m1stIndex = 0;
	int m2ndIndex = 1;
	int m3rdIndex = 2;
	
	public bool mIsPlay = true;
	
	void Start()
	{
		Scrolling();
	}
	
	void Update()
	{
		if(mIsPlay)
		{
			Scrolling();
		}
		
		if(mBgControllerList.Count != 0)
		{
			if(mDefaultSpeed != mSpeed)
			{
				mDefaultSpeed = mSpeed;
				// Starts at 1: entry 0 keeps its speed and each later entry gets half of the one
				// before, e.g. entry 0 at 4 gives 2 then 1.
				for(var i = 1; i < mBgControllerList.Count; i++)
				{
					mBgControllerList[i].SetSpeed(mBgControllerList[ i - 1 ].mSpeed * 0.5f);
				}
			}
		}
	}
	
	public void SetSpeed( float _float )
	{
		mSpeed = _float;
	}
	
	public float GetSpeed()
	{
		return mSpeed;
	}
	
	public void DefaultSpeed()
	{
		mSpeed = 1.0f; // default speed;
	}
	
	void Scrolling()
	{	
		// m1stBg needs at least three entries; the index fields pick which piece heads to which
		// slot.
		m1stBg[m1stIndex].transform.position = Vector2.MoveTowards(m1stBg[m1stIndex].transform.position, m1stPos, Time.deltaTime * mSpeed);
		m1stBg[m2ndIndex].transform.position = Vector2.MoveTowards(m1stBg[m2ndIndex].transform.position, m2ndPos, Time.deltaTime * mSpeed);
		m1stBg[m3rdIndex].transform.position = Vector2.MoveTowards(m1stBg[m3rdIndex].transform.position, m3rdPos, Time.deltaTime * mSpeed);
		
		float mDis = Vector2.Distance(m1stBg[m1stIndex].transform.position, m1stPos);
		
		if(mDis < 0.1f)
		{
			mIsPlay = false;
			ChangeIndex();
		}
	}
	
	/// <summary>
	/// Parks the arrived piece at mChangePos and shifts each index by one (0 to 1 to 2 to 0), so
	/// the next piece leads.
	/// </summary>
	void ChangeIndex()
	{
		m1stBg[m1stIndex].transform.position = mChangePos;
		
		if(m1stIndex == 0)
		{
			m1stIndex = 1;
			m2ndIndex = 2;
			m3rdIndex = 0;
		}
		else if(m1stIndex == 1)
		{
			m1stIndex = 2;
			m2ndIndex = 0;
			m3rdIndex = 1;
		}
		else if(m1stIndex == 2)
		{
			m1stIndex = 0;
			m2ndIndex = 1;
			m3rdIndex = 2;
		}
		mIsPlay = true;
	}
}
