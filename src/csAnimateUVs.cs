/*
 * Scrolls the main texture diagonally by elapsed time times mSpeed, drawn on the Foreground
 * sorting layer.
 */
using UnityEngine;

public class csAnimateUVs : MonoBehaviour {
	public float mSpeed;
	
	void Start () {
		GetComponent<Renderer>().sortingLayerName = "Foreground";
	}
	
	void Update () {
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(Time.time * mSpeed, Time.time * mSpeed);
	}
}
