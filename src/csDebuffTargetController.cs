/*
 * Tracks up to four debuffs on a target using parallel lists of type and class strings and four
 * sprites. Slots are filled from 0 upward, and mOnDebuff counts the used slots. OnDebuff places a
 * new debuff in the next free slot and returns its index; when all four are full, it shifts
 * everything down one, drops the oldest and puts the new one in slot 3. OffDebuff empties a slot
 * by index and moves later slots down so the used slots stay contiguous. GetDebuff and
 * GetDebuffClass return copies of the lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class csDebuffTargetController : MonoBehaviour {
	/// <summary>
	/// The number of occupied slots, from 0 to 4, which is also the index the next debuff is placed
	/// in.
	/// </summary>
	private int mOnDebuff = 0;
	private List<string> mDebuffType = new List<string>();
	private List<string> mDebuffClass = new List<string>();
	
	public List<UISprite> mDebuffSprite = new List<UISprite>();
	// Use this for initialization

	void OnEnable()
	{
		// The lists are filled with four empty strings only on the first enable, giving OnDebuff
		// and OffDebuff slots to assign by index. Their contents persist across disable and
		// re-enable. Because free slots hold string.Empty, an empty _type counts as already
		// present.
		if(mDebuffType.Count==0)
		{
			mDebuffType.Add(string.Empty);
			mDebuffType.Add(string.Empty);
			mDebuffType.Add(string.Empty);
			mDebuffType.Add(string.Empty);


			mDebuffClass.Add(string.Empty);
			mDebuffClass.Add(string.Empty);
			mDebuffClass.Add(string.Empty);
			mDebuffClass.Add(string.Empty);
		}
	}
	
	/// <summary>
	/// A type that is already held is not added again, and the call returns 0, the same value a
	/// first-slot add returns. mDebuffSprite needs at least four entries.
	/// </summary>
	public int OnDebuff(string _type , string _spritename, string _class)
	{
        if (mDebuffType.Contains(_type) == false)
        {
            if( mOnDebuff == 0 )
            {
                // Every branch sets all four sprites' active states so that visibility always
                // matches the new count.
                mDebuffSprite[0].gameObject.SetActive(true);
                mDebuffSprite[1].gameObject.SetActive(false);
                mDebuffSprite[2].gameObject.SetActive(false);
                mDebuffSprite[3].gameObject.SetActive(false);

                mDebuffSprite[0].spriteName = _spritename;

                mOnDebuff = 1;
                mDebuffType[0] = _type;

                mDebuffClass[0] = _class;

                return 0;
            }
            else if( mOnDebuff == 1 )
            {
                mDebuffSprite[0].gameObject.SetActive(true);
                mDebuffSprite[1].gameObject.SetActive(true);
                mDebuffSprite[2].gameObject.SetActive(false);
                mDebuffSprite[3].gameObject.SetActive(false);

                mDebuffSprite[1].spriteName = _spritename;

                mOnDebuff = 2;
                mDebuffType[1] = _type;

                mDebuffClass[1] = _class;

                return 1;
            }
            else if( mOnDebuff == 2 )
            {
                mDebuffSprite[0].gameObject.SetActive(true);
                mDebuffSprite[1].gameObject.SetActive(true);
                mDebuffSprite[2].gameObject.SetActive(true);
                mDebuffSprite[3].gameObject.SetActive(false);

                mDebuffSprite[2].spriteName = _spritename;

                mOnDebuff = 3;
                mDebuffType[2] = _type;

                mDebuffClass[2] = _class;

                return 2;
            }
            else if( mOnDebuff == 3 )
            {
                mDebuffSprite[0].gameObject.SetActive(true);
                mDebuffSprite[1].gameObject.SetActive(true);
                mDebuffSprite[2].gameObject.SetActive(true);
                mDebuffSprite[3].gameObject.SetActive(true);

                mDebuffSprite[3].spriteName = _spritename;

                mOnDebuff = 4;
                mDebuffType[3] = _type;

                mDebuffClass[3] = _class;

                return 3;
            }
            else if( mOnDebuff == 4 )
            {
                // When full, the oldest debuff in slot 0 is discarded. With A, B, C and D held,
                // adding E leaves B, C, D and E, returns 3 and keeps the count at 4.
                mDebuffSprite[0].gameObject.SetActive(true);
                mDebuffSprite[1].gameObject.SetActive(true);
                mDebuffSprite[2].gameObject.SetActive(true);
                mDebuffSprite[3].gameObject.SetActive(true);
                
                mDebuffSprite[0].spriteName = mDebuffSprite[1].spriteName;
                mDebuffSprite[1].spriteName = mDebuffSprite[2].spriteName;
                mDebuffSprite[2].spriteName = mDebuffSprite[3].spriteName;
                mDebuffSprite[3].spriteName = _spritename;

                mDebuffType[0] = mDebuffType[1];
                mDebuffType[1] = mDebuffType[2];
                mDebuffType[2] = mDebuffType[3];
                mDebuffType[3] = _type;

                mDebuffClass[0] = mDebuffClass[1];
                mDebuffClass[1] = mDebuffClass[2];
                mDebuffClass[2] = mDebuffClass[3];
                mDebuffClass[3] = _class;

                return 3;
            }
		}
	
		return 0;
	}
	
	/// <summary>
	/// _type only has to appear somewhere in the lists; the slot removed is chosen by _index alone,
	/// and values outside 0 to 3 do nothing. Which later slots are filled is read from the sprites'
	/// activeSelf, not from mOnDebuff.
	/// </summary>
	public void OffDebuff( int _index , string _type )
	{
		
		if( mDebuffType.Contains(_type) == true )
		{
			// Slot 3 is the last slot, so there is nothing to shift; the count drops back to 3.
			if( _index == 3 )
			{
				mDebuffSprite[3].gameObject.SetActive(false);

				mOnDebuff = 3;

				mDebuffType[3] = string.Empty;

				mDebuffClass[3] = string.Empty;
			}
			else if( _index == 2 )
			{
				// If slot 3 is in use, its contents move into slot 2 and the now-empty slot 3 is
				// hidden.
				if( mDebuffSprite[3].gameObject.activeSelf == true )
				{
					mDebuffSprite[2].spriteName = mDebuffSprite[3].spriteName;

					mDebuffSprite[3].gameObject.SetActive(false);

					mOnDebuff = 3;

					mDebuffType[2] = mDebuffType[3];

					mDebuffType[3] = string.Empty;

					mDebuffClass[2] = mDebuffClass[3];
					
					mDebuffClass[3] = string.Empty;
				}
				else
				{
					mDebuffSprite[2].gameObject.SetActive(false);
					
					mOnDebuff = 2;
					
					mDebuffType[2] = string.Empty;
					
					mDebuffClass[2] = string.Empty;
				}
			}
			else if( _index == 1 )
			{
				// Later slots move down one. For example, removing slot 1 from A, B, C leaves A, C
				// with a count of 2.
				if( mDebuffSprite[2].gameObject.activeSelf == true )
				{
					if( mDebuffSprite[3].gameObject.activeSelf == true )
					{
						mDebuffSprite[1].spriteName = mDebuffSprite[2].spriteName;
						
						mDebuffSprite[2].spriteName = mDebuffSprite[3].spriteName;
						
						mDebuffSprite[3].gameObject.SetActive(false);
						
						mOnDebuff = 3;
						
						mDebuffType[1] = mDebuffType[2];
						
						mDebuffType[2] = mDebuffType[3];
						
						mDebuffType[3] = string.Empty;
						
						mDebuffClass[1] = mDebuffClass[2];
						
						mDebuffClass[2] = mDebuffClass[3];
						
						mDebuffClass[3] = string.Empty;
					}
					else
					{
						mDebuffSprite[1].spriteName = mDebuffSprite[2].spriteName;
						
						mDebuffSprite[2].gameObject.SetActive(false);
						
						mOnDebuff = 2;
						
						mDebuffType[1] = mDebuffType[2];
						
						mDebuffType[2] = string.Empty;
						
						mDebuffClass[1] = mDebuffClass[2];
						
						mDebuffClass[2] = string.Empty;
					}
				}
				else
				{
					mDebuffSprite[1].gameObject.SetActive(false);
					
					mOnDebuff = 1;
					
					mDebuffType[1] = string.Empty;
					
					mDebuffClass[1] = string.Empty;
				}

			}
			else if( _index == 0 )
			{
				// Every occupied slot after 0 moves down one. For example, removing slot 0 from A,
				// B, C, D leaves B, C, D with a count of 3.
				if( mDebuffSprite[1].gameObject.activeSelf == true )
				{
					if( mDebuffSprite[2].gameObject.activeSelf == true )
					{
						if( mDebuffSprite[3].gameObject.activeSelf == true )
						{
							mDebuffSprite[0].spriteName = mDebuffSprite[1].spriteName;
							
							mDebuffSprite[1].spriteName = mDebuffSprite[2].spriteName;
							
							mDebuffSprite[2].spriteName = mDebuffSprite[3].spriteName;
							
							mDebuffSprite[3].gameObject.SetActive(false);
							
							mOnDebuff = 3;
							
							mDebuffType[0] = mDebuffType[1];
							
							mDebuffType[1] = mDebuffType[2];
							
							mDebuffType[2] = mDebuffType[3];
							
							mDebuffType[3] = string.Empty;
							
							mDebuffClass[0] = mDebuffClass[1];
							
							mDebuffClass[1] = mDebuffClass[2];
							
							mDebuffClass[2] = mDebuffClass[3];
							
							mDebuffClass[3] = string.Empty;
						}
						else
						{
							mDebuffSprite[0].spriteName = mDebuffSprite[1].spriteName;
							
							mDebuffSprite[1].spriteName = mDebuffSprite[2].spriteName;
							
							mDebuffSprite[2].gameObject.SetActive(false);
							
							mOnDebuff = 2;
							
							mDebuffType[0] = mDebuffType[1];
							
							mDebuffType[1] = mDebuffType[2];
							
							mDebuffType[2] = string.Empty;
							
							mDebuffClass[0] = mDebuffClass[1];
							
							mDebuffClass[1] = mDebuffClass[2];
							
							mDebuffClass[2] = string.Empty;
						}
					}
					else
					{
						mDebuffSprite[0].spriteName = mDebuffSprite[1].spriteName;
						
						mDebuffSprite[1].gameObject.SetActive(false);
						
						mOnDebuff = 1;
						
						mDebuffType[0] = mDebuffType[1];
						
						mDebuffType[1] = string.Empty;
						
						mDebuffClass[0] = mDebuffClass[1];
						
						mDebuffClass[1] = string.Empty;
					}
				}
				else
				{
					// Only slot 0 was in use, so removing it empties everything and sets the count
					// to 0.
					mDebuffSprite[0].gameObject.SetActive(false);
					
					mOnDebuff = 0;
					
					mDebuffType[0] = string.Empty;
					
					mDebuffClass[0] = string.Empty;
				}
			}
		}
	}

	/// <summary>
	/// Returns a copy, so changes made by callers do not affect the stored slots.
	/// </summary>
	public List<string> GetDebuff()
	{
		return new List<string>(mDebuffType);
	}

	public List<string> GetDebuffClass()
	{
		return new List<string>(mDebuffClass);
	}
}
