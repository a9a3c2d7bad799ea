// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UIAtlas, UIButton, UIProgressBar, UISlider):
// they keep their state; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
}

public class UILabel : UIWidget
{
	public string text { get; set; } = "";	// what an input shows as typed: the player types with "tap <label> set_text <text>"
}

// The sprite names an atlas holds (none unless the host lists them).
public class UIAtlas
{
	public List<string> spriteNames = new List<string>();
}

public class UISprite : UIWidget
{
	float mFill = 1f;
	public string spriteName;
	public UIAtlas atlas { get; set; }
	public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
	// Sprite pixel sizes live in the atlas texture, which is not here: the size stays as it is.
	public void MakePixelPerfect() { }
}

public class UIButton : MonoBehaviour
{
	string mNormalSprite;
	// Setting it shows the sprite on the button's own UISprite, as in its normal state.
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sp = GetComponent<UISprite>();
			if (sp != null) sp.spriteName = value;
		}
	}
}

public class UIProgressBar : MonoBehaviour
{
	float mValue = 1f;
	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }
