/*
 * Checks the route map: how each city shows its lock, dot and stars from saved stats, and that a
 * route opens only once a campaign's miles reach 5000.
 */
using UnityEngine;
using Xunit;

public class MapTests
{
	[Fact]
	public void TheMapShowsTheCurrentCitysRoutesAndStarsAndFliesThePickedOne()
	{
		using (Game game = new Game())
		{
			// An accuracy of 0.6 shows as two lit stars out of three.
			GameControl.control.CitiesStat["NEW_YORK"] = 0.6f;
			game.Do("click playButton");
			string map = game.Screen;
			Assert.Contains("[city] MapManager/zurichMap", map);
			Assert.Contains("[city] MapManager/hongKongMap: padlockMaterial", map);
			Assert.Contains("[city] MapManager/newYorkMap: dotOnMaterial, stars starOnMaterial starOnMaterial starOffMaterial", map);
			Assert.Contains("milesLabel1: 5000 miles needed", map);
			Assert.DoesNotContain("plane1", map);

			// plane2 is the New York route; clicking it sets the destination and opens the hangar.
			game.Do("click plane2");
			Assert.Equal("New York", game.Main.destinationCity);
			Assert.Contains("HangarView/viewPanel/goButton", game.Screen);
		}
	}

	[Theory]
	[InlineData("4999", "0", false)]
	[InlineData("5000", "0", true)]
	public void ARouteOpensOnceTheBestCampaignHasItsMiles(string freeFlightMiles, string otherCampaignMiles, bool open)
	{
		using (Game game = new Game())
		{
			// Campaign miles are stored as strings; with campaign 1 at 0, campaign 0 alone
			// decides: 4999 keeps plane1 hidden and milesLabel1 shown, 5000 swaps them.
			SaveController.instance.CampaignsMiles["0"] = freeFlightMiles;
			SaveController.instance.CampaignsMiles["1"] = otherCampaignMiles;
			game.Do("click playButton");
			Assert.Equal(open, game.Active("MapView/viewPanel/plane1"));
			Assert.Equal(!open, game.Active("milesLabel1"));
		}
	}
}
