/*
 * Shows a rating on three star renderers: showStars gives the first n the on material and the rest
 * the off one, after Start fills the array.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Events;

public class FeaturedCityManager : MonoBehaviour
{
	public Renderer star1, star2, star3;

	Renderer[ ] stars;
    	
	void Start()
	{
		stars = new Renderer[ ] { star1, star2, star3 };
    }

    public void showStars( int n, Material starOn, Material starOff ) {
		for ( int i = 0; i < stars.Length; i++ ) {
			if ( i < n ) {
				stars[ i ].material = starOn;
			} else {
				stars[ i ].material = starOff;
			}
		}
    }
}
