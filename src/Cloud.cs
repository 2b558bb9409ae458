/*
 * Attached to cloud objects; its per-frame update does nothing.
 */
using UnityEngine;

public class Cloud : MonoBehaviour 
{
	void Update () 
	{
	}
}
