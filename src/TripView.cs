/*
 * Drives the in-flight HUD. init wires the NGUI buttons to handlers, and show lays out the
 * controls for a normal, free-flight or exploration trip, freezing the game behind the tutorial
 * when that setting is on. The pause, resume, back and tutorial handlers switch between the paused
 * and running layouts and set Time.timeScale. Coins collected during a trip build up in tripCoins
 * through AddTripCoins or setTripCoins, and each change is drawn by updateTripCoinsLabel. At the
 * end, ShowCoinTransferAnimation credits the player's total (outside free flight) and arms Update,
 * which counts tripCoins down one step at a time while the label shows them moving into that
 * total.
 */
using UnityEngine;
using TouchScript.Gestures;

public class TripView : View {

	public UIButton pauseButton;
	public UIButton abortButton;
	public UIButton backButton;
	public UIButton resumeButton;
	public GameObject tutorialContainer;
    public UIButton tickButton;
    public UISprite tick;
    public UIButton okButton;
    public UILabel trainingCoinsNowLabel;
    public UILabel trainingCoinsBestLabel;
    public UILabel trainingCoinsStatusLabel;
    public UISprite compassSprite;
    public UISprite arrowSprite;

    /// <summary>
    /// Seconds between single-coin steps of the transfer animation; ShowCoinTransferAnimation
    /// overwrites it from tripCoins before each run.
    /// </summary>
    float animationTimeStep = 0.2f;
    public int tripCoins;
    bool animationActive;
    /// <summary>
    /// Running total shown beside tripCoins while the animation runs outside free flight. It starts
    /// at the pre-credit PlayerCoins and gains one per step while tripCoins loses one, so their sum
    /// stays at the credited total.
    /// </summary>
    int animationTransferedCoins;
    /// <summary>
    /// Time gathered toward the next step; Update subtracts one step rather than zeroing it, so
    /// leftover time carries into the next step.
    /// </summary>
    float animationTimeCounter;
    bool ticked;
    /// <summary>
    /// Only the pause button handler sets this true, and back or resume set it false; the tutorial
    /// pause in show does not change it.
    /// </summary>
    public bool gamePaused;

    public GameObject missionContainer;
    public UILabel missionLabel;
    public GameObject finishLine;



    public override void init() {
		UIEventListener.Get(pauseButton.gameObject).onClick+= onPausePressed;
		// Abort and back share one handler, which ends the flight.
		UIEventListener.Get(abortButton.gameObject).onClick+= onBackPressed;
		UIEventListener.Get(backButton.gameObject).onClick+= onBackPressed;
		UIEventListener.Get(resumeButton.gameObject).onClick+= onResumePressed;
        UIEventListener.Get(okButton.gameObject).onClick += onTutorialOkPressed;
        UIEventListener.Get(tickButton.gameObject).onClick += onTickPressed;

        gamePaused = false;
    }

    public override void show() {
		base.show ();

        showTripCoinsLabel();
        showStatus();
        showPauseButton();
        hideBackButton();
        hideResumeButton();
        HideTrainingStatus();
        // In exploration mode the mission panel keeps its current state; every other mode hides
        // it.
        if (!StateController.explorationFlightMode)
            hideMission();


        // Free flight replaces the status bar and pause button with the best and current coin
        // labels and an abort button.
        if (StateController.freeFlightMode) {
            updateTripCoinsLabel();
            hideStatus();
            ShowTrainingStatus();
            hidePauseButton();
            showAbortButton();
        }
        else
            hideAbortButton();


        // The setting is compared as a string. When it matches, the trip starts at timeScale 0
        // behind the tutorial, and onTutorialOkPressed later restores the layout for the current
        // mode.
        if (GameControl.control.ShowTutorial == "True") {
            pauseGame();
            hideStatus();
            HideTrainingStatus();
            showTutorial();
            hideAbortButton();
            ticked = false;
        }
		else {
			hideTutorial();
        }

        if (StateController.explorationFlightMode) {
            NGUITools.SetActive(compassSprite.gameObject, true);
        }
        else {
            NGUITools.SetActive(compassSprite.gameObject, false);
        }

        if(StateController.freeFlightMode) {
            finishLine.SetActive(true);
        }
        else {
            finishLine.SetActive(false);
        }

        // The plus label is given text and then deactivated; this class only ever deactivates it.
        coinsPlusLabel.text = "[FF0000] + 1234567890";
        NGUITools.SetActive(coinsPlusLabel.gameObject, false);

    }

