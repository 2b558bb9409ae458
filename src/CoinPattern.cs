/*
 * Holds parallel lists of coin-type rows and their x positions, set once in the constructor.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinPattern
{
	public CoinPattern(List<COIN[]> coins, List<float[]> coinsX)
	{
		Coins = coins;
		CoinsXPos = coinsX;
	}



	public List<COIN[]> Coins { get; private set; }

	public List<float[]>  CoinsXPos { get; private set; }
	
}
