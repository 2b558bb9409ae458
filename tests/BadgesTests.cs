/*
 * Plays an all-correct quiz twice and checks that each earned badge pops up only once.
 * Perfectionist and No Help appear one at a time after the first quiz, and only Learner after the
 * second. After game.Start the badges list must show all three and open Perfectionist's details.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BadgesTests
{
	[Fact]
	public void ABadgeEarnedInAQuizPopsUpOnceAndStaysUnlocked()
	{
		using (Game game = new Game())
		{
			game.SkipToQuiz();
			game.AnswerQuiz(i => true);
			Assert.Contains("badgeNameLabel: Perfectionist", game.Screen);
			game.Do("click badgeNotificationCloseButton");
			Assert.Contains("badgeNameLabel: No Help", game.Screen);
			game.Do("click badgeNotificationCloseButton");
			Assert.False(game.Active("badgeUnlockContainer"));

			game.Do("click backToMapButton");
			game.Do("click backButton");
			game.SkipToQuiz();
			game.AnswerQuiz(i => true);
			Assert.Contains("badgeNameLabel: Learner", game.Screen);
			game.Do("click badgeNotificationCloseButton");
			Assert.False(game.Active("badgeUnlockContainer"));

			game.Start();
			game.Do("click badgesButton");
			string screen = game.Screen;
			// 28 badges are listed and 3 have the red background, one for each badge earned above.
			Assert.Equal(28, Regex.Matches(screen, "/badgeName: ").Count);
			Assert.Equal(3, Regex.Matches(screen, "badgeBackground: Badge_Back_Red").Count);
			game.Do("click BadgesRow/Badge4/badgeBackground");
			Assert.Contains("badgeDetailName: Perfectionist", game.Screen);
			Assert.Contains("badgeDetailBackground: Badge_Back_Red", game.Screen);
			game.Do("click backToBadgesListMenu");
			game.Do("click backToMainMenuButton");
			Assert.Contains("StartView/viewPanel/playButton", game.Screen);
		}
	}
}
