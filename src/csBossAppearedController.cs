/*
 * References on the boss-appearance panel that csCamera sets up after spawning it.
 */
using UnityEngine;

public class csBossAppearedController : MonoBehaviour
{
	public csAnimationReceiver mAnimationReceiver;
	public UISprite mBossSprite;
}
