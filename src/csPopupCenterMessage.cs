using UnityEngine;

/// <summary>
/// Holds label and background references only. Start and Update are empty.
/// </summary>
public class csPopupCenterMessage : MonoBehaviour {

	public UILabel mMessageLabel;
	public UISprite mBackGroundSprite;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
