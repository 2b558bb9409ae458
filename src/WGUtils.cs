using UnityEngine;

public class WGUtils
{
    /// <summary>
    /// Toggles for each edge that the horizontal ray from p crosses; an odd count means inside. An
    /// empty array throws.
    /// </summary>
    public static bool PolyContainsPoint(Vector2[] points, Vector2 p)
    {
        bool isInside = false;

        // Store the last point in the polygon
        Vector2 j = points[points.Length - 1];

        // Check every point to see if it is inside the polygon using the raycasting method
        foreach (Vector2 i in points)
        {
            // This calculation is run once in the loop to save cycles
            var topCalc = (p.y - i.y) * (j.x - i.x);
            var btmCalc = (p.x - i.x) * (j.y - i.y);

            if (p.y < j.y)
            {
                if (i.y <= p.y && topCalc > btmCalc)
                {
                    isInside = !isInside;
                }
            }
            else if (p.y < i.y && topCalc < btmCalc)
            {
                isInside = !isInside;
            }

            // Store the next point as the last point
            j = i;
        }

        // if i is outside the polygon by an even number everytime, then it will end up false.
        // A point that is outside one time would return true
        return isInside;
    }

    // (shoelace formula)
    public static float CalculatePolygonAreaXZ(Vector3[] vertices)
    {
        float area = 0.0f;

        for (int i = 0; i < vertices.Length; i++)
        {
            Vector3 currentVert = vertices[i];
            Vector3 nextVert = vertices[(i + 1) % vertices.Length];

            area += currentVert.x * nextVert.z - currentVert.z * nextVert.x;
        }

        // The absolute value makes either winding give the same result. Square
        // (0,0),(2,0),(2,2),(0,2) gives 4; an empty array gives 0.
        return Mathf.Abs(area / 2.0f);
    }

    public static float CalculateTriangleAreaXZ(Vector3 a, Vector3 b, Vector3 c)
    {
        // In XZ, the points (0,0),(2,0),(0,2) give 2.
        float area = (a.x * (b.z - c.z) + b.x * (c.z - a.z) + c.x * (a.z - b.z));
        return Mathf.Abs(area / 2.0f);
    }

    public static Vector3 RandomPointInTriangle(Vector3 a, Vector3 b, Vector3 c)
    {
        // The square root keeps samples uniform over the area instead of bunched near a. The three
        // weights always sum to 1.
        float r1 = Mathf.Sqrt(Random.value);
        float r2 = Random.value;

        return (1 - r1) * a + r1 * (1 - r2) * b + r2 * r1 * c;
    }

    // counter-clockwise, left-hand rule
    public static float sign(Vector3 p1, Vector3 p2, Vector3 p3)
    {
        return (p1.x - p3.x) * (p2.z - p3.z) - (p2.x - p3.x) * (p1.z - p3.z);
    }

    public static bool TriangleContainsPoint(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
    {
        bool b1, b2, b3;

        b1 = sign(p, a, b) < 0.0f;
        b2 = sign(p, b, c) < 0.0f;
        b3 = sign(p, c, a) < 0.0f;

        // All three signs agree for either winding.
        return ((b1 == b2) && (b2 == b3));
    }
}