    /// <summary>
    /// Moves one coin per animationTimeStep seconds while animationActive is set. Time.deltaTime is
    /// scaled, so the count freezes while the game sits at timeScale 0. At most one coin moves per
    /// frame, even if the counter holds several steps.
    /// </summary>
    void Update() {
        if (!animationActive)
            return;

        // Handles a transfer started with no trip coins: the flag clears and the label shows the
        // plain total at once.
        if (tripCoins == 0) {
            animationActive = false;
            updateTripCoinsLabel();
            return;
        }

        animationTimeCounter += Time.deltaTime;

        if(animationTimeCounter >= animationTimeStep) {
            animationTimeCounter -= animationTimeStep;
            tripCoins--;
            // Free flight only counts down; nothing was credited, so no running total is advanced.
            if (!StateController.freeFlightMode) {
                animationTransferedCoins++;
            }

            updateTripCoinsLabel();
            if (tripCoins <= 0)
                animationActive = false;
        }

    }

	void hideBackButton(){
        NGUITools.SetActive(backButton.gameObject, false);
	}

    void showAbortButton() {
        NGUITools.SetActive(abortButton.gameObject, true);
    }

    void hideAbortButton() {
        NGUITools.SetActive(abortButton.gameObject, false);
    }

    void showBackButton(){
        NGUITools.SetActive(backButton.gameObject, true);
	}
	
	void showPauseButton(){
        NGUITools.SetActive(pauseButton.gameObject, true);
	}
	
	public void hidePauseButton(){
        NGUITools.SetActive(pauseButton.gameObject, false);
	}
	
	void showResumeButton(){
        NGUITools.SetActive(resumeButton.gameObject, true);
	}
	
	void hideResumeButton(){
        NGUITools.SetActive(resumeButton.gameObject, false);
	}

	void showTutorial(){
		NGUITools.SetActive (tutorialContainer, true);
        // The tick mark starts hidden, matching ticked being reset to false in show.
        NGUITools.SetActive(tick.gameObject, false);
    }
	void hideTutorial(){
		NGUITools.SetActive (tutorialContainer, false);
	}

	public void hideTripCoinsLabel (){
        NGUITools.SetActive(coinsLabel.gameObject, false);
	}
	
	void showTripCoinsLabel(){
        NGUITools.SetActive(coinsLabel.gameObject, true);
	}

    void ShowTrainingStatus() {
        NGUITools.SetActive(trainingCoinsBestLabel.gameObject, true);
        NGUITools.SetActive(trainingCoinsNowLabel.gameObject, true);
        NGUITools.SetActive(trainingCoinsStatusLabel.gameObject, true);
    }

    void HideTrainingStatus() {
        NGUITools.SetActive(trainingCoinsBestLabel.gameObject, false);
        NGUITools.SetActive(trainingCoinsNowLabel.gameObject, false);
        NGUITools.SetActive(trainingCoinsStatusLabel.gameObject, false);
    }

    public void showMission() {
        NGUITools.SetActive(missionContainer.gameObject, true);
    }

    public void hideMission() {
        NGUITools.SetActive(missionContainer.gameObject, false);
    }

    public void setMissionLabel(string t) {
        missionLabel.text = t;
    }

    /// <summary>
    /// Freezes scaled time and swaps the pause button's normal sprite; resumeGame restores
    /// timeScale 1 and the pressed sprite. Each fires its matching EventsManager event.
    /// </summary>
    void pauseGame(){
		Time.timeScale = 0f;
		pauseButton.normalSprite = pauseButton.disabledSprite;
        EventsManager.TriggerPause();
	}
	
	void resumeGame(){
		Time.timeScale = 1f;
		pauseButton.normalSprite = pauseButton.pressedSprite;
        EventsManager.TriggerResume();
    }

	public void ResetTripCoins(){
        tripCoins = 0;
        updateTripCoinsLabel();

    }

