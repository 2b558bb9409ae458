/*
 * Runs the game as a console program. It reads the command-line switches into the server address,
 * the data folder, the language and the debug flag, builds the scene through SceneBuilder, and
 * then reads one command per line. Command drives the UI components of scene objects, which Find
 * locates by walking the active hierarchy under SceneBuilder.Roots. After each command the engine
 * moves on so callbacks can take effect. Screen prints that same active hierarchy as text, and the
 * log goes to game.log in the data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TouchScript.Gestures;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Starts the game as Unity would: points the settings at this machine, builds the scene, runs the frame loop and
/// takes typed commands (see README.md).
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string server = "http://127.0.0.1:8765";
		bool debug = false;
		// A switch that takes a value reads the next argument by advancing i, so "--data ./save"
		// uses up both words. Unknown switches are passed over, and --language needs the exact
		// name of a SystemLanguage member.
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--server")
				server = args[++i];
			else if (args[i] == "--data")
				Application.persistentDataPath = Path.GetFullPath(args[++i]);
			else if (args[i] == "--language")
				Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[++i]);
			else if (args[i] == "--debug")
				debug = true;
		}
		// The folder is made after the switches, so a --data path is the one used. It is made
		// before the log writer because a file cannot be opened in a missing folder, and AutoFlush
		// writes each log line out at once.
		Directory.CreateDirectory(Application.persistentDataPath);
		Debug.Output = new StreamWriter(Path.Combine(Application.persistentDataPath, "game.log")) { AutoFlush = true };

		SceneBuilder.Build(server, debug);
		// One simulated second runs before the prompt, so the scene's start-up has run,
		// MainController's one-frame wait included.
		Engine.Run(1f);
		Console.WriteLine("Quiz and Fly: type 'screen' to see it, 'help' for the commands.");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line == "quit")
				break;
			try
			{
				if (line.Length > 0)
					Console.WriteLine(Command(line));
			}
			catch (Exception e)
			{
				// As in Unity, an exception in the game is reported and the game goes on.
				Console.WriteLine("error: " + e.Message);
				Debug.LogError(e);
			}
		}
	}

	/// <summary>
	/// Runs one typed command and says what came of it. Every command but 'wait' and 'screen' lets half a second pass.
	/// </summary>
	public static string Command(string line)
	{
		// A limit of three pieces keeps everything after the second word as one piece, spaces
		// included. "type Form/nameInput Ann Lee" gives verb "type", arg "Form/nameInput" and rest
		// "Ann Lee".
		string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		string verb = words[0];
		string arg = words.Length > 1 ? words[1] : string.Empty;
		string rest = words.Length > 2 ? words[2] : string.Empty;
		string result = "ok";
		switch (verb)
		{
			case "screen":
				return Screen();
			case "wait":
				// Invariant culture parses "0.5" the same under any locale. Returning here skips
				// the shared half-second step, so only the asked time passes.
				Engine.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
				return "ok";
			case "click":
			case "dclick":
				result = Click(Find(arg), verb == "dclick");
				break;
			case "type":
				Find(arg).GetComponent<UIInput>().value = rest;
				break;
			case "submit":
				EventDelegate.Execute(Find(arg).GetComponent<UIInput>().onSubmit);
				break;
			case "set":
				UIProgressBar bar = Find(arg).GetComponent<UIProgressBar>();
				bar.value = float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture);
				if (bar.onDragFinished != null)
					bar.onDragFinished();
				break;
			case "tap":
			case "gesture":
				Find(arg).GetComponent<Gesture>().ChangeState(verb == "tap" ? Gesture.GestureState.Recognized : (Gesture.GestureState)Enum.Parse(typeof(Gesture.GestureState), rest));
				break;
			case "key":
				// Keys joined by '+' are pressed in one call, so "key LeftControl+D" passes two
				// key codes together.
				Input.Press(arg.Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k)).ToArray());
				break;
			case "axis":
				CrossPlatformInput.SetAxis(arg, float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "page":
				MainController.Instance.webView.ReceiveMessage(arg);
				break;
			case "pagekey":
				MainController.Instance.webView.ReceiveKeyCode(int.Parse(arg));
				break;
			case "background":
			case "foreground":
				Engine.ApplicationPause(verb == "background");
				break;
			// Any unknown verb, "help" among them, returns this list and lets no time pass.
			default:
				return "commands: screen | click PATH | dclick PATH | type PATH TEXT | submit PATH | set PATH VALUE | tap PATH | gesture PATH STATE | key K[+K] | axis NAME VALUE | page MESSAGE | pagekey CODE | background | foreground | wait SECONDS | quit";
		}
		Engine.Run(0.5f);
		return result;
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	static IEnumerable<Transform> Active(Transform t)
	{
		// An inactive object hides its whole subtree, so the walk stops there. Otherwise it yields
		// the object and then its descendants, depth first and lazily.
		if (!t.gameObject.activeInHierarchy)
			yield break;
		yield return t;
		foreach (Transform child in t)
			foreach (Transform d in Active(child))
				yield return d;
	}

	/// <summary>
	/// The active object whose path is, or ends with, the given one.
	/// </summary>
	public static GameObject Find(string path)
	{
		// Roots are searched in order and each hierarchy depth first, so the first match wins when
		// a short path fits several objects. The "/" before the suffix matches whole names only:
		// "ok" finds "A/ok" but not "A/backok".
		foreach (GameObject root in SceneBuilder.Roots)
			foreach (Transform t in Active(root.transform))
				if (PathOf(t) == path || PathOf(t).EndsWith("/" + path))
					return t.gameObject;
		throw new ArgumentException("nothing active at " + path);
	}

	static string Click(GameObject go, bool twice)
	{
		UIButton button = go.GetComponent<UIButton>();
		Collider collider = go.GetComponent<Collider>();
		if ((button != null && !button.isEnabled) || (collider != null && !collider.enabled))
			return "disabled";
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
			return "nothing listens there";
		if (listener.onPress != null)
		{
			listener.onPress(go, true);
			listener.onPress(go, false);
		}
		// When no double-click handler is set, dclick falls through to the single-click handler.
		if (twice && listener.onDoubleClick != null)
			listener.onDoubleClick(go);
		else if (listener.onClick != null)
			listener.onClick(go);
		return "ok";
	}

	/// <summary>
	/// The labels, buttons, inputs and sprites of what is shown, with their paths; the map's cities and stars.
	/// </summary>
	public static string Screen()
	{
		List<string> lines = new List<string>();
		foreach (GameObject root in SceneBuilder.Roots)
		{
			foreach (Transform t in Active(root.transform))
			{
				UILabel label = t.GetComponent<UILabel>();
				UIButton button = t.GetComponent<UIButton>();
				UIInput input = t.GetComponent<UIInput>();
				UISprite sprite = t.GetComponent<UISprite>();
				FeaturedCityManager city = t.GetComponent<FeaturedCityManager>();
				string path = PathOf(t);
				// A button's line carries its label's text when both are on one object. A label
				// without a button is listed only when it has text, and inputs, sprites and charts
				// each add their own line.
				if (button != null)
					lines.Add("[button" + (button.isEnabled ? "] " : ", disabled] ") + path + (label != null ? " \"" + label.text + "\"" : string.Empty));
				else if (label != null && label.text.Length > 0)
					lines.Add("[label] " + path + ": " + label.text);
				if (input != null)
					lines.Add("[input] " + path + ": " + input.value);
				if (sprite != null)
					lines.Add("[sprite] " + path + (sprite.spriteName.Length > 0 ? ": " + sprite.spriteName : string.Empty));
				PieChartMeshController chart = t.GetComponent<PieChartMeshController>();
				if (chart != null)
					lines.Add("[chart] " + path + ": " + string.Join(" / ", chart.pieData.Select(d => d.Value)));
				if (city != null && MainController.Instance.currentView == MainController.Instance.mapView)
					lines.Add("[city] " + path + ": " + (t.GetComponent<Renderer>().material == null ? "-" : t.GetComponent<Renderer>().material.name) + ", stars " + string.Join(" ", new[] { city.star1, city.star2, city.star3 }.Select(s => s.material == null ? "-" : s.material.name)));
			}
		}
		return string.Join(Environment.NewLine, lines);
	}
}
