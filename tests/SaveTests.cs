/*
 * Checks how the game reads the save files in its data folder. A save edited outside the game sets
 * CheatFound, and the flag is still set after saving and starting again. Saves that cannot be
 * deserialized are replaced by a new state, which is then written and read back.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class SaveTests
{
	[Fact]
	public void ASaveChangedOutsideTheGameIsFlaggedAndStaysFlagged()
	{
		using (Game game = new Game())
		{
			GameControl.control.PlayerMiles = 70;
			GameControl.control.Save(false);
			string path = Path.Combine(game.Data, "PlayerData.dat");
			BinaryFormatter formatter = new BinaryFormatter();
			object data;
			using (FileStream file = File.OpenRead(path))
				data = formatter.Deserialize(file);
			// Both fields are rewritten through reflection to values the game itself did not save.
			data.GetType().GetField("PlayerMiles").SetValue(data, 9000);
			data.GetType().GetField("PlayerMilesA").SetValue(data, 0);
			using (FileStream file = File.Create(path))
				formatter.Serialize(file, data);

			game.Start();
			Assert.Equal(9000, GameControl.control.PlayerMiles);
			Assert.True(game.Main.CheatFound);
			// Saving after the flag is raised does not clear it: the next start still finds it.
			GameControl.control.Save(false);
			game.Start();
			Assert.True(game.Main.CheatFound);
		}
	}

	[Fact]
	public void SavesThatCannotBeReadAreStartedAnewAndWrittenAgain()
	{
		using (Game game = new Game())
		{
			GameControl.control.Save(false);
			File.WriteAllText(Path.Combine(game.Data, "PlayerData.dat"), "not a save");
			File.WriteAllText(Path.Combine(game.Data, "CampaignData.dat"), "not a save");
			game.Start();
			// Unreadable files lead to a fresh state: 0 coins, and campaign 0 at "0" miles.
			Assert.Contains("coinsLabel: [000000]0 Coins", game.Screen);
			Assert.Equal("0", SaveController.instance.CampaignsMiles["0"]);

			GameControl.control.PlayerCoins = 5;
			GameControl.control.Save(false);
			game.Start();
			// The new state is written in the usual format, so this restart reads the 5 coins
			// back.
			Assert.Equal(5, GameControl.control.PlayerCoins);
			Assert.Contains("coinsLabel: [000000]5 Coins", game.Screen);
		}
	}
}
