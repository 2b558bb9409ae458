using UnityEngine;
using System.Collections.Generic;

public class ObjectPooler : MonoBehaviour {

	// Static reference for easy access from other classes
	public static ObjectPooler current;
	// An object to instantiate and store for later use
	public GameObject pooledObject;
	// How many of this object to instantiate
	public int pooledAmount = 10;
	// A list to hold the pooled objects
	public List<GameObject> pooledObjects;
	// Whether or not we expand the pool beyond the original size
	public bool willGrow = true;
	private bool initialized;

	/// <summary>
	/// Creates a pool object under a shared "ObjectPools" root, which is created if absent, and
	/// fills the pool at once. Returns null if there is no prefab to pool.
	/// </summary>
	public static ObjectPooler NewPool(GameObject pooledObject, int pooledAmount, bool willGrow){
		GameObject poolsRoot = GameObject.Find("ObjectPools");
		if (!poolsRoot) {
			poolsRoot = new GameObject("ObjectPools");
		}
		// Return nothing if we have nothing to pool
		if (pooledObject == null) {
			return null;
		}

		GameObject o = new GameObject();
		o.name = "Pool_"+pooledObject.name;
		ObjectPooler newPool = o.AddComponent<ObjectPooler>();
		newPool.pooledObject = pooledObject;
		newPool.pooledAmount = pooledAmount;
		newPool.willGrow = willGrow;
		newPool.transform.parent = poolsRoot.transform;
		// Initialized here so that Start does not fill the pool a second time.
		newPool.Initialize();
		// return it
		return newPool;
	}

	// Initialize game objects in bulk rather than one by one
	public void Initialize(){
		pooledObjects = new List<GameObject>();
		for(int i=0;i < pooledAmount;i++)
		{
			AddObject();
		}
		initialized = true;	
	}

	GameObject AddObject() {
		GameObject newObject = (GameObject) Instantiate(pooledObject);
		newObject.transform.parent = this.transform;
		// Inactive means free. getPoolObject hands out any inactive object.
		newObject.SetActive(false);
		pooledObjects.Add(newObject);
		return newObject;
	}

	void Awake() {
		// The most recently woken pool becomes the static current.
		current = this;	
	}
	
	// Lazy initialize if we haven't already
	void Start () {
		if (!initialized) {
			Initialize();	
		}
	}
	
	// Returns a pooled object not currently being used in game
	// Grow object pool if there's none left (if willGrow is true)
	public GameObject getPoolObject() {
		// The caller must activate the returned object, otherwise the same object is returned
		// again.
		for (int i=0;i < pooledObjects.Count; i++) {
			if (!pooledObjects[i].activeSelf) {
				return pooledObjects[i];
			}
		}
		// Expand object pool if no deactivated objects in pool
		if(willGrow){
			return AddObject();
		}
		// Null is returned when every object is active and the pool may not grow.
		return null;
	}	

	// Deactivates all pooled objects
	public void deactivatePoolObjects() {
		for (int i = 0; i < pooledObjects.Count; i++) {
			pooledObjects[i].SetActive(false);
		}
	}	
}
