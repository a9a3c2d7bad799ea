/*
 * Overrides mail-list item updates, computing a nonnegative row index from each item's vertical
 * position.
 */
using UnityEngine;

public class csMailWrapContent : UIWrapContent{
	
	public csMailPopupController mMailController;
	
	protected override void UpdateItem(Transform item, int index)
    {
		int iCarrentIndex = Mathf.RoundToInt(item.localPosition.y / itemSize);
        iCarrentIndex = Mathf.Abs(iCarrentIndex);
	}
}
