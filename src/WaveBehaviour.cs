/*
 * Animates one wave: each time it is enabled, it draws a random speed, lifetime and size, then
 * rises and sinks along a half sine while sliding forward, and it deactivates itself once its
 * lifetime ends.
 */
using UnityEngine;

public class WaveBehaviour : MonoBehaviour 
{
    const float yMin = -1.5f;
    const float yMax = 0.1f;
	const float speedMin = 6.0f;
	const float speedMax = 12.0f;
    const float lifetimeMin = 4.0f;
    const float lifetimeMax = 6.0f;
    const float scaleMin = 0.5f;
    const float scaleMax = 1.0f;

    private bool isInitialized = false;

    private float speed;
    private float lifetime;
    private float startTime;
    private float endTime;
    private Vector3 initialScale;

    void Awake()
    {
        initialScale = transform.localScale;
    }

	void OnEnable() 
	{
        if (isInitialized) return;

        Initialize();
    }

    public void Initialize()
    {
        speed = Random.Range(speedMin, speedMax);
        lifetime = Random.Range(lifetimeMin, lifetimeMax);

        float scaleFactor = Random.Range(scaleMin, scaleMax);
        // Scale x/z multiplies the scale the wave was made with, so a pooled wave keeps its size on
        // reuse; y is fixed at 0.5.
        transform.localScale = new Vector3(initialScale.x * scaleFactor, 0.5f, initialScale.z * scaleFactor);

        startTime = Time.time;
        endTime = startTime + lifetime;
    }
	
	void Update () 
	{
        if (Time.time > endTime)
        {
            isInitialized = false;
            gameObject.SetActive(false);
            return;
        }

        float timeSinceStart = Time.time - startTime;
        float phase = (timeSinceStart / lifetime) * Mathf.PI;
        
        // Example: lifetime 5 s at 2.5 s gives phase π/2 and y = 0.1; at 0 s and 5 s, y is -1.5.
        float yPos = yMin + Mathf.Sin(phase) * (yMax - yMin);
        
        // Moves along world forward, not along the wave's own facing.
        Vector3 forwardPos = transform.position + (Vector3.forward * speed * Time.deltaTime);

        transform.position = new Vector3(forwardPos.x, yPos, forwardPos.z);
	}
}
