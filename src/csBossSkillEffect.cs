/*
 * Holds two boss sprite references for other code to use; it has no behaviour of its own.
 */
using UnityEngine;

public class csBossSkillEffect : MonoBehaviour {
	public UISprite mBossSprite;

	public UISprite mBossSprite_1;
}
