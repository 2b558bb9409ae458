/*
 * Drives quizzes to check scoring, stars, hints, each question type, number formatting and the tap
 * carousel. Most tests skip the flight with SkipToQuiz. They then either answer the whole quiz
 * with AnswerQuiz or cancel the question manager's pending invokes and show a chosen catalogue
 * question directly. Answers go through Game.Answer, which finds the shown question in the
 * catalogues by its text.
 */
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class QuizTests
{
	[Fact]
	public void AQuizEndsInASummaryWhoseMilesAndStarsAreKept()
	{
		using (Game game = new Game())
		{
			game.SkipToQuiz();
			Assert.Contains("questionCounterLabel: 1/5", game.Screen);
			game.AnswerQuiz(i => true);
			string summary = game.Screen;
			Assert.Contains("accuracyLabel: [FF0000]100%", summary);
			// Five right of five earn 80 miles; three right earn 30 in the score test below, and
			// none earn 1.
			Assert.Contains("milesRewardLabel: [000000]You earned [FF0000]+80 Miles", summary);
			Assert.Contains("star3Sprite: Star_Rating", summary);
			Assert.Contains("cityNameLabel: New York", summary);

			game.Do("click backToMapButton");
			Assert.Contains("[city] MapManager/newYorkMap: dotOnMaterial, stars starOnMaterial starOnMaterial starOnMaterial", game.Screen);
			// After a restart the miles come back from both saves: the player's total and campaign
			// 0's string entry.
			game.Start();
			Assert.Equal(80, GameControl.control.PlayerMiles);
			Assert.Equal("80", SaveController.instance.CampaignsMiles["0"]);
		}
	}

	/// <summary>
	/// Yields every question type twice, once answered right and once wrong, as rows of the theory
	/// below.
	/// </summary>
	public static IEnumerable<object[]> Types()
	{
		foreach (QUESTION_TYPE type in System.Enum.GetValues(typeof(QUESTION_TYPE)))
			foreach (bool right in new[] { true, false })
				yield return new object[] { type, right };
	}

	[Theory]
	[MemberData(nameof(Types))]
	public void EachTypeOfQuestionTellsARightAnswerFromAWrongOne(QUESTION_TYPE type, bool right)
	{
		using (Game game = new Game())
		{
			game.SkipToQuiz();
			// Cancelling the manager's pending Invoke calls stops its timed steps from acting on
			// the question injected here.
			game.Main.questionsManager.CancelInvoke();
			JSONNode questions = Game.Catalogue("GLOBAL")["questions"];
			// Takes the first GLOBAL question whose first listed type matches; Answer reads the
			// type the same way, from types[0].
			int index = Enumerable.Range(0, questions.Count).First(i => questions[i]["types"][0].AsInt == (int)type);
			game.Main.questionView.showNextButton();
			game.Main.questionsManager.showQuestion(game.Main.questionsManager.createQuestion(questions, index));

			Assert.Equal(type, game.Answer(right));
			// Exactly one of the two result sprites must appear, and which one follows the answer
			// given.
			Assert.Equal(right, game.Screen.Contains("questionCorrectSprite"));
			Assert.Equal(!right, game.Screen.Contains("questionWrongSprite"));
		}
	}

	[Fact]
	public void AHintCostsTheNextPriceOfTheRampUntilItsLast()
	{
		using (Game game = new Game())
		{
			game.SkipToQuiz();
			// 100 coins cover the 10 + 20 + 30 + 30 = 90 that the four hints cost.
			GameControl.control.PlayerCoins = 100;
			List<int> paid = new List<int>();
			for (int i = 0; i < 4; i++)
			{
				// Each round shows question 0 afresh, so the hint button can be used again while
				// the price carries over from the previous hint.
				game.Main.questionsManager.CancelInvoke();
				game.Main.questionsManager.showQuestion(game.Main.questionsManager.createQuestion(Game.Catalogue("GLOBAL")["questions"], 0));
				int before = GameControl.control.PlayerCoins;
				// The price on screen is read before the click, so it must match what the click
				// then takes.
				Assert.Contains("A hint costs " + game.Main.questionsManager.CoinsForHelp + " coins", game.Screen);
				game.Do("click questionHelpButton");
				paid.Add(before - GameControl.control.PlayerCoins);
			}
			Assert.Equal(new List<int> { 10, 20, 30, 30 }, paid);
			Assert.Contains("helpFeedbackLabel: Two wrong answers are gone.", game.Screen);
		}
	}

	[Fact]
	public void TheScoreGrowsWithTheSquareOfTheRightAnswersAndOnlyABetterAccuracyIsKept()
	{
		using (Game game = new Game())
		{
			game.SkipToQuiz();
			// Three right of five give 30 miles, an accuracy of 0.6 and two stars of three.
			game.AnswerQuiz(i => i < 3);
			Assert.Equal(30, GameControl.control.PlayerMiles);
			Assert.Equal(0.6f, (float)GameControl.control.CitiesStat["NEW_YORK"]);
			Assert.Contains("star2Sprite: Star_Rating", game.Screen);
			Assert.Contains("star3Sprite: Star_Rating_Grey", game.Screen);

			game.Do("click backToMapButton");
			game.Do("click backButton");
			GameControl.control.CurrentCity = DESTINATION.ZURICH;
			game.SkipToQuiz();
			Assert.Equal("New York", game.Main.destinationCity);
			game.AnswerQuiz(i => false);
			// Zero right still add 1 mile (31 − 30), and the stored 0.6 is not lowered, since only
			// a better accuracy replaces it.
			Assert.Equal(31, GameControl.control.PlayerMiles);
			Assert.Equal(0.6f, (float)GameControl.control.CitiesStat["NEW_YORK"]);
		}
	}

	[Fact]
	public void AnswerNumbersAreReadWithADotInAnyCultureAndOtherTextStaysAsItIs()
	{
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		try
		{
			// German culture groups thousands with a dot and uses a comma for decimals, so 1234.5
			// read with a dot shows as 1.234,5; text that is not one number, such as 1.2.3 or a
			// space, comes back unchanged.
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			Assert.Equal("1.234,5", "1234.5".ToFormattedFloat());
			Assert.Equal("1.2.3", "1.2.3".ToFormattedFloat());
			Assert.Equal(" ", " ".ToFormattedFloat());
		}
		finally
		{
			// CurrentCulture belongs to the thread, so it is put back for the tests that run after
			// this one.
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void ATappedAnswerStaysInTheMiddleWhileTheCarouselRollsBack()
	{
		using (Game game = new Game())
		{
			game.SkipToQuiz();
			game.Main.questionsManager.CancelInvoke();
			JSONNode questions = Game.Catalogue("GLOBAL")["questions"];
			int index = Enumerable.Range(0, questions.Count).First(i => questions[i]["types"][0].AsInt == (int)QUESTION_TYPE.TAP);
			game.Main.questionsManager.showQuestion(game.Main.questionsManager.createQuestion(questions, index));

			// Four answers of two seconds each, then the carousel rolls back to the first.
			game.Do("click tapQuestionController/goButton");
			// 7.8 s is just under the 8 s the four answers take, so the tap comes as the carousel
			// is about to roll back.
			game.Run(7.8f);
			string correct = (string)questions[index]["answers"][0];
			// The correct answer is answers[0] of the catalogue entry; the carousel may show it on
			// any of its four buttons.
			int button = Enumerable.Range(1, 4).First(i => game.Label("tapQuestionController/scrollViewPanel/answer" + i + "Label") == correct);
			game.Do("click tapQuestionController/scrollViewPanel/answer" + button);
			// 1.5 s later, past the 8 s mark, the grid must still center the tapped button and not
			// the first one.
			game.Run(1.5f);
			Assert.Equal("answer" + button, game.Main.questionView.tapQuestionController.gridCenter.centeredObject.name);
		}
	}
}
