/*
 * Runs with the developer flag on and off: the LeftShift shortcuts must add 4 coins, save one
 * screenshot and start free flight only when the flag is on.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class DebugTests
{
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void DeveloperShortcutsWorkOnlyWhenTheirFlagIsOn(bool on)
	{
		using (Game game = new Game(true, on))
		{
			game.Do("key LeftShift+P");
			game.Do("key LeftShift+T");
			Assert.Equal(on ? 4 : 0, GameControl.control.PlayerCoins);
			Assert.Equal(on, Directory.GetFiles(game.Data, "Screenshot_*.png").Length == 1);
			game.Do("key LeftShift+F");
			Assert.Equal(on, StateController.freeFlightMode);
		}
	}
}
