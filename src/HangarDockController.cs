/*
 * Connects a tap on a hangar dock to the hangar manager: when this object's TapGesture reaches
 * Recognized, it passes the dock's aircraft and selection marker to onAircraftSelected.
 * dockAircraft re-parents the aircraft to the dock and resets its local transform.
 */
using UnityEngine;


using TouchScript.Gestures;
using TouchScript.Events;


public class HangarDockController : MonoBehaviour
{
	public HangarManager hangarManager;
	
	/* PUBLIC GAMEOBJECTS*/
	
	//the aircraft contained in this hangar dock
	public GameObject aircraft;
	public GameObject[] trailPivots;
	public GameObject dockSelection;
	
	void Start()
	{
		GetComponent<TapGesture>().StateChanged += onTap;
	}
	
	private void onTap(object sender, GestureStateChangeEventArgs e)
	{
		if (e.State == Gesture.GestureState.Recognized)
		{
			hangarManager.onAircraftSelected(aircraft, dockSelection);
		}
	}
	
	public void dockAircraft()
	{
		aircraft.transform.parent = this.transform;
		aircraft.transform.localPosition = Vector3.zero;
		aircraft.transform.localRotation = Quaternion.identity;
		aircraft.transform.localScale = Vector3.one;
	}
	
}
