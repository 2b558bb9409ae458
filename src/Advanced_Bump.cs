using UnityEngine;
using TouchScript.Gestures;

/// <summary>
/// Shrinks to 70% while pressed and restores on release. Either gesture component is optional.
/// </summary>
public class Advanced_Bump : MonoBehaviour {
	/// <summary>
	/// The start scale of the game object.
	/// </summary>
	private Vector3 startScale;
	
	// Use this for initialization
	void Start () {
		//If we have a press gesture then register.
		if(GetComponent<PressGesture>() != null) {
			// Handlers are attached only for gestures present at Start; ones added later are
			// ignored.
			GetComponent<PressGesture>().StateChanged += onPress;
		}
		
		//If we have a release gesture then register.
		if(GetComponent<ReleaseGesture>() != null) {
			// Release always restores the stored start scale, so repeated presses never compound.
			GetComponent<ReleaseGesture>().StateChanged += onRelease;
		}
		
		//Store the start scale.
		startScale = transform.localScale;
    }
	
	/// <summary>
	/// Triggers when the release event happens.
	/// </summary>
	/// <param name='sender'>
	/// The sending object.
	/// </param>
	/// <param name='gestureStateChangeEventArgs'>
	/// Information relating to the release.
	/// </param>
	void onRelease(object sender, TouchScript.Events.GestureStateChangeEventArgs gestureStateChangeEventArgs) {
		//Check if we've actually released.
		if(gestureStateChangeEventArgs.State == Gesture.GestureState.Recognized) {
			//Set us back to our start scale.
			transform.localScale = startScale;
		}
    }
	
	/// <summary>
	/// Triggers when the press event occurs.
	/// </summary>
	/// <param name='sender'>
	/// The object sending the event.
	/// </param>
	/// <param name='gestureStateChangeEventArgs'>
	/// Information relating to the press.
	/// </param>
	void onPress(object sender, TouchScript.Events.GestureStateChangeEventArgs gestureStateChangeEventArgs) {
		//Check if we've pressed.
		if(gestureStateChangeEventArgs.State == Gesture.GestureState.Recognized) {
			//Set us to 70% scale.
			transform.localScale = startScale * 0.7f;
		}
    }
}