    /// <summary>
    /// A running animation is cancelled and its count is discarded before adding, so new coins
    /// start from zero rather than from a half-counted value. The sum is clamped at zero; for
    /// example, 3 plus -5 gives 0. In free flight, a higher total becomes the coin record at once.
    /// </summary>
    public void AddTripCoins(int amount) {
        if (animationActive) {
            animationActive = false;
            tripCoins = 0;
            animationTransferedCoins = 0;
        }

        tripCoins += amount;
        tripCoins = Mathf.Max(0, tripCoins);


        if (StateController.freeFlightMode) {
            if(tripCoins > GameControl.control.FreeFlightCoinRecord) {
                GameControl.control.FreeFlightCoinRecord = tripCoins;
            }
        }
        updateTripCoinsLabel();
    }

    /// <summary>
    /// Free flight writes the best and current counts to the training labels, and picks the
    /// singular key from tripCoins. Other modes write one coins label that combines trip and player
    /// coins, and pick the singular key from the displayed total.
    /// </summary>
    void updateTripCoinsLabel() {
        string key = "COINS_LABEL";
        if (StateController.freeFlightMode) {

            string grayColor = "[666666]";
            string redColor = "[FF0000]";
            string bestScore = GameControl.control.FreeFlightCoinRecord.ToString();

            trainingCoinsBestLabel.text = grayColor + bestScore + " " + TranslationManager.translate("COINS_BEST_LABEL");

            if (tripCoins == 1 && !animationActive) {
                key = "COINS_LABEL_SINGLE";
            }

            trainingCoinsNowLabel.text = redColor + tripCoins + " " + TranslationManager.translate(key);

        }
        else {
            string blackColor = "[000000]";
            string redColor = "[FF0000]";

            int playerCoins = GameControl.control.PlayerCoins;

            if (tripCoins >= 0) {

                // During the animation the displayed total is the running count, not the already
                // credited PlayerCoins.
                if (animationActive)
                    playerCoins = animationTransferedCoins;

                if (playerCoins == 1) {
                    key = "COINS_LABEL_SINGLE";
                }

                if (tripCoins > 0) {
                    // Outside the animation, exploration shows only the total, and the trip coins
                    // go into the mission label below.
                    if (StateController.explorationFlightMode && !animationActive)
                        coinsLabel.text = blackColor + playerCoins + " " + TranslationManager.translate(key);
                    else
                        coinsLabel.text = redColor + tripCoins + " + " + blackColor + playerCoins + " " + TranslationManager.translate(key);
                }
                else {
                    coinsLabel.text = blackColor + playerCoins + " " + TranslationManager.translate(key);
                }
                coinsPlusLabel.text = string.Empty;
                NGUITools.SetActive(coinsPlusLabel.gameObject, false);


                if(StateController.explorationFlightMode && !animationActive) {
                    setMissionLabel(string.Format(TranslationManager.translate("EXPLORATION_MISSION_LABEL"), MainController.Instance.randomCity, tripCoins));
                }
            }
            else {
                // Negative tripCoins leave coinsLabel unchanged and only hide the plus label.
                NGUITools.SetActive(coinsPlusLabel.gameObject, false);
            }

        }
    }

    /// <summary>
    /// Outside free flight, the coins are credited to PlayerCoins and PlayerCoinsLifetime at once,
    /// and the animation, started 0.6 s later, is display only. Example: PlayerCoins 10 and
    /// tripCoins 3 give a step of min(0.25, 2.5/3) = 0.25, and the label runs 2 + 11, 1 + 12, then
    /// 13. With 20 coins the step is 0.125, so the run stays near 2.5 s. With 0 coins the division
    /// gives infinity and Min picks 0.25. Free flight uses 1/tripCoins, credits nothing and starts
    /// at once.
    /// </summary>
    public void ShowCoinTransferAnimation() {
        if (!StateController.freeFlightMode) {
            animationTimeStep = Mathf.Min(0.25f, 2.5f / tripCoins);
            animationTransferedCoins = GameControl.control.PlayerCoins;
            GameControl.control.PlayerCoins += tripCoins;
            GameControl.control.PlayerCoinsLifetime += tripCoins;

            Invoke("StartAnimation", 0.6f);
        }
        else {
            animationTimeStep = Mathf.Min(0.25f, 1f / tripCoins);
            StartAnimation();
        }
    }

    public void setTripCoins(int n) {
        tripCoins = n;
        updateTripCoinsLabel();
    }

