// Stands in for Google Play Games saved games (GooglePlayGames.BasicApi.SavedGame): each saved game is a file under
// Application.persistentDataPath/SavedGames (the metadata update is not kept); the callbacks come at once.
using System;
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus { Success, AuthenticationError, BadInputError }

	public interface ISavedGameMetadata
	{
		string Filename { get; }
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}

	public struct SavedGameMetadataUpdate
	{
		public class Builder
		{
			public Builder WithUpdatedDescription(string description) { return this; }
			public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime) { return this; }
			public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate(); }
		}
	}

	class SavedGameMetadata : ISavedGameMetadata
	{
		public string Filename { get; set; }
	}

	class SavedGameClient : ISavedGameClient
	{
		readonly PlayGamesPlatform mPlatform;
		readonly bool mEnabled;

		public SavedGameClient(PlayGamesPlatform platform, bool enabled) { mPlatform = platform; mEnabled = enabled; }

		static string PathOf(ISavedGameMetadata game)
		{
			string dir = Path.Combine(Application.persistentDataPath, "SavedGames");
			Directory.CreateDirectory(dir);
			return Path.Combine(dir, game.Filename);
		}

		SavedGameRequestStatus Check(ISavedGameMetadata game)
		{
			if (!mPlatform.IsAuthenticated()) return SavedGameRequestStatus.AuthenticationError;
			return mEnabled && game != null && !string.IsNullOrEmpty(game.Filename) ? SavedGameRequestStatus.Success : SavedGameRequestStatus.BadInputError;
		}

		/// <summary>
		/// source and resolutionStrategy are ignored here, since one local file per game never
		/// conflicts; Google Play Games uses them to settle conflicting copies.
		/// </summary>
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			var game = new SavedGameMetadata { Filename = filename };
			callback(Check(game), game);
		}

		// A saved game never written reads as no bytes.
		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			var status = Check(metadata);
			if (status != SavedGameRequestStatus.Success) { completedCallback(status, null); return; }
			string path = PathOf(metadata);
			completedCallback(status, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			var status = Check(metadata);
			if (status == SavedGameRequestStatus.Success) File.WriteAllBytes(PathOf(metadata), updatedBinaryData);
			callback(status, metadata);
		}
	}
}
