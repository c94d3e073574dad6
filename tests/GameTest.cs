/*
 * Gives each test a fresh run of the game. The constructor points the prefs, cache and banner-host
 * settings at per-test values and captures the console before any test code runs. Start seeds
 * Random and loads the scene, and Dispose restores the console and deletes both folders. The
 * helpers find objects by name through GameObject.Find and read their Text.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test: its own prefs and cache folders, the log captured, and the scene that examples/Play loads.
public abstract class GameTest : IDisposable
{
	protected readonly string prefs = Directory.CreateTempSubdirectory("balls3d-prefs").FullName;
	protected readonly string cache = Directory.CreateTempSubdirectory("balls3d-cache").FullName;
	private readonly StringWriter log = new StringWriter();
	private readonly TextWriter console = Console.Out;
	protected GameObject gameObject;

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("BALLS3D_PREFS_DIR", prefs);
		Environment.SetEnvironmentVariable("BALLS3D_CACHE_DIR", cache);
		// Maps the banner host to a local URL, so WWW requests for it go there and not out as
		// written; Job18 replaces this mapping.
		Environment.SetEnvironmentVariable("BALLS3D_HOSTS", "cross.banner-host.example=http://127.0.0.1:9");
		Console.SetOut(log);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Directory.Delete(prefs, true);
		Directory.Delete(cache, true);
	}

	protected Game game { get { return gameObject.GetComponent<Game>(); } }
	protected string Log { get { return log.ToString(); } }

	protected void Start(int seed = 1)
	{
		UnityEngine.Random.InitState(seed);
		gameObject = Host.LoadScene();
		Engine.Run(1);
	}

	protected string Text(string name)
	{
		GameObject label = GameObject.Find(name);
		return label == null ? null : label.GetComponent<Text>().text;
	}

	protected bool Shows(string name) { return GameObject.Find(name) != null; }

	protected int Number(string name) { return int.Parse(Text(name)); }

	// runs frame by frame until the condition holds, at most the given game time
	protected void Until(Func<bool> condition, float seconds)
	{
		// At 0.02 s a frame, 50 frames make one game second, so a limit of 30 s allows up to 1500
		// frames.
		for (int frame = 0; frame < seconds * 50 && !condition(); frame++) Engine.Run(1);
		Assert.True(condition(), "not reached in " + seconds + " s");
	}

	protected Ball LeadingBall()
	{
		foreach (GameObject obj in Engine.ActiveObjects()) {
			Ball ball = obj.GetComponent<Ball>();
			if (ball != null && ball.index == 0) return ball;
		}
		return null;
	}
}
