// The player: registers the scene table, boots the first scene and runs typed commands:
// tap <object-or-class>[#n] <method> [args] | touch <object-or-class>[#n] | wait <seconds> | screen | back | quit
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
				case "touch" when w.Length == 2: Touch(w[1]); EngineHost.Step(); break;
				case "wait" when w.Length == 2 && float.TryParse(w[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float s): EngineHost.RunSeconds(s); break;
				case "screen": foreach (string l in Screen()) Console.WriteLine(l); break;
				case "back": Input.SetKeyDown(KeyCode.Escape); EngineHost.Step(); break;
				case "quit": EngineHost.Quitting = true; break;
				default: Console.WriteLine("? commands: tap <object-or-class>[#n] <method> [args] | touch <object-or-class>[#n] | wait <seconds> | screen | back | quit"); break;
			}
			if (scene != EngineHost.ActiveScene) Console.WriteLine("[scene " + (scene = EngineHost.ActiveScene) + "]");
		}
		Quit();
	}

	// The app leaves the screen (the game saves on the pause), then ends.
	public static void Quit()
	{
		EngineHost.Broadcast("OnApplicationPause", true);
		EngineHost.Broadcast("OnApplicationQuit");
		PlayerPrefs.Save();
	}

	// The scene table: each scene's root objects and their components.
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
			var main = Root("MainController", typeof(csMainGameController)).GetComponent<csMainGameController>();
			main.mIsDragon = true;
			Helpers(typeof(csDragonMapController));
			// The dragon as the scene held it: hit by the heroes' attacks and shots, its death reported to the map.
			var dragon = EngineHost.CreateObject("csEnemyDragonController", typeof(csEnemyDragonController), typeof(BoxCollider2D)).GetComponent<csEnemyDragonController>();
			dragon.tag = "enemy";
			dragon.transform.position = new Vector3(1.5f, 0f, 0f);	// to the right of where heroes are sent in (x 0)
			dragon.mIsDragon = true;
			dragon.mMainController = main;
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
		var candidates = Targets(target);
		if (candidates.Length == 0) { Console.WriteLine("no object or component '" + target + "'"); return false; }
		try
		{
			if (candidates.Any(c => EngineHost.Call(c, method, args))) return true;
			Console.WriteLine("no method " + method + " with " + args.Length + " argument(s) on '" + target + "'");
		}
		catch (Exception ex) { Console.WriteLine("tap failed: " + (ex.InnerException ?? ex).Message); }
		return false;
	}

	// A finger's tap where the camera shows the object: a touch begins there and ends there a frame later.
	public static bool Touch(string target)
	{
		Component c = Targets(target).FirstOrDefault();
		if (c == null) { Console.WriteLine("no object or component '" + target + "'"); return false; }
		Vector3 at = Camera.main.WorldToScreenPoint(c.transform.position);
		Input.SetTouch(TouchPhase.Began, at);
		EngineHost.Step();
		Input.SetTouch(TouchPhase.Ended, at);
		return true;
	}

	// The components of the named active object (name or path), else the live components of that class;
	// "name#n": the n-th of several active objects of that name or path (as screen numbers them), or of that class.
	static Component[] Targets(string target)
	{
		int h = target.LastIndexOf('#'), n;
		if (h > 0 && int.TryParse(target.Substring(h + 1), out n)) target = target.Remove(h); else n = 1;
		GameObject go = EngineHost.AllObjects.Where(g => g.activeInHierarchy && ("/" + Path(g.transform)).EndsWith("/" + target)).ElementAtOrDefault(n - 1);
		return go != null ? go.GetComponents<Component>()
			: EngineHost.AllObjects.OrderBy(g => g.activeInHierarchy ? 0 : 1).SelectMany(g => g.GetComponents<Component>()).Where(c => c.GetType().Name == target).Skip(n - 1).ToArray();
	}

	// What the screen shows: each active label's text, and the open popups and panels; "path#n": the n-th of the
	// active objects that share that path (as tap and touch name it).
	public static List<string> Screen()
	{
		var lines = new List<string>();
		var active = EngineHost.AllObjects.Where(g => g.activeInHierarchy).ToList();
		var number = active.GroupBy(g => Path(g.transform)).Where(s => s.Count() > 1).SelectMany(s => s.Select((g, i) => (g, i))).ToDictionary(e => e.g, e => "#" + (e.i + 1));
		foreach (GameObject go in active)
		{
			string at = Path(go.transform) + number.GetValueOrDefault(go, "");
			foreach (UILabel l in go.GetComponents<UILabel>())
				if (l.enabled && !string.IsNullOrEmpty(l.text)) lines.Add(at + ": " + l.text);
			string n = go.name.Replace("(Clone)", "");
			if (go.name.Contains("(Clone)") && (n.Contains("Popup") || n.EndsWith("Panel"))) lines.Add("[open] " + at);
		}
		return lines;
	}

	static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
}