    /// <summary>
    /// Called by name through Invoke in ShowCoinTransferAnimation, so renaming it breaks the
    /// delayed start.
    /// </summary>
    void StartAnimation() {
        animationActive = true;
    }

    /// <summary>
    /// The bearing is clockwise from north, while a positive z rotation turns the sprite
    /// counterclockwise, hence the negation. For example, a target due east gives 90 and a z
    /// rotation of -90.
    /// </summary>
    public void setCompass(GeoPoint p1, GeoPoint p2) {

        float bearingDegs = bearing(p1, p2);
        arrowSprite.transform.rotation = Quaternion.Euler(0, 0, -bearingDegs);
    }

    /// <summary>
    /// Initial great-circle bearing from coordinate1 to coordinate2, with inputs treated as
    /// degrees. Atan2 returns -180 to 180, so adding 360 and taking % 360 maps the result into 0 up
    /// to 360; for example, -90 becomes 270.
    /// </summary>
    private float bearing(GeoPoint coordinate1, GeoPoint coordinate2) {
        var location1lat = Mathf.Deg2Rad * coordinate1.Latitude;
        var location2lat = Mathf.Deg2Rad * coordinate2.Latitude;

        var dLon = Mathf.Deg2Rad * (coordinate2.Longitude - coordinate1.Longitude);

        var y = Mathf.Sin(dLon) * Mathf.Cos(location2lat);
        var x = Mathf.Cos(location1lat) * Mathf.Sin(location2lat) - Mathf.Sin(location1lat) * Mathf.Cos(location2lat) * Mathf.Cos(dLon);

        return (Mathf.Rad2Deg * Mathf.Atan2(y, x) + 360) % 360;
    }

    /// <summary>
    /// While paused, resume and back take the pause button's place, and the mission panel is
    /// hidden.
    /// </summary>
    void onPausePressed(GameObject sender) {
        MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
        pauseGame ();
		hidePauseButton ();
		showResumeButton ();
		showBackButton ();
        gamePaused = true;
        hideMission();
    }
	
	/// <summary>
	/// In free-flight or exploration mode, data is saved, and both mode flags and the animation are
	/// cleared before the stop event fires. resumeGame restores timeScale 1 after the pause or
	/// tutorial set it to 0.
	/// </summary>
	void onBackPressed(GameObject sender){
        MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);

        //Commit data if training or exploration
        if(StateController.freeFlightMode || StateController.explorationFlightMode) {
            GameControl.control.Save(true);
            StateController.freeFlightMode = false;
            StateController.explorationFlightMode = false;
            animationActive = false;
        }

        resumeGame ();
		hideBackButton ();
		hideResumeButton ();
        HideTrainingStatus();
        showPauseButton ();
        NGUITools.SetActive(coinsPlusLabel.gameObject, false);
        EventsManager.TriggerStopFlight ();
        gamePaused = false;
    }
	
	void onResumePressed(GameObject sender){
        MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		hideBackButton ();
		hideResumeButton ();
		showPauseButton ();
		resumeGame ();
        // The mission panel hidden by onPausePressed returns only in exploration mode.
        if (StateController.explorationFlightMode)
            showMission();
        gamePaused = false;
	}
	
	void onTutorialOkPressed(GameObject sender){

        // A ticked box turns the tutorial off through MainController before the layout changes; an
        // unticked box leaves the setting alone.
        if (ticked) {
            MainController.Instance.onTutorialOffPressed();
        }
        MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
        hideTutorial ();
		resumeGame ();
		hideBackButton ();
		hideResumeButton ();
		
		// Rebuilds the layout that show picks for the mode, because the tutorial branch hid the
		// status, training labels and abort button.
		if(!StateController.freeFlightMode){
            showStatus ();
            showPauseButton();
		}
		else {
            ShowTrainingStatus();
            showAbortButton();
        }
	}

    /// <summary>
    /// ticked and the tick sprite flip together, so they stay in step.
    /// </summary>
    void onTickPressed(GameObject sender) {
        MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
        if (ticked) {
            ticked = false;
            NGUITools.SetActive(tick.gameObject, false);
        }
        else {
            ticked = true;
            NGUITools.SetActive(tick.gameObject, true);

        }
    }







}
