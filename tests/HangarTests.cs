/*
 * Checks the hangar's coin rules through the player's typed commands. Unlocking an aircraft or
 * skipping a flight is refused while coins fall short and takes its price once they suffice. An
 * unlock is still there after a restart through Game.Start.
 */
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
			// The solar plane is the second aircraft after the Jet; with a new save's coins its
			// unlock is refused, which the command reports as disabled.
			Assert.Equal("disabled", game.Do("click unlockButton"));

			// Enough coins on showing the hangar for a skip too; the unlock leaves fewer than a skip's 30.
			GameControl.control.PlayerCoins = 120;
			game.Do("click backToMapButton");
			game.Do("click flyButton");
			game.Do("click unlockButton");
			// 120 − 20 = 100 is the unlock's price; the 20 left is below the skip's 30, so go
			// stays while the skip is disabled.
			Assert.Equal(20, GameControl.control.PlayerCoins);
			Assert.Contains("HangarView/viewPanel/goButton", game.Screen);
			Assert.Equal("disabled", game.Do("click skipFlightButton"));

			// Game.Start rebuilds the static state from the save in the data folder, so both
			// unlock flags below are read from disk.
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
			// 45 − 30 = 15; the skip takes the first route, to New York, and opens question 1 of
			// 5.
			Assert.Equal(15, GameControl.control.PlayerCoins);
			Assert.Equal(DESTINATION.NEW_YORK, GameControl.control.CurrentCity);
			Assert.Contains("questionCounterLabel: 1/5", game.Screen);
		}
	}
}
