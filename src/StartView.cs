/*
 * Main menu screen. init wires each button to play a press sound and hand off to the main
 * controller, and shows a marker when the test server is in use. show refreshes status and the
 * coins label, hides the new-questions badge and starts menu music only when another track is
 * playing.
 */
using UnityEngine;

public class StartView : View {
	
	public UIButton playButton;
	public UIButton leaderboardsButton;
	public UIButton extrasButton;
	public UIButton suggestButton;
	public UIButton updateButton;
    public UIButton badgesButton;
	
	public UILabel testServerLabel;
	public UISprite newQuestionsSprite;
	public UILabel campaignNameLabel;

	public override void init() {
		UIEventListener.Get(playButton.gameObject).onClick += onStartTap;
		UIEventListener.Get(updateButton.gameObject).onClick += onUpdateQuestionsPress;
		UIEventListener.Get(suggestButton.gameObject).onClick += onSuggestPress;
		UIEventListener.Get(leaderboardsButton.gameObject).onClick += onLeaderboardPress;
		UIEventListener.Get(badgesButton.gameObject).onClick += onBadgesPress;
        UIEventListener.Get(extrasButton.gameObject).onClick += onExtrasPress;

		// The label is visible exactly when the main controller is set to use the test server.
		if (MainController.Instance.USE_TEST_SERVER)
			NGUITools.SetActive(testServerLabel.gameObject, true);
		else
			NGUITools.SetActive(testServerLabel.gameObject, false);
	}

	public override void show() {
		base.show();
		showStatus ();
		hideNewQuestionsFeedback();
		
		// Checking the current track keeps the menu music from restarting each time the menu
		// reappears.
		if (MainController.Instance.audioManager.CurrentMusic != MUSIC.MENU)
			MainController.Instance.audioManager.playMusic (MUSIC.MENU);

		updateCoinsLabel(GameControl.control.PlayerCoins, 0);
	}

	public void hidePlayButton() {
		NGUITools.SetActive(playButton.gameObject, false);
	}

	public void showPlayButton() {
		NGUITools.SetActive(playButton.gameObject, true);
	}

	public void showNewQuestionsFeedback() {
		NGUITools.SetActive(newQuestionsSprite.gameObject, true);
		// Activates the badge, then applies expandGui to it; show hides it again each time the
		// menu opens.
		expandGui(newQuestionsSprite.gameObject, 2f, 3f);
	}
	
	public void hideNewQuestionsFeedback() {
		NGUITools.SetActive(newQuestionsSprite.gameObject, false);
	}

	public void showCurrentCampaign(string name) {
		// Prefixes the translated campaign label, e.g. the name "Spring" gives the label text, a
		// colon, then "Spring".
		campaignNameLabel.text = TranslationManager.translate ("CAMPAIGN_LABEL") + ": " + name;
		NGUITools.SetActive (campaignNameLabel.gameObject, true);
	}

	private void onStartTap(GameObject o) {
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		MainController.Instance.onPlayButtonPressed ();
	}

	private void onUpdateQuestionsPress(GameObject sender) {
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		MainController.Instance.onUpdateQuestionsPress ();
	}

	private void onSuggestPress(GameObject sender) {
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		MainController.Instance.onSuggestPress ();
	}
	private void onLeaderboardPress(GameObject sender) {
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		MainController.Instance.onLeaderboardPress ();
	}

    private void onBadgesPress(GameObject sender) {
        MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
        MainController.Instance.onBadgesPress();
    }
	
	private void onExtrasPress(GameObject sender) {
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		MainController.Instance.onExtrasPressed ();
	}
}
