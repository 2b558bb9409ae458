/*
 * Aircraft selection screen. The player steps through aircraft with next and previous buttons, and
 * each one is centred in a grid with its translated name, description and counter. An unlocked
 * aircraft can be flown; a locked one can be unlocked with coins. currentAircraft indexes the
 * parallel arrays of hangar objects, view objects, name keys, description keys and coin costs, so
 * all of them must line up with the HANGAR_AIRCRAFTS values. Go or skip writes the chosen hangar
 * object to the hangar manager and MainController before handing control over. Unlocks are stored
 * in GameControl flags, which centerOnAircraft reads to pick the go or unlock button.
 */
using UnityEngine;

public class HangarView : View
{
	public UIButton goButton;
	public UIButton backToMapButton;
	public UIButton unlockButton;
	public UIButton nextButton;
	public UIButton previousButton;
	public UIButton skipFlightButton;
	
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UILabel counterLabel;
	public UILabel unlockButtonLabel;
	public UILabel trainingCoinsStatusLabel;
	public UILabel skipFLightLabel;
	
	public UISprite padlockSprite;
	
	public UICenterOnChild gridCenter;
	
	/// <summary>
	/// Both indexed by (int)currentAircraft: the hangar object is handed to the hangar manager,
	/// while the view object is what the grid centres on and what receives tap handlers.
	/// </summary>
	public GameObject[] aircraftsObjectsInHangar;
	public GameObject[] aircraftsObjectsInView;
	
	public string[] aircraftsNameKeys;
	public string[] aircraftsDescriptionKeys;
	
	public HANGAR_AIRCRAFTS currentAircraft;
	
	Color semiTransparent;
	/// <summary>
	/// Unlock price per aircraft with the same indexing; a cost of 0 keeps the unlock button
	/// enabled whatever the coin balance.
	/// </summary>
	public int[] aircraftsCoinCost;
	const int SKIP_FLIGHT_COST = 30;
	
	/// <summary>
	/// Single taps on the shown aircraft, reset on show and on every next or previous, so the
	/// second tap on the same aircraft acts as pressing go.
	/// </summary>
	int tapCount=0;
	
	public HangarView() {
	} 

	public override void init() {
		UIEventListener.Get(goButton.gameObject).onClick += onGoButtonPressed;
		UIEventListener.Get(nextButton.gameObject).onClick += onNextButtonPressed;
		UIEventListener.Get(previousButton.gameObject).onClick += onPreviousButtonPressed;
		UIEventListener.Get(backToMapButton.gameObject).onClick += onBackToMapPressed;
		UIEventListener.Get(unlockButton.gameObject).onClick += onUnlockButtonPressed;
		UIEventListener.Get(skipFlightButton.gameObject).onClick += onSkipFlightPressed;
		
		for(int i=0; i<aircraftsObjectsInView.Length; i++){
			UIEventListener.Get(aircraftsObjectsInView[i]).onDoubleClick += onDoubleClickAircraft;
			UIEventListener.Get(aircraftsObjectsInView[i]).onClick += onClickAircraft;
		}
		
		semiTransparent = new Color(0f, 0f, 0f, 0.5f);
	}
	
	override public void show() {
		base.show();
		
		
		// In free or exploration flight the skip button is hidden. Otherwise it is shown and
		// enabled only with at least 30 coins: 29 coins disables it, 30 enables it.
		if(StateController.freeFlightMode || StateController.explorationFlightMode){
			NGUITools.SetActive(skipFlightButton.gameObject, false);
			showStatus();
		}else{
			NGUITools.SetActive(skipFlightButton.gameObject, true);
			
			if(GameControl.control.PlayerCoins < SKIP_FLIGHT_COST){ //disable skip flight button when player doesn't have enough coins
				skipFlightButton.isEnabled = false;
			}else{
				skipFlightButton.isEnabled = true;
			}
			
			// Produces the translated label, a line break, then "(30 Coins)".
			skipFLightLabel.text = TranslationManager.translate("SKIP_FLIGHT_LABEL") + "\n(" + SKIP_FLIGHT_COST + " Coins)";
			
			showStatus();
		}
		
		// Go is shown and unlock hidden as a default; centerOnAircraft then switches them by the
		// current aircraft's lock state.
		hideUnlockButton();
		showGoButton();
		
		tapCount = 0;
		
		centerOnAircraft(currentAircraft);
	}
	
	
	//UI State manipulations
	
