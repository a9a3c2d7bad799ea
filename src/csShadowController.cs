using UnityEngine;

public class csShadowController : MonoBehaviour {

	public UISprite mSpriteComponent;					// 스프라이트 자신 객체~!

	private int count = 0;

	// Use this for initialization
	void Start () {
		// Start replaces any inspector-assigned sprite with this object's own UISprite. Calls made
		// before Start use the inspector value.
		mSpriteComponent = this.gameObject.GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	// 스프라이트 색상 설정~!
	public void SetSpriteColor(Color _color){
		mSpriteComponent.color = _color;
	}
}
