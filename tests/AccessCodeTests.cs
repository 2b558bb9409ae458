/*
 * Walks a new player through the code screen. A rejected code leaves the code view with its
 * feedback, the request link opens the in-app browser and back returns to the code view, and an
 * accepted code leads to the start view.
 */
using UnityEngine;
using Xunit;

public class AccessCodeTests
{
	[Fact]
	public void ANewPlayerEntersACodeTheServerAcceptsThenTheTermsOnce()
	{
		using (Game game = new Game(false))
		{
			Assert.Contains("CodeView/viewPanel/codeInputContainer/codeInput", game.Screen);
			Assert.DoesNotContain("acceptTermsButton", game.Screen);
			Assert.DoesNotContain("playButton", game.Screen);
			game.Do("type codeInput WRONG");
			game.Do("click sendCodeButton");
			Assert.Contains("CodeView/viewPanel/feedbackLabel: This code is not valid.", game.Screen);
			Assert.Contains("[button] CodeView/viewPanel/sendCodeButton", game.Screen);

			game.Do("click codeRequestButton");
			Assert.Equal(Game.ServerUrl + "/code-request?lang=English", game.Main.webView.currentUrl);
			game.Do("click BrowserView/viewPanel/backButton");
			Assert.Contains("CodeView/viewPanel/codeInputContainer/codeInput", game.Screen);

			game.EnterCode();
			Assert.Contains("StartView/viewPanel/playButton", game.Screen);
			Assert.Equal("QUIZ-2027", GameControl.control.Code);

			// Starting again checks that the accepted code is kept and that the code view is not
			// shown a second time.
			game.Start();
			Assert.Equal("QUIZ-2027", GameControl.control.Code);
			Assert.DoesNotContain("CodeView", game.Screen);
			Assert.Contains("StartView/viewPanel/playButton", game.Screen);
		}
	}
}
