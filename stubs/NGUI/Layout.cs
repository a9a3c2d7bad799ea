// Stand-in for NGUI's UIGrid, UIScrollView and UIWrapContent: children are placed by position only.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine = 0;

	protected virtual void Start() { Reposition(); }

	// Active children in their order, cell by cell from the top left; a line holds maxPerLine (0: no limit).
	public void Reposition()
	{
		int line = 0, cell = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * cell, -cellHeight * line, z)
				: new Vector3(cellWidth * line, -cellHeight * cell, z);
			if (maxPerLine > 0 && ++cell >= maxPerLine) { cell = 0; ++line; }
			else if (maxPerLine <= 0) ++cell;
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	// Nothing is drawn, so there is no content to scroll.
	public void SetDragAmount(float x, float y, bool updateScrollbars) { }
}

public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;

	protected virtual void Start() { SortBasedOnScrollMovement(); }

	// Stacks the children downward itemSize apart in their order, then updates each.
	public void SortBasedOnScrollMovement()
	{
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			t.localPosition = new Vector3(t.localPosition.x, -i * itemSize, t.localPosition.z);
		}
		WrapContent();
	}

	// Calls UpdateItem for each child with its index.
	public void WrapContent()
	{
		for (int i = 0; i < transform.childCount; ++i)
			UpdateItem(transform.GetChild(i), i);
	}

	protected virtual void UpdateItem(Transform item, int index) { }
}
