/*
 * Fits this camera's viewport, after each frame's updates, to the on-screen box between two
 * world-space markers seen through a source camera, and turns the camera off while the top-left
 * marker is inactive.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft, bottomRight;
    public float fullSize = 1f;

    Camera mCam;

    // Use this for initialization
    void Start()
    {
        mCam = GetComponent<Camera>();
        if (sourceCamera == null)
        {
            sourceCamera = Camera.main;
        }
    }

    void LateUpdate()
    {
        if (topLeft != null && bottomRight != null)
        {
            if (topLeft.gameObject.activeInHierarchy)
            {
                Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
                Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
                // Viewport y starts at the bottom, so it comes from the bottom-right marker;
                // markers at screen (100,500) and (300,200) on a 1000x1000 screen give rect (0.1,
                // 0.2, 0.2, 0.3).
                Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
                        (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
                // Orthographic size follows rect height, so with fullSize 1 a height of 0.3 gives
                // size 0.3.
                float target = fullSize * rect.height;

                if (rect != mCam.rect) mCam.rect = rect;
                if (mCam.orthographicSize != target) mCam.orthographicSize = target;
                mCam.enabled = true;
            }
            else
            {
                mCam.enabled = false;
            }
        }
    }

}
