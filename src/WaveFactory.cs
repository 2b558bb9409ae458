/*
 * Spawns pooled waves ahead of the plane along a trip's path. The class is static and has no frame
 * loop of its own, so Update must be called every frame after Initialize; Stop halts spawning
 * until Initialize runs again. All waves share one random wind heading, chosen on each Initialize.
 */
using UnityEngine;

public static class WaveFactory 
{
    const float minPathDistance = 250.0f;
    const float maxPathDistance = 500.0f;
    const float randomOffset = 50.0f;

    const float timeStep = 0.1f;
    /// <summary>
    /// Checked every 0.1 s, a 3.5% chance gives about 0.35 waves per second on average.
    /// </summary>
    const float probability = 0.035f;

    private static bool isInitialized = false;

    private static GameObject prefab;

    private static Trip trip;
	private static PlaneController plane;

    private static float windDirection;

    private static float timer = 0.0f;

	private static ObjectPooler pooler;

    public static void Initialize(Trip inTrip, PlaneController inPlane)
    {
        if (prefab == null)
        {
	        prefab = Resources.Load("LoadablePrefabs/Wave") as GameObject;
            // The prefab and pool are created only once, however often Initialize runs.
            pooler = ObjectPooler.NewPool(prefab, 5, false);
        }

        trip = inTrip;
        plane = inPlane;

        windDirection = Random.Range(0.0f, 360.0f);
        isInitialized = true;
    }

    public static void Stop()
    {
        isInitialized = false;
    }

    public static void Update()
    {
        if (!isInitialized) return;

        timer += Time.deltaTime;

        if (timer < timeStep) return;

        timer = 0.0f;
        
        if (Random.value > probability) return;

		SpawnWave();
    }

	private static void SpawnWave()
	{
		// calculate 3d position
        float pathPosition = plane.distanceTraveled + Random.Range(minPathDistance, maxPathDistance);
		// Example: 100 traveled plus 300 ahead on a path 2000 long samples the point 0.2 of the
		// way along.
		Vector3 wavePos = trip.TripMotionPath.PointOnNormalizedPath(pathPosition / trip.TripMotionPath.length);

		// far from center
        Vector3 offset = new Vector3(Random.Range(0.0f, 1.0f), 0.0f, Random.Range(0.0f, 1.0f)).normalized;
		// The direction lies in the +x/+z quadrant; a scale from -50 to 50 moves the wave up to 50
		// units either way along it.
		offset *= Random.Range(-randomOffset, randomOffset);

		wavePos = new Vector3(wavePos.x, -1.5f, wavePos.z) + offset;

		//instantiate
		GameObject wave = pooler.getPoolObject();
		// No wave is spawned when the pool has none to give.
		if (wave == null)
			return;

		wave.transform.eulerAngles = new Vector3(0,windDirection,0);
		wave.transform.position = wavePos;
		wave.SetActive(true);

        // Draws a green line for 5 seconds, shown only in the editor.
        Debug.DrawLine(wavePos, wavePos + Vector3.up * randomOffset, Color.green, 5.0f);
	}
}
