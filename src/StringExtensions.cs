using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public static class StringExtensions
{
	public static string Reverse( this string s )
	{
		return new string( s.ToCharArray( ).Reverse( ).ToArray( ) );
	}

	public static string Truncate( this string value, int maxLength )
	{
		// Null or empty input is returned unchanged.
		if ( string.IsNullOrEmpty( value ) ) return value;
		return value.Substring( 0, Mathf.Min( value.Length, maxLength ) );
	}

	/// <summary>
	/// Spaces are stripped before parsing, e.g. "1234 567.891" becomes "1,234,567.89". The input is
	/// read with a dot as its decimal point; the output's separators follow the current culture.
	/// Input that is no number, such as "1.2.3", is returned as it is.
	/// </summary>
	public static string ToFormattedFloat( this string value ) {
		if ( !OnlyContainsDigits( value ) ) return value;
		Debug.Log( "Formatting Number to nice String. Input Value: " + value );
		float number;
		if ( !float.TryParse( value.Replace( " ",  string.Empty ), NumberStyles.Float, CultureInfo.InvariantCulture, out number ) ) return value;
		value = string.Format( "{0:#,#.##}", number );
		Debug.Log( "Trimmed Value: " + value );
		return value;
	}

	/// <summary>
	/// Accepts only digits, dots and spaces, so "-5" or "1,5" return false.
	/// </summary>
	public static bool OnlyContainsDigits( this string value ) {
		foreach ( char k in value ) {
			if ( k >= '0' && k <= '9' ) continue;
			if ( k == '.' || k == ' ' ) continue;
			return false;
		}

		return true;
	}

	public static string ReplaceSpecialChars( this string s, string replacement ) {
		s = Regex.Replace( s, @"[^\u0000-\u007F]", replacement );
		return s;
	}
}
