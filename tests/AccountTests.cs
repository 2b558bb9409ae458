/*
 * Registers accounts on the test server and reads them back from a second Game, used as another
 * device. The first test checks the validation messages and that retrieval brings back coins,
 * miles, the biplane and a badge. The second checks each answer of the server, down to no
 * connection. The third checks that retrieval keeps the higher of the local and stored values.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class AccountTests
{
	[Fact]
	public void AnAccountIsRegisteredAndItsDataRetrievedOnAnotherDevice()
	{
		// Eight hex digits of a new GUID give each run its own nickname, so the registration below
		// meets no account of that name.
		string name = "pilot" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
		using (Game game = new Game())
		{
			Assert.Equal("Please fill in your nickname and e-mail.", game.Register("", "", ""));
			game.Do("click noThanksButton");
			Assert.Equal("Your nickname may hold only letters, digits, dots and underscores.", game.Register("bad-name", "a@mail.example", "secret"));
			game.Do("click noThanksButton");
			Assert.Equal("This e-mail address is not valid.", game.Register(name, "a@mail", "secret"));
			game.Do("click noThanksButton");
			Assert.Equal("Your password may hold only letters, digits, dots and underscores.", game.Register(name, "a@mail.example", "pass-word"));
			game.Do("click noThanksButton");

			// The progress set before registering is what the second device must get back after
			// retrieval.
			GameControl.control.PlayerCoins = 300;
			GameControl.control.PlayerMiles = 90;
			GameControl.control.unlockedBiplane = true;
			GameControl.control.Badges[(int)BADGE.PERFECTIONIST] = true;
			Assert.Equal("Welcome! Your account has been created.", game.Register(name, name + "@mail.example", "secret"));
			Assert.Equal("True", GameControl.control.Registered);
			Assert.Equal(name, GameControl.control.Username);
		}

		using (Game device = new Game())
		{
			// A taken nickname with another e-mail is refused outright, while the same nickname
			// and e-mail with the right password offer retrieval instead.
			Assert.Equal("This nickname or e-mail is already taken.", device.Register(name, "other@mail.example", "secret"));
			device.Do("click noThanksButton");
			Assert.Equal("This account exists already: retrieve its data?", device.Register(name, name + "@mail.example", "secret"));
			device.Do("click retrieveOkButton");
			Assert.Equal("Your data has been retrieved.", device.Label("ParticipateView/viewPanel/feedbackLabel"));
			device.Start();
			Assert.Equal(300, GameControl.control.PlayerCoins);
			Assert.Equal(90, GameControl.control.PlayerMiles);
			Assert.True(GameControl.control.unlockedBiplane);
			Assert.True(GameControl.control.Badges.ContainsKey((int)BADGE.PERFECTIONIST));
			Assert.Equal("True", GameControl.control.Registered);
		}
	}

	[Fact]
	public void TheServersAnswerPicksTheMessage()
	{
		string name = "pilot" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
		using (Game game = new Game())
		{
			Assert.Equal("Welcome! Your account has been created.", game.Register(name, name + "@mail.example", "secret"));
		}
		using (Game game = new Game())
		{
			Assert.Equal("This account exists, but the password is wrong.", game.Register(name, name + "@mail.example", "other"));
			// These handlers are called directly, first with an empty e-mail and then with a wrong
			// password, and the game runs half a second before each label is read.
			game.Main.onParticipationEntered(name, string.Empty, "secret");
			game.Run(0.5f);
			Assert.Equal("Please check what you entered.", game.Label("ParticipateView/viewPanel/feedbackLabel"));
			game.Main.onRetrieveDataPressed(name, name + "@mail.example", "other");
			game.Run(0.5f);
			Assert.Equal("No account with these details was found.", game.Label("ParticipateView/viewPanel/feedbackLabel"));

			Game.StopServer();
			// StartServer sits in finally so that the server is up again for other tests even when
			// the assertion fails.
			try
			{
				game.Do("click confirmButton");
				Assert.Equal("No connection: please try again later.", game.Label("ParticipateView/viewPanel/feedbackLabel"));
			}
			finally
			{
				Game.StartServer();
			}
		}
	}

	[Fact]
	public void RetrievedDataOnlyRaisesWhatIsLowerHere()
	{
		string name = "pilot" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
		using (Game game = new Game())
		{
			GameControl.control.PlayerCoins = 100;
			GameControl.control.PlayerMiles = 500;
			SaveController.instance.CampaignsMiles["0"] = "500";
			game.Register(name, name + "@mail.example", "secret");
		}
		using (Game device = new Game())
		{
			GameControl.control.PlayerCoins = 250;
			GameControl.control.PlayerMiles = 40;
			SaveController.instance.CampaignsMiles["0"] = "40";
			SaveController.instance.CampaignsMiles["1"] = "70";
			device.Register(name, name + "@mail.example", "secret");
			device.Do("click retrieveOkButton");
			// Coins stay at 250 because it is above the stored 100. Miles and campaign 0 rise from
			// 40 to the stored 500, and campaign 1, which the first device never set, keeps its
			// 70.
			Assert.Equal(250, GameControl.control.PlayerCoins);
			Assert.Equal(500, GameControl.control.PlayerMiles);
			Assert.Equal("500", SaveController.instance.CampaignsMiles["0"]);
			Assert.Equal("70", SaveController.instance.CampaignsMiles["1"]);
		}
	}
}
