/*
 * Scatters pooled cloud objects along a trip's flight path and shows them through a separate
 * camera. Initialize must run first: it stores the placement settings, creates the pool once,
 * finds and enables the camera, then spreads clouds evenly from the start to the end of the path.
 * Each cloud sits at a random distance beside and above its path point, with a random yaw and
 * size. Reset asks the pool to deactivate its objects and turns the camera off; DestroyMe does the
 * same and then removes this component.
 */
using UnityEngine;
using System.Collections.Generic;


public class CloudFactory : MonoBehaviour 
{
    /// <summary>
    /// Caps the cloud count, however long the path or high the density.
    /// </summary>
    private const int maxNumClouds = 25;
    
    private GameObject cloudPrefab;

    private Camera cloudCamera;
    private Trip trip;

    private List<GameObject> clouds = new List<GameObject>();
    
    private float minDistance;
    private float maxDistance;
    private float minScale;
    private float maxScale;
    private float density;
    private float minHeight;

    private ObjectPooler cloudPooler;

    public void Initialize(Trip trip, float minDistance, float maxDistance, float minScale, float maxScale, float density, float minHeight)
    {
        cloudPrefab = Resources.Load("LoadablePrefabs/Cloud") as GameObject;
        // The pool is created only on the first call; later calls reuse it.
        if(cloudPooler == null) cloudPooler = ObjectPooler.NewPool(cloudPrefab, 15, true);

        this.minDistance = minDistance;
        this.maxDistance = maxDistance;
        this.minScale = minScale;
        this.maxScale = maxScale;
        this.density = density;
        this.minHeight = minHeight;

        this.trip = trip;


        if (cloudCamera == null)
        {
            // The camera is looked up by name once and cached for later Initialize and Reset
            // calls.
            cloudCamera = GameObject.Find("CloudCamera").GetComponent<Camera>();
        }

        cloudCamera.enabled = true;
        
        GenerateClouds();
    }

    public void DestroyMe()
    {
        Reset();
        // Destroys only this component, not its GameObject.
        Object.Destroy(this);
    }

    public void Reset()
    {
        cloudPooler.deactivatePoolObjects(); 
        cloudCamera.enabled = false;
    }

    private void GenerateClouds()
    {
        //Clouds will spawn all along the trip, following the flying path

		int numClouds = Mathf.Min(Mathf.RoundToInt((trip.TripMotionPath.length * density)), maxNumClouds);
        // Example: path length 200 and density 0.1 give 20 clouds spaced 1/19 apart, so the first
        // sits at 0 and the last at 1 on the normalized path; length 1000 would give 100, capped
        // to 25.
        float percentageDelta = 1 / ((float) numClouds - 1);

        float percentage = 0;

        for (int i = 0; i < numClouds; i++)
        {
            SpawnCloud(percentage);

            percentage += percentageDelta;
        }

    }

    private void SpawnCloud(float tripPercentage)
    {
        GameObject newCloud = cloudPooler.getPoolObject();
        newCloud.SetActive(true);

        Vector3 tripPoint = trip.TripMotionPath.PointOnNormalizedPath(tripPercentage);
        Vector3 tripNormal = trip.TripMotionPath.NormalOnNormalizedPath(tripPercentage);
        
        // Crossing the path normal with world up gives a horizontal axis perpendicular to the
        // normal, used for the sideways offset.
        Vector3 cloudPathDirection = Vector3.Cross(tripNormal, Vector3.up);
        
        float direction = Random.Range(0.15f, 1.0f);
        if (Random.value < 0.5f) {
            direction *= -1;
        }

        // The sideways part is 0.15 to 1 with a random sign and the upward part 0.1 to 0.5;
        // normalizing turns sideways 0.3 and up 0.4 into (0.6, 0.8).
        Vector2 randomPos = new Vector2(direction, 0.5f - Random.value * 0.4f).normalized;

        float randomDistance = Random.Range(this.minDistance, this.maxDistance);
        // A distance of 50 turns (0.6, 0.8) into 30 units sideways and 40 up from the path point.
        Vector2 posVector = randomPos * randomDistance;

        Vector3 cloudPoint = tripPoint + cloudPathDirection * posVector.x + Vector3.up * posVector.y;

        // Only the height is clamped; the sideways position is kept.
        if (cloudPoint.y < minHeight)
        {
            cloudPoint = new Vector3(cloudPoint.x, minHeight, cloudPoint.z);
        }


        newCloud.transform.position = cloudPoint;
        newCloud.transform.eulerAngles = new Vector3(0, Random.Range(0f, 360f), 0);
        
        // Scale multiplies the prefab's scale, so a reused pooled cloud stays within min and max scale.
        newCloud.transform.localScale = (cloudPrefab.transform.localScale * Random.Range(minScale, maxScale));

        clouds.Add (newCloud);
    }

}
