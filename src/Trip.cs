/*
 * Describes a flight either between two cities or along a looping path. The city constructor
 * stores the names and geo points, converts the points to world positions through Map.Instance,
 * computes rounded miles, and stores the path. The looping constructor sets only the path, the
 * motion path and IsLooping, so the city fields stay unset and TripMiles stays 0.
 */
using UnityEngine;

public class Trip {

	public string CityStartName { get; private set; }
	public string CityEndName { get; private set; }
	public GeoPoint CityStartPoint { get; private set; }
	public GeoPoint CityEndPoint { get; private set; }
	public Vector3 CityStartWorldPos { get; private set; }
	public Vector3 CityEndWorldPos { get; private set; }
	public int TripMiles { get; private set; }
	public Vector3[] TripPath { get; private set; }
	public MotionPath TripMotionPath { get; private set; }

	// Looping Trip usage (Start and End coordinates are the same)
	public bool IsLooping;

	public Trip(string cityStartName, string cityEndName, GeoPoint cityStartPoint, GeoPoint cityEndPoint, Vector3[] tripPath, MotionPath tripMotionPath)
	{
		CityStartName = cityStartName;
		CityEndName = cityEndName;
		CityStartPoint = cityStartPoint;
		CityEndPoint = cityEndPoint;

		// Needs Map.Instance to exist when a city trip is built.
		CityStartWorldPos = Map.Instance.geoPointToWorldCoordinates (CityStartPoint);
		CityEndWorldPos = Map.Instance.geoPointToWorldCoordinates (CityEndPoint);

		TripMiles = calculateTripMiles ();

		TripPath = tripPath;
		TripMotionPath = tripMotionPath;
	}

	public Trip(Vector3[] tripPath, MotionPath tripMotionPath, bool isLooping)
	{
		TripPath = tripPath;
		TripMotionPath = tripMotionPath;
		IsLooping = isLooping;
	}

	private int calculateTripMiles()
	{
		double meters = Utils.getDistance (CityStartPoint, CityEndPoint);
		// 0.00062137 miles per meter: 1,000,000 m gives 621.37, which rounds to 621.
		double miles = meters * 0.00062137;
		int roundedMiles = Mathf.RoundToInt ((float) miles);
		return roundedMiles;
	}
}
