/*
 * Drives the game end to end as a player would. Each test starts the scene, clicks, drags and
 * waits through Host, then checks labels, which objects show, SecurityPlayerPrefs values and lines
 * in the captured log. Values stored before Start stand for a saved game, and the seed passed to
 * Start fixes Random for that run. Waits are counted in game time.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// One test a job of shared/JOBS.md, run as examples/Play runs it.
public class JobTests : GameTest
{
	[Fact]
	public void Job01_StartShowsTheMainScreenAndTheDemoRolls()
	{
		// Wait(3) runs 150 frames. In that time the demo ball must cover more than 1000 units, the
		// first floor row must be gone and row 20 must be built.
		Start();
		string screen = Host.Show();
		foreach (string line in new[] { "titleLabel: Balls", "titleLabel2: 3D", "ballNameLabel: Tennis Ball", "ballSizeLabel: Size: 1", "ballPowerLabel: Power: 1", "ballDifficultyLabel: NORMAL", "tapLabel: Tap to Start", "gemLabel: 0", "bestLabel: Best: 0" }) {
			Assert.Contains(line, screen);
		}
		float z = LeadingBall().transform.position.z;
		Host.Wait(3);
		Assert.True(LeadingBall().transform.position.z > z + 1000);
		Assert.False(Shows("Floor:0:0"));
		Assert.True(Shows("Floor:20:4"));
	}

	[Fact]
	public void Job02_BrowseBalls()
	{
		Start();
		Assert.False(Shows("leftButtonText"));
		// At the first ball the left arrow is grey with its text hidden, and clicking it keeps
		// Tennis Ball.
		Assert.Equal(Color.gray, GameObject.Find("leftButton").GetComponent<Image>().color);
		Host.Click("leftButton");
		Assert.Equal("Tennis Ball", Text("ballNameLabel"));
		Host.Click("rightButton");
		Assert.Equal("Baseball", Text("ballNameLabel"));
		Assert.Equal("50", Text("ballPriceLabel"));
		Assert.True(Shows("ballLockImage") && Shows("ballBuyButton"));
		Assert.False(Shows("tapLabel"));
		// After 21 right clicks the name must be Diamond Ball, with the right arrow greyed like
		// the left one at the start.
		for (int i = 0; i < 20; i++) Host.Click("rightButton");
		Assert.Equal("Diamond Ball", Text("ballNameLabel"));
		Assert.False(Shows("rightButtonText"));
		Assert.Equal(Color.gray, GameObject.Find("rightButton").GetComponent<Image>().color);
	}

	[Fact]
	public void Job03_UnlockABall()
	{
		// Baseball costs 50, so 120 gems leave 70. The ball two further on must cost more than 70,
		// because buying it opens the shop and spends nothing.
		SecurityPlayerPrefs.SetInt("gem", 120);
		Start();
		Host.Click("rightButton");
		Host.Click("ballBuyButton");
		Assert.Equal("70", Text("gemLabel"));
		Assert.True(Shows("tapLabel"));
		Assert.False(Shows("ballBuyButton"));
		Assert.Equal("True", SecurityPlayerPrefs.GetString("ball1", "False"));
		Host.Click("rightButton");
		Host.Click("rightButton");
		Host.Click("ballBuyButton");
		Assert.Equal("70", Text("gemLabel"));
		Assert.True(Shows("shopTitleLabel"));
	}

	[Fact]
	public void Job04_StartAGame()
	{
		Start();
		Host.Click("rightButton");
		// A locked ball must not start a game: the title stays and playCount stays 0.
		Host.Click("baseButton");
		Assert.True(Shows("titleLabel"));
		Assert.Equal(0, SecurityPlayerPrefs.GetInt("playCount", 0));
		Host.Click("leftButton");
		Host.Click("baseButton");
		Assert.False(Shows("titleLabel"));
		Assert.Equal("0", Text("scoreLabel"));
		Assert.Equal("bgmPlaySound", gameObject.GetComponent<AudioSource>().clip.name);
		Assert.Equal(1, SecurityPlayerPrefs.GetInt("playCount", 0));
		Host.Wait(1);
		Assert.Equal(700, Camera.main.transform.position.y, 1);
	}

	[Fact]
	public void Job05_SteerTheChain()
	{
		Start();
		Host.Click("baseButton");
		Host.Wait(0.5f);
		float x = LeadingBall().transform.position.x;
		// 64 px is a tenth of the stub's 640-px screen width. The test expects this drag to move
		// the lead ball 50 units, and a second later every ball to share that x to the nearest
		// unit.
		Host.Drag(64);
		Assert.Equal(x + 50, LeadingBall().transform.position.x, 1);
		Host.Wait(1);
		foreach (GameObject obj in Engine.ActiveObjects()) {
			Ball ball = obj.GetComponent<Ball>();
			if (ball != null) Assert.Equal(x + 50, ball.transform.position.x, 0);
		}
	}

	[Fact]
	public void Job06_BreakBlocks()
	{
		Start(7);
		Host.Click("baseButton");
		Until(() => Shows("Particle:0"), 30);
		// Shader.Find knows only Standard and the project's .shader files, so Glossy must come
		// from one of those files.
		Assert.Equal("Glossy", GameObject.Find("Particle:0").GetComponent<MeshRenderer>().material.shader.name);
		int score = Number("scoreLabel");
		Assert.True(score > 0);
		Assert.Equal(score, SecurityPlayerPrefs.GetInt("best", 0));
		Assert.Contains("Best: " + score, Text("bestLabel").Replace("<size=15><color=silver>", "").Replace("</color></size>", ""));
	}

	[Fact]
	public void Job07_CollectGems()
	{
		Start();
		Host.Click("baseButton");
		int balls = 5;
		// balls keeps the count from the last frame without gems, so the check expects each gem
		// collected to add one ball as well.
		Until(() => {
			if (Number("gemLabel") > 0) return true;
			balls = Number("ballCountLabel");
			return false;
		}, 60);
		int gems = Number("gemLabel");
		Assert.Equal(balls + gems, Number("ballCountLabel"));
		Assert.Equal(gems, SecurityPlayerPrefs.GetInt("gem", 0));
	}

	[Fact]
	public void Job08_EndlessTrack()
	{
		Start();
		// Before any game starts, rows 33 and 34 must differ in color once the demo ball is past z
		// 2600.
		Until(() => LeadingBall().transform.position.z > 2600, 10);
		Assert.NotEqual(Floor(33).material.color, Floor(34).material.color);
		Host.Click("baseButton");
		bool holes = false, blocks = false, gems = false;
		// The flags are ORed across frames, so a hole (a floor tile with x scale 0), a block label
		// and a gem need not show in the same frame.
		Until(() => {
			foreach (GameObject obj in Engine.ActiveObjects()) {
				holes |= obj.name.StartsWith("Floor:") && obj.transform.localScale.x == 0;
				blocks |= obj.name.StartsWith("BlockLabel:");
				gems |= obj.name.StartsWith("Gem:");
			}
			return holes && blocks && gems;
		}, 30);
		Assert.False(Shows("Floor:0:0"));
	}

	private MeshRenderer Floor(int row)
	{
		return GameObject.Find("Floor:" + row + ":0").GetComponent<MeshRenderer>();
	}

	[Fact]
	public void Job09_GameOver()
	{
		Start(7);
		Host.Click("baseButton");
		Until(() => Shows("resultTapLabel"), 60);
		Assert.Equal(Text("scoreLabel"), Text("resultScoreLabel"));
		Assert.Equal(SecurityPlayerPrefs.GetInt("best", 0).ToString(), Text("resultBestLabel"));
		// The one-more-life countdown starts at 5, reads 3 after 2.5 s, and the button is gone 3 s
		// later.
		Assert.Equal("5", Text("oneMoreLifeButtonCountLabel"));
		Host.Wait(2.5f);
		Assert.Equal("3", Text("oneMoreLifeButtonCountLabel"));
		Host.Wait(3);
		Assert.False(Shows("oneMoreLifeButton"));
		Assert.Contains("ReportScore: Success", Log);
		Assert.Contains("Successfully reported achievement progress", Log);
	}

	[Fact]
	public void Job10_OneMoreLife()
	{
		Start();
		Host.Click("baseButton");
		Host.Wait(1);
		// A 400 px drag to the side must end the game within a second.
		Host.Drag(400);
		Until(() => Shows("oneMoreLifeButton"), 1);
		// More than a second of game time has passed, which the Ads stub needs after Initialize,
		// and the stub reports Finished at once. The game must then resume with 5 balls.
		Host.Click("oneMoreLifeButton");
		Assert.Contains("Unity Ads: showed rewardedVideo", Log);
		Assert.Equal("5", Text("ballCountLabel"));
		Assert.False(Shows("resultTapLabel"));
		float z = LeadingBall().transform.position.z;
		Host.Wait(0.5f);
		Assert.True(LeadingBall().transform.position.z > z + 200);
		Host.Drag(400);
		Until(() => Shows("resultTapLabel"), 1);
		Assert.False(Shows("oneMoreLifeButton"));
	}

	[Fact]
	public void Job11_BackToTheMainScreen()
	{
		// With a saved playCount of 1, returning to the main screen must show an interstitial; the
		// ad stub loads each request at once.
		SecurityPlayerPrefs.SetInt("playCount", 1);
		Start(7);
		Host.Click("baseButton");
		Until(() => Shows("Particle:0"), 30);
		Host.Drag(400);
		Until(() => Shows("resultTapLabel"), 1);
		Host.Click("resultBaseButton");
		Assert.True(Shows("tapLabel"));
		Assert.Contains("Interstitial ad showed", Log);
		// No block, gem, label or particle may survive the reset, five balls must remain, and the
		// camera must be back at y 100, where LoadScene puts it.
		int balls = 0;
		foreach (GameObject obj in Engine.ActiveObjects()) {
			Assert.DoesNotMatch("^(Block|BlockLabel|Gem|GemLabel|Particle):", obj.name);
			if (obj.GetComponent<Ball>() != null) balls++;
		}
		Assert.Equal(5, balls);
		Assert.Equal(100, Camera.main.transform.position.y);
	}

	[Fact]
	public void Job12_Store()
	{
		SecurityPlayerPrefs.SetString("PriceGems", "1 €|2 €|3 €|4 €|5 €");
		Start();
		Host.Click("gemPlusButton");
		int[] amounts = { 100, 550, 1200, 2500, 7000 };
		for (int i = 0; i < 5; i++) {
			Assert.Equal("" + amounts[i], Text("shopItemLabel:" + i));
			Assert.Equal((i + 1) + " €", Text("shopItemPriceLabel:" + i));
		}
		Host.Click("shopCloseButton");
		Assert.False(Shows("shopTitleLabel"));
	}

	[Fact]
	public void Job13_BuyGems()
	{
		Start();
		Host.Click("gemPlusButton");
		Host.Click("shopItemButton:1");
		Assert.Contains("PaymentDeclined", Log);
		Assert.Equal("0", Text("gemLabel"));
		// UnityPurchasing.paid is static. The first purchase is declined, and the second, made
		// after setting it, adds 550 gems.
		UnityPurchasing.paid = true;
		Host.Click("shopItemButton:1");
		Assert.Equal("550", Text("gemLabel"));
		Assert.Equal(550, SecurityPlayerPrefs.GetInt("gem", 0));
	}

	[Fact]
	public void Job14_FreeGems()
	{
		Start();
		// Right after start the Ads stub is not ready, so an alert shows. After Wait(1), two
		// videos give 100 gems, 50 each; Job20 agrees, since 100 less Baseball's 50 leaves 50.
		Host.Click("freeGemButton");
		Assert.Contains("Alert VIDEO NOT READY", Log);
		Assert.Equal("0", Text("gemLabel"));
		Host.Wait(1);
		Host.Click("freeGemButton");
		Host.Click("gemPlusButton");
		Host.Click("shopFreeGemButton");
		Assert.Equal("100", Text("gemLabel"));
	}

	[Fact]
	public void Job15_Sound()
	{
		Start();
		AudioSource music = gameObject.GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Host.Click("soundButton");
		Assert.Equal("bt_sound_off_1", GameObject.Find("soundButton").GetComponent<Image>().sprite.name);
		Assert.False(music.isPlaying);
		Assert.Equal("False", SecurityPlayerPrefs.GetString("isSound", "True"));
		Host.Click("soundButton");
		Assert.Equal("bt_sound_on_1", GameObject.Find("soundButton").GetComponent<Image>().sprite.name);
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void Job16_Review()
	{
		Start();
		Host.Click("reviewButton");
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.mileto.balls3d", Log);
		// Utilities.ShowAlert only logs, so the test sends ResultConfirmView with Review itself.
		gameObject.SendMessage("ResultConfirmView", "Review");
		Assert.Equal("True", SecurityPlayerPrefs.GetString("isReview", "False"));
	}

	[Fact]
	public void Job17_LeaderboardAndAchievements()
	{
		Start(7);
		Host.Click("baseButton");
		Until(() => Shows("resultTapLabel"), 60);
		Host.Click("resultBaseButton");
		Host.Click("leaderBoardButton");
		// Split('>') keeps the text after the last tag of the best label, which is the bare best
		// score.
		Assert.Contains("Leaderboard:\n  YOUR_LEADERBOARD_ID: " + Text("bestLabel").Split('>')[^1], Log);
		Host.Click("achievementButton");
		Assert.Contains("Achievements:\n  YOUR_ACHIEVEMENT_ID_PLAY_10: 10%", Log);
	}

	[Fact]
	public void Job18_CrossPromotionBanner()
	{
		// Binding to port 0 gets a free port from the system, which is released at once so the
		// Python server can take it.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		string root = Path.GetFullPath(Path.Combine(System.AppContext.BaseDirectory, "../../../../stubs/banner"));
		using Process server = Process.Start(new ProcessStartInfo("python3", "-m http.server " + port + " --bind 127.0.0.1 --directory " + root) { RedirectStandardError = true });
		try {
			// Replaces the mapping GameTest set, so banner requests go to the local server for
			// stubs/banner.
			System.Environment.SetEnvironmentVariable("BALLS3D_HOSTS", "cross.banner-host.example=http://127.0.0.1:" + port);
			SecurityPlayerPrefs.SetInt("playCount", 1);
			// Polls up to 100 times, 50 ms apart (about 5 s), until the server accepts
			// connections.
			for (int i = 0; i < 100 && !Listening(port); i++) System.Threading.Thread.Sleep(50);
			Start();
			Host.Wait(0.1f);
			Assert.True(Shows("Banner") && Shows("BannerClose"));
			Host.Click("Banner");
			Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.mileto.example", Log);
			Assert.False(Shows("Banner"));
			Assert.True(File.Exists(Path.Combine(cache, "balls3d-banner.png")));
			Start();
			Host.Wait(0.1f);
			Assert.Contains("filePath: " + Path.Combine(cache, "balls3d-banner.png"), Log);
			Assert.True(Shows("Banner"));
			Host.Click("BannerClose");
			Assert.False(Shows("BlackScreen"));
		}
		finally {
			if (!server.HasExited) server.Kill();
		}
	}

	private static bool Listening(int port)
	{
		try {
			using TcpClient client = new TcpClient("127.0.0.1", port);
			return true;
		}
		catch (SocketException) {
			return false;
		}
	}

	[Fact]
	public void Job19_Reminders()
	{
		Start();
		Engine.Pause(true);
		// Pausing must schedule these notification ids and not 171; resuming must cancel id 0.
		foreach (int id in new[] { 0, 1, 3, 7, 15, 30, 60, 90, 101, 109 }) Assert.Contains("Notification " + id + " at ", Log);
		Assert.DoesNotContain("Notification 171 at", Log);
		Engine.Pause(false);
		Assert.Contains("Notification 0 cancelled", Log);
	}

	[Fact]
	public void Job20_SavedProgress()
	{
		Start();
		Host.Wait(1);
		Host.Click("freeGemButton");
		Host.Click("freeGemButton");
		Host.Click("rightButton");
		Host.Click("ballBuyButton");
		Host.Click("soundButton");
		Host.Click("baseButton");
		// Starting again reads the same prefs folder, so the free gems, Baseball, sound off and
		// the one counted play must persist.
		Start();
		Assert.Equal("Baseball", Text("ballNameLabel"));
		Assert.True(Shows("tapLabel"));
		Assert.Equal("50", Text("gemLabel"));
		Assert.Equal("bt_sound_off_1", GameObject.Find("soundButton").GetComponent<Image>().sprite.name);
		Assert.Equal(1, SecurityPlayerPrefs.GetInt("playCount", 0));
	}
}
