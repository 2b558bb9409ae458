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
			data.GetType().GetField("PlayerMiles").SetValue(data, 9000);
			data.GetType().GetField("PlayerMilesA").SetValue(data, 0);
			using (FileStream file = File.Create(path))
				formatter.Serialize(file, data);

			game.Start();
			Assert.Equal(9000, GameControl.control.PlayerMiles);
			Assert.True(game.Main.CheatFound);
			GameControl.control.Save(false);
			game.Start();
			Assert.True(game.Main.CheatFound);
		}
	}
}
