/*
 * Empty component: its Start and Update do nothing.
 */
using UnityEngine;

public class csAnimation : MonoBehaviour {
	
	void Start () {
		
	}
	
	void Update () {
		
	}
}
