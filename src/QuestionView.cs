/*
 * Runs the in-game question screen. init wires the button callbacks, loads each question-type
 * controller once and hides the feedback sprites. show either resets the layout for a fresh
 * question or, when returning from a link or a share, leaves it as it was. Callers switch question
 * types through the show/hide pairs, each of which activates a container and passes the Question
 * to its controller. After the round, showAccuracyScreen swaps the question UI for results, stars
 * and share buttons, and keeps the score for the share handlers, while a per-frame counter
 * animates miles moving into the player's total.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class QuestionView : View {
	public ChartQuestionController chartQuestionController;
	public SlidersController slidersController;
	public TimelineController timelineController;
	public MultipleChoiceController multipleChoiceController;
	public MapQuestionController mapQuestionController;
	public TapQuestionController tapQuestionController;
	public BallsQuestionController ballsQuestionController;

	public UIPanel questionViewPanel;
	public UILabel questionLabel;
	public UIButton questionHelpButton;
	public UILabel helpFeedbackLabel;
	public UILabel getHelpLabel;
	public UISprite speechBubbleSprite;
	public UISprite helperSprite;
	public UITexture helperBackgroundSprite;
	public UIButton questionFinishButton;
	public UIButton questionNextButton;
	public UIButton backToMapButton;
	public UIButton leaderboardButton;
	public UILabel resultLabel;
	public UILabel accuracyLabel;
	public UILabel milesRewardLabel;
	public UILabel continueLabel;
	public UISprite background;
	public UISprite questionCorrectSprite;
	public UISprite questionWrongSprite;

	public GameObject pieChartContainer;
	public GameObject slidersContainer;
	public GameObject timelineContainer;
	public GameObject multipleChoiceContainer;
	public GameObject mapQuestionContainer;
	public GameObject tapQuestionContainer;
	public GameObject ballsQuestionContainer;
	public UITexture promotionTexture;
	public UIButton promotionButton;
	public UILabel promotionLabel;
	public UILabel promotionLabelNoTexture;

	public UIButton facebookButton;
	public UIButton twitterButton;

	public UILabel questionCounterLabel;

    /// <summary>
    /// Points to the instance most recently initialized; it stays null until init runs.
    /// </summary>
    public static QuestionView self;
    public GameObject starsContainer;
    public UILabel cityNameLabel;
    public UISprite star1Sprite;
    public UISprite star2Sprite;
    public UISprite star3Sprite;
    /// <summary>
    /// Built in init in star order, so index 0 is the first star that showAccuracyScreen colors.
    /// </summary>
    private List<UISprite> starsSprites;
    /// <summary>
    /// Kept from showAccuracyScreen so the Facebook and Twitter handlers put the same score into
    /// the shared message.
    /// </summary>
    private float scoredAccuracy;
    private int scoredMiles;
    
    //sharing
    public Boolean sharing;
	
	//collect miles animation
	private float animationTimeStep;
	/// <summary>
	/// Running total shown during the animation; it starts at the player's stored miles and grows
	/// by one per step.
	/// </summary>
	private int animationTransferedMiles;
	/// <summary>
	/// Miles still to transfer; it counts down, and reaching zero ends the animation.
	/// </summary>
	private int milesThisRound;
	private Boolean animationActive;
	/// <summary>
	/// Time collected since the last step; whatever exceeds one step is carried into the next.
	/// </summary>
	private float animationTimeCounter;
	
	public override void init() {
        self = this;
		UIEventListener.Get(questionFinishButton.gameObject).onClick += onFinishButtonTap;
		UIEventListener.Get(questionNextButton.gameObject).onClick += onNextButtonTap;
		UIEventListener.Get(questionHelpButton.gameObject).onClick += onHelpButtonTap;
		UIEventListener.Get(backToMapButton.gameObject).onClick += onBackToMapTap;
		UIEventListener.Get(leaderboardButton.gameObject).onClick += onLeaderboardTap;

		UIEventListener.Get(promotionButton.gameObject).onClick += onPromotionTap;
		UIEventListener.Get(promotionLabelNoTexture.gameObject).onClick += onPromotionTap;
		UIEventListener.Get(facebookButton.gameObject).onClick += onFacebookTap;
		UIEventListener.Get(twitterButton.gameObject).onClick += onTwitterTap;

        // These three container fields are replaced by their controllers' own objects, so anything
        // assigned to them beforehand is not what the show/hide methods toggle.
        mapQuestionContainer = mapQuestionController.gameObject;
		tapQuestionContainer = tapQuestionController.gameObject;
		ballsQuestionContainer = ballsQuestionController.gameObject;

        // Each controller is loaded once here, before any show method hands it a question.
        chartQuestionController.Load();
        slidersController.Load();
        timelineController.Load();
        multipleChoiceController.Load();
        mapQuestionController.Load();
        tapQuestionController.Load();
        ballsQuestionController.Load();

        hideQuestionCorrectFeedback();
        hideQuestionWrongFeedback();

        // Order matters: showAccuracyScreen colors the sprites by index against the star count.
        starsSprites = new List<UISprite>() { star1Sprite, star2Sprite, star3Sprite };
	}

	//miles animation
	void Update () {
		// Runs every frame, but UpdateAnimation returns at once unless ShowMileTransferAnimation
		// has started it.
		UpdateAnimation();
	}
	
	//visualization
	public override void hide() { 
		// Only the panel is disabled and child visibility is left alone, which lets show bring
		// back a results screen after a link or a share.
		NGUITools.SetActive(questionViewPanel.gameObject, false);
	}

	public override void show() {
		base.show();

        // For a fresh question everything from the previous results screen is hidden, and help,
        // question text and counter are shown again. Returning from a link or a share skips this,
        // so the screen is left as the player saw it.
        if (!MainController.Instance.questionsManager.showingLink && !sharing) { //not returning from answering a link
			hideFinishButton();
			hideSlidersChart();
			hideTimeline();
			hideBackToMapButton();
			hideAccuracyStat();
            hideStarsContainer();
			hideMilesRewardStat();
			hideContinueText();
			hideResultLabel();
			hideLeaderboardsButton();
			hideShareButtons();
			hideHelpFeedbackLabel();
			showHelpButton();
			showGetHelpLabel();
			showStatus();
			MainController.Instance.tripView.hideTripCoinsLabel();

			showQuestionText();
			showCounterLabel();
		} else {
			MainController.Instance.questionsManager.onBackFromLink();
			showStatus();
		}

		// Cleared after the check, so only the first show after a share skips the reset.
		sharing = false;

		NGUITools.SetActive(questionViewPanel .gameObject, true);
	}

	//next button
	public void showNextButton() {
		NGUITools.SetActive(questionNextButton.gameObject, true);
	}

	public void hideNextButton() {
		NGUITools.SetActive(questionNextButton.gameObject, false);
	}

	//end button
	public void showFinishButton() {
		NGUITools.SetActive(questionFinishButton.gameObject, true);
	}

	public void hideFinishButton() {
		NGUITools.SetActive(questionFinishButton.gameObject, false);
	}

	//pie chart iteraction
	public void hidePieChart() {
		pieChartContainer.SetActive(false);
	}

	public void showPieChart(Question q) {
		pieChartContainer.SetActive(true);

		chartQuestionController.setPieCharts(q);
		hideNextButton();
		hideFinishButton();
	}

    //sliders chart iteraction
    public void showSlidersChart(Question q) {
        slidersContainer.SetActive(true);
		slidersController.setQuestion(q);
    }
    
    public void hideSlidersChart() {
        slidersContainer.SetActive(false);
    }

//timeline
    public void showTimeline(Question q) {
        timelineContainer.SetActive(true);
		timelineController.setQuestion(q);
    }
    
    public void hideTimeline() {
        timelineContainer.SetActive(false);
    }

	//multiple choice
	public void showMultipleChoice(Question q) {
		multipleChoiceContainer.SetActive(true);
		multipleChoiceController.setQuestion(q);
		hideNextButton();
		hideFinishButton();
	}
	
	public void hideMultipleChoice() {
		multipleChoiceContainer.SetActive(false);
	}

	//map question
	public void showMapQuestion(Question q) {
		// The screen background and the map's ocean are hidden while the map question is up;
		// hideMapQuestion restores both.
		NGUITools.SetActive(background.gameObject,false);
		MainController.Instance.mapManager.hideOcean();

		// With promotional text the camera viewport starts 10% higher (y 0.1 instead of 0),
		// leaving the bottom strip free. Either way it covers the left 70% of the width and 80% of
		// the height.
		if(q.PromotionalText != string.Empty) {
			mapQuestionController.mapQuestionCamera.camera.rect = new Rect(0f, 0.1f, 0.7f, 0.8f);
		} else {
			mapQuestionController.mapQuestionCamera.camera.rect = new Rect(0f, 0f, 0.7f, 0.8f);
		}


		mapQuestionContainer.SetActive(true);
		mapQuestionController.setQuestion(q);
		hideNextButton();
		hideFinishButton();
		mapQuestionController.mapQuestionCamera.SetActive(true);
	}
	
	public void hideMapQuestion() {

		NGUITools.SetActive(background.gameObject,true);
		MainController.Instance.mapManager.showOcean();
		mapQuestionController.mapQuestionCamera.SetActive(false);
		mapQuestionContainer.SetActive(false);
	}

	//tap question
	public void showTapQuestion(Question q) {
		hideSpeechBubble();
		hideNextButton();
		hideFinishButton();
		tapQuestionContainer.SetActive(true);
		tapQuestionController.setQuestion(q);
	}
	
	public void hideTapQuestion() {
		tapQuestionContainer.SetActive(false);
	}

	//balls question
	public void showBallsQuestion(Question q) {
		hideNextButton();
		hideFinishButton();
		ballsQuestionContainer.SetActive(true);
		ballsQuestionController.setQuestion(q);
	}
	
	public void hideBallsQuestion() {
		ballsQuestionContainer.SetActive(false);
	}

	//hide controllers
	public void hideAllControllers() {
		// Hides every question-type container. hideMapQuestion also turns the background and ocean
		// back on, even if no map question was showing.
		hidePieChart();
		hideSlidersChart();
		hideMultipleChoice();
		hideTimeline();
		hideMapQuestion();
		hideTapQuestion();
		hideBallsQuestion();
	}

	//help button
	public void hideHelpButton() {
		NGUITools.SetActive(questionHelpButton.gameObject, false);
		NGUITools.SetActive(getHelpLabel.gameObject, false);
	}
	
	public void showHelpButton() {
		NGUITools.SetActive(questionHelpButton.gameObject, true);
		NGUITools.SetActive(getHelpLabel.gameObject, true);
		// enableHelpButton also refreshes the help-cost text, so showing the button always
		// re-enables it.
		enableHelpButton();
	}

	//back button
	public void showBackToMapButton() {
		NGUITools.SetActive(backToMapButton.gameObject, true);
	}
	public void hideBackToMapButton() {
		NGUITools.SetActive(backToMapButton.gameObject, false);
	}

	//question label
	public void hideQuestionText() {
		NGUITools.SetActive(questionLabel.gameObject, false);
	}
	
	public void showQuestionText() {
		NGUITools.SetActive(questionLabel.gameObject, true);
	}

	//continue label
	public void showContinueText() {
		NGUITools.SetActive(continueLabel.gameObject, true);
	}
	public void hideContinueText() {
		NGUITools.SetActive(continueLabel.gameObject, false);
	}

	//counter label
	public void showCounterLabel() {
        NGUITools.SetActive(questionCounterLabel.gameObject, true);
	}
	
	public void hideCounterLabel() {
        NGUITools.SetActive(questionCounterLabel.gameObject, false);
	}
	
	//acuracy screen
	public void showAccuracyScreen(float accuracy, int milesReward) {

		hideHelpFeedbackLabel();
		scoredAccuracy = accuracy;
		scoredMiles = milesReward;
		hidePromotion();

		hideCounterLabel();
		hideSpeechBubble();
		hideFinishButton();
		hideQuestionText();
		showBackToMapButton();
		showLeaderboardsButton();
		showShareButtons();
		
		resultLabel.text = getResultText (accuracy);
		// Uses NGUI color tags; ToString("0") rounds, e.g. 87.6 shows as "88%".
		accuracyLabel.text = "[FF0000]" + accuracy.ToString ("0") + "% [000000]" + TranslationManager.translate ("STATS_ACCURACY_MESSAGE");
		milesRewardLabel.text = "[000000]" + TranslationManager.translate ("STATS_EARNED_LABEL") + " [FF0000]+" + milesReward + " " + TranslationManager.translate ("MILES_LABEL") + "[000000]. " + TranslationManager.translate ("STATS_SHARE_LABEL");

		showResultLabel();
		showAccuracyStat();
		showMilesRewardStat();

        // The map manager takes accuracy as a fraction, e.g. 85 becomes 0.85. The first stars
        // sprites get the gold sprite and the rest grey, so a count above 3 leaves all gold and 0
        // or less leaves all grey.
        int stars = MainController.Instance.mapManager.getStarsNumber(accuracy/100);
        for (int it = 0; it < 3; it++ ) {
            if (it < stars) {
                starsSprites[it].spriteName = "Star_Rating";
            } else {
                starsSprites[it].spriteName = "Star_Rating_Grey";
            }
        }
        cityNameLabel.text = MainController.Instance.destinationCity;
        showStarsContainer();
	}
	
	public void hideAccuracyStat() {
		NGUITools.SetActive(accuracyLabel.gameObject, false);
	}
	
	public void showAccuracyStat() {
		NGUITools.SetActive(accuracyLabel.gameObject, true);
	}
	
	public void hideMilesRewardStat() {
		NGUITools.SetActive(milesRewardLabel.gameObject, false);
	}
	
	public void showMilesRewardStat() {
		NGUITools.SetActive(milesRewardLabel.gameObject, true);
	}
	
	public void showResultLabel() {
		NGUITools.SetActive(resultLabel.gameObject, true);
	}
	
	public void hideResultLabel() {
		NGUITools.SetActive(resultLabel.gameObject, false);
	}

	//feedback sprites
	public void showQuestionWrongFeedback() {
		NGUITools.SetActive(questionWrongSprite.gameObject, true);
		// The hide is scheduled by the method's name as a string, so renaming
		// hideQuestionWrongFeedback stops it from running. Each call within the second schedules
		// one more hide.
		Invoke ("hideQuestionWrongFeedback",1f);
	}
	
	public void hideQuestionWrongFeedback() {
		NGUITools.SetActive(questionWrongSprite.gameObject, false);
	}
	
	public void showQuestionCorrectFeedback() {
		NGUITools.SetActive(questionCorrectSprite.gameObject, true);
		// Same one-second, name-based hide as the wrong feedback.
		Invoke ("hideQuestionCorrectFeedback",1f);
	}
	
	public void hideQuestionCorrectFeedback() {
		NGUITools.SetActive(questionCorrectSprite.gameObject, false);
	}
	
	//leaderboards
	private void showLeaderboardsButton() {
		NGUITools.SetActive(leaderboardButton.gameObject, true);
	}
	
	private void hideLeaderboardsButton() {
		NGUITools.SetActive(leaderboardButton.gameObject, false);
	}

	//share
	private void showShareButtons() {
		NGUITools.SetActive(facebookButton.gameObject, true);
		NGUITools.SetActive(twitterButton.gameObject, true);
	}
	private void hideShareButtons() {
		NGUITools.SetActive(facebookButton.gameObject, false);
		NGUITools.SetActive(twitterButton.gameObject, false);
	}

    public void showSpeechBubble() {
        NGUITools.SetActive(speechBubbleSprite.gameObject, true);
    }

    public void hideSpeechBubble() {
        NGUITools.SetActive(speechBubbleSprite.gameObject, false);
    }

	//help label
	private void showGetHelpLabel() {
		NGUITools.SetActive(getHelpLabel.gameObject, true);
		
		String t = TranslationManager.translate("HELPER_HELP_LABEL");
		// The translated text is a format string, and the help price from the questions manager
		// fills its first placeholder.
		getHelpLabel.text = string.Format(t, MainController.Instance.questionsManager.CoinsForHelp);
	}
	
	private void hideGetHelpLabel() {
		NGUITools.SetActive(getHelpLabel.gameObject, false);
	}

	//help label texts
	public void showHelpFeedbackLabel(string t) {
		helpFeedbackLabel.text = t;
		NGUITools.SetActive(helpFeedbackLabel.gameObject, true);
	}

	public void hideHelpFeedbackLabel() {
		NGUITools.SetActive(helpFeedbackLabel.gameObject, false);
	}

	//promotion
	public void showPromotion(Question q) {
		// With an icon URL the texture layout is used only if the image is already in memory. If
		// it is not, visibility stays unchanged and only the button's enabled state below is
		// updated. Without an icon URL the text-only label is shown and the button is hidden.
		if(q.IconUrl != string.Empty) {
			Texture2D tex = MainController.Instance.getImageFromMemory(q.IconUrl);
			if(tex != null) {
				promotionTexture.mainTexture = tex;
				promotionLabel.text = q.PromotionalText;

				NGUITools.SetActive(promotionLabel.gameObject, true);
				NGUITools.SetActive(promotionTexture.gameObject, true);
				NGUITools.SetActive(promotionLabelNoTexture.gameObject, false);
				NGUITools.SetActive(promotionButton.gameObject, true);
			}
		} else {

			promotionLabelNoTexture.text = q.PromotionalText;

			NGUITools.SetActive(promotionLabel.gameObject, false);
			NGUITools.SetActive(promotionTexture.gameObject, false);
			NGUITools.SetActive(promotionLabelNoTexture.gameObject, true);
			NGUITools.SetActive(promotionButton.gameObject, false);
		}
		
		// The button is clickable only when the question has a link. The no-texture label is wired
		// to the same handler in init regardless.
		promotionButton.isEnabled = q.LinkUrl != string.Empty;
		
	}

	public void hidePromotion() {
		NGUITools.SetActive(promotionButton.gameObject, false);
		NGUITools.SetActive(promotionLabel.gameObject, false);
		NGUITools.SetActive(promotionTexture.gameObject, false);
		NGUITools.SetActive(promotionLabelNoTexture.gameObject, false);
	}

    public void showStarsContainer() {
        NGUITools.SetActive(starsContainer, true);
    }

    public void hideStarsContainer() {
        NGUITools.SetActive(starsContainer, false);
    }

	//enable/disable help
	public void disableHelpButton() {
		questionHelpButton.isEnabled = false;
		hideGetHelpLabel();
	}
	
	public void enableHelpButton() {
		questionHelpButton.isEnabled = true;
		showGetHelpLabel();
	}
	
	/// <summary>
	/// Clears earlier help feedback and re-enables help, including its cost text, for the next
	/// question.
	/// </summary>
	public void resetQuestionHelp() {
		hideHelpFeedbackLabel();
		showHelpButton();
		showGetHelpLabel();
	}
	
	//update text
	public void setQuestionText(string t) {
		questionLabel.text = t;
	}
	
	public void upgradeBackgroundTheme() {
		
		// Any city not listed, or a texture that fails to load, falls back to the Basel
		// background.
		DESTINATION city = GameControl.control.CurrentCity;
		
		Texture tex = null;
        switch(city) {
            case DESTINATION.BASEL : 
                tex = Resources.Load("ThemeBackgrounds/Theme_Basel") as Texture;
                break;
            case DESTINATION.BERN :
                tex = Resources.Load("ThemeBackgrounds/Theme_Bern") as Texture;
                break;
            case DESTINATION.GENEVA :
                tex = Resources.Load("ThemeBackgrounds/Theme_Geneva") as Texture;
                break;
            case DESTINATION.HONG_KONG :
                tex = Resources.Load("ThemeBackgrounds/Theme_Hong_Kong") as Texture;
                break;
            case DESTINATION.JOHANNESBURG :
                tex = Resources.Load("ThemeBackgrounds/Theme_Johannesburg") as Texture;
                break;
            case DESTINATION.LONDON :
                tex = Resources.Load("ThemeBackgrounds/Theme_London") as Texture;
                break;
            case DESTINATION.LUGANO :
                tex = Resources.Load("ThemeBackgrounds/Theme_Lugano") as Texture;
                break;
            case DESTINATION.NEW_YORK :
                tex = Resources.Load("ThemeBackgrounds/Theme_New_York") as Texture;
                break;
            case DESTINATION.SAO_PAULO :
                tex = Resources.Load("ThemeBackgrounds/Theme_Sao_Paulo") as Texture;
                break;
            case DESTINATION.ZURICH :
                tex = Resources.Load("ThemeBackgrounds/Theme_Zurich") as Texture;
                break;
        } 
		if(tex == null)
			tex = Resources.Load("ThemeBackgrounds/Theme_Basel") as Texture;
		helperBackgroundSprite.mainTexture = tex;
		
	}

    public void setCounterLabel(int qIndex, int total) {
        // E.g. (3, 10) gives "3/10"; the values are not checked.
        questionCounterLabel.text = qIndex + "/" + total;
    }
	
	//buttons functionality
	private void onFinishButtonTap(GameObject o) {
		hideFinishButton();
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);  
		// Passes null rather than an answer, and the questions manager decides what follows. The
		// finish and next buttons do the same and differ only in which button they hide.
		MainController.Instance.questionsManager.onQuestionAnswered(null);
	}

	private void onNextButtonTap(GameObject o) {
		hideNextButton();
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);  
		MainController.Instance.questionsManager.onQuestionAnswered(null);
	}

	private void onHelpButtonTap(GameObject o){		
		MainController.Instance.questionsManager.onQuestionHelp();
	}

    private void onBackToMapTap(GameObject o) {
		// Cancels first so the untransferred miles are settled and the label is final before the
		// questions manager leaves the screen.
		CancelAnimation();
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);  
		MainController.Instance.questionsManager.onBackToMap();
    }
	
	private void onLeaderboardTap(GameObject sender) {
		MainController.Instance.questionsManager.onLeaderboardTap();
	}
	
	private void onPromotionTap(GameObject sender) {
		MainController.Instance.questionsManager.onPromotionTap();
	}

	private void onFacebookTap(GameObject sender) {
		// Marks the share so the view's next show keeps the results screen.
		sharing = true;
		string miles = scoredMiles.ToString();
		string accuracy = scoredAccuracy.ToString("0");
		MainController.Instance.shareOnFacebook("score", miles, accuracy);
		BRARETECQuizAndFly.Instance.TrackFacebookShare("Score");
	}

	private void onTwitterTap(GameObject sender) {
		sharing = true;
		// The translated message is formatted with miles as the first argument and rounded
		// accuracy as the second.
		string msg = String.Format(TranslationManager.translate("TWITTER_MESSAGE"), scoredMiles.ToString(), scoredAccuracy.ToString("0"));
		MainController.Instance.shareOnTwitter(msg);
		BRARETECQuizAndFly.Instance.TrackTwitterShare("Score");
	}

	//answer result text
	private string getResultText(float accuracy) {
		// Thresholds are checked from the top. Exactly 100 gives all-correct, 90 up to (or above)
		// 100 gives almost perfect, 50 to below 90 gives good, and under 50 gives bad. NaN fails
		// every comparison and yields the empty string.
		string resultText = string.Empty;

		if (accuracy == 100)
			resultText = TranslationManager.translate("STATS_ALL_CORRECT_FEEDBACK");
		else if (accuracy>=90)
			resultText = TranslationManager.translate("STATS_ALMOST_PERFECT_FEEDBACK");
		else if (accuracy>=50)
			resultText = TranslationManager.translate("STATS_GOOD_FEEDBACK");
		else if (accuracy<50)
			resultText = TranslationManager.translate("STATS_BAD_FEEDBACK");

		return resultText;
	}

	//animate miles transfer
	public void ShowMileTransferAnimation(int newMiles) {
		milesThisRound = newMiles;
		// Spreads the transfer over about 1.5 seconds, e.g. 30 miles gives 0.05 s per mile. With 0
		// miles the step is infinite, but UpdateAnimation stops on its first frame. At most one
		// mile moves per frame, so 300 miles (0.005 s each) takes about 5 s at 60 frames per
		// second.
		animationTimeStep = 1.5f / milesThisRound;
		
		// Counting starts from the player's stored miles.
		animationTransferedMiles = GameControl.control.PlayerMiles;
		StartAnimation ();
	}

	private void StartAnimation () {
		animationActive = true;
	}

	public void UpdateTransferedMilesLabel () {
		if (milesThisRound > 0) {
			if (animationActive) {
				// During the animation the remaining miles show in red before the running total,
				// e.g. 12 left and 500 moved gives "12 + 500" plus the miles word. After the
				// animation ends, the stored player miles are shown instead.
				milesLabel.text = "[FF0000]" + milesThisRound + "[000000] + " + animationTransferedMiles + "[000000] " + TranslationManager.translate ("MILES_LABEL");
			} else {
				milesLabel.text = "[000000] + " + GameControl.control.PlayerMiles + "[000000] " + TranslationManager.translate ("MILES_LABEL");
			}
		} else {
			milesLabel.text = "[000000]" + GameControl.control.PlayerMiles + " " + TranslationManager.translate ("MILES_LABEL");
		}
	}

	private void UpdateAnimation () {
		if (animationActive == false)
			return;

		// Ends the animation once every mile has moved, showing the plain stored total.
		if (milesThisRound == 0) {
			animationActive = false;
			milesLabel.text = "[000000]" + GameControl.control.PlayerMiles + " " + TranslationManager.translate ("MILES_LABEL");
			return;
		}
		
		animationTimeCounter += Time.deltaTime;
		
		if (animationTimeCounter >= animationTimeStep) {
			// Subtracting the step rather than zeroing keeps the leftover time for the next frame.
			animationTimeCounter -= animationTimeStep;
			milesThisRound--;
			animationTransferedMiles ++;
			
			UpdateTransferedMilesLabel ();
		}
	}

	public void CancelAnimation() {
		// Folds the untransferred miles in and zeroes the remainder. The label update then takes
		// the zero branch and shows the stored player miles.
		animationTransferedMiles += milesThisRound;
		milesThisRound = 0;
		UpdateTransferedMilesLabel ();
		animationActive = false;
	}

}
