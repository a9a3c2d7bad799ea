using System;
using System.Globalization;
using System.Text.RegularExpressions;

/// <summary>
/// 고유키, 클라우드 키, 데이터 버전 등 문자열 유틸.
/// </summary>
public static class csStringUtill
{
	public const int CURRENT_GAME_VERSION = 1;

	// 기기에서 한번 만든 키는 csPlayerSecure에 저장되어 다시 읽힌다.
	public static string GetUniqueKey()
	{
		string tKey = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_UNIQUE_KEY");
		if(tKey == string.Empty)
		{
			tKey = Guid.NewGuid().ToString("N");
			csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_UNIQUE_KEY", tKey);
		}
		return tKey;
	}

	// 구글 저장게임 / iCloud에서 받은 키, 없으면 string.Empty
	public static string GetUniqueKeyCloud()
	{
		return csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_UNIQUE_KEY_CLOUD");
	}

	public static void SetUniqueKeyCloud(string _key)
	{
		csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_UNIQUE_KEY_CLOUD", _key);
	}

	public static string GetUserEmail()
	{
		return csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_UNIQUE_UID");
	}

	public static string GetCurrentUserDataVersion()
	{
		return csPlayerSecure.GetInstance().GetString("Current_Player_Data_Version");
	}

	public static void SetCurrentUserDataVersion(string _version)
	{
		csPlayerSecure.GetInstance().SetString("Current_Player_Data_Version", _version);
	}

	// "\uD55C" 형태의 이스케이프를 문자로 바꾼다.
	public static string DecodeEncodedNonAsciiCharacters(string _value)
	{
		return Regex.Replace(_value, @"\\u([0-9a-fA-F]{4})", m => ((char)int.Parse(m.Groups[1].Value, NumberStyles.HexNumber)).ToString());
	}
}
