// Stand-in for the UIFollowTarget (NGUI HUD) the project uses: keeps a widget over a target's screen point;
// with mOnecFollow set it turns itself off after the first visible placement; once its target is destroyed it removes itself.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
	public delegate void OnVisibilityChange(bool isVisible);

	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;
	public bool disableIfInvisible;
	public bool mOnecFollow;
	public OnVisibilityChange onChange;

	protected Transform mTrans;
	protected int mIsVisible = -1;

	public virtual void Awake() { mTrans = transform; }

	public virtual void Update()
	{
		if ((object)target != null && !target) { Destroy(gameObject); return; }
		if (!target || gameCamera == null || uiCamera == null) return;
		if (mTrans == null) mTrans = transform;
		Vector3 pos = gameCamera.WorldToViewportPoint(target.position);
		int visible = (gameCamera.orthographic || pos.z > 0f) && pos.x > 0f && pos.x < 1f && pos.y > 0f && pos.y < 1f ? 1 : 0;
		if (visible == 1)
		{
			pos = uiCamera.ViewportToWorldPoint(pos);
			if (mTrans.parent != null) pos = mTrans.parent.InverseTransformPoint(pos);
			pos.z = 0f;
			mTrans.localPosition = pos;
			if (mOnecFollow) enabled = false;
		}
		if (mIsVisible != visible)
		{
			mIsVisible = visible;
			if (disableIfInvisible)
				for (int i = 0; i < mTrans.childCount; ++i)
					NGUITools.SetActive(mTrans.GetChild(i).gameObject, visible == 1);
			if (onChange != null) onChange(visible == 1);
		}
	}
}
