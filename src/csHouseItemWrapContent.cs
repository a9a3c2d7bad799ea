using UnityEngine;

/// <summary>
/// Has no behaviour.
/// </summary>
public class csHouseItemWrapContent : MonoBehaviour
{
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
