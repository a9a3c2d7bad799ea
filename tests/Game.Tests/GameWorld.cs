using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using UnityEngine;

// One clean world for a test: its own persistent-data folder, the player's scene table and, when asked, the
// game server stand-in on a free loopback port with GAME_SERVER pointing at it.
public sealed class GameWorld : IDisposable
{
	public readonly string Dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public WebApplication Server;
	public string ServerUrl;

	public GameWorld(bool _server = false, string _serverVersion = null)
	{
		Directory.CreateDirectory(Dir);
		if (_server)
		{
			var port = new TcpListener(IPAddress.Loopback, 0);
			port.Start();
			ServerUrl = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port;
			port.Stop();
			Server = GameServerApp.Start(ServerUrl, ServerDataFile, _serverVersion);
		}
		Environment.SetEnvironmentVariable("GAME_SERVER", ServerUrl);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Dir, "persistent"));
		EngineHost.Reset();
		UnityEngine.Random.InitState(0);	// the same rolls on every run
		Program.RegisterScenes();
	}

	public string ServerDataFile => Path.Combine(Dir, "gameserver-data.json");

	/// <summary>Boots the first scene, as the player does.</summary>
	public void Boot()
	{
		EngineHost.LoadFirstScene("Boot");
		EngineHost.Step();
	}

	/// <summary>Runs frames until the condition holds (at most the given number of frames).</summary>
	public static bool StepUntil(Func<bool> _done, int _frames = 600)
	{
		for (int i = 0; i < _frames && !_done(); i++) EngineHost.Step();
		return _done();
	}

	/// <summary>A button's click, as the player's tap: then one frame.</summary>
	public static bool Tap(string _target, string _method, params string[] _args)
	{
		bool ok = Program.Tap(_target, _method, _args);
		EngineHost.Step();
		return ok;
	}

	public static T Find<T>() where T : Component
	{
		// GetComponents: a placeholder asked GetComponent for what it lacks would gain one.
		foreach (GameObject go in EngineHost.AllObjects)
			foreach (T c in go.GetComponents<T>())
				if (c.GetType() == typeof(T)) return c;
		return null;
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
		GameServerApp.TestVerifies = false;
		Server?.StopAsync().GetAwaiter().GetResult();
		try { Directory.Delete(Dir, true); } catch (IOException) { }
	}
}
