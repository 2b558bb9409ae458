/*
 * Runs the question download screen. show resets it to a prompt with download and back-to-menu
 * buttons. Pressing download swaps those for a cancel button and hands off to MainController. The
 * OK button stays hidden until showOkButton is called, and each handler reports to
 * MainController.Instance.
 */
using UnityEngine;
using TouchScript.Gestures;

public class UpdateView : View {
	
	public UILabel feedbackLabel;
    public UIButton cancelButton;
    public UIButton okButton;
    public UIButton downloadButton;
    public UIButton backToMenuButton;

    public override void init () {
		UIEventListener.Get(cancelButton.gameObject).onClick+= onCancelPressed;
		UIEventListener.Get(okButton.gameObject).onClick+= onOkPressed;
		UIEventListener.Get(downloadButton.gameObject).onClick+= onDownloadPressed;
        UIEventListener.Get(backToMenuButton.gameObject).onClick += onBackToMenuPressed;
    }


	/// <summary>
	/// The OK and cancel buttons and the status bar are hidden on every show, so a reopened view
	/// starts from the prompt again.
	/// </summary>
	public override void show () {
		base.show();
        hideOkButton();
        hideCancelButton();
        hideStatus();
        showDownloadButton();
        showBackToMenuButton();
        setFeedbackText (TranslationManager.translate ("DOWNLOAD_QUESTIONS_LABEL"));
        
    }
	
	public void hideCancelButton(){
        NGUITools.SetActive(cancelButton.gameObject, false);
    }
	
	public void showCancelButton(){
        NGUITools.SetActive(cancelButton.gameObject, true);
    }
	
	public void hideOkButton(){
        NGUITools.SetActive(okButton.gameObject, false);
    }
	
	public void showOkButton(){
        NGUITools.SetActive(okButton.gameObject, true);
    }
	
	public void showDownloadButton(){
        NGUITools.SetActive(downloadButton.gameObject, true);
    }
	
	public void hideDownloadButton(){
        NGUITools.SetActive(downloadButton.gameObject, false);
    }

    public void showBackToMenuButton() {
        NGUITools.SetActive(backToMenuButton.gameObject, true);
    }

    void hideBackToMenuButton() {
        NGUITools.SetActive(backToMenuButton.gameObject, false);
    }

    public void setFeedbackText(string t){
		feedbackLabel.text = t;
	}

	/// <summary>
	/// Loading is stopped before the controller hears of the cancel with false; the back-to-menu
	/// handler passes true and plays no sound.
	/// </summary>
	void onCancelPressed(GameObject sender){
        EventsManager.TriggerStopLoading();
        MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
        MainController.Instance.onCancelUpdateQuestionsPress (false);
	}

    void onBackToMenuPressed(GameObject sender) {
        MainController.Instance.onCancelUpdateQuestionsPress(true);
    }

    void onOkPressed(GameObject sender){
        MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
        MainController.Instance.onOkUpdatePress ();
	}

	/// <summary>
	/// Cancel takes the place of download and back-to-menu before the download starts, so cancel is
	/// the only button left during it.
	/// </summary>
	void onDownloadPressed(GameObject sender) {
        hideDownloadButton();
        hideBackToMenuButton();
        showCancelButton();
        MainController.Instance.onDownloadQuestionPress ();
	}

}
