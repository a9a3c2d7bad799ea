/*
 * Moves a dropped item box. Until Move is called, it drifts in local space toward mGoalPosition at
 * mSpeed. After Move, it disables its collider and flies in world space at speed 10 to a fixed
 * point, where it destroys itself. Start also schedules its destruction after 3 seconds in either
 * state.
 */
using UnityEngine;

public class csItemBoxMove : MonoBehaviour 
{
    public CircleCollider2D mCollider;

	public float mSpeed = 2f;
    private bool mIsPlay = false;
    public Vector3 mGoalPosition = new Vector3(-5f, 0f, 0f);
    private Vector3 mGoalPos = new Vector3(-2.58f, -0.98f, 0f);
    
    void Start()
    {
        Invoke("DestroyObject", 3f);
    }

	void Update () 
    {
        if (mIsPlay == true)
        {
            Vector2 _myPos = Vector2.MoveTowards(new Vector3(this.transform.position.x, this.transform.position.y), mGoalPos, Time.deltaTime * 10f);
            // World z is set to y, so boxes lower on screen get a smaller z.
            this.transform.position = new Vector3(_myPos.x, _myPos.y, _myPos.y);

            float _distance = Vector2.Distance(this.transform.position, mGoalPos);

            if (_distance < 0.05f)
            {
                Destroy(this.gameObject);
            } 
	    }
		else
		{
            Vector2 _myPos = Vector2.MoveTowards(new Vector3(this.transform.localPosition.x, this.transform.localPosition.y), mGoalPosition, Time.deltaTime * mSpeed);
			this.transform.localPosition = new Vector3(_myPos.x,_myPos.y, 0f);
		}
    }

    public void Move()
    {
        mCollider.enabled = false;
        mIsPlay = true;
    }

    void DestroyObject()
    {
        Destroy(this.gameObject);
    }
}
