using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-key countdown timers.
/// </summary>
public class csSuperDevTEST : MonoBehaviour 
{
	private Dictionary<string , float> container = new Dictionary<string , float>();
	
	void Start()
	{
		
	}
	
	void Update() 
	{
		// Iterate over a copy of the keys, since entries are removed or written back in the loop;
		// writing back a value also changes the collection.
		foreach(string tKey in new List<string>(container.Keys))
		{
			float tFloat = container[tKey];
			tFloat -= Time.deltaTime;
			
			if(tFloat <= 0)
			{
				container.Remove(tKey);
				ChangeState(tKey);
			}
			else
			{
				container[tKey] = tFloat;
			}
		}
					
	}

	public void ChangeState(string _key)
	{
	}
	
	/// <summary>
	/// Unknown keys report zero time left.
	/// </summary>
	public float GetHeroAnyTime(string _key)
	{
		if(!container.ContainsKey(_key))
			return 0;
		
		return container[_key];
	}

	public void AddHeroTime(string _key , float _time)
	{
	}
	
	public void SaveDataTimeXML()
	{
	}
	
	public void LoadDataTimeXML()
	{
	}	
}
