/*
 * Checks the start menu on a new save, and that a second start reads back the coins and miles
 * saved before it without flagging the save as changed.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartMenuShowsTheSaveAndASecondStartReadsIt()
	{
		using (Game game = new Game())
		{
			Assert.Contains("coinsLabel: [000000]0 Coins", game.Screen);
			Assert.Contains("milesLabel: [000000]0 Miles", game.Screen);
			Assert.Contains("campaignNameLabel: Campaign: World tour", game.Screen);
			Assert.True(game.Main.startView.isVisible());
			Assert.False(game.Main.mapView.isVisible());
			Assert.True(File.Exists(Path.Combine(game.Data, "Catalogues", "0", "GLOBAL_English.txt")));

			GameControl.control.PlayerCoins = 42;
			GameControl.control.PlayerMiles = 120;
			// Save(false) writes to the data folder, and Game.Start rebuilds the static state from
			// it.
			GameControl.control.Save(false);
			game.Start();

			Assert.Contains("coinsLabel: [000000]42 Coins", game.Screen);
			Assert.Contains("milesLabel: [000000]120 Miles", game.Screen);
			Assert.False(game.Main.CheatFound);
		}
	}
}
