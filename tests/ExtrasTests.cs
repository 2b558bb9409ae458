/*
 * Turning sound off in the extras view must survive game.Start, both in the audio manager and on
 * the icon. The two links must appear, in order, in Application.openedUrls, and back returns to
 * the start view.
 */
using UnityEngine;
using Xunit;

public class ExtrasTests
{
	[Fact]
	public void TheSoundChoiceIsKeptAndTheLinksOpenOutsideTheGame()
	{
		using (Game game = new Game())
		{
			game.Do("click extrasButton");
			Assert.Contains("soundIcon: Icon_Sound_On", game.Screen);
			game.Do("click soundButton");
			Assert.Contains("soundIcon: Icon_Sound_Off", game.Screen);

			game.Start();
			Assert.False(game.Main.audioManager.soundOn);
			game.Do("click extrasButton");
			Assert.Contains("soundIcon: Icon_Sound_Off", game.Screen);

			game.Do("click quizAndFlyLink");
			game.Do("click disclaimerLink");
			Assert.Equal(new[] { "http://www.sponsor.example/quiz-and-fly", Game.ServerUrl + "/disclaimer" }, Application.openedUrls);
			game.Do("click backToHomeButton");
			Assert.Contains("StartView/viewPanel/playButton", game.Screen);
		}
	}
}
