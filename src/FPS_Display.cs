/*
 * Shows a frames-per-second label while active, recomputed four times a second.
 */
using UnityEngine;

public class FPS_Display : MonoBehaviour 
{
    public bool active;
    public GUIStyle style;
    
    private int frameCount = 0;
    private float dt = 0.0f;
    private float fps = 0.0f;
    
    private float updateRate = 4.0f; // 4 updates per sec.
    

    void Update()
    {
        if (!active) return;
        
        frameCount++;
        dt += Time.deltaTime;

        if (dt > 1.0f / updateRate)
        {
            // Example: 16 frames over 0.26 s gives about 61.5; subtracting 0.25 carries the 0.01 s
            // overshoot forward.
            fps = frameCount / dt;
            frameCount = 0;
            dt -= 1.0f / updateRate;
        }
    }
    
    void OnGUI()
    {
        if (!active) return;
        
        GUI.Label(new Rect(0.1f, 0.1f, 50, 50), "FPS: " + Mathf.RoundToInt(fps), style);
    }
}
