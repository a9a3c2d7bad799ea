using System;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

/// <summary>
/// 구글 저장게임에 세이브 데이터 저장, 리더보드 점수 전송.
/// </summary>
public static class csGoogleplayGameServiceManager
{
	public static void SaveToCloud()
	{
		// Without a login nothing is saved and no callback runs.
		if(!Social.localUser.authenticated)
		{
			return;
		}
		// On a conflict the copy with the longest played time wins, so the played time written
		// below decides which save survives.
		PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution("USER_SAVE_DATA_GOOGLE",
			DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpened);
	}

	static void OnSavedGameOpened(SavedGameRequestStatus _status, ISavedGameMetadata _game)
	{
		// A failed open is dropped without a retry.
		if(_status == SavedGameRequestStatus.Success)
		{
			byte[] tData = System.Text.Encoding.UTF8.GetBytes(csDataSaveLoadController.GetInstance().GetSaveData());
			// Played time is the current clock time: at 14:30 it is 14 h 30 min.
			SavedGameMetadataUpdate tUpdate = new SavedGameMetadataUpdate.Builder().WithUpdatedPlayedTime(DateTime.Now.TimeOfDay).Build();
			PlayGamesPlatform.Instance.SavedGame.CommitUpdate(_game, tUpdate, tData, (SavedGameRequestStatus _s, ISavedGameMetadata _g) => Debug.Log("SaveToCloud : " + _s));
		}
	}

	public static void SendLeaderBoardScore(long _score, string _id)
	{
		Social.ReportScore(_score, _id, (bool _success) => Debug.Log("SendLeaderBoardScore : " + _success));
	}
}
