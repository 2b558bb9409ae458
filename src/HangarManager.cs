/*
 * Runs the hangar scene where the player picks an aircraft from docks, with coin-based unlocking
 * for every dock except the one named AirplaneDock. Selecting raises the aircraft and spins its
 * selection marker; tapping the same aircraft again, or pressing Go, hands it to the airplane
 * controller and disables the hangar camera. The camera's enabled flag doubles as the guard that
 * blocks selection while a takeoff or landing animation plays. Unlock state lives in GameControl
 * and is re-read through UnlockCriteria, whose padlocks buy an aircraft when tapped.
 */
using System.Collections.Generic;
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Events;

public class HangarManager : MonoBehaviour {

	public GameObject hangar;
	public Camera hangarCamera;
	public GameObject airplaneDock;
	public GameObject balloonDock;
	public GameObject solarPlaneDock;
	public GameObject biplaneDock;
	public GameObject helicopterDock;
	public GameObject airportLines;

	private List<GameObject> aircraftsDocks;
	public List<GameObject> selectionCircles;

	public GameObject aircraftSelected;

	[HideInInspector]
	public List<UnlockCriteria> unlocks = new List<UnlockCriteria>();
	
	void Start () {
		// Docks are compared as objects in dockSelectedAircraft but by GameObject name in
		// CheckIfUnlocked and UnlockCriteria, so dock names must stay exactly AirplaneDock,
		// BiplaneDock, SolarPlaneDock, BalloonDock and HelicopterDock.
		aircraftsDocks = new List<GameObject>() { airplaneDock, balloonDock, solarPlaneDock, biplaneDock, helicopterDock };
		// Each criterion looks up its Padlock child and subscribes to its tap at construction, so
		// the docks must be assigned before Start; prices are 100, 1000, 500 and 3000 coins.
		unlocks.AddMultiple(
			new UnlockCriteria(solarPlaneDock, 100),
			new UnlockCriteria(biplaneDock, 1000),
			new UnlockCriteria(balloonDock, 500),
			new UnlockCriteria(helicopterDock, 3000)
		);
	}

	public void showHangar(){
		hangar.SetActive(true);
		if(aircraftSelected!=null){
			// Returns the previous selection to its dock before clearing it, so reopening the
			// hangar starts with nothing raised.
			dockSelectedAircraft();
			aircraftSelected = null;
		}
		airportLines.SetActive(false);
		foreach(GameObject s in selectionCircles)
			s.renderer.enabled = false;
		hangarCamera.enabled = true;
	}

	public void hideHangar(){
		MainController.Instance.hangarView.hide();
		hangarCamera.enabled = false;
		hangar.SetActive(false);
	}

	public void dockSelectedAircraft(){
		for( int i = 0; i < aircraftsDocks.Count; i++){
			if(aircraftsDocks[i].GetComponent<HangarDockController>().aircraft == aircraftSelected){
				aircraftsDocks[i].GetComponent<HangarDockController>().dockAircraft();
			}
		}
	}

	public bool CheckIfUnlocked(GameObject dock) {
		if(dock.name == "AirplaneDock") {
			return true;
		}

		foreach (UnlockCriteria crit in unlocks) {
			if(dock.name == crit.dock.name) {
				return crit.IsUnlocked();
			}
		}

		Debug.LogWarning("Dock not found in docks");
		return false;
	}

	public void onAircraftSelected(GameObject aircraft, GameObject dockSelection){
		Debug.Log("selecting aircraft " + aircraft.name);
		if(!hangarCamera.enabled){
			Debug.Log("Can't select aircraft, Takeoff/Landing animation is active");
			return;
		}

		// The dock is taken as the aircraft's parent, so each aircraft must sit directly under its
		// dock object.
		if(!CheckIfUnlocked(aircraft.transform.parent.gameObject)){
			Debug.Log("Can't select aircraft since it's not unlocked yet", dockSelection);
			return;
		}

		if(aircraft == aircraftSelected){
			onGoButtonPressed();
			return;
		}

		MainController.Instance.audioManager.playAudio( SOUNDS.BUTTON_PRESSED );

		// Undoes the previous selection: its tweens stop, it snaps back to its dock's origin, and
		// the looping marker spin, found by its tween name, stops.
		if(aircraftSelected !=null){
			iTween.Stop(aircraftSelected);
			aircraftSelected.transform.localPosition = Vector3.zero;
			iTween.StopByName("dockSelectionRotation");
		}

		aircraftSelected = aircraft;

		// Lifts the aircraft by 5 world units over 0.2 seconds from its current position.
		iTween.MoveTo(aircraftSelected, iTween.Hash("position", aircraftSelected.transform.position + Vector3.up*5, "time", 0.2f, "easetype", iTween.EaseType.easeOutSine));

		iTween.RotateAdd(dockSelection, iTween.Hash("name", "dockSelectionRotation", "z",360f, "time",3f, "looptype", iTween.LoopType.loop, "easetype", iTween.EaseType.linear ));

		MainController.Instance.hangarView.activateGoButton();
	}

