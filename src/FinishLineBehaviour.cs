/*
 * Bobs this object 0.35 units above and below its start height, about every 8.4 seconds.
 */
using UnityEngine;

public class FinishLineBehaviour : MonoBehaviour 
{
	private Vector3 defaultPos;

	void Start () 
	{
		defaultPos = transform.position;
	}
	
	void Update () 
	{
		transform.position = defaultPos + (Vector3.up * (Mathf.Sin(Time.time * 0.75f) * 0.35f));

	}
}
