/*
 * Exercises game rules through the running game: each test calls Start, then drives the host by
 * clicks, waits, engine runs and pauses, and checks labels, log lines and the saved preferences
 * file. Hit serves the scoring test; it reads the score label before and after one collision, so
 * its result is the change alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules the jobs rest on.
public class RuleTests : GameTest
{
	// the leading ball meets a block of the given depth: the score it adds and the block's label, null once burst
	private (int, string) Hit(float weight, float depth)
	{
		// The score is read before the hit so the returned value is the difference, not the
		// running total.
		int score = Number("scoreLabel");
		GameObject block = GameObject.CreatePrimitive(PrimitiveType.Cube);
		Block data = block.AddComponent<Block>();
		data.depth = depth;
		// The label's name carries the depth, so each hit's label is found apart from labels left
		// by earlier blocks.
		data.label = new GameObject("testBlockLabel:" + depth);
		data.label.AddComponent<Text>();
		Ball ball = LeadingBall();
		ball.weight = weight;
		// The collision is delivered directly by message; one engine step then lets the block
		// update its label or burst.
		ball.gameObject.SendMessage("OnTriggerEnter", block.GetComponent<BoxCollider>());
		Engine.Run(1);
		return (Number("scoreLabel") - score, Text("testBlockLabel:" + depth));
	}

	[Fact]
	public void BallScoring()
	{
		Start();
		Host.Click("baseButton");
		Assert.Equal((1, "1"), Hit(0.5f, 1.5f));
		Assert.Equal((0, "1"), Hit(0.5f, 1.3f));
		Assert.Equal((2, "8"), Hit(2.5f, 10));
		// Weight 3 against depth 2 bursts the block, so its label is gone and Text returns null.
		Assert.Equal((2, null), Hit(3, 2));
		Assert.True(Shows("Particle:19"));
		Assert.Equal((1, null), Hit(1, 1.005f));
	}

	[Fact]
	public void ResultBuyItemAddsThePackOfItsNumber()
	{
		Start();
		game.ResultBuyItem("com.mileto.balls3d.iap.gems1");
		Assert.Equal("100", Text("gemLabel"));
		game.ResultBuyItem("com.mileto.balls3d.iap.gems5");
		Assert.Equal("7100", Text("gemLabel"));
		game.ResultBuyItem("com.mileto.balls3d.iap.noads");
		Assert.Equal("7100", Text("gemLabel"));
	}

	[Fact]
	public void SavedProgressIsUnreadableAndADamagedValueReadsAsTheDefault()
	{
		Start();
		Host.Wait(1);
		Host.Click("freeGemButton");
		string file = Path.Combine(prefs, "playerprefs.json");
		Dictionary<string, string> values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
		foreach (string text in new[] { "gem", "isSound", "PriceGems", "True", "$0.99" }) {
			Assert.DoesNotContain(text, File.ReadAllText(file));
		}
		foreach (string key in new List<string>(values.Keys)) {
			char[] value = values[key].ToCharArray();
			// Flips the character at index 30 of every stored value between A and B, damaging each
			// entry without changing its length; each value must be longer than 30 characters.
			value[30] = value[30] == 'A' ? 'B' : 'A';
			values[key] = new string(value);
		}
		File.WriteAllText(file, JsonSerializer.Serialize(values));
		Start();
		Assert.Equal("0", Text("gemLabel"));
	}

	[Fact]
	public void RemindersMoveHolidaysAheadSkipPastDatesAndCancelRemoves()
	{
		Start();
		Engine.Pause(true);
		MatchCollection holidays = Regex.Matches(Log, @"Notification 1\d\d at (\S+)");
		Assert.Equal(9, holidays.Count);
		foreach (Match holiday in holidays) {
			Assert.True(DateTime.Parse(holiday.Groups[1].Value) >= DateTime.Now.Date, holiday.Value);
		}
		Engine.Pause(false);
		// Resuming twice must still log only one cancellation for notification 0.
		Engine.Pause(false);
		Assert.Single(Regex.Matches(Log, "Notification 0 cancelled"));
	}

	[Fact]
	public void DifficultyFollowsThePowerBands()
	{
		Start();
		HashSet<string> bands = new HashSet<string>();
		for (int i = 0; i <= 20; i++) {
			float power = GameData.getBallPower(i);
			// For example, power 1.2 falls in NORMAL and power 0.4 in VERY HARD; any power below 1
			// must also show red.
			string band = power < 0.5f ? "VERY HARD" : power < 1 ? "HARD" : power < 1.5f ? "NORMAL" : "EASY";
			Assert.Equal(band, Text("ballDifficultyLabel"));
			Assert.Equal(power < 1 ? Color.red : Color.white, GameObject.Find("ballDifficultyLabel").GetComponent<Text>().color);
			bands.Add(band);
			Host.Click("rightButton");
		}
		// Indices 0 to 20 must between them reach all four bands.
		Assert.Equal(4, bands.Count);
	}
}
