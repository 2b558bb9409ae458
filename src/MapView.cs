/*
 * Drives the route-selection map screen: show swaps the main camera for the map camera, clears the
 * selection and auto-selects the first active plane button, and hide swaps the cameras back.
 * setDestinationsPlanes places and rotates up to four plane buttons at the midpoints of the route
 * lines, and lockDestination can then swap a button for its miles-needed label. Presses go through
 * onPlanePressed, which keeps one selection in selectedDestination and reports it to the map
 * manager. Pressing the selected item again, double-tapping or pressing the fly button sends that
 * value on as the chosen destination.
 */
using UnityEngine;
using TouchScript.Pointers;
using TouchScript.Gestures;
using System.Collections.Generic;
using System;
using Vectrosity;

public class MapView : View
{
	//main map camera
	public Camera mapCamera;
	public Camera NGUICamera;

	public UIButton plane1;
	public UIButton plane2;
	public UIButton plane3;
	public UIButton plane4;
	/// <summary>
	/// Rebuilt in init from plane1 to plane4 in that order, so index i is the destination index
	/// given to the map manager and matches milesLabels[i].
	/// </summary>
	public List<UIButton> planesButtons;
	
	public UILabel milesLabel1;
	public UILabel milesLabel2;
	public UILabel milesLabel3;
	public UILabel milesLabel4;	

	private List<UILabel> milesLabels;

	public UIButton flyButton;
    public UIButton backButton;     
    
    private Color blueColor;
    private Color redColor;

	/// <summary>
	/// Current selection: -1 for none, -2 for the free-flight featured button, -3 for the
	/// exploration featured button, and 0 to 3 for a plane button index.
	/// </summary>
	private int selectedDestination = -1;

	public UILabel instructionsLabel;

	public TextMesh trainingFlightLabel;
	public TextMesh explorationFlightLabel;
	public GameObject explorationFlightButton;

	public override void init ()
	{
		base.init ();

		UIEventListener.Get(plane1.gameObject).onClick += onPlanePressed;
        UIEventListener.Get(plane2.gameObject).onClick += onPlanePressed;
        UIEventListener.Get(plane3.gameObject).onClick += onPlanePressed;
        UIEventListener.Get(plane4.gameObject).onClick += onPlanePressed;

		UIEventListener.Get(plane1.gameObject).onDoubleClick += onPlaneDoubleTap;
        UIEventListener.Get(plane2.gameObject).onDoubleClick += onPlaneDoubleTap;
        UIEventListener.Get(plane3.gameObject).onDoubleClick += onPlaneDoubleTap;
        UIEventListener.Get(plane4.gameObject).onDoubleClick += onPlaneDoubleTap;

		UIEventListener.Get(flyButton.gameObject).onClick += flyPressed;		
        UIEventListener.Get(backButton.gameObject).onClick += backPressed;

		planesButtons = new List<UIButton>();
		planesButtons.Add(plane1);
		planesButtons.Add(plane2);
		planesButtons.Add(plane3);
		planesButtons.Add(plane4);

		milesLabels = new List<UILabel>();
		milesLabels.Add(milesLabel1);
		milesLabels.Add(milesLabel2);
		milesLabels.Add(milesLabel3);
		milesLabels.Add(milesLabel4);

		blueColor = new Color(0.337f, 0.467f, 0.573f);
        redColor =  new Color(0.65625f, 0.22265625f, 0.203125f);

		// Only these exact screen widths move the exploration button: 1334 or 1920 change x alone,
		// 960 sets both x and z, and any other width keeps the scene position.
		if(Screen.width==1334 || Screen.width==1920){
			explorationFlightButton.transform.position = new Vector3(-1650f, explorationFlightButton.transform.position.y,  explorationFlightButton.transform.position.z);
		}
		if(Screen.width==960){
			explorationFlightButton.transform.position = new Vector3(-1323f, explorationFlightButton.transform.position.y,  -176f);
		}
	}

