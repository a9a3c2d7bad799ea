/*
 * Steps through a five-frame sprite loop, loading each frame from Resources by the prefix plus a
 * two-digit index.
 */
using UnityEngine;

public class csDoveAnimation : MonoBehaviour {
	public SpriteRenderer mSpriteRenderer;
	public string mMoveString = string.Empty;
	private int mMoveIndex = 0;
	
	public void MoveAnimation()
	{
		// The index runs 1, 2, 3, 4, then wraps to 0, padded so 3 becomes "03".
		mMoveIndex++;
		string _index = "00";
		
		if(mMoveIndex == 5)
		{
			_index = "00";
			mMoveIndex = 0;
		}
		else
		{
			_index = mMoveIndex.ToString();
		}
		
		if(_index.Length == 1)
		{
			_index = "0" + _index;
		}
		
		Sprite _sprite = Resources.Load("images/HeroImage/Common/" + mMoveString + _index, typeof(Sprite)) as Sprite;
		mSpriteRenderer.sprite = _sprite;
	}
}
