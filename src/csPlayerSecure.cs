using UnityEngine;

public class csPlayerSecure {

	public csPlayerSecure()
	{
		csEncryptedPlayerPrefs.keys = new string[5];
		csEncryptedPlayerPrefs.keys[0] = "KEY_PLACEHOLDER_0";
		csEncryptedPlayerPrefs.keys[1] = "KEY_PLACEHOLDER_1";
		csEncryptedPlayerPrefs.keys[2] = "KEY_PLACEHOLDER_2";
		csEncryptedPlayerPrefs.keys[3] = "KEY_PLACEHOLDER_3";
		csEncryptedPlayerPrefs.keys[4] = "KEY_PLACEHOLDER_4";
	}
	static csPlayerSecure _instance = null;
	public static csPlayerSecure GetInstance()
	{
		// The constructor replaces the static csEncryptedPlayerPrefs.keys array with five entries;
		// creating the instance lazily here sets them on the first call.
		if(_instance == null)
		{
			_instance = new csPlayerSecure();
		}
		return _instance;
	}

	public void SetString(string _key, string _value)
	{
		csDataReadWriteManager.GetInstance().SetStringData(_key,_value);
	}
	public string GetString(string _key)
	{
		return csDataReadWriteManager.GetInstance().GetStringData(_key);
	}

}
