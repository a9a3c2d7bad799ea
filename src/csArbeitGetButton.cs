/*
 * Collect button: it plays a coin sound, passes its world position to the hero controller's
 * ArbeitEnd and removes itself.
 */
using UnityEngine;

public class csArbeitGetButton : MonoBehaviour 
{
	public csHouseHeroController mHeroController;

	public UISprite mGetItemSprite;
	public void ButtonActionGet()
	{
		csBGMManager.PlayEffect("Sound_0_17_retro_coin");
		mHeroController.ArbeitEnd(transform.position);
		Destroy(gameObject);
	}
}
