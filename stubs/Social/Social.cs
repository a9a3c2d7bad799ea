// Stands in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): signs in a local player, keeps
// each leaderboard's best score in a file under Application.persistentDataPath; the UIs only log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform mActive;
		public static ISocialPlatform Active { get { return mActive ?? (mActive = new Local()); } set { mActive = value; } }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		string id { get; }
		string userName { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public class LocalUser : ILocalUser
	{
		public bool authenticated { get; set; }
		public string id { get { return "local_player"; } }
		public string userName { get { return "Player"; } }
		// The answer comes on a later frame, as the real sign-in's does: after the caller's Start has run on.
		public void Authenticate(Action<bool> callback) { new GameObject("SignIn").AddComponent<SignIn>().Set(this, callback); }
	}

	class SignIn : MonoBehaviour
	{
		LocalUser mUser;
		Action<bool> mCallback;
		public void Set(LocalUser user, Action<bool> callback) { mUser = user; mCallback = callback; }
		void Update() { mUser.authenticated = true; Destroy(gameObject); mCallback?.Invoke(true); }
	}

	public class Local : ISocialPlatform
	{
		readonly LocalUser mUser = new LocalUser();
		public ILocalUser localUser { get { return mUser; } }

		static string ScoreFile { get { return Path.Combine(Application.persistentDataPath, "leaderboards.txt"); } }

		// Best score per leaderboard id, one "id<TAB>score" a line.
		public static Dictionary<string, long> LoadScores()
		{
			if (!File.Exists(ScoreFile)) return new Dictionary<string, long>();
			return File.ReadAllLines(ScoreFile).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => long.Parse(p[1]));
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!mUser.authenticated) { callback?.Invoke(false); return; }
			var scores = LoadScores();
			long best;
			if (!scores.TryGetValue(board, out best) || score > best) scores[board] = score;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(ScoreFile, scores.Select(kv => kv.Key + "\t" + kv.Value));
			callback?.Invoke(true);
		}

		public void ShowAchievementsUI() { Debug.Log("Social: achievements UI"); }
		public void ShowLeaderboardUI() { Debug.Log("Social: leaderboard UI"); }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	// src/ only names this namespace in a `using` line.
	class Marker { }
}
