/*
 * Holds a latitude/longitude pair together with projected map coordinates that the constructor
 * computes once. Longitude is scaled linearly and latitude goes through a logarithmic
 * Mercator-style formula, and both are divided by SCALE_FACTOR. The property setters change one
 * field without recomputing the others.
 */
using UnityEngine;

public class GeoPoint
{
    public static readonly float SCALE_FACTOR = 21300;

    float y;
    float x;
    float latitude;
    float longitude;    

    public float Y 
    {
        get
        {
            return y;            
        }
        set
        {
            y = value;
        }
    }
    public float X 
    {
        get
        {
            return x;            
        }
        set
        {
            x = value;
        }        
    }
    public float Latitude 
    {
        get
        {
            return latitude;            
        }
        set
        {
            latitude = value;            
        }
    }
    public float Longitude 
    {
        get
        {
            return longitude;            
        }
        set
        {
            longitude = value;            
        }
    }   

	public GeoPoint (float latitude, float longitude) 
    {
        // Out-of-range input returns early and leaves every field at 0.
        if (Mathf.Abs(longitude) > 180 || Mathf.Abs(latitude) > 90)
            return;

        // Both inputs are scaled by 1/240 first: for longitude 180 this gives 0.75, and 6378137 ×
        // 0.75 / 21300 ≈ 224.58 becomes Y.
        float DEGREES_TO_RAD = 1 / 240f;

        float iLongitude = longitude * DEGREES_TO_RAD;
        float mapLongitude = 6378137.0f * iLongitude;

        float iLatitude = latitude * DEGREES_TO_RAD;
        float mapLatitude = 3189068.5f * Mathf.Log((1 + Mathf.Sin(iLatitude)) / (1 - Mathf.Sin(iLatitude)));

        // X is the negated projected latitude and Y the projected longitude, so latitude 0 gives X
        // = 0.
        this.x = -mapLatitude / SCALE_FACTOR;
        this.y = mapLongitude / SCALE_FACTOR;

        this.latitude = latitude;
        this.longitude = longitude;
	}	

    public override string ToString()
    {
        return string.Format("[GeoPoint: Latitude={0}, Longitude={1}]", latitude, longitude);
    }
}
