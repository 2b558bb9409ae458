/*
 * Leaderboard screen with today, week and all-time tabs, each showing a cached set of server
 * scores held as JSON. show selects a tab, draws what is cached and immediately asks
 * MainController for fresh scores. New data arrives through updateScores, and onNoConnection
 * reports being offline. displayScores fills a pool of reusable rows from the tab's set, marks the
 * player's own row, and adds an extra row when the player ranks outside the listed set. The
 * refresh button is disabled while a request is pending and re-enabled once scores are displayed
 * or the connection fails.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class LeaderboardView : View
{
	//tab buttons
	public UIButton todayButton;
	public UIButton weekButton;
	public UIButton everButton;
	//underline sprites
	public UISprite todayUnderlineSprite;
	public UISprite weekUnderlineSprite;
	public UISprite everUnderlineSprite;
	
	/// <summary>
	/// Parallel lists: the button at index i is underlined by the sprite at index i, so the order
	/// set in init must match.
	/// </summary>
	List<UIButton> tabButtons;
	List<UISprite> tabUnderlineSprites;
	
	UIButton currentTab;
	
	public UIButton backToMenuButton;
	public UIButton refreshButton;
	public UIButton termsButton;
	
	public GameObject scrollviewContainer;
	public UIScrollView scrollView;
	public UIGrid scrollviewGrid;
	public UICenterOnChild gridCenter;
	public UIScrollBar scrollBar;
	
	public UILabel feedbackLabel;
	
	public GameObject leaderboardEntry;
	/// <summary>
	/// Pool of rows under the grid, reused across refreshes and tab changes; here rows are only
	/// deactivated, never destroyed.
	/// </summary>
	List<GameObject> leaderboardEntries;
	
	string scoreUnits;
	
	public UIButton disclaimerLinkButton;
	
	JSONNode dayData;
	JSONNode weekData;
	JSONNode everData;
	JSONNode yoursData;
	
	public LeaderboardView() {
	} 

	public override void init()
	{
		leaderboardEntries = new List<GameObject>();
		
		UIEventListener.Get(backToMenuButton.gameObject).onClick += onBackPressed;
		
		UIEventListener.Get(todayButton.gameObject).onClick += onTabButtonPressed;
		UIEventListener.Get(weekButton.gameObject).onClick += onTabButtonPressed;
		UIEventListener.Get(everButton.gameObject).onClick += onTabButtonPressed;
		UIEventListener.Get(termsButton.gameObject).onClick += onTermsLinkPressed;
		UIEventListener.Get(disclaimerLinkButton.gameObject).onClick += onDisclaimerPressed;
		UIEventListener.Get(refreshButton.gameObject).onClick += onRefreshButtonPressed;
		
		tabButtons = new List<UIButton>(){todayButton, weekButton, everButton};
		tabUnderlineSprites = new List<UISprite>(){todayUnderlineSprite, weekUnderlineSprite, everUnderlineSprite};
		
		// Empty nodes, so before any server data arrives displayScores sees a count of 0 and
		// returns early.
		dayData = new JSONNode();
		weekData = new JSONNode();
		everData = new JSONNode();
		yoursData = new JSONNode();
		
		scoreUnits = BRIRITOR_LEADERBOARD.Miles.ToString();
	}
	
	override public void show ()
	{
		base.show();
		
		hideStatus();
		
		hideFeedback();
		
		//if there is no current tab, set it as today's tab
		if(currentTab == null) currentTab = todayButton;
		
		setActiveTab (currentTab);
		
		// Cached scores are laid out, but the refresh below shows the downloading message, which
		// hides the list until updateScores arrives.
		displayScores(currentTab);
		
		//try to load on show
		onRefreshButtonPressed(null);
	}
	
	GameObject addEntry(){
		// Instantiates a copy of the entry prefab as a child of the grid and records it in the
		// pool.
		GameObject newEntry = NGUITools.AddChild(scrollviewGrid.gameObject, leaderboardEntry);
		leaderboardEntries.Add(newEntry);
		
		return newEntry;
	}
	
	void setEntry(GameObject entry, string username, double score, int rank, bool bold = false){
		
		NGUITools.SetActive(entry, true);
		
		EntryController entryController = entry.GetComponent<EntryController>();
		// The score is formatted with default double formatting, so whole numbers show without
		// decimals.
		entryController.setEntry(username, score.ToString(), scoreUnits, rank, bold);
	}
	
	void setActiveTab(UIButton b){
		for (int i=0; i<tabButtons.Count; i++){
			if(tabButtons[i]== b){
				// The active tab is disabled so it can't be pressed again and gets the red
				// underline; the others are enabled with the blue one.
				tabButtons[i].isEnabled = false;
				tabUnderlineSprites[i].spriteName = "redGUI";
			}else{
				tabButtons[i].isEnabled = true;
				tabUnderlineSprites[i].spriteName = "blueGUI";
			}
		}
	}
	
	public void setFeedback(string t){
		feedbackLabel.text = t;
		
		showFeedback();
	}
	
	public void showFeedback(){
		// Feedback and the list exclude each other: showing feedback hides the scroll view
		// container.
		NGUITools.SetActive(scrollviewContainer, false);
		NGUITools.SetActive(feedbackLabel.gameObject, true);
	}
	
	public void hideFeedback(){
		NGUITools.SetActive(feedbackLabel.gameObject, false);
		NGUITools.SetActive(scrollviewContainer, true);
	}
	
	// Button callback
	
	void onBackPressed (GameObject sender)
	{
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		
		MainController.Instance.onBackToStartScreenPress();
	}
	
	void onTabButtonPressed(GameObject sender){
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		
		// The tab comes from the clicked object's UIButton, which must be one of the buttons in
		// tabButtons for displayScores to match it.
		currentTab = sender.GetComponent<UIButton>();
		setActiveTab(currentTab);
		displayScores(currentTab);
	}
	
	void onRefreshButtonPressed(GameObject sender){
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		
		// Stays disabled until displayScores or onNoConnection re-enables it, so a second refresh
		// can't be pressed while one is pending.
		refreshButton.isEnabled = false;
		
		MainController.Instance.refreshScore();
		setFeedback(TranslationManager.translate("SCORE_DOWNLOADING"));
	}
	
	public void onNoConnection(){
		setFeedback(TranslationManager.translate("OFFLINE_FEEDBACK"));
		refreshButton.isEnabled = true;
	}
	
	void onTermsLinkPressed(GameObject sender){
		MainController.Instance.showLocalWebPage(TranslationManager.translate("BRIRITOR_DISCLAIMER_LINK_LOCAL"));
	}
	
	void onDisclaimerPressed(GameObject sender){
		MainController.Instance.showLocalWebPage(TranslationManager.translate("BRIRITOR_DISCLAIMER_LINK_LOCAL"));
	}
	
	//received new scores from the server
	public void updateScores(JSONNode dayUpdated, JSONNode weekUpdated, JSONNode everUpdated, JSONNode yoursUpdated ){
		
		//store updated data
		dayData = dayUpdated;
		weekData = weekUpdated;
		everData = everUpdated;
		yoursData = yoursUpdated;
		
		hideFeedback();
		// Only the selected tab is redrawn; the other tabs' data is kept and shown when their tab
		// is pressed.
		displayScores(currentTab);
		
		repositionGrid();
	}
	
	void displayScores(UIButton tabButton){
		JSONNode set = new JSONNode(); //set of scores to be displayed
		JSONNode yours = new JSONNode(); //Stores your score - server uses to return a rank
		
		
		
		if(tabButton == todayButton){
			set = dayData;
			// The player's own entry for each tab sits under the key day, week or alltime of
			// yoursData and supplies rank and bestscore.
			yours = yoursData["day"];
		}else if(tabButton == weekButton){
			set = weekData;
			yours = yoursData["week"];
		}else if(tabButton == everButton){
			set = everData;
			yours = yoursData["alltime"];
		}
		
		//check if there's data for the selected tab
		if(set.Count == 0){
			NGUITools.SetActive(scrollviewContainer, false);
			refreshButton.isEnabled = true;
			return;
		}
		
		
		
		scrollView.ResetPosition();
		
		bool yourScoreFound = false; //to check if we've displayed it yet
		
		//update entries for list
		for (int i=1; i<set.Count+1; i++){
			JSONNode player = set[i.ToString()];
			
			string username = (string)player["playerid"];
			
			double score;
			int rank;
			
			bool bold = false; //check to see if bold text is needed for the player's name
			
			// For the player's own row, rank and score come from yours rather than the list, and
			// the name gets a translated suffix and bold text.
			if(username == GameControl.control.Username){ //this is your score, 
				username = username + " (" + TranslationManager.translate("YOU_LABEL") + ")";
	
				rank = yours["rank"].AsInt;
				score = yours["bestscore"].AsDouble;
				
				yourScoreFound = true;
				
				bold = true;
			}else{
				score = player["bestscore"].AsDouble;
				// Other players' rank is simply their position in the set.
				rank = i;
			}
			
			GameObject currentEntry;
			// Reuses pooled row i-1 if it exists, otherwise creates one; rows fill in order, so
			// each pass adds at most one.
			if(leaderboardEntries.Count >= i){
				currentEntry = leaderboardEntries[i-1];
			}else{
				currentEntry = addEntry();
			}
			
			setEntry(currentEntry, username, score, rank, bold);
		}
		
		//deactivate extra entries in the view
		for (int i=set.Count; i<leaderboardEntries.Count; i++){
			NGUITools.SetActive(leaderboardEntries[i].gameObject, false);
		}
		
		//check if we need to display your score separately
		if(!yourScoreFound && yours["rank"].AsInt != 0){
			GameObject currentEntry;
			if(leaderboardEntries.Count > set.Count){ //entry already instantiated, use it
				currentEntry = leaderboardEntries[set.Count];
			}else{
				currentEntry = addEntry();
			}
			
			setEntry(currentEntry, GameControl.control.Username + " (you)", yours["bestscore"].AsDouble, yours["rank"].AsInt, true);
		}
		
		
		//show scroll view - avoid when there are no scores to display
		if(set.Count > 0){
			NGUITools.SetActive(scrollviewContainer, true);
		}
		
		repositionGrid();
		
		//reactivate refresh button
		refreshButton.isEnabled = true;
	}
	
	void repositionGrid(){
		//reposition stuff
		if(leaderboardEntries.Count > 0){
			// Flags the grid for repositioning, centres on the first row and resets the scroll, so
			// the list starts at the top after each update.
			scrollviewGrid.repositionNow = true;
			gridCenter.CenterOn(leaderboardEntries[0].transform);
			scrollView.ResetPosition();
		}
		
	}

}
