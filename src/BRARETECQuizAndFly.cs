/*
 * Reports analytics events through Braravex.BRARETEC.Instance. On Start a coroutine requests URL,
 * takes the vid value from the response cookie as the user identifier, and then runs
 * TrackOnAppStart. TrackOnAppStart sends a first-run event only while its PlayerPrefs flag is
 * missing, then a play event. Pausing the app sends the time since the previous pause. Resuming
 * sends another play event. The public Track methods wrap single UI actions, each with at most one
 * parameter. Instance points at whichever component ran Awake last, and stays null before that.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BRARETECQuizAndFly : MonoBehaviour
{
	// BRARETEC constants
	const string URL = "http://www.tracking-host.example/b/";

	// Cookies
	const string KEY_COOKIE = "SET-COOKIE";
	/// <summary>
	/// These two markers cut the identifier out of the cookie: for "a=1; vid=abc; path=/" the value
	/// starts after "vid=" at index 9 and ends at the "; " at index 12, giving "abc".
	/// </summary>
	const string START_VID = "vid=";
	const string END_VID = "; ";
	
	// Actions
	const string ACTION_AFTER_DOWNLOAD = "Game downloaded";

	/// <summary>
	/// The OS, device, time and language keys are shared by the first-run event and every play
	/// event, so both carry the same device snapshot.
	/// </summary>
	const string KEY_OS = "scOS";
	const string KEY_DEVICE = "scDevice";
	const string KEY_DATE_TIME = "scDateTime";
	const string KEY_LANGUAGE = "scLang";

	const string ACTION_PLAY_GAME = "Play game";

	const string KEY_PLAY_GAME = "scPG";

	const string ACTION_STOP_GAME = "App has been put in background";

	const string KEY_TIME_PLAYED = "scTimePlayed";

	
	const string ACTION_SCORE_MILES = "Scored miles";

	const string KEY_SCORE_MILE = "scSM";
	
	const string ACTION_SHARE_FB = "Share on Facebook";

	const string KEY_SHARE_FACEBOOK = "scShareF";
	
	const string ACTION_SHARE_TWITTER = "Share on Twitter";

	const string KEY_SHARE_TWITTER = "scShareT";
	
	const string ACTION_SUBMIT_QUESTION = "Submit a question";

	const string KEY_SUBMIT_QUESTION = "scSQ";
	
	const string ACTION_REGISTER_ACCOUNT = "Register account";
	
	// Views
	const string STATE_VIEW = "New screen displayed";

	const string KEY_NAME_VIEW = "scView";
		
	/// <summary>
	/// Set in Awake, so other scripts must not read Instance before this component has awoken.
	/// </summary>
	static BRARETECQuizAndFly instance = null;

	public static BRARETECQuizAndFly Instance
	{
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// Holds Time.time at the previous pause and starts at 0, so the first pause reports time
	/// measured from startup.
	/// </summary>
	float timeLastPause;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		StartCoroutine (SetIdentifierFromCookies ());
	}

	/// <summary>
	/// A pause sends a stop event and a resume sends a play event, so play and stop events
	/// alternate after the start event.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if (paused) 
		{
			TrackOnAppPause();
		}
		else
		{
			TrackPlayGame();
		}
	}

	// Cookies
	IEnumerator SetIdentifierFromCookies()
	{
		// yield waits until the request has finished before the headers are read.
		WWW request = new WWW(URL);
		yield return request;

		// If the header or the vid entry is missing, no identifier is set, but start tracking
		// still runs below.
		if( request.responseHeaders.ContainsKey(KEY_COOKIE) )
		{
			string cookie = request.responseHeaders[KEY_COOKIE];

			int vidIndex = cookie.IndexOf(START_VID);
			if(vidIndex >= 0)
			{
				int start = vidIndex + START_VID.Length;
				int end = cookie.IndexOf(END_VID, start);
				// When no "; " follows, the value runs to the end of the cookie string.
				if(end < 0)
				{
					end = cookie.Length;
				}
				string identifier = cookie.Substring(start, end-start);

				Braravex.BRARETEC.Instance.SetUserIdentifier(identifier);
			}
		}

		// Start events are sent only after the request has completed, so they follow the
		// identifier whenever one was found.
		TrackOnAppStart ();
	}

	// Actions API
	public void TrackFacebookShare(string info)
	{
		// Each share method sends one parameter under its own key, passing the caller's text
		// unchanged.
		Dictionary<string, object> parameters = new Dictionary<string, object> ();

		parameters.Add (KEY_SHARE_FACEBOOK, info);

		Braravex.BRARETEC.Instance.TrackAction (ACTION_SHARE_FB, parameters);
	}

	public void TrackTwitterShare(string info)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object> ();
		
		parameters.Add (KEY_SHARE_TWITTER, info);

		Braravex.BRARETEC.Instance.TrackAction (ACTION_SHARE_TWITTER, parameters);
	}

	public void TrackSubmitQuestion()
	{
		Braravex.BRARETEC.Instance.TrackAction (ACTION_SUBMIT_QUESTION);
	}

	public void TrackScoreMiles(int amount)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object> ();
		
		// The amount is stored boxed as an int, not as text.
		parameters.Add (KEY_SCORE_MILE, amount);

		Braravex.BRARETEC.Instance.TrackAction (ACTION_SCORE_MILES, parameters);
	}

	public void TrackRegisterAccount()
	{
		Braravex.BRARETEC.Instance.TrackAction (ACTION_REGISTER_ACCOUNT);
	}

	// States API
	public void TrackView(string name)
	{
		// Screen views go through TrackState rather than TrackAction, with the screen name under
		// KEY_NAME_VIEW.
		Dictionary<string, object> parameters = new Dictionary<string, object> ();
		
		parameters.Add (KEY_NAME_VIEW, name);
		Braravex.BRARETEC.Instance.TrackState (STATE_VIEW, parameters);
	}

	void TrackOnAppStart()
	{
		// The action text doubles as the PlayerPrefs key. Only its presence matters, so the stored
		// 0 is never read. Save writes the flag straight away, so the first-run event is not sent
		// again on the next launch.
		if(! PlayerPrefs.HasKey( ACTION_AFTER_DOWNLOAD ) )
		{
			Dictionary<string, object> parameters = new Dictionary<string, object> ();
			
			parameters.Add (KEY_OS, SystemInfo.deviceType.ToString() );
			parameters.Add (KEY_DEVICE, SystemInfo.deviceModel.ToString());
			// Local time, formatted by the current culture.
			parameters.Add (KEY_DATE_TIME, System.DateTime.Now.ToString());
			// Needs MainController.Instance to exist by the time the start request completes.
			parameters.Add (KEY_LANGUAGE, MainController.Instance.Language );
				
			Braravex.BRARETEC.Instance.TrackAction (ACTION_AFTER_DOWNLOAD, parameters);
			
			PlayerPrefs.SetInt(ACTION_AFTER_DOWNLOAD, 0);
			PlayerPrefs.Save();
		}

		TrackPlayGame ();
	}

	void TrackOnAppPause()
	{
		Dictionary<string, object> parameters = new Dictionary<string, object> ();
		
		// For pauses at 30 s and then at 95 s, the reports are 30 and then 65.
		parameters.Add (KEY_TIME_PLAYED, Time.time - timeLastPause);

		Braravex.BRARETEC.Instance.TrackAction (ACTION_STOP_GAME, parameters);

		// Updated after sending, so the next pause measures from this one.
		timeLastPause = Time.time;
	}


	void TrackPlayGame()
	{
		Dictionary<string, object> parameters = new Dictionary<string, object> ();

		parameters.Add (KEY_OS, SystemInfo.deviceType.ToString() );
		parameters.Add (KEY_DEVICE, SystemInfo.deviceModel.ToString() );
		parameters.Add (KEY_DATE_TIME, System.DateTime.Now.ToString() );
		parameters.Add (KEY_LANGUAGE, MainController.Instance.Language );

		Braravex.BRARETEC.Instance.TrackAction (ACTION_PLAY_GAME, parameters);
	}
}
