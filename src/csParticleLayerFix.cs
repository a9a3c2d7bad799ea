using UnityEngine;

public class csParticleLayerFix : MonoBehaviour {
    
	// Use this for initialization
	void Start () 
    {
	    
	}
}
