// Stands in for Google Play Games (GooglePlayGames.PlayGamesPlatform and its client configuration): signs in a local
// player, keeps saved games in files under Application.persistentDataPath; the UIs only log.
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : Local
	{
		static PlayGamesPlatform mInstance;
		PlayGamesClientConfiguration mConfig = new PlayGamesClientConfiguration.Builder().Build();

		public static PlayGamesPlatform Instance { get { return mInstance ?? (mInstance = new PlayGamesPlatform()); } }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { Instance.mConfig = configuration; }

		// Makes this platform the one behind UnityEngine.Social.
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ISavedGameClient SavedGame { get { return new SavedGameClient(this, mConfig.SavedGames); } }

		public bool IsAuthenticated() { return localUser.authenticated; }
		public void SignOut() { ((LocalUser)localUser).authenticated = false; }
		public string GetUserEmail() { return IsAuthenticated() && mConfig.Email ? "player@localhost" : null; }
		/// <summary>
		/// A fixed string; Google issues a signed JWT as the ID token.
		/// </summary>
		public string GetIdToken() { return IsAuthenticated() && mConfig.IdToken ? "local-id-token" : null; }
	}
}

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public bool SavedGames, Email, IdToken;

		public class Builder
		{
			readonly PlayGamesClientConfiguration mConfig = new PlayGamesClientConfiguration();
			public Builder EnableSavedGames() { mConfig.SavedGames = true; return this; }
			public Builder RequestEmail() { mConfig.Email = true; return this; }
			public Builder RequestIdToken() { mConfig.IdToken = true; return this; }
			public PlayGamesClientConfiguration Build() { return mConfig; }
		}
	}

	public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }

	public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged }
}
