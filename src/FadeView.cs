/*
 * Empty View subclass whose behaviour comes entirely from the View base class.
 */
using UnityEngine;

public class FadeView : View {
	public FadeView () {
	} 
}
