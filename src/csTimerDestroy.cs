/*
 * Destroys its own GameObject mTime seconds after Start, using the value mTime has at Start.
 */
using UnityEngine;

public class csTimerDestroy : MonoBehaviour 
{
	public float mTime = 0;
	
	void Start () 
	{
		Invoke("DestroyGameObject" , mTime);
	}
	
	void Update () 
	{}
	
	private void DestroyGameObject()
	{
		Destroy(gameObject);
	}
}
