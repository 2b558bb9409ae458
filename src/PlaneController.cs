/*
 * Moves the player's aircraft along a trip path or, in exploration mode, freely over a world whose
 * sections wrap sideways, and then plays a landing sequence. setTrip places the container and
 * beacon at the path start and starts the flyAirplane coroutine. That coroutine waits for the
 * world to load, then each unpaused frame advances distanceTraveled from FORWARD_SPEED, which
 * responds to the PitchInput and RollInput that Move stores after clamping. On a path the beacon
 * is put at the matching normalized point and the container follows it with a sideways strafe; in
 * exploration mode the beacon is pushed forward, checkTeleport handles the poles and
 * checkSlidingWindow shifts world sections. The camera is placed every frame from CAMERA_OFFSET,
 * and stopFlying halts the coroutine and restores sections, ocean, bounds and fog.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// This transform is the container that follows the path, while the visible model is a child object
/// swapped in by switchAircraft; self points at the instance that ran Start last.
/// </summary>
public class PlaneController : MonoBehaviour {

	/// <summary>
	/// Only FASTROLL is ever requested and animated by the code here.
	/// </summary>
	public enum TRICK { 
		NONE, 
		FASTROLL, 
		SLOWROLL
	};
	
	/// <summary>
	/// One running trick: value climbs from zero toward maxValue degrees, and the trick ends once
	/// it reaches maxValue.
	/// </summary>
	public class Trick {
		public TRICK trick;
		public float startTime;
		public float value;
		public float maxValue;
		
		public Trick(TRICK trick, float maxValue) {
			this.trick = trick;
			this.startTime = Time.time;
			this.maxValue = maxValue;
		}
	}
	
	/// <summary>
	/// Null while no trick runs; PerformTrick refuses a new trick until rotateAirplane clears this,
	/// and the camera slows its rotation follow while a FASTROLL is set.
	/// </summary>
	private Trick activeTrick;
	public static PlaneController self;
	
    [SerializeField] private float maxEnginePower = 40f;    
    [SerializeField] private float lift = 0.002f;           
    [SerializeField] private float zeroLiftSpeed = 300;     
    [SerializeField] private float rollEffect = 1f;         
    [SerializeField] private float pitchEffect = 1f;       
    [SerializeField] private float yawEffect = 0.2f;
   
   
    [SerializeField] private float bankedTurnEffect = 0.5f; 
    [SerializeField] private float aerodynamicEffect = 0.02f;
    [SerializeField] private float autoTurnPitch = 0.5f;
    [SerializeField] private float autoRollLevel = 0.2f;    
    [SerializeField] private float autoPitchLevel = 0.2f;   
    [SerializeField] private float airBrakesEffect = 3f;
    [SerializeField] private float throttleChangeSpeed = 0.3f;  
    [SerializeField] private float dragIncreaseFactor = 0.001f; 

	/// <summary>
	/// True only from the end of world loading in flyAirplane until the landing sequence starts.
	/// </summary>
	public bool isFlying = false;
	
	private float originalDrag;             
    private float originalAngularDrag;      
    private float aeroFactor;
    
    public float Altitude { get; private set; } 

    public float Throttle { get; private set; }
   
   
   
    public bool AirBrakes { get; private set; }
  
   
   
    public float ForwardSpeed { get; private set; }
   
   
    public float EnginePower { get; private set; }
   
   
    public float MaxEnginePower { get { return maxEnginePower; } }
    
    public float RollAngle { get; private set; }
   
    public float PitchAngle { get; private set; }
   
    /// <summary>
    /// Range -1 to 1 via ClampInputs; in flight a magnitude above 0.2 banks the model and any value
    /// shifts the strafe offset.
    /// </summary>
    public float RollInput { get; private set; }
   
   
    /// <summary>
    /// Range -1 to 1; in flyAirplane values above 0.1 decelerate and values below -0.1 accelerate.
    /// </summary>
    public float PitchInput { get; private set; }
   
   
    public float YawInput { get; private set; }
   
   
    public float ThrottleInput { get; private set; }  
	/// <summary>
	/// Sideways offset rate per unit of RollInput; the offset is kept within plus or minus
	/// MAX_STRAFE_DISTANCE.
	/// </summary>
	public float STRAFE_SPEED;
	/// <summary>
	/// Units per second added to distanceTraveled; accelerate and decelerate keep it between
	/// MIN_FORWARD_SPEED and MAX_FORWARD_SPEED.
	/// </summary>
	public float FORWARD_SPEED;
	public float MIN_FORWARD_SPEED;
	public float MAX_FORWARD_SPEED;
	public float ACCELERATION;
	public float TIME_TRAVEL;
	public float TURN_SPEED;
	/// <summary>
	/// Height added above the destination city in setTrip.
	/// </summary>
	public float PLANE_MAX_HEIGHT;
	public float MAX_STRAFE_DISTANCE;
	
	
	private float MIN_TIME_TRAVEL;
	private float MAX_TIME_TRAVEL;
	public float MAX_ROTATION;
	public Vector3 CAMERA_OFFSET;
	public float CAMERA_SPEEDBASED_OFFSET;
	private Vector3 camPivotDefaultPosition = new Vector3(0, 5, -18);
	public bool COIN_DOUBLER = false;
	public GameObject tripBeacon;
	public GameObject speedLineEmitter;

	private iTween tripBeaconTween;
	public GameObject[] trailsObjects;
	public GameObject aircraftObject;
	public GameObject airplane; 
	public GameObject balloon;
	public GameObject solarPlane; 
	public GameObject biplane;
	public GameObject helicopter; 
	private AircraftController aircraftController; 
	private bool immobilized = false;
	public GameObject cameraRig;
	private Transform mainCamera;
	private Vector2 intersection = Vector2.zero;
	
	/// <summary>
	/// nextPos is the container's target each frame, strafeAmount its sideways offset from the
	/// beacon, and offsetY the model's bob height.
	/// </summary>
	private Vector3 nextPos = Vector3.zero;
	private float strafeAmount = 0f;
	private float distance = 0f;
	private Vector3 pathVector = Vector3.zero;
	private Vector3 perpVector = Vector3.zero;
	private Vector2 path = Vector2.zero;
	private Vector2 perp = Vector2.zero;
	private Vector2 startPoint = Vector2.zero;
	private Vector2 endPoint = Vector2.zero;
	private Vector2 plane = Vector2.zero;
	private Vector2 planeToPath = Vector2.zero;
	private Vector2 distanceVector = Vector2.zero;
	private float offsetY = 0f;
	private Trip currentTrip;
	/// <summary>
	/// Measured by iTween.PathLength; distanceTraveled uses the same units, so distanceTraveled /
	/// tripLength is the normalized point on the path.
	/// </summary>
	private float tripLength;
	public float distanceTraveled;
	private Vector3 nextBeaconPos;
	private float aircraftRotation = 0f;
	private float bankedTurnAmount;
	/// <summary>
	/// Path distance left for the landing sequence; e.g. on a 1000-unit path the flight loop ends
	/// at 950.
	/// </summary>
	private float landingSequenceDistanceOffset = 50f;
	private Vector3 cityAirportLandingPos = Vector3.zero;
	public Vector3 CityDestinationPos { get; private set; }		// The position of the city where the plane must go (mostly a city public proprty)
	public string CityDestinationName { get; private set; }
	
	public Vector3 CityDeparturePos { get; private set; }
	public string CityDepartureName { get; private set; }
	
	private Vector3 oldPosition = Vector3.zero;
	public GameObject worldmapAirportPrefab;
	private CloudFactory cf;
	
	/// <summary>
	/// Ground-plane position in exploration mode, converted to a geo point and compared with the
	/// section bounds.
	/// </summary>
	private float worldPosX = 0f;
	private float worldPosZ = 0f;
	
	/// <summary>
	/// Every section's position captured when exploration starts, so stopFlying can put each one
	/// back.
	/// </summary>
	public Dictionary<GameObject, Vector3> worldSectionsDictionary = new Dictionary<GameObject, Vector3>();
	public List<GameObject> worldSections;
	/// <summary>
	/// Working copy that checkSlidingWindow rotates; index 0 is the lowest-x section and the last
	/// index the highest.
	/// </summary>
	public List<GameObject> worldSectionsList;
	/// <summary>
	/// Current x bounds of the section strip; both move by one section width per slide, and their
	/// difference stays worldWidth (4728 with these values).
	/// </summary>
	private float worldMinXDistance = -2364;
	private float worldMaxXDistance = 2364;
	/// <summary>
	/// Previous and current geo points, passed in that order to setCompass.
	/// </summary>
	private GeoPoint previousGeoPosition;
	private GeoPoint geoPosition;
	private int worldSectionsNumber;
	public float worldWidth;
	private float worldSectionWidth;
	public GameObject fogEffect;
	private bool backFromPause = false;
	private bool resetTeleport = false;
	/// <summary>
	/// Found on the first slide; its starting position is what stopFlying restores.
	/// </summary>
	private Transform ocean;
	private Vector3 oceanOriginalPosition;

	// Use this for initialization
	void Start () {
		// Other code reaches this controller through self.
		self = this;
		// Speed lines stay hidden until flyAirplane starts flying.
		speedLineEmitter.SetActive(false);
		
		nextPos = Vector3.zero;
		strafeAmount = 0f;
		distance = 0f;
		pathVector = Vector3.zero;
		perpVector = Vector3.zero;
		path = Vector2.zero;
		perp = Vector2.zero;
		startPoint = Vector2.zero;
		endPoint = Vector2.zero;
		plane = Vector2.zero;
		planeToPath = Vector2.zero;
		distanceVector = Vector2.zero;
		
		aircraftRotation = 0f;
		// Starts at 0,0, so the first exploration frame has a previous geo point for the compass.
		geoPosition = new GeoPoint(0,0);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	
	/// <summary>
	/// Hands a touched collider to MainController by tag or name; the checks run in order and the
	/// first match wins.
	/// </summary>
	public void onAircraftCollision(Collider c) {
		if (c.gameObject.tag == "coin") {
			MainController.Instance.onCoinCollected(c.gameObject);
		} else if (c.gameObject.name == "FinishLine") {
			MainController.Instance.onFinishLineReached();
		} else if (c.gameObject.tag == "Destination") {
			MainController.Instance.onCityGoalCollision();
			
		} 
	}
	
	/// <summary>
	/// Stores the clamped roll and pitch that the flight coroutine reads on its next frame; nothing
	/// moves here directly.
	/// </summary>
	public void Move(float rollInput, float pitchInput, float yawInput = 0, float throttleInput = 0, bool airBrakes = false)
    {
        ClampInputs(rollInput, pitchInput);
    }
	
	/// <summary>
	/// Runs once per frame while PitchInput is below -0.1; e.g. ACCELERATION 10 at 60 fps adds
	/// about 0.17 per frame until the clamp stops it at MAX_FORWARD_SPEED.
	/// </summary>
	public void accelerate() {
		FORWARD_SPEED += (ACCELERATION) * Time.deltaTime;
		FORWARD_SPEED = Mathf.Clamp(FORWARD_SPEED, MIN_FORWARD_SPEED, MAX_FORWARD_SPEED);
	}

	/// <summary>
	/// Twice the acceleration rate, so slowing down takes half as long as speeding up over the same
	/// range.
	/// </summary>
	public void decelerate() {
		FORWARD_SPEED -= (ACCELERATION * 2) * Time.deltaTime;
		FORWARD_SPEED = Mathf.Clamp(FORWARD_SPEED, MIN_FORWARD_SPEED, MAX_FORWARD_SPEED);
	}
	
	/// <summary>
	/// The balloon never rolls; any other aircraft gets a full fast roll unless a trick is already
	/// running.
	/// </summary>
	public void OnSpecialCoinCollected() {
		if (aircraftObject != balloon) {
			PerformTrick(TRICK.FASTROLL);
		}
	}
	
	/// <summary>
	/// A request made while a trick runs is dropped, not queued; each new trick aims at 360
	/// degrees.
	/// </summary>
	private void PerformTrick(TRICK trick) {
		if (activeTrick != null) {
			return;
		}
		activeTrick = new Trick(trick, 360);
	}
	
	/// <summary>
	/// Extra camera distance that grows linearly with speed; e.g. MIN 20, MAX 60 and speed 40 give
	/// 0.5, so half of CAMERA_SPEEDBASED_OFFSET, clamped to 0..1 of it.
	/// </summary>
	private float GetSpeedBasedCameraOffset() {
		float relativeSpeed = (FORWARD_SPEED - MIN_FORWARD_SPEED) / (MAX_FORWARD_SPEED - MIN_FORWARD_SPEED);
		return CAMERA_SPEEDBASED_OFFSET * Mathf.Clamp(relativeSpeed, 0f, 1f);
	}
	
	private void rotateAirplane() {
		
		float planeRollAddValue = 0;
		if (activeTrick != null) {
			if (activeTrick.trick == TRICK.FASTROLL) {
				// 720 degrees per second, so a 360-degree roll lasts half a second.
				activeTrick.value += 720f * Time.deltaTime;
				activeTrick.value = Mathf.Min(activeTrick.maxValue, activeTrick.value);
				planeRollAddValue = activeTrick.value;
				// The trick ends on the frame it reaches 360, which as a rotation matches no roll,
				// so the model does not jump.
				if (activeTrick.value == activeTrick.maxValue) {
					activeTrick = null;
				}
			}
		}
		
		// Dead zone: inputs with magnitude 0.2 or less do not bank the model.
		if (Mathf.Abs(RollInput) > 0.2f) {
			aircraftRotation += TURN_SPEED * (RollInput) * Time.deltaTime;	
		}
		
		// Dampening
		aircraftRotation -= aircraftRotation * 1.0f * Time.deltaTime;
		
		aircraftRotation = Mathf.Clamp(aircraftRotation, -MAX_ROTATION, MAX_ROTATION);
		// Bank and trick roll act only on the model's local z axis; the container's heading stays
		// with the path.
		aircraftObject.transform.localRotation = Quaternion.Euler(0, 0, (-aircraftRotation + planeRollAddValue));
					
	}
	
	/// <summary>
	/// Slow bob for the balloon (period about 4.2 s) and a fast small vibration for the biplane;
	/// for any other aircraft offsetY keeps its last value.
	/// </summary>
	private void UpdateOffsetY() {
		if (aircraftObject == balloon) {
			offsetY = Mathf.Sin(Time.time * 1.5f) * 0.055f;
		} 
		
		if (aircraftObject == biplane) {
			offsetY = Mathf.Sin(Time.time * 17f) * 0.003f + Mathf.Sin(Time.time * 43f) * 0.002f;
		}
	}
	
	/// <summary>
	/// Outside exploration mode, records the trip's cities, measures the path and puts the beacon
	/// and container at its start, facing the second path point; in every mode it then moves the
	/// camera rig and starts flying.
	/// </summary>
	public void setTrip(Trip trip)  {

		if (!StateController.explorationFlightMode) {
			CityDestinationPos = trip.CityEndWorldPos + (Vector3.up * PLANE_MAX_HEIGHT);
			cityAirportLandingPos = trip.CityEndWorldPos;
			CityDestinationName = trip.CityEndName;
			CityDepartureName = trip.CityStartName;
			CityDeparturePos = trip.CityStartWorldPos;
			currentTrip = trip;
			// tripLength must be set here before flyAirplane divides by it.
			tripLength = iTween.PathLength(currentTrip.TripPath);
			distanceTraveled = 0;
			
			// For TripEnd Beacon

            iTween.PutOnPath(tripBeacon, trip.TripPath, 0);
            iTween.PutOnPath(transform, trip.TripPath, 0);
            transform.LookAt(trip.TripPath[1]); 
		}
		
		cameraRig.transform.position = transform.position;
		Debug.Log("Position set to " + transform.position);
		// Started by name so stopFlying can stop it by the same string.
		StartCoroutine("flyAirplane");
		aircraftController.startFlying();
	}

	
	
	
	private IEnumerator flyAirplane() {

		// Waits one frame at a time until the map reports the world loaded; nothing moves before
		// that.
		while(!MainController.Instance.mapManager.WORLD_LOADED)
		{
			yield return null;
		}

		MainController.Instance.tripView.ResetTripCoins();

		EventsManager.TriggerStopLoading();
		
		isFlying = true;
		speedLineEmitter.SetActive(true);
		// Puts the model back on the container at unit scale, undoing any shrink or roll left from
		// an earlier landing.
		appendAircraftToAirplaneContainer();
		
		
		// LANDING/NEXT DESTINATION/STARTING SPARKLE ANIMATION SECTION
		// ---------------------------------------------------------------------------
		// Code to path airplane on city's end animation
		Vector3 landingPos = Vector3.zero;
		Vector3 landingDir = Vector3.zero;
		Vector3 startPos = Vector3.zero;
		
		GameObject airportInstance = null;

		if (!StateController.explorationFlightMode) {
			// Runway and landing vectors are built only for a trip that ends; a looping trip never
			// reaches the landing.
			if (!currentTrip.IsLooping) {
				GameObject endCity = GameObject.Find(currentTrip.CityEndName);
				landingPos = endCity.transform.position;
				
				
				// Landing starts landingSequenceDistanceOffset before the end; e.g. 1000 units
				// gives normalized point 0.95.
				Vector3 landingStartPos = currentTrip.TripMotionPath.PointOnNormalizedPath((tripLength - landingSequenceDistanceOffset) / tripLength);
				startPos = landingStartPos;
				landingDir = landingPos - startPos;
				// Flattened to the ground plane, because it only drives the landing camera's
				// drift.
				landingDir = new Vector3(landingDir.x, 0, landingDir.z).normalized;
	
				
				
				// Create the airport runway prop asset
				airportInstance = Instantiate(worldmapAirportPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				// Expects a scene object named after the end city plus this suffix.
				Transform airportAnchor = GameObject.Find(currentTrip.CityEndName + "_AirportAnchor").transform;
				
				airportInstance.transform.parent = airportAnchor.transform.parent;
				Vector3 airportPos = airportAnchor.position;
				Vector3 airportRot = airportAnchor.localEulerAngles;

				
				airportInstance.transform.position = airportPos;
				
				airportInstance.transform.LookAt(landingStartPos);
				// Faces the runway toward the landing start, then turns it half around, keeping
				// the anchor's x and z tilt.
				airportInstance.transform.eulerAngles = new Vector3(airportRot.x, airportInstance.transform.eulerAngles.y + 180, airportRot.z);


				
				// The plane lands on the runway, not on the city centre.
				landingPos = airportPos;
			} 
			
			// Added once, then reused by later trips.
			if (cf == null) {
				cf = gameObject.AddComponent<CloudFactory>();
			}
			
			float density = 0.018f;
			if (StateController.freeFlightMode) {
				density = 0.005f;
			}
			
			// Reset density for the long haul from Hong Kong to London
			if (currentTrip.CityEndName == "London" && currentTrip.CityStartName == "Hong Kong") {
				density = 0.005f;
			}
			
			cf.Initialize(currentTrip, 40f, 165, 0.25f, 1.25f, density, 15f);
			WaveFactory.Initialize(currentTrip, this);
			ShipBehaviour.SetActive(true);
		} else if (StateController.explorationFlightMode) {
        	// Exploration starts over a random city at height 25.
        	int randomIndex = UnityEngine.Random.Range(0, Map.Instance.citiesNames.Count);
			string randomCity = Map.Instance.citiesNames[randomIndex];
			
			City rCity = Map.Instance.cities[randomCity];
			Transform randomCityTr = rCity.transform;
			
			float randX = randomCityTr.position.x;
			float randZ = randomCityTr.position.z;
			
			Vector3 airPos = Vector3.zero;
			airPos.Set(randX, 25, randZ);
			
			transform.position = airPos;
			
			worldPosX = randX;
			worldPosZ = randZ;
			
			worldSectionsNumber = worldSections.Count;
			worldWidth = worldMaxXDistance - worldMinXDistance;
			Map.Instance.worldWidth = (int) worldWidth;
			// Example: 4728 units over 8 sections gives 591 per section.
			worldSectionWidth = worldWidth / worldSectionsNumber;
			
			// A copy, so sliding reorders this list and leaves worldSections as it is.
			worldSectionsList = new List<GameObject>(worldSections);
			worldSectionsDictionary.Clear();
			foreach(var e in worldSections)
			{
				// Add throws if the same section appears twice in worldSections.
				worldSectionsDictionary.Add(e, e.transform.position);
			} 
			
			Map.Instance.Geo_Center_Offset = 0;
		}
		
		
		// Make sure that the camera is level we dont want no funny business
		mainCamera = Camera.main.transform;
		mainCamera.transform.rotation = Quaternion.identity;
		
		float cameraStrafeAmount = 0;
		
		// Just some logic to take care of explorationFlight/portrait mode. It's done with a fake infinite trip
		if (StateController.explorationFlightMode) {
			currentTrip = new Trip(null, null, true);
		}
		
        bool teleported = false;
		// Runs until distanceTraveled reaches the landing start; a looping trip keeps it running
		// until the coroutine is stopped.
		while (currentTrip.IsLooping || distanceTraveled < tripLength - landingSequenceDistanceOffset ) {
			// Paused frames and zero-deltaTime frames move nothing but still yield.
			if (!MainController.Instance.tripView.gamePaused && Time.deltaTime != 0) {
				
				if (PitchInput > 0.1) {
					decelerate();
				} else if (PitchInput < -0.1) {
					accelerate();
				}
				
				// Example: speed 50 at deltaTime 0.02 adds 1 unit.
				distanceTraveled += FORWARD_SPEED * Time.deltaTime;
				
				// Manages the looping for the free flight mode which is a "always looping trip" 
				if (currentTrip.IsLooping && distanceTraveled >= tripLength && !StateController.explorationFlightMode) {
					distanceTraveled -= tripLength;
					MainController.Instance.tripView.ShowCoinTransferAnimation();
				}
				
				
				if (!StateController.explorationFlightMode) {  // explorationFlight logic has already been called before looppath
					// The beacon sits at the plane's own point on the path, and the container is
					// then placed relative to it.
					nextBeaconPos = currentTrip.TripMotionPath.PointOnNormalizedPath(distanceTraveled / tripLength);
				
					// Setting navigation tools (beacon, dotted path traces)
					 
					float speedLineOffset = 150;
					if (StateController.freeFlightMode) {
						speedLineOffset = 100;
					}
					// Example in free flight: at 950 of 1000, (950 + 100) / 1000 = 1.05 wraps to
					// 0.05; in other modes it is capped at the path end.
					float speedLinePosOnPath = (distanceTraveled + speedLineOffset) / tripLength;
					if (speedLinePosOnPath > 1 && StateController.freeFlightMode) {
						speedLinePosOnPath--;
					}
					speedLinePosOnPath = Mathf.Min(speedLinePosOnPath, 1);
					Vector3 nextSpeedLinePos = currentTrip.TripMotionPath.PointOnNormalizedPath(speedLinePosOnPath);
					
					tripBeacon.transform.LookAt(nextBeaconPos);
					tripBeacon.transform.position = nextBeaconPos;
					speedLineEmitter.transform.position = nextSpeedLinePos;
					speedLineEmitter.transform.LookAt(transform);
					
					strafeAmount += RollInput * STRAFE_SPEED * Time.deltaTime;
					strafeAmount = Mathf.Clamp(strafeAmount, -MAX_STRAFE_DISTANCE, MAX_STRAFE_DISTANCE);
					
					// Beacon point, plus the strafe along the beacon's right axis, plus the bob
					// height.
					nextPos = nextBeaconPos + (tripBeacon.transform.right * strafeAmount) + (Vector3.up * offsetY);
					transform.rotation = tripBeacon.transform.localRotation;
					// The camera takes the heading only while it is still exactly level, which in
					// practice is the first frame after it was zeroed above.
					if (mainCamera.rotation == Quaternion.identity) {
						mainCamera.rotation = transform.rotation;
					}
					
					
					transform.position = nextPos;
				} else {		

                    // May move the beacon and container across a pole and return true.
                    teleported = checkTeleport();

                    if (!teleported)
                    {
                        // Pushes the beacon one frame's travel along the container's forward axis.
                        nextBeaconPos = transform.position + (transform.forward * Time.deltaTime * FORWARD_SPEED);
                        tripBeacon.transform.LookAt(nextBeaconPos);
                        tripBeacon.transform.position = nextBeaconPos;
                    }
                    else
					{
						// After a teleport the container jumps onto the turned beacon and the fog
						// is cleared.
						tripBeacon.transform.position = nextBeaconPos;
						transform.rotation = tripBeacon.transform.localRotation;
						nextPos = nextBeaconPos;
						transform.position = nextPos;
						worldPosX = transform.position.x;
                        worldPosZ = transform.position.z;
						previousGeoPosition = geoPosition;
                        geoPosition = Map.Instance.worldToGeoPoint(new Vector3(worldPosX, 0, worldPosZ));
						deactivateFog();
                        resetTeleport = true;
						}

					if (!teleported)
					{
						strafeAmount += RollInput * STRAFE_SPEED;
                        strafeAmount = Mathf.Clamp(strafeAmount, -MAX_STRAFE_DISTANCE, MAX_STRAFE_DISTANCE) * Time.deltaTime;

                        nextPos = nextBeaconPos + (tripBeacon.transform.right * strafeAmount * Time.deltaTime) + (Vector3.up * offsetY);
                        transform.rotation = tripBeacon.transform.localRotation;
                        if (mainCamera.rotation == Quaternion.identity)
                        {
                            mainCamera.rotation = transform.rotation;
                        }

                        transform.position = nextPos;
                        worldPosX = transform.position.x;
                        worldPosZ = transform.position.z;
						previousGeoPosition = geoPosition;
                        geoPosition = Map.Instance.worldToGeoPoint(new Vector3(worldPosX, 0, worldPosZ));
                        // Re-centres the section strip if this move brought the plane near an
                        // edge.
                        checkSlidingWindow();

                    }
					
					// The compass points from the previous geo point to the current one.
					MainController.Instance.tripView.setCompass(previousGeoPosition, geoPosition);
				}
				
				// Teleport frames skip bank, bob and smoothing, and snap the camera so it does not
				// sweep across the jump.
				if (!teleported)
				{
					rotateAirplane();
					
					// Keeps the container's pitch at zero so it stays level.
					if (transform.eulerAngles.x != 0) {
						transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, transform.eulerAngles.z);
					}

					UpdateOffsetY();
					WaveFactory.Update();

					// Offset along the container's axes: z plus the speed-based extra, y minus the
					// bob so the camera stays steady, and x to the side.
					Vector3 newCamPos = transform.position + transform.forward * (CAMERA_OFFSET.z + GetSpeedBasedCameraOffset()) + Vector3.up * (CAMERA_OFFSET.y - offsetY) + transform.right * (CAMERA_OFFSET.x);
					Quaternion newCamRot = aircraftObject.transform.rotation;
					cameraStrafeAmount = Mathf.Lerp(cameraStrafeAmount, strafeAmount, 0.5f);
					mainCamera.position = newCamPos;

					// During a fast roll the camera follows at 0.1 instead of 3 per second, so it
					// barely turns with the rolling model.
					if (activeTrick != null && activeTrick.trick == TRICK.FASTROLL) {	
						mainCamera.rotation = Quaternion.Lerp(mainCamera.rotation, newCamRot, Time.deltaTime * 0.10f);
					} else {
						mainCamera.rotation = Quaternion.Lerp(mainCamera.rotation, newCamRot, Time.deltaTime * 3f);
					}
					
					oldPosition = transform.position;
				} else {
					Vector3 newCamPos = transform.position + transform.forward * (CAMERA_OFFSET.z + GetSpeedBasedCameraOffset()) + Vector3.up * (CAMERA_OFFSET.y - offsetY) + transform.right * (CAMERA_OFFSET.x);
					Quaternion newCamRot = aircraftObject.transform.rotation;
					
					mainCamera.position = newCamPos;
					mainCamera.rotation = newCamRot;
				}

                if(resetTeleport)
                {
                    teleported = false;
                }


				yield return null;
			} else {
				yield return null;
			}
		}
		
		
		// Leaves the container at the last beacon point with its strafe offset but without the
		// bob.
		transform.position = nextBeaconPos + (tripBeacon.transform.right * strafeAmount);
		isFlying = false;
		
		// The airplane doesnt fly anymore, it is at destination: landing animation
		
		float startTime = Time.time;
		
		float lerpPercentage = 0f;
		float lerpDuration = 4.5f; // the travel time
		
		Vector3 startSize = aircraftObject.transform.localScale;
		float landingSizeFactor = 0.2f; // how it scale small from startSize to landing
		
		speedLineEmitter.SetActive(false);
		
		Transform mainCam = Camera.main.transform; 
		mainCam.parent = null;
			
		CamCinematicFollow camScript = mainCam.gameObject.AddComponent<CamCinematicFollow>();
		// Camera drift is a quarter of the minimum speed along the flattened landing direction.
		Vector3 camMoveDirSpeed = MIN_FORWARD_SPEED * 0.25f * landingDir;
		camScript.Initialize(transform, camMoveDirSpeed);
		
		MainController.Instance.tripView.hidePauseButton();
		MainController.Instance.tripView.ShowCoinTransferAnimation();
		
		// The lerp stops at 92.5 percent, about 4.16 s of the 4.5 s, so the plane never quite
		// reaches landingPos.
		float endPercentage = 0.925f;
		float startRollPercentage = 0.35f;
		
		bool performRoll = false;
		// Only the biplane can roll on landing.
		if (aircraftObject == biplane && UnityEngine.Random.value < 1f) {
			performRoll = true;
		}
		
		float rollValue = 0f;
		float rollEndValue = 360f;
		
		while(lerpPercentage < endPercentage) {
			
			// The roll starts after 35 percent of the approach and turns at 540 degrees per
			// second, completing 360 in about 0.67 s.
			if (performRoll && lerpPercentage > startRollPercentage) {
				if (rollValue < rollEndValue) {
				rollValue += (180 * 3 * Time.deltaTime);
				rollValue = Mathf.Min(rollValue, rollEndValue);
				}
			}
		
			lerpPercentage = (Time.time - startTime) / lerpDuration;
			transform.position = Vector3.Lerp(startPos, landingPos, lerpPercentage);
			// Shrinks linearly toward 0.2 of the start size; e.g. at 0.5 the factor is 0.2 + 0.8 *
			// 0.5 = 0.6, and at 0.925 it is 0.26.
			aircraftObject.transform.localScale = startSize * (landingSizeFactor + ((1 - landingSizeFactor) * (1-lerpPercentage)));
			aircraftObject.transform.LookAt(landingPos);
		
			// Keeps only the LookAt heading, drops pitch so the model stays level, and applies the
			// landing roll on z.
			aircraftObject.transform.eulerAngles = new Vector3(0, aircraftObject.transform.eulerAngles.y, rollValue);
			
			oldPosition = transform.position;
			
			yield return null;
		
		}
		
		// Clears the trip's clouds, waves and ships, then hands the camera back to the aircraft
		// controller at zero local offset.
		AfterFlightCleanup();
		camScript.DestroyMe();
		
		
		mainCam.parent = aircraftController.transform;
		mainCam.localPosition = Vector3.zero;
		mainCam.localRotation = Quaternion.identity;
		Destroy(airportInstance);
		airplaneReachedDestination();
		
	}

	/// <summary>
	/// Resets clouds only if a factory was ever added, then stops waves and ships.
	/// </summary>
	public void AfterFlightCleanup() {
		if (cf != null) {
			cf.Reset();
		}
		WaveFactory.Stop();
		ShipBehaviour.SetActive(false);
	}
    
    /// <summary>
    /// When the plane comes within three section widths of an edge, the section at the other end
    /// moves past that edge, the list rotates, the bounds shift one width, the ocean moves under
    /// the plane and Map's Geo_Center_Offset grows by the same width. Example: bounds -2364..2364
    /// with 591-wide sections give a threshold of 1773; at x 600 distanceToMax is 1764, so the
    /// strip slides and the bounds become -1773..2955.
    /// </summary>
    private void checkSlidingWindow()
    {
        if(ocean == null)
        {
            // Looked up once by its instantiated name; its starting position is kept for
            // stopFlying.
            ocean = GameObject.Find("BRIRITOR_Sea(Clone)").transform;
            oceanOriginalPosition = ocean.transform.position;
        }
        float distanceToMax = this.worldMaxXDistance - this.worldPosX;
        float distanceToMin = this.worldPosX - this.worldMinXDistance;
        
        var firstSection = worldSectionsList[0];
        var lastSection = worldSectionsList[worldSectionsNumber - 1];
        
        if(distanceToMax < worldWidth/worldSectionsNumber * 3)
        {
            
           firstSection.transform.position = lastSection.transform.position + (Vector3.right * this.worldSectionWidth);
           worldSectionsList.RemoveAt(0);
           worldSectionsList.Add(firstSection);
		   
		   this.worldMinXDistance += this.worldSectionWidth;
           this.worldMaxXDistance += this.worldSectionWidth;
           ocean.transform.position = new Vector3(transform.position.x, ocean.transform.position.y, transform.position.z);
		   Map.Instance.Geo_Center_Offset += this.worldSectionWidth;
        }
        else if(distanceToMin < worldWidth/worldSectionsNumber * 3)
        {   
            
           lastSection.transform.position = firstSection.transform.position + (Vector3.left * this.worldSectionWidth);
           worldSectionsList.RemoveAt(worldSectionsNumber - 1);
           worldSectionsList.Insert(0, lastSection);
           
           this.worldMinXDistance -= this.worldSectionWidth;
           this.worldMaxXDistance -= this.worldSectionWidth;
           ocean.transform.position = new Vector3(transform.position.x, ocean.transform.position.y, transform.position.z);
		   Map.Instance.Geo_Center_Offset -= this.worldSectionWidth;
			Debug.Log("new world center offset is " + Map.Instance.Geo_Center_Offset);
        }
    }

    /// <summary>
    /// Fog turns on at an absolute latitude of 85 and off below it. At 89 or more the screen fades
    /// white and the plane jumps to latitude 70 in the same hemisphere, at the opposite longitude
    /// and reverse heading, as if it had crossed the pole.
    /// </summary>
    private bool checkTeleport()
    {

        if (Mathf.Abs(geoPosition.Latitude) >= 85 && !this.fogEffect.activeSelf)
        {
            activateFog();
        }
        else
            if(Mathf.Abs(geoPosition.Latitude) <= 85 && this.fogEffect.activeSelf)
            {
                deactivateFog();
            }
           
        if (Mathf.Abs(geoPosition.Latitude) >= 89)
        {
            
             MainController.Instance.fadeView.fade(6f, Color.white);
			

            var lat = (geoPosition.Latitude > 0) ? 70 : -70;
            // Opposite longitude; e.g. 30 gives (390 % 360) - 180 = -150, and -120 gives 240 - 180
            // = 60.
            var lon = ((geoPosition.Longitude + 360) % 360) - 180;
			GeoPoint point = new GeoPoint(lat,lon);
            Vector3 worldCoord = Map.Instance.geoPointToWorldCoordinates(point);

            // Turns the heading 180 degrees about y and drops any pitch or roll.
            tripBeacon.transform.rotation = Quaternion.Euler(new Vector3(0,tripBeacon.transform.rotation.eulerAngles.y + 180, 0));
            // Keeps the current altitude; only x and z come from the new geo point.
            nextBeaconPos = new Vector3(worldCoord.x,transform.position.y,worldCoord.z);
            tripBeacon.transform.position = nextBeaconPos;
            transform.position = nextPos;
            transform.rotation = tripBeacon.transform.rotation;
            // True tells the loop to finish the jump and skip this frame's regular movement.
            return true;
        }
        return false;
    }
	
	/// <summary>
	/// Stops the aircraft controller before reporting the arrival to MainController.
	/// </summary>
	private void airplaneReachedDestination() {
			aircraftController.stopFlying();
			
			MainController.Instance.onTripComplete(CityDestinationName, false);
	}
	
	/// <summary>
	/// Clamps both inputs to -1..1 before the flight loop reads them.
	/// </summary>
	private void ClampInputs (float rawRollInput, float rawPitchInput)
	{
		RollInput = Mathf.Clamp(rawRollInput, -1, 1);
		PitchInput = Mathf.Clamp(rawPitchInput, -1, 1);
	}
	
	
	public void Immobilize() {
		immobilized = true;
	}
	
	public void Reset() {
		immobilized = false;
	}
	
	public void stopFlying() {
		
		// StopCoroutine by string only stops coroutines started by that string, as setTrip does.
		StopCoroutine("flyAirplane");
		
		aircraftController.stopFlying();
		
        // Puts the ocean back where it was first found, undoing the moves checkSlidingWindow made.
        if(ocean != null)
            ocean.transform.position = oceanOriginalPosition;
		
		// Sections go back to the positions recorded when exploration started, and the bounds by the
		// offset the shifts added up to, which undoes every sliding window shift; the next
		// exploration copies the sections' order anew.
		foreach (KeyValuePair<GameObject, Vector3> pair in worldSectionsDictionary )
        {
              pair.Key.transform.position = pair.Value;
        }
        // Example: after two slides to the right the offset is 1182, and subtracting it returns
        // the bounds to -2364..2364.
        worldMinXDistance -= Map.Instance.Geo_Center_Offset;
        worldMaxXDistance -= Map.Instance.Geo_Center_Offset;
        Map.Instance.Geo_Center_Offset = 0;
        
        
        if (fogEffect.activeSelf) {
            deactivateFog();
        }	
	}
    
    public void activateFog()
    {
        fogEffect.SetActive(true);
    }
    
    public void deactivateFog()
    {
        fogEffect.SetActive(false);
    }
	
	/// <summary>
	/// Has to run before setTrip, because setTrip and flyAirplane use the aircraftController set
	/// here.
	/// </summary>
	public void switchAircraft(GameObject a) {
		aircraftObject = a;
		
		appendAircraftToAirplaneContainer();
		
		aircraftController = aircraftObject.GetComponent<AircraftController>();
		
		// A render queue of 4010 draws the model after Unity's Overlay queue of 4000.
		aircraftObject.renderer.material.renderQueue = 4010;
		
		aircraftController.init(this);
	}
	
	/// <summary>
	/// Resets local position, rotation and scale so the model sits exactly on the container.
	/// </summary>
	private void appendAircraftToAirplaneContainer() {
		aircraftObject.transform.parent = transform;
		aircraftObject.transform.localPosition = Vector3.zero;
		aircraftObject.transform.localRotation = Quaternion.identity;
		aircraftObject.transform.localScale = Vector3.one;
	}
}
