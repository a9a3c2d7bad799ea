using UnityEngine;

/// <summary>
/// Marker component for tutorial message objects.
/// </summary>
public class csTutorialMessageInfo : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{}
	
	// Update is called once per frame
	void Update () 
	{}
}
