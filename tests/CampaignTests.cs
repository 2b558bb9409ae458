/*
 * After a quiz and a registration, the campaign switch lists the server's campaigns. Choosing the
 * second shows 0 miles and stores its end date, and switching back to the first shows its miles
 * again.
 */
using UnityEngine;
using Xunit;

public class CampaignTests
{
	[Fact]
	public void ACampaignIsPickedFromTheServersListAndKeepsItsOwnMiles()
	{
		using (Game game = new Game())
		{
			game.SkipToQuiz();
			game.AnswerQuiz(i => true);
			game.Do("click backToMapButton");
			game.Do("click backButton");
			Assert.Equal("Welcome! Your account has been created.", game.Register("camp" + game.Main.anonymousName, game.Main.anonymousName + "@mail.example", "secret"));
			game.Do("click noThanksButton");

			game.Do("click extrasButton");
			game.Do("click switchCampaignButton");
			Assert.Contains("campaignsGrid/0/campaignName: World tour", game.Screen);
			Assert.Contains("campaignsGrid/1/campaignName: Europe Challenge", game.Screen);
			game.Do("click campaignsGrid/1");
			Assert.Contains("campaignNameLabel: Campaign: Europe Challenge", game.Screen);
			Assert.Contains("milesLabel: [000000]0 Miles", game.Screen);
			Assert.Equal("2027-06-30", SaveController.instance.CampaignsEndDates["1"]);

			game.Do("click extrasButton");
			game.Do("click switchCampaignButton");
			game.Do("click campaignsGrid/0");
			Assert.Contains("campaignNameLabel: Campaign: World tour", game.Screen);
			// The 80 miles are those earned in the quiz above, kept for campaign 0 while campaign
			// 1 was chosen.
			Assert.Contains("milesLabel: [000000]80 Miles", game.Screen);
		}
	}
}
