/*
 * Moves ships in circles: each ship registers in a static list when it starts, picks a random
 * turning direction and speed, then disables itself until SetActive enables every registered ship.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipBehaviour : MonoBehaviour 
{
    /// <summary>
    /// The list is static; a ship leaves it when it is destroyed.
    /// </summary>
    private static List<ShipBehaviour> instances = new List<ShipBehaviour>();
    public static void SetActive(bool active)
    {
        foreach (ShipBehaviour script in instances)
        {
            script.enabled = active;
        }
    }

	private bool clockwise = false;
	
	private float turnSpeed = 10.0f;
	private float moveSpeed = 3.0f;
	
	void Start() 
	{
        instances.Add(this);
        if (Random.value > 0.5f) clockwise = true;

        float speedMultiplier = Random.Range(0.5f, 2.0f);
        turnSpeed *= speedMultiplier;
        // Turn and move speeds share one multiplier, so the radius stays about 3 / (10° in
        // radians) ≈ 17.2 units; only the lap time changes.
        moveSpeed *= speedMultiplier;
        
        if (clockwise)
        {
            turnSpeed = -Mathf.Abs(turnSpeed);

            // Flip model so we don't drive backwards
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -transform.localPosition.z);
        }

        enabled = false;
	}
	
	void OnDestroy()
	{
		instances.Remove(this);
	}

	void Update() 
	{
		transform.eulerAngles += (Vector3.up * turnSpeed * Time.deltaTime);
		transform.position += transform.right * moveSpeed * Time.deltaTime;
	}
}
