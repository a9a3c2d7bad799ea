/*
 * Places this layer at the background's y and z and at its x times offset, so 0.1 follows a tenth
 * of the horizontal movement; this runs in LateUpdate, after the frame's Update calls.
 */
using UnityEngine;

public class csMainBackGroundScrolling : MonoBehaviour 
{
    public Transform mMainBackground;
    public float offset = 0.1f;
	// Use this for initialization
	void Start () 
    {
	    
	}

    void LateUpdate()
    {
        transform.position = new Vector3(mMainBackground.position.x * offset, mMainBackground.position.y, mMainBackground.position.z);
    }
}
