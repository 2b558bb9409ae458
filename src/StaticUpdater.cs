/*
 * Forwards a single shared update call to Coin's static idle-animation routine.
 */
using UnityEngine;

public static class StaticUpdater
{
	public static void UpdateAll( )
	{
		Coin.UpdateIdleAnimation();
	}
}
