using UnityEngine;
using Xunit;

public class AccessCodeTests
{
	[Theory]
	[InlineData("QUIZ-2027", "QUIZ-2027")]
	[InlineData("WRONG", "")]
	public void TheTermsComeFirstOnceAndOnlyACodeTheServerAcceptsIsKept(string typed, string kept)
	{
		using (Game game = new Game(false))
		{
			Assert.Contains("CodeView/viewPanel/scrollviewContainer/acceptTermsButton", game.Screen);
			Assert.DoesNotContain("playButton", game.Screen);
			game.Main.codeView.codeInput.value = typed;
			game.Do("click acceptTermsButton");
			Assert.Contains("StartView/viewPanel/playButton", game.Screen);

			game.Start();
			Assert.Equal(kept, GameControl.control.Code);
			Assert.DoesNotContain("acceptTermsButton", game.Screen);
			Assert.Contains("StartView/viewPanel/playButton", game.Screen);
		}
	}
}
