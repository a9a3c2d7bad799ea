using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// 구글 플레이 게임 서비스 초기화와 로그인.
/// </summary>
public class GPGSMng
{
	static GPGSMng _instance = null;
	public static GPGSMng GetInstance()
	{
		if(_instance == null)
		{
			_instance = new GPGSMng();
		}
		return _instance;
	}

	// 저장게임을 켜고 플랫폼을 활성화한 뒤 로그인
	public void InitializeGPGS()
	{
		PlayGamesClientConfiguration tConfig = new PlayGamesClientConfiguration.Builder().EnableSavedGames().RequestEmail().RequestIdToken().Build();
		PlayGamesPlatform.InitializeInstance(tConfig);
		PlayGamesPlatform.Activate();
		LoginGPGS();
	}

	public void LoginGPGS()
	{
		Social.localUser.Authenticate((bool _success) =>
		{
			Debug.Log("LoginGPGS : " + _success);
			// 로그인 후 저장게임에서 클라우드 키를 읽어온다.
			if(_success)
			{
				csDataReadWriteManager.GetInstance().CheckRepeaterGooglePID();
			}
		});
	}

	public string GetUserEmail()
	{
		return PlayGamesPlatform.Instance.GetUserEmail();
	}

	public string GetLoginToken()
	{
		return PlayGamesPlatform.Instance.GetIdToken();
	}
}
