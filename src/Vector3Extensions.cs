/*
 * Joins each vector's ToString text, with ", " after every item, including the last.
 */
using UnityEngine;

public static class Vector3Extensions {
	public static string ArrayToString( this Vector3[ ] vecArray ) {
		string s = string.Empty;
		foreach ( Vector3 v in vecArray ) {
			s = s + v.ToString( ) + ", ";
		}

		return s;
	}
}
