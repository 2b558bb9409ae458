/*
 * Offers developer shortcuts: an optional start city applied one second after startup, and Shift
 * key combinations that change coins and miles, save, take a screenshot, start free flight, cycle
 * the current city and refresh pie charts. Only the first instance to start registers itself as
 * the static self; any later one removes its own component. Keys are read only while
 * listenToKeyboardShortcuts is set.
 */
using UnityEngine;
using System;

public class DebugController : MonoBehaviour
{
    public static DebugController self;

    public bool listenToKeyboardShortcuts = false;
    
    public bool skipAllFlights = false;
    public bool onlyOneQuestion = false;

	/// <summary>
	/// Left at UNDEFINED, no start city is applied.
	/// </summary>
	public DESTINATION startAtDestination = DESTINATION.UNDEFINED;
    
    void Start()
    {
        if (DebugController.self != null)
        {
            UnityEngine.Object.Destroy(this);
            return;
        }

        DebugController.self = this;
        ExecuteAtStartup();
    }

    private void ExecuteAtStartup()
    {
        // Invoke calls by name, so renaming SetStartLocation would silently stop this one-second
        // delayed call.
        Invoke("SetStartLocation", 1.0f);
    }

    private void TestStringReversal()
    {
		string testString = "ABCDEFG HIJKLMNOP";
        Debug.Log(testString.Reverse());
    }

    private void TestDifficultyGetter()
    {
        // Logs the pattern for difficulties 0.0 to 9.9 in steps of 0.1.
        for (int i = 0; i < 100; i++)
        {
            Debug.Log(CoinPatternData.GetPatternForDifficulty(i / 10.0f));
        }
    }


	private void SetStartLocation()
	{
		if (startAtDestination != DESTINATION.UNDEFINED) {
			GameControl.control.CurrentCity = startAtDestination;
		}
	}

    void Update()
    {
        if (listenToKeyboardShortcuts)
        {
            HandleInput();
        }
    }

    private void HandleInput()
    {
        // Shift + P - Add 4 coins
        if (Input.GetKey(KeyCode.LeftShift))
        {
            // GetKey fires every frame while held, so holding Shift+P adds 4 coins per frame; the
            // GetKeyDown checks fire once per press.
            if (Input.GetKey(KeyCode.P))
            {
                ChangeCoinAmount(4, false);
                MainController.Instance.hangarView.updateCoinsLabel(GameControl.control.PlayerCoins, 0);
            }
            // Shift + L - Reset coin amount
            if (Input.GetKeyDown(KeyCode.L))
            {
                // Absolute mode with 0 also zeroes the lifetime coin count.
                ChangeCoinAmount(0, true);
                MainController.Instance.hangarView.updateCoinsLabel(GameControl.control.PlayerCoins, 0);
            }

            // Shift + O - Add 7 miles
            if (Input.GetKey(KeyCode.O))
            {
                ChangeMileAmount(7, false);
                MainController.Instance.hangarView.updateMilesLabel(GameControl.control.PlayerMiles, 0);
            }
            // Shift + K - Reset mile amount
            if (Input.GetKeyDown(KeyCode.K))
            {
                ChangeMileAmount(0, true);
                MainController.Instance.hangarView.updateMilesLabel(GameControl.control.PlayerMiles, 0);
            }
            // Shift + T - Take Screenshot
            if (Input.GetKeyDown(KeyCode.T))
            {
                Screenshot.Take("German", 1);
            }

            // Shift + I - Show lifetime coin amount
            if (Input.GetKeyDown(KeyCode.I))
            {
                Debug.Log("Coins Lifetime: " + GameControl.control.PlayerCoinsLifetime);
            }

            // Shift + J - Save
            if (Input.GetKeyDown(KeyCode.J))
            {
                GameControl.control.Save(true);
            }

            // freeFlight
            if (Input.GetKeyDown(KeyCode.F))
            {
                // Also needs Shift held, since it sits inside the Shift check.
                MainController.Instance.onFreeFlightSelected();
            }

            // Shift + M - Switch Destination
            if (Input.GetKeyDown(KeyCode.M))
            {
                GameControl.control.CurrentCity++;
                if (GameControl.control.CurrentCity == DESTINATION.UNDEFINED) 
                {
                    GameControl.control.CurrentCity++;
                }
                // Wraps to ZURICH after SYDNEY, skipping UNDEFINED.
                if ((int)GameControl.control.CurrentCity > (int)DESTINATION.SYDNEY)
                {
                    GameControl.control.CurrentCity = DESTINATION.ZURICH;
                }
            }

            // Held key, so the charts refresh every frame while Shift+N is down.
            if (Input.GetKey (KeyCode.N)) {
                QuestionView.self.chartQuestionController.UpdatePieCharts();
            }
        }
    }

    public static string ColorizeCoinPatternString(string inString)
    {
        // Wraps A, B, C in green and X, Y, Z in red rich-text tags: "AX-" becomes
        // "<color=green>A</color><color=red>X</color>-"; an empty string returns empty.
        char[] chars = inString.ToCharArray();

        string retString = string.Empty;
        foreach (var ch in chars)
        {
            if (ch == 'A' || ch == 'B' || ch == 'C')
            {
                retString += "<color=green>" + ch + "</color>";
            }
            else if (ch == 'X' || ch == 'Y' || ch == 'Z')
            {
                retString += "<color=red>" + ch + "</color>";
            }
            else
            {
                retString += ch;
            }
        }

        return retString;
    }

    private void ChangeCoinAmount(int amount, bool absolute)
    {
        if (absolute)
        {
            // Absolute mode sets current and lifetime coins to the same value.
            GameControl.control.PlayerCoins = amount;
            GameControl.control.PlayerCoinsLifetime = amount;
        }
        else
        {
            // Relative changes clamp at zero: 3 coins minus 5 gives 0.
            GameControl.control.PlayerCoins = Mathf.Max(0, GameControl.control.PlayerCoins + amount);

            // Lifetime coins only grow; a negative amount leaves them unchanged.
            if (amount > 0)
            {
                GameControl.control.PlayerCoinsLifetime = Mathf.Max(0, GameControl.control.PlayerCoinsLifetime + amount);
            }
        }
    }

    private void ChangeMileAmount(int amount, bool absolute)
    {
        if (absolute)
        {
            GameControl.control.PlayerMiles = amount;
        }
        else
        {
            // Clamped at zero like coins; miles have no lifetime total.
            GameControl.control.PlayerMiles = Mathf.Max(0, GameControl.control.PlayerMiles + amount);
        }
    }

 
}
