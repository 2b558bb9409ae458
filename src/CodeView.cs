/*
 * Two-step entry screen: the player types an access code, then accepts terms. The send button or
 * submitting the input passes the code to MainController.onCodeEntered, and onCodeConfirmed
 * switches the view to the terms screen. Accepting the terms sends the same input value to
 * MainController.onCodeConfirmed. showFeedback and hideFeedback manage a message label, and the
 * two private screen methods toggle mutually exclusive widget sets.
 */
using UnityEngine;

public class CodeView : View {

    public UIButton sendCodeButton;
    public UIInput codeInput;
    public UILabel feedbackLabel;
	public UIButton codeRequestButton;
    public GameObject scrollviewContainer;
    public GameObject codeInputContainer;
    public UISprite helperSprite;
    public UILabel welcomeLabel;
    public UIButton acceptTermsButton;
    public UISprite disclaimerContainer;

    public override void init()
    {
        base.init();
        UIEventListener.Get(sendCodeButton.gameObject).onClick += onConfirmTap;
        UIEventListener.Get(acceptTermsButton.gameObject).onClick += onTermsAcceptedTap;
        UIEventListener.Get(codeRequestButton.gameObject).onClick += onCodeRequestTap;
        // Submitting from the input field goes through onConfirmTap, so both paths disable the
        // button and play the sound.
        EventDelegate.Add(codeInput.onSubmit, onCodeSubmit);
    }

	public override void show()
    {
        base.show();
		hideStatus ();
        showCodeScreen();
		hideFeedback ();
        // Starts the menu music only when something else is playing, so returning to this screen
        // doesn't restart the track.
        if (MainController.Instance.audioManager.CurrentMusic != MUSIC.MENU)
        {
            MainController.Instance.audioManager.playMusic(MUSIC.MENU);
        }
        

	}

    void onConfirmTap(GameObject sender)
    {
        // The button stays disabled until other code re-enables it, which blocks repeat sends of
        // the same code.
        sendCodeButton.isEnabled = false;
        MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
        MainController.Instance.onCodeEntered(codeInput.value);
    }

    void onCodeSubmit()
    {
        this.onConfirmTap(null);
    }
    void onCodeRequestTap(GameObject sender)
    {
       
        MainController.Instance.onCodeRequestPressed();
    }



    public void onCodeConfirmed()
    {
        showTermsScreen();

    }

    void onTermsAcceptedTap(GameObject sender)
    {
        // Reads the code from the input again, so its value must survive the switch to the terms
        // screen; showTermsScreen only hides the input's container.
        MainController.Instance.onCodeConfirmed(codeInput.value);
    }


	public void hideFeedback()
    {
        NGUITools.SetActive(feedbackLabel.gameObject, false);

    }

    public void showFeedback(string t)
    {
        feedbackLabel.text = t;
        NGUITools.SetActive(feedbackLabel.gameObject, true);
    }

   
    private void showCodeScreen()
    {
        NGUITools.SetActive(scrollviewContainer, false);
        NGUITools.SetActive(acceptTermsButton.gameObject, false);
        NGUITools.SetActive(disclaimerContainer.gameObject, false);
        NGUITools.SetActive(helperSprite.gameObject, true);
        NGUITools.SetActive(welcomeLabel.gameObject, true);
       
        NGUITools.SetActive(codeInputContainer,true);
        NGUITools.SetActive(codeRequestButton.gameObject, true);
        NGUITools.SetActive(sendCodeButton.gameObject, true);
    }

    private void showTermsScreen()
    {
        NGUITools.SetActive(helperSprite.gameObject, false);
        NGUITools.SetActive(welcomeLabel.gameObject, false);

        NGUITools.SetActive(codeInputContainer, false);
        NGUITools.SetActive(feedbackLabel.gameObject, false);
        NGUITools.SetActive(codeRequestButton.gameObject, false);
        NGUITools.SetActive(sendCodeButton.gameObject, false);
        
        NGUITools.SetActive(scrollviewContainer, true);
        NGUITools.SetActive(acceptTermsButton.gameObject, true);
        NGUITools.SetActive(disclaimerContainer.gameObject, true);
		
    }
}
