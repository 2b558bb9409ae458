/*
 * Activates each non-null GameObject listed in enableOnAwake during Awake, skipping null entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivateObjects : MonoBehaviour 
{
	public List<GameObject> enableOnAwake = new List<GameObject>(); 

	void Awake() 
	{
		foreach(GameObject go in enableOnAwake)
		{
			if(go != null)
			{
				go.SetActive(true);
			}
		}
	}
}
