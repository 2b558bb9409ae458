/*
 * Holds a fixed route table for eleven cities: each origin has a dictionary mapping reachable
 * destination names to an int, and a Hashtable keyed by the DESTINATION enum finds an origin's
 * dictionary. Names and enum values convert through DESTINATIONS_ARRAY by position. All tables are
 * static but are built only by the constructor, so they stay null until an instance is created,
 * and each new instance replaces them with fresh copies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Destinations
{
    /// <summary>
    /// Order matters: getString and getEnum treat each position as the enum's numeric value, so
    /// DESTINATION must list cities in this same order. Some names contain non-ASCII letters, and
    /// getEnum needs them to match exactly.
    /// </summary>
    public static string[ ] DESTINATIONS_ARRAY = new string[ ] { "Zürich", "Bern", "Basel", "Geneva", "Lugano", "London", "Johannesburg", "São Paulo", "New York", "Hong Kong", "Sydney" };
	public static Dictionary<string, int> ZurichDestinations { get; private set; }
	public static Dictionary<string, int> BernDestinations { get; private set; }
	public static Dictionary<string, int> BaselDestinations { get; private set; }
	public static Dictionary<string, int> GenevaDestinations { get; private set; }
	public static Dictionary<string, int> LuganoDestinations { get; private set; }
	public static Dictionary<string, int> LondonDestinations { get; private set; }
	public static Dictionary<string, int> JohannesburgDestinations { get; private set; }
	public static Dictionary<string, int> SaoPauloDestinations { get; private set; }
	public static Dictionary<string, int> NewYorkDestinations { get; private set; }
	public static Dictionary<string, int> HongKongDestinations { get; private set; }
	public static Dictionary<string, int> SydneyDestinations { get; private set; }

	public static Hashtable destinationsDictionaries;
	
	public Destinations( )
	{
		ZurichDestinations = new Dictionary<string, int>( );
		BernDestinations = new Dictionary<string, int>( );
		BaselDestinations = new Dictionary<string, int>( );
		GenevaDestinations = new Dictionary<string, int>( );
		LuganoDestinations = new Dictionary<string, int>( );
		LondonDestinations = new Dictionary<string, int>( );
		JohannesburgDestinations = new Dictionary<string, int>( );
		SaoPauloDestinations = new Dictionary<string, int>( );
		NewYorkDestinations = new Dictionary<string, int>( );
		HongKongDestinations = new Dictionary<string, int>( );
		SydneyDestinations = new Dictionary<string, int>( );

		// Keys are display names from getString, so lookups must use the same spelling, e.g. "Hong
		// Kong" rather than the enum name. Dictionary.Add throws if a destination is listed twice
		// for one origin.
		ZurichDestinations.Add( getString( DESTINATION.HONG_KONG ), 5000 );
		ZurichDestinations.Add( getString( DESTINATION.NEW_YORK ), 0 );

		BernDestinations.Add( getString( DESTINATION.NEW_YORK ), 700 );
		BernDestinations.Add( getString( DESTINATION.JOHANNESBURG ), 0 );

		BaselDestinations.Add( getString( DESTINATION.JOHANNESBURG ), 0 );
		BaselDestinations.Add( getString( DESTINATION.SAO_PAULO ), 800 );

		GenevaDestinations.Add( getString( DESTINATION.NEW_YORK ), 0 );
		GenevaDestinations.Add( getString( DESTINATION.SAO_PAULO ), 0 );
		GenevaDestinations.Add( getString( DESTINATION.SYDNEY ), 0 );

		LuganoDestinations.Add( getString( DESTINATION.SAO_PAULO ), 0 );
		LuganoDestinations.Add( getString( DESTINATION.JOHANNESBURG ), 900 );

		LondonDestinations.Add( getString( DESTINATION.SAO_PAULO ), 0 );
		LondonDestinations.Add( getString( DESTINATION.JOHANNESBURG ), 150 );

		JohannesburgDestinations.Add( getString( DESTINATION.NEW_YORK ), 300 );
		JohannesburgDestinations.Add( getString( DESTINATION.BERN ), 500 );
		JohannesburgDestinations.Add( getString( DESTINATION.SAO_PAULO ), 0 );
		JohannesburgDestinations.Add( getString( DESTINATION.GENEVA ), 500 );

		SaoPauloDestinations.Add( getString( DESTINATION.JOHANNESBURG ), 200 );
		SaoPauloDestinations.Add( getString( DESTINATION.NEW_YORK ), 0 );
		SaoPauloDestinations.Add( getString( DESTINATION.LUGANO ), 1000 );
		SaoPauloDestinations.Add( getString( DESTINATION.BASEL ), 1000 );

		NewYorkDestinations.Add( getString( DESTINATION.SAO_PAULO ), 50 );
		NewYorkDestinations.Add( getString( DESTINATION.JOHANNESBURG ), 200 );
		NewYorkDestinations.Add( getString( DESTINATION.ZURICH ), 0 );

		HongKongDestinations.Add( getString( DESTINATION.SAO_PAULO ), 0 );
		HongKongDestinations.Add( getString( DESTINATION.LONDON ), 7500 );
		HongKongDestinations.Add( getString( DESTINATION.NEW_YORK ), 0 );
		HongKongDestinations.Add( getString( DESTINATION.SYDNEY ), 0 );

		SydneyDestinations.Add( getString( DESTINATION.GENEVA ), 0 );
		SydneyDestinations.Add( getString( DESTINATION.HONG_KONG ), 0 );		


		// Keys are boxed DESTINATION values; getDestinationsFor must pass the enum itself, since
		// an int key with the same number would not match.
		destinationsDictionaries = new Hashtable( );
		destinationsDictionaries.Add( DESTINATION.ZURICH, ZurichDestinations );
		destinationsDictionaries.Add( DESTINATION.BERN, BernDestinations );
		destinationsDictionaries.Add( DESTINATION.BASEL, BaselDestinations );
		destinationsDictionaries.Add( DESTINATION.GENEVA, GenevaDestinations );
		destinationsDictionaries.Add( DESTINATION.LUGANO, LuganoDestinations );
		destinationsDictionaries.Add( DESTINATION.LONDON, LondonDestinations );
		destinationsDictionaries.Add( DESTINATION.NEW_YORK, NewYorkDestinations );
		destinationsDictionaries.Add( DESTINATION.SAO_PAULO, SaoPauloDestinations );
		destinationsDictionaries.Add( DESTINATION.JOHANNESBURG, JohannesburgDestinations );
		destinationsDictionaries.Add( DESTINATION.HONG_KONG, HongKongDestinations );
		destinationsDictionaries.Add( DESTINATION.SYDNEY, SydneyDestinations );
	}

	public string getString( DESTINATION d )
	{
		// Casts the enum to an array index, e.g. index 3 yields "Geneva"; values outside 0 to 10
		// throw IndexOutOfRangeException.
		return DESTINATIONS_ARRAY[ ( int )d ];
	}

	public DESTINATION getEnum( string name )
	{
		// Linear, case-sensitive search; e.g. "Basel" matches at index 2 and returns
		// (DESTINATION)2.
		for ( int i = 0; i < DESTINATIONS_ARRAY.Length; i++ ) {
			if ( name == DESTINATIONS_ARRAY[ i ] ) {
				return ( DESTINATION )i;
			}
		}

		// Unknown names, such as "Zurich" without the umlaut, log a warning and fall back to
		// ZURICH.
		Debug.LogWarning( "city " + name + " not found in enum!" );
		return DESTINATION.ZURICH;
	}

	public Dictionary<string, int> getDestinationsFor( DESTINATION d ) {
		// The Hashtable indexer returns null for a key not added above; before any instance exists
		// the table itself is null and this throws.
		return ( Dictionary<string, int> )destinationsDictionaries[ d ];
	}
}
