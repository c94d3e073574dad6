/*
 * Holds the game's fixed tables. loadData fills ballDataList with 21 BallData entries, and a
 * ball's position in that list is the ballType that every accessor takes. Each accessor reads one
 * field of that entry. Two parallel nine-entry colour arrays are indexed by themeID. loadData must
 * run before any accessor, because ballDataList stays null until then, and each call builds a
 * fresh list. A ballType outside 0–20 or a themeID outside 0–8 throws rather than falling back.
 */
using System.Collections;
using UnityEngine;

public class GameData
{
	public static ArrayList ballDataList;

	private static Color[] floorColors = new Color[] {
		new Color(0.85f, 0.85f, 0.85f), new Color(0.55f, 0.8f, 1.0f), new Color(1.0f, 0.8f, 0.55f),
		new Color(0.6f, 0.9f, 0.6f), new Color(1.0f, 0.7f, 0.8f), new Color(0.8f, 0.7f, 1.0f),
		new Color(0.35f, 0.35f, 0.4f), new Color(1.0f, 1.0f, 0.6f), new Color(0.6f, 1.0f, 0.95f)
	};
	private static Color[] blockColors = new Color[] {
		new Color(0.9f, 0.2f, 0.2f), new Color(0.1f, 0.3f, 0.8f), new Color(0.9f, 0.45f, 0.0f),
		new Color(0.1f, 0.55f, 0.2f), new Color(0.8f, 0.1f, 0.5f), new Color(0.45f, 0.15f, 0.75f),
		new Color(0.95f, 0.75f, 0.1f), new Color(0.55f, 0.35f, 0.15f), new Color(0.0f, 0.55f, 0.6f)
	};

	public static void loadData() {
		// The order of the Add calls below fixes each ball's ballType, so inserting or reordering
		// an entry shifts the index of every later ball.
		ballDataList = new ArrayList();
		// Only this first entry passes the sixth argument, true; every other entry leaves that
		// argument to BallData's constructor.
		ballDataList.Add(new BallData("Tennis Ball", "TennisBall", 1.0f, 1.0f, 0, true));
		ballDataList.Add(new BallData("Baseball", "Baseball", 1.0f, 1.2f, 50));
		ballDataList.Add(new BallData("Golf Ball", "GolfBall", 0.6f, 0.5f, 100));
		ballDataList.Add(new BallData("Ping Pong Ball", "PingPongBall", 0.6f, 0.3f, 100));
		ballDataList.Add(new BallData("Billiard Ball", "BilliardBall", 0.8f, 1.5f, 200));
		ballDataList.Add(new BallData("Soccer Ball", "SoccerBall", 1.5f, 2.0f, 300));
		ballDataList.Add(new BallData("Beach Ball", "BeachBall", 2.0f, 0.7f, 300));
		ballDataList.Add(new BallData("Basketball", "Basketball", 1.6f, 2.0f, 400));
		ballDataList.Add(new BallData("Volleyball", "Volleyball", 1.4f, 1.5f, 500));
		ballDataList.Add(new BallData("Marble", "Marble", 0.4f, 0.2f, 500));
		ballDataList.Add(new BallData("Snowball", "Snowball", 1.0f, 0.8f, 600));
		ballDataList.Add(new BallData("Bowling Ball", "BowlingBall", 1.5f, 3.0f, 700));
		ballDataList.Add(new BallData("Rugby Ball", "RugbyBall", 1.4f, 2.5f, 800));
		ballDataList.Add(new BallData("Eyeball", "Eyeball", 0.7f, 1.2f, 900));
		ballDataList.Add(new BallData("Earth", "Earth", 2.0f, 5.0f, 1000));
		ballDataList.Add(new BallData("Moon", "Moon", 1.8f, 4.0f, 1200));
		ballDataList.Add(new BallData("Disco Ball", "DiscoBall", 1.2f, 2.0f, 1500));
		ballDataList.Add(new BallData("Sun", "Sun", 3.0f, 10.0f, 2000));
		ballDataList.Add(new BallData("Cannonball", "Cannonball", 1.0f, 6.0f, 2500));
		ballDataList.Add(new BallData("Gold Ball", "GoldBall", 1.0f, 7.0f, 3000));
		ballDataList.Add(new BallData("Diamond Ball", "DiamondBall", 1.0f, 9.0f, 5000));
	}

	private static BallData getBall(int ballType) {
		// The cast unboxes the ArrayList element, and ArrayList throws ArgumentOutOfRangeException
		// for a ballType outside 0 to Count − 1.
		return (BallData)ballDataList[ballType];
	}

	public static string getBallName(int ballType) {
		return getBall(ballType).name;
	}

	public static float getBallSize(int ballType) {
		return getBall(ballType).size;
	}

	public static float getBallPower(int ballType) {
		return getBall(ballType).power;
	}

	public static int getBallGem(int ballType) {
		return getBall(ballType).gem;
	}

	public static string getBallPrefabName(int ballType) {
		return getBall(ballType).prefabName;
	}

	public static bool getBallIsActive(int ballType) {
		return getBall(ballType).isActive;
	}

	// the four bands that Game.refreshBallInfo colours
	public static string getBallDifficulty(int ballType) {
		// The bands are tested from the lowest up, and each boundary value falls in the easier
		// band. For example, power 0.3 gives VERY HARD, 0.5 gives HARD, 1.0 gives NORMAL, and 1.5
		// or more gives EASY.
		float power = getBallPower(ballType);
		if (power < 0.5f) {
			return "VERY HARD";
		}
		else if (power < 1.0f) {
			return "HARD";
		}
		else if (power < 1.5f) {
			return "NORMAL";
		}
		return "EASY";
	}

	public static Color getFloorColor(int themeID) {
		// themeID must be 0 to 8; the same themeID picks one entry from floorColors and the entry
		// at that index in blockColors.
		return floorColors[themeID];
	}

	public static Color getBlockColor(int themeID) {
		return blockColors[themeID];
	}
}
