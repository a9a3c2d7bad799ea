// Stand-in for UnityEngine's Application, Time, Debug, PlayerPrefs, AsyncOperation and SceneManagement.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Application
	{
		static string sPersistent;
		internal static void Clear() => sPersistent = null;

		public static string persistentDataPath
		{
			get
			{
				if (sPersistent == null)
				{
					// Unity fixes this folder per platform; here PERSISTENT_DATA_PATH chooses it,
					// else a "persistent" folder under the working directory.
					string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
					sPersistent = Path.GetFullPath(string.IsNullOrEmpty(p) ? Path.Combine(Directory.GetCurrentDirectory(), "persistent") : p);
					Directory.CreateDirectory(sPersistent);
				}
				return sPersistent;
			}
		}
		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static bool isPlaying => true;
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Unity reports the device's network state; here it depends only on whether GAME_SERVER is
		/// set.
		/// </summary>
		public static NetworkReachability internetReachability =>
			string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER")) ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
		public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
		public static AsyncOperation LoadLevelAsync(string name) => EngineHost.RequestScene(name);
		public static void Quit() { Debug.Log("Application.Quit"); PlayerPrefs.Save(); EngineHost.Quitting = true; }
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool mDone;
		public bool isDone => mDone;
		public float progress => mDone ? 1f : 0.9f;
		public bool allowSceneActivation { get; set; } = true;
	}

	public static class Time
	{
		static float sTime, sUnscaled;
		static int sFrames;
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// Every frame lasts exactly EngineHost.FrameTime before timeScale, where Unity measures
		/// each frame.
		/// </summary>
		public static float deltaTime => EngineHost.FrameTime * timeScale;
		public static float time => sTime;
		public static float realtimeSinceStartup => sUnscaled;
		public static int frameCount => sFrames;
		internal static void Advance() { sFrames++; sTime += deltaTime; sUnscaled += EngineHost.FrameTime; }
		internal static void Clear() { sTime = sUnscaled = 0f; sFrames = 0; timeScale = 1f; }
	}

	public static class Debug
	{
		public static void Log(object message) => EngineHost.Log?.Invoke(message?.ToString() ?? "Null");
		public static void Log(object message, object context) => Log(message);
		public static void LogWarning(object message) => Log("Warning: " + message);
		public static void LogError(object message) => Log("Error: " + message);
		public static void LogException(Exception exception) => Log("Exception: " + exception);
	}

	// Kept in a file under persistentDataPath, read on first use and written by Save.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> sValues;
		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
		internal static void Clear() => sValues = null;

		static Dictionary<string, string> Values
		{
			get
			{
				if (sValues == null)
					sValues = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				return sValues;
			}
		}

		public static void SetString(string key, string value) => Values[key] = value ?? "";
		public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);
		public static void SetFloat(string key, float value) => Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) => Values.Remove(key);
		public static void DeleteAll() => Values.Clear();
		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName);
		public static void LoadScene(int sceneBuildIndex) => EngineHost.RequestScene(EngineHost.SceneName(sceneBuildIndex) ?? "#" + sceneBuildIndex);
	}
}