	public void onGoButtonPressed(){
		hangarCamera.enabled = false;
		MainController.Instance.airplaneController.switchAircraft(aircraftSelected);
		MainController.Instance.onAircraftSelected();
	}
	
	public void onSkipFlightPressed(){
		hangarCamera.enabled = false;
		MainController.Instance.onSkipFlightSelected();
	}

	public void onTakeOffAnimationStart(){
		airportLines.SetActive(true);
		iTween.StopByName("dockSelectionRotation");
	}

	public void onLandingAnimationStart(){
		airportLines.SetActive(true);
	}

	/// <summary>
	/// A simple data structure to keep track of unlock states and
	/// Unlock an aircraft, when possible
	/// </summary>
	public class UnlockCriteria {
		public GameObject dock;
		private GameObject plane;
		private GameObject padlockSprite;
		private int coinCost;

		public bool isUnlocked;

		private static Dictionary<string, int> dl;
		
		private static Dictionary<string, int> dm;

		/// <summary>
		/// coinCost is the unlock price in coins. Expects a "Padlock" child with a TapGesture
		/// and a "TextMesh" child of its own.
		/// </summary>
		public UnlockCriteria(GameObject dock, int coinCost) {
			this.dock = dock;
			padlockSprite = dock.transform.Find("Padlock").gameObject;
			this.coinCost = coinCost;
			plane = dock.GetComponent<HangarDockController>().aircraft;
			padlockSprite.GetComponent<TapGesture>().StateChanged += TryDoUnlock;
			UpdateState();
		}

		public void TryDoUnlock(object sender, GestureStateChangeEventArgs e) {
			// Only a recognized tap on a still-locked padlock proceeds. Example: with 1200 coins,
			// the biplane at 1000 leaves 200, and isUnlocked then stops later taps from charging
			// again.
			if (e.State != Gesture.GestureState.Recognized || isUnlocked) return;
			if(GameControl.control.PlayerCoins >= coinCost) {
				GameControl.control.PlayerCoins -= coinCost;
				MainController.Instance.hangarView.updateCoinsLabel(GameControl.control.PlayerCoins, 0);
				isUnlocked = true;
				Debug.Log("Name is " + dock.name);
				switch (dock.name)
				{
					case "BiplaneDock":
					GameControl.control.unlockedBiplane = true;
					break;
					case "SolarPlaneDock":
					GameControl.control.unlockedSolarplane = true;
					break;
					case "BalloonDock":
					GameControl.control.unlockedBalloon = true;
					break;
					case "HelicopterDock":
					GameControl.control.unlockedHelicopter = true;
					break;
				}
				Debug.Log("Unlocked!");
				UpdateState();
			}
			else {
				Debug.Log("Not enough Coins (Needed: " + coinCost + ")");
				ShakeObject.AddEffect(plane, 0.7f, 1.5f, 0f, new Vector3(1,0,1), false);
			}
		}

		public bool IsUnlocked() {
			// Re-reads the GameControl flag on each call, so a change made outside this object is
			// picked up.
			UpdateState();
			return isUnlocked;
		}

		public void UpdateState() {
			// Names not in the switch keep the current isUnlocked; the padlock is hidden when
			// unlocked and otherwise shows the coin price.
			switch (dock.name)
			{
				case "BiplaneDock":
				isUnlocked = GameControl.control.unlockedBiplane;
				break;
				case "SolarPlaneDock":
				isUnlocked = GameControl.control.unlockedSolarplane;
				break;
				case "BalloonDock":
				isUnlocked = GameControl.control.unlockedBalloon;
				break;
				case "HelicopterDock":
				isUnlocked = GameControl.control.unlockedHelicopter;
				break;
			}
			
			TextMesh padlockText = padlockSprite.transform.Find("TextMesh").GetComponent<TextMesh>();
			if (isUnlocked) {
				padlockSprite.SetActive(false);
				padlockText.text = string.Empty;
			}
			else {
				padlockSprite.SetActive(true);
				padlockText.text = coinCost.ToString();
			}
		}
	}
}