	void showGoButton(){
		NGUITools.SetActive(goButton.gameObject, true);
	}
	
	void hideGoButton(){
		NGUITools.SetActive(goButton.gameObject, false);
	}
	
	void showUnlockButton(){
		NGUITools.SetActive(unlockButton.gameObject, true);
		NGUITools.SetActive(padlockSprite.gameObject, true);
	}
	
	
	void hideUnlockButton(){
		NGUITools.SetActive(unlockButton.gameObject, false);
		NGUITools.SetActive(padlockSprite.gameObject, false);
	}
	
	public void activateGoButton () {
		goButton.isEnabled = true;
	}
	
	// Button callbacks
	
	public void onGoButtonPressed (GameObject o) 
	{
		//ignore button press when the aircraft is locked and there is a padlock over it
		if(padlockSprite.isVisible){
			return;
		}
		
		
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		
		MainController.Instance.hangarManager.aircraftSelected = aircraftsObjectsInHangar [(int)currentAircraft ]; // Set it for the model
		//currentAircraftUsed set here so it's available for other systems like the world map view
		MainController.Instance.currentAircraftUsed = MainController.Instance.hangarManager.aircraftSelected;
		
		// The hangar manager takes over only after the selected aircraft has been stored on it and
		// on MainController.
		MainController.Instance.hangarManager.onGoButtonPressed();
		
		NGUITools.SetActive(trainingCoinsStatusLabel.gameObject, false);
		
	}
	
	void onSkipFlightPressed(GameObject sender)
	{
		// Relies on the button being disabled below 30 coins (on show and after an unlock); nothing
		// here checks the balance again.
		GameControl.control.PlayerCoins -=  SKIP_FLIGHT_COST;
		// The coin display is refreshed right after the deduction so the new balance shows before
		// the flight is handed off.
		updateCoinsLabel(GameControl.control.PlayerCoins, 0);
		
		MainController.Instance.hangarManager.aircraftSelected = aircraftsObjectsInHangar [(int)currentAircraft ]; // Set it for the model
		//currentAircraftUsed set here so it's available for other systems like the world map view
		MainController.Instance.currentAircraftUsed = MainController.Instance.hangarManager.aircraftSelected;
		Debug.LogWarning(MainController.Instance.currentAircraftUsed.name);
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		MainController.Instance.hangarManager.onSkipFlightPressed();
	}
	
	void onBackToMapPressed (GameObject sender)
	{
		NGUITools.SetActive(trainingCoinsStatusLabel.gameObject, false);
		MainController.Instance.onBackToMapPressed ();
	}
	
	void onNextButtonPressed (GameObject sender)
	{
		int currentIndex = (int)currentAircraft;
		
		int nextIndex = currentIndex + 1;
		// Wraps forward: with five aircraft, index 4 goes back to 0.
		if (nextIndex >= aircraftsObjectsInHangar.Length) {
			nextIndex = 0;
		}
		
		currentAircraft = (HANGAR_AIRCRAFTS)nextIndex;
		
		centerOnAircraft(currentAircraft);
		
		tapCount=0;
	}

	void onPreviousButtonPressed (GameObject sender)
	{
		int currentIndex = (int)currentAircraft;
		
		int prevIndex = currentIndex - 1;
		// Wraps backward: index 0 goes to the last index, Length-1.
		if (prevIndex < 0) {
			prevIndex = aircraftsObjectsInHangar.Length-1;
		}
		
		currentAircraft = (HANGAR_AIRCRAFTS)prevIndex;
		
		centerOnAircraft(currentAircraft);
		
		tapCount = 0;
	}
	
