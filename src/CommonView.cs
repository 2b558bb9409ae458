/*
 * Shared overlay above the other views that shows answer sprites, a loading spinner, a tappable
 * error message and badge-unlock notifications. init must run first: it shows the panel, hides
 * every child, wires the button handlers, creates the badge queue and subscribes the spinner to
 * the global start and stop loading events. Badges wait in a queue. The head of the queue is the
 * badge on screen and the one shared to Facebook or Twitter. Closing it removes the head and
 * displays the next one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CommonView : View 
{	
	public UISprite correctAnswerSprite;
	public UISprite wrongAnswerSprite;
	public UISprite loadingSprite;
	
	//badge notification
	public GameObject badgeUnlockContainer;
	public UILabel badgeNameLabel;
	public UILabel badgeDescriptionLabel;
	public UISprite badgeIcon;
	public UIButton facebookButton;
	public UIButton twitterButton;
	public UIButton badgeNotificationCloseButton;
	/// <summary>
	/// Pending badges in arrival order, where index 0 is the badge currently displayed; it is
	/// created in init, so init must run before any badge is queued.
	/// </summary>
	List<Badge> badgeQueue;
	
	//error feedback
	public UILabel errorFeedbackLabel;
	
	public CommonView() {}

	public override void init ()
	{
		// show only activates the panel, and hideChilds then turns every overlay element off so
		// the view starts empty.
		show ();
		hideChilds();
		UIEventListener.Get( facebookButton.gameObject ).onClick += onFacebookPress;
		UIEventListener.Get( twitterButton.gameObject ).onClick += onTwitterPress;
		UIEventListener.Get(badgeNotificationCloseButton.gameObject).onClick += onBadgeNotificationClosePress;
		
		UIEventListener.Get( errorFeedbackLabel.gameObject ).onClick += onErrorFeedbackPress;
		
		badgeQueue = new List<Badge>();
		
		EventsManager.StartLoading += new EventsManager.StartLoadingEvent(showLoading);
		EventsManager.StopLoading += new EventsManager.StopLoadingEvent(hideLoading);
	}
	
	override public void show() {
		NGUITools.SetActive(viewPanel.gameObject, true);
	}
	
	public override void hide ()
	{
		hideChilds();
	}
	
	private void hideChilds(){
		NGUITools.SetActive(correctAnswerSprite.gameObject, false);
		NGUITools.SetActive(wrongAnswerSprite.gameObject, false);
		// milesLabel and coinsLabel are not declared here; they come from the View base class.
		NGUITools.SetActive(milesLabel.gameObject, false);
		NGUITools.SetActive(coinsLabel.gameObject, false);
		NGUITools.SetActive(badgeUnlockContainer, false);
		NGUITools.SetActive(loadingSprite.gameObject, false);
		
		hideErrorFeedback();
	}
	
	public void showLoading(){
		NGUITools.SetActive(loadingSprite.gameObject, true);
	}
	
	public void hideLoading(){
		NGUITools.SetActive(loadingSprite.gameObject, false);
	}
	
	public void setErrorFeedback(string t){
		errorFeedbackLabel.text = t;
		
		NGUITools.SetActive(errorFeedbackLabel.gameObject, true);
	}
	
	void hideErrorFeedback(){
		NGUITools.SetActive(errorFeedbackLabel.gameObject, false);
	}
	
	
	//badges =====
	public void setBadgeNotification(Badge b) {
		// A badge is shown at once only when the queue was empty; later ones wait for the close
		// handler. E.g. two badges arriving together: the first appears now, the second after the
		// first is closed.
		badgeQueue.Add(b);
		
		if (badgeQueue.Count == 1) {
			showBadge(b);
		}
	}
	
	void showBadge (Badge b) {
		badgeNameLabel.text =  Localization.Get(b.name);
		badgeDescriptionLabel.text = Localization.Get(b.description);
		badgeIcon.spriteName = b.imageName;
		
		// Started by name, so the container appears 0.3 seconds after the labels and icon are
		// filled in.
		StartCoroutine("delayBadgeShow");
	}
	
	IEnumerator delayBadgeShow () {
		yield return new WaitForSeconds(0.3f);
		
		NGUITools.SetActive(badgeUnlockContainer, true);
	}

	void onTwitterPress (GameObject sender) {
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		
		// create the twitter message
		Badge badge = badgeQueue[0];
		// The question view's sharing flag stays true while the notification is open and is
		// cleared in the close handler.
		MainController.Instance.questionView.sharing = true;
		
		if(badge != null) 
		{
			var message = string.Format(TranslationManager.translate("BADGE_SHARE_MESSAGE"), TranslationManager.translate(badge.name));
			
			MainController.Instance.shareOnTwitter(message);
			
			BRARETECQuizAndFly.Instance.TrackTwitterShare( badge.name );
		}
	}
	
	void onFacebookPress (GameObject sender) {
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED); 

		Badge badge = badgeQueue[0];
		MainController.Instance.questionView.sharing = true;
		
		if(badge != null) 
		{
			MainController.Instance.shareOnFacebook (badge.id.ToString(), string.Empty, string.Empty);
			
			BRARETECQuizAndFly.Instance.TrackFacebookShare( badge.name );
		}
	}
	
	void onBadgeNotificationClosePress (GameObject sender) {
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		NGUITools.SetActive(badgeUnlockContainer, false);
		MainController.Instance.questionView.sharing = false;
		
		// Removing the head and showing the new head keeps index 0 equal to the badge on screen.
		badgeQueue.RemoveAt(0);
		if (badgeQueue.Count > 0) {
			showBadge(badgeQueue[0]);
		}
	}
	
	void onErrorFeedbackPress (GameObject sender) {
		hideErrorFeedback();
	}
}
