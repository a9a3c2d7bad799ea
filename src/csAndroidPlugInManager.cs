using System.IO;
using UnityEngine;

/// <summary>
/// 안드로이드 기기 관련 기능 (루팅 체크, 외부 앱/URL 열기).
/// </summary>
public class csAndroidPlugInManager : MonoBehaviour
{
	public static csAndroidPlugInManager _instance = null;

	private void Awake()
	{
		DontDestroyOnLoad( gameObject );
	}

	public static csAndroidPlugInManager GetInstance()
	{
		if( _instance == null )
		{
			GameObject tObj = new GameObject("AndroidPlugInManager");
			_instance = tObj.AddComponent<csAndroidPlugInManager>();
		}
		return _instance;
	}

	// su 바이너리나 Superuser 앱이 있으면 루팅된 기기
	public bool IsRootingPhone()
	{
		string[] tPaths = { "/system/bin/su", "/system/xbin/su", "/sbin/su", "/data/local/bin/su", "/data/local/xbin/su", "/system/app/Superuser.apk" };
		for(int i = 0; i < tPaths.Length; i++)
		{
			if(File.Exists(tPaths[i]))
			{
				return true;
			}
		}
		return false;
	}

	public void MoveOtherProcess(string _url)
	{
		Application.OpenURL(_url);
	}
}
