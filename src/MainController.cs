/*
 * Runs the game's flow from one component, which others reach through the static Instance that
 * Awake sets. Start waits a frame, loads the saves, checks the checksum, loads campaigns, views
 * and managers, subscribes to flight events and opens the code screen or the start menu.
 * Navigation hides currentView and shows the next view. onAircraftSelected builds a Trip and its
 * coins, Update links pooled objects to coins near the plane, and onTripComplete or onStopFlight
 * frees them. Coroutines exchange scores, leaderboards, catalogues, campaigns, accounts and codes
 * with the server, while persistent state lives in GameControl.control and SaveController.instance
 * and is saved after changes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using SimpleJSON;

/// <summary>
/// The hub every screen reaches through MainController.Instance: it starts the game, moves between the views,
/// flies the trips, keeps the score and talks to the game server.
/// </summary>
public class MainController : MonoBehaviour
{
	public static MainController Instance;

	public AudioManager audioManager;
	public QuestionsManager questionsManager;
	public MapManager mapManager;
	public HangarManager hangarManager;
	public PlaneController airplaneController;
	public GameObject mainCameraObject;
	public UniWebView webView;

	public StartView startView;
	public MapView mapView;
	public HangarView hangarView;
	public TripView tripView;
	public QuestionView questionView;
	public BadgesView badgesView;
	public ExtrasView extrasView;
	public CampaignView campaignView;
	public LeaderboardView leaderboardView;
	public ParticipateView participateView;
	public CodeView codeView;
	public UpdateView updateView;
	public BrowserView browserView;
	public CommonView commonView;
	public FadeView fadeView;

	// The game server: the normal address or the test one.
	public bool USE_TEST_SERVER;
	public string serverUrl;
	public string testServerUrl;

	/// <summary>
	/// Navigation hides whatever view this names, so it must be the view on screen when a button
	/// handler runs.
	/// </summary>
	[HideInInspector] public View currentView;
	[HideInInspector] public GameObject currentAircraftUsed;
	[HideInInspector] public string destinationCity;
	[HideInInspector] public string randomCity;
	[HideInInspector] public bool CheatFound;
	[HideInInspector] public string Language;
	[HideInInspector] public string anonymousName;

	public BadgesModel badgesModel;
	public Destinations DestinationsModel;

	/// <summary>
	/// Index 0 is the free-flight campaign added in Start; loadCampaigns replaces only the entries
	/// after it.
	/// </summary>
	private List<Campaign> campaigns;
	/// <summary>
	/// Set when the in-app browser opens, so going back shows the view that opened it.
	/// </summary>
	private View viewBeforeBrowser;
	private Trip currentTrip;
	/// <summary>
	/// Null whenever no flight's coins are live, which makes Update return at once.
	/// </summary>
	private List<Coin> tripCoins;
	/// <summary>
	/// Written by the version check, and stored as the catalogues' version only after a successful
	/// download.
	/// </summary>
	private int serverCataloguesVersion;
	/// <summary>
	/// Downloaded textures keyed by URL; a failed download never enters it.
	/// </summary>
	private Dictionary<string, Texture2D> images = new Dictionary<string, Texture2D>();

	const float FREE_FLIGHT_RADIUS = 150f;
	const int EXPLORATION_MISSION_COINS = 50;

	// Latitude and longitude of each city, in DESTINATION's order.
	private static readonly float[,] CITY_COORDINATES = {
		{ 47.3769f, 8.5417f }, { 46.948f, 7.4474f }, { 47.5596f, 7.5886f }, { 46.2044f, 6.1432f }, { 46.0037f, 8.9511f },
		{ 51.5074f, -0.1278f }, { -26.2041f, 28.0473f }, { -23.5505f, -46.6333f }, { 40.7128f, -74.006f }, { 22.3193f, 114.1694f },
		{ -33.8688f, 151.2093f }
	};

	/// <summary>
	/// Indexed by the integer code the server sends, so code 2 gives "USERNAME_TAKEN_FEEDBACK". Six
	/// entries allow codes 0 to 5, and the retrieve table below has five, for codes 0 to 4.
	/// </summary>
	private static readonly string[] REGISTER_FEEDBACK = { "GENERIC_ERROR_FEEDBACK", "INCORRECT_PARAMETERS_FEEDBACK", "USERNAME_TAKEN_FEEDBACK", "WRONG_PASSWORD_FEEDBACK", "ACCOUNT_FOUND_FEEDBACK", "ACCOUNT_CREATED_FEEDBACK" };
	private static readonly string[] RETRIEVE_FEEDBACK = { "GENERIC_ERROR_FEEDBACK", "INCORRECT_PARAMETERS_FEEDBACK", "ACCOUNT_NOT_FOUND_FEEDBACK", "DATA_RETRIEVED_FEEDBACK", "NO_DATA_FEEDBACK" };

	/// <summary>
	/// Every request address starts here, so one flag moves all traffic to the test address.
	/// </summary>
	private string ServerUrl { get { return USE_TEST_SERVER ? testServerUrl : serverUrl; } }

	void Awake()
	{
		// Instance is set in Awake so other components can reach it from their Start.
		Instance = this;
		DestinationsModel = new Destinations();
		Language = Application.systemLanguage.ToString();
		// Integer Random.Range excludes its upper bound, giving six-digit numbers from 100000 to
		// 999999.
		anonymousName = "Pilot" + UnityEngine.Random.Range(100000, 1000000);
	}

	/// <summary>
	/// Waits one frame, so that every other Start (GameControl's sets its save path) has run.
	/// </summary>
	IEnumerator Start()
	{
		yield return null;

		// Load has to come first, because the checksum compare below reads what it loaded.
		GameControl.control.Load();
		// A save whose checksum does not match its data has been edited; the flag stays with the save.
		CheatFound = GameControl.control.Checksum != string.Empty && GameControl.control.Checksum != GameControl.control.getChecksum();

		// The free-flight campaign has id 0 and no image or end date. SaveController.Load receives
		// the list with it already in place.
		campaigns = new List<Campaign>() { new Campaign(0, TranslationManager.translate("FREE_FLIGHT_CAMPAIGN"), null, string.Empty) };
		SaveController.instance.Load(campaigns);
		audioManager.Load();
		badgesModel = new BadgesModel(GameControl.control.Badges);

		// Every view loads before any view is shown.
		List<View> views = new List<View>() { startView, mapView, hangarView, tripView, questionView, badgesView, extrasView, campaignView, leaderboardView, participateView, codeView, updateView, browserView, commonView, fadeView };
		foreach (View v in views)
			v.Load();

		questionsManager.Load();
		mapManager.Load();
		StartCoroutine(mapManager.loadWorldModels());
		TextBundle.Initialize();
		CoinPatternBuilder.Initialize();

		// Start runs once, so these handlers are added once.
		EventsManager.OnStopFlight += onStopFlight;
		EventsManager.OnAchievementUnlocked += onAchievementUnlocked;

		// A first start shows the terms and the access code.
		if (SaveController.instance.newFileCreated)
			codeView.show();
		else
			showFirstMenu();
	}

	void Update()
	{
		// Nothing runs between flights or while the plane is grounded.
		if (tripCoins == null || !airplaneController.isFlying)
			return;

		StaticUpdater.UpdateAll();

		// Coins in sight get a pooled object, and those left behind give theirs back.
		float position = airplaneController.distanceTraveled;
		float length = currentTrip.TripMotionPath.length;
		// A free coin that is unused, in sight and not yet behind the plane asks its pool for an
		// object. If the pool has none, the coin stays free and is tried again next frame.
		foreach (Coin c in tripCoins)
		{
			if (!c.isAvailable && c.CheckIfBehindPoint(position, length))
			{
				c.Deactivate();
			}
			else if (c.isAvailable && !c.hasBeenUsed && c.CheckIfInSightRange(position, length) && !c.CheckIfBehindPoint(position, length))
			{
				GameObject coinObject = c.pool.getPoolObject();
				if (coinObject != null)
					c.LinkGameObject(coinObject);
			}
		}
	}

	public string Md5Sum(string text)
	{
		// Lower-case hex of the MD5 of the text's UTF-8 bytes, which is 32 characters for any
		// input.
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
	}

	//menus

	void showFirstMenu()
	{
		showStartMenu();
		// The campaign list loads without being shown, and the version check may mark new
		// questions on the start menu.
		StartCoroutine(loadCampaigns(false));
		StartCoroutine(checkCataloguesVersion());
	}

	void showStartMenu()
	{
		startView.show();
		startView.showCurrentCampaign(currentCampaign().CampaignName);
	}

	Campaign currentCampaign()
	{
		// When the saved campaign id is not in the list, as before the server's list arrives, the
		// free-flight campaign is used.
		Campaign found = campaigns.Find(c => c.CampaignId == GameControl.control.CurrentCampaignId);
		return found != null ? found : campaigns[0];
	}

	void showMap()
	{
		TextBundle.UpdateForLocation(GameControl.control.CurrentCity);
		mapManager.setDestinationFor(GameControl.control.CurrentCity);
		mapView.show();
	}

	public void onPlayButtonPressed()
	{
		startView.hide();
		showMap();
	}

	public void onBackToStartScreenPress()
	{
		currentView.hide();
		showStartMenu();
	}

	public void onBadgesPress()
	{
		startView.hide();
		badgesView.setBadges(badgesModel);
		badgesView.show();
	}

	public void onExtrasPressed()
	{
		startView.hide();
		extrasView.show();
	}

	public void onLeaderboardPress()
	{
		currentView.hide();
		leaderboardView.show();
	}

	public void onBackToMapPressed()
	{
		hangarView.hide();
		// Clearing both modes makes the next hangar visit a city-to-city trip unless a mode is
		// picked again.
		StateController.SetFreeFlightMode(false);
		StateController.SetExplorationFlightMode(false);
		showMap();
	}

	public void onTutorialOffPressed()
	{
		// Settings are kept as the strings "True" and "False".
		GameControl.control.ShowTutorial = "False";
		GameControl.control.Save(false);
	}

	public void onSoundPressed()
	{
		audioManager.toggleSound();
		GameControl.control.SoundOn = audioManager.soundOn ? "True" : "False";
		GameControl.control.Save(false);
	}

	//flights

	public IEnumerator createWorldCities()
	{
		// Cities are placed in DESTINATIONS_ARRAY order and paired by index with CITY_COORDINATES
		// rows, so the array can name at most eleven cities.
		Map.Instance.initialize(new GeoPoint(0, 0));
		for (int i = 0; i < Destinations.DESTINATIONS_ARRAY.Length; i++)
		{
			string city = Destinations.DESTINATIONS_ARRAY[i];
			GameObject cityObject = Map.Instance.addCity(city, new GeoPoint(CITY_COORDINATES[i, 0], CITY_COORDINATES[i, 1]));
			// The runway of a landing is placed at the city's airport anchor.
			GameObject anchor = new GameObject(city + "_AirportAnchor");
			anchor.transform.parent = cityObject.transform;
			anchor.transform.localPosition = Vector3.zero;
			// Adding one city per frame spreads the work over as many frames as there are cities.
			yield return null;
		}
	}

	public void onDestinationSelected(string city)
	{
		destinationCity = city;
		showHangar();
	}

	public void onFreeFlightSelected()
	{
		// The two modes are set as opposites, so at most one is on.
		StateController.SetFreeFlightMode(true);
		StateController.SetExplorationFlightMode(false);
		showHangar();
	}

	public void onExplorationFlightSelected()
	{
		StateController.SetExplorationFlightMode(true);
		StateController.SetFreeFlightMode(false);
		showHangar();
	}

	void showHangar()
	{
		currentView.hide();
		hangarView.show();
		hangarManager.showHangar();
	}

	/// <summary>
	/// HangarView has taken the coins and set the aircraft's flag by its name; the unlock is kept.
	/// </summary>
	public void onAircraftUnlocked(HANGAR_AIRCRAFTS aircraft)
	{
		Debug.Log("unlocked " + aircraft);
		GameControl.control.Save(true);
	}

	public void onAircraftSelected()
	{
		currentAircraftUsed = hangarManager.aircraftSelected;
		hangarView.hide();
		hangarManager.hideHangar();
		EventsManager.TriggerStartLoading();

		// The last trip's coins are freed before the new trip's coins are made.
		releaseTripCoins();
		if (StateController.explorationFlightMode)
		{
			// An exploration trip has no motion path, so it gets no coin list and Update stays
			// idle for it.
			currentTrip = new Trip(null, null, true);
		}
		else if (StateController.freeFlightMode)
		{
			currentTrip = createFreeFlightTrip();
		}
		else
		{
			currentTrip = createTrip(DestinationsModel.getString(GameControl.control.CurrentCity), destinationCity);
		}
		if (currentTrip.TripMotionPath != null)
			tripCoins = CoinPatternBuilder.GetCoinsForTrip(currentTrip);

		tripView.show();
		airplaneController.setTrip(currentTrip);
		if (StateController.explorationFlightMode)
			startMission();
		audioManager.playMusic(MUSIC.FLY);
	}

	Trip createTrip(string from, string to)
	{
		// Both names must be cities the Map holds, or the lookup throws.
		GeoPoint start = Map.Instance.cities[from].Location;
		GeoPoint end = Map.Instance.cities[to].Location;
		Vector3 a = above(start);
		Vector3 b = above(end);
		// Three points make the path: start, midpoint and end, all raised to flying height.
		Vector3[] path = { a, Vector3.Lerp(a, b, 0.5f), b };
		return new Trip(from, to, start, end, path, new MotionPath(path));
	}

	/// <summary>
	/// Where the plane flies over a point of the world.
	/// </summary>
	Vector3 above(GeoPoint p)
	{
		// With PLANE_MAX_HEIGHT at 20, as SceneBuilder sets it, the result is 20 units above the
		// map position.
		return Map.Instance.geoPointToWorldCoordinates(p) + Vector3.up * airplaneController.PLANE_MAX_HEIGHT;
	}

	/// <summary>
	/// A closed circle that starts and ends at the finish line, where the scene places it; the free flight goes round
	/// it until it is left.
	/// </summary>
	Trip createFreeFlightTrip()
	{
		Vector3 start = tripView.finishLine.transform.position;
		Vector3[] path = new Vector3[13];
		for (int i = 0; i < path.Length; i++)
		{
			// The circle is centred 150 units along -x from the finish line, at the line's height.
			// Thirteen points at steps of 30 run from 0 to 360, so the last angle repeats the
			// first.
			Vector2 p = Utils.PointOnCircle(FREE_FLIGHT_RADIUS, i * 30f, Vector2.zero);
			path[i] = start + new Vector3(p.x - FREE_FLIGHT_RADIUS, 0, p.y);
		}
		return new Trip(path, new MotionPath(path), true);
	}

	/// <summary>
	/// The exploration's mission: a city to reach, tagged as the destination, for a reward in coins. The plane has
	/// been put over a city of its own: the mission is one it neither starts over nor touches.
	/// </summary>
	void startMission()
	{
		Bounds start = airplaneController.aircraftObject.collider.bounds;
		// Cities are drawn at random until one's collider does not overlap the aircraft's.
		do
		{
			randomCity = Map.Instance.citiesNames[UnityEngine.Random.Range(0, Map.Instance.citiesNames.Count)];
		}
		while (Map.Instance.cities[randomCity].collider.bounds.Intersects(start));
		Map.Instance.cities[randomCity].gameObject.tag = "Destination";
		tripView.setTripCoins(EXPLORATION_MISSION_COINS);
		tripView.showMission();
	}

	void endMission()
	{
		// An empty randomCity means no mission was started, so there is no tag to clear.
		if (!string.IsNullOrEmpty(randomCity))
			Map.Instance.cities[randomCity].gameObject.tag = "Untagged";
	}

	public void onCityGoalCollision()
	{
		endMission();
		tripView.hideMission();
		tripView.ShowCoinTransferAnimation();
		audioManager.playAudio(SOUNDS.ANSWER_CORRECT);
		GameControl.control.Save(false);
	}

	public void onSkipFlightSelected()
	{
		hangarView.hide();
		hangarManager.hideHangar();
		onTripComplete(destinationCity, true);
	}

	public void onCoinCollected(GameObject coin)
	{
		CoinController controller = coin.GetComponent<CoinController>();
		// Marking the coin used keeps Update from linking it again until onFinishLineReached
		// clears the mark.
		controller.linkedCoin.hasBeenUsed = true;
		controller.onCoinCollected();
	}

	public void onRareCoinCollected()
	{
		Debug.Log("rare coin collected");
	}

	/// <summary>
	/// A free flight crosses the finish line once a lap: the lap's coins come back for the next one.
	/// </summary>
	public void onFinishLineReached()
	{
		if (tripCoins == null)
			return;
		// With the marks cleared, Update links each coin again once it comes back into sight.
		foreach (Coin c in tripCoins)
			c.hasBeenUsed = false;
	}

	/// <summary>
	/// The trip's coins were moved into the player's when the landing began; the city's quiz opens.
	/// </summary>
	public void onTripComplete(string city, bool skipped)
	{
		releaseTripCoins();
		tripView.hide();
		// The city name becomes the saved CurrentCity before the save and the city's questions.
		GameControl.control.CurrentCity = DestinationsModel.getEnum(city);
		GameControl.control.Save(true);
		questionsManager.showQuestionsForCity(city);
		audioManager.playMusic(MUSIC.QUESTION);
	}

	void onStopFlight()
	{
		// The flight is stopped, cleaned up and marked not flying before coins are freed and the
		// mission city untagged.
		airplaneController.stopFlying();
		airplaneController.AfterFlightCleanup();
		airplaneController.isFlying = false;
		releaseTripCoins();
		endMission();
		tripView.hide();
		showMap();
	}

	/// <summary>
	/// The last trip's coins give their pooled objects back.
	/// </summary>
	void releaseTripCoins()
	{
		// The list is dropped before the reset, so Update stops touching the coins.
		tripCoins = null;
		Coin.ResetAll();
	}

	//questions

	public void removeCoins(int amount, View view)
	{
		GameControl.control.PlayerCoins -= amount;
		// The label gets the new total and a negative change: removing 20 passes -20.
		view.updateCoinsLabel(GameControl.control.PlayerCoins, -amount);
	}

	/// <summary>
	/// The score is the miles the quiz earned, for the player and the current campaign. It goes to the server with
	/// any score the server could not take before.
	/// </summary>
	public void saveScore(int score, string correctIds, string wrongIds)
	{
		GameControl.control.PlayerMiles += score;
		// Each campaign's miles are kept as a string under its id as a string, for example key "0"
		// for free flight.
		SaveController.instance.CampaignsMiles[GameControl.control.CurrentCampaignId.ToString()] = GameControl.control.PlayerMiles.ToString();
		BRARETECQuizAndFly.Instance.TrackScoreMiles(score);

		// The six strings are in the order sendScores reads them: player, campaign, score, time,
		// correct ids, wrong ids.
		GameControl.control.OfflineScores.Add(new List<string>() { GameControl.control.Username, GameControl.control.CurrentCampaignId.ToString(), score.ToString(), Utils.UnixTimestampFromDateTime(DateTime.UtcNow).ToString(), correctIds, wrongIds });
		StartCoroutine(sendScores());
	}

	IEnumerator sendScores()
	{
		// Scores go oldest first, one request each. A failure ends the run and keeps the rest for
		// the next call.
		while (GameControl.control.OfflineScores.Count > 0)
		{
			List<string> score = GameControl.control.OfflineScores[0];
			WWWForm form = new WWWForm();
			form.AddField("player", score[0]);
			form.AddField("campaign", score[1]);
			form.AddField("score", score[2]);
			form.AddField("time", score[3]);
			form.AddField("correct", score[4]);
			form.AddField("wrong", score[5]);
			WWW www = new WWW(ServerUrl + "/score", form);
			yield return www;

			if (www.error != null)
			{
				Debug.LogWarning("score not sent, kept for later: " + www.error);
				break;
			}
			// A score is removed only after its request has succeeded.
			GameControl.control.OfflineScores.Remove(score);
		}
		// The save runs whether every score was sent or some remain.
		GameControl.control.Save(false);
	}

	public void onQuestionsFinished()
	{
		showMap();
	}

	/// <summary>
	/// A promotion icon already downloaded; one not yet in memory is fetched for the next time.
	/// </summary>
	public Texture2D getImageFromMemory(string url)
	{
		if (images.ContainsKey(url))
			return images[url];
		// A failed download stores nothing, so a later call for the same URL tries again.
		StartCoroutine(downloadImage(url));
		return null;
	}

	IEnumerator downloadImage(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		if (www.error == null)
			images[url] = www.texture;
	}

	void onAchievementUnlocked(int badge)
	{
		// The stored flag is set first, then the model, then the notification for the badge with
		// that id.
		GameControl.control.Badges[badge] = true;
		badgesModel.unlockBadge(badge);
		commonView.setBadgeNotification(badgesModel.Badges.Find(b => b.id == badge));
	}

	//leaderboard

	public void refreshScore()
	{
		StartCoroutine(downloadScores());
	}

	IEnumerator downloadScores()
	{
		WWW www = new WWW(ServerUrl + "/leaderboard?player=" + WWW.EscapeURL(GameControl.control.Username) + "&campaign=" + GameControl.control.CurrentCampaignId);
		yield return www;

		// A failed request or an unparsable reply counts as no connection. Otherwise the four
		// sections go to the view.
		JSONNode scores = www.error == null ? JSON.Parse(www.text) : null;
		if (scores == null)
			leaderboardView.onNoConnection();
		else
			leaderboardView.updateScores(scores["day"], scores["week"], scores["alltime"], scores["yours"]);
	}

	//question updates

	public IEnumerator saveCataloguesVersion()
	{
		TextAsset version = (TextAsset)Resources.Load("Catalogues/" + GameControl.control.CurrentCampaignId + "/version", typeof(TextAsset));
		// Reads the shipped version file for the campaign, or uses 0 when there is none. yield
		// break makes this a coroutine that ends at once.
		GameControl.control.CataloguesVersion = version != null ? int.Parse(version.text.Trim()) : 0;
		yield break;
	}

	/// <summary>
	/// On the start menu a newer version on the server marks new questions; on the update screen no newer
	/// version leaves nothing to download.
	/// </summary>
	IEnumerator checkCataloguesVersion()
	{
		WWW www = new WWW(ServerUrl + "/catalogues/version?campaign=" + GameControl.control.CurrentCampaignId + "&language=" + Language);
		yield return www;

		// A failed request or a non-numeric reply counts as not newer. A reply of "7" against a
		// stored 5 counts as newer.
		bool newer = www.error == null && int.TryParse(www.text.Trim(), out serverCataloguesVersion) && serverCataloguesVersion > GameControl.control.CataloguesVersion;
		// Any other pairing of view and result changes nothing.
		if (newer && currentView == startView)
		{
			startView.showNewQuestionsFeedback();
		}
		else if (!newer && currentView == updateView)
		{
			updateView.setFeedbackText(TranslationManager.translate(www.error != null ? "OFFLINE_FEEDBACK" : "NO_NEW_QUESTIONS_FEEDBACK"));
			updateView.hideDownloadButton();
		}
	}

	public void onUpdateQuestionsPress()
	{
		startView.hide();
		updateView.show();
		StartCoroutine(checkCataloguesVersion());
	}

	public void onDownloadQuestionPress()
	{
		// Starting it by name lets StopCoroutine with the same name stop it when the player
		// cancels.
		StartCoroutine("downloadCatalogues");
	}

	/// <summary>
	/// Every catalogue of a campaign in the player's language, or none if one fails.
	/// </summary>
	IEnumerator fetchCatalogues(int campaign, Dictionary<CATALOGUE, string> result)
	{
		// One request is made per CATALOGUE value, named "<catalogue>_<language>". A single
		// failure clears everything fetched so far, so the caller sees an empty result.
		foreach (CATALOGUE c in Enum.GetValues(typeof(CATALOGUE)))
		{
			WWW www = new WWW(ServerUrl + "/catalogues/" + campaign + "/" + c + "_" + Language);
			yield return www;
			if (www.error != null)
			{
				result.Clear();
				yield break;
			}
			result[c] = www.text;
		}
	}

	void saveCatalogues(Dictionary<CATALOGUE, string> catalogues)
	{
		foreach (KeyValuePair<CATALOGUE, string> catalogue in catalogues)
			GameControl.control.saveCatalogue(catalogue.Key, catalogue.Value);
	}

	IEnumerator downloadCatalogues()
	{
		EventsManager.TriggerStartLoading();
		Dictionary<CATALOGUE, string> downloaded = new Dictionary<CATALOGUE, string>();
		yield return StartCoroutine(fetchCatalogues(GameControl.control.CurrentCampaignId, downloaded));
		if (downloaded.Count == 0)
		{
			EventsManager.TriggerStopLoading();
			updateView.setFeedbackText(TranslationManager.translate("DOWNLOAD_FAILED_FEEDBACK"));
			offerDownload();
			yield break;
		}

		// Files are written before they are read back, parsed and the question pool flushed. The
		// server's version is stored only after that.
		saveCatalogues(downloaded);
		GameControl.control.loadCatalogues();
		GameControl.control.parseCataloguesToJson();
		GameControl.control.FlushQuestionPool();
		GameControl.control.CataloguesVersion = serverCataloguesVersion;
		GameControl.control.Save(false);

		EventsManager.TriggerStopLoading();
		audioManager.playAudio(SOUNDS.UPDATE);
		updateView.setFeedbackText(TranslationManager.translate("DOWNLOAD_COMPLETE_FEEDBACK"));
		updateView.hideCancelButton();
		updateView.showOkButton();
	}

	public void onOkUpdatePress()
	{
		updateView.hide();
		showStartMenu();
	}

	public void onCancelUpdateQuestionsPress(bool backToMenu)
	{
		// Stops a download started by name; backToMenu then chooses between the start menu and
		// another try.
		StopCoroutine("downloadCatalogues");
		if (backToMenu)
		{
			updateView.hide();
			showStartMenu();
		}
		else
		{
			offerDownload();
		}
	}

	void offerDownload()
	{
		updateView.hideCancelButton();
		updateView.showDownloadButton();
		updateView.showBackToMenuButton();
	}

	//campaigns

	/// <summary>
	/// Campaigns are kept by the player's account, so switching asks an unregistered player to participate.
	/// </summary>
	public void onCampaignSwitchPressed()
	{
		audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		extrasView.hide();
		if (GameControl.control.Registered != "True")
			participateView.show();
		else
			StartCoroutine(loadCampaigns(true));
	}

	IEnumerator loadCampaigns(bool show)
	{
		WWW www = new WWW(ServerUrl + "/campaigns");
		yield return www;

		JSONNode list = www.error == null ? JSON.Parse(www.text) : null;
		if (list == null)
		{
			if (show)
			{
				commonView.setErrorFeedback(TranslationManager.translate("OFFLINE_FEEDBACK"));
				showStartMenu();
			}
			yield break;
		}

		// Keeps the free-flight entry and replaces the rest.
		campaigns.RemoveRange(1, campaigns.Count - 1);
		for (int i = 0; i < list.Count; i++)
		{
			JSONNode item = list[i];
			Texture2D image = null;
			// Images are fetched only when the list will be shown, and a failed image leaves the
			// campaign without one.
			if (show)
			{
				WWW imageRequest = new WWW((string)item[JSONFields.CAMPAIGN_IMAGE_URL]);
				yield return imageRequest;
				image = imageRequest.error == null ? imageRequest.texture : null;
			}
			Campaign campaign = new Campaign(item[JSONFields.CAMPAIGN_ID].AsInt, (string)item[JSONFields.CAMPAIGN_NAME], image, (string)item[JSONFields.CAMPAIGN_END_DATE]);
			campaigns.Add(campaign);
			// End dates are saved per campaign id whether or not the list is shown.
			SaveController.instance.CampaignsEndDates[campaign.CampaignId.ToString()] = campaign.CampaignEndDate;
		}

		if (show)
		{
			// Old entries are destroyed before the grid is rebuilt with every campaign, free
			// flight included.
			foreach (Transform item in campaignView.campaignsGrid.transform)
				Destroy(item.gameObject);
			foreach (Campaign campaign in campaigns)
				campaignView.addCampaign(campaign);
			campaignView.show();
		}
		else if (currentView == startView)
		{
			startView.showCurrentCampaign(currentCampaign().CampaignName);
		}
	}

	/// <summary>
	/// Each campaign has its own miles and catalogues; campaign 0 is the free flight.
	/// </summary>
	public void onCampaignSelected(int id, bool fromList)
	{
		audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		StartCoroutine(selectCampaign(id));
	}

	IEnumerator selectCampaign(int id)
	{
		Dictionary<CATALOGUE, string> downloaded = new Dictionary<CATALOGUE, string>();
		// Catalogues count as present when shipped in Resources or saved on disk for this campaign
		// and language. Only then is the download skipped.
		bool shipped = Resources.Load("Catalogues/" + id + "/" + CATALOGUE.GLOBAL + "_" + Language, typeof(TextAsset)) != null;
		if (!shipped && !File.Exists(Application.persistentDataPath + "/Catalogues/" + id + "/" + CATALOGUE.GLOBAL + "_" + Language + ".txt"))
		{
			EventsManager.TriggerStartLoading();
			yield return StartCoroutine(fetchCatalogues(id, downloaded));
			EventsManager.TriggerStopLoading();
			if (downloaded.Count == 0)
			{
				commonView.setErrorFeedback(TranslationManager.translate("DOWNLOAD_FAILED_FEEDBACK"));
				yield break;
			}
		}

		// This save runs while CurrentCampaignId still names the old campaign.
		GameControl.control.Save(false);
		GameControl.control.CurrentCampaignId = id;
		// Writes nothing when the catalogues were already present, since the dictionary is then
		// empty.
		saveCatalogues(downloaded);
		SaveController.instance.Load(campaigns);
		// A campaign never played starts at "0" miles.
		if (!SaveController.instance.CampaignsMiles.ContainsKey(id.ToString()))
			SaveController.instance.CampaignsMiles[id.ToString()] = "0";
		GameControl.control.PlayerMiles = int.Parse((string)SaveController.instance.CampaignsMiles[id.ToString()]);
		GameControl.control.loadCatalogues();
		GameControl.control.loadQuestionPool();
		GameControl.control.parseCataloguesToJson();
		GameControl.control.Save(true);

		campaignView.hide();
		updateView.hide();
		showStartMenu();
	}

	//account

	public void onParticipationEntered(string nickname, string email, string password)
	{
		StartCoroutine(register(nickname, email, password));
	}

	IEnumerator register(string nickname, string email, string password)
	{
		WWW www = new WWW(ServerUrl + "/register", accountForm(nickname, email, password));
		EventsManager.TriggerStartLoading();
		yield return www;
		EventsManager.TriggerStopLoading();

		int code;
		// A failed request, a non-numeric reply and a code outside the table all fall into one
		// case. It shows offline feedback when the request failed and generic feedback otherwise.
		if (www.error != null || !int.TryParse(www.text.Trim(), out code) || code < 0 || code >= REGISTER_FEEDBACK.Length)
		{
			participateView.setFeedback(www.error != null ? "OFFLINE_FEEDBACK" : REGISTER_FEEDBACK[(int)REGISTER_CODE.GENERIC_ERROR]);
			yield break;
		}

		// A created account stores the name and email and marks the player registered before
		// saving. A found account opens the retrieve popup, and every valid code shows its
		// feedback.
		if ((REGISTER_CODE)code == REGISTER_CODE.ACCOUNT_CREATED)
		{
			GameControl.control.Registered = "True";
			GameControl.control.Username = nickname;
			GameControl.control.Email = email;
			BRARETECQuizAndFly.Instance.TrackRegisterAccount();
			audioManager.playAudio(SOUNDS.LOGIN);
			GameControl.control.Save(true);
		}
		else if ((REGISTER_CODE)code == REGISTER_CODE.ACCOUNT_FOUND)
		{
			participateView.showRetrievePopup();
		}
		participateView.setFeedback(REGISTER_FEEDBACK[code]);
	}

	public void onRetrieveDataPressed(string nickname, string email, string password)
	{
		StartCoroutine(retrieveData(nickname, email, password));
	}

	IEnumerator retrieveData(string nickname, string email, string password)
	{
		participateView.hideRetrievePopup();
		WWW www = new WWW(ServerUrl + "/retrieve", accountForm(nickname, email, password));
		EventsManager.TriggerStartLoading();
		yield return www;
		EventsManager.TriggerStopLoading();

		// The reply is JSON with a "code" and, optionally, two base64 saves under "main" and
		// "campaign".
		JSONNode answer = www.error == null ? JSON.Parse(www.text) : null;
		int code = answer != null ? answer["code"].AsInt : 0;
		if (answer == null || code < 0 || code >= RETRIEVE_FEEDBACK.Length)
		{
			participateView.setFeedback(www.error != null ? "OFFLINE_FEEDBACK" : RETRIEVE_FEEDBACK[(int)RETRIEVE_DATA_CODE.GENERIC_ERROR]);
			yield break;
		}

		if ((RETRIEVE_DATA_CODE)code == RETRIEVE_DATA_CODE.DATA || (RETRIEVE_DATA_CODE)code == RETRIEVE_DATA_CODE.NO_DATA)
		{
			GameControl.control.Username = nickname;
			GameControl.control.Email = email;
			GameControl.control.Registered = "True";
			// Each non-empty save is decoded and merged into its store. The badges model is
			// rebuilt afterwards because the merge can change the badges.
			if (!string.IsNullOrEmpty((string)answer["main"]))
				GameControl.control.mergeData(new MemoryStream(Convert.FromBase64String((string)answer["main"])));
			if (!string.IsNullOrEmpty((string)answer["campaign"]))
				SaveController.instance.mergeData(new MemoryStream(Convert.FromBase64String((string)answer["campaign"])));
			badgesModel = new BadgesModel(GameControl.control.Badges);
			audioManager.playAudio(SOUNDS.LOGIN);
			GameControl.control.Save(true);
		}
		participateView.setFeedback(RETRIEVE_FEEDBACK[code]);
	}

	WWWForm accountForm(string nickname, string email, string password)
	{
		WWWForm form = new WWWForm();
		form.AddField("nickname", nickname);
		form.AddField("email", email);
		form.AddField("password", password);
		return form;
	}

	public IEnumerator postUserData(string data, SAVEFILE file)
	{
		WWWForm form = new WWWForm();
		form.AddField("nickname", GameControl.control.Username);
		form.AddField("email", GameControl.control.Email);
		form.AddField("file", (int)file);
		form.AddField("data", data);
		WWW www = new WWW(ServerUrl + "/submit", form);
		yield return www;

		int code;
		if (www.error == null && int.TryParse(www.text.Trim(), out code))
			Debug.Log("user data " + file + " submitted: " + (SUBMIT_DATA_CODE)code);
		else
			Debug.LogWarning("user data " + file + " not submitted: " + www.error);
	}

	//access code

	public void onCodeEntered(string code)
	{
		StartCoroutine(checkCode(code, false));
	}

	public void onCodeConfirmed(string code)
	{
		StartCoroutine(checkCode(code, true));
	}

	public void onCodeRequestPressed()
	{
		audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		showWebPage(ServerUrl + "/code-request?lang=" + Language, false);
	}

	/// <summary>
	/// The server decides whether a code is valid; an accepted code is kept. Accepting the terms goes on to the
	/// start menu with or without a code.
	/// </summary>
	IEnumerator checkCode(string code, bool termsAccepted)
	{
		WWWForm form = new WWWForm();
		form.AddField("code", code);
		WWW www = new WWW(ServerUrl + "/code", form);
		yield return www;

		// A code is accepted only when the request worked and the trimmed reply is exactly "1".
		bool accepted = www.error == null && www.text.Trim() == "1";
		if (accepted)
			GameControl.control.Code = code;
		if (accepted || termsAccepted)
			GameControl.control.Save(false);

		// Accepting the terms always leaves the code screen, whether or not the code was valid.
		if (termsAccepted)
		{
			codeView.hide();
			showFirstMenu();
		}
		else if (accepted)
		{
			codeView.onCodeConfirmed();
		}
		else
		{
			codeView.showFeedback(TranslationManager.translate(www.error != null ? "OFFLINE_FEEDBACK" : "CODE_NOT_VALID_FEEDBACK"));
			// A rejected code makes the send button usable again so another code can be tried.
			codeView.sendCodeButton.isEnabled = true;
		}
	}

	//browser and sharing

	/// <summary>
	/// In the in-app browser, or outside the game; either way the view that opened it shows again after.
	/// </summary>
	public void showWebPage(string url, bool external)
	{
		if (external)
		{
			// An external page opens outside the game, and the current view shows again at once.
			Application.OpenURL(url);
			currentView.show();
			return;
		}
		viewBeforeBrowser = currentView;
		currentView.hide();
		browserView.show();
		EventsManager.TriggerStartLoading();
		// The handler removes itself when called, so it runs once for each load.
		webView.OnLoadComplete += webpageLoadComplete;
		webView.Load(url);
	}

	public void showLocalWebPage(string file)
	{
		// Local pages are file URLs under the Resources folder of the data path.
		showWebPage("file://" + Path.Combine(Application.dataPath, "Resources", file), false);
	}

	public void webpageLoadComplete(UniWebView view, bool success, string errorMessage)
	{
		view.OnLoadComplete -= webpageLoadComplete;
		EventsManager.TriggerStopLoading();
		if (success)
			view.Show();
		else
			commonView.setErrorFeedback(errorMessage);
	}

	public void onBackFromBrowserPress()
	{
		webView.Hide();
		browserView.hide();
		viewBeforeBrowser.show();
	}

	public void onQuestionSubmitted()
	{
		BRARETECQuizAndFly.Instance.TrackSubmitQuestion();
	}

	public void onSuggestPress()
	{
		showWebPage(ServerUrl + "/suggest?lang=" + Language, false);
	}

	public void shareOnFacebook(string id, string miles, string accuracy)
	{
		// The id is escaped; miles and accuracy are appended as given.
		showWebPage(ServerUrl + "/share/facebook?id=" + WWW.EscapeURL(id) + "&miles=" + miles + "&accuracy=" + accuracy, false);
	}

	public void shareOnTwitter(string text)
	{
		showWebPage("https://twitter.com/intent/tweet?text=" + WWW.EscapeURL(text), true);
	}
}
