using UnityEngine;
using Xunit;

public class HangarTests
{
	[Fact]
	public void AnAircraftIsUnlockedForItsCoinsOnlyAndStaysUnlocked()
	{
		using (Game game = new Game())
		{
			game.Do("click playButton");
			game.Do("click flyButton");
			Assert.Contains("nameLabel: Jet", game.Screen);
			game.Do("click nextButton");
			Assert.Contains("nameLabel: Solar plane", game.Screen);
			Assert.Equal("disabled", game.Do("click unlockButton"));

			GameControl.control.PlayerCoins = 130;
			game.Do("click previousButton");
			game.Do("click nextButton");
			game.Do("click unlockButton");
			Assert.Equal(30, GameControl.control.PlayerCoins);
			Assert.Contains("HangarView/viewPanel/goButton", game.Screen);

			game.Start();
			Assert.True(GameControl.control.unlockedSolarplane);
			Assert.False(GameControl.control.unlockedBalloon);
		}
	}

	[Fact]
	public void SkippingAFlightCostsThirtyCoinsAndOpensTheQuiz()
	{
		using (Game game = new Game())
		{
			game.Do("click playButton");
			game.Do("click flyButton");
			Assert.Equal("disabled", game.Do("click skipFlightButton"));
			GameControl.control.PlayerCoins = 45;
			game.Do("click backToMapButton");
			game.Do("click flyButton");
			game.Do("click skipFlightButton");
			Assert.Equal(15, GameControl.control.PlayerCoins);
			Assert.Equal(DESTINATION.NEW_YORK, GameControl.control.CurrentCity);
			Assert.Contains("questionCounterLabel: 1/5", game.Screen);
		}
	}
}
