/*
 * Runs a registration form: confirm checks the nickname, email and password in a fixed order,
 * shows the first failure as translated feedback, and otherwise passes the three values to the
 * main controller. A retrieve popup, closed on each show and opened through showRetrievePopup,
 * either forwards the same three values for data retrieval or closes with a message. Spaces are
 * stripped from the nickname and email as they change, and both fields are prefilled from stored
 * data when a stored email exists.
 */
using UnityEngine;
using System;
using TouchScript.Hit;

public class ParticipateView : View {

    public UIButton confirmButton;
    public UIButton noThanksButton;
    public UIInput nicknameInput;
	public UIInput emailInput;
	public UIInput passwordInput;
	
	public UILabel feedbackLabel;

	//Disclaimer Button
	public UIButton disclaimerLinkButton;

	//Retrieve
	public UISprite retrieveContainer;
	public UIButton retrieveOkButton;
	public UIButton retrieveCancelButton;
	
	public override void init()
	{
		UIEventListener.Get(confirmButton.gameObject).onClick += onConfirmPressed;
        UIEventListener.Get(noThanksButton.gameObject).onClick += onNoThanksPressed;		
        UIEventListener.Get(disclaimerLinkButton.gameObject).onClick += onDisclaimerPressed;

		UIEventListener.Get(retrieveCancelButton.gameObject).onClick += onCancelRetrievePressed;
		UIEventListener.Get(retrieveOkButton.gameObject).onClick += onOkRetrievePressed;

		EventDelegate.Add(nicknameInput.onChange, onNicknameChange);
		EventDelegate.Add(emailInput.onChange, onEmailChange);

	}


	public override void show()
	{
		base.show();
		hideStatus();		


		hideRetrievePopup ();
		hideFeedback ();

		// The fields are prefilled only when the stored email is non-empty; otherwise they keep
		// their current contents.
		if (GameControl.control.Email != string.Empty) {
			// set email data
			nicknameInput.value = GameControl.control.Username;
			emailInput.value = GameControl.control.Email;
		}
	}

	/// <summary>
	/// Purge white space character on nickname input
	/// </summary>
	void onNicknameChange(){
		// Only the space character is removed, so "a b" becomes "ab" while tabs and other
		// whitespace stay.
		nicknameInput.value = nicknameInput.value.Replace(" ", string.Empty);
	}

	/// <summary>
	/// Purge white space character on email input
	/// </summary>
	void onEmailChange(){
		emailInput.value = emailInput.value.Replace(" ", string.Empty);
	}

	
	void onEmailConfirm(){				

	}

	private void onConfirmPressed(GameObject sender)
	{
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		Debug.Log("Nickname is " + nicknameInput.value);
		// The checks stop at the first failure, so an empty email reports the empty-fields message
		// even if the nickname is also invalid.
		if (nicknameInput.value == string.Empty || emailInput.value == string.Empty)
		{
			setFeedback("EMPTY_REGISTRATION_FEEDBACK");
			return;
		}

		if (!Utils.isUsernameValid(nicknameInput.value))
		{				
			setFeedback("NICKNAME_NOTVALID_FEEDBACK");			
			return;
		}

		if (!Utils.isEmailValid(emailInput.value))
		{				
			setFeedback("EMAIL_NOTVALID_FEEDBACK");			
			return;
		}

		if (!Utils.isPasswordValid(passwordInput.value))
		{			
			setFeedback("PASSWORD_NOTVALID_FEEDBACK");			
			return;
		}

		MainController.Instance.onParticipationEntered(nicknameInput.value, emailInput.value, passwordInput.value);
	}

	private void onNoThanksPressed(GameObject sender)
	{
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		Debug.Log("OnNoThanks" + Time.time);
		MainController.Instance.onBackToStartScreenPress();
	}


    private void onDisclaimerPressed(GameObject sender)
    {
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		MainController.Instance.showLocalWebPage(TranslationManager.translate("BRIRITOR_DISCLAIMER_LINK_LOCAL"));
    }
	
	/// <summary>
	/// User is not sure of info or is new
	/// </summary>
	void onCancelRetrievePressed(GameObject sender){
		hideRetrievePopup ();
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		setFeedback("NO_RETRIEVE_MESSAGE");
	}

	/// <summary>
	/// User is sure of info and try to retrieve the data
	/// </summary>
	void onOkRetrievePressed(GameObject sender){
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		// The current field values are sent without running the confirm checks.
		MainController.Instance.onRetrieveDataPressed(nicknameInput.value,emailInput.value,passwordInput.value);
	}

    public void setFeedback(string key)
	{
		// key is a translation key, not display text.
		feedbackLabel.text = TranslationManager.translate(key);
		// The label stays visible until show hides it again.
		NGUITools.SetActive(feedbackLabel.gameObject,true);
	}
	
	void hideFeedback(){
		NGUITools.SetActive(feedbackLabel.gameObject, false);
	}

	/// <summary>
	/// Public so other code can open the popup; show always closes it.
	/// </summary>
	public void showRetrievePopup (){
		NGUITools.SetActive (retrieveContainer.gameObject, true);
	}

	public void hideRetrievePopup (){
		NGUITools.SetActive (retrieveContainer.gameObject, false);

	}
}
