/*
 * A batch tool for placing cities on the map. When groundCities is set, Execute takes every active
 * City under this object, lifts it to y=20 and raycasts straight down against layer 12. It then
 * drops the city offsetY above the hit. Depending on the flags it also reparents the city to the
 * continent it hit, spawns an island under cities whose hit lies below 0.05, and gives the city a
 * random yaw. New islands go either under their city or under an "_Islands" container that Execute
 * creates. With groundCities off, the loop only logs the cities it finds.
 */
using UnityEngine;

public class ManipulateAllCities : MonoBehaviour {

	/// <summary>
	/// The vertical gap between the ground hit and the city. An island is placed this far below its
	/// city.
	/// </summary>
	private const float offsetY = 0.8f;
	public GameObject islandPrefab;
	public bool generateIslands;
	public bool parentIslandsToCities;
	public bool parentCitiesToContinents;
	public bool rotateCities;
	public bool groundCities;

	private GameObject islands;

	public void Execute()
	{
		// The mask limits raycasts to colliders on layer 12.
		int continentsLayerMask = 1<<12;
		if(generateIslands && !parentIslandsToCities)
		{
			// The container is created only when islands are not parented to cities, which is the
			// one case where InstantiateIsland uses it. A GameObject named "CitiesGrounded" must
			// exist, or reading .transform from the null Find result throws.
			islands = new GameObject();
			islands.name = "_Islands";
			islands.transform.parent = GameObject.Find("CitiesGrounded").transform;
		}

		// Includes this object itself and, by default, skips inactive children.
		City[] allCities = GetComponentsInChildren<City>();

		Debug.Log("Cities found: "+allCities.Length);

		foreach(City child in allCities)
        {
			Transform t = child.transform;
                if(t.gameObject.GetComponent<City>()!=null)
                {
					Debug.Log("Processing City "+t.name);

					if(groundCities)
					{
						// 0- clear the altitude
						float cityTempY = 20;
						// Every city restarts from the same height, so its old altitude cannot
						// hide the ground. A ray of length 21 from y=20 reaches ground down to
						// y=-1.
						t.position = new Vector3(t.position.x, cityTempY, t.position.z);
						
						// 1- find the height of the continents
						// The map is at a wrong altitude and rotation. Easier to get this done with raycasting.

						// 2- cast a ray to check real height. 
						Vector3 raycastStart = t.position;
						Vector3 raycastDir = -Vector3.up;
						
						float raycastMaxDist = cityTempY+1;
						// The green debug line stays in the Scene view for the rest of the
						// session.
						Debug.DrawLine(raycastStart, raycastStart+raycastDir * raycastMaxDist, Color.green, Mathf.Infinity);
						
						RaycastHit hit;
						// 4096 == layer 12
						if (Physics.Raycast(raycastStart, raycastDir, out hit, raycastMaxDist, continentsLayerMask))
					    {
							// For a hit at y=0.3 the city ends up at y=1.1.
							t.position = hit.point + new Vector3(0,offsetY,0);

							if(parentCitiesToContinents)
							{
								Debug.Log ("Parenting City " + t.name + " to continent: " + hit.transform.name + " at height " + hit.point.y, hit.transform);
								// worldPositionStays=true keeps the city where it was just placed.
								t.SetParent (hit.transform, true);
							}

							// islands are isolated when ground height is < 0.05f
							if(generateIslands)
							{
								// The island is spawned before the city moves, so it sits at the
								// hit point. For a hit at y=0.02, the island lands at 0.02 and the
								// city is then set to 0.8.
								if(hit.point.y < 0.05f)
								{
	                                Debug.Log("Generating Island for City "+t.name);

									InstantiateIsland(t);

									t.position = new Vector3(t.position.x, offsetY, t.position.z);
									
									// Shrinks the city to 60–70% in x and z only. The value is
									// local, so a continent parent's scale still applies.
									float cityScaleFactor = Random.Range (0.6f, 0.7f);
									t.localScale = new Vector3 (cityScaleFactor, 1, cityScaleFactor);
								}
							}

							if(rotateCities)
							{
								// Random yaw only. Any existing pitch and roll are replaced with
								// 0.
								t.eulerAngles = new Vector3(0, Random.Range(0f,360f), 0);
							}
						}

						else
						{
							Debug.Log ("<color=red>Error: No collision found for City " + t.name + "</color>", t);
							continue;
						}
						
					}
                }
		}
	}

	void Start () 
	{
	}

	/// <summary>
	/// Spawns an island with a random yaw and a random 1.5–1.8 local x/z scale. Assigning
	/// transform.parent keeps the world position. When the island is a child of its city, the city
	/// scaling applied afterwards also shrinks it, so a 1.6 island under a 0.65 city measures about
	/// 1.04 in world size.
	/// </summary>
	private GameObject InstantiateIsland(Transform t)
	{
        GameObject islandObject = Instantiate(islandPrefab) as GameObject;
		
		islandObject.transform.position = t.position - Vector3.up*(offsetY);
		islandObject.transform.eulerAngles = new Vector3(0,Random.Range(0f,360f),0);

		if(parentIslandsToCities)
		{
			// First set is City but then reparenting shows wrong rotation in editor! Probably trying to preserve islandObject World Position.
			islandObject.transform.parent = t;
		}
		else
		{
			islandObject.transform.parent = islands.transform;
		}

		float islandScale = Random.Range (1.5f, 1.8f);
		islandObject.transform.localScale = new Vector3 (islandScale, 1, islandScale);
		
		return islandObject;
	}

	private GameObject CreateIsland(Transform t, Vector3 pos)
	{
		
		if(t == null)
		{
			return null;
		}
		
        
		
		
		return null;
	}
}
