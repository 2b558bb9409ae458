/*
 * Single-button hangar screen. show disables go until activateGoButton is called, and in free
 * flight mode it swaps the status bar for the training coins label. Pressing go plays the button
 * sound, hands control to the hangar manager and hides that label.
 */
using UnityEngine;

public class HangarViewOLD : View
{
	
	public UIButton goButton;
	
	public UILabel trainingCoinsStatusLabel;
	
	public HangarViewOLD() {
	} 

	public override void init() {
		
		UIEventListener.Get(goButton.gameObject).onClick += onGoButtonPressed;
	}
	
	override public void show() {
		base.show();
		// Stays disabled on every show until some other code calls activateGoButton.
		goButton.isEnabled = false;
		
		if(StateController.freeFlightMode){
			hideStatus();
			NGUITools.SetActive(trainingCoinsStatusLabel.gameObject, true);
		}else{
			showStatus();
		}
		
	}
	
	public void activateGoButton () {
		goButton.isEnabled = true;
	}
	
	// Button callbacks
	
	public void onGoButtonPressed (GameObject o) 
	{
		MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED); 
		MainController.Instance.hangarManager.onGoButtonPressed();
		
		NGUITools.SetActive(trainingCoinsStatusLabel.gameObject, false);
	}
}
