// The player: registers the scene table (notes/jobs.md §1), boots the first scene and runs typed commands:
// tap <object-or-class> <method> [args] | wait <seconds> | screen | back | quit
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Program
{
	static void Main()
	{
		RegisterScenes();
		EngineHost.LoadFirstScene("Boot");
		EngineHost.Step();
		string scene = null;
		for (string line; !EngineHost.Quitting && (line = Console.ReadLine()) != null;)
		{
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			switch (w[0])
			{
				case "tap" when w.Length >= 3: Tap(w[1], w[2], w.Skip(3).ToArray()); EngineHost.Step(); break;
				case "wait" when w.Length == 2 && float.TryParse(w[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float s): EngineHost.RunSeconds(s); break;
				case "screen": foreach (string l in Screen()) Console.WriteLine(l); break;
				case "back": Input.SetKeyDown(KeyCode.Escape); EngineHost.Step(); break;
				case "quit": EngineHost.Quitting = true; break;
				default: Console.WriteLine("? commands: tap <object-or-class> <method> [args] | wait <seconds> | screen | back | quit"); break;
			}
			if (scene != EngineHost.ActiveScene) Console.WriteLine("[scene " + (scene = EngineHost.ActiveScene) + "]");
		}
		EngineHost.Broadcast("OnApplicationQuit");
		PlayerPrefs.Save();
	}

	// The scene table: each scene's root objects and their components (notes/jobs.md §1).
	public static void RegisterScenes()
	{
		EngineHost.RegisterScene("Boot", () => Root("IntroLanguage", typeof(csIntroLanguage)));
		EngineHost.RegisterScene("SceneIntro", () =>
		{
			Root("Intro", typeof(csIntroController));
			Helpers(typeof(csLoadingRotation), typeof(csSystemMessageController), typeof(csMessagePopup));
		});
		EngineHost.RegisterScene("SceneStory", () => Root("StorySceneController", typeof(csStorySceneController)));
		EngineHost.RegisterScene("SceneHouse", () =>
		{
			Root("MainController", typeof(csMainGameController));
			Helpers(typeof(csHouseController), typeof(csArbeitController), typeof(csPopupController), typeof(csHeroButtonController), typeof(csItemButtonController));
			Root("InAppItemController", typeof(csInAppItemController));
		});
		EngineHost.RegisterScene("SceneBattle", () =>
		{
			Root("MainController", typeof(csMainGameController));
			Helpers(typeof(csEnemyCreateController), typeof(csMapButtonController), typeof(csBottomTapController), typeof(csPopupController));
			Root("InAppItemController", typeof(csInAppItemController));
		});
		EngineHost.RegisterScene("SceneDragon", () =>
		{
			Root("MainController", typeof(csMainGameController)).GetComponent<csMainGameController>().mIsDragon = true;
			Helpers(typeof(csDragonMapController), typeof(csEnemyDragonController));
		});
		// Controllers of a scene or mode: where the table places none, a field of their class stays empty (wanted mode: no scene).
		EngineHost.SceneControllers.UnionWith(new[] { typeof(csEnemyCreateController), typeof(csWantedController), typeof(csDragonMapController),
			typeof(csEnemyDragonController), typeof(csHouseController), typeof(csMapButtonController) });
	}

	static GameObject Root(string name, Type component) => EngineHost.CreateObject(name, component);
	static void Helpers(params Type[] components) { foreach (Type t in components) Root(t.Name, t); }

	// The button's click: a method on the named active object (or on a live component of that class).
	public static bool Tap(string target, string method, params string[] args)
	{
		GameObject go = GameObject.Find(target);
		var candidates = go != null ? go.GetComponents<Component>()
			: EngineHost.AllObjects.OrderBy(g => g.activeInHierarchy ? 0 : 1).SelectMany(g => g.GetComponents<Component>()).Where(c => c.GetType().Name == target).ToArray();
		if (candidates.Length == 0) { Console.WriteLine("no object or component '" + target + "'"); return false; }
		try
		{
			if (candidates.Any(c => EngineHost.Call(c, method, args))) return true;
			Console.WriteLine("no method " + method + " with " + args.Length + " argument(s) on '" + target + "'");
		}
		catch (Exception ex) { Console.WriteLine("tap failed: " + (ex.InnerException ?? ex).Message); }
		return false;
	}

	// What the screen shows: each active label's text, and the open popups and panels.
	public static List<string> Screen()
	{
		var lines = new List<string>();
		foreach (GameObject go in EngineHost.AllObjects.Where(g => g.activeInHierarchy))
		{
			foreach (UILabel l in go.GetComponents<UILabel>())
				if (l.enabled && !string.IsNullOrEmpty(l.text)) lines.Add(Path(go.transform) + ": " + l.text);
			string n = go.name.Replace("(Clone)", "");
			if (go.name.Contains("(Clone)") && (n.Contains("Popup") || n.EndsWith("Panel"))) lines.Add("[open] " + Path(go.transform));
		}
		return lines;
	}

	static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
}