	public override void show()
	{
		base.show();
		// Reset before the auto-selection below, so its press selects the first button instead of
		// matching a stale index and flying at once.
		selectedDestination = -1;

		trainingFlightLabel.text = TranslationManager.translate("TRAINING_STATUS_LABEL");
		explorationFlightLabel.text = TranslationManager.translate("EXPLORATION_FLIGHT_LABEL");
		

		flyButton.isEnabled = false;
		MainController.Instance.hangarManager.hideHangar();

		MainController.Instance.mainCameraObject.SetActive(false);
		mapCamera.gameObject.SetActive(true);

		MainController.Instance.mapManager.hideOcean();		
		showStatus();

		UpdateInstructionsLabel();

        for (int i = 0; i < planesButtons.Count; i++)
        {
            planesButtons[i].defaultColor = blueColor;
            planesButtons[i].isEnabled = true;
        }

		MainController.Instance.mapManager.hideOcean();


		if(MainController.Instance.audioManager.CurrentMusic != MUSIC.MENU)
        {
            MainController.Instance.audioManager.playMusic(MUSIC.MENU);
        }

		// Auto selection first available airline
		AutoSelectFirstAvailableDestination();

	}


	/// <summary>
	/// Only active buttons count, so buttons hidden by setDestinationsPlanes or lockDestination are
	/// skipped. If none is active, it logs a warning and leaves the fly button disabled.
	/// </summary>
	private void AutoSelectFirstAvailableDestination()
	{
		for (int i = 0; i < planesButtons.Count; i++)
		{
			if (planesButtons[i].gameObject.activeSelf)
			{
				onPlanePressed(planesButtons[i].gameObject);
				return;
			}
		}

		Debug.LogWarning("No available FlightRoute found!"); 
	}		

	private void UpdateInstructionsLabel()
	{
		// get  destination name
		string instructions = string.Empty;
        DESTINATION airport = GameControl.control.CurrentCity;

		// A player with zero miles gets a random tutorial text, and otherwise the bundle's current
		// text is used. Either string is then passed to the translator as a key.
		if(GameControl.control.PlayerMiles == 0)
		{
			instructions = TextBundle.GetRandomFromCategory(TextBundle.CATEGORY.TUTORIAL1);
		}else{
			instructions = TextBundle.currentText;
		}
			
		instructions = TranslationManager.translate (instructions);
		instructionsLabel.text = instructions;
		
	}

	public override void hide()
	{
		base.hide();
		MainController.Instance.mapManager.showOcean();

		this.mapCamera.gameObject.SetActive(false);
		MainController.Instance.mainCameraObject.SetActive(true);
	}


	/// <summary>
	/// Sets the destinations buttons to fits destinations vector lines
	/// </summary>
	/// <param name="destLines">Destinantion vector lines.</param>
	public void setDestinationsPlanes(List<VectorLine> destLines)
	{
		// All miles labels are hidden here and the buttons below are reactivated, so
		// lockDestination must be called after this method.
		for (int i = 0; i < milesLabels.Count; i++)
        {
            NGUITools.SetActive(milesLabels[i].gameObject, false);
        }

		List<Vector3> destLinesScreenPositions = new List<Vector3>();

		for (int i = 0; i < destLines.Count; i++)
		{			
			Vector3 mapScreenPosition = MainController.Instance.mapView.mapCamera.WorldToScreenPoint(destLines[i].GetPoint3D01(0.5f));			
			destLinesScreenPositions.Add(mapScreenPosition);
		}

		for (int i = 0; i < planesButtons.Count; i++)
		{
			// Buttons with no matching line are hidden, for example the fourth when only three
			// lines are given.
			if (destLinesScreenPositions.Count - 1 >= i)
			{
				// The midpoint's screen pixel becomes a world point of the NGUI camera, with z
				// forced to 0.
				Vector3 planeNgui = NGUICamera.ScreenToWorldPoint(destLinesScreenPositions[i]);				
				NGUITools.SetActive(planesButtons[i].gameObject, true);
				planeNgui = new Vector3(planeNgui.x,planeNgui.y,0);
				planesButtons[i].transform.position = planeNgui;

				// get near screen point
			
				Vector3 neighbor = MainController.Instance.mapView.mapCamera.WorldToScreenPoint(destLines[i].GetPoint3D01(0.51f));
				neighbor = NGUICamera.ScreenToWorldPoint(neighbor);
				neighbor = new Vector3(neighbor.x, neighbor.y, 0);


				Vector3 probePositions = neighbor - planeNgui;


				Vector3 p1 = planeNgui;
				Vector3 p2 = planeNgui + Vector3.up;
				Debug.DrawLine(planeNgui, planeNgui + (neighbor - planeNgui) * 10, Color.red, 20);

				// GetVector2 angle between start and finish 
				float angulo = Mathf.Atan2(planeNgui.y - neighbor.y, planeNgui.x - neighbor.x) * (180 / Mathf.PI) + 90;
				planesButtons[i].transform.localEulerAngles = new Vector3(0, 0, angulo);
            }
			else
			{
                NGUITools.SetActive(planesButtons[i].gameObject, false);
                // hide button
            }
		}
	}

