/*
 * Settings and info screen. Button clicks wired in init are forwarded to MainController or to
 * Application.OpenURL, covering sound, the start screen, external pages, mail and a campaign
 * switch. Each time the screen opens, show hides the status bar and makes the campaign switch
 * button visible.
 */
using UnityEngine;

public class ExtrasView : View 
{
	public UIButton soundButton;
	public UIButton backToHomeButton;
	public UISprite soundIcon;
	
	public UIButton quizAndFlyLink;
	public UIButton braravexLink;
	public UIButton mailLink;
	public UIButton disclaimerLink;
	
	public UIButton switchCampaignButton;
	
	public ExtrasView () {
	} 

	public override void init ()
	{
		UIEventListener.Get(soundButton.gameObject).onClick += onSoundPress;
		UIEventListener.Get(backToHomeButton.gameObject).onClick += onBackToHomePressed;
		UIEventListener.Get(quizAndFlyLink.gameObject).onClick += onQuizAndFlyLinkPressed;
		UIEventListener.Get(braravexLink.gameObject).onClick += onBraravexLinkPressed;
		UIEventListener.Get(mailLink.gameObject).onClick += onEmailLinkPressed;
		UIEventListener.Get(disclaimerLink.gameObject).onClick += onDisclaimerLinkPressed;
		UIEventListener.Get(switchCampaignButton.gameObject).onClick += onSwitchCampaignPressed;
	} 
	
	override public void show() {
		base.show();
		
		switchCampaignButton.gameObject.SetActive(true);
		
		hideStatus();
	}
	
	void onSoundPress (GameObject sender) {
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		// MainController toggles the sound first, so reading soundOn afterwards gives the new
		// state for the icon.
		MainController.Instance.onSoundPressed();
		onSoundIconUpdate(MainController.Instance.audioManager.soundOn);
	}
	
	/// <summary>
	/// Public so other code can sync the icon, e.g. on first show; true picks the sound-on sprite,
	/// false the sound-off sprite.
	/// </summary>
	public void onSoundIconUpdate (bool soundOn) {
		if (soundOn)
		{
			soundIcon.spriteName = "Icon_Sound_On";
		}
		else
		{
			soundIcon.spriteName = "Icon_Sound_Off";
		}
	}

	void onSwitchCampaignPressed(GameObject sender)
	{
		// Unlike the other handlers, this one plays no button sound before handing off.
		MainController.Instance.onCampaignSwitchPressed();
	}
	
	void onQuizAndFlyLinkPressed(GameObject sender)
	{
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		Application.OpenURL("http://www.sponsor.example/quiz-and-fly");
	}
	
	void onBraravexLinkPressed(GameObject sender)
	{
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		Application.OpenURL("https://www.studio.example");
	}
	
	void onEmailLinkPressed(GameObject sender)
	{
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		Application.OpenURL("mailto:quiz-and-fly@sponsor.example");
	}
	
	void onDisclaimerLinkPressed(GameObject sender)
	{
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		// The address comes from the button's own label text with its first three characters
		// removed, so the label must hold more than three characters, or Remove throws.
		Application.OpenURL( disclaimerLink.gameObject.GetComponent<UILabel>().text.Remove(0,3));
	}

	void onBackToHomePressed (GameObject sender) {
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		MainController.Instance.onBackToStartScreenPress();
	}
}
