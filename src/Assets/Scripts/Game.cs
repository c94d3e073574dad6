/*
 * Runs a Unity endless game in which a chain of balls rolls forward over generated rows of tiles,
 * blocks and gems, with every screen, label and button built in code. Awake fixes the virtual
 * layout size. Start loads saved state, builds the main, game, result and shop views, and spawns
 * fifteen rows and five balls in demo mode. FixedUpdate then steps the demo, camera start, play
 * and end phases, which four shared flags select. The front of ballList is the steered lead ball,
 * and onTapResult tears down and rebuilds the world after each run.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using System.Runtime.InteropServices;
using GooglePlayGames;
using Random = UnityEngine.Random;

/// <summary>
/// A single MonoBehaviour holds all game state. Its ArrayLists hold live scene objects, so clearing
/// a list must go together with destroying those objects, as onTapResult does.
/// </summary>
public class Game : MonoBehaviour
{
	/// <summary>
	/// Used as the title of every local notification scheduled in OnApplicationPause.
	/// </summary>
	private const string PROJECT_NAME = "BALLS 3D";
	private const string PROJECT_ID = "balls3d";
	private const string PROJECT_VERSION = "1.0";

	private const string APPLE_ID = "YOUR_APPLE_ID";
	private const string APP_ID = "com.mileto.balls3d";
	private const string COMMON_FONT = "Fonts/PressStart2P-Regular";
	private const string COMMON_FONT_3D = "Fonts/VerdanaBold";
	private const string REVIEW_URL_IOS = "https://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=YOUR_APPLE_ID&pageNumber=0&sortOrdering=2&type=Purple+Software&mt=8";
	/// <summary>
	/// The store page that onReview opens on every platform, including after the iOS review prompt
	/// is accepted.
	/// </summary>
	private const string REVIEW_URL_ANDROID = "https://play.google.com/store/apps/details?id=com.mileto.balls3d";
    /// <summary>
    /// Product ids are this prefix plus gems1 to gems5. ResultBuyItem strips the prefix plus "gems"
    /// and reads the trailing number back as a 1-based index into AMOUNT_GEMS.
    /// </summary>
    private const string PREFIX = "com.mileto.balls3d.iap.";

    /// <summary>
    /// Display prices for the five gem packs, in the same order as AMOUNT_GEMS. They are seeded
    /// from the cached PriceGems pref and replaced by store-localized strings whenever IAPManager
    /// returns the product.
    /// </summary>
    private string[] PRICE_GEMS;
    private int[] AMOUNT_GEMS;
	
	/// <summary>
	/// Screen size in pixels and the virtual layout size. All UI offsets are in virtual units,
	/// where the height is fixed and the width follows the screen's aspect ratio.
	/// </summary>
	private int S_WIDTH;
	private int S_HEIGHT;
	private float W_WIDTH;
	private float W_HEIGHT;
	private float W_SCALE;
	
	private string bannerLink;
	private bool isBanner;

	/// <summary>
	/// Each list owns scene objects: floor tiles, the ball chain, blocks and gems. In the ball
	/// chain, index 0 is the lead and the rest trail in order. A gem leaves its list only when its
	/// shrink animation ends or it falls far from the camera.
	/// </summary>
	private ArrayList floorList;
	private ArrayList ballList;
	private ArrayList blockList;
	private ArrayList gemList;
	/// <summary>
	/// Public so other components can append to it. This class only prunes entries far from the
	/// camera and destroys the rest on reset.
	/// </summary>
	public ArrayList particleList;
	private int ballType;
	private float ballRadius;
	private float ballScale;
	private float ballPower;
	/// <summary>
	/// Picks one of three sideways wobble patterns that the lead ball follows in demo mode. It is
	/// rerolled from 0 to 2 whenever the ball type changes or a run resets.
	/// </summary>
	private int demoMode;
	private bool isTouch;
	/// <summary>
	/// Viewport position of the last processed touch. Each move steers by the difference from it
	/// and then replaces it.
	/// </summary>
	private Vector2 viewPos0;
	private float touchPosX;
	private float touchPosY;

	public AudioClip bgmPlaySound;
	public AudioClip bgmMainSound;
	public AudioClip buttonSound;
	public AudioClip clashSound;
	public AudioClip goodSound;
	public AudioClip gameOverSound;
	private AudioSource audioSource;
	private AudioSource bgmSource;
	private bool isSound;
	private bool isNoAD;
	private bool isReview;
	
	private int playCount;
	
	/// <summary>
	/// Phase flags read by FixedUpdate. Demo runs behind the title screen, starting covers the
	/// one-second camera move into play, playing is the run itself, and ending drives the result
	/// screen. Starting and playing are both true during that first second.
	/// </summary>
	private bool isDemoPlaying;
	private bool isGamePlaying;
	private bool isGameStarting;
	private bool isGameEnding;

	/// <summary>
	/// Seconds that FixedUpdate adds up in each phase. endTime is also zeroed in refreshResultView
	/// so the one-more-life countdown starts fresh.
	/// </summary>
	private float demoTime;
	private float gameTime;
	private float startTime;
	private float endTime;
	/// <summary>
	/// Set once the rewarded continue is used, which hides the one-more-life button for the rest of
	/// the run.
	/// </summary>
	private bool isUseOneMoreLife;
	private bool isNewBest;
	private int score;
	private int best;
	private int gem;
	/// <summary>
	/// Tile coordinates of the lead ball: row along z, and column 0 to 4 along x. currentFloorIndex
	/// is the furthest row reached and drives row generation. currentFloorPattern is rolled at each
	/// new row, and when it is 5, addNewFloor fills the next even-row tiles with blocks.
	/// </summary>
	private int currentFloorZ;
	private int currentFloorX;
	private int currentFloorIndex;
	private int currentFloorPattern;
	/// <summary>
	/// Colour scheme index from 0 to 8, passed to GameData when tiles and blocks are created. A
	/// change only affects rows made afterwards.
	/// </summary>
	private int themeID;
	
	private GameObject gameView;
	private GameObject resultView;
	private GameObject mainView;
	private GameObject shopView;
	private GameObject blockView;
	private GameObject gemView;
	private GameObject ballView;
	private GameObject bannerView;

	private GameObject scoreLabel;
	private GameObject bestLabel;
	private GameObject gemLabel;
	private GameObject title3DLabel;
	private GameObject tapLabel;
	private GameObject ballCountLabel;
	
	private GameObject resultTapLabel;
	private GameObject oneMoreLifeButton;
	private GameObject oneMoreLifeButtonLabel;
	private GameObject oneMoreLifeButtonCountLabel;
	
	private GameObject ballNameLabel;
	private GameObject ballSizeLabel;
	private GameObject ballPowerLabel;
	private GameObject ballDifficultyLabel;
	private GameObject ballLockImage;
	private GameObject ballPriceImage;
	private GameObject ballPriceLabel;
	private GameObject ballBuyButton;
	private int BallType;
	
	private GameObject leftButton;
	private GameObject rightButton;
	private GameObject leftButtonText;
	private GameObject rightButtonText;
	
	private GameObject freeGemButton;
	private GameObject gemPlusButton;

	[SerializeField]
	private string iosGameId;
	[SerializeField]
	private string androidGameId;
	[SerializeField]
	private bool enableTestMode;

	/// <summary>
	/// Native functions linked into the iOS app binary. _ShowConfirmView is called from onTapResult
	/// only when running on iPhone.
	/// </summary>
	[DllImport ("__Internal")]
	public static extern void _ShowAlertView(string title, string message, string buttonOKText);
	[DllImport ("__Internal")]
	public static extern void _ShowConfirmView(string title, string message, string buttonNoText, string buttonYesText);
	
	/// <summary>
	/// Runs before Start, so the layout sizes are ready when the views are built.
	/// </summary>
	void Awake() {
		Application.targetFrameRate = 60;
		// Gravity is scaled to a scene in which one tile is 100 units wide. The end check in
		// FixedUpdate relies on the lead ball sinking below its resting height through a hole.
		Physics.gravity = new Vector3(0, -10000.0f, 0);

		S_WIDTH = Screen.width;
		S_HEIGHT = Screen.height;

		W_WIDTH = 640;
		W_HEIGHT = 1136;
		// The height stays 1136 and the width follows the screen aspect, so the 640 assigned above
		// is replaced. A 1080 by 1920 screen gives 1080 / 1920 * 1136 = 639.
		W_WIDTH = S_WIDTH*1.0f/S_HEIGHT*W_HEIGHT;

		Debug.Log("S_WIDTH=" + S_WIDTH + ", S_HEIGHT=" + S_HEIGHT);
		Debug.Log("W_WIDTH=" + W_WIDTH + ", W_HEIGHT=" + W_HEIGHT);
	}
	
	void Start () {
		// Booleans are stored as their ToString text and parsed back, so the defaults are passed
		// in the same text form.
		isSound = bool.Parse(SecurityPlayerPrefs.GetString("isSound", true.ToString()));
		isNoAD = bool.Parse(SecurityPlayerPrefs.GetString("isNoAD", false.ToString()));
		isReview = bool.Parse(SecurityPlayerPrefs.GetString("isReview", false.ToString()));
		playCount = SecurityPlayerPrefs.GetInt("playCount", 0);
		ballType = SecurityPlayerPrefs.GetInt("ballType", 0);

        // The cached string is split on '|' into five price labels. Their order must match
        // AMOUNT_GEMS and the gems1 to gems5 product ids.
        PRICE_GEMS = SecurityPlayerPrefs.GetString("PriceGems", "$0.99|$4.99|$9.99|$19.99|$49.99").Split('|');
        AMOUNT_GEMS = new int[]{100, 550, 1200, 2500, 7000};

        // init iap
        IAPManager iapManager = gameObject.AddComponent<IAPManager>();
        // IAPManager is added here, before initShopView runs, because that method looks the
        // component up on this GameObject to load product prices.
        iapManager.InitializePurchasing(new string[]{PREFIX + "gems1", PREFIX + "gems2", PREFIX + "gems3", PREFIX + "gems4", PREFIX + "gems5"});

		// data
		GameData.loadData();

		// ballAD
		for (int i = 1; i < GameData.ballDataList.Count; i++) {
			// Unlock flags are read from the ball1, ball2, ... keys that onBallBuy writes. Index 0
			// is skipped, so the first ball keeps whatever state GameData.loadData gave it.
			BallData ballData = (BallData)GameData.ballDataList[i];
			ballData.isActive = bool.Parse(SecurityPlayerPrefs.GetString("ball" + i, false.ToString()));
		}
		
		// sound
		bgmSource = gameObject.AddComponent<AudioSource>();
		// Two audio sources are used. bgmSource loops the music and is switched between the menu
		// and play clips; audioSource plays one-shot effects through playSound.
		bgmSource.playOnAwake = false;
		bgmSource.volume = 0.7f;
		bgmSource.loop = true;
		bgmSource.clip = bgmMainSound;
		if (isSound) {
			bgmSource.Play();
		}
		audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.playOnAwake = false;
		
		// init
		best = SecurityPlayerPrefs.GetInt("best", 0);
		// The gem balance. Every later change goes through setGem, which also saves it.
		gem = SecurityPlayerPrefs.GetInt("gem", 0);

		mainView = GameObject.Find("MainView");
		gameView = GameObject.Find("GameView");
		resultView = GameObject.Find("ResultView");
		shopView = GameObject.Find("ShopView");
		
		// Three world-space canvases are rotated 90 degrees about X so they lie flat over the
		// track. A child at local (x, y) then sits over world (x, z). Block and ball-count labels
		// float at height 65, and gem labels at 110.
		blockView = new GameObject("BlockView");
		blockView.transform.localPosition = new Vector3(0, 65, 0);
		blockView.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
		blockView.transform.Rotate(new Vector3(90.0f, 0.0f, 0.0f));
		
		gemView = new GameObject("GemView");
		gemView.transform.localPosition = new Vector3(0, 110, 0);
		gemView.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
		gemView.transform.Rotate(new Vector3(90.0f, 0.0f, 0.0f));
		
		ballView = new GameObject("BallView");
		ballView.transform.localPosition = new Vector3(0, 65, 0);
		ballView.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
		ballView.transform.Rotate(new Vector3(90.0f, 0.0f, 0.0f));

		bannerView = GameObject.Find("BannerView");
		
		// The main and game views start visible together because the demo run plays behind the
		// title screen.
		mainView.SetActive(true);
		gameView.SetActive(true);
		resultView.SetActive(false);
		shopView.SetActive(false);
		
		floorList = new ArrayList();
		ballList = new ArrayList();
		blockList = new ArrayList();
		gemList = new ArrayList();
		particleList = new ArrayList();
		
		ballPower = GameData.getBallPower(ballType);
		// Integer Random.Range excludes its maximum, so demoMode is 0 to 2 and themeID is 0 to 8.
		demoMode = Random.Range(0, 3);
		themeID = Random.Range(0, 9);
		
		isDemoPlaying = true;
		isGamePlaying = false;
		
		// Order matters here. initMainView ends with refreshBallInfo. initGameView needs ballView
		// and the lists for its ball-count label and first balls. initShopView needs the
		// IAPManager added above.
		initMainView();
		initGameView();
		initResultView();
		initShopView();

		// Unity Ad
		string gameId = androidGameId;

		// An empty id or an unsupported platform only logs a message and skips initialization.
		// Initialization is also skipped when Unity Ads is already running.
		if (string.IsNullOrEmpty(gameId)) {
			Debug.LogError("Failed to initialize Unity Ads. Game ID is null or empty.");
		}
		else if (!Advertisement.isSupported) {
			Debug.LogWarning("Unable to initialize Unity Ads. Platform not supported.");
		}
		else if (Advertisement.isInitialized) {
			Debug.Log("Unity Ads is already initialized.");
		}
		else {
			Debug.Log(string.Format("Initialize Unity Ads using Game ID {0} with Test Mode {1}.",
			                        gameId,
			                        enableTestMode ? "enabled" : "disabled"));
			Advertisement.Initialize(gameId, enableTestMode);
		}
		
		// Google Play Services
		PlayGamesPlatform.Activate();
		
		// authenticate user:
		Social.localUser.Authenticate(HandleAuthenticated);

        // Requests the first interstitial now. onTapResult shows it and asks for the next one.
        GoogleMobileAdsScript googleAds = gameObject.GetComponent<GoogleMobileAdsScript>();
        googleAds.RequestInterstitial();
		
		// The cross-promotion banner is not fetched on the first launch. It is fetched only once
		// at least one run has been counted.
		if (playCount > 0) {
			StartCoroutine(wwwBannerInfo());
		}
	}

	/// <summary>
	/// Builds the title screen under mainView. Each block creates one GameObject, sets its Text or
	/// Image, sizes it with offsetMin and offsetMax around its centre, then parents it with
	/// SetParent(..., false) so the local position set just before is kept.
	/// </summary>
	private void initMainView() {
		// TITLE: BALLS
		{
			GameObject titleLabel = new GameObject("titleLabel");
			Text label = titleLabel.AddComponent<Text>();
			Outline outline = titleLabel.AddComponent<Outline>();
			label.text = "Balls";
			label.fontSize = 80;
			label.color = Color.white;
			label.font = Resources.Load<Font>(COMMON_FONT);
			label.alignment = TextAnchor.MiddleCenter;
			label.lineSpacing = 1.5f;
			RectTransform transform = label.GetComponent<RectTransform>();
			transform.offsetMax = new Vector2 (500, 100);
			transform.offsetMin = new Vector2 (-500, -100);
			titleLabel.transform.localPosition = new Vector3(0, 320, 0);
			titleLabel.transform.SetParent(mainView.transform, false);
		}
		// TITLE: 3D
		{
			GameObject titleLabel = new GameObject("titleLabel2");
			Text label = titleLabel.AddComponent<Text>();
			Outline outline = titleLabel.AddComponent<Outline>();
			label.text = "3D";
			label.fontSize = 60;
			label.color = Color.magenta;
			label.font = Resources.Load<Font>(COMMON_FONT);
			label.alignment = TextAnchor.MiddleCenter;
			label.lineSpacing = 1.5f;
			RectTransform transform = label.GetComponent<RectTransform>();
			transform.offsetMax = new Vector2 (500, 50);
			transform.offsetMin = new Vector2 (-500, -50);
			titleLabel.transform.localPosition = new Vector3(0, 220, 0);
			titleLabel.transform.SetParent(mainView.transform, false);
		}
		// BALL INFO
		{
			ballNameLabel = new GameObject("ballNameLabel");
			Text label = ballNameLabel.AddComponent<Text>();
			Outline outline = ballNameLabel.AddComponent<Outline>();
			label.text = "Tennis Ball";
			label.fontSize = 25;
			label.color = Color.green;
			label.font = Resources.Load<Font>(COMMON_FONT);
			label.alignment = TextAnchor.MiddleCenter;
			RectTransform transform = label.GetComponent<RectTransform>();
			transform.offsetMax = new Vector2 (500, 20);
			transform.offsetMin = new Vector2 (-500, -20);
			ballNameLabel.transform.localPosition = new Vector3(0, 60, 0);
			ballNameLabel.transform.SetParent(mainView.transform, false);
		}
		{
			ballSizeLabel = new GameObject("ballSizeLabel");
			Text label = ballSizeLabel.AddComponent<Text>();
			Outline outline = ballSizeLabel.AddComponent<Outline>();
			label.text = "<color=white>Size:</color> 1";
			label.fontSize = 20;
			label.color = Color.cyan;
			label.font = Resources.Load<Font>(COMMON_FONT);
			label.alignment = TextAnchor.MiddleCenter;
			RectTransform transform = label.GetComponent<RectTransform>();
			transform.offsetMax = new Vector2 (500, 20);
			transform.offsetMin = new Vector2 (-500, -20);
			ballSizeLabel.transform.localPosition = new Vector3(0, 25, 0);
			ballSizeLabel.transform.SetParent(mainView.transform, false);
		}
		{
			ballPowerLabel = new GameObject("ballPowerLabel");
			Text label = ballPowerLabel.AddComponent<Text>();
			Outline outline = ballPowerLabel.AddComponent<Outline>();
			label.text = "Power: 2";
			label.fontSize = 20;
			label.color = Color.yellow;
			label.font = Resources.Load<Font>(COMMON_FONT);
			label.alignment = TextAnchor.MiddleCenter;
			RectTransform transform = label.GetComponent<RectTransform>();
			transform.offsetMax = new Vector2 (500, 20);
			transform.offsetMin = new Vector2 (-500, -20);
			ballPowerLabel.transform.localPosition = new Vector3(0, -5, 0);
			ballPowerLabel.transform.SetParent(mainView.transform, false);
		}
		{
			ballDifficultyLabel = new GameObject("ballDifficultyLabel");
			Text label = ballDifficultyLabel.AddComponent<Text>();
			Outline outline = ballDifficultyLabel.AddComponent<Outline>();
			label.text = "NORMAL";
			label.fontSize = 20;
			label.color = Color.white;
			label.font = Resources.Load<Font>(COMMON_FONT);
			label.alignment = TextAnchor.MiddleCenter;
			RectTransform transform = label.GetComponent<RectTransform>();
			transform.offsetMax = new Vector2 (500, 20);
			transform.offsetMin = new Vector2 (-500, -20);
			ballDifficultyLabel.transform.localPosition = new Vector3(0, -35, 0);
			ballDifficultyLabel.transform.SetParent(mainView.transform, false);
		}
		{
			ballLockImage = new GameObject("ballLockImage");
			Image image = ballLockImage.AddComponent<Image>();
			image.sprite = Resources.Load<Sprite>("Images/Main/lock");
			image.SetNativeSize();
			Outline outline = ballLockImage.AddComponent<Outline>();
			ballLockImage.transform.localPosition = new Vector3(0, 40, 0);
			ballLockImage.transform.SetParent(mainView.transform, false);
		}
		
		// TAP TO START
		{
			tapLabel = new GameObject("tapLabel");
			Text label = tapLabel.AddComponent<Text>();
			Outline outline = tapLabel.AddComponent<Outline>();
			label.text = "Tap to Start";
			label.fontSize = 30;
			label.color = Color.white;
			label.font = Resources.Load<Font>(COMMON_FONT);
			label.alignment = TextAnchor.MiddleCenter;
			RectTransform transform = label.GetComponent<RectTransform>();
			transform.offsetMax = new Vector2 (500, 100);
			transform.offsetMin = new Vector2 (-500, -100);
			tapLabel.transform.localPosition = new Vector3(0, -200, 0);
			tapLabel.transform.SetParent(mainView.transform, false);
		}
		
		// BASE BUTTON
		{
			// A transparent full-screen button that starts a run on any tap. It is added before
			// the other buttons, so those later siblings draw on top of it and receive their own
			// taps first.
			GameObject baseButton = new GameObject("baseButton");
			Image image = baseButton.AddComponent<Image>();
			image.color = Color.clear;
			RectTransform transform = baseButton.GetComponent<RectTransform>();
			transform.offsetMax = new Vector2 (W_WIDTH / 2, W_HEIGHT / 2);
			transform.offsetMin = new Vector2 (-W_WIDTH / 2, -W_HEIGHT / 2);
			Button button = baseButton.AddComponent<Button>();
			button.onClick.AddListener (onTapMain);
			baseButton.transform.localPosition = Vector3.zero;
			baseButton.transform.SetParent(mainView.transform, false);
		}
		
		// gemPlusButton
		{
			gemPlusButton = new GameObject("gemPlusButton");
			gemPlusButton.AddComponent<Outline>();
			Button button = gemPlusButton.AddComponent<Button>();
			Image image = gemPlusButton.AddComponent<Image>();
			image.sprite = Resources.Load<Sprite>("Images/UI/status_btn_add");
			image.SetNativeSize();
			button.image = image;
			// A starting spot only. setGem moves this button to just right of the gem count each
			// time the balance changes.
			gemPlusButton.transform.localPosition = new Vector3(-W_WIDTH / 2 + 210, W_HEIGHT / 2 - 40, 0);
			gemPlusButton.transform.SetParent(mainView.transform, false);
			button.onClick.AddListener (onGemPlus);
			gemPlusButton.transform.localScale = Vector3.one * 0.9f;
		}

		// freeGemButton
		{
			freeGemButton = new GameObject("freeGemButton");
			freeGemButton.AddComponent<Outline>();
			// Button
			Image image = freeGemButton.AddComponent<Image>();
			image.sprite = Resources.Load<Sprite>("Images/UI/btn_default_blue_line");
			image.type = Image.Type.Sliced;
			RectTransform transform = freeGemButton.GetComponent<RectTransform>();
			transform.offsetMax = new Vector2 (120, 36);
			transform.offsetMin = new Vector2 (-120, -36);
			freeGemButton.transform.localPosition = new Vector3(-W_WIDTH / 2 + 130, W_HEIGHT / 2 - 120, 0);
			freeGemButton.transform.SetParent(mainView.transform, false);
			Button button = freeGemButton.AddComponent<Button>();
			button.onClick.AddListener (onFreeGems);
			// ButtonImage
			GameObject freeGemButtonImage = new GameObject("freeGemButtonImage");
			freeGemButtonImage.AddComponent<Outline>();
			image = freeGemButtonImage.AddComponent<Image>();
			image.sprite = Resources.Load<Sprite>("Images/UI/bt_play");
			image.SetNativeSize();
			freeGemButtonImage.transform.localPosition = new Vector3(-65, 0, 0);
			freeGemButtonImage.transform.SetParent(freeGemButton.transform, false);
			freeGemButtonImage.transform.localScale = Vector3.one * 0.7f;
			// ButtonLabel
			GameObject freeGemButtonLabel = new GameObject("freeGemButtonLabel");
			freeGemButtonLabel.AddComponent<Outline>();
			Text label = freeGemButtonLabel.AddComponent<Text>();
			label.text = "Free\nGems";
			label.fontSize = 28;
			label.color = Color.white;
			label.font = Resources.Load<Font>(COMMON_FONT);
			label.alignment = TextAnchor.MiddleCenter;
			transform = label.GetComponent<RectTransform>();
			transform.offsetMax = new Vector2 (200, 50);
			transform.offsetMin = new Vector2 (-200, -50);
			freeGemButtonLabel.transform.localPosition = new Vector3(40, 0, 0);
			freeGemButtonLabel.transform.SetParent(freeGemButton.transform, false);
		}

		// ballBuyButton
		{
			// Shown only for locked balls, as refreshBallInfo decides. refreshBallInfo also shifts
			// the price icon and price number inside it according to the price's digit count.
			ballBuyButton = new GameObject("ballBuyButton");
			Outline outline = ballBuyButton.AddComponent<Outline>();
			Button button = ballBuyButton.AddComponent<Button>();
			Image image = ballBuyButton.AddComponent<Image>();
			image.sprite = Resources.Load<Sprite>("Images/Main/bt_none");
			image.SetNativeSize();
			button.image = image;
			ballBuyButton.transform.localPosition = new Vector3(0, -160, 0);
			ballBuyButton.transform.SetParent(mainView.transform, false);
			button.onClick.AddListener (onBallBuy);
			{
				ballPriceImage = new GameObject("ballPriceImage");
				Image price2Image = ballPriceImage.AddComponent<Image>();
				price2Image.sprite = Resources.Load<Sprite>("Images/Main/icon_item_red2");
				price2Image.SetNativeSize();
				ballPriceImage.transform.localPosition = new Vector3(-50, 20, 0);
				ballPriceImage.transform.SetParent(ballBuyButton.transform, false);
				ballPriceImage.transform.localScale = Vector3.one * 0.5f;
			}
			{
				ballPriceLabel = new GameObject("ballPriceLabel");
				Text label = ballPriceLabel.AddComponent<Text>();
				Outline outline2 = ballPriceLabel.AddComponent<Outline>();
				label.text = "" + 50;
				label.fontSize = 30;
				label.color = Color.red;
				label.font = Resources.Load<Font>(COMMON_FONT);
				label.alignment = TextAnchor.MiddleLeft;
				RectTransform transform = label.GetComponent<RectTransform>();
				transform.offsetMax = new Vector2 (100, 30);
				transform.offsetMin = new Vector2 (-100, -30);
				ballPriceLabel.transform.localPosition = new Vector3(90, 20, 0);
				ballPriceLabel.transform.SetParent(ballBuyButton.transform, false);
			}
			{
				GameObject priceButtonLabel = new GameObject("ballBuyButtonText");
				Text label2 = priceButtonLabel.AddComponent<Text>();
				label2.text = "Unlock";
				label2.fontSize = 30;
				label2.color = Color.black;
				label2.font = Resources.Load<Font>(COMMON_FONT);
				label2.alignment = TextAnchor.MiddleCenter;
				RectTransform transform = label2.GetComponent<RectTransform>();
				transform.offsetMax = new Vector2 (100, 30);
				transform.offsetMin = new Vector2 (-100, -30);
				priceButtonLabel.transform.localPosition = new Vector3(0, -20, 0);
				priceButtonLabel.transform.SetParent(ballBuyButton.transform, false);
			}
		}

		// leftButton
		{
			leftButton = new GameObject("leftButton");
			Outline outline = leftButton.AddComponent<Outline>();
			Button button = leftButton.AddComponent<Button>();
			Image image = leftButton.AddComponent<Image>();
			image.sprite = Resources.Load<Sprite>("Images/Main/bt_back");
			image.SetNativeSize();
			button.image = image;
			leftButton.transform.localPosition = new Vector3(-W_WIDTH / 2 + 70, 0, 0);
			leftButton.transform.SetParent(mainView.transform, false);
			button.onClick.AddListener (onLeft);
		}
		
		// rightButton
		{
			rightButton = new GameObject("rightButton");
			Outline outline = rightButton.AddComponent<Outline>();
			Button button = rightButton.AddComponent<Button>();
			Image image = rightButton.AddComponent<Image>();
			image.sprite = Resources.Load<Sprite>("Images/Main/bt_back");
			image.SetNativeSize();
			button.image = image;
			rightButton.transform.localPosition = new Vector3(W_WIDTH / 2 - 70, 0, 0);
			// The same back-arrow sprite is mirrored with a negative X scale so it points right.
			rightButton.transform.localScale = new Vector3(-1, 1, 1);
			rightButton.transform.SetParent(mainView.transform, false);
			button.onClick.AddListener (onRight);
		}
		
		// leftButtonText
		{
			leftButtonText = new GameObject("leftButtonText");
			leftButtonText.AddComponent<Outline>();
			Text label = leftButtonText.AddComponent<Text>();
			label.text = "Prev";
			label.fontSize = 18;
			label.color = Color.white;
			label.font = Resources.Load<Font>(COMMON_FONT);
			label.alignment = TextAnchor.MiddleCenter;
			RectTransform transform = label.GetComponent<RectTransform>();
			transform.offsetMax = new Vector2 (50, 10);
			transform.offsetMin = new Vector2 (-50, -10);
			leftButtonText.transform.localPosition = new Vector3(-W_WIDTH / 2 + 70, -60, 0);
			leftButtonText.transform.SetParent(mainView.transform, false);
		}
		
		// rightButtonText
		{
			rightButtonText = new GameObject("rightButtonText");
			rightButtonText.AddComponent<Outline>();
			Text label = rightButtonText.AddComponent<Text>();
			label.text = "Next";
			label.fontSize = 18;
			label.color = Color.white;
			label.font = Resources.Load<Font>(COMMON_FONT);
			label.alignment = TextAnchor.MiddleCenter;
			RectTransform transform = label.GetComponent<RectTransform>();
			transform.offsetMax = new Vector2 (50, 10);
			transform.offsetMin = new Vector2 (-50, -10);
			rightButtonText.transform.localPosition = new Vector3(W_WIDTH / 2 - 70, -60, 0);
			rightButtonText.transform.SetParent(mainView.transform, false);
		}

		// Needs every label, the lock image and the buy button created above, because it shows,
		// hides and recolours them for the current ballType.
		refreshBallInfo();
		setLeftRightButtonColor();
		
		// LeaderBoard
		{
			GameObject leaderBoardButton = new GameObject("leaderBoardButton");
			Outline outline = leaderBoardButton.AddComponent<Outline>();
			Button button = leaderBoardButton.AddComponent<Button>();
			Image image = leaderBoardButton.AddComponent<Image>();
			image.sprite = Resources.Load<Sprite>("Images/Main/bt_graph");
			image.SetNativeSize();
			button.image = image;
			leaderBoardButton.transform.localPosition = new Vector3(-210, -360, 0);
			leaderBoardButton.transform.SetParent(mainView.transform, false);
			button.onClick.AddListener (onLeaderBoard);
		}
		
		// Achievement
		{
			GameObject achievementButton = new GameObject("achievementButton");
			Outline outline = achievementButton.AddComponent<Outline>();
			Button button = achievementButton.AddComponent<Button>();
			Image image = achievementButton.AddComponent<Image>();
			image.sprite = Resources.Load<Sprite>("Images/Main/bt_trophy");
			image.SetNativeSize();
			button.image = image;
			achievementButton.transform.localPosition = new Vector3(-70, -360, 0);
			achievementButton.transform.SetParent(mainView.transform, false);
			button.onClick.AddListener (onAchievement);
		}
		
		// Review
		{
			GameObject reviewButton = new GameObject("reviewButton");
			Outline outline = reviewButton.AddComponent<Outline>();
			Button button = reviewButton.AddComponent<Button>();
			Image image = reviewButton.AddComponent<Image>();
			image.sprite = Resources.Load<Sprite>("Images/Main/bt_star1");
			image.SetNativeSize();
			button.image = image;
			reviewButton.transform.localPosition = new Vector3(70, -360, 0);
			reviewButton.transform.SetParent(mainView.transform, false);
			button.onClick.AddListener (onReview);
		}
		
		// Sound
		{
			GameObject soundButton = new GameObject("soundButton");
			Outline outline = soundButton.AddComponent<Outline>();
			Button button = soundButton.AddComponent<Button>();
			Image image = soundButton.AddComponent<Image>();
			// The sprite name is built from the sound flag. onSound rebuilds the same name when
			// the flag toggles.
			image.sprite = Resources.Load<Sprite>("Images/Main/bt_sound_" + (isSound ? "on" : "off") + "_1");
			image.SetNativeSize();
			button.image = image;
			soundButton.transform.localPosition = new Vector3(210, -360, 0);
			soundButton.transform.SetParent(mainView.transform, false);
			button.onClick.AddListener (onSound);
		}
		
	}
	
	private void onGemPlus() {
		showShopView();
	}

	/// <summary>
	/// Unlocks the selected ball when the balance covers its price, saving it under the same "ball"
	/// + index key that Start reads. For example, 120 gems and a price of 50 leave 70. If the
	/// balance is too low, it opens the shop instead.
	/// </summary>
	private void onBallBuy() {
		// search gem
		int ballGem = ((BallData)GameData.ballDataList[ballType]).gem;
		if (gem >= ballGem) {
			((BallData)GameData.ballDataList[ballType]).isActive = true;
			SecurityPlayerPrefs.SetString("ball" + ballType, true.ToString());
			gem -= ballGem;
			setGem();
			// Refreshing hides the lock and buy button and rebuilds the demo balls with the newly
			// unlocked ball.
			refreshBall();
		}
		else {
			showShopView();
		}
	}

	private void onLeft() {
		// Ball types run from 0 to 20. The buttons do nothing past either end, and
		// setLeftRightButtonColor greys the arrow at that end and hides its caption.
		if (ballType <= 0) {
			return;
		}
		playSound(buttonSound);
		ballType --;
		refreshBall();
		demoMode = Random.Range(0, 3);
		setLeftRightButtonColor();
	}

	private void onRight() {
		if (ballType >= 20) {
			return;
		}
		playSound(buttonSound);
		ballType ++;
		refreshBall();
		demoMode = Random.Range(0, 3);
		setLeftRightButtonColor();
	}

	private void setLeftRightButtonColor() {
		if (ballType == 0) {
			leftButton.GetComponent<Image>().color = Color.gray;
			leftButtonText.SetActive(false);
		}
		else {
			leftButton.GetComponent<Image>().color = Color.white;
			leftButtonText.SetActive(true);
		}
		if (ballType == 20) {
			rightButton.GetComponent<Image>().color = Color.gray;
			rightButtonText.SetActive(false);
		}
		else {
			rightButton.GetComponent<Image>().color = Color.white;
			rightButtonText.SetActive(true);
		}
	}

	/// <summary>
	/// Copies the selected ball's stats from GameData into the labels. It caches the power in
	/// ballPower, which addNewBall hands to every new Ball as its weight.
	/// </summary>
	private void refreshBallInfo() {
		ballPower = GameData.getBallPower(ballType);
		ballNameLabel.GetComponent<Text>().text = "" + GameData.getBallName(ballType);
		ballSizeLabel.GetComponent<Text>().text = "Size: <i>" + GameData.getBallSize(ballType) + "</i>";
		ballPowerLabel.GetComponent<Text>().text = "Power: <i>" + ballPower + "</i>";
		ballDifficultyLabel.GetComponent<Text>().text = "" + GameData.getBallDifficulty(ballType);
		if (ballPower < 0.5f) {
			ballDifficultyLabel.GetComponent<Text>().color = Color.red;
		}
		else if (ballPower < 1.0f) {
			ballDifficultyLabel.GetComponent<Text>().color = Color.red;
		}
		else if (ballPower < 1.5f) {
			ballDifficultyLabel.GetComponent<Text>().color = Color.white;
		}
		else {
			ballDifficultyLabel.GetComponent<Text>().color = Color.white;
		}
		// A locked ball greys out its stats, shows the lock, price and buy button, and hides "Tap
		// to Start". This matches onTapMain, which refuses to start a run with a locked ball.
		bool active = GameData.getBallIsActive(ballType);
		if (active) {
			ballLockImage.SetActive(false);
			ballBuyButton.SetActive(false);
			ballPriceImage.SetActive(false);
			ballPriceLabel.SetActive(false);
			ballNameLabel.GetComponent<Text>().color = Color.green;
			ballSizeLabel.GetComponent<Text>().color = Color.cyan;
			ballPowerLabel.GetComponent<Text>().color = Color.yellow;
			tapLabel.SetActive(true);
		}
		else {
			ballLockImage.SetActive(true);
			ballBuyButton.SetActive(true);
			ballPriceImage.SetActive(true);
			ballPriceLabel.SetActive(true);
			ballPriceLabel.GetComponent<Text>().text = "" + GameData.getBallGem(ballType);
			// Four-digit prices push the icon and the number 10 units further apart to make room.
			if (GameData.getBallGem(ballType) >= 1000) {
				ballPriceImage.transform.localPosition = new Vector3(-70, 20, 0);
				ballPriceLabel.transform.localPosition = new Vector3(70, 20, 0);
			}
			else {
				ballPriceImage.transform.localPosition = new Vector3(-60, 20, 0);
				ballPriceLabel.transform.localPosition = new Vector3(80, 20, 0);
			}
			ballNameLabel.GetComponent<Text>().color = Color.gray;
			ballSizeLabel.GetComponent<Text>().color = Color.gray;
			ballPowerLabel.GetComponent<Text>().color = Color.gray;
			tapLabel.SetActive(false);
		}
	}

	/// <summary>
	/// Swaps the demo chain for the newly chosen ball type. Five balls are removed from the front,
	/// five new ones are lined up from the camera's z, and demoTime restarts the wobble cycle. This
	/// assumes at least five balls exist, which holds on the title screen because rows built
	/// outside play contain no gems that could add balls.
	/// </summary>
	private void refreshBall() {
		refreshBallInfo();
		// balls
		for (int i = 0; i < 5; i ++) {
			removeBall();
		}
		for (int i = 0; i < 5; i ++) {
			// Spawning at the camera's z puts the new lead under the camera. Each further ball
			// trails by one diameter, as laid out in addNewBall.
			addNewBall(Camera.main.transform.localPosition.z);
		}
		demoTime = 0;
	}
	
	private void onReview() {
		playSound(buttonSound);
		Application.OpenURL(REVIEW_URL_ANDROID);
	}
	
	private void onLeaderBoard() {
		Debug.Log("onLeaderBoard");
		playSound(buttonSound);
		// If the player is not signed in, sign-in is requested again. The leaderboard UI is opened
		// straight away, not from the sign-in callback.
		if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate(HandleAuthenticated);
		}
		PlayGamesPlatform.Instance.ShowLeaderboardUI();
	}
	
	private void onAchievement() {
		Debug.Log("onAchievement");
		playSound(buttonSound);
		if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate(HandleAuthenticated);
		}
		PlayGamesPlatform.Instance.ShowAchievementsUI();
	}
	
	private void onSound() {
		isSound = !isSound;
		// Found by name, which works because this button can only be pressed while mainView is
		// active, and GameObject.Find skips inactive objects.
		GameObject soundButton = GameObject.Find("soundButton");
		Image buttonImage = soundButton.GetComponent<Image>();
		buttonImage.sprite = Resources.Load<Sprite>("Images/Main/bt_sound_" + (isSound ? "on" : "off") + "_1");
		
		SecurityPlayerPrefs.SetString("isSound", isSound.ToString());
		// Played after the flag flips, so the click is heard only when sound is being turned on.
		playSound(buttonSound);
		
		if (isSound) {
			bgmSource.Play();
		}
		else {
			bgmSource.Stop();
		}
	}

	private void onFreeGems() {
		// The reward of 50 gems is granted only when the video finishes. A skip or a failure gives
		// nothing. The free-gem buttons on the title screen and in the shop both call this method.
		if (Advertisement.IsReady("rewardedVideo"))
		{
			Debug.Log("Advertisement.IsReady");
			var options = new ShowOptions { resultCallback = result => {
				  switch (result)
				  {
				  case ShowResult.Finished:
					  Debug.Log ("The ad was successfully shown.");
					  gem += 50;
					  setGem();
					  playSound(goodSound);
					  break;
				  case ShowResult.Skipped:
					  Debug.Log("The ad was skipped before reaching the end.");
					  break;
				  case ShowResult.Failed:
					  Debug.LogError("The ad failed to be shown.");
					  break;
				  }
			  }};
			Advertisement.Show("rewardedVideo", options);
		} else {
			Debug.Log("Unity Ad not ready");
			Utilities.ShowAlert("VIDEO NOT READY", "Video Ad is not ready. Please try later.", "OK", "VideoNotReady");
		}
	}

	private void onOneMoreLife() {
		// Uses the same rewarded video, but a finished view resumes the current run through
		// startMoreGame instead of paying gems.
		if (Advertisement.IsReady("rewardedVideo"))
		{
			Debug.Log("Advertisement.IsReady");
			var options = new ShowOptions { resultCallback = result => {
				switch (result)
				{
					case ShowResult.Finished:
						Debug.Log ("The ad was successfully shown.");
						playSound(goodSound);
						startMoreGame();
						break;

					case ShowResult.Skipped:
						Debug.Log("The ad was skipped before reaching the end.");
						break;

					case ShowResult.Failed:
						Debug.LogError("The ad failed to be shown.");
						break;
				}
			}};
			Advertisement.Show("rewardedVideo", options);
		} else {
			Debug.Log("Unity Ad not ready");
			Utilities.ShowAlert("VIDEO NOT READY", "Video Ad is not ready. Please try later.", "OK", "VideoNotReady");
		}
	}

	/// <summary>
	/// Creates the in-run HUD in gameView and the large ball count over the lead ball, then the
	/// starting rows and balls. The count label must exist before initBalls, because addNewBall
	/// writes the count into it.
	/// </summary>
	private void initGameView() {
		// score
		{
			scoreLabel = new GameObject("scoreLabel");
			Text label = scoreLabel.AddComponent<Text>();
			Outline outline = scoreLabel.AddComponent<Outline>();
			label.text = "" + score;
			label.fontSize = 50;
			label.color = Color.green;
			label.font = Resources.Load<Font>(COMMON_FONT);
			label.alignment = TextAnchor.MiddleRight;
			RectTransform transform = label.GetComponent<RectTransform>();
			transform.offsetMax = new Vector2 (100, 30);
			transform.offsetMin = new Vector2 (-100, -30);
			// Here the score sits below the best line. startNewGame swaps the two heights, and
			// onTapResult swaps them back.
			scoreLabel.transform.localPosition = new Vector3(W_WIDTH / 2 - 120, W_HEIGHT / 2 - 90, 0);
			scoreLabel.transform.SetParent(gameView.transform, false);
			scoreLabel.SetActive(false);
		}
		
		// best
		{
			bestLabel = new GameObject("bestLabel");
			Text label = bestLabel.AddComponent<Text>();
			Outline outline = bestLabel.AddComponent<Outline>();
			label.text = "<size=20><color=silver>Best: </color></size>" + best;
			label.fontSize = 25;
			label.color = Color.white;
			label.font = Resources.Load<Font>(COMMON_FONT);
			label.alignment = TextAnchor.MiddleRight;
			RectTransform transform = label.GetComponent<RectTransform>();
			transform.offsetMax = new Vector2 (100, 20);
			transform.offsetMin = new Vector2 (-100, -20);
			bestLabel.transform.localPosition = new Vector3(W_WIDTH / 2 - 120, W_HEIGHT / 2 - 40, 0);
			bestLabel.transform.SetParent(gameView.transform, false);
		}

		// gem
		{
			GameObject gemImage = new GameObject("gemImage");
			Image image = gemImage.AddComponent<Image>();
			image.sprite = Resources.Load<Sprite>("Images/Main/icon_item_red2");
			image.SetNativeSize();
			gemImage.transform.localPosition = new Vector3(-W_WIDTH / 2 + 35, W_HEIGHT / 2 - 40, 0);
			gemImage.transform.SetParent(gameView.transform, false);
			gemImage.transform.localScale = Vector3.one * 0.5f;

			gemLabel = new GameObject("gemLabel");
			Text label = gemLabel.AddComponent<Text>();
			Outline outline = gemLabel.AddComponent<Outline>();
			label.text = "" + gem;
			label.fontSize = 35;
			label.color = Color.red;
			label.font = Resources.Load<Font>(COMMON_FONT);
			label.alignment = TextAnchor.MiddleLeft;
			RectTransform transform = label.GetComponent<RectTransform>();
			transform.offsetMax = new Vector2 (100, 20);
			transform.offsetMin = new Vector2 (-100, -20);
			gemLabel.transform.localPosition = new Vector3(-W_WIDTH / 2 + 170, W_HEIGHT / 2 - 40, 0);
			gemLabel.transform.SetParent(gameView.transform, false);
			
			// Sets the text and places gemPlusButton beside it, so gemPlusButton must already
			// exist from initMainView.
			setGem();
		}
		
		// ballCount
		{
			ballCountLabel = new GameObject("ballCountLabel");
			Text label = ballCountLabel.AddComponent<Text>();
			Outline outline = ballCountLabel.AddComponent<Outline>();
			label.text = "" + ballList.Count;
			// Drawn at font size 350 and scaled by 0.1 on the flat canvas, which gives a sharp
			// large number. FixedUpdate keeps it 30 units ahead of the lead ball.
			label.fontSize = 350;
			label.color = Color.white;
			label.font = Resources.Load<Font>(COMMON_FONT_3D);
			label.alignment = TextAnchor.MiddleCenter;
			RectTransform transform = label.GetComponent<RectTransform>();
			transform.offsetMax = new Vector2 (1000, 500);
			transform.offsetMin = new Vector2 (-1000, -500);
			ballCountLabel.transform.SetParent(ballView.transform);
			ballCountLabel.transform.localPosition = new Vector3(0, 0, 0);
			ballCountLabel.transform.localScale = Vector3.one * 0.1f;
			ballCountLabel.transform.Rotate(new Vector3(90, 0, 0));
			ballCountLabel.SetActive(false);
		}
		
		// floors
		initFloors();
		initBalls();
	}
	
	private void setScore() {
		Text label = scoreLabel.GetComponent<Text>();
		label.text = "" + score;
	}
	
	private void setBest() {
		Text label = bestLabel.GetComponent<Text>();
		label.text = "<size=15><color=silver>Best: </color></size>" + best;
		// Best is saved as soon as it rises, so a new record is kept even if the run never reaches
		// the result screen.
		SecurityPlayerPrefs.SetInt("best", best);
	}
	
	/// <summary>
	/// Writes the balance to the label and to prefs, then places gemPlusButton 105 units plus the
	/// text's rendered width from the left edge. This way the plus button moves along as the number
	/// grows.
	/// </summary>
	private void setGem() {
		Text label = gemLabel.GetComponent<Text>();
		label.text = "" + gem;
		SecurityPlayerPrefs.SetInt("gem", gem);
		gemPlusButton.transform.localPosition = new Vector3(-W_WIDTH / 2 + 105 + gemLabel.GetComponent<Text>().preferredWidth, W_HEIGHT / 2 - 40, 0);
	}

	/// <summary>
	/// Fills the result overlay and reports to Google Play Games; endGame calls it before showing
	/// the overlay. Zeroing endTime restarts the blink and the five-second countdown. The
	/// one-more-life button is offered only if the continue has not been used in this run.
	/// </summary>
	private void refreshResultView() {
		// score
		GameObject scoreLabel = resultView.transform.Find("resultScoreLabel").gameObject;
		Text label = scoreLabel.GetComponent<Text>();
		label.text = "" + score;
		
		// best
		GameObject bestLabel = resultView.transform.Find("resultBestLabel").gameObject;
		label = bestLabel.GetComponent<Text>();
		label.text = "" + best;
		
		endTime = 0;
		
		oneMoreLifeButtonCountLabel.GetComponent<Text>().text = "5";
		oneMoreLifeButton.SetActive(!isUseOneMoreLife);

		// login success
		Social.localUser.Authenticate (HandleAuthenticated);

		// leaderboard
		if (isNewBest) {
			// Sign-in is requested just above without waiting for its callback. The score goes to
			// the leaderboard only when this run set isNewBest.
			Social.ReportScore (score, "YOUR_LEADERBOARD_ID", (bool success) => {
				if (success) {
					Debug.Log ("ReportScore: Success");
				} else {
					Debug.Log ("ReportScore: Fail");
				}
			});
		}
		
		// achievements
		if (isNewBest) {
			// Only a new best reports score achievements, and every threshold at or below the
			// score is sent at 100 percent. For example, a best of 120 completes the 100, 50, 25
			// and 10 tiers.
			if (score >= 1000) {
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_SCORE_1000", 100.0f, (bool success) => {
					if (success) {
						Debug.Log ("Successfully reported achievement progress");
					}
					else {
						Debug.Log ("Failed to report achievement");
					}
				});
			}
			if (score >= 500) {
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_SCORE_500", 100.0f, (bool success) => {
					if (success) {
						Debug.Log ("Successfully reported achievement progress");
					}
					else {
						Debug.Log ("Failed to report achievement");
					}
				});
			}
			if (score >= 200) {
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_SCORE_200", 100.0f, (bool success) => {
					if (success) {
						Debug.Log ("Successfully reported achievement progress");
					}
					else {
						Debug.Log ("Failed to report achievement");
					}
				});
			}
			if (score >= 100) {
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_SCORE_100", 100.0f, (bool success) => {
					if (success) {
						Debug.Log ("Successfully reported achievement progress");
					}
					else {
						Debug.Log ("Failed to report achievement");
					}
				});
			}
			if (score >= 50) {
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_SCORE_50", 100.0f, (bool success) => {
					if (success) {
						Debug.Log ("Successfully reported achievement progress");
					}
					else {
						Debug.Log ("Failed to report achievement");
					}
				});
			}
			if (score >= 25) {
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_SCORE_25", 100.0f, (bool success) => {
					if (success) {
						Debug.Log ("Successfully reported achievement progress");
					}
					else {
						Debug.Log ("Failed to report achievement");
					}
				});
			}
			if (score >= 10) {
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_SCORE_10", 100.0f, (bool success) => {
					if (success) {
						Debug.Log ("Successfully reported achievement progress");
					}
					else {
						Debug.Log ("Failed to report achievement");
					}
				});
			}
		} // isNewBest
		// Play-count achievements are sent on each of the first ten runs and then on every tenth
		// run. Tiers below the current bracket are completed and the next one gets a percentage.
		// At 7 runs the ten-play goal gets 70 percent. At 40 runs it is completed and the
		// hundred-play goal gets 40 percent. At 250 runs both are completed and the thousand-play
		// goal gets 25 percent.
		if (playCount % 10 == 0 || playCount <= 10) {
			if (playCount >= 1000) {
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_PLAY_1000", 100.0f, (bool success) => {
					if (success) {
						Debug.Log ("Successfully reported achievement progress");
					}
					else {
						Debug.Log ("Failed to report achievement");
					}
				});
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_PLAY_100", 100.0f, (bool success) => {
					if (success) {
						Debug.Log ("Successfully reported achievement progress");
					}
					else {
						Debug.Log ("Failed to report achievement");
					}
				});
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_PLAY_10", 100.0f, (bool success) => {
					if (success) {
						Debug.Log ("Successfully reported achievement progress");
					}
					else {
						Debug.Log ("Failed to report achievement");
					}
				});
			}
			else if (playCount >= 100) {
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_PLAY_1000", (playCount / 1000.0f) * 100.0f, (bool success) => {
					if (success) {
						Debug.Log ("Successfully reported achievement progress");
					}
					else {
						Debug.Log ("Failed to report achievement");
					}
				});
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_PLAY_100", 100.0f, (bool success) => {
					if (success) {
						Debug.Log ("Successfully reported achievement progress");
					}
					else {
						Debug.Log ("Failed to report achievement");
					}
				});
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_PLAY_10", 100.0f, (bool success) => {
					if (success) {
						Debug.Log ("Successfully reported achievement progress");
					}
					else {
						Debug.Log ("Failed to report achievement");
					}
				});
			}
			else if (playCount >= 10) {
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_PLAY_100", (playCount / 100.0f) * 100.0f, (bool success) => {
					if (success) {
						Debug.Log ("Successfully reported achievement progress");
					}
					else {
						Debug.Log ("Failed to report achievement");
					}
				});
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_PLAY_10", 100.0f, (bool success) => {
					if (success) {
						Debug.Log ("Successfully reported achievement progress");
					}
					else {
						Debug.Log ("Failed to report achievement");
					}
				});
			}
			else {
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_PLAY_10", (playCount / 10.0f) * 100.0f, (bool success) => {
					if (success) {
						Debug.Log ("Successfully reported achievement progress");
					}
					else {
						Debug.Log ("Failed to report achievement");
					}
				});
			}
		} // playCount
	}

	/// <summary>
	/// Builds the dimmed result overlay. The score and best labels are named so that
	/// refreshResultView can find them again under resultView.
	/// </summary>
	private void initResultView() {
		// resultView
		Image image = resultView.AddComponent<Image>();
		image.color = new Color (0, 0, 0, 0.7f);
		
		// score
		GameObject scoreLabel = new GameObject("resultScoreLabel");
		Text label = scoreLabel.AddComponent<Text>();
		Outline outline = scoreLabel.AddComponent<Outline>();
		label.text = "" + score;
		label.fontSize = 100;
		label.color = Color.green;
		label.font = Resources.Load<Font>(COMMON_FONT);
		label.alignment = TextAnchor.MiddleCenter;
		RectTransform transform = label.GetComponent<RectTransform>();
		transform.offsetMax = new Vector2 (250, 50);
		transform.offsetMin = new Vector2 (-250, -50);
		scoreLabel.transform.localPosition = new Vector3(0, 250, 0);
		scoreLabel.transform.SetParent(resultView.transform, false);

		// scoreTextLabel
		GameObject scoreTextLabel = new GameObject("resultScoreTextLabel");
		label = scoreTextLabel.AddComponent<Text>();
		outline = scoreTextLabel.AddComponent<Outline>();
		label.text = "SCORE";
		label.fontSize = 20;
		label.color = Color.white;
		label.font = Resources.Load<Font>(COMMON_FONT);
		label.alignment = TextAnchor.MiddleCenter;
		transform = label.GetComponent<RectTransform>();
		transform.offsetMax = new Vector2 (100, 50);
		transform.offsetMin = new Vector2 (-100, -50);
		scoreTextLabel.transform.localPosition = new Vector3(0, 185, 0);
		scoreTextLabel.transform.SetParent(resultView.transform, false);

		// best
		GameObject bestLabel = new GameObject("resultBestLabel");
		label = bestLabel.AddComponent<Text>();
		outline = bestLabel.AddComponent<Outline>();
		label.text = "" + best;
		label.fontSize = 40;
		label.color = Color.white;
		label.font = Resources.Load<Font>(COMMON_FONT);
		label.alignment = TextAnchor.MiddleCenter;
		transform = label.GetComponent<RectTransform>();
		transform.offsetMax = new Vector2 (150, 50);
		transform.offsetMin = new Vector2 (-150, -50);
		bestLabel.transform.localPosition = new Vector3(0, 60, 0);
		bestLabel.transform.SetParent(resultView.transform, false);
		
		// bestTextLabel
		GameObject bestTextLabel = new GameObject("resultBestTextLabel");
		label = bestTextLabel.AddComponent<Text>();
		outline = bestTextLabel.AddComponent<Outline>();
		label.text = "BEST";
		label.fontSize = 15;
		label.color = Color.white;
		label.font = Resources.Load<Font>(COMMON_FONT);
		label.alignment = TextAnchor.MiddleCenter;
		transform = label.GetComponent<RectTransform>();
		transform.offsetMax = new Vector2 (100, 50);
		transform.offsetMin = new Vector2 (-100, -50);
		bestTextLabel.transform.localPosition = new Vector3(0, 20, 0);
		bestTextLabel.transform.SetParent(resultView.transform, false);

		// tapLabel
		resultTapLabel = new GameObject("resultTapLabel");
		label = resultTapLabel.AddComponent<Text>();
		outline = resultTapLabel.AddComponent<Outline>();
		label.text = "Tap to Continue";
		label.fontSize = 30;
		label.color = Color.white;
		label.font = Resources.Load<Font>(COMMON_FONT);
		label.alignment = TextAnchor.MiddleCenter;
		transform = label.GetComponent<RectTransform>();
		transform.offsetMax = new Vector2 (500, 100);
		transform.offsetMin = new Vector2 (-500, -100);
		resultTapLabel.transform.localPosition = new Vector3(0, -230, 0);
		resultTapLabel.transform.SetParent(resultView.transform, false);
		
		// BASE BUTTON
		{
			GameObject baseButton = new GameObject("resultBaseButton");
			image = baseButton.AddComponent<Image>();
			image.color = Color.clear;
			RectTransform transform2 = baseButton.GetComponent<RectTransform>();
			transform2.offsetMax = new Vector2 (W_WIDTH / 2, W_HEIGHT / 2);
			transform2.offsetMin = new Vector2 (-W_WIDTH / 2, -W_HEIGHT / 2);
			Button button = baseButton.AddComponent<Button>();
			// A full-screen transparent button: any tap on the result screen outside the
			// one-more-life button returns to the title through onTapResult.
			button.onClick.AddListener (onTapResult);
			baseButton.transform.localPosition = Vector3.zero;
			baseButton.transform.SetParent(resultView.transform, false);
		}
		
		// oneMoreLifeButton
		oneMoreLifeButton = new GameObject("oneMoreLifeButton");
		image = oneMoreLifeButton.AddComponent<Image>();
		image.sprite = Resources.Load<Sprite>("Images/UI/btn_default_blue_f");
		image.type = Image.Type.Sliced;
		transform = oneMoreLifeButton.GetComponent<RectTransform>();
		transform.offsetMax = new Vector2 (150, 50);
		transform.offsetMin = new Vector2 (-150, -50);
		oneMoreLifeButton.transform.localPosition = new Vector3(0, -100, 0);
		oneMoreLifeButton.transform.SetParent(resultView.transform, false);
		// Added after the full-screen base button, so it sits on top and catches its own taps.
		// FixedUpdate pulses it, counts down on it, and hides it after 5.3 seconds.
		Button button2 = oneMoreLifeButton.AddComponent<Button>();
		button2.onClick.AddListener (() => {
			playSound(buttonSound);
			onOneMoreLife();
		});
		
		// oneMoreLifeButtonLabel
		oneMoreLifeButtonLabel = new GameObject("oneMoreLifeButtonLabel");
		label = oneMoreLifeButtonLabel.AddComponent<Text>();
		label.text = "One More Life";
		label.fontSize = 18;
		label.color = Color.white;
		label.font = Resources.Load<Font>(COMMON_FONT);
		label.alignment = TextAnchor.MiddleCenter;
		transform = label.GetComponent<RectTransform>();
		transform.offsetMax = new Vector2 (150, 50);
		transform.offsetMin = new Vector2 (-150, -50);
		oneMoreLifeButtonLabel.transform.localPosition = new Vector3(0, 20, 0);
		oneMoreLifeButtonLabel.transform.SetParent(oneMoreLifeButton.transform, false);

		// oneMoreLifeButtonCountLabel
		oneMoreLifeButtonCountLabel = new GameObject("oneMoreLifeButtonCountLabel");
		label = oneMoreLifeButtonCountLabel.AddComponent<Text>();
		label.text = "5";
		label.fontSize = 30;
		label.color = Color.white;
		label.font = Resources.Load<Font>(COMMON_FONT);
		label.alignment = TextAnchor.MiddleCenter;
		transform = label.GetComponent<RectTransform>();
		transform.offsetMax = new Vector2 (150, 50);
		transform.offsetMin = new Vector2 (-150, -50);
		oneMoreLifeButtonCountLabel.transform.localPosition = new Vector3(0, -20, 0);
		oneMoreLifeButtonCountLabel.transform.SetParent(oneMoreLifeButton.transform, false);
	}

	/// <summary>
	/// Builds the store overlay: five gem-pack rows 100 units apart, from y = 300 down to y = -100,
	/// each with an amount, a price and a buy button, plus a free-gem block below. The price labels
	/// are named "shopItemPriceLabel:" plus the index so showShopView can refresh them.
	/// </summary>
	private void initShopView() {
		// shopView
		Image image = shopView.AddComponent<Image>();
		image.color = new Color (0, 0, 0, 0.7f);
		
		// shopBG
		GameObject shopBG = new GameObject("shopBG");
		image = shopBG.AddComponent<Image>();
		image.sprite = Resources.Load<Sprite>("Images/UI/bg_list_popup");
		image.type = Image.Type.Sliced;
		RectTransform transform = shopBG.GetComponent<RectTransform>();
        transform.offsetMax = new Vector2 (300, 500);
		transform.offsetMin = new Vector2 (-300, -500);
		shopBG.transform.localPosition = new Vector3(0, 0, 0);
		shopBG.transform.SetParent(shopView.transform, false);

		// shopCloseButton
		GameObject shopCloseButton = new GameObject("shopCloseButton");
		image = shopCloseButton.AddComponent<Image>();
		image.sprite = Resources.Load<Sprite>("Images/UI/btn_top_close_f");
		image.SetNativeSize();
		shopCloseButton.transform.localPosition = new Vector3(230, 430, 0);
		shopCloseButton.transform.SetParent(shopBG.transform, false);
		Button button = shopCloseButton.AddComponent<Button>();
		button.image = image;
		button.onClick.AddListener (closeShopView);

		// shopTitleImage
		GameObject shopTitleImage = new GameObject("shopTitleImage");
		image = shopTitleImage.AddComponent<Image>();
		image.sprite = Resources.Load<Sprite>("Images/UI/title_icon_store");
		image.SetNativeSize();
		shopTitleImage.transform.localPosition = new Vector3(-230, 430, 0);
		shopTitleImage.transform.SetParent(shopBG.transform, false);

		// shopTitleLabel
		GameObject shopTitleLabel = new GameObject("shopTitleLabel");
		Text label = shopTitleLabel.AddComponent<Text>();
		label.text = "Store";
		label.fontSize = 30;
		label.color = Color.black;
		label.font = Resources.Load<Font>(COMMON_FONT);
		label.alignment = TextAnchor.MiddleCenter;
		transform = label.GetComponent<RectTransform>();
		transform.offsetMax = new Vector2 (200, 50);
		transform.offsetMin = new Vector2 (-200, -50);
		shopTitleLabel.transform.localPosition = new Vector3(-100, 430, 0);
		shopTitleLabel.transform.SetParent(shopBG.transform, false);

        // shopGem
        for (int i = 0; i < 5; i ++) {
            // id and productId are declared inside the loop body, so each buy button's lambda
            // captures its own product id rather than one shared variable.
            int id = i;
            // prices
            var productId = PREFIX + "gems" + (id + 1);
            // When LoadProduct returns null, the price string already in PRICE_GEMS stays on the
            // label.
            Product product = gameObject.GetComponent<IAPManager>().LoadProduct(productId);
            if (product != null) {
                PRICE_GEMS[id] = product.metadata.localizedPriceString;
            }

            // shopItemGem
            GameObject shopItemGem = new GameObject("shopItemGem:" + id);
            image = shopItemGem.AddComponent<Image>();
            image.sprite = Resources.Load<Sprite>("Images/UI/status_item");
            image.SetNativeSize();
            shopItemGem.transform.localPosition = new Vector3(-210, 300 - 100 * id, 0);
            shopItemGem.transform.SetParent(shopView.transform, false);
            shopItemGem.transform.localScale = Vector3.one * 0.9f;
            
            // shopItemLabel
            GameObject shopItemLabel = new GameObject("shopItemLabel:" + id);
            label = shopItemLabel.AddComponent<Text>();
            label.text = "" + AMOUNT_GEMS[id];
            label.fontSize = 25;
            label.color = Color.gray;
            label.font = Resources.Load<Font>(COMMON_FONT);
            label.alignment = TextAnchor.MiddleLeft;
            transform = label.GetComponent<RectTransform>();
            transform.offsetMax = new Vector2 (100, 50);
            transform.offsetMin = new Vector2 (-100, -50);
            shopItemLabel.transform.localPosition = new Vector3(-70, 300 - 100 * id, 0);
            shopItemLabel.transform.SetParent(shopView.transform, false);
            
            // shopItemPrice
            GameObject shopItemPrice = new GameObject("shopItemPrice:" + id);
            image = shopItemPrice.AddComponent<Image>();
            image.sprite = Resources.Load<Sprite>("Images/UI/label_price");
            image.type = Image.Type.Sliced;
            transform = shopItemPrice.GetComponent<RectTransform>();
            transform.offsetMax = new Vector2 (60, 25);
            transform.offsetMin = new Vector2 (-60, -25);
            shopItemPrice.transform.localPosition = new Vector3(30, 300 - 100 * id, 0);
            shopItemPrice.transform.SetParent(shopView.transform, false);
            
            // shopItemPriceLabel
            GameObject shopItemPriceLabel = new GameObject("shopItemPriceLabel:" + id);
            label = shopItemPriceLabel.AddComponent<Text>();
			label.text = PRICE_GEMS[id];
			label.fontSize = 18;
			label.color = new Color(0, 0.7529412f, 1, 1);
			label.font = Resources.Load<Font>(COMMON_FONT);
			label.alignment = TextAnchor.MiddleCenter;
            transform = label.GetComponent<RectTransform>();
            transform.offsetMax = new Vector2 (100, 50);
            transform.offsetMin = new Vector2 (-100, -50);
            shopItemPriceLabel.transform.localPosition = Vector3.zero;
            shopItemPriceLabel.transform.SetParent(shopItemPrice.transform, false);

			// shopItemButton
            GameObject shopItemButton = new GameObject("shopItemButton:" + id);
            image = shopItemButton.AddComponent<Image>();
            image.sprite = Resources.Load<Sprite>("Images/UI/btn_default_blue_f");
            image.type = Image.Type.Sliced;
            transform = shopItemButton.GetComponent<RectTransform>();
            transform.offsetMax = new Vector2 (70, 36);
            transform.offsetMin = new Vector2 (-70, -36);
            shopItemButton.transform.localPosition = new Vector3(180, 300 - 100 * id, 0);
            shopItemButton.transform.SetParent(shopView.transform, false);
            button = shopItemButton.AddComponent<Button>();
            button.onClick.AddListener (() => {
                playSound(buttonSound);
                gameObject.GetComponent<IAPManager>().PurchaseProduct(productId);
            });
            
			// shopItemButtonLabel
            GameObject shopItemButtonLabel = new GameObject("shopItemButtonLabel:" + id);
            label = shopItemButtonLabel.AddComponent<Text>();
            label.text = "Buy";
            label.fontSize = 25;
            label.color = Color.white;
            label.font = Resources.Load<Font>(COMMON_FONT);
            label.alignment = TextAnchor.MiddleCenter;
            transform = label.GetComponent<RectTransform>();
            transform.offsetMax = new Vector2 (100, 50);
            transform.offsetMin = new Vector2 (-100, -50);
            shopItemButtonLabel.transform.localPosition = Vector3.zero;
            shopItemButtonLabel.transform.SetParent(shopItemButton.transform, false);
			
            // shopItemLineImage
			GameObject shopItemLineImage = new GameObject("shopItemLineImage:" + id);
            image = shopItemLineImage.AddComponent<Image>();
            image.sprite = Resources.Load<Sprite>("Images/UI/label_price");
            image.type = Image.Type.Sliced;
            transform = shopItemLineImage.GetComponent<RectTransform>();
            transform.offsetMax = new Vector2 (250, 1);
            transform.offsetMin = new Vector2 (-250, -1);
            shopItemLineImage.transform.localPosition = new Vector3(0, 250 - 100 * id, 0);
            shopItemLineImage.transform.SetParent(shopView.transform, false);
            
            // Only the largest pack, index 4, gets the "best" tag image, placed 30 units above its
            // row.
            if (i == 4) {
                // shopItemBestImage
                GameObject shopItemBestImage = new GameObject("shopItemBestImage");
                image = shopItemBestImage.AddComponent<Image>();
                image.sprite = Resources.Load<Sprite>("Images/UI/tip_label_best");
                image.SetNativeSize();
                shopItemBestImage.transform.localPosition = new Vector3(-50, 330 - 100 * id, 0);
                shopItemBestImage.transform.SetParent(shopView.transform, false);
            }
        }
        // The prices just read are cached, so the next launch shows them even before the store
        // answers.
        SecurityPlayerPrefs.SetString("PriceGems", string.Join("|", PRICE_GEMS));

		// shopFreeGemBG
		GameObject shopFreeGemBG = new GameObject("shopFreeGemBG");
		image = shopFreeGemBG.AddComponent<Image>();
		image.sprite = Resources.Load<Sprite>("Images/UI/label_price");
		image.type = Image.Type.Sliced;
		transform = shopFreeGemBG.GetComponent<RectTransform>();
		transform.offsetMax = new Vector2 (250, 135);
		transform.offsetMin = new Vector2 (-250, -135);
		shopFreeGemBG.transform.localPosition = new Vector3(0, -310, 0);
		shopFreeGemBG.transform.SetParent(shopView.transform, false);
		// shopFreeGemTextLabel
		GameObject shopFreeGemTextLabel = new GameObject("shopFreeGemTextLabel");
		label = shopFreeGemTextLabel.AddComponent<Text>();
		label.text = "WATCH AD to\nGET <i><size=30><color=red>FREE</color></size></i> GEMS";
		label.lineSpacing = 1.5f;
		label.fontSize = 25;
		label.color = Color.gray;
		label.font = Resources.Load<Font>(COMMON_FONT);
		label.alignment = TextAnchor.MiddleCenter;
		transform = label.GetComponent<RectTransform>();
		transform.offsetMax = new Vector2 (200, 80);
		transform.offsetMin = new Vector2 (-200, -80);
		shopFreeGemTextLabel.transform.localPosition = new Vector3(0, -250, 0);
		shopFreeGemTextLabel.transform.SetParent(shopView.transform, false);

		// shopFreeGemButton
		GameObject shopFreeGemButton = new GameObject("shopFreeGemButton");
		image = shopFreeGemButton.AddComponent<Image>();
		image.sprite = Resources.Load<Sprite>("Images/UI/btn_default_blue_f");
		image.type = Image.Type.Sliced;
		transform = shopFreeGemButton.GetComponent<RectTransform>();
		transform.offsetMax = new Vector2 (130, 50);
		transform.offsetMin = new Vector2 (-130, -50);
		shopFreeGemButton.transform.localPosition = new Vector3(0, -365, 0);
		shopFreeGemButton.transform.SetParent(shopView.transform, false);
		button = shopFreeGemButton.AddComponent<Button>();
		button.onClick.AddListener (onFreeGems);
		// freeGemButtonImage
		GameObject freeGemButtonImage = new GameObject("shopFreeGemButtonImage");
		freeGemButtonImage.AddComponent<Outline>();
		image = freeGemButtonImage.AddComponent<Image>();
		image.sprite = Resources.Load<Sprite>("Images/UI/bt_play");
		image.SetNativeSize();
		freeGemButtonImage.transform.localPosition = new Vector3(-65, 0, 0);
		freeGemButtonImage.transform.SetParent(shopFreeGemButton.transform, false);
		freeGemButtonImage.transform.localScale = Vector3.one * 0.85f;
		// shopFreeGemButtonLabel
		GameObject freeGemButtonLabel = new GameObject("shopFreeGemButtonLabel");
		label = freeGemButtonLabel.AddComponent<Text>();
		label.text = "GET";
		label.lineSpacing = 1.5f;
		label.fontSize = 28;
		label.color = Color.white;
		label.font = Resources.Load<Font>(COMMON_FONT);
		label.alignment = TextAnchor.MiddleCenter;
		transform = label.GetComponent<RectTransform>();
		transform.offsetMax = new Vector2 (200, 80);
		transform.offsetMin = new Vector2 (-200, -80);
		freeGemButtonLabel.transform.localPosition = new Vector3(35, 22, 0);
		freeGemButtonLabel.transform.SetParent(shopFreeGemButton.transform, false);
		// shopFreeGem
		GameObject shopFreeGemLabel = new GameObject("shopFreeGem");
		image = shopFreeGemLabel.AddComponent<Image>();
		image.sprite = Resources.Load<Sprite>("Images/UI/status_item");
		image.SetNativeSize();
		shopFreeGemLabel.transform.localPosition = new Vector3(5, -22, 0);
		shopFreeGemLabel.transform.SetParent(shopFreeGemButton.transform, false);
		shopFreeGemLabel.transform.localScale = Vector3.one * 0.7f;
		// shopFreeGemLabel
		GameObject freeGemLabel = new GameObject("shopFreeGemLabel");
		label = freeGemLabel.AddComponent<Text>();
		label.text = "50";
		label.fontSize = 25;
		label.color = Color.red;
		label.font = Resources.Load<Font>(COMMON_FONT);
		label.alignment = TextAnchor.MiddleCenter;
		transform = label.GetComponent<RectTransform>();
		transform.offsetMax = new Vector2 (100, 50);
		transform.offsetMin = new Vector2 (-100, -50);
		freeGemLabel.transform.localPosition = new Vector3(65, -22, 0);
		freeGemLabel.transform.SetParent(shopFreeGemButton.transform, false);
	}
	
	/// <summary>
	/// The view must be activated first, because GameObject.Find below only finds active objects.
	/// Prices are re-read each time the shop opens, since products may have loaded after
	/// initShopView ran.
	/// </summary>
	private void showShopView() {
		shopView.SetActive(true);

        // IAP items
        for (int i = 0; i < 5; i++)
        {
            // prices
            var productId = PREFIX + "gems" + (i + 1);
            Product product = gameObject.GetComponent<IAPManager>().LoadProduct(productId);
            if (product != null) {
                PRICE_GEMS[i] = product.metadata.localizedPriceString;
            }
            GameObject shopItemPriceLabel = GameObject.Find("shopItemPriceLabel:" + i);
            shopItemPriceLabel.GetComponent<Text>().text = PRICE_GEMS[i];
        }
        SecurityPlayerPrefs.SetString("PriceGems", string.Join("|", PRICE_GEMS));
    }

	private void closeShopView() {
		shopView.SetActive(false);
	}

    /// <summary>
    /// Public entry for a completed purchase. The number after the prefix and "gems" selects the
    /// pack: "gems3" gives AMOUNT_GEMS[2] = 1200 gems, which are added and saved through setGem.
    /// Ids that do not contain that text are ignored.
    /// </summary>
    public void ResultBuyItem(string strItemId) {
        if (strItemId.Contains(PREFIX + "gems")) {
            Debug.Log("IAP success:" + strItemId);
            int gemId = int.Parse(strItemId.Remove(0, (PREFIX + "gems").Length));
            int gemAmount = AMOUNT_GEMS[gemId - 1];
            gem += gemAmount;
            setGem();
        }
        else {
            
        }
    }
	
	/// <summary>
	/// Creates rows 0 to 14 with five tiles each. This runs outside play, so addNewFloor builds
	/// plain tiles with no holes, blocks or gems.
	/// </summary>
	private void initFloors () {
		for (int i = 0; i < 15; i ++) {
			for (int j = 0; j < 5; j ++) {
				addNewFloor(i, j);
			}
		}
	}
	
	/// <summary>
	/// Creates the tile at row i and column j. While a run is playing, it may turn the tile into a
	/// hole or add a block on even rows, or add a gem on odd rows. Every object is named with its
	/// row and column so later code can find or delete it with GameObject.Find.
	/// </summary>
	private void addNewFloor (int i, int j) {
		GameObject floor = GameObject.CreatePrimitive(PrimitiveType.Cube);
		floor.name = "Floor:" + i + ":" + j;
		MeshRenderer meshRenderer = floor.GetComponent<MeshRenderer>();
		meshRenderer.material = new Material(Shader.Find("Glossy"));
		meshRenderer.material.color = GameData.getFloorColor(themeID);
		// Columns 0 to 4 sit at x = -200, -100, 0, 100 and 200, and rows are 100 apart along z. A
		// height of 20 centred at y = -10 puts the tile's top at y = 0.
		floor.transform.localPosition = new Vector3(-(2 - j) * 100, -10, i * 100);
		floor.transform.localScale = new Vector3(100, 20, 100);
		floor.transform.Rotate(new Vector3(0.0f, 0.0f, 0.0f));
		floor.AddComponent<Block>();
		floorList.Add(floor);

		if (isGamePlaying) {
			if (i % 2 == 0) {
				// One even-row tile in 15 becomes a hole by being scaled to zero. startMoreGame
				// later recognises holes by an x scale of 1 or less.
				if (Random.Range(0, 15) == 0) {
					floor.transform.localScale = new Vector3(0, 0, 0);
				}
				
				else if (currentFloorPattern >= 5 || Random.Range(0, 10) == 0) {
					// Pattern 5 puts a block on every remaining even-row tile. Otherwise one tile
					// in ten gets a block.
					int depth = 1;
					// The depth range widens with run time and the result is clamped to 1..100. At
					// 25 seconds, Range(-5, 30) draws -5 to 29, so the six draws at or below zero
					// all become 1. Past 50 seconds, any draw above 100 becomes 100.
					if (gameTime < 10) {
						depth = Random.Range(0, 5);
					}
					else if (gameTime < 20) {
						depth = Random.Range(-1, 10);
					}
					else if (gameTime < 30) {
						depth = Random.Range(-5, 30);
					}
					else if (gameTime < 40) {
						depth = Random.Range(-10, 50);
					}
					else if (gameTime < 50) {
						depth = Random.Range(-20, 100);
					}
					else {
						depth = Random.Range(-25, 120);
					}
					if (depth < 1) {
						depth = 1;
					}
					if (depth > 100) {
						depth = 100;
					}

					GameObject block = GameObject.CreatePrimitive(PrimitiveType.Cube);
					block.name = "Block:" + i + ":" + j;
					meshRenderer = block.GetComponent<MeshRenderer>();
					meshRenderer.material = new Material(Shader.Find("Glossy"));
					meshRenderer.material.color = GameData.getBlockColor(themeID);
					block.transform.localPosition = new Vector3(-(2 - j) * 100, 30, i * 100);
					block.transform.localScale = new Vector3(98, 60, 98);
					block.transform.Rotate(new Vector3(0.0f, 0.0f, 0.0f));
					// As a trigger, the block does not physically stop balls; contact is detected
					// through its trigger volume instead.
					block.GetComponent<BoxCollider>().isTrigger = true;
					blockList.Add(block);
					
					GameObject blockLabel = new GameObject("BlockLabel:" + i + ":" + j);
					Text label = blockLabel.AddComponent<Text> ();
					label.text = "" + depth;
					// Smaller fonts for longer numbers keep 1-, 2- and 3-digit depths inside the
					// block's face.
					if (depth < 10) {
						label.fontSize = 60;
					} else if (depth < 100) {
						label.fontSize = 50;
					} else {
						label.fontSize = 40;
					}
					label.color = Color.white;
					label.font = Resources.Load<Font> (COMMON_FONT_3D);
					label.alignment = TextAnchor.MiddleCenter;
					RectTransform transform = label.GetComponent<RectTransform>();
					transform.offsetMax = new Vector2 (200, 100);
					transform.offsetMin = new Vector2 (-200, -100);
					blockLabel.transform.SetParent(blockView.transform);
					// The block's x and z become the flat canvas's local x and y, which puts the
					// number over the block.
					blockLabel.transform.localPosition = new Vector3(block.transform.localPosition.x, block.transform.localPosition.z, 0);
					blockLabel.transform.Rotate(new Vector3(90.0f, 0.0f, 0.0f));
					
					// The fields x and z receive the row index i and the column j respectively.
					// depth is the number shown on the label.
					Block blockData = block.AddComponent<Block>();
					blockData.label = blockLabel;
					blockData.depth = depth;
					blockData.x = i;
					blockData.z = j;
				}
				
			}
			// gems
			else {
				// One odd-row tile in ten gets a gem, and a roll of 0 to 99 picks its kind with
				// chances of 70, 25, 4 and 1 percent. The tag string holds its value of 1, 2, 3 or
				// 5. That value is the label text and, on pickup in FixedUpdate, the number of
				// gems and of new balls gained.
				if (Random.Range(0, 10) == 0) {
					GameObject gem;
					int gemType = Random.Range(0, 100);
					if (gemType < 70) {
                        gem = Instantiate(Resources.Load<GameObject>("Gems/Prefabs/Octa-02-Pink-Specular"), floor.transform.localPosition + new Vector3(0, 60, 0), Quaternion.identity);
						gem.tag = "1";
					}
					else if (gemType < 95) {
                        gem = Instantiate(Resources.Load<GameObject>("Gems/Prefabs/Radiant-Green-Specular"), floor.transform.localPosition + new Vector3(0, 60, 0), Quaternion.identity);
						gem.tag = "2";
					}
					else if (gemType < 99) {
                        gem = Instantiate(Resources.Load<GameObject>("Gems/Prefabs/Icosa-Blue-Specular"), floor.transform.localPosition + new Vector3(0, 60, 0), Quaternion.identity);
						gem.tag = "3";
					}
					else {
                        gem = Instantiate(Resources.Load<GameObject>("Gems/Prefabs/Diamond-Cyan-Reflective"), floor.transform.localPosition + new Vector3(0, 60, 0), Quaternion.identity);
						gem.tag = "5";
					}
					gem.name = "Gem:" + i + ":" + j;
					// A scale of exactly 40 marks an uncollected gem. FixedUpdate spins only gems
					// at scale 40 and shrinks any other gem until it is removed.
					gem.transform.localScale = new Vector3(40, 40, 40);
					gemList.Add(gem);
					
					GameObject gemLabel = new GameObject("GemLabel:" + i + ":" + j);
					Text label = gemLabel.AddComponent<Text> ();
					Outline outline = gemLabel.AddComponent<Outline> ();
					label.text = gem.tag;
					label.fontSize = 30;
					label.color = Color.white;
					label.font = Resources.Load<Font> (COMMON_FONT_3D);
					label.alignment = TextAnchor.MiddleCenter;
					RectTransform transform = label.GetComponent<RectTransform>();
					transform.offsetMax = new Vector2 (200, 100);
					transform.offsetMin = new Vector2 (-200, -100);
					gemLabel.transform.SetParent(gemView.transform);
					gemLabel.transform.localPosition = new Vector3(gem.transform.localPosition.x, gem.transform.localPosition.z, 0);
					gemLabel.transform.Rotate(new Vector3(90.0f, 0.0f, 0.0f));
				}
			}
		}
	}

	/// <summary>
	/// Builds the starting chain of five balls, lined up backwards from the default z of 500.
	/// </summary>
	private void initBalls () {
		for (int i = 0; i < 5; i ++) {
			addNewBall();
		}
	}
	
	/// <summary>
	/// Spawns one ball of the selected type. The scale makes the world radius 8 times the square
	/// root of the prefab's collider radius: a collider radius of 1 gives scale 8 and radius 8, and
	/// 0.25 gives scale 16 and radius 4. The ball rests one radius above the tiles and index
	/// diameters behind zPosition, so with radius 8, index 2 starts 32 units back.
	/// </summary>
	private void addNewBall (float zPosition = 500) {
		int index = ballList.Count;
        GameObject ball = Instantiate(Resources.Load<GameObject>("Balls/Prefabs/"+GameData.getBallPrefabName(ballType)), Vector3.zero, Quaternion.identity);
		ball.name = "Ball:" + index;
		SphereCollider sphereCollider = ball.AddComponent<SphereCollider>();
		ballScale = 8 / Mathf.Sqrt(sphereCollider.radius);
		ballRadius = sphereCollider.radius * ballScale;
		ball.transform.localScale = Vector3.one * ballScale;
		ball.transform.localPosition = new Vector3(0, ballRadius, zPosition - 2 * ballRadius * index);
		ball.transform.Rotate(new Vector3(Random.Range(0.0f, 360.0f), Random.Range(0.0f, 360.0f), Random.Range(0.0f, 360.0f)));

		// The Ball component gets its list position, its radius, and the current ballPower as
		// weight. removeBall keeps index in step with the list.
		Ball ballScript = ball.AddComponent<Ball>();
		ballScript.index = index;
		ballScript.radius = ballRadius;
		ballScript.weight = ballPower;
		ballList.Add(ball);
		
		ballCountLabel.GetComponent<Text>().text = "" + ballList.Count;

		// The Rigidbody is added last with a forward speed of 500. FixedUpdate resets the speed
		// every step anyway.
		Rigidbody rigidbody = ball.AddComponent<Rigidbody>();
		rigidbody.velocity = new Vector3(0, 0, 500);
		rigidbody.angularDrag = 0;
		rigidbody.drag = 1;
	}
	
	/// <summary>
	/// A tap starts a run only from the demo and only with an unlocked ball. Otherwise the tap is
	/// ignored.
	/// </summary>
	private void onTapMain() {
		if (isDemoPlaying && ((BallData)GameData.ballDataList[ballType]).isActive) {
			startNewGame();
		}
		else {
		}
	}
	
	/// <summary>
	/// Switches from demo to play without rebuilding the world. The demo balls keep rolling while
	/// the camera glides into the chase position over the first second.
	/// </summary>
	private void startNewGame() {
		isDemoPlaying = false;
		isGameStarting = true;
		isGamePlaying = true;
		isGameEnding = false;
		isUseOneMoreLife = false;
		isNewBest = false;
		
		scoreLabel.SetActive(true);
		scoreLabel.transform.localPosition = new Vector3(W_WIDTH / 2 - 120, W_HEIGHT / 2 - 40, 0);
		bestLabel.transform.localPosition = new Vector3(W_WIDTH / 2 - 120, W_HEIGHT / 2 - 90, 0);

		mainView.SetActive(false);
		gameView.SetActive(true);
		resultView.SetActive(false);
		ballCountLabel.SetActive(true);

		bgmSource.clip = bgmPlaySound;
		if (isSound) {
			bgmSource.Play();
		}

		// Counted at the start of a run, so the interstitial and review checks in onTapResult see
		// a count that includes the run just ended. The chosen ball is saved here too.
		playCount ++;
		SecurityPlayerPrefs.SetInt("playCount", playCount);
		SecurityPlayerPrefs.SetInt("ballType", ballType);
	}
	
	/// <summary>
	/// Continues a lost run after a rewarded video. All balls are dropped, then rows from three
	/// behind to four ahead of currentFloorIndex are cleared: holes are refilled and blocks, gems
	/// and their labels are removed. Play then resumes with five fresh balls lined up from the
	/// camera's z. Score and gameTime carry on.
	/// </summary>
	private void startMoreGame() {
		isUseOneMoreLife = true;
		
		while (ballList.Count > 0) {
			GameObject ball = (GameObject)ballList[0];
			ballList.Remove(ball);
			Destroy(ball);
		}
		for (int i = currentFloorIndex - 3; i < currentFloorIndex + 5; i ++) {
			for (int j = 0; j < 5; j ++) {
				GameObject floor = GameObject.Find("Floor:" + i + ":" + j);
				// Holes were scaled to zero in addNewFloor, so an x scale of 1 or less identifies
				// them.
				if (floor.transform.localScale.x <= 1) {
					floor.transform.localScale = new Vector3(100, 20, 100);
				}
				else {
					GameObject block = GameObject.Find("Block:" + i + ":" + j);
					blockList.Remove(block);
					Destroy(block);
					GameObject blockLabel = GameObject.Find("BlockLabel:" + i + ":" + j);
					Destroy(blockLabel);
					GameObject gem = GameObject.Find("Gem:" + i + ":" + j);
					gemList.Remove(gem);
					Destroy(gem);
					GameObject gemLabel = GameObject.Find("GemLabel:" + i + ":" + j);
					Destroy(gemLabel);
				}
			}
		}
		
		isDemoPlaying = false;
		isGameStarting = true;
		isGamePlaying = true;
		isGameEnding = false;

		mainView.SetActive(false);
		gameView.SetActive(true);
		resultView.SetActive(false);
		
		for (int i = 0; i < 5; i ++) {
			addNewBall(Camera.main.transform.localPosition.z);
		}
	}
	
	/// <summary>
	/// Stops play and shows the result overlay over the scene. FixedUpdate returns early while
	/// neither demo nor play is running, so only the result animations keep stepping.
	/// </summary>
	private void endGame() {
		isGamePlaying = false;
		isGameEnding = true;

		playSound(gameOverSound);

		refreshResultView();

		mainView.SetActive(false);
		gameView.SetActive(true);
		resultView.SetActive(true);
	}

	/// <summary>
	/// Returns to the title screen. It destroys every spawned object, resets counters and flags,
	/// and rebuilds 15 rows and five balls in demo mode with a new theme.
	/// </summary>
	private void onTapResult() {
		for (int i = 0; i < floorList.Count; i ++) {
			Destroy((GameObject)floorList[i]);
		}
		for (int i = 0; i < ballList.Count; i ++) {
			Destroy((GameObject)ballList[i]);
		}
		for (int i = 0; i < blockList.Count; i ++) {
			Destroy((GameObject)blockList[i]);
		}
		for (int i = 0; i < gemList.Count; i ++) {
			Destroy((GameObject)gemList[i]);
		}
		for (int i = 0; i < particleList.Count; i ++) {
			Destroy((GameObject)particleList[i]);
		}
		// Destroy is deferred to the end of the frame, so childCount does not drop while this loop
		// runs and every label under the canvas is reached.
		for (int i = 0; i < blockView.transform.childCount; i ++) {
			Destroy(blockView.transform.GetChild(i).gameObject);
		}
		for (int i = 0; i < gemView.transform.childCount; i ++) {
			Destroy(gemView.transform.GetChild(i).gameObject);
		}

		floorList = new ArrayList();
		ballList = new ArrayList();
		blockList = new ArrayList();
		gemList = new ArrayList();
		particleList = new ArrayList();
		
		// camera
		Camera.main.transform.localPosition = new Vector3(0, 100, 0);
		Camera.main.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
		
		// init
		demoMode = Random.Range(0, 3);
		demoTime = 0;
		// gameTime resets only here, not in startNewGame or startMoreGame, so a continued run
		// keeps its difficulty.
		gameTime = 0;
		startTime = 0;
		endTime = 0;
		score = 0;
		setScore();
		currentFloorX = 0;
		currentFloorZ = 0;
		currentFloorIndex = 0;
		currentFloorPattern = 0;
		themeID = Random.Range(0, 9);
		
		isDemoPlaying = true;
		isGameStarting = false;
		isGamePlaying = false;
		isGameEnding = false;

		scoreLabel.transform.localPosition = new Vector3(W_WIDTH / 2 - 120, W_HEIGHT / 2 - 90, 0);
		bestLabel.transform.localPosition = new Vector3(W_WIDTH / 2 - 120, W_HEIGHT / 2 - 40, 0);
		scoreLabel.SetActive(false);
		mainView.SetActive(true);
		gameView.SetActive(true);
		resultView.SetActive(false);
		ballCountLabel.SetActive(false);
		
		bgmSource.clip = bgmMainSound;
		if (isSound) {
			bgmSource.Play();
		}

		// Rebuilt while isGamePlaying is false, so the new demo track has plain tiles only.
		initFloors();
		initBalls();

		// admob
		if (!isNoAD && (playCount + 1) % 3 == 0) {
            // An interstitial shows when playCount + 1 is a multiple of 3, that is after runs 2,
            // 5, 8 and so on, unless ads were removed. The next interstitial is requested straight
            // away.
            GoogleMobileAdsScript googleAds = gameObject.GetComponent<GoogleMobileAdsScript> ();
			googleAds.ShowInterstitial ();
			googleAds.RequestInterstitial();
		}

		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			// On iPhone, the review prompt appears when (playCount + 1) % 21 == 11, that is after
			// runs 10, 31, 52 and so on, until the player agrees once.
			if (!isReview && (playCount + 1) % 21 == 11) {
				_ShowConfirmView("Review", "Please review BALLS 3D! Your review encourage us to make BALLS 3D better. Write a review now?\n⭐️⭐️⭐️⭐️⭐️", "Later", "Review");
			}
		}
	}

	/// <summary>
	/// Handles the answer from the native confirm dialog. Only "Review" is acted on: it is
	/// remembered, which stops the prompt in onTapResult, and the store page opens.
	/// </summary>
	private void ResultConfirmView(string strResult) {
		if (strResult.Equals("Review")) {
			isReview = true;
			SecurityPlayerPrefs.SetString("isReview", isReview.ToString());
			onReview();
		}
	}

	/// <summary>
	/// Removes the lead ball and renumbers the rest so each Ball.index again equals its list
	/// position. The next ball becomes the lead, which FixedUpdate drives and touch steers. The
	/// list must not be empty.
	/// </summary>
	private void removeBall() {
		GameObject ball = (GameObject)ballList[0];
		ballList.Remove(ball);
		Destroy(ball);
		
		for (int i = 0; i < ballList.Count; i ++) {
			GameObject ballObj = (GameObject)ballList[i];
			Ball ballScript = ballObj.GetComponent<Ball>();
			ballScript.index = i;
		}
		ballCountLabel.GetComponent<Text>().text = "" + ballList.Count;
	}
	
	/// <summary>
	/// A positive scorePlus adds to the score only during play and may raise the best, which is
	/// saved at once. Every call costs one ball, and the run ends when the last ball is gone.
	/// </summary>
	void OnBallTriggerEnter(int scorePlus) {
		if (isGamePlaying) {
			if (scorePlus > 0) {
				score += scorePlus;
				setScore();
				if (score > best) {
					// new best
					isNewBest = true;
					best = score;
					setBest();
				}
			}
		}
		removeBall();
		
		playSound(clashSound);

		if (ballList.Count == 0) {
			endGame();
		}
	}
	
	/// <summary>
	/// Steps the game at the physics rate. Inside FixedUpdate, Time.deltaTime returns the fixed
	/// timestep, so the phase timers advance by that step.
	/// </summary>
	void FixedUpdate() {
		float deltaTime = Time.deltaTime;

		if (isDemoPlaying) {
			demoTime += deltaTime;
		}
		if (isGamePlaying) {
			gameTime += deltaTime;
		}
		if (isGameStarting) {
			startTime += deltaTime;
		}
		if (isGameEnding) {
			endTime += deltaTime;
		}
		
		if (isGameEnding) {
			// Blink timing. The first test flips when endTime crosses 0.75, 1.75, 2.75 seconds and
			// so on, and fades the text out. The second flips at each whole second and fades it
			// back in. For example, from 0.74 to 0.76, floor(3.96) / 4 = 0 becomes floor(4.04) / 4
			// = 1.
			if (Mathf.FloorToInt((endTime - deltaTime) * 4 + 1) / 4 != Mathf.FloorToInt(endTime * 4 + 1) / 4) {
				resultTapLabel.GetComponent<Text>().CrossFadeColor(Color.clear, 0.25f, false, true);
			}
			if (Mathf.FloorToInt((endTime - deltaTime) * 4) / 4 != Mathf.FloorToInt(endTime * 4) / 4) {
				resultTapLabel.GetComponent<Text>().CrossFadeColor(Color.white, 0.25f, false, true);
			}

			// The button's scale swings between 0.8 and 1.2 once a second. The count reads 5 -
			// floor(endTime), going from 5 to 0, and after 5.3 seconds the button hides and the
			// continue offer is gone.
			oneMoreLifeButton.transform.localScale = Vector3.one * (Mathf.Sin(endTime * Mathf.PI * 2) + 5) / 5;
			if (endTime < 5.3f) {
				int count = 5 - Mathf.FloorToInt(endTime);
				oneMoreLifeButtonCountLabel.GetComponent<Text>().text = "" + count;
				// green is 1 - (sin + 1), which runs from 1 down to -1 within each second, so the
				// count pulses between white and red.
				float green = 1.0f - (Mathf.Sin(endTime * Mathf.PI * 2) + 1.0f) / 1.0f;
				oneMoreLifeButtonCountLabel.GetComponent<Text>().color = new Color(1, green, green, 1);
			}
			else {
				oneMoreLifeButton.SetActive(false);
			}
		}

		// On the result screen neither flag is set, so world updates stop here while the overlay
		// above keeps animating.
		if (!isGamePlaying && !isDemoPlaying) {
			return;
		}
		
		// gems
		for (int i = 0; i < gemList.Count; i ++) {
			// Gems are handled in three states by scale. Exactly 40 is an untouched gem: it spins,
			// and is dropped once it is over 5000 units from the camera. Any other scale is a
			// collected gem shrinking by 10 percent a step; from 36 it goes below 0.1 after 56
			// steps and is removed. The i-- keeps the loop on the element that moved into the
			// freed slot.
			GameObject gem = (GameObject) gemList[i];
			float scale = gem.transform.localScale.x;
			if (scale == 40) {
				gem.transform.Rotate(0.0f, deltaTime * 100, 0f);
				if (Vector3.Distance(gem.transform.localPosition, Camera.main.transform.localPosition) > 5000) {
					gemList.Remove(gem);
					gem.name = "Trash";
					Destroy(gem);
					i --;
				}
				else {
					
				}
			}
			else if (scale < 0.1f) {
				gemList.Remove(gem);
				gem.name = "Trash";
				Destroy(gem);
				i --;
			}
			else {
				scale *= 0.9f;
				gem.transform.localScale = new Vector3(scale, scale, scale);
			}
		}
		
		// particles
		for (int i = 0; i < particleList.Count; i ++) {
			GameObject particle = (GameObject) particleList[i];
			// Particles are removed only by distance, with the same i-- step after each removal.
			if (Vector3.Distance(particle.transform.localPosition, Camera.main.transform.localPosition) > 5000) {
				particleList.Remove(particle);
				particle.name = "Trash";
				Destroy(particle);
				i --;
			}
			else {
				
			}
		}

		// balls
		GameObject ball = (GameObject)ballList[0];
		// The lead ball is held at a forward speed of 500 every step. ballList must not be empty
		// here; once the last ball is lost, the run ends and later steps return above.
		Rigidbody rigidbody = ball.GetComponent<Rigidbody>();
		rigidbody.velocity = new Vector3(0, 0, 500);
		
		// The big count label rides 30 units ahead of the lead ball on the flat canvas.
		ballCountLabel.transform.localPosition = new Vector3(ball.transform.localPosition.x, ball.transform.localPosition.z + 30, 0);

		if (isDemoPlaying) {
			// In demo mode the overhead camera only follows the lead ball along z.
			Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, ball.transform.localPosition.z);
			if (Mathf.FloorToInt((demoTime - deltaTime) * 4 + 1) / 4 != Mathf.FloorToInt(demoTime * 4 + 1) / 4) {
				tapLabel.GetComponent<Text>().CrossFadeColor(Color.clear, 0.25f, false, true);
			}
			if (Mathf.FloorToInt((demoTime - deltaTime) * 4) / 4 != Mathf.FloorToInt(demoTime * 4) / 4) {
				tapLabel.GetComponent<Text>().CrossFadeColor(Color.white, 0.25f, false, true);
			}
		}
		else if (isGameStarting) {
			// For the first second, the camera moves linearly from overhead (height 100, pitch 90
			// degrees) to the chase spot (height 700, 250 units behind, pitch 60, x at a fifth of
			// the ball's x). At startTime 0.5 it is at height 400 with pitch 75. After that
			// second, isGameStarting clears and the pitch is set to exactly 60.
			if (startTime < 1) {
				Vector3 cameraPosition0 = new Vector3(Camera.main.transform.position.x, 100, ball.transform.localPosition.z);
				Vector3 cameraPosition1 = new Vector3(ball.transform.localPosition.x / 5, 700, ball.transform.localPosition.z - 250);
				Camera.main.transform.position = cameraPosition0 * (1 - startTime) + cameraPosition1 * startTime;
				Camera.main.transform.localRotation = Quaternion.Euler(new Vector3(90 * (1 - startTime) + 60 * startTime, 0, 0));
			}
			else {
				isGameStarting = false;
				Camera.main.transform.localRotation = Quaternion.Euler(new Vector3(60, 0, 0));
			}
		}
		else if (isGamePlaying) {
			// The chase camera follows only a fifth of the ball's sideways offset, so steering
			// shows as the ball moving across the screen.
			Camera.main.transform.position = new Vector3(ball.transform.localPosition.x / 5, 700, ball.transform.localPosition.z - 250);
		}

		if (isGamePlaying) {
			// The lead ball counts as having fallen through a hole once its centre is 10 units
			// below its resting height of ballRadius.
			if (ball.transform.localPosition.y < ballRadius - 10) {
				// game ended
				endGame ();
			}
		}

		if (isDemoPlaying) {
			// Mode 0 nudges the ball 2 units right each step while demoTime * 2 rounds to 2 modulo
			// 12, and 2 units left while it rounds to 8. That is roughly t from 0.75 to 1.25 and
			// from 3.75 to 4.25 in each 6-second cycle, with the first right window starting only
			// after one second. Mode 1 drifts 1 unit a step and reverses each second; mode 2 moves
			// 2 units a step and reverses every half second.
			if (demoMode == 0) {
				if (demoTime > 1 && Mathf.RoundToInt(demoTime * 2) % 12 == 2) {
					rigidbody.position = rigidbody.position + new Vector3(2, 0, 0);
				}
				else if (Mathf.RoundToInt(demoTime * 2) % 12 == 8) {
					rigidbody.position = rigidbody.position - new Vector3(2, 0, 0);
				}
			}
			else if (demoMode == 1) {
				if (Mathf.RoundToInt(demoTime) % 2 == 0) {
					rigidbody.position = rigidbody.position + new Vector3(1, 0, 0);
				}
				else {
					rigidbody.position = rigidbody.position - new Vector3(1, 0, 0);
				}
			}
			else {
				if (Mathf.RoundToInt(demoTime * 2) % 2 == 0) {
					rigidbody.position = rigidbody.position + new Vector3(2, 0, 0);
				}
				else {
					rigidbody.position = rigidbody.position - new Vector3(2, 0, 0);
				}
			}
		}

		// change theme
		int floorZ = Mathf.RoundToInt(rigidbody.position.z / 100);
		// The lead ball's tile: row = round(z / 100) and column = round((x + 200) / 100). So x =
		// -200 maps to column 0 and x = 0 to column 2, matching the tile positions in addNewFloor.
		int floorX = Mathf.RoundToInt((rigidbody.position.x + 200) / 100);
		if (floorZ != currentFloorZ) {
			// True when floorZ + 1 is a multiple of 25, at rows 24, 49, 74 and so on. A new theme
			// is then picked that never equals the current one, and only rows created afterwards
			// use it.
			if (floorZ / 25 != (floorZ + 1) / 25) {
				int newThemeID = Random.Range(0, 9);
				if (themeID != newThemeID) {
					themeID = newThemeID;
				}
				else {
					themeID = (newThemeID + 1) % 9;
				}
			}
		}
		if (floorZ != currentFloorZ || floorX != currentFloorX) {
			currentFloorZ = floorZ;
			currentFloorX = floorX;

			// Gems are looked up only when the ball enters a new tile, by the name addNewFloor
			// gave them. Being within 50 + ballRadius of the gem's centre on the ground plane
			// counts as a pickup. The gem's scale is then cut below 40, which makes the gem loop
			// above start shrinking it.
			GameObject gemObject = GameObject.Find("Gem:" + currentFloorZ + ":" + currentFloorX);
			if (gemObject != null) {
				float distance = Mathf.Sqrt(Mathf.Pow(rigidbody.position.x - gemObject.transform.localPosition.x, 2) + Mathf.Pow(rigidbody.position.z - gemObject.transform.localPosition.z, 2));
				if (distance < 50 + ballRadius) {
					// get gem
					
					// gem animation
					float scale = gemObject.transform.localScale.x * 0.9f;
					gemObject.transform.localScale = new Vector3(scale, scale, scale);
					
					// remove gem label
					GameObject gemLabel = GameObject.Find("GemLabel:" + currentFloorZ + ":" + currentFloorX);
					Destroy(gemLabel);

					// create new ball
					int gemScore = int.Parse(gemObject.tag);
					// A gem tagged 3 adds 3 to the balance and 3 balls. The new balls spawn from z
					// = 500, and the chain step at the end of this method then pulls each one into
					// line behind the ball before it.
					gem += gemScore;
					setGem();
					playSound(goodSound);
					for (int i = 0; i < gemScore; i ++) {
						addNewBall();
					}
				}
			}
		}
		
		// new depth
		if (floorZ > currentFloorIndex) {
			// Runs when the lead reaches a row further than any before. A pattern of 5 (one draw
			// in six) fills the next generated row's even tiles with blocks. It is reduced to 1
			// whenever Random.Range(0, 50) exceeds the row index: at row 10 that happens on 39 of
			// 50 draws, and from row 49 on it never happens.
			currentFloorIndex = floorZ;
			currentFloorPattern = Random.Range(0, 6);
			if (currentFloorPattern == 5) {
				if (Random.Range(0, 50) > currentFloorIndex) {
					currentFloorPattern = 1;
				}
			}
			// Each new furthest row adds the row 10 ahead and deletes the floors, blocks and block
			// labels of the row 5 behind. Gems there are left to the distance check above.
			for (int i = 0; i < 5; i ++) {
				addNewFloor(currentFloorIndex + 10, i);
				
				GameObject oldFloor = GameObject.Find("Floor:" + (currentFloorIndex - 5) + ":" + i);
				floorList.Remove(oldFloor);
				Destroy(oldFloor);
				GameObject oldBlock = GameObject.Find("Block:" + (currentFloorIndex - 5) + ":" + i);
				blockList.Remove(oldBlock);
				Destroy(oldBlock);
				GameObject oldBlockLabel = GameObject.Find("BlockLabel:" + (currentFloorIndex - 5) + ":" + i);
				Destroy(oldBlockLabel);
			}
		}

		// Keeps each following ball one diameter behind the ball before it. Its position is first
		// pulled back by three quarters of a step's travel. It is then placed on the line from the
		// previous ball towards that point, at distance 2 * ballRadius, which equals prev + (next
		// - prev) * 2r / d. With r = 8 and d = 20, the ball ends up 16 units behind instead of 20.
		for (int i = 1; i < ballList.Count; i ++) {
			GameObject prevBall = (GameObject) ballList[i - 1];
			GameObject nextBall = (GameObject) ballList[i];
			Rigidbody prevRigidbody = prevBall.GetComponent<Rigidbody>();
			Rigidbody nextRigidbody = nextBall.GetComponent<Rigidbody>();
			nextRigidbody.velocity = new Vector3(0, 0, 500);
			Vector3 prevPosition = prevRigidbody.position;
			Vector3 nextPosition = nextRigidbody.position - deltaTime * nextRigidbody.velocity * 0.75f;
			float distance = Vector3.Distance(prevPosition, nextPosition);
			nextRigidbody.position = (prevPosition * (distance - 2 * ballRadius) + nextPosition * 2 * ballRadius) / distance;
		}
	}

	/// <summary>
	/// Merges the mouse (on desktop) and the first touch (on Android and iPhone) into one press.
	/// The first frame of a press calls onTouchBegan, later frames with a changed position call
	/// onTouchMove, and release calls onTouchEnd.
	/// </summary>
	void Update() {
		bool isMobile = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
		if (!isMobile && Input.GetMouseButton(0) || isMobile && Input.touchCount > 0) {
			Vector2 position;
			if (isMobile) {
				position = Input.GetTouch(0).position;
			}
			else {
				position = Input.mousePosition;
			}
			if (isTouch) {
				if (touchPosX != position.x || touchPosY != position.y) {
					onTouchMove(position);
				}
			}
			else {
				// onTouchBegan clears isTouch again when no run is playing. A press held from the
				// menu is therefore retried every frame and starts steering as soon as play
				// begins.
				isTouch = true;
				onTouchBegan(position);
			}
			touchPosX = position.x;
			touchPosY = position.y;
		}

		if (isTouch) {
			if (!isMobile && Input.GetMouseButtonUp(0) || isMobile && Input.touchCount == 0) {
				isTouch = false;
				onTouchEnd();
			}
		}
	}
	
	private void onTouchBegan (Vector2 touchPos) {
		isTouch = false;
		if (!isGamePlaying) {
			return;
		}
		// Positions are kept in viewport units, 0 to 1 across the screen, so steering feels the
		// same at every resolution.
		Vector2 touchPos0 = Camera.main.ScreenToViewportPoint(touchPos);
		isTouch = true;
		viewPos0 = touchPos0;
	}

	private void onTouchMove (Vector2 touchPos) {
		if (!isGamePlaying) {
			return;
		}
		Vector2 touchPos1 = Camera.main.ScreenToViewportPoint(touchPos);
		
		if (isTouch) {
			GameObject ball = (GameObject)ballList[0];
			Rigidbody rigidbody = ball.GetComponent<Rigidbody>();
			// A drag across the whole screen width moves the lead 500 units, five tile widths; a
			// tenth of the width moves it 50. Only x changes and only the lead moves, and the
			// chain step in FixedUpdate drags the other balls after it.
			rigidbody.position = rigidbody.position + new Vector3((touchPos1.x - viewPos0.x) * 500f, 0.0f, 0.0f);
			viewPos0 = touchPos1;
		}
	}

	private void onTouchEnd () {
		isTouch = false;
	}
	
	private void playSound (AudioClip clip) {
		// All effects go through this check, so muting silences effects as well as the music
		// stopped in onSound.
		if (isSound) {
			audioSource.PlayOneShot(clip, 1.0f);
		}
	}

	/// <summary>
	/// Going to the background schedules reminder notifications, given as ids and delays in
	/// seconds, plus the dated list below. Coming back cancels the two-hour reminder and may fetch
	/// the banner.
	/// </summary>
	private void OnApplicationPause (bool paused) {
		if (paused) {
			// Local Notification
			int retentionType = Random.Range(0, 3);
			// One of three messages is picked at random for the two-hour reminder. All three use
			// id 0, which the resume branch cancels.
			if (retentionType == 0) {
				Utilities.SendNotification(0, 2 * 60 * 60, PROJECT_NAME, "★Hey, wake up! ⏰It's time to make a new record!!");
			} else if (retentionType == 1) {
				Utilities.SendNotification(0, 2 * 60 * 60, PROJECT_NAME, "★You can do it! ✨Come and try again!");
			} else {
				Utilities.SendNotification(0, 2 * 60 * 60, PROJECT_NAME, "★Your play always awsome! ✨Show me again!");
			}
			Utilities.SendNotification(1, 24 * 60 * 60, PROJECT_NAME, "★Today is another lucky day to play BALLS 3D!!");
			Utilities.SendNotification(3, 3 * 24 * 60 * 60, PROJECT_NAME, "★What's your rank on the leaderboard? Check it out and rank up now!");
			Utilities.SendNotification(7, 7 * 24 * 60 * 60, PROJECT_NAME, "★Uh-oh! A BALL can't be stable a second without you. Come and keep it moving!!");
			Utilities.SendNotification(15, 1350000, PROJECT_NAME, "★New highscore always comes suddenly. Come and try again!!");
			Utilities.SendNotification(30, 30 * 24 * 60 * 60, PROJECT_NAME, "★BALLS 3D remembers your awesome play!! ⏰Time to come back!!");
			Utilities.SendNotification(60, 60 * 24 * 60 * 60, PROJECT_NAME, "★How can you suffer boring days without BALLS 3D?!?");
			Utilities.SendNotification(90, 90 * 24 * 60 * 60, PROJECT_NAME, "★BALLS 3D still know what you played last season! 😃Come back and enjoy new fun!!");
			// Each entry is "id|date|text". A date containing xxxx is placed in the current year,
			// or in the next year if that day of the year has already passed. Entries with a fixed
			// year that is already past are skipped.
			ArrayList schedules = new ArrayList();
			schedules.Add("101|xxxx-01-01|★Happy New Year! Come to BALLS 3D and enjoy new year's first play!");
			schedules.Add("102|xxxx-02-14|★Happy Valentine's Day! Time to enjoy BALLS 3D with your lover!");
			schedules.Add("103|xxxx-03-17|★It's St. Patrick's day! Let's play BALLS 3D and get lucky green highscore!");
			schedules.Add("104|xxxx-04-01|★Let's enjoy April Fool's Day with BALLS 3D and whimsy!");
			schedules.Add("105|xxxx-07-04|★Celebrate 4th of July with BALLS 3D!");
			schedules.Add("106|xxxx-10-12|★This Columbus Day's new discovery? Play BALLS 3D!!");
			schedules.Add("107|xxxx-10-31|★Way to enjoy Halloween party? Open and play BALLS 3D with your friends!");
			schedules.Add("108|xxxx-12-24|★Can you believe? Christmas day is tomorrow!");
			schedules.Add("109|xxxx-12-25|★May all your Christmases be joyful with BALLS 3D! ");
			schedules.Add("171|2017-01-28|Happy Lunar New Year with BALLS 3D");
			schedules.Add("172|2017-04-16|Happy Easter! Now open and play BALLS 3D!");
			schedules.Add("173|2017-05-14|Happy Mother's Day!! Be a winner on BALLS 3D today! ");
			schedules.Add("174|2017-06-18|Happy Father's Day!! Your dream will come true with BALLS 3D! ");
			schedules.Add("175|2017-11-23|Happy Thanksgiving! Come and play BALLS 3D!!");
            schedules.Add("181|2018-02-16|Happy Lunar New Year with BALLS 3D !");
            schedules.Add("182|2018-04-01|Happy Easter! Now open and play BALLS 3D!");
            schedules.Add("183|2018-05-13|Happy Mother's Day!! Be a winner on BALLS 3D today! ");
            schedules.Add("184|2018-06-17|Happy Father's Day!! Your dream will come true with BALLS 3D! ");
            schedules.Add("185|2018-11-22|Happy Thanksgiving! Come and play BALLS 3D!!");
			foreach(System.Object obj in schedules) {
				DateTime scheduleDateTime;
				string scheduleString = obj.ToString();
				string[] scheduleArray = scheduleString.Split('|');
				if (scheduleArray.Length != 3) {
					continue;
				}
				string scheduleTitle = scheduleArray[2];
				int scheduleId = int.Parse(scheduleArray[0]);
				if (scheduleArray[1].Contains("xxxx")) {
					string scheduleYear = DateTime.Now.Year.ToString();
					// A random hour from 12 to 20 is added to midnight of the date; the integer
					// maximum of 21 is excluded.
					scheduleDateTime = DateTime.Parse(scheduleArray[1].Replace("xxxx", scheduleYear)).AddHours(UnityEngine.Random.Range(12, 21));
					if (scheduleDateTime.DayOfYear < DateTime.Now.DayOfYear) {
						scheduleDateTime = scheduleDateTime.AddYears(1);
					}
				}
				else {
					scheduleDateTime = DateTime.Parse(scheduleArray[1]).AddHours(UnityEngine.Random.Range(12, 21));
					if (scheduleDateTime < DateTime.Now) {
						continue;
					}
				}
				// The delay is the number of seconds from DateTime.UtcNow to the chosen moment.
				Utilities.SendNotification(scheduleId, (long) (scheduleDateTime - DateTime.UtcNow).TotalSeconds, PROJECT_NAME, scheduleTitle);
			}

		} else {
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				Social.localUser.Authenticate(HandleAuthenticated); // Login check on iOS
			}
			Utilities.CancelNotification(0);
			
			// On the first resume with no stored time, the current time is stored, so the banner
			// waits. After that, the banner is fetched once more than 4 hours have passed since
			// the stored time, which showBanner resets whenever a banner appears.
			string bannerTime = SecurityPlayerPrefs.GetString("bannerTime", string.Empty);
			if (bannerTime.CompareTo(string.Empty) == 0) {
				bannerTime = DateTime.UtcNow.ToString();
				SecurityPlayerPrefs.SetString("bannerTime", bannerTime);
			}
			if (DateTime.Parse(bannerTime).AddHours(4).CompareTo(DateTime.UtcNow) < 0) {
				StartCoroutine(wwwBannerInfo());
			}
		}
	}

	private void HandleAuthenticated(bool success) {
		Debug.Log ("HandleAuthenticated: " + success);
	}
	
	private void ResetAppBadgeIcon() {
	}

	/// <summary>
	/// Maps the device language to the short code sent with the banner request; any language not
	/// listed falls back to "en". Chinese and ChineseSimplified both map to "zh", and
	/// ChineseTraditional maps to "tw".
	/// </summary>
	private string Language() {
		SystemLanguage lang = Application.systemLanguage;
		if (lang == SystemLanguage.Chinese || lang == SystemLanguage.ChineseSimplified) {
			return "zh";
		} else if (lang == SystemLanguage.Korean) {
			return "ko";
		} else if (lang == SystemLanguage.Japanese) {
			return "ja";
		} else if (lang == SystemLanguage.ChineseTraditional) {
			return "tw";
		} else if (lang == SystemLanguage.Vietnamese) {
			return "vi";
		} else if (lang == SystemLanguage.Thai) {
			return "th";
		} else if (lang == SystemLanguage.Indonesian) {
			return "id";
		} else if (lang == SystemLanguage.Arabic) {
			return "ar";
		} else if (lang == SystemLanguage.French) {
			return "fr";
		} else if (lang == SystemLanguage.German) {
			return "de";
		} else if (lang == SystemLanguage.Portuguese) {
			return "pt";
		} else if (lang == SystemLanguage.Russian) {
			return "ru";
		} else if (lang == SystemLanguage.Spanish) {
			return "es";
		} else if (lang == SystemLanguage.Italian) {
			return "it";
		} else if (lang == SystemLanguage.Turkish) {
			return "tr";
		} else {
			return "en";
		}
	}
	
	/// <summary>
	/// Fetches a one-line reply expected in the form "image url|link". If there are at least two
	/// fields and the url is not empty, the link is kept for onBannerClick. The image is loaded
	/// from the temporary cache when a file with the same name exists, and otherwise downloaded by
	/// wwwBannerImage.
	/// </summary>
	IEnumerator wwwBannerInfo() {
		string BANNER_INFO_URL_IOS = "https://cross.banner-host.example/cross/?platform=ios&lang=" + Language() + "&title=balls3d";
		string BANNER_INFO_URL_ANDROID = "https://cross.banner-host.example/cross/?platform=android&lang=" + Language() + "&title=balls3d";
		WWW www = new WWW(Application.platform == RuntimePlatform.IPhonePlayer ? BANNER_INFO_URL_IOS : BANNER_INFO_URL_ANDROID);
		yield return www;
		string bannerInfo = www.text;
		string[] bannerInfoArray = bannerInfo.Split('|');
		if (bannerInfoArray.Length >= 2 && bannerInfoArray[0].Length > 0) {
			string imageUrl = bannerInfoArray[0];
			bannerLink = bannerInfoArray[1];
			
			string[] urlArray = imageUrl.Split('/');
			// The cache key is only the last path segment of the url, so two urls ending in the
			// same file name share one cached image.
			string fileName = urlArray[urlArray.Length - 1];
			string filePath = Application.temporaryCachePath + "/" + fileName;
			if (File.Exists(filePath)) {
				Debug.Log("filePath: " + filePath);
				byte[] bytes = File.ReadAllBytes(filePath);
				Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
				texture.LoadImage(bytes);
				showBanner(texture);
			} else {
				StartCoroutine(wwwBannerImage(imageUrl));
			}
		}
	}
	
	/// <summary>
	/// Downloads the image, saves it to the cache under its file name, and shows it. The last three
	/// characters choose the format: "png" is re-encoded as PNG, and anything else, including
	/// ".jpeg", as JPG.
	/// </summary>
	IEnumerator wwwBannerImage(string imageUrl) {
		WWW www = new WWW(imageUrl);
		yield return www;
		
		Texture2D texture = www.texture;
		
		string[] urlArray = imageUrl.Split('/');
		string fileName = urlArray[urlArray.Length - 1];
		string suffix = fileName.Substring(fileName.Length - 3).ToLower();
		string filePath = Application.temporaryCachePath + "/" + fileName;
		byte[] bytes = suffix.Equals("png") ? texture.EncodeToPNG() : texture.EncodeToJPG();
		File.WriteAllBytes(filePath, bytes);
		
		showBanner(texture);
	}
	
	/// <summary>
	/// Overlays a dim backdrop and the banner on bannerView, both named so closeBanner can find
	/// them. It also records the time that the 4-hour check in OnApplicationPause reads.
	/// </summary>
	void showBanner(Texture2D texture) {
		isBanner = true;
		
		// black screen
		GameObject blackScreen = new GameObject("BlackScreen");
		Image blackScreenImage = blackScreen.AddComponent<Image>();
		blackScreenImage.color = new Color (0, 0, 0, 0.3f);
		RectTransform blackScreenTransform = blackScreen.GetComponent<RectTransform>();
		blackScreenTransform.offsetMin = new Vector2 (-W_WIDTH / 2, -W_HEIGHT / 2);
		blackScreenTransform.offsetMax = new Vector2 (W_WIDTH / 2, W_HEIGHT / 2);
		blackScreen.transform.localPosition = new Vector3(0, 0, 0);
		blackScreen.transform.SetParent(bannerView.transform, false);
		
		// banner
		GameObject banner = new GameObject("Banner");
		Button bannerButton = banner.AddComponent<Button>();
		Image bannerImage = banner.AddComponent<Image>();
		bannerImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector3(0.5f, 0.5f));
		bannerImage.SetNativeSize();
		bannerButton.image = bannerImage;
		banner.transform.localPosition = new Vector3(0, 0, 0);
		banner.transform.SetParent(bannerView.transform, false);
	
		bannerButton.onClick.AddListener (onBannerClick);

		// scale
		if (texture.width * 1.1f > W_WIDTH || texture.height * 1.1f > W_HEIGHT) {
			// Shrinks oversized images so they fit with a 10 percent margin. An 800 by 1200 image
			// on a 640 by 1136 layout gives max(1.375, 1.162) = 1.375, so the scale is 0.727.
			// Smaller images keep their native size.
			float scale = 1 / Mathf.Max(texture.width * 1.1f / W_WIDTH, texture.height * 1.1f / W_HEIGHT);
			banner.transform.localScale = new Vector3(scale, scale, 1);
		}
		
		// close button
		GameObject bannerCloseButton = new GameObject("BannerClose");
		Button bannerCloseButtonButton = bannerCloseButton.AddComponent<Button>();
		Image imageCloseButton = bannerCloseButton.AddComponent<Image>();
		imageCloseButton.sprite = Resources.Load<Sprite>("Images/Main/bt_close2");
		imageCloseButton.SetNativeSize();
		bannerCloseButtonButton.image = imageCloseButton;
		
		// The close button goes 10 units inside the image's top-right corner in the banner's local
		// space, so it scales along with the banner.
		bannerCloseButton.transform.localPosition = new Vector3(texture.width / 2 - 10, texture.height / 2 - 10, 0);
		bannerCloseButton.transform.SetParent(banner.transform, false);
		bannerCloseButtonButton.onClick.AddListener (closeBanner);
		
		// close time
		SecurityPlayerPrefs.SetString("bannerTime", DateTime.UtcNow.ToString());
	}
	
	/// <summary>
	/// Both objects are found by name. The close button is a child of Banner and is destroyed with
	/// it.
	/// </summary>
	void closeBanner() {
		GameObject blackScreen = GameObject.Find("BlackScreen");
		Destroy(blackScreen);
		GameObject banner = GameObject.Find("Banner");
		Destroy(banner);
		isBanner = false;
	}
	
	/// <summary>
	/// Opens the link from the last banner reply, then removes the banner the same way the close
	/// button does.
	/// </summary>
	void onBannerClick() {
		Application.OpenURL(bannerLink);
		closeBanner();
	}
}
