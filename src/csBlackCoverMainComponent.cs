/*
 * Switches a blocking BoxCollider on or off, so input can be stopped and let through again.
 */
using UnityEngine;

public class csBlackCoverMainComponent : MonoBehaviour 
{	
	public BoxCollider mCollider;
	
	void Start () 
	{
	}
	
	void Update () 
	{
	}
	
	public void HideAction()
	{
	}
	
	public void EnableBlockingBox()
	{
		mCollider.enabled = true;
	}
	
	public void DisableBlockingBox()
	{
		mCollider.enabled = false;
	}
}
