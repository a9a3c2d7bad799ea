using UnityEngine;

/// <summary>
/// Holds no behaviour; Start and Update are both empty.
/// </summary>
public class csHeroInfoController : MonoBehaviour {

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
