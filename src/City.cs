/*
 * Places a named city marker: init stores the name and GeoPoint and shows the name, and
 * setPosition maps a GeoPoint through Map.Instance into world space.
 */
using UnityEngine;

public class City : MonoBehaviour {

	public TextMesh nameMesh;
	
	public float CITY_HEIGHT;
	private string cityName;
	public string CityName { get { return cityName; } }
	
	private GeoPoint location;
	public GeoPoint Location { get { return location; } }
	
	public void init( string name, GeoPoint p )
	{
		gameObject.name = name;
		cityName = name;
		location = p;
		nameMesh.text = cityName;
	}
	
	public void setPosition( GeoPoint p )
	{
		Vector3 v = Map.Instance.geoPointToWorldCoordinates( p );
	
		// Lifts the marker CITY_HEIGHT along world up above the mapped point.
		transform.position = v + (Vector3.up * CITY_HEIGHT);
	}
}
