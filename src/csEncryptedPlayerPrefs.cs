using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs 값 옆에 keys로 만든 HMAC을 함께 저장하여, 맞지 않는 값은 string.Empty로 읽는다.
/// </summary>
public static class csEncryptedPlayerPrefs
{
	public static string[] keys;

	public static void SetString(string _key, string _value)
	{
		PlayerPrefs.SetString(_key, _value);
		PlayerPrefs.SetString(_key + "_check", MakeCheck(_key, _value));
	}

	public static string GetString(string _key)
	{
		string tValue = PlayerPrefs.GetString(_key, string.Empty);
		if(tValue == string.Empty || PlayerPrefs.GetString(_key + "_check", string.Empty) != MakeCheck(_key, tValue))
		{
			return string.Empty;
		}
		return tValue;
	}

	static string MakeCheck(string _key, string _value)
	{
		// keys는 csPlayerSecure 생성자에서 채워진다.
		if(keys == null)
		{
			csPlayerSecure.GetInstance();
		}
		HMACSHA256 tHmac = new HMACSHA256(Encoding.UTF8.GetBytes(string.Join("|", keys)));
		return Convert.ToBase64String(tHmac.ComputeHash(Encoding.UTF8.GetBytes(_key + "|" + _value)));
	}
}
