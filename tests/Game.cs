using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game as a player meets it: the stand-in server on this machine, a data folder of its own, and the scene the
/// example's scene builder makes. Commands are the example's typed commands.
/// </summary>
public sealed class Game : IDisposable
{
	static GameServer server;
	static int port;
	public static readonly string Seed = CopySeed();
	// The game's static fields as a new program has them; their collections start empty.
	static readonly Dictionary<FieldInfo, object> InitialStatics = typeof(MainController).Assembly.GetTypes()
		.Where(t => !t.ContainsGenericParameters)
		.SelectMany(t =>
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
			return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral && !f.IsInitOnly);
		})
		.ToDictionary(f => f, f => f.GetValue(null) is Array ? ((Array)f.GetValue(null)).Clone() : f.GetValue(null));
	public readonly string Data = Path.Combine(Path.GetTempPath(), "quizandfly-" + Guid.NewGuid().ToString("N"));
	public MainController Main;

	readonly bool debugShortcuts;

	public Game(bool acceptTerms = true, bool debugShortcuts = false)
	{
		this.debugShortcuts = debugShortcuts;
		if (server == null)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			StartServer();
		}
		Start();
		if (acceptTerms)
			EnterCode();
	}

	/// <summary>
	/// A new player's first screens: the seed's access code, then the terms.
	/// </summary>
	public void EnterCode()
	{
		Do("type codeInput QUIZ-2027");
		Do("click sendCodeButton");
		Do("click acceptTermsButton");
	}

	public static string ServerUrl { get { return "http://127.0.0.1:" + port; } }

	public static void StartServer()
	{
		server = new GameServer(Seed);
		server.Start(port);
	}

	public static void StopServer()
	{
		server.Stop();
	}

	static string CopySeed()
	{
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "stubs", "GameServer", "seed")))
			dir = Path.GetDirectoryName(dir);
		string from = Path.Combine(dir, "stubs", "GameServer", "seed");
		string to = Path.Combine(Path.GetTempPath(), "quizandfly-seed-" + Guid.NewGuid().ToString("N"));
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			string target = Path.Combine(to, Path.GetRelativePath(from, file));
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(file, target);
		}
		return to;
	}

	/// <summary>
	/// A start of the game, as after a restart of the program: its static state is new, the data folder stays.
	/// </summary>
	public void Start()
	{
		foreach (KeyValuePair<FieldInfo, object> field in InitialStatics)
		{
			object value = field.Value;
			if (value is Array)
				value = ((Array)value).Clone();
			else if (value is ICollection)
				value = Activator.CreateInstance(value.GetType());
			field.Key.SetValue(null, value);
		}
		Braravex.BRARETEC.Instance.Events.Clear();
		Application.openedUrls.Clear();
		UnityEngine.Random.seed = 7;
		Application.persistentDataPath = Data;
		Main = SceneBuilder.Build(ServerUrl, debugShortcuts);
		Engine.Run(1f);
	}

	public string Do(string command)
	{
		return Program.Command(command);
	}

	public string Screen { get { return Program.Screen(); } }

	public string Label(string path)
	{
		return Program.Find(path).GetComponent<UILabel>().text;
	}

	public bool Active(string path)
	{
		try
		{
			return Program.Find(path) != null;
		}
		catch (ArgumentException)
		{
			return false;
		}
	}

	public void Run(float seconds)
	{
		Engine.Run(seconds);
	}

	public static JSONNode Catalogue(string name)
	{
		return JSON.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Catalogues", "0", name + "_English.txt")));
	}

	/// <summary>
	/// The question on screen, found in the shipped catalogues by its text.
	/// </summary>
	public JSONNode CurrentQuestion()
	{
		string text = Label("questionLabel");
		foreach (CATALOGUE c in Enum.GetValues(typeof(CATALOGUE)))
		{
			JSONNode questions = Catalogue(c.ToString())["questions"];
			for (int i = 0; i < questions.Count; i++)
				if ((string)questions[i]["question"] == text)
					return questions[i];
		}
		throw new InvalidOperationException("unknown question " + text);
	}

	/// <summary>
	/// Answers the question on screen right or wrong through its controls, as a player would.
	/// </summary>
	public QUESTION_TYPE Answer(bool right)
	{
		JSONNode q = CurrentQuestion();
		QUESTION_TYPE type = (QUESTION_TYPE)q["types"][0].AsInt;
		List<string> answers = Enumerable.Range(0, q["answers"].Count).Select(i => (string)q["answers"][i]).ToList();
		string wanted = right ? answers[0] : answers[1];
		string unit = (string)q["unit"] ?? string.Empty;
		switch (type)
		{
			case QUESTION_TYPE.MULTIPLE_CHOICE:
				Do("click answer" + LabelIndex("multipleChoiceController/answer", wanted.ToFormattedFloat() + unit) + "Button");
				break;
			case QUESTION_TYPE.BALLS:
				Do("click ball" + LabelIndex("ballsQuestionController/ball", wanted.ToFormattedFloat() + unit) + "Button");
				break;
			case QUESTION_TYPE.TAP:
				Do("click tapQuestionController/goButton");
				Do("click tapQuestionController/scrollViewPanel/answer" + LabelIndex("tapQuestionController/scrollViewPanel/answer", wanted));
				break;
			case QUESTION_TYPE.MAP:
				Run(1.5f);
				Do("click mapQuestionController/answer" + LabelIndex("mapQuestionController/answerLabel", wanted, ""));
				break;
			case QUESTION_TYPE.PIE_CHART:
				string correct = string.Join(" / ", answers);
				Do("tap pieChartMeshController" + Enumerable.Range(1, 3).First(i => Screen.Contains("pieChartMeshController" + i + ": " + correct) == right));
				break;
			case QUESTION_TYPE.SLIDER:
				List<float> sorted = answers.Select(a => float.Parse(a, System.Globalization.CultureInfo.InvariantCulture)).OrderBy(a => a).ToList();
				Do("set horizontalSlider " + (sorted.IndexOf(float.Parse(wanted, System.Globalization.CultureInfo.InvariantCulture)) / 3f).ToString(System.Globalization.CultureInfo.InvariantCulture));
				Next();
				break;
			case QUESTION_TYPE.TIMELINE:
				for (int step = 0; step < 4 && Label("yearLabel") != wanted; step++)
					Do("set timelineController/scrollbar " + (int.Parse(Label("yearLabel")) < int.Parse(wanted) ? "1" : "0"));
				Next();
				break;
		}
		return type;
	}

	void Next()
	{
		Do(Active("questionNextButton") ? "click questionNextButton" : "click questionFinishButton");
	}

	int LabelIndex(string prefix, string text, string suffix = "Label")
	{
		for (int i = 1; i <= 4; i++)
			if (Label(prefix + i + suffix) == text)
				return i;
		throw new InvalidOperationException("no answer " + text + " on screen");
	}

	/// <summary>
	/// Answers every question of the quiz on screen, right or wrong, and waits for the summary.
	/// </summary>
	public List<QUESTION_TYPE> AnswerQuiz(Func<int, bool> right)
	{
		List<QUESTION_TYPE> types = new List<QUESTION_TYPE>();
		for (int i = 0; i < Main.questionsManager.QUESTIONS_NUMBER; i++)
		{
			types.Add(Answer(right(i)));
			Run(2.5f);
		}
		return types;
	}

	/// <summary>
	/// From the start menu into the air: the first route, or the flight of a featured map dot (tapped twice).
	/// </summary>
	public void Fly(string mapDot = null)
	{
		Do("click playButton");
		if (mapDot == null)
			Do("click flyButton");
		else
		{
			Do("tap " + mapDot);
			Do("tap " + mapDot);
		}
		Do("click goButton");
		Do("click okButton");
	}

	/// <summary>
	/// From the start menu to the first route's quiz, paying 30 coins to skip the flight.
	/// </summary>
	public void SkipToQuiz()
	{
		GameControl.control.PlayerCoins += 30;
		Do("click playButton");
		Do("click flyButton");
		Do("click skipFlightButton");
	}

	/// <summary>
	/// From the start menu to the participate view (switching campaigns needs an account), where it registers.
	/// </summary>
	public string Register(string nickname, string email, string password)
	{
		Do("click extrasButton");
		Do("click switchCampaignButton");
		Do("type nicknameInput " + nickname);
		Do("type emailInput " + email);
		Do("type passwordInput " + password);
		Do("click confirmButton");
		return Label("ParticipateView/viewPanel/feedbackLabel");
	}

	public void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(Data))
			Directory.Delete(Data, true);
	}
}
