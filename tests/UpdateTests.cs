/*
 * Checks catalogue updates against the local server. ServeVersion writes a version.txt into
 * Game.Seed and, when asked, one catalogue file for each CATALOGUE value. Passing null deletes
 * that folder again. Each test serves a version before building its Game and removes it in
 * finally.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class UpdateTests
{
	/// <summary>
	/// Game.Seed is the folder the server was started with, so files written here are what it
	/// serves.
	/// </summary>
	static void ServeVersion(string version, bool withCatalogues)
	{
		string dir = Path.Combine(Game.Seed, "catalogues", "0");
		if (version == null)
		{
			Directory.Delete(dir, true);
			return;
		}
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "version.txt"), version);
		// The Where has a constant condition, so it yields every catalogue or none.
		foreach (CATALOGUE c in Enum.GetValues(typeof(CATALOGUE)).Cast<CATALOGUE>().Where(c => withCatalogues))
		{
			// Only GLOBAL gets questions: five of type 0, with ids 901 to 905 and answers 1 to 4;
			// the others get an empty list.
			string questions = c != CATALOGUE.GLOBAL ? string.Empty : string.Join(",", Enumerable.Range(1, 5).Select(i => "{\"id\":" + (900 + i) + ",\"question\":\"Downloaded question " + i + "?\",\"answers\":[\"1\",\"2\",\"3\",\"4\"],\"types\":[0]}"));
			File.WriteAllText(Path.Combine(dir, c + "_English.txt"), "{\"questions\":[" + questions + "]}");
		}
	}

	[Fact]
	public void NewerQuestionsOnTheServerAreMarkedDownloadedAndAsked()
	{
		ServeVersion("2", true);
		try
		{
			using (Game game = new Game())
			{
				game.Start();
				Assert.Contains("newQuestionsSprite", game.Screen);
				game.Do("click updateButton");
				game.Do("click downloadButton");
				Assert.Contains("feedbackLabel: The new questions are ready.", game.Screen);
				// Once version 2 is stored as the catalogues' version, the next quiz asks the
				// downloaded questions.
				Assert.Equal(2, GameControl.control.CataloguesVersion);
				game.Do("click UpdateView/viewPanel/okButton");

				game.SkipToQuiz();
				Assert.StartsWith("Downloaded question", game.Label("questionLabel"));
			}
		}
		finally
		{
			ServeVersion(null, false);
		}
	}

	/// <summary>
	/// Serving 1 offers nothing and serving 2 offers a download; with the server stopped, 2 is not
	/// offered and the feedback reports no connection.
	/// </summary>
	[Theory]
	[InlineData("1", true, false, "You already have the newest questions.")]
	[InlineData("2", true, true, "Look for new questions and download them.")]
	[InlineData("2", false, false, "No connection: please try again later.")]
	public void TheUpdateScreenOffersADownloadOnlyForANewerVersion(string version, bool online, bool offered, string feedback)
	{
		ServeVersion(version, false);
		try
		{
			using (Game game = new Game())
			{
				if (!online)
				{
					// A first start needs the server for its code; this is a later start.
					Game.StopServer();
					game.Start();
				}
				Assert.Equal(offered, game.Screen.Contains("newQuestionsSprite"));
				game.Do("click updateButton");
				Assert.Equal(offered, game.Active("downloadButton"));
				Assert.Equal(feedback, game.Label("UpdateView/viewPanel/feedbackLabel"));
			}
		}
		finally
		{
			ServeVersion(null, false);
			// The server is shared by every test, so the offline row starts it again.
			if (!online)
				Game.StartServer();
		}
	}
}
