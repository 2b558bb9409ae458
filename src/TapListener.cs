/*
 * When the TapGesture on this object reaches Recognized, the object is passed to the map manager's
 * onDestinationPressed. Other state changes are ignored.
 */
using UnityEngine;
using TouchScript.Events;
using TouchScript.Gestures;

public class TapListener : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		GetComponent<TapGesture> ().StateChanged += onTap;
	}
	
	public void onTap(object sender, GestureStateChangeEventArgs e) 
	{
		if(e.State == Gesture.GestureState.Recognized)
		{
			MainController.Instance.mapManager.onDestinationPressed (gameObject);
		}
	}
}
