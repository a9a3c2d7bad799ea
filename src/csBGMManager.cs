using UnityEngine;

/// <summary>
/// Holds the one current music key; it stays remembered while music is disabled so ResumePlay can
/// start it again.
/// </summary>
public class csBGMManager
{
	private static string mCurrentPlaySound = string.Empty;
	private static bool mEnable = true ;
	
	// 다른 파일 사운드 인지 체크하여 다르면 소리를 끄고 키값의 버퍼를 만들고 재생
	public static void PlayBGM(string _itemKey = "" )
	{		
		//같은 사운드라면 플레이가 끝나지 않았으면 패쓰 
		if( mCurrentPlaySound == _itemKey && AudioController.IsPlaying(mCurrentPlaySound))
		{
			return;
		}	
		
		//다른 사운드라면 기존사운드 끄고 
		if(AudioController.IsPlaying(mCurrentPlaySound))
		{
			AudioController.Stop(mCurrentPlaySound);
		}
		
		// The key is stored even while disabled, which lets ResumePlay pick it up later.
		mCurrentPlaySound = _itemKey ; 
		
		if(mEnable == false)///끄는 상태이면 실행하지 않는다.
			return ;
        //다른 사운드면 새로 사운드 키값을 생성하여 처리		
		AudioController.Play( mCurrentPlaySound) ;
	}
	
	/// <summary>
	/// The time argument is ignored; music stays off until ResumePlay.
	/// </summary>
	public static void PauseTimer(float _time = 0f)
	{
		mEnable = false ; 
		AudioController.Stop(mCurrentPlaySound);
	}
	
	public static void ResumePlay()
	{
		mEnable = true ; 
		
		//mEnable = false일 경우엔 플레이로 이어지지 않으므로 플레이를 이어주어야 한다.
		if(mCurrentPlaySound != string.Empty)
		{
			AudioController.Play( mCurrentPlaySound) ;
		}
	}
	
	/// <summary>
	/// Clearing the key also stops ResumePlay from starting it again.
	/// </summary>
	public static void CompusionStopBGM()
	{
		if(AudioController.IsPlaying(mCurrentPlaySound))
		{
			AudioController.Stop(mCurrentPlaySound);
		}
		
		mCurrentPlaySound = string.Empty;
	}
	
	
	public static void PlayEffect(string _itemKey)
	{
		AudioController.Play( _itemKey) ;	
	}
	
	public static void StopEffect(string _itemkey)
	{
		AudioController.Stop(_itemkey);	
	}
	
	public static string GetCurrentBgmKey()
	{
		return mCurrentPlaySound ;	
	}
}
