using UnityEngine;

public class Circus : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Left click shatters the sprite and right click restores it. This needs a Shatter
		// component on this object.
		if(Input.GetMouseButtonDown(0)){
			GetComponent<SpriteShatter.Shatter>().shatter();
		}else if(Input.GetMouseButtonDown(1)){
			GetComponent<SpriteShatter.Shatter>().reset();
		}
	}
}
