/*
 * Static helpers used across the game: 2D segment intersection, area and sampling in the XZ plane,
 * conversions between longitude/latitude, Mercator coordinates and Unix timestamps, great-circle
 * distance and destination points, list and string helpers, input validation and a random score
 * split. LineIntersection keeps its intermediate values in the static scratch fields at the end of
 * the class.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;

public class Utils
{


    /// <summary>
    /// Tests whether segment p1-p2 meets segment p3-p4. The bounding boxes are compared first; then
    /// d/f and e/f are the positions along each segment, checked to lie in 0..1 by comparing signs
    /// and sizes instead of dividing. Example: (0,0)-(2,2) and (0,2)-(2,0) give d=-4, e=-4 and
    /// f=-8, so both ratios are 0.5 and the intersection is (1,1).
    /// </summary>
    public static bool LineIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, ref Vector2 intersection)
    {
        Ax = p2.x - p1.x;
        Bx = p3.x - p4.x;

        // X bound box test
        if (Ax < 0)
        {
            x1lo = p2.x;
            x1hi = p1.x;
        }
        else
        {
            x1hi = p2.x;
            x1lo = p1.x;
        }

        if (Bx > 0)
        {
            if (x1hi < p4.x || p3.x < x1lo) return false;
        }
        else
        {
            if (x1hi < p3.x || p4.x < x1lo) return false;
        }

        Ay = p2.y - p1.y;
        By = p3.y - p4.y;

        // Y bound box test
        if (Ay < 0)
        {
            y1lo = p2.y;
            y1hi = p1.y;
        }
        else
        {
            y1hi = p2.y;
            y1lo = p1.y;
        }

        if (By > 0)
        {
            if (y1hi < p4.y || p3.y < y1lo) return false;
        }
        else
        {
            if (y1hi < p3.y || p4.y < y1lo) return false;
        }

        Cx = p1.x - p3.x;
        Cy = p1.y - p3.y;

        d = By * Cx - Bx * Cy;  // alpha numerator
        f = Ay * Bx - Ax * By;  // both denominator

        // alpha tests
        if (f > 0)
        {
            if (d < 0 || d > f) return false;
        }
        else
        {
            // When f is 0 any nonzero d fails here, so only collinear segments reach the f == 0
            // check below.
            if (d > 0 || d < f) return false;

        }

        e = Ax * Cy - Ay * Cx;  // beta numerator

        // beta tests
        if (f > 0)
        {
            if (e < 0 || e > f) return false;
        }
        else
        {
            if (e > 0 || e < f) return false;
        }

        // check if they are parallel
        if (f == 0) return false;

        num = d * Ax;  // numerator 

        // compute intersection coordinates

        intersection.x = p1.x + num / f;

        num = d * Ay;
        intersection.y = p1.y + num / f;

        return true;
    }

    public static Texture2D MakeTex(int width, int height, Color col)
    {
        // Fills every pixel with the one colour; Apply uploads the pixels so the texture can be
        // drawn.
        Color[] pix = new Color[width*height];

        for(int i = 0; i < pix.Length; ++i)
        {
            pix[i] = col;
        }

        Texture2D result = new Texture2D(width, height);
        result.SetPixels(pix);
        result.Apply();

        return result;
    }
    public static float[] ToMercator(float lon, float lat)
    {
        
        // Longitude scales linearly, so 180 maps to 20037392 and 0 to 0. Latitude goes through
        // ln(tan(45° + lat/2)) in degrees before the same scale, so latitude 0 gives y = 0.
        float x = lon * 20037392f / 180;
        float y = Mathf.Log(Mathf.Tan((90 + lat) * Mathf.PI / 360)) / (Mathf.PI / 180);
        y = y * 20037392f / 180;
        return new float[] { x, y };
    }

    public static float[] ToLonLat(float x, float y)
    {
        var lon = x / 20037392f * 180;
        var lat = y / 20037392f * 180;

        // Inverts ToMercator: y = 0 gives lat = 2·atan(1) − 90° = 0.
        lat = 180 / Mathf.PI * (2 * Mathf.Atan(Mathf.Exp(lat * Mathf.PI / 180)) - Mathf.PI / 2);
        return new float[] { lon, lat };
    }

    public static List<T> shuffleList<T>(List<T> inputList)
    {
        System.Random randomGenerator = new System.Random();
        List<T> randomList = new List<T>();

        int randomIndex = 0;
        // Items are moved out of inputList, so the caller's list ends up empty and the returned
        // list holds the items in random order.
        while (inputList.Count > 0)
        {
            randomIndex = randomGenerator.Next(0, inputList.Count); //Choose a random object in the list
            randomList.Add(inputList[randomIndex]); //add it to the new, random list
            inputList.RemoveAt(randomIndex); //remove to avoid duplicates
        }

        return randomList; //return the new random list
    }
    public static List<double[]> getPointsAround(float lat, float lon)
    {
        List<double[]> points = new List<double[]>();
        
        float off = 0.001f;
        // Each point is {lat, lon}, offset 0.001 degrees in one direction.
        points.Add(new double[]{lat, lon - off}); //west
        points.Add(new double[] { lat+off, lon  }); //north
        points.Add(new double[] { lat, lon+off }); //east
        points.Add(new double[] { lat-off, lon  }); //south
        return points;
    }
    public static float[] getLatLonForDistance(float lat, float lon, float bearing, float distance)
    {
        // distance/R is the angular distance, so distance must be in the same unit as R.
        float R = 6371000f;

        float targetLat = (Mathf.Asin(Mathf.Sin(Mathf.Deg2Rad * lat) * Mathf.Cos(distance / R) + Mathf.Cos(Mathf.Deg2Rad * lat) * Mathf.Sin(distance / R) * Mathf.Cos(Mathf.Deg2Rad * bearing))) * Mathf.Rad2Deg;

        float targetLon = (Mathf.Rad2Deg * ((Mathf.Deg2Rad *lon) + Mathf.Atan2(Mathf.Sin(Mathf.Deg2Rad * bearing) * Mathf.Sin(distance / R) * Mathf.Cos(Mathf.Deg2Rad * lat), Mathf.Cos(distance / R) - Mathf.Sin(Mathf.Deg2Rad * lat) * Mathf.Sin(Mathf.Deg2Rad * targetLat))));


        // Returned as {lon, lat}, the reverse of the argument order.
        return new float []{targetLon, targetLat};
    }
    


    /// <summary>
    /// Even-odd rule: each edge that straddles p's y and lies on the tested side of p flips inside,
    /// with cross-products compared instead of dividing, so an odd number of crossings means p is
    /// inside.
    /// </summary>
    public static bool PolyContainsPoint(Vector2[] points, Vector2 p)
    {
        var inside = false;
        var pj = points[points.Length - 1];
        foreach (var pi in points)
        {
            double lhs = (p.y - pi.y) * (pj.x - pi.x);
            double rhs = (p.x - pi.x) * (pj.y - pi.y);
            if (p.y < pj.y)
            {
                if (pi.y <= p.y && lhs > rhs)
                    inside = !inside;
            }
            else if (p.y < pi.y && lhs < rhs)
                inside = !inside;
            pj = pi;
        }
        return inside;
    }

    public static float CalculatePolygonAreaXZ(Vector3[] vertices)
    {
        float total = 0;
        for (int i = 0; i < vertices.Length; i++)
        {
            Vector3 v1 = vertices[i];
            // Shoelace formula on X and Z: the modulo closes the polygon back to the first vertex
            // and Abs ignores winding. The square (0,0),(2,0),(2,2),(0,2) sums to 8, giving area
            // 4.
            Vector3 v2 = vertices[(i + 1) % vertices.Length];
            total += v1.x * v2.z - v1.z * v2.x;
        }
        return Mathf.Abs(total) / 2f;
    }

    public static float CalculateTriangleAreaXZ(Vector3 p1, Vector3 p2, Vector3 p3)
    {
        float total = (p1.x * (p2.z - p3.z) + p2.x * (p3.z - p1.z) + p3.x * (p1.z - p2.z));
        return Mathf.Abs(total) / 2f;
    }

    public static Vector3 RandomPointInTriangle(Vector3 A, Vector3 B, Vector3 C)
    {
        // Generate a random point within triangle ABC using the algorithm from http://mathworld.wolfram.com/TrianglePointPicking.html
        float r1 = Mathf.Sqrt(UnityEngine.Random.value);
        float r2 = UnityEngine.Random.value;
        // The three weights sum to 1; the square root on r1 keeps points evenly spread instead of
        // clustering near A.
        return ((1.0f - r1) * A + r1 * (1.0f - r2) * B + r1 * r2 * C);
    }

    public static LineRenderer createLine(Vector3 start, Vector3 end, float lineSize)
    {
        // Each call creates a new GameObject named "Line", held by no one but the caller, with two
        // points and the material from Map.Instance.
        GameObject the_line = new GameObject("Line");

        LineRenderer lineRenderer = the_line.AddComponent<LineRenderer>();
        lineRenderer.material = Map.Instance.lineMaterial;
        lineRenderer.SetWidth(lineSize, lineSize);
        lineRenderer.SetVertexCount(2);
        lineRenderer.SetPosition(0, start);
        lineRenderer.SetPosition(1, end);
        return lineRenderer;
    }

   
    public static Vector2 PointOnCircle(float radius, float angleInDegrees, Vector2 origin)
    {
        // Convert from degrees to radians via multiplication by PI/180        
        float x = (float)(radius * Math.Cos(angleInDegrees * Math.PI / 180F)) + origin.x;
        float y = (float)(radius * Math.Sin(angleInDegrees * Math.PI / 180F)) + origin.y;

        return new Vector2(x, y);
    }
    
    public static double getDistance(GeoPoint p1, GeoPoint p2)
    {
        // Identical points return early; for them rounding could push the cosine above 1, and Acos
        // would then return NaN.
        if(p1.Latitude == p2.Latitude && p1.Longitude == p2.Longitude)
        {
            return 0.0f;
        }
        const double radius = 6371; // km
        const double pi = 3.1415926538;
        double lat1 = Convert.ToDouble(p1.Latitude);

        double lon1 = Convert.ToDouble(p1.Longitude);
        double lat2 = Convert.ToDouble(p2.Latitude);
        double lon2 = Convert.ToDouble(p2.Longitude);

        double lat1rad = pi * lat1 / 180.0;
        double lon1rad = pi * lon1 / 180.0;
        double lat2rad = pi * lat2 / 180.0;
        double lon2rad = pi * lon2 / 180.0;

        // Cosine of the central angle, taken as the dot product of the two unit vectors;
        // multiplying by the radius in km and by 1000 gives metres.
        var x = Math.Cos(lat1rad) * Math.Cos(lat2rad) * Math.Cos(lon1rad) * Math.Cos(lon2rad)
                    + Math.Cos(lat1rad) * Math.Sin(lon1rad) * Math.Cos(lat2rad) * Math.Sin(lon2rad)
                    + Math.Sin(lat1rad) * Math.Sin(lat2rad);

        var rad = Math.Acos(x);

        var dist = radius * rad;

        return dist * 1000;
    }

    public static string convertStringToUTF8(string s)
    {
        Regex reg = new Regex(@"\\[uU]([0-9A-Fa-f]{4})");
        return reg.Replace(s, m => ((char)System.Int32.Parse(m.Value.Substring(2), System.Globalization.NumberStyles.HexNumber)).ToString());
    }

    public static bool isEmailValid(string email)
    {
        // An address starting with @ is rejected before the case-insensitive pattern runs.
        if(email.StartsWith("@"))
        {
            return false;
        }
        return REGEX_EMAIL.IsMatch(email);

    }

    /*should be a string, lower+upper case, numbers, _ and .*/
    public static bool isUsernameValid(string username)
    {
        Debug.Log("testing username "+username);
        // The pattern uses *, so an empty name passes, and the password check below behaves the
        // same way.
        Regex username_regex = new Regex(@"^[a-zA-Z0-9._]*$");
        return username_regex.IsMatch(username);
    }

    /*should be a string lower+upper case, numbers, _ and .*/
    public static bool isPasswordValid(string password)
    {
        Regex password_regex = new Regex(@"^[a-zA-Z._0-9]*$");
        return password_regex.IsMatch(password);
    }
   
    /*
    Remove all non-word characters from a string.
     */
    public static String cleanInput(String strIn)
    {
        try
        {
            // \w keeps letters, digits and underscore; a null input throws inside Replace, is
            // caught and gives an empty string.
            return Regex.Replace(strIn, @"[^\w]", string.Empty);
        }
        catch
        {
            Debug.LogWarning("error in cleaning up string " + strIn);
            return string.Empty;
        }
    }

    public static string listToString<T>(List<T> l)
    {
        string the_list = string.Empty;
        // Commas go only between items: [1,2,3] gives "1,2,3", and an empty list gives an empty
        // string.
        for (int i = 0; i < l.Count; ++i)
        {
            if (i < l.Count - 1)
            {
                the_list += l[i].ToString() + ",";
            }
            else
            {
                the_list += l[i].ToString();
            }
        }
        return the_list;
    }


    public static DateTime TimeFromUnixTimestamp(int unixTimestamp)
    {
        // Casting to long before multiplying keeps large timestamps from overflowing int; 86400
        // seconds adds one day to the epoch.
        long unixTimeStampInTicks = (long)unixTimestamp * TimeSpan.TicksPerSecond;
        DateTime dtDateTime = new DateTime(UNIX_YEAR_0.Ticks + unixTimeStampInTicks);
        return dtDateTime;
    }


    public static long UnixTimestampFromDateTime(DateTime date)
    {
        long unixTimestamp = date.Ticks - UNIX_YEAR_0.Ticks;
        unixTimestamp /= TimeSpan.TicksPerSecond;
        return unixTimestamp;
    }

    public static int[] splitScore(int score)
    {
        // For a positive score, Random.Range(0, score) yields 0 to score−1, so the kept part is
        // 1..score and the taken part is 0..score−1, and the two always sum to score. Example: 10
        // with a roll of 3 gives {7, 3}.
        int keptPoints = score - UnityEngine.Random.Range(0, score);
        int takePoints = score - keptPoints;
        return new int[2] { keptPoints, takePoints };
    }

    static float Ax, Bx, Cx, Ay, By, Cy, d, e, f, num, x1lo, x1hi, y1lo, y1hi;
	static Regex REGEX_EMAIL = new Regex(@"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|"
		+ @"([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)"
		+ @"@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$", RegexOptions.IgnoreCase);


    /// <summary>
    /// Built with no DateTimeKind, and both timestamp conversions work on raw ticks, so neither
    /// applies any time-zone offset.
    /// </summary>
    static readonly DateTime UNIX_YEAR_0 = new DateTime(1970, 1, 1); //start epoch date



} //End of class
