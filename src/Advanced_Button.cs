using UnityEngine;
using TouchScript.Gestures;

/// <summary>
/// A long press copies this cube's colour to the object named "Big Cube", looked up by name on
/// every press.
/// </summary>
public class Advanced_Button : MonoBehaviour
{
    /// <summary>
    /// Initialization.
    /// </summary>
    void Start()
    {
        //Check if we have a LongPressGesture.
        if (GetComponent<LongPressGesture>() != null)
        {
            //Register.
            GetComponent<LongPressGesture>().StateChanged += onPress;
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
    void onPress(object sender, TouchScript.Events.GestureStateChangeEventArgs gestureStateChangeEventArgs)
    {
        //Check if we've been long pressed.
        if (gestureStateChangeEventArgs.State == Gesture.GestureState.Recognized)
        {
            //Give the big cube our color.
            GameObject.Find("Big Cube").renderer.material.color = renderer.material.color;
        }
    }
}
