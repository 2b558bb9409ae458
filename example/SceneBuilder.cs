/*
 * Builds the game's whole scene from code. Build clears the engine, makes one root object per
 * component type and records it in roots. It then wires by hand the parts that need structure or
 * values: cameras, hangar docks and aircraft, the plane, map dots, question containers and
 * loadable prefabs. Only after that does it run Fill over every root, so the hand-set references
 * stay and each remaining empty public reference gets a blank child or the shared root of its
 * type. Field and Add fill each new child behaviour in turn, so filling spreads down the
 * hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TouchScript.Gestures;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Unity's part of the game: the scene, built in code. One object per component the game needs, every empty
/// public reference filled with a blank child of its type, the objects the code finds by name or tag, the prefabs it
/// loads, and the inspector values it needs to run: values, never art.
/// </summary>
public static class SceneBuilder
{
	// Fields the game sets itself while it runs.
	static readonly HashSet<string> LeftEmpty = new HashSet<string> { "oceanContainer", "aircraftSelected", "aircraftObject", "currentAircraftUsed", "currentView", "linkedCoin", "trailEffect", "mPieChart", "webView" };

	// Widgets that sit inside another widget of the same component.
	static readonly Dictionary<string, string> Inside = new Dictionary<string, string>
	{
		{ "retrieveOkButton", "retrieveContainer" }, { "retrieveCancelButton", "retrieveContainer" },
		{ "codeInput", "codeInputContainer" }, { "acceptTermsButton", "scrollviewContainer" },
		{ "scrollviewGrid", "scrollviewContainer" }, { "scrollbar", "scrollviewContainer" }, { "scrollView", "scrollviewContainer" }, { "scrollBar", "scrollviewContainer" }, { "gridCenter", "scrollviewContainer" },
		{ "badgeDetailBackground", "badgeDetailContainer" }, { "badgeDetailIcon", "badgeDetailContainer" }, { "badgeDetailName", "badgeDetailContainer" }, { "badgeDetailDescription", "badgeDetailContainer" }, { "backToBadgesListMenu", "badgeDetailContainer" },
		{ "tick", "tutorialContainer" }, { "tickButton", "tutorialContainer" }, { "okButton", "tutorialContainer" }, { "missionLabel", "missionContainer" },
		{ "badgeNameLabel", "badgeUnlockContainer" }, { "badgeDescriptionLabel", "badgeUnlockContainer" }, { "badgeIcon", "badgeUnlockContainer" }, { "facebookButton", "badgeUnlockContainer" }, { "twitterButton", "badgeUnlockContainer" }, { "badgeNotificationCloseButton", "badgeUnlockContainer" },
		{ "answer1", "scrollViewPanel" }, { "answer2", "scrollViewPanel" }, { "answer3", "scrollViewPanel" }, { "answer4", "scrollViewPanel" }, { "startButton", "scrollViewPanel" },
		{ "answer1Label", "scrollViewPanel" }, { "answer2Label", "scrollViewPanel" }, { "answer3Label", "scrollViewPanel" }, { "answer4Label", "scrollViewPanel" },
		{ "questionHelpButton", "speechBubbleSprite" }, { "getHelpLabel", "speechBubbleSprite" },
		{ "star1Sprite", "starsContainer" }, { "star2Sprite", "starsContainer" }, { "star3Sprite", "starsContainer" }, { "cityNameLabel", "starsContainer" }
	};

	/// <summary>
	/// Keyed by exact component type, so each type has one root, which Field hands to every
	/// reference of that type. A second Root call for a type replaces the entry.
	/// </summary>
	static Dictionary<Type, Component> roots;

	// The scene's top objects, one per component.
	public static IEnumerable<GameObject> Roots { get { return roots.Values.Select(c => c.gameObject); } }

	public static MainController Build(string serverUrl, bool debugShortcuts = false)
	{
		// Reset comes first so a second Build starts from an empty engine. BeginLoad and EndLoad
		// bracket the whole construction.
		Engine.Reset();
		Engine.BeginLoad();
		roots = new Dictionary<Type, Component>();

		Root<GameControl>();
		Root<SaveController>();
		Root<BRARETECQuizAndFly>();
		Root<ShakeObject>();
		Root<DebugController>().listenToKeyboardShortcuts = debugShortcuts;
		MainController main = Root<MainController>();
		// Both addresses get the same value, so USE_TEST_SERVER changes nothing here.
		main.serverUrl = serverUrl;
		main.testServerUrl = serverUrl;
		main.webView = Root<UniWebView>();

		GameObject mainCamera = new GameObject("Main Camera");
		// The MainCamera tag is what Unity's Camera.main looks up.
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		main.mainCameraObject = mainCamera;
		new GameObject("CloudCamera").AddComponent<Camera>().enabled = false;

		Map map = Root<Map>();
		map.cityPrefab = Prefab("City", go =>
		{
			// Fill returns the component, so its height is set after its references. The tall 6 by
			// 80 by 6 box gives each city object its collider.
			Fill(go.AddComponent<City>()).CITY_HEIGHT = 1f;
			go.AddComponent<BoxCollider>().size = new Vector3(6, 80, 6);
		});

		// Every root is made before any Fill, so a field typed as one of these types is linked to
		// its root instead of getting a new child.
		foreach (Type t in new[] { typeof(AudioManager), typeof(QuestionsManager), typeof(MapManager), typeof(HangarManager), typeof(PlaneController) })
			Root(t);
		foreach (Type t in new[] { typeof(StartView), typeof(MapView), typeof(HangarView), typeof(TripView), typeof(QuestionView), typeof(BadgesView), typeof(ExtrasView), typeof(CampaignView), typeof(LeaderboardView), typeof(ParticipateView), typeof(CodeView), typeof(UpdateView), typeof(BrowserView), typeof(CommonView), typeof(FadeView) })
			Root(t);

		// The order matters: BuildPlane reads the aircraft that BuildHangar put on the docks, and
		// BuildViews reads the plane's aircraft.
		BuildHangar();
		BuildPlane();
		BuildMap();
		BuildViews(serverUrl);
		BuildPrefabs();

		// Filling last keeps everything set above, since Field returns at once for a field that
		// already holds a value.
		foreach (Component c in roots.Values.ToArray())
			Fill(c);

		Engine.EndLoad();
		return main;
	}

	static T Root<T>() where T : Component
	{
		return (T)Root(typeof(T));
	}

	static Component Root(Type type)
	{
		// The object takes the type's name, which becomes the first segment of each path that
		// Program.Find and Program.Screen use.
		Component c = new GameObject(type.Name).AddComponent(type);
		roots[type] = c;
		return c;
	}

	static GameObject Child(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	static GameObject Prefab(string name, Action<GameObject> build)
	{
		GameObject go = new GameObject(name);
		build(go);
		return Engine.MakePrefab(go);
	}

	/// <summary>
	/// Gives every empty public reference field a blank child of its type (or the scene's one of that type), and
	/// does the same for the new child's fields. A view's widgets go in its panel.
	/// </summary>
	static T Fill<T>(T c) where T : Component
	{
		Transform under = c.transform;
		// QuestionView is tested first, so its widgets go under questionViewPanel rather than
		// viewPanel. The panel itself is made as a child of the component's own object.
		if (c is QuestionView)
			under = TransformOf(Field(c, "questionViewPanel", c.transform));
		else if (c is View)
			under = TransformOf(Field(c, "viewPanel", c.transform));
		// Fields that hold no Unity object, such as numbers or lists, come back null from Field
		// and are left as they are.
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			Field(c, f.Name, under);
		return c;
	}

	static Object Field(Component c, string name, Transform under)
	{
		FieldInfo f = c.GetType().GetField(name);
		Object value = f.GetValue(c) as Object;
		// A set value, or a name in LeftEmpty, is returned untouched. LeftEmpty matches by field
		// name on any component.
		if (value != null || LeftEmpty.Contains(name))
			return value;

		Type type = f.FieldType;
		if (type == typeof(Material))
		{
			// The new material takes the field's name, which is what Screen prints for city and
			// star materials.
			value = new Material { name = name };
		}
		else if (type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !roots.ContainsKey(type)))
		{
			// A name listed in Inside goes under its container when the component has that field,
			// and an empty container is filled first. For "answer1", "scrollViewPanel" is made and
			// the button goes under it.
			Transform parent = Inside.ContainsKey(name) && c.GetType().GetField(Inside[name]) != null ? TransformOf(Field(c, Inside[name], under)) : under;
			GameObject go = Child(parent, name);
			value = type == typeof(GameObject) ? (Object)go : Add(go, type);
		}
		else if (typeof(Component).IsAssignableFrom(type))
		{
			// A field whose exact type is a root's type shares that root, so a MapManager
			// reference anywhere points at the one MapManager object.
			value = roots[type];
		}
		else
		{
			return null;
		}
		f.SetValue(c, value);
		return value;
	}

	static Transform TransformOf(Object o)
	{
		// Expects a GameObject or a component; any other object fails the cast.
		return o is GameObject ? ((GameObject)o).transform : ((Component)o).transform;
	}

	static Component Add(GameObject go, Type type)
	{
		// Renderer and Collider cannot be added as they are, so they become a mesh renderer and a
		// box collider. A Transform request returns the one the object already has.
		if (type == typeof(Renderer))
			type = typeof(MeshRenderer);
		if (type == typeof(Collider))
			type = typeof(BoxCollider);
		if (type == typeof(Transform))
			return go.transform;
		Component c = go.AddComponent(type);
		// Buttons and inputs get a box collider, which is the collider Program.Click checks for
		// being enabled.
		if (c is UIButton || c is UIInput)
			go.AddComponent<BoxCollider>();
		// Other behaviours are filled in turn, while widgets, buttons and inputs keep their own
		// public fields unset.
		if (c is MonoBehaviour && !(c is UIWidget) && !(c is UIButton) && !(c is UIInput))
			Fill(c);
		return c;
	}

	static GameObject Aircraft(string name, Transform dock)
	{
		GameObject go = Child(dock, name);
		// Each aircraft gets its own named material and audio clip, plus a 3 by 3 by 6 box
		// collider.
		go.AddComponent<MeshRenderer>().material = new Material { name = name };
		go.AddComponent<BoxCollider>().size = new Vector3(3, 3, 6);
		go.AddComponent<AudioSource>().clip = new AudioClip { name = name };
		AircraftController a = go.AddComponent<AircraftController>();
		a.FORWARD_SPEED = 80;
		a.MINIMUM_FORWARD_SPEED = 50;
		a.MAXIMUM_FORWARD_SPEED = 120;
		a.ACCELERATION = 20;
		a.STRAFE_SPEED = 15;
		a.MAX_ROTATION = 30;
		a.ROTATION_SPEED = 60;
		a.CAMERA_OFFSET = new Vector3(0, 5, -18);
		a.CAMERA_SPEEDBASED_OFFSET = -4;
		// Fill runs after the tuning values, so it only supplies the references left empty.
		Fill(a);
		return go;
	}

	static void BuildHangar()
	{
		HangarManager hangar = (HangarManager)roots[typeof(HangarManager)];
		hangar.hangar = Child(hangar.transform, "Hangar");
		// The two arrays pair by index: dock i holds aircraft i.
		string[] docks = { "AirplaneDock", "BalloonDock", "SolarPlaneDock", "BiplaneDock", "HelicopterDock" };
		string[] aircraft = { "Airplane", "Balloon", "SolarPlane", "Biplane", "Helicopter" };
		hangar.selectionCircles = new List<GameObject>();
		for (int i = 0; i < docks.Length; i++)
		{
			GameObject dock = Child(hangar.hangar.transform, docks[i]);
			dock.AddComponent<TapGesture>();
			HangarDockController controller = dock.AddComponent<HangarDockController>();
			controller.hangarManager = hangar;
			controller.aircraft = Aircraft(aircraft[i], dock.transform);
			controller.dockSelection = Child(dock.transform, "DockSelection");
			controller.dockSelection.AddComponent<MeshRenderer>();
			hangar.selectionCircles.Add(controller.dockSelection);
			GameObject padlock = Child(dock.transform, "Padlock");
			padlock.AddComponent<TapGesture>();
			Child(padlock.transform, "TextMesh").AddComponent<TextMesh>();
			// The dock's name with its first letter lowered names the HangarManager field it
			// fills: "AirplaneDock" sets airplaneDock.
			hangar.GetType().GetField(char.ToLower(docks[i][0]) + docks[i].Substring(1)).SetValue(hangar, dock);
		}
	}

	static void BuildPlane()
	{
		PlaneController plane = (PlaneController)roots[typeof(PlaneController)];
		HangarManager hangar = (HangarManager)roots[typeof(HangarManager)];
		plane.airplane = hangar.airplaneDock.GetComponent<HangarDockController>().aircraft;
		plane.balloon = hangar.balloonDock.GetComponent<HangarDockController>().aircraft;
		plane.solarPlane = hangar.solarPlaneDock.GetComponent<HangarDockController>().aircraft;
		plane.biplane = hangar.biplaneDock.GetComponent<HangarDockController>().aircraft;
		plane.helicopter = hangar.helicopterDock.GetComponent<HangarDockController>().aircraft;
		// aircraftObject is in LeftEmpty, so the airplane set here is its only starting value.
		plane.aircraftObject = plane.airplane;
		plane.worldSections = new List<GameObject>();
		plane.PLANE_MAX_HEIGHT = 20;
		plane.MAX_STRAFE_DISTANCE = 10;
		plane.worldmapAirportPrefab = Prefab("Airport", go => go.AddComponent<MeshRenderer>());
		Fill(plane.gameObject.AddComponent<PlaneInput>());
	}

	static void BuildMap()
	{
		MapManager manager = (MapManager)roots[typeof(MapManager)];
		manager.MAP_LINE_WIDTH = 4;
		// Every public MapManager field whose name ends in "Map" or "Dot" becomes a tappable child
		// object.
		foreach (FieldInfo f in typeof(MapManager).GetFields().Where(f => f.Name.EndsWith("Map") || f.Name.EndsWith("Dot")))
		{
			// Two dots take other object names: freeFlightDot becomes the object
			// "MapFeaturedFreeFlight", the name Program.Find must be given.
			string name = f.Name == "freeFlightDot" ? "MapFeaturedFreeFlight" : f.Name == "explorationFlightDot" ? "MapFeaturedExplorationFlight" : f.Name;
			GameObject dot = Child(manager.transform, name);
			dot.AddComponent<MeshRenderer>();
			dot.AddComponent<BoxCollider>();
			dot.AddComponent<TapGesture>();
			dot.AddComponent<TapListener>();
			// Only the "Map" objects get a FeaturedCityManager, so only they appear as city lines
			// in Program.Screen.
			if (f.Name.EndsWith("Map"))
				Fill(dot.AddComponent<FeaturedCityManager>());
			f.SetValue(manager, dot);
		}
	}

	static void BuildViews(string serverUrl)
	{
		QuestionView question = (QuestionView)roots[typeof(QuestionView)];
		Transform panel = TransformOf(Field(question, "questionViewPanel", question.transform));
		foreach (string kind in new[] { "pieChart", "sliders", "timeline", "multipleChoice" })
		{
			GameObject container = Child(panel, kind + "Container");
			question.GetType().GetField(kind + "Container").SetValue(question, container);
			// Not every controller field follows its kind's name. "pieChart" fills
			// chartQuestionController, "sliders" fills slidersController and "timeline" fills
			// timelineController.
			string controller = kind == "pieChart" ? "chartQuestionController" : kind == "sliders" ? "slidersController" : kind + "Controller";
			// The container is passed as parent, so each controller and its widgets sit inside
			// their own container.
			Field(question, controller, container.transform);
		}
		// The charts exist only once the controller has been filled above; inactive charts are
		// included.
		foreach (PieChartMeshController chart in question.chartQuestionController.GetComponentsInChildren<PieChartMeshController>(true))
		{
			chart.gameObject.AddComponent<TapGesture>();
			chart.gameObject.AddComponent<BoxCollider>();
			chart.CHART_RADIUS = 100;
			chart.blueHex = "3366CC";
			chart.greenHex = "339933";
			chart.brownHex = "996633";
		}
		Field(question, "mapQuestionController", panel);
		// mapQuestionCamera was filled as a bare GameObject, so it gets its Camera here.
		question.mapQuestionController.mapQuestionCamera.AddComponent<Camera>();
		Field(question, "tapQuestionController", panel);
		TapQuestionController tap = question.tapQuestionController;
		foreach (UIButton answer in new[] { tap.answer1, tap.answer2, tap.answer3, tap.answer4 })
			answer.gameObject.AddComponent<TweenScale>().to = Vector3.one * 1.5f;

		QuestionsManager questions = (QuestionsManager)roots[typeof(QuestionsManager)];
		questions.QUESTIONS_NUMBER = 5;
		questions.CoinsForHelpRampup = new List<int> { 10, 20, 30 };

		AudioManager audio = (AudioManager)roots[typeof(AudioManager)];
		audio.flyMusics = new List<string> { "Flight" };
		audio.questionMusics = new List<string> { "Questions" };
		audio.menuMusics = new List<string> { "Menu" };
		// Fill creates musicAudioSource before it is set to loop.
		Fill(audio).musicAudioSource.loop = true;

		HangarView hangarView = (HangarView)roots[typeof(HangarView)];
		PlaneController plane = (PlaneController)roots[typeof(PlaneController)];
		Transform hangarPanel = TransformOf(Field(hangarView, "viewPanel", hangarView.transform));
		// In HANGAR_AIRCRAFTS' order, taken by name.
		hangarView.aircraftsObjectsInHangar = new[] { plane.airplane, plane.solarPlane, plane.balloon, plane.biplane, plane.helicopter };
		// Each HANGAR_AIRCRAFTS name gets one empty child and a pair of text keys such as
		// "AIRCRAFT_<name>_NAME", all in enum order.
		hangarView.aircraftsObjectsInView = Enum.GetNames(typeof(HANGAR_AIRCRAFTS)).Select(n => Child(hangarPanel, n)).ToArray();
		hangarView.aircraftsNameKeys = Enum.GetNames(typeof(HANGAR_AIRCRAFTS)).Select(n => "AIRCRAFT_" + n + "_NAME").ToArray();
		hangarView.aircraftsDescriptionKeys = Enum.GetNames(typeof(HANGAR_AIRCRAFTS)).Select(n => "AIRCRAFT_" + n + "_DESCRIPTION").ToArray();
		// The costs follow the same enum order, so the first aircraft costs 0 coins.
		hangarView.aircraftsCoinCost = new[] { 0, 100, 500, 1000, 3000 };

		TripView trip = (TripView)roots[typeof(TripView)];
		Transform tripPanel = TransformOf(Field(trip, "viewPanel", trip.transform));
		// MainController.createFreeFlightTrip starts its circle at this object's position, 20
		// units up.
		trip.finishLine = Child(tripPanel, "FinishLine");
		trip.finishLine.transform.position = new Vector3(0, 20, 0);
		trip.finishLine.AddComponent<BoxCollider>().size = new Vector3(60, 60, 4);
		trip.finishLine.AddComponent<FinishLineBehaviour>();

		ExtrasView extras = (ExtrasView)roots[typeof(ExtrasView)];
		// The "[u]" prefix is label markup placed before the server's disclaimer address.
		Fill(extras).disclaimerLink.gameObject.AddComponent<UILabel>().text = "[u]" + serverUrl + "/disclaimer";

		((BadgesView)roots[typeof(BadgesView)]).entryPrefab = Prefab("BadgesRow", row =>
		{
			for (int i = 0; i < 4; i++)
				Fill(Child(row.transform, "Badge" + (i + 1)).AddComponent<BadgeEntryController>());
		});
		((LeaderboardView)roots[typeof(LeaderboardView)]).leaderboardEntry = Prefab("Entry", go => Fill(go.AddComponent<EntryController>()));
		((CampaignView)roots[typeof(CampaignView)]).campaignItemPrefab = Prefab("Campaign", go =>
		{
			go.AddComponent<UITexture>();
			go.AddComponent<UIButton>();
			go.AddComponent<BoxCollider>();
			go.AddComponent<UIDragScrollView>();
			Fill(go.AddComponent<CampaignItem>());
		});
	}

	static void BuildPrefabs()
	{
		// Each prefab is registered under the resource path the game loads it by.
		Resources.Register("LoadablePrefabs/World/BRIRITOR_Sea", Prefab("BRIRITOR_Sea", go => go.AddComponent<MeshRenderer>()));
		for (int i = 1; i <= 8; i++)
			Resources.Register("LoadablePrefabs/World/BRIRITOR_World" + i, Prefab("BRIRITOR_World" + i, go =>
			{
				go.AddComponent<MeshRenderer>();
				Child(go.transform, "Ship").AddComponent<ShipBehaviour>();
			}));
		Resources.Register("LoadablePrefabs/Cloud", Prefab("Cloud", go => go.AddComponent<Cloud>()));
		Resources.Register("LoadablePrefabs/Wave", Prefab("Wave", go => go.AddComponent<WaveBehaviour>()));

		// Each COIN value's integer indexes this table, so the values must lie from 0 to 7. A
		// value of 3 gives -2 points.
		int[] points = { 0, -1, 1, -2, 2, -5, 5, 10 };
		foreach (COIN value in Enum.GetValues(typeof(COIN)))
		{
			Resources.Register("LoadablePrefabs/Coins/BRIRITOR_Coin_" + value, Prefab("BRIRITOR_Coin_" + value, go =>
			{
				go.tag = "coin";
				go.AddComponent<BoxCollider>().size = new Vector3(4, 4, 4);
				CoinController coin = go.AddComponent<CoinController>();
				coin.coin = Child(go.transform, "coin");
				coin.coin.AddComponent<MeshRenderer>();
				coin.coinZone = Child(go.transform, "coinZone");
				coin.ANIMATION_TIME = 0.5f;
				coin.SCALE_AMOUNT = 1.5f;
				coin.POINTS_AMOUNT = points[(int)value];
			}));
		}
	}
}
