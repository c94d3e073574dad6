// The start: loads the scene, runs one frame so the main screen is up, then reads the player's lines:
// wait S, click NAME, drag DX, pause, resume, show.
using System;
using System.Globalization;
using UnityEngine;

Host.LoadScene();
Engine.Run(1);
string line;
while ((line = Console.ReadLine()) != null) {
	string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
	float number = 0;
	bool hasNumber = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
	string command = words.Length == 0 ? "" : words[0];
	if (command == "wait" && hasNumber) {
		Host.Wait(number);
	}
	else if (command == "click" && words.Length == 2) {
		Host.Click(words[1]);
	}
	else if (command == "drag" && hasNumber) {
		Host.Drag(number);
	}
	else if (command == "pause" || command == "resume") {
		Engine.Pause(command == "pause");
	}
	else if (command == "show") {
		Console.WriteLine(Host.Show());
	}
	else if (command.Length > 0) {
		Console.WriteLine("unknown: " + line.Trim());
	}
}
