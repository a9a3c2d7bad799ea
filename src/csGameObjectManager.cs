using UnityEngine;

/// <summary>
/// Resources 프리팹을 새 인스턴스로 만들어 돌려준다.
/// </summary>
public class csGameObjectManager
{
	static csGameObjectManager _instance = null;
	public static csGameObjectManager GetInstance()
	{
		if(_instance == null)
		{
			_instance = new csGameObjectManager();
		}
		return _instance;
	}

	public GameObject GetGameObjectFromPrefabString(string _path, string _name = "")
	{
		// A path with no asset makes Resources.Load give null, and Instantiate then throws.
		GameObject tObj = Object.Instantiate(Resources.Load(_path)) as GameObject;
		// With the default empty name the clone keeps its "(Clone)" suffix.
		if(tObj != null && _name != string.Empty)
		{
			tObj.name = _name;
		}
		return tObj;
	}
}
