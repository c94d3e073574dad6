// The host's part, as Unity would do it: load the scene (what it held), run frames, pass on the player's input.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	public const string ANDROID_GAME_ID = "1234567";

	// what the scene held: the camera, the five UI views, and "GameObject" with Game and GoogleMobileAdsScript
	public static GameObject LoadScene()
	{
		Engine.NewScene();
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.localPosition = new Vector3(0, 100, 0);
		camera.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
		foreach (string view in new[] { "MainView", "GameView", "ResultView", "ShopView", "BannerView" }) {
			new GameObject(view).AddComponent<Canvas>();
		}
		GameObject gameObject = new GameObject("GameObject");
		Game game = gameObject.AddComponent<Game>();
		foreach (string clip in new[] { "bgmPlaySound", "bgmMainSound", "buttonSound", "clashSound", "goodSound", "gameOverSound" }) {
			typeof(Game).GetField(clip).SetValue(game, new AudioClip { name = clip });
		}
		typeof(Game).GetField("androidGameId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game, ANDROID_GAME_ID);
		gameObject.AddComponent<GoogleMobileAdsScript>();
		return gameObject;
	}

	public static void Wait(float seconds)
	{
		Engine.Run((int)Math.Round(seconds / Time.deltaTime));
	}

	// presses the Button on the active object, in a frame of its own
	public static bool Click(string name)
	{
		GameObject target = GameObject.Find(name);
		Button button = target == null ? null : target.GetComponent<Button>();
		if (button == null) {
			Console.WriteLine("no active button " + name);
			return false;
		}
		button.onClick.Invoke();
		Engine.Run(1);
		return true;
	}

	public static void Drag(float dx)
	{
		Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2);
		Input.SetPointer(true, center);
		Engine.Run(1);
		Input.SetPointer(true, new Vector2(center.x + dx, center.y));
		Engine.Run(1);
		Input.SetPointer(false, new Vector2(center.x + dx, center.y));
		Engine.Run(1);
	}

	// each active text with its object's name, the active buttons, the sound button's sprite
	public static string Show()
	{
		List<string> lines = new List<string>();
		List<string> buttons = new List<string>();
		foreach (GameObject gameObject in Engine.ActiveObjects()) {
			Text text = gameObject.GetComponent<Text>();
			if (text != null) lines.Add(gameObject.name + ": " + Regex.Replace(text.text, "<[^>]*>", "").Replace("\n", " "));
			if (gameObject.GetComponent<Button>() != null) buttons.Add(gameObject.name);
		}
		lines.Add("buttons: " + string.Join(", ", buttons));
		GameObject sound = GameObject.Find("soundButton");
		if (sound != null) lines.Add("sound: " + sound.GetComponent<Image>().sprite.name);
		return string.Join("\n", lines);
	}
}
