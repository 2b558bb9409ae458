/*
 * Plays flights end to end through Game and through Engine.RunUntil, whose result each test
 * asserts true before its limit. The tests cover a campaign flight from take-off to the city quiz,
 * pause and abort, and the pooled coins, clouds and waves. They also cover exploration flights
 * replayed from a fixed random seed, and the laps and record of a free flight.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FlightTests
{
	[Fact]
	public void AFlightCollectsCoinsLandsAndOpensTheCityQuiz()
	{
		using (Game game = new Game())
		{
			game.Do("click playButton");
			game.Do("click flyButton");
			game.Do("click goButton");
			// Time stands still after go until okButton is clicked.
			Assert.Equal(0f, Time.timeScale);
			game.Do("click okButton");
			Assert.True(Engine.RunUntil(() => game.Main.tripView.tripCoins > 0, 400));

			game.Do("click pauseButton");
			// While paused, two seconds of game time must leave distanceTraveled unchanged, and
			// after resume two more seconds must raise it.
			float distance = game.Main.airplaneController.distanceTraveled;
			game.Run(2);
			Assert.Equal(distance, game.Main.airplaneController.distanceTraveled);
			game.Do("click resumeButton");
			game.Run(2);
			Assert.True(game.Main.airplaneController.distanceTraveled > distance);

			Assert.True(Engine.RunUntil(() => game.Active("questionCounterLabel"), 900));
			int coins = GameControl.control.PlayerCoins;

			// Once the quiz is open, game.Start must find New York as the current city and keep
			// the coins earned on the flight.
			game.Start();
			Assert.Equal(DESTINATION.NEW_YORK, GameControl.control.CurrentCity);
			Assert.Equal(coins, GameControl.control.PlayerCoins);
		}
	}

	[Fact]
	public void OnlyTheCoinsInSightHoldACoinObject()
	{
		using (Game game = new Game())
		{
			game.Fly();
			for (int second = 0; second < 8; second++)
			{
				game.Run(1);
				float position = game.Main.airplaneController.distanceTraveled;
				CoinController[] shown = GameObject.Find("ObjectPools").GetComponentsInChildren<CoinController>();
				Assert.NotEmpty(shown);
				// Each shown coin that is linked to a trip coin must lie between 55 behind and 500
				// ahead of the plane's distance, checked once a second for eight seconds.
				foreach (CoinController coin in shown.Where(c => c.linkedCoin != null))
					Assert.InRange(coin.linkedCoin.positionOnTrip, position - 55, position + 500);
			}
		}
	}

	[Fact]
	public void PooledCloudsAndWavesKeepTheirSizesFlightAfterFlight()
	{
		using (Game game = new Game())
		{
			game.Fly();
			game.Run(8);
			game.Do("click pauseButton");
			game.Do("click backButton");
			game.Do("click flyButton");
			game.Do("click goButton");
			game.Do("click okButton");
			game.Run(8);
			Transform pools = GameObject.Find("ObjectPools").transform;
			// Passing true includes inactive pooled objects, so clouds and waves not in use after
			// the second flight are checked too.
			foreach (Cloud cloud in pools.GetComponentsInChildren<Cloud>(true))
				Assert.InRange(cloud.transform.localScale.x, 0.25f, 1.25f);
			foreach (WaveBehaviour wave in pools.GetComponentsInChildren<WaveBehaviour>(true))
				Assert.InRange(wave.transform.localScale.x, 0.5f, 1f);
		}
	}

	[Fact]
	public void AbortingAFlightReturnsToTheMap()
	{
		using (Game game = new Game())
		{
			game.Fly();
			game.Run(2);
			game.Do("click pauseButton");
			game.Do("click backButton");
			Assert.False(game.Main.airplaneController.isFlying);
			Assert.Contains("MapView/viewPanel/flyButton", game.Screen);
			Assert.Equal(1f, Time.timeScale);
		}
	}
}

public class FreeAndExplorationFlightTests
{
	[Fact]
	public void ASecondExplorationFlightFindsTheWorldAsTheFirstDid()
	{
		using (Game game = new Game())
		{
			PlaneController plane = game.Main.airplaneController;
			List<GameObject> sections = new List<GameObject>(plane.worldSections);
			// A start at London, where a window left moved east by a section would move west at once.
			int cities = Map.Instance.citiesNames.Count;
			// First throws if no seed from 0 to 99 makes the first draw London. The seed is set
			// again before each take-off so that both flights draw the same city.
			int seed = Enumerable.Range(0, 100).First(s => { UnityEngine.Random.seed = s; return Map.Instance.citiesNames[UnityEngine.Random.Range(0, cities)] == "London"; });
			List<float> offsets = new List<float>();
			game.Do("click playButton");
			for (int flight = 0; flight < 2; flight++)
			{
				game.Do("tap MapFeaturedExplorationFlight");
				game.Do("tap MapFeaturedExplorationFlight");
				UnityEngine.Random.seed = seed;
				game.Do("click goButton");
				game.Do("click okButton");
				offsets.Add(Map.Instance.Geo_Center_Offset);
				// Moving the plane to x 1000 must shift Geo_Center_Offset within half a second, so
				// each flight shows that it moves its window before being aborted.
				plane.transform.position = new Vector3(1000, 25, 0);
				game.Run(0.5f);
				Assert.NotEqual(offsets[flight], Map.Instance.Geo_Center_Offset);
				game.Do("click pauseButton");
				game.Do("click backButton");
			}
			// Both flights must start from the same offset and end with the same world sections in
			// the same order.
			Assert.Equal(offsets[0], offsets[1]);
			Assert.Equal(sections, plane.worldSections);
		}
	}

	[Fact]
	public void AFreeFlightLoopsAndKeepsTheBestCoins()
	{
		using (Game game = new Game())
		{
			game.Fly("MapFeaturedFreeFlight");
			Assert.True(StateController.freeFlightMode);
			// Each lap's coins are counted down at its end; crossing the finish line brings them back for the next.
			for (int lap = 0; lap < 3; lap++)
			{
				Assert.True(Engine.RunUntil(() => game.Main.tripView.tripCoins > 0, 450));
				Assert.True(Engine.RunUntil(() => game.Main.tripView.tripCoins == 0, 450));
			}
			Assert.True(game.Main.airplaneController.isFlying);
			Assert.True(GameControl.control.FreeFlightCoinRecord > 0);
			// The record is read after three laps and must come back unchanged after the abort and
			// game.Start.
			int best = GameControl.control.FreeFlightCoinRecord;

			game.Do("click abortButton");
			game.Start();
			Assert.Equal(best, GameControl.control.FreeFlightCoinRecord);
		}
	}

	[Fact]
	public void AnExplorationFlightShowsItsMissionAndPaysOnArrival()
	{
		using (Game game = new Game())
		{
			// A seed whose next two draws pick the same city: where the plane starts, and the mission unless it is drawn
			// again. Nothing is paid at take-off.
			int cities = Map.Instance.citiesNames.Count;
			int seed = Enumerable.Range(0, 100).First(s => { UnityEngine.Random.seed = s; return UnityEngine.Random.Range(0, cities) == UnityEngine.Random.Range(0, cities); });
			game.Do("click playButton");
			game.Do("tap MapFeaturedExplorationFlight");
			game.Do("tap MapFeaturedExplorationFlight");
			UnityEngine.Random.seed = seed;
			game.Do("click goButton");
			game.Do("click okButton");
			game.Run(2);
			Assert.Equal(0, GameControl.control.PlayerCoins);
			string city = game.Main.randomCity;
			Assert.Contains("missionLabel: Mission: fly to " + city + " to win 50 coins", game.Screen);

			// Placing the plane 20 above the city twice must pay the 50 coins only once.
			game.Main.airplaneController.transform.position = Map.Instance.cities[city].transform.position + Vector3.up * 20;
			game.Run(4);
			Assert.Equal(50, GameControl.control.PlayerCoins);
			game.Main.airplaneController.transform.position = Map.Instance.cities[city].transform.position + Vector3.up * 20;
			game.Run(4);
			Assert.Equal(50, GameControl.control.PlayerCoins);
		}
	}
}
