using System.Linq;
using UnityEngine;
using Xunit;

public class ShareTests
{
	[Fact]
	public void AScoreAndABadgeAreSharedAndEveryScreenIsCounted()
	{
		using (Game game = new Game())
		{
			// The first start on a new data folder logs a download event; the restart at the end
			// logs a play event instead.
			Assert.Contains(Braravex.BRARETEC.Instance.Events, e => e.StartsWith("action Game downloaded"));
			game.SkipToQuiz();
			game.AnswerQuiz(i => true);

			game.Do("click CommonView/viewPanel/badgeUnlockContainer/facebookButton");
			// The badge share sends id 3 with empty miles and accuracy, unlike the score share
			// below, which carries 80 and 100.
			Assert.Equal(Game.ServerUrl + "/share/facebook?id=3&miles=&accuracy=", game.Main.webView.currentUrl);
			game.Do("page uniwebview://facebook?valid=yes");
			game.Do("click badgeNotificationCloseButton");
			game.Do("click badgeNotificationCloseButton");

			game.Do("click QuestionView/questionViewPanel/facebookButton");
			Assert.Equal(Game.ServerUrl + "/share/facebook?id=score&miles=80&accuracy=100", game.Main.webView.currentUrl);
			game.Do("page uniwebview://facebook?valid=yes");
			// After each share the summary with its 100% is still on screen.
			Assert.Contains("accuracyLabel: [FF0000]100%", game.Screen);
			game.Do("click QuestionView/questionViewPanel/twitterButton");
			Assert.StartsWith("https://twitter.com/intent/tweet?text=I%20earned%2080%20miles", Application.openedUrls.Last());
			Assert.Contains("accuracyLabel: [FF0000]100%", game.Screen);

			// Each share and each screen shown along the way must have left exactly this event
			// text.
			foreach (string share in new[] { "action Share on Facebook {scShareF=BADGE_PERFECTIONIST_NAME}", "action Share on Facebook {scShareF=Score}", "action Share on Twitter {scShareT=Score}", "action Scored miles {scSM=80}", "state New screen displayed {scView=StartView}", "state New screen displayed {scView=MapView}", "state New screen displayed {scView=HangarView}", "state New screen displayed {scView=QuestionView}" })
				Assert.Contains(share, Braravex.BRARETEC.Instance.Events);

			game.Start();
			Assert.DoesNotContain(Braravex.BRARETEC.Instance.Events, e => e.StartsWith("action Game downloaded"));
			Assert.Contains(Braravex.BRARETEC.Instance.Events, e => e.StartsWith("action Play game"));
		}
	}
}
