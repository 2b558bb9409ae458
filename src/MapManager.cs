/*
 * Drives the destination-selection map. Load registers each city's dot under its display name.
 * setDestinationFor then shows the start city enlarged, plus a dot, star rating and curved
 * Vectrosity line for each reachable destination, and hands the lines to the map view. One index
 * into currentDestinations ties together a dot, destinationsLines and mapView.planesButtons, so
 * their order must match. Press and select handlers highlight a route or forward the choice to
 * MainController and destroy the lines. Load must run before setDestinationFor, which must run
 * before those handlers; loadWorldModels separately streams in the globe one piece per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vectrosity;
public class MapManager: MonoBehaviour{
	public Camera NGUICamera;
	
	public Material lineMaterialOff;
	public Material lineMaterialOn;
	public Material dotOnMaterial;
	public Material dotOffMaterial;
	public Material padlockMaterial;
	public Material starOnMaterial;
	public Material starOffMaterial;
	public Material explorationMaterial;
	public Material trainingMaterial;
	public Material explorationMaterialOn;
	public Material trainingMaterialOn;
	
	private List<VectorLine> destinationsLines;
	public float MAP_LINE_WIDTH;

	//variabili attuali
	public GameObject zurichMap;
	public GameObject bernMap;
	public GameObject baselMap;
	public GameObject genevaMap;
	public GameObject luganoMap;
	public GameObject londonMap;
	public GameObject johannesburgMap;
	public GameObject saoPauloMap;
	public GameObject newYorkMap;
	public GameObject hongKongMap;
	public GameObject sydneyMap;

	public GameObject freeFlightDot;
	public GameObject explorationFlightDot;
	public GameObject oceanContainer;

	/// <summary>
	/// Keys are the city display names, which must match the strings from
	/// DestinationsModel.getString and getDestinationsFor; a name missing here makes the Hashtable
	/// return null and the following transform or renderer access throw.
	/// </summary>
	private Hashtable cityMapDot;
	private Hashtable cityLines;
	/// <summary>
	/// Taken from the Zürich dot in Load; every dot is reset to this scale in setDestinationFor.
	/// </summary>
	private Vector3 dotInitialScale;
	
	private List<string> currentDestinations;
	private Dictionary<string, int> currentDestinationsDict;

	public static MapManager self;
	

	public GameObject worldContainer;
	public bool WORLD_LOADED = false;
	
	public void Load(){
		self = this;
		// The camera must be set before any VectorLine is drawn.
		VectorLine.SetCamera( MainController.Instance.mapView.mapCamera );
		cityMapDot = new Hashtable();
		cityLines = new Hashtable();

		cityMapDot.Add("Zürich", zurichMap);
		cityMapDot.Add("Bern", bernMap);
		cityMapDot.Add("Basel", baselMap);
		cityMapDot.Add("Geneva", genevaMap);
		cityMapDot.Add("Lugano", luganoMap);
		cityMapDot.Add("London", londonMap);
		cityMapDot.Add("Johannesburg", johannesburgMap);
		cityMapDot.Add("São Paulo", saoPauloMap);
		cityMapDot.Add("New York", newYorkMap);
		cityMapDot.Add("Hong Kong", hongKongMap);
		cityMapDot.Add("Sydney", sydneyMap);

		dotInitialScale = zurichMap.transform.localScale;
	}
	
	public void setDestinationFor(DESTINATION cityDestination){
		string startCity = MainController.Instance.DestinationsModel.getString(cityDestination);

		// Resetting scale, material and visibility on every dot keeps a previous start city's 1.25
		// enlargement from compounding across calls.
		foreach(GameObject dot in cityMapDot.Values){
			dot.transform.localScale = dotInitialScale;
			dot.renderer.material = dotOnMaterial;
			dot.SetActive(false);
		}

		currentDestinationsDict = MainController.Instance.DestinationsModel.getDestinationsFor(cityDestination);
		currentDestinations = new List<string>(currentDestinationsDict.Keys);
		
		GameObject startCityObj = (GameObject) cityMapDot[startCity];
		// For a reset scale of (1,1,1) the start dot becomes (1.25,1.25,1.25).
		startCityObj.transform.localScale *= 1.25f;
		startCityObj.SetActive(true);
		showStarsForDestination(startCity);

		for(int i = 0; i < currentDestinations.Count; i++){
			GameObject destinationDot = (GameObject) cityMapDot[currentDestinations[i]];
			destinationDot.renderer.material = dotOffMaterial;
			showStarsForDestination(currentDestinations[i]);
			destinationDot.SetActive(true);
		}
		
		// Lines are built in currentDestinations order, so destinationsLines[i] belongs to
		// currentDestinations[i].
		destinationsLines = createDestinationsLines(startCityObj, currentDestinations);
		createDestinationPlanes(destinationsLines);


		// Runs after the dot materials are set, so padlocks replace dotOffMaterial on locked
		// destinations.
		checkMiles (currentDestinationsDict);
	}

	private List<VectorLine>createDestinationsLines(GameObject startCityObj, List<string> destinations){
		List<VectorLine> destLines = new List<VectorLine>();
		Vector3 startingPosition = startCityObj.transform.position;
		for(int i = 0; i < destinations.Count; i++){
			GameObject destinationDot = (GameObject) cityMapDot[destinations[i]];
			Vector3 endingPosition = destinationDot.transform.position;
			// Even indices bow toward +forward and odd ones toward -forward, so neighbouring
			// routes curve apart.
			int alternate = i % 2 == 0 ? 1 : -1; 

			// Controls sit at 25% and 75% of the straight path, lifted 200 units on world Z. For
			// start (0,0,0), end (400,0,0) and i = 0, control1 is (100,0,200) and control2 is
			// (300,0,200).
			Vector3 control1 = startingPosition + (endingPosition - startingPosition) * 0.25f + Vector3.forward * 200 * alternate;
			Vector3 control2 = startingPosition + (endingPosition - startingPosition) * 0.75f + Vector3.forward * 200 * alternate;
			
			// Ordered as MakeCurve expects: first anchor, its control, second anchor, its control.
			Vector3[] points = {startingPosition, control1, endingPosition, control2};
			
			// The 100-point array is what MakeCurve fills with curve samples; the line is named
			// after its destination.
			VectorLine line = new VectorLine(destinations[i], new Vector3[100], lineMaterialOff, MAP_LINE_WIDTH); 
	 		line.MakeCurve(points);
			line.Draw();
			destLines.Add(line);
		}
		return destLines;
	}

	private void createDestinationPlanes(List<VectorLine> destLines) {
		MainController.Instance.mapView.setDestinationsPlanes(destLines);
	}

	
	public void removeAllDestinationLines(){
		VectorLine.Destroy(destinationsLines);
	}

	/// <summary>
	/// maxMiles is the highest value in CampaignsMiles, parsed through its string form. A
	/// non-numeric entry throws FormatException, and an empty table leaves 0. With campaigns at 300
	/// and 800, a destination needing 1000 is locked, while one needing exactly 800 is not, because
	/// the test is strictly greater.
	/// </summary>
	private void checkMiles(Dictionary<string, int> destinationsDict)
	{
		int maxMiles = 0;
		foreach (DictionaryEntry entry in SaveController.instance.CampaignsMiles)
		{
			//has Completed
			if ((int.Parse(entry.Value.ToString())) > maxMiles) {
				maxMiles = int.Parse(entry.Value.ToString());
			}
		}
		
		foreach (KeyValuePair<string, int> dest in destinationsDict)
		{
			if (dest.Value > maxMiles)
			{
				//Locked
				lockDestination(dest);
			}
		}
	}

	/// <summary>
	/// Looks up the destination's index so the map view locks the matching plane button, then puts
	/// the padlock on its dot.
	/// </summary>
	private void lockDestination(KeyValuePair<string, int> dest) {
		
		for(int i = 0; i < currentDestinations.Count; i++)
		{
			if(currentDestinations[i] == dest.Key)
			{

				MainController.Instance.mapView.lockDestination (i, dest.Value);
				GameObject destinationDot = (GameObject) cityMapDot[currentDestinations[i]];
				destinationDot.renderer.material = padlockMaterial;
			}
		}
	}
	
	/// <summary>
	/// Thresholds are &lt;0.3 gives 0, &lt;0.6 gives 1, &lt;1 gives 2, and anything from 1 up gives
	/// 3; for example 0.75 gives 2 stars.
	/// </summary>
	public int getStarsNumber(float accuracy){
		if(accuracy < 0.3){
			return 0;
		} else if(accuracy < 0.6){
			return 1;
		} else if(accuracy < 1){
			return 2;
		} else {
			return 3;
		}
	}

	private void showStarsForDestination(string city){
		// CitiesStat is keyed by the enum's name, not the display name. A city without an entry
		// gets no showStars call.
		var destination = MainController.Instance.DestinationsModel.getEnum(city);
		
		if (GameControl.control.CitiesStat.ContainsKey(destination.ToString())){
			float bestAccuracy = (float) GameControl.control.CitiesStat[destination.ToString()];
			int stars = getStarsNumber(bestAccuracy);

			print ("Best Accuracy for " + city + " is " + bestAccuracy + ", NumStars is " + stars);
			
			GameObject destinationDot = (GameObject) cityMapDot[city];
			destinationDot.GetComponent<FeaturedCityManager>().showStars(stars, starOnMaterial, starOffMaterial);
		}
	}


	/// <summary>
	/// Index -2 highlights free flight and -3 exploration; neither matches a list index, so every
	/// route is switched off. The two special dots are found by name when the fields are unset.
	/// </summary>
	public void onPlanePressed(int planeIndex){
		if (freeFlightDot == null) {
			freeFlightDot = GameObject.Find ("MapFeaturedFreeFlight");
		}
		if (explorationFlightDot == null) {
			explorationFlightDot = GameObject.Find("MapFeaturedExplorationFlight");
		}

		if (planeIndex == -2) {
			freeFlightDot.renderer.material = trainingMaterialOn;
		} else {
			freeFlightDot.renderer.material = trainingMaterial;
		}
		if (planeIndex == -3) {
			explorationFlightDot.renderer.material = explorationMaterialOn;
		} else {
			explorationFlightDot.renderer.material = explorationMaterial;
		}

		for(int i = 0; i < currentDestinations.Count; i++){
			GameObject destinationDot = (GameObject) cityMapDot[currentDestinations[i]];
			if(i == planeIndex){
				destinationDot.renderer.material = dotOnMaterial;
				destinationsLines[i].material = lineMaterialOn;
			} else {
				if (destinationDot.renderer.material != padlockMaterial)
					destinationDot.renderer.material = dotOffMaterial;
				destinationsLines[i].material = lineMaterialOff;
			}

		}
		// Re-applied after the loop so locked dots end up showing the padlock again.
		checkMiles (currentDestinationsDict);
	}

	/// <summary>
	/// A city dot acts like its plane button when that button is active; otherwise the dot shakes.
	/// </summary>
	public void onDestinationPressed(GameObject mapDot){

		if (mapDot.name == "MapFeaturedFreeFlight" || mapDot.name == "MapFeaturedExplorationFlight") {
			MainController.Instance.mapView.onPlanePressed(mapDot);
		}


		for(int i = 0; i < currentDestinations.Count; i++){
			if( mapDot == (GameObject) cityMapDot[currentDestinations[i]] ){
				if(MainController.Instance.mapView.planesButtons[i].gameObject.activeSelf)
					MainController.Instance.mapView.onPlanePressed(MainController.Instance.mapView.planesButtons[i].gameObject);
				else
					ShakeObject.AddEffect(mapDot, 0.7f, 15f, 0, new Vector3(1, 0, 1), true);
			}
		}
	}

	/// <summary>
	/// -2 and -3 start free or exploration flight; any other value indexes currentDestinations.
	/// Every path destroys the route lines.
	/// </summary>
	public void onDestinationSelected(int destinationIndex){
		if(destinationIndex == -2){
		    MainController.Instance.onFreeFlightSelected();
			removeAllDestinationLines();
			return;
		}
		if(destinationIndex == -3){
		    MainController.Instance.onExplorationFlightSelected();
			removeAllDestinationLines();
			return;
		}
		Debug.Log("destination selected: " + currentDestinations[destinationIndex]);
		MainController.Instance.onDestinationSelected(currentDestinations[destinationIndex]);
		removeAllDestinationLines();

	}

	public void onBackPressed(){
		removeAllDestinationLines();
	}

	
	public void hideOcean(){
		// oceanContainer is only filled by loadWorldModels or the inspector, hence the check.
		if(oceanContainer != null){
			oceanContainer.SetActive(false);
		}
	}

	public void showOcean(){
		if(oceanContainer != null){
			oceanContainer.SetActive(true);
		}
	}

		
	/// <summary>
	/// Yields one frame after the sea and after each of the eight world sections, which are
	/// registered in airplaneController.worldSections. WORLD_LOADED is set right after
	/// createWorldCities is started, not when that coroutine finishes.
	/// </summary>
	public IEnumerator loadWorldModels(){
		Debug.Log("loading ocean...");
		GameObject seaModel = Instantiate(Resources.Load("LoadablePrefabs/World/BRIRITOR_Sea",typeof(GameObject))) as GameObject;
		seaModel.transform.parent = worldContainer.transform;
		oceanContainer = seaModel;
	
		yield return null;
		for(int i = 1; i <= 8; i++){
			GameObject earthSplit = Instantiate( Resources.Load("LoadablePrefabs/World/BRIRITOR_World" + i ,typeof(GameObject))) as GameObject;
			earthSplit.transform.parent = worldContainer.transform;
			MainController.Instance.airplaneController.worldSections.Add(earthSplit);
			
			yield return null;
		}

		StartCoroutine(MainController.Instance.createWorldCities());
		WORLD_LOADED = true;
	}
}