	/// <summary>
	/// Lock a destination airline button diplying the miles needed
	/// </summary>
	/// <param name="index">Airport index.</param>
	/// <param name="neededMiles">Needed miles to unlock the airline.</param>
	public void lockDestination(int index, int neededMiles)
    {
        // The index must be 0 to 3, or the list lookup throws. The translated text's {0}
        // placeholder receives the miles count.
        NGUITools.SetActive(planesButtons[index].gameObject, false);
        NGUITools.SetActive(milesLabels[index].gameObject, true);
		string milesLabel = TranslationManager.translate("MILES_NEEDED_LABEL");
        milesLabel = milesLabel.Replace("{0}", neededMiles.ToString());

        milesLabels[index].text = milesLabel;
    }

	public void onPlanePressed(GameObject sender)
	{				
		if (!sender.activeSelf)
		{
			return;
		}

		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);

		// The first press on a featured button only selects it with its sentinel and tells the map
		// manager. A second press while it is still selected starts that flight.
		if (sender.name == "MapFeaturedFreeFlight" ){
			if (selectedDestination == -2){
				MainController.Instance.onFreeFlightSelected();		
			}
			
			selectedDestination = -2;
			MainController.Instance.mapManager.onPlanePressed(selectedDestination);
		}

		if (sender.name == "MapFeaturedExplorationFlight" ){
			if (selectedDestination == -3){
				MainController.Instance.onExplorationFlightSelected();
			}
			
			selectedDestination = -3;
			MainController.Instance.mapManager.onPlanePressed(selectedDestination);
		}

        // Each plane button is matched to the sender by reference: the pressed one turns red and
        // the rest blue, and a featured sender matches none, so all turn blue. For example,
        // pressing plane2 with nothing selected sets 1, and pressing it again finds i equal to 1
        // and flies.
        for (int i = 0; i < planesButtons.Count; i++)
        {
            if (sender == planesButtons[i].gameObject)
            {
                planesButtons[i].defaultColor = redColor;
                if (i == selectedDestination)
                {
                    flyPressed(null);
                    return;
                }
                selectedDestination = i;
				MainController.Instance.mapManager.onPlanePressed(selectedDestination);
            }
            else
            {
                planesButtons[i].defaultColor = blueColor;
            }
        }
        flyButton.isEnabled = true;
    }

    /// <summary>
    /// Uses whatever selectedDestination holds at that moment, not the tapped button's index.
    /// </summary>
    public void onPlaneDoubleTap(GameObject sender)
    {
        for (int i = 0; i < planesButtons.Count; i++)
        {
            if (sender == planesButtons[i].gameObject)
            {
				flyPressed(null);	
			}
		}
	}
		
    private void flyPressed(GameObject sender)
	{
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		MainController.Instance.mapManager.onDestinationSelected(selectedDestination);
	}

	/// <summary>
	/// The map manager is told first, free-flight mode is cleared, and then this view hides before
	/// the start view is shown.
	/// </summary>
	private void backPressed(GameObject sender)
	{
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
		MainController.Instance.mapManager.onBackPressed();
        StateController.SetFreeFlightMode(false);
        this.hide();
		MainController.Instance.startView.show();        
    }
    
}
