/*
 * Spins the object about its local Y axis, 10 degrees per second by default.
 */
using UnityEngine;

public class RotateYAnimation : MonoBehaviour {
	
	public float rotateSpeed = 10f;
	
	void Update() {
		transform.Rotate(Vector3.up * Time.deltaTime * rotateSpeed);
	}
	
}
