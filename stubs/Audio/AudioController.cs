// Stands in for the AudioController of the ClockStone audio toolkit: keeps each category's volume and which audio ids
// play; no sound is made, so nothing ends by itself until it is stopped.
using System.Collections.Generic;

public static class AudioController
{
	static readonly HashSet<string> mPlaying = new HashSet<string>();
	static readonly Dictionary<string, float> mVolumes = new Dictionary<string, float>();

	public static void Play(string audioID) { mPlaying.Add(audioID); }
	public static void Stop(string audioID) { mPlaying.Remove(audioID); }
	public static bool IsPlaying(string audioID) { return mPlaying.Contains(audioID); }
	public static void SetCategoryVolume(string name, float volume) { mVolumes[name] = volume; }
	public static float GetCategoryVolume(string name) { float v; return mVolumes.TryGetValue(name, out v) ? v : 1f; }
}
