/*
 * Recycles upgrade list rows, each row showing two entries chosen from the row's position.
 */
using UnityEngine;

public class csItemDevelopWrapController : UIWrapContent
{
	public csMainGameController mMainControlelr;

	protected override void UpdateItem(Transform item, int index)
	{
		
		// Rows sit at negative y, so the rounded quotient is made positive. Row r shows entries
		// 2r+1 and 2r+2; row 3 shows 7 and 8.
		int _realIndex = Mathf.RoundToInt(item.localPosition.y / itemSize);
		_realIndex = Mathf.Abs(_realIndex);

		int _leftIndex = _realIndex + 1;
		int _rightIndex = _leftIndex + 1;

		if(_realIndex != 0)
		{
			_leftIndex = _realIndex*2 + 1;
			_rightIndex = _leftIndex + 1;
		}

		csItemDevlopList _script = item.gameObject.GetComponent<csItemDevlopList>();
		_script.mMainController = mMainControlelr;
		_script.RefreshList(_leftIndex, _rightIndex);

		
	}
	
}
