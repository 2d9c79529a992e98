// Each test starts the game as the example does: a clean scene, its own PlayerPrefs file, and
// what the game printed kept in log. The engine is one per process, so tests run one at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
	protected readonly List<string> log = new List<string>();
	readonly string prefs = Path.GetTempFileName();

	protected Play()
	{
		File.Delete(prefs);
		(CarSpawner.level, CarSpawner.stage, CarSpawner.car_id, loading.levelname) = (0, 0, 0, null);
		Host.Log = log.Add;
		Game.Begin(prefs);
	}

	public void Dispose() => File.Delete(prefs);

	protected static void Do(params string[] commands)
	{
		foreach (var c in commands)
			Game.Command(c);
	}

	protected static void Load(string scene)
	{
		Host.Load(scene);
		Host.Frame();
	}

	// A race on track_01 as the menu hands it over, run until GO has cleared.
	protected static void Race(int level = 0, int stage = 1, int car = 0)
	{
		(CarSpawner.level, CarSpawner.stage, CarSpawner.car_id) = (level, stage, car);
		loading.levelname = "track_01";
		Host.Load("track_01");
		Host.Run(9.1f);
	}

	protected static GameObject Named(string name) => Host.scene.Last(g => g.name == name);
	protected static string Text(string name) => Named(name).GetComponent<UILabel>()?.text ?? Named(name).GetComponent<UISprite>().spriteName;
	protected static bool Shown(string name) => Named(name).activeSelf;
	protected static mainbar Menu => UnityEngine.Object.FindObjectOfType<mainbar>();
	protected static car_control Player => ((cam_control)Camera.main.GetComponent("cam_control")).car_control;
	protected static ai_contrl[] Ai => GameObject.FindGameObjectsWithTag("Player").Select(g => g.GetComponent<ai_contrl>()).Where(a => a.car_control != Player).ToArray();
	protected static path Loop => GameObject.FindWithTag("path").GetComponent<path>();
}
