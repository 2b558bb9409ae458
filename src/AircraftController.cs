/*
 * Hooks a chosen aircraft model into the player's plane and handles its flight state, sound and
 * trail effect. init is called with the PlaneController. It snaps the main camera to the camera
 * pivot, copies this model's tuning values into the controller and marks the aircraft active.
 * startFlying and stopFlying toggle the active flag, the engine audio and the trail. While active,
 * trigger hits are forwarded to the controller, at most one between two Update calls. Pause and
 * resume events pause the audio and, if the aircraft is active with sound on, restart it.
 */
using UnityEngine;

public class AircraftController : MonoBehaviour
{
    // GameObject
    public GameObject cameraPivot;
    /// <summary>
    /// Per-model tuning values; init copies them one by one into same-purpose fields on the
    /// PlaneController, so changing them after init has no effect on the plane.
    /// </summary>
    public float     FORWARD_SPEED;	
    public float     STRAFE_SPEED;	
    public float     MAXIMUM_FORWARD_SPEED;	
    public float     MINIMUM_FORWARD_SPEED;	
    public float     ACCELERATION;	
    public float     MAX_ROTATION;  
    public float     ROTATION_SPEED;	
    public Vector3   CAMERA_OFFSET;
	public float 	 CAMERA_SPEEDBASED_OFFSET;
	public GameObject[] trailsPivots;
	public bool COIN_DOUBLER;
	
    // Shortcuts
    private PlaneController planeController; // Player s plane controller

	/// <summary>
	/// Gates collision forwarding and audio restart on resume; Start clears it, and both init and
	/// startFlying set it.
	/// </summary>
	public bool aircraftActive;
	public GameObject trailEffect;
    private void Start()
    {
		aircraftActive = false;
		
		// Handlers are attached once per instance in Start and stay attached for the object's
		// lifetime.
		EventsManager.OnPause  += onGamePause;
		EventsManager.OnResume += onGameResume;
	}

	private bool isColliding;
	
	private void Update()
	{
		// Clearing the flag every frame lets OnTriggerEnter forward only the first trigger it sees
		// until the next Update, so touching two colliders at once reports a single hit.
		isColliding = false;
	}

    private void OnTriggerEnter(Collider c){
		if (isColliding)
			return;
		
		isColliding = true;
		
		if (aircraftActive)
			planeController.onAircraftCollision(c);
    }
	
    /// <summary>
    /// Parenting the camera to the pivot, zeroing its local pose and then unparenting leaves it at
    /// the pivot's world position and rotation without making it follow the pivot afterwards.
    /// </summary>
    public void init(PlaneController pc){
		planeController = pc;
		
		// Attach camera to pivot
		MainController.Instance.mainCameraObject.transform.parent        = cameraPivot.transform;
		MainController.Instance.mainCameraObject.transform.localPosition = Vector3.zero;
		MainController.Instance.mainCameraObject.transform.localRotation = Quaternion.identity;
		MainController.Instance.mainCameraObject.transform.parent        = null;
		
        planeController.FORWARD_SPEED  	     = FORWARD_SPEED;
        planeController.STRAFE_SPEED  	     = STRAFE_SPEED;
        planeController.MAX_FORWARD_SPEED    = MAXIMUM_FORWARD_SPEED;
        planeController.MIN_FORWARD_SPEED    = MINIMUM_FORWARD_SPEED;
        planeController.MAX_ROTATION  	     = MAX_ROTATION;        
        planeController.STRAFE_SPEED  	     = STRAFE_SPEED; 
        planeController.TURN_SPEED	  	     = ROTATION_SPEED;        
        planeController.ACCELERATION  	     = ACCELERATION;

        planeController.CAMERA_OFFSET  	     = CAMERA_OFFSET;

        planeController.CAMERA_SPEEDBASED_OFFSET  	    = CAMERA_SPEEDBASED_OFFSET;
		planeController.COIN_DOUBLER	     = COIN_DOUBLER;

		aircraftActive = true;
    }

    public void startFlying(){
		aircraftActive = true;
		
		// Both sound switches must be on for playAudio to start the clip: the audio manager's
		// soundOn here and the "True" string tested inside playAudio.
		if (MainController.Instance.audioManager.soundOn && audio != null) 
			playAudio();
		
		if (trailEffect != null)
			trailEffect.SetActive(true);
    }
	
    public void stopFlying(){
		aircraftActive = false;
		
		if (MainController.Instance.audioManager.soundOn && audio != null)
			stopAudio();
		
		if (trailEffect != null)
			trailEffect.SetActive(false);
    }
	
	private void playAudio() {
        if(GameControl.control.SoundOn == "True")
            audio.Play();
    }
	
	private void stopAudio() {
		audio.Stop();
	}
	
	private void pauseAudio() {
		audio.Pause();
	}
	
	private void onGamePause()
	{
		// Pausing ignores the sound settings and the active flag, so any playing clip is paused
		// whenever the object is active in the hierarchy.
		if(gameObject.activeInHierarchy && audio != null)
			pauseAudio();
	}
	private void onGameResume()
	{
		
		if(gameObject.activeInHierarchy && aircraftActive && MainController.Instance.audioManager.soundOn && audio != null)
			playAudio();
	}
}
