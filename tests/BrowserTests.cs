/*
 * Checks the in-app browser. The suggest page opens at the server's English address and closes
 * only on a confirm message with success=1, logging the submit event. A promotion link hides the
 * question and back restores the same screen, and the disclaimer opens a local file.
 */
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class BrowserTests
{
	[Fact]
	public void ASuggestedQuestionIsSubmittedFromTheInAppBrowser()
	{
		using (Game game = new Game())
		{
			game.Do("click suggestButton");
			Assert.Equal(Game.ServerUrl + "/suggest?lang=English", game.Main.webView.currentUrl);
			Assert.True(game.Main.webView.visible);
			game.Do("page uniwebview://confirm?success=0");
			Assert.True(game.Active("BrowserView/viewPanel/backButton"));
			game.Do("page uniwebview://confirm?success=1");
			Assert.False(game.Active("BrowserView/viewPanel/backButton"));
			Assert.Contains("StartView/viewPanel/playButton", game.Screen);
			Assert.Contains("action Submit a question {}", Braravex.BRARETEC.Instance.Events);
		}
	}

	[Fact]
	public void APromotionLinkOpensAndBackReturnsToTheSameQuestion()
	{
		using (Game game = new Game())
		{
			game.SkipToQuiz();
			// CancelInvoke drops the questions manager's pending Invoke calls, so the screen saved
			// below changes only through the link and back. Question 0 of the GLOBAL catalogue is
			// then shown directly.
			game.Main.questionsManager.CancelInvoke();
			game.Main.questionsManager.showQuestion(game.Main.questionsManager.createQuestion(Game.Catalogue("GLOBAL")["questions"], 0));
			string question = game.Screen;
			game.Do("click promotionLabelNoTexture");
			Assert.Equal("https://www.sponsor.example/quiz-and-fly/learn-more", game.Main.webView.currentUrl);
			Assert.False(game.Active("questionLabel"));
			game.Do("click BrowserView/viewPanel/backButton");
			Assert.Equal(question, game.Screen);
		}
	}

	[Fact]
	public void TheDisclaimerOpensItsLocalPage()
	{
		using (Game game = new Game())
		{
			game.Do("click extrasButton");
			game.Do("click switchCampaignButton");
			game.Do("click disclaimerLinkButton");
			string page = game.Main.webView.currentUrl;
			Assert.StartsWith("file://", page);
			Assert.Contains("Terms and disclaimer", File.ReadAllText(page.Substring("file://".Length)));
		}
	}
}
