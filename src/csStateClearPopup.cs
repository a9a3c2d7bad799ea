/*
 * Only holds a reference to the label for earned honor.
 */
using UnityEngine;

public class csStateClearPopup : MonoBehaviour 
{
	public UILabel mGetHonorLabel = null;
}
