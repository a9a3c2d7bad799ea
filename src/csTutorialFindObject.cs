/*
 * Recursively sets the enabled state of the box colliders below a transform: colliders tagged with
 * _useTag are enabled, "TutorialMessage" ones are left alone, and the rest take the value of
 * _enable.
 */
using System.Collections.Generic;
using UnityEngine;

public class csTutorialFindObject : MonoBehaviour 
{
	private Dictionary<string, string> container = new Dictionary<string, string>();
	public List<GameObject> hierarchyContainer = new List<GameObject>();
	
	// Use this for initialization
	void Start () 
	{}
	
	// Update is called once per frame
	void Update () 
	{}

	public void FindHeirachyTransform( Transform parent , bool _enable , string _useTag = "")
	{
		if(parent.childCount == 0 ) return;

		foreach( Transform child in parent.transform )
		{
			// Each child's subtree is handled before the child's own collider; the starting
			// transform's own collider is never changed.
			FindHeirachyTransform(child , _enable , _useTag);

			BoxCollider tCollider = child.GetComponent<BoxCollider>();
			if(tCollider != null)
			{
				if(child.tag != "TutorialMessage")
				{
					if(child.tag == _useTag)
						tCollider.enabled = true;
					else
						tCollider.enabled = _enable;
				}
			}
		}
	}
}
