using UnityEngine;
using TouchScript.Events;

public class PlaneInput : MonoBehaviour {
	public GameObject tiltControls;
	public GameObject swipeControls;
	// The max angle the aeroplane can use for rolling (in degrees)
	public float maxRollAngle = 80;
	// The max angle the aeroplane can use for pitching (in degrees)
	public float maxPitchAngle = 80;
	// Reference to the aeroplane controller
	private PlaneController aeroplaneController;

	void Awake() {
		aeroplaneController = this.GetComponent<PlaneController>();
	}

	void Start() {
	}

	void FixedUpdate() {
		// While the trip is paused no Move call is made, so the plane gets no steering or pitch
		// input for that physics step.
		if (MainController.Instance.tripView.gamePaused) {
			return;
		}
		// read inputs
		float plSteerInput = CrossPlatformInput.GetAxis("Horizontal");
		// get pitch input from vertical tilt of device
		float plPitchInput = CrossPlatformInput.GetAxis("Vertical");
		// pass the input to the aeroplane
		aeroplaneController.Move(plSteerInput, plPitchInput, 0f, 0f, false);
	}

	/// <summary>
	/// Only the Recognized state toggles controls; other gesture states are ignored.
	/// </summary>
	private void HandleStateChanged(object sender, GestureStateChangeEventArgs e) {
		if (e.State == TouchScript.Gestures.Gesture.GestureState.Recognized) {
			Debug.LogWarning("long tap recognized");
			// Swipe is chosen only when tilt is active; any other state falls back to tilt,
			// leaving exactly one set active.
			if (tiltControls.activeSelf) {
				Debug.LogWarning("activating swipe controls");
				tiltControls.SetActive(false);
				swipeControls.SetActive (true);
			} else {
				Debug.LogWarning("activating tilt controls");
				swipeControls.SetActive(false);
				tiltControls.SetActive(true);
			}

		}
	}

	/// <summary>
	/// Same toggle as the gesture handler, so both inputs flip the same pair.
	/// </summary>
	private void onDoubleTap() {
		Debug.LogWarning("double tap");
		if (tiltControls.activeSelf) {
			Debug.LogWarning("activating swipe controls");
			tiltControls.SetActive(false);
			swipeControls.SetActive (true);
		} else {
			Debug.LogWarning("activating tilt controls");
			swipeControls.SetActive(false);
			tiltControls.SetActive(true);
		}
	}
}
