/*
 * Waits 0.3 s, then flies the coin at 10 units per second toward the fixed point (-2.89, 1.73) and
 * destroys it once within 0.05; z tracks y each frame.
 */
using UnityEngine;

public class csCoinMove : MonoBehaviour
{
	bool mIsPlay = false;
	
	Vector3 mGoalPos = new Vector3(-2.89f, 1.73f, 0.0f);
	
	void Start()
	{
		Invoke( "Move", 0.3f );
	}
	
	void Update()
	{
		if(mIsPlay)
		{
			Vector2 mChangePos = Vector2.MoveTowards(new Vector3(transform.position.x, transform.position.y), mGoalPos, Time.deltaTime * 10.0f);
			transform.position = new Vector3(mChangePos.x, mChangePos.y, mChangePos.y);
			
			float mDistance = Vector2.Distance(transform.position, mGoalPos);
			
			if(mDistance < 0.05f)
			{
				Destroy(gameObject);
			}
		}
	}
	
	void Move()
	{
		mIsPlay = true;
	}
}
