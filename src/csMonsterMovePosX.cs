/*
 * Shifts the object's world x by mPosX on every physics step while mIsPlay is true.
 */
using UnityEngine;

public class csMonsterMovePosX : MonoBehaviour {
	
	public bool mIsPlay = false;	
	public float mPosX = 0.01f;
	
	void Start () 
	{
		
	}
	
	void FixedUpdate () 
	{
		if(mIsPlay)
		{
			Vector3 pos = transform.position ;
			pos.x += mPosX ; 
			transform.position = pos ;
			
		}
	}
}
