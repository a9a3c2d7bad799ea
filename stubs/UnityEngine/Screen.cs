// Stand-in for UnityEngine.Screen, ScreenOrientation, SleepTimeout, Handheld and NetworkReachability.
namespace UnityEngine
{
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	// A landscape phone screen of the game's 1280x720 reference size; the host may change it.
	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToLandscapeLeft = true, autorotateToLandscapeRight = true;
		public static bool autorotateToPortrait = true, autorotateToPortraitUpsideDown = true;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class Handheld
	{
		public static void StartActivityIndicator() { Debug.Log("Handheld.StartActivityIndicator"); }
		public static void StopActivityIndicator() { Debug.Log("Handheld.StopActivityIndicator"); }
	}
}
