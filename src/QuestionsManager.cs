/*
 * Runs one quiz round for a city. Load builds the city-to-catalogue table and a difficulty bar,
 * then showQuestionsForCity draws QUESTIONS_NUMBER questions from the city's catalogues plus
 * GLOBAL and shows the first. Drawn questions leave per-catalogue pools that are read from and
 * written back to GameControl, so they are not drawn again until a pool is refilled. Each answer
 * goes through onQuestionAnswered, which checks it, updates badge counters and later calls
 * showNextQuestion. After the last question, onAllQuestionsAnswered computes score and accuracy,
 * updates totals, the city's best result and badges, and saves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class QuestionsManager : MonoBehaviour
{
	/// <summary>
	/// Questions per round; the draw loop runs until it has this many, and the score formula
	/// divides by it.
	/// </summary>
	public int QUESTIONS_NUMBER;
	/// <summary>
	/// Position in CoinsForHelpRampup of the current help price; reset to 0 each round and clamped
	/// at the last entry.
	/// </summary>
	private int coinsForHelpIndex;
	/// <summary>
	/// Current help price; showQuestion hides the help bubble when the player has fewer coins than
	/// this.
	/// </summary>
	public int CoinsForHelp;
	/// <summary>
	/// Help prices in order of use within a round; it needs at least one entry, since each round
	/// starts from element 0.
	/// </summary>
	public List<int> CoinsForHelpRampup = new List<int>();
	Hashtable questionsFiles;
	private Question currentQuestion;

	private int questionIndex;

	List<bool> answers;

	/// <summary>
	/// Questions drawn for the current round, in display order; questionIndex points into this
	/// list.
	/// </summary>
	List<Question> questionsList;

	/// <summary>
	/// City name to its catalogues; it is filled by Load, so Load must run before any round is
	/// started.
	/// </summary>
	private Hashtable citiesCatalogues;

	/// <summary>
	/// Set while a promotion link page is open and cleared by onBackFromLink.
	/// </summary>
	public bool showingLink;

	/// <summary>
	/// Catalogue to the ids still available in it, kept in the same order as the JSON array under
	/// the same key in questionsJSONPool, so one index selects the same question in both.
	/// </summary>
	private Hashtable questionsPools = new Hashtable();
	private Hashtable questionsJSONPool = new Hashtable();


	/// <summary>
	/// usedHelp covers the whole round (no-help badge); usedHelpForQuestion covers only the current
	/// question (high-five badge).
	/// </summary>
	bool usedHelp;
	bool usedHelpForQuestion;

	/// <summary>
	/// Ids of the questions answered correctly and wrongly this round; they are sent with the
	/// score.
	/// </summary>
	List<int> correctAnswersIds;
	List<int> wrongAnswersIds;
	/// <summary>
	/// Lowest question ratio a question may have and still be picked; Load computes it.
	/// </summary>
	private float difficultyBar;
	private string currentCity;

	public void Load ()
	{
		this.citiesCatalogues = new Hashtable ();
		this.citiesCatalogues.Add ("Hong Kong", new List<CATALOGUE> (
			 new CATALOGUE[]{ CATALOGUE.ASIA}));
		this.citiesCatalogues.Add ("Lugano", new List<CATALOGUE> (
			 new CATALOGUE[]{ CATALOGUE.CH, CATALOGUE.EUROPE}));
		this.citiesCatalogues.Add ("Zürich", new List<CATALOGUE> (
			 new CATALOGUE[]{ CATALOGUE.CH, CATALOGUE.EUROPE}));
		this.citiesCatalogues.Add ("Basel", new List<CATALOGUE> (
			 new CATALOGUE[]{ CATALOGUE.CH, CATALOGUE.EUROPE}));
		this.citiesCatalogues.Add ("Johannesburg", new List<CATALOGUE> (
			 new CATALOGUE[]{ CATALOGUE.MEA}));
		this.citiesCatalogues.Add ("São Paulo", new List<CATALOGUE> (
			 new CATALOGUE[]{ CATALOGUE.LATIN_AMERICA}));
		this.citiesCatalogues.Add ("New York", new List<CATALOGUE> (
			 new CATALOGUE[]{ CATALOGUE.NORTH_AMERICA }));
		this.citiesCatalogues.Add ("London", new List<CATALOGUE> (
			 new CATALOGUE[]{ CATALOGUE.EUROPE }));
		this.citiesCatalogues.Add ("Geneva", new List<CATALOGUE> (
			 new CATALOGUE[]{ CATALOGUE.CH, CATALOGUE.EUROPE }));
		this.citiesCatalogues.Add ("Bern", new List<CATALOGUE> (
			 new CATALOGUE[]{ CATALOGUE.CH, CATALOGUE.EUROPE }));
		this.citiesCatalogues.Add ("Sydney", new List<CATALOGUE> (
			 new CATALOGUE[]{ CATALOGUE.ASIA, CATALOGUE.MEA }));
		this.showingLink = false;

		// The bar is the player's lifetime share of wrong answers. For example, 20 answered with
		// 15 correct gives 5 / 20 = 0.25. A player with no history gets 1, so only questions with
		// a ratio of 1 or more (or none) pass until the fail-safe applies.
		if (GameControl.control.TotalQuestionsAnswered > 0) {
			this.difficultyBar = (float)(GameControl.control.TotalQuestionsAnswered - GameControl.control.TotalCorrectQuestionsAnswered) / GameControl.control.TotalQuestionsAnswered;
		} else {
			this.difficultyBar = 1;
		}

	}
		
	public void showQuestionsForCity (string city)
	{
		// Resets per-round state; the help price starts again at the first ramp-up step.
		this.CoinsForHelp = this.CoinsForHelpRampup [0];
		this.coinsForHelpIndex = 0;
		this.currentCity = city;
		this.questionIndex = 0;
		this.answers = new List<bool> ();
		this.correctAnswersIds = new List<int> ();
		this.wrongAnswersIds = new List<int> ();	

		// The pools live in GameControl, so removals persist across rounds; they are written back
		// right after extraction.
		this.questionsPools = GameControl.control.QuestionsIDPool;
		this.questionsJSONPool = GameControl.control.GetQuestionsPool ();

		if (this.questionsPools == null) {
			this.questionsPools = new Hashtable ();
		}

		if (this.questionsJSONPool == null) {
			this.questionsJSONPool = new Hashtable ();
		}

		this.questionsList = extractQuestionsForCity (city);

		// Writing back after extraction keeps the questions just drawn out of later rounds.
		GameControl.control.SetQuestionsPool (this.questionsJSONPool);
		GameControl.control.QuestionsIDPool = this.questionsPools;
		MainController.Instance.questionView.showNextButton ();
		MainController.Instance.questionView.show ();
		MainController.Instance.questionView.upgradeBackgroundTheme ();
		// Question 0 is shown directly; later questions come through showNextQuestion, which also
		// switches Next to Finish.
		this.showQuestion (this.questionsList [0]);
		this.usedHelp = false;
		Debug.Log ("ShowQuestions for " + city);
	}

	private List<Question> extractQuestionsForCity (String city)
	{
		List<Question> result = new List<Question> ();

		foreach (DictionaryEntry entry in citiesCatalogues) {
			Debug.Log ("City " + entry.Key);
		}


		// Copies the city's list so that adding GLOBAL leaves the shared table unchanged. For an
		// unknown city the lookup yields null, and the List constructor throws on that.
		List<CATALOGUE> questionCatalogues = new List<CATALOGUE> ((List<CATALOGUE>)this.citiesCatalogues [city]);
		questionCatalogues.Add (CATALOGUE.GLOBAL);


		if (!this.questionsPools.ContainsKey (CATALOGUE.GLOBAL)) {
			this.addCatalogueToPool (CATALOGUE.GLOBAL);
		}

		// Each catalogue seen for the first time gets a pool built from the full catalogue in
		// GameControl.
		for (int i = 0; i < questionCatalogues.Count; i++) {
			CATALOGUE c = questionCatalogues [i];
			if (!this.questionsPools.ContainsKey (c)) {
				this.addCatalogueToPool (c);
			}
		}

		// A pool with fewer than QUESTIONS_NUMBER questions left is rebuilt from the full
		// catalogue, which makes questions drawn earlier available again.
		foreach (CATALOGUE key in questionCatalogues.ToArray()) {
			List<int> currentPool = (List<int>)this.questionsPools [key];

			if (currentPool.Count < QUESTIONS_NUMBER) {
				Debug.Log ("Not enough questions available for " + key + " catalogue, re-add the questions");

				this.questionsPools.Remove (key);
				this.questionsJSONPool.Remove (key);
				this.addCatalogueToPool (key); // re adding questions to the catalogue
			}
		}

		List<int> addedQuestionsIDs = new List<int> ();	// list of already added questions ids
		// Counts picks rejected for falling below the difficulty bar; at 30 the bar stops
		// applying.
		int failSafeLock = 0;


		// Each pass picks a random catalogue, then a random question from that catalogue's pool.
		// The question is kept only if it is new this round and its ratio passes the bar.
		while (result.Count < QUESTIONS_NUMBER) { // cycle to get all the questions for the challenge


			try {
				int randomIndex = UnityEngine.Random.Range (0, questionCatalogues.Count);

				CATALOGUE catalogue = questionCatalogues [randomIndex];
				// The full catalogue only decides whether the catalogue has any questions at all;
				// the pick itself comes from the pool.
				JSONNode currentJSONCatalogue = (JSONNode)GameControl.control.Catalogues [catalogue.ToString ()];
				JSONNode currentQuestions = currentJSONCatalogue ["questions"];

				if (currentQuestions.Count > 0) { // esiste? ho domande da questo catalogo?
					List<int> currentCatalogueQuestions = (List<int>)this.questionsPools [catalogue];

					JSONNode currentJSONQuestionsPool = (JSONNode)this.questionsJSONPool [catalogue];

					// One index is used for both the id list and the JSON pool, which relies on
					// the two staying in the same order.
					randomIndex = UnityEngine.Random.Range (0, currentCatalogueQuestions.Count);
					int questionID = currentCatalogueQuestions [randomIndex];

					Debug.Log ("checking question with ID " + questionID + " from catalogue " + catalogue);

					if (!addedQuestionsIDs.Contains (questionID)) { // is the question not already asked?

						// A missing ratio counts as 1, and -1 is also read as 1, so such questions
						// pass any bar up to 1.
						float ratio = currentJSONQuestionsPool [randomIndex] ["ratio"] != null ? currentJSONQuestionsPool [randomIndex] ["ratio"].AsFloat : 1f;

						ratio = ratio == -1f ? 1f : ratio;

						// se la domanda è maggior o uguale alla barra della difficoltà
						if (ratio >= this.difficultyBar || failSafeLock == 30) {

							// Once failSafeLock reaches 30 the condition always holds, and the
							// else branch no longer runs, so the lock stays at 30. After 30
							// rejections, then, every unseen pick is accepted whatever its ratio.
							Question question = this.createQuestion (currentJSONQuestionsPool, randomIndex);

							// A question whose JSON cannot be read comes back null; it is neither
							// added nor removed from the pool, and the loop simply draws again.
							if (question != null) {
								result.Add (question);
								addedQuestionsIDs.Add (questionID);
								Debug.Log ("question added! Remaining in Catalogue: " + currentJSONQuestionsPool.Count);


								// Removing the question from the pool keeps it from being drawn in
								// later rounds until the pool is refilled.
								this.removeQuestionFromPool (catalogue, randomIndex, questionID);


							}
						} else {
							failSafeLock++;
						}
					} else {
						Debug.Log ("Question already asked! Skipping...");
					}


				} else {
					// A catalogue with no questions is dropped from the candidates for the rest of
					// this draw.
					questionCatalogues.RemoveAt (randomIndex);
				}

			} catch (Exception e) {
				// An exception during one attempt is logged, and the loop goes on to another pick.
				Debug.LogWarning ("error in parsing questions for city " + city + "\n" + e.ToString ());
			}

		}

		return result;
	}



	private void addCatalogueToPool (CATALOGUE c)
	{

		// Does nothing if the catalogue already has a pool; callers remove a pool first when they
		// want it rebuilt.
		if (!this.questionsPools.ContainsKey (c)) { // se non esite un pool per quel catalogo
			List<int> ids = new List<int> ();
			JSONArray questionsArray = new JSONArray ();

			JSONNode questionsCatalogue = (JSONNode)GameControl.control.Catalogues [c.ToString () ];
			JSONNode currentQuestions = questionsCatalogue ["questions"];

			// The id list and the JSON array are filled in the same order, which lets later code
			// use one index for both.
			for (int j = 0; j < currentQuestions.Count; j++) {
				int id = currentQuestions [j] ["id"].AsInt;
				ids.Add (id);
				questionsArray.Add (currentQuestions [j]);
			}

			this.questionsJSONPool.Add (c, questionsArray);
			this.questionsPools.Add (c, ids);
		}
	}

	private void removeQuestionFromPool (CATALOGUE c, int index, int id)
	{
		JSONNode questions = (JSONNode)this.questionsJSONPool [c];
		// The JSON entry is removed by position and the id by value, so the two stay in step as
		// long as ids within a catalogue are unique.
		questions.Remove (index);
		this.questionsJSONPool [c] = questions;

		List<int> remainingQuestionsIDsFromCatalogue = (List<int>)this.questionsPools [c];
		remainingQuestionsIDsFromCatalogue.Remove (id);
		this.questionsPools [c] = remainingQuestionsIDsFromCatalogue;
	}

	public Question createQuestion (JSONNode questions, int index)
	{
		

		try {
			JSONNode question = questions [index];
			String text = (string)question ["question"];

			JSONArray answers = (JSONArray)question ["answers"];

			String id = (string)question ["id"];

			JSONArray types = (JSONArray)question ["types"];

			// The type is chosen at random from the question's allowed types, so the same question
			// may appear in different forms.
			int randomIndex = UnityEngine.Random.Range (0, types.Count);

			QUESTION_TYPE type = (QUESTION_TYPE)types [randomIndex].AsInt;

			// Optional fields: missing labels and coordinates become null, missing promotion text,
			// link and icon become empty, and a missing ratio becomes 1.
			JSONArray labels = question ["labels"] != null ? (JSONArray)question ["labels"] : null;
			JSONArray coordinates = question ["coordinates"] != null ? (JSONArray)question ["coordinates"] : null;

			String unit = (string)question ["unit"];

			float ratio = question ["ratio"] != null ? question ["ratio"].AsFloat : 1f;


			string promotionalText = question ["promotionalText"] != null ? (string)question ["promotionalText"] : string.Empty;
			string linkUrl = question ["linkUrl"] != null ? (string)question ["linkUrl"] : string.Empty;
			string iconUrl = question ["iconUrl"] != null ? (string)question ["iconUrl"] : string.Empty;

			return new Question (id, text, answers, type, labels, coordinates, unit, ratio, promotionalText, linkUrl, iconUrl);
		} catch {
			Debug.LogWarning ("error in creating question!");
			return null;
		}

	}

	public void showQuestion (Question q)
	{
		try {
			Debug.Log ("showing question " + q.Id);
			MainController.Instance.questionView.hideAllControllers ();
			MainController.Instance.questionView.setQuestionText (q.Text);
			MainController.Instance.questionView.resetQuestionHelp ();

			// The help bubble appears only when the player can pay the current help price.
			if (GameControl.control.PlayerCoins < CoinsForHelp) {
				MainController.Instance.questionView.hideSpeechBubble ();

			} else {
				MainController.Instance.questionView.showSpeechBubble ();
			}

			if (q.PromotionalText != string.Empty) {
				MainController.Instance.questionView.showPromotion (q);
			} else {
				MainController.Instance.questionView.hidePromotion ();
			}

			// Each question type has its own view; a type not listed here shows no answer
			// controls.
			switch (q.QuestionType) {
			case QUESTION_TYPE.MULTIPLE_CHOICE:
				MainController.Instance.questionView.showMultipleChoice (q);
				break;

			case QUESTION_TYPE.PIE_CHART:
				MainController.Instance.questionView.showPieChart (q);
				break;

			case QUESTION_TYPE.SLIDER:
				MainController.Instance.questionView.showSlidersChart (q);
				break;

			case QUESTION_TYPE.TIMELINE:
				MainController.Instance.questionView.showTimeline (q);
				break;

			case QUESTION_TYPE.MAP:
				MainController.Instance.questionView.showMapQuestion (q);
				break;

			case QUESTION_TYPE.TAP:
				MainController.Instance.questionView.showTapQuestion (q);
				break;
			case QUESTION_TYPE.BALLS:
				MainController.Instance.questionView.showBallsQuestion (q);
				break;
			}

			// The question is stored only after its view is set up; isAnswerCorrect and
			// onQuestionHelp read it from here.
			this.currentQuestion = q;

			this.usedHelpForQuestion = false;

			// The counter is shown 1-based, so index 0 of 10 appears as 1 of 10.
			MainController.Instance.questionView.setCounterLabel (this.questionIndex + 1, QUESTIONS_NUMBER);
		} catch {
			Debug.LogWarning ("ERROR in showing question " + q.Id);
			// If the view fails, the question is skipped by advancing the index and moving on.
			this.questionIndex++;
			this.showNextQuestion ();
		}
	}

	private void showNextQuestion ()
	{
		try {
			if (questionIndex > this.questionsList.Count) {
				Debug.LogWarning ("Index went over the number of available questions! There's an error somewhere! (maybe a Next button pressed)");
			}

			// The end of the list ends the round; on the last question the Next button is swapped
			// for Finish.
			if (this.questionIndex >= this.questionsList.Count) { // se finisce il numero di domande che mi servono per l'esame mi mandi alla schermata di fine test
				this.onAllQuestionsAnswered ();
			} else {
				Question q = this.questionsList [this.questionIndex];
				if (this.questionIndex == this.questionsList.Count - 1) {
					MainController.Instance.questionView.hideNextButton ();
					MainController.Instance.questionView.showFinishButton ();
				} else {
					MainController.Instance.questionView.showNextButton ();
				}


				this.showQuestion (q);
			}
		} catch {
			Debug.LogWarning ("ERROR in showing next question!");
			// Any failure while advancing ends the round instead of leaving it stuck on a
			// question.
			this.onAllQuestionsAnswered ();
		}

	}

	void showCorrectAnswer (Question question)
	{

		try {
			switch (question.QuestionType) {
			case QUESTION_TYPE.MULTIPLE_CHOICE:
				MainController.Instance.questionView.multipleChoiceController.showCorrectAnswer (question);
				break;

			case QUESTION_TYPE.PIE_CHART:
				MainController.Instance.questionView.chartQuestionController.showCorrectAnswer (question);
				break;

			case QUESTION_TYPE.SLIDER:		
				MainController.Instance.questionView.slidersController.showCorrectAnswer (question);		
				// Slider and timeline also briefly pulse their value control while the answer is
				// revealed.
				MainController.Instance.questionView.expandGui (MainController.Instance.questionView.slidersController.sliderThumb.gameObject, 0.1f, 0.5f);
				break;

			case QUESTION_TYPE.TIMELINE:
				MainController.Instance.questionView.timelineController.showCorrectAnswer (question);
				MainController.Instance.questionView.expandGui (MainController.Instance.questionView.timelineController.yearLabel.gameObject, 0.1f, 0.5f);
				break;

			case QUESTION_TYPE.MAP:
				MainController.Instance.questionView.mapQuestionController.showCorrectAnswer (question);
				break;

			case QUESTION_TYPE.TAP:
				MainController.Instance.questionView.tapQuestionController.showCorrectAnswer (question);
				break;
			case QUESTION_TYPE.BALLS:
				MainController.Instance.questionView.ballsQuestionController.showCorrectAnswer (question);
				break;
			default:
				Debug.LogError ("no question type found!");
				break;
			}



		} catch {
			Debug.LogWarning ("ERROR in showing correct answer for " + question.Id);
			// If revealing the answer fails, the next question is shown at once.
			this.showNextQuestion ();
		}
	}

	private bool isAnswerCorrect (Question question)
	{
		// Only Answers[0] is read, except for the pie chart, which reads the first three entries.
		switch (question.QuestionType) {
		case QUESTION_TYPE.MULTIPLE_CHOICE:
			Debug.Log ("correct answer is " + (string)question.Answers [0]);

			// The multiple-choice label is the formatted number followed directly by the unit,
			// so the expected string is built the same way.
			string unit = question.Unit != null ? question.Unit : string.Empty;



			string answerString = (string)question.Answers [0];

			string formattedAnswer = answerString.ToFormattedFloat ();

			return MainController.Instance.questionView.multipleChoiceController.Answer == (formattedAnswer + unit);

		case QUESTION_TYPE.PIE_CHART:
			List<PieChartData> chartAnswers = MainController.Instance.questionView.chartQuestionController.Answer;
			// All three slices must equal the stored values exactly, compared in order as floats.
			return chartAnswers [0].Value == question.Answers [0].AsFloat
			             && chartAnswers [1].Value == question.Answers [1].AsFloat
			             && chartAnswers [2].Value == question.Answers [2].AsFloat;

		case QUESTION_TYPE.SLIDER:
			return MainController.Instance.questionView.slidersController.Answer == question.Answers [0].AsFloat;
			
		case QUESTION_TYPE.TIMELINE:
			return MainController.Instance.questionView.timelineController.Answer == question.Answers [0].AsInt;

		case QUESTION_TYPE.MAP:
			string mapAnswer = (string)question.Answers [0];
			// Double quotes are removed from the stored text before it is compared with the
			// controller's answer string.
			mapAnswer = mapAnswer.Replace ("\"", string.Empty);
		
			return MainController.Instance.questionView.mapQuestionController.Answer == mapAnswer;
			
		case QUESTION_TYPE.TAP:
			string tapAnswer = (string)question.Answers [0];
			// The same quote removal as in the map case.
			tapAnswer = tapAnswer.Replace ("\"", string.Empty);
		
			return MainController.Instance.questionView.tapQuestionController.Answer == tapAnswer;
		case QUESTION_TYPE.BALLS:
			float ballsAnswer = question.Answers [0].AsFloat;
		
			return MainController.Instance.questionView.ballsQuestionController.Answer == ballsAnswer;
		default:
			Debug.LogError ("no question type found!");
			return false;

		}
	}

	public void onQuestionAnswered (GameObject answerGuiElement = null)
	{
		// Help is disabled as soon as an answer is given, before the check runs.
		MainController.Instance.questionView.disableHelpButton ();

		bool answeredCorrectly = this.isAnswerCorrect (currentQuestion);
		Debug.Log ("answer given is " + answeredCorrectly);

		if (answeredCorrectly) {
			// Question ids are stored as strings and parsed here, so a non-numeric id throws.
			this.correctAnswersIds.Add (int.Parse (this.currentQuestion.Id));

			// When a tapped element is passed in, it grows on a correct answer; a wrong answer
			// shakes the camera instead.
			if (answerGuiElement) {
				MainController.Instance.questionView.expandGui (answerGuiElement, 1.5f, 1);
			}
		} else {
			this.wrongAnswersIds.Add (int.Parse (this.currentQuestion.Id));
			MainController.Instance.questionView.cameraShake (0.05f, 0.3f);
		}

		// high five badge: help used and answered correctly



		if (!GameControl.control.Badges.ContainsKey ((int)BADGE.HIGH_FIVE) && this.usedHelpForQuestion && answeredCorrectly) {
			// High five is given only for a correct answer to a question on which help was used.
			EventsManager.TriggerAchievementUnlocked (BADGE.HIGH_FIVE);
		}


		// expert badge
		if (!GameControl.control.Badges.ContainsKey ((int)BADGE.EXPERT)) {
			// The lifetime correct-answer counter is read back from badgesModel, and the stored
			// object must be a boxed int for the cast. For example, 99 stored plus a correct
			// answer saves 100 and unlocks the badge.
			object storedCount = MainController.Instance.badgesModel.getData ("correctQuestionsAnswered");

			int correctAnswers = storedCount == null ? 0 : (int)storedCount;
			if (answeredCorrectly) {
				correctAnswers++;
			}
			MainController.Instance.badgesModel.saveData ("correctQuestionsAnswered", correctAnswers);

			if (correctAnswers >= 100) { // ACHIEVE
				EventsManager.TriggerAchievementUnlocked (BADGE.EXPERT);
			}
		} else
		// wise badge

			if (!GameControl.control.Badges.ContainsKey ((int)BADGE.WISE)) {
				// Because of the else, this branch runs only once the expert badge is held; the
				// same counter then keeps going toward 500.
				object storedCount = MainController.Instance.badgesModel.getData ("correctQuestionsAnswered");

				int correctAnswers = storedCount == null ? 0 : (int)storedCount;
				if (answeredCorrectly) {
					correctAnswers++;
				}
				MainController.Instance.badgesModel.saveData ("correctQuestionsAnswered", correctAnswers);

				if (correctAnswers >= 500) { // ACHIEVE
					EventsManager.TriggerAchievementUnlocked (BADGE.WISE);
				}
			}


		// banker badge
		if (!GameControl.control.Badges.ContainsKey ((int)BADGE.BANKER)) {
			// A separate counter, advanced and saved only for correct answers on questions whose
			// text contains the marker string; the threshold is checked even when nothing was
			// added.
			object storedCount = MainController.Instance.badgesModel.getData ("BRIRITORQuestionsAnswered");

			int currentBRIRITORQuestionsAnswered = storedCount == null ? 0 : (int)storedCount;

			if (this.currentQuestion.Text.Contains ("BRIRITOR") && answeredCorrectly) {
				currentBRIRITORQuestionsAnswered++;
				MainController.Instance.badgesModel.saveData ("BRIRITORQuestionsAnswered", currentBRIRITORQuestionsAnswered);
			}

			if (currentBRIRITORQuestionsAnswered >= 30) { // ACHIEVE
				EventsManager.TriggerAchievementUnlocked (BADGE.BANKER);
			}
		}

		// answers is null if the round was not started through showQuestionsForCity; in that case
		// it is created here.
		if (this.answers == null) {
			this.answers = new List<bool> ();
		}
		this.answers.Add (answeredCorrectly);
		// The index moves forward before the delayed showNextQuestion call, so that call shows the
		// following question or ends the round.
		this.questionIndex++;

		MainController.Instance.questionsManager.showCorrectAnswer (this.currentQuestion);

		if (answeredCorrectly) {
			MainController.Instance.questionView.showQuestionCorrectFeedback ();
			MainController.Instance.audioManager.playAudio (SOUNDS.ANSWER_CORRECT);
			// Invoke finds the method by its name string, so renaming showNextQuestion breaks this
			// without a compile error; the wrong-answer path waits 2 seconds instead of 1.
			Invoke ("showNextQuestion", 1f);
		} else {
			MainController.Instance.questionView.showQuestionWrongFeedback ();
			MainController.Instance.audioManager.playAudio (SOUNDS.ANSWER_WRONG);
			Invoke ("showNextQuestion", 2);
		}

	}

	public void onQuestionHelp ()
	{
		MainController.Instance.questionView.disableHelpButton ();

		MainController.Instance.audioManager.playAudio (SOUNDS.HELPER);

		// Each type's controller gives its own hint; the pie chart shows a different feedback text
		// from the rest.
		switch (this.currentQuestion.QuestionType) {
		case QUESTION_TYPE.MULTIPLE_CHOICE:
			MainController.Instance.questionView.multipleChoiceController.getHelp (this.currentQuestion);
			MainController.Instance.questionView.showHelpFeedbackLabel (TranslationManager.translate ("HELPER_HELP_USED1"));
			break;

		case QUESTION_TYPE.PIE_CHART:
			MainController.Instance.questionView.chartQuestionController.getHelp (this.currentQuestion);
			MainController.Instance.questionView.showHelpFeedbackLabel (TranslationManager.translate ("HELPER_HELP_USED2"));
			break;

		case QUESTION_TYPE.SLIDER:
			MainController.Instance.questionView.slidersController.getHelp (this.currentQuestion);
			MainController.Instance.questionView.showHelpFeedbackLabel (TranslationManager.translate ("HELPER_HELP_USED1"));
			break;

		case QUESTION_TYPE.TIMELINE:
			MainController.Instance.questionView.timelineController.getHelp (this.currentQuestion);
			MainController.Instance.questionView.showHelpFeedbackLabel (TranslationManager.translate ("HELPER_HELP_USED1"));
			break;

		case QUESTION_TYPE.MAP:
			MainController.Instance.questionView.mapQuestionController.getHelp (this.currentQuestion);
			MainController.Instance.questionView.showHelpFeedbackLabel (TranslationManager.translate ("HELPER_HELP_USED1"));
			break;

		case QUESTION_TYPE.TAP:
			MainController.Instance.questionView.tapQuestionController.getHelp (this.currentQuestion);
			MainController.Instance.questionView.showHelpFeedbackLabel (TranslationManager.translate ("HELPER_HELP_USED1"));
			break;
		case QUESTION_TYPE.BALLS:
			MainController.Instance.questionView.ballsQuestionController.getHelp (this.currentQuestion);
			MainController.Instance.questionView.showHelpFeedbackLabel (TranslationManager.translate ("HELPER_HELP_USED1"));
			break;
		}

		MainController.Instance.audioManager.playAudio (SOUNDS.HINT);

		// Coins are charged at the current price, then the price steps up. With a ramp of [10, 20,
		// 40], helps cost 10, 20, 40, 40 and so on, because the index is clamped to the last
		// entry; it resets next round.
		MainController.Instance.removeCoins (this.CoinsForHelp, MainController.Instance.questionView);
		this.coinsForHelpIndex = Mathf.Min (this.coinsForHelpIndex + 1, this.CoinsForHelpRampup.Count - 1);
		this.CoinsForHelp = this.CoinsForHelpRampup[this.coinsForHelpIndex];

		this.usedHelp = true;
		this.usedHelpForQuestion = true;
	}

	public void onAllQuestionsAnswered ()
	{

		int correctAnswers = 0;

		for (int i = 0; i < this.answers.Count; i++) {
			if (this.answers [i]) {
				correctAnswers++;
			}
		}

		// These lifetime totals set the difficulty bar the next time Load runs.
		GameControl.control.TotalQuestionsAnswered += this.answers.Count;
		GameControl.control.TotalCorrectQuestionsAnswered += correctAnswers;

		// The score grows with the square of the correct share, from 1 to 80. With
		// QUESTIONS_NUMBER at 10, 5 correct gives 79 × 0.25 + 1 = 20.75, rounded up to 21; all
		// correct gives 80 and none gives 1.
		int playerScore = Mathf.CeilToInt (79 * Mathf.Pow (((float)correctAnswers / QUESTIONS_NUMBER), 2) + 1);

		MainController.Instance.questionView.ShowMileTransferAnimation (playerScore);

		// Each id list becomes the single element of an outer ArrayList before being JSON-encoded.
		ArrayList arrayPlayerCorrect = new ArrayList ();
		arrayPlayerCorrect.Add (correctAnswersIds.ToArray ());

		ArrayList arrayPlayerWrong = new ArrayList ();
		arrayPlayerWrong.Add (wrongAnswersIds.ToArray ());

		string correctAnswers2send = MiniJSON.jsonEncode (arrayPlayerCorrect);
		string wrongAnswers2send = MiniJSON.jsonEncode (arrayPlayerWrong);

		MainController.Instance.saveScore (playerScore, correctAnswers2send, wrongAnswers2send);

		// LEARNER BADGE 
		if (!GameControl.control.Badges.ContainsKey ((int)BADGE.LEARNER) && GameControl.control.PlayerMiles >= 100) {
			// Mileage badges are checked after saveScore, at 100, 500 and 3000 miles.
			EventsManager.TriggerAchievementUnlocked (BADGE.LEARNER);
		}

		// HALF WAY BADGE 
		if (!GameControl.control.Badges.ContainsKey ((int)BADGE.HALF_WAY) && GameControl.control.PlayerMiles >= 500) {
			EventsManager.TriggerAchievementUnlocked (BADGE.HALF_WAY);
		}

		// SAGE BADGE 
		if (!GameControl.control.Badges.ContainsKey ((int)BADGE.SAGE) && GameControl.control.PlayerMiles >= 3000) {
			EventsManager.TriggerAchievementUnlocked (BADGE.SAGE);
		}

		// Accuracy is a percentage of the questions drawn; for example, 7 of 10 gives 70.
		float accuracy = (float)correctAnswers / this.questionsList.Count * 100;

		Debug.Log ("accuracy is " + accuracy + " %");

		DESTINATION destination = MainController.Instance.DestinationsModel.getEnum (this.currentCity);

		// The accuracy is stored as a fraction from 0 to 1, and only a better result replaces the
		// saved best for the city.
		float accuracyFraction = accuracy / 100;
		if (GameControl.control.CitiesStat.ContainsKey (destination.ToString ())) {

			// CitiesStat is keyed by the destination enum's name, and its values are read as boxed
			// floats.
			float currentBest = (float)GameControl.control.CitiesStat [destination.ToString ()];

			if (accuracyFraction > currentBest) {
				GameControl.control.CitiesStat [destination.ToString ()] = accuracyFraction;	
				Debug.Log ("updating accuracy value for " + destination.ToString () + " = " + accuracyFraction);
			}


		} else {

			GameControl.control.CitiesStat.Add (destination.ToString (), accuracyFraction);	
			Debug.Log ("adding accuracy value for " + destination.ToString () + " = " + accuracyFraction);
		}

		// Stars are added up over all destinations only while either star badge is missing; cities
		// with no stored result add nothing.
		if (!GameControl.control.Badges.ContainsKey ((int)BADGE.AMBITIOUS) || !GameControl.control.Badges.ContainsKey ((int)BADGE.OVERACHIEVER)) {
			int totalStars = 0;
			for (int i = 0; i < Destinations.DESTINATIONS_ARRAY.Length; i++) {
				if (GameControl.control.CitiesStat.ContainsKey (((DESTINATION)i).ToString ())) {
					float cityScore = (float)GameControl.control.CitiesStat [((DESTINATION)i).ToString ()];
					int citystars = MainController.Instance.mapManager.getStarsNumber (cityScore);

					totalStars += citystars;

				}
			}

			Debug.Log ("stars: " + totalStars);

			// Ambitious needs an average of two stars per destination, and overachiever needs
			// three.
			if (totalStars >= Destinations.DESTINATIONS_ARRAY.Length * 2 && !GameControl.control.Badges.ContainsKey ((int)BADGE.AMBITIOUS)) {
				EventsManager.TriggerAchievementUnlocked (BADGE.AMBITIOUS);
			}

			if (totalStars >= Destinations.DESTINATIONS_ARRAY.Length * 3 && !GameControl.control.Badges.ContainsKey ((int)BADGE.OVERACHIEVER)) {
				EventsManager.TriggerAchievementUnlocked (BADGE.OVERACHIEVER);
			}
		}

		if (!GameControl.control.Badges.ContainsKey ((int)BADGE.PERFECTIONIST) && accuracy == 100f) {
			EventsManager.TriggerAchievementUnlocked (BADGE.PERFECTIONIST);
		}

		// No-help needs a perfect round in which help was never used.
		if (!GameControl.control.Badges.ContainsKey ((int)BADGE.NO_HELP) && accuracy == 100f && !this.usedHelp) {
			EventsManager.TriggerAchievementUnlocked (BADGE.NO_HELP);
		}
			

		MainController.Instance.questionView.hideAllControllers ();
		MainController.Instance.questionView.showAccuracyScreen (accuracy, playerScore);

		// GameControl is saved only after all of this round's updates.
		GameControl.control.Save (true);
	}

	public void onBackToMap ()
	{
		// Both navigation handlers hide the question view before passing control to
		// MainController.
		MainController.Instance.questionView.hide ();
		MainController.Instance.onQuestionsFinished ();

	}

	public void onLeaderboardTap ()
	{
		MainController.Instance.questionView.hide ();
		MainController.Instance.onLeaderboardPress ();
	}

	public void onPromotionTap ()
	{
		// Only a non-empty link opens the page and sets showingLink.
		if (this.currentQuestion.LinkUrl != string.Empty) {
			MainController.Instance.showWebPage (this.currentQuestion.LinkUrl, false);
			this.showingLink = true;
		}
	}

	public void onBackFromLink ()
	{
		this.showingLink = false;
	}


}
