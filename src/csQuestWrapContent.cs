/*
 * Overrides the per-item update to work out a row index from the item's vertical position, without
 * calling the base update.
 */
using UnityEngine;

public class csQuestWrapContent : UIWrapContent
{
    protected override void UpdateItem(Transform item, int index)
    {
        int i = Mathf.RoundToInt(item.localPosition.y / itemSize);
        i = Mathf.Abs(i);
    }
}
