using UnityEngine;

/// <summary>
/// Empty component; it adds no behaviour beyond being attachable to a GameObject.
/// </summary>
public class MapFeaturedController : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}

}