	void onUnlockButtonPressed(GameObject sender)
	{
		// Only the four lockable aircraft are handled; any other value, such as JET, returns
		// before any coins are taken.
		switch (currentAircraft)
		{
			case HANGAR_AIRCRAFTS.BALLOON:
				GameControl.control.unlockedBalloon = true; 
				break;
			case HANGAR_AIRCRAFTS.BIPLANE:
				GameControl.control.unlockedBiplane = true;
				break;
			case HANGAR_AIRCRAFTS.SOLAR:
				GameControl.control.unlockedSolarplane = true;
				break;
			case HANGAR_AIRCRAFTS.HELICOPTER:
				GameControl.control.unlockedHelicopter = true;
				break;
			default:
				return;
		}
		
		// The deduction has no balance check here; it relies on centerOnAircraft having disabled
		// the button when coins are short.
		int unlockCost = aircraftsCoinCost[(int)currentAircraft];
		GameControl.control.PlayerCoins -= unlockCost;
		
		updateCoinsLabel (GameControl.control.PlayerCoins, 0);
		// Rechecked because the unlock can drop the balance below the skip cost: 40 coins minus a
		// 20-coin unlock leaves 20, which disables skip.
		skipFlightButton.isEnabled = GameControl.control.PlayerCoins >= SKIP_FLIGHT_COST;
		
		GameObject currAircraft = aircraftsObjectsInView[(int)currentAircraft];
		// Spins the aircraft one full turn around the up axis over 1.5 seconds as unlock feedback.
		iTween.RotateAdd(currAircraft, Vector3.up * 360f, 1.5f);

		MainController.Instance.audioManager.playAudio (SOUNDS.ANSWER_CORRECT);
		
		// Swaps the padlock and unlock button for the go button without re-centering the grid.
		setAircraftUnlocked();
		
		MainController.Instance.onAircraftUnlocked(currentAircraft);
	}
	
	void onDoubleClickAircraft(GameObject sender){
		// Double clicks and second taps both route through onGoButtonPressed, which ignores them
		// while the padlock is visible.
		onGoButtonPressed(sender);
	}
	
	void onClickAircraft(GameObject sender){
		tapCount++;
		
		// Only the exact second tap triggers go; a third tap does nothing until show or an
		// aircraft change resets the count.
		if(tapCount == 2){
			onGoButtonPressed(sender);
		}
	}
	
	void centerOnAircraft(HANGAR_AIRCRAFTS a){
		gridCenter.CenterOn(aircraftsObjectsInView[(int)a].transform);
		
		// The counter is one-based, so index 0 of five shows 1/5.
		counterLabel.text = ((int)a+1) + "/" + aircraftsObjectsInView.Length;
		nameLabel.text = TranslationManager.translate( aircraftsNameKeys[(int)a] );
		descriptionLabel.text = TranslationManager.translate( aircraftsDescriptionKeys[(int)a] );
		
		int coinCost = aircraftsCoinCost[(int)a];
		// JET is always treated as unlocked. The other four check their GameControl flag and, when
		// locked, format the cost into the translated unlock label.
		switch(a){
			case HANGAR_AIRCRAFTS.BALLOON:
				if(GameControl.control.unlockedBalloon){
					setAircraftUnlocked();
				}else{
					setAircraftLocked();
					unlockButtonLabel.text = string.Format(TranslationManager.translate("UNLOCK_LABEL"), coinCost);
				}
				break;
			case HANGAR_AIRCRAFTS.BIPLANE:
				if(GameControl.control.unlockedBiplane){
					setAircraftUnlocked();
				}else{
					setAircraftLocked();
					unlockButtonLabel.text = string.Format(TranslationManager.translate("UNLOCK_LABEL"), coinCost);
				}
				break;
			case HANGAR_AIRCRAFTS.SOLAR:
				if(GameControl.control.unlockedSolarplane){
					setAircraftUnlocked();
				}else{
					setAircraftLocked();
					unlockButtonLabel.text = string.Format(TranslationManager.translate("UNLOCK_LABEL"), coinCost);
				}
				break;
			case HANGAR_AIRCRAFTS.HELICOPTER:
				if(GameControl.control.unlockedHelicopter){
					setAircraftUnlocked();
				}else{
					setAircraftLocked();
					unlockButtonLabel.text = string.Format(TranslationManager.translate("UNLOCK_LABEL"), coinCost);
				}
				break;
			case HANGAR_AIRCRAFTS.JET:
				setAircraftUnlocked();
				break;
			default:
				break;
		}
		
		if(coinCost != 0 && GameControl.control.PlayerCoins < coinCost ){ //disable unlock button when player doesn't have enough coins
				unlockButton.isEnabled = false;
			}else{
				unlockButton.isEnabled = true;
			}
		
		
	}
	
	/// <summary>
	/// Locked state shows the padlock and unlock button and hides go; the padlock's visibility is
	/// what onGoButtonPressed checks.
	/// </summary>
	void setAircraftLocked(){
		hideGoButton();
		showUnlockButton();
	}
	
	void setAircraftUnlocked(){
		hideUnlockButton();
		showGoButton();
	}
}
