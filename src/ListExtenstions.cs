/*
 * List helpers: add several items in order, pick a random item, and shuffle in place by swapping
 * each slot with a random one from itself to the end.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ListExtenstions
{
	public static void AddMultiple<T>( this List<T> list, params T[ ] elements ) {
		for (int i = 0; i < elements.Length; i++ ) {
			list.Add( elements[ i ] );
		}
	}

	public static T GetRandom<T>( this List<T> list )
	{
		return list[ UnityEngine.Random.Range( 0, list.Count ) ];
	}

	public static void Shuffle<T>( this List<T> list )  
	{  
		for ( int i = 0; i < list.Count; i++ )
		{
			T temp = list[ i ];
			int randomIndex = UnityEngine.Random.Range( i, list.Count );
			list[ i ] = list[ randomIndex ];
			list[ randomIndex ] = temp;
		}
	}
}
