/*
 * Checks the leaderboard against the local server. A player's best score appears in each time tab,
 * and a stopped server gives a no-connection message. A score that could not be sent is kept in
 * OfflineScores across a restart and goes up with the next quiz.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LeaderboardTests
{
	[Fact]
	public void TheLeaderboardShowsThePlayersBestInEveryTabAndSaysWhenOffline()
	{
		using (Game game = new Game())
		{
			game.SkipToQuiz();
			game.AnswerQuiz(i => true);
			game.Do("click backToMapButton");
			game.Do("click backButton");
			game.SkipToQuiz();
			// The second quiz, three right of five, scores below the first, so every tab must
			// still show the perfect quiz's 80 miles.
			game.AnswerQuiz(i => i < 3);
			game.Do("click leaderboardButton");
			foreach (string tab in new[] { "todayButton", "weekButton", "everButton" })
			{
				game.Do("click " + tab);
				Assert.Matches("playerName: \\[b\\][0-9]+\\. " + GameControl.control.Username + " \\(you\\)", game.Screen);
				Assert.Contains("playerScore: [b]80 Miles", game.Screen);
			}

			// The server is static and shared by every test, so it is started again in finally
			// whatever the assertions do.
			Game.StopServer();
			try
			{
				game.Do("click refreshButton");
				Assert.Contains("feedbackLabel: No connection: please try again later.", game.Screen);
			}
			finally
			{
				Game.StartServer();
			}
		}
	}

	[Fact]
	public void AScoreTheServerCouldNotTakeIsSentWithTheNextOne()
	{
		using (Game game = new Game())
		{
			game.SkipToQuiz();
			Game.StopServer();
			try
			{
				game.AnswerQuiz(i => true);
			}
			finally
			{
				Game.StartServer();
			}
			Assert.Single(GameControl.control.OfflineScores);
			// A restart reads the queued score back from the save.
			game.Start();
			Assert.Single(GameControl.control.OfflineScores);

			game.SkipToQuiz();
			game.AnswerQuiz(i => false);
			// The next upload also sends the queued score; the board then shows that 80 rather
			// than the zero-right quiz's miles.
			Assert.Empty(GameControl.control.OfflineScores);
			game.Do("click leaderboardButton");
			Assert.Contains("playerScore: [b]80 Miles", game.Screen);
		}
	}
}
