/*
 * Spins the object about its local X axis at rotateSpeed degrees per second.
 */
using UnityEngine;

public class RotateAroundX : MonoBehaviour {
	public float rotateSpeed;

	void Update() {
		transform.Rotate(Vector3.right * Time.deltaTime * rotateSpeed);
	}
}
