// Stand-in for TouchScript, the game's touch-gesture library: gesture components with the StateChanged event.
// There is no touch screen here: the host raises a gesture's state with ChangeState.
using System;
using UnityEngine;

namespace TouchScript.Events
{
	public class GestureStateChangeEventArgs : EventArgs
	{
		public TouchScript.Gestures.Gesture.GestureState State { get; private set; }
		public TouchScript.Gestures.Gesture.GestureState PreviousState { get; private set; }

		public GestureStateChangeEventArgs(TouchScript.Gestures.Gesture.GestureState state, TouchScript.Gestures.Gesture.GestureState previousState)
		{
			State = state;
			PreviousState = previousState;
		}
	}
}

namespace TouchScript.Gestures
{
	public class Gesture : MonoBehaviour
	{
		public enum GestureState { Idle, Possible, Began, Changed, Ended, Cancelled, Failed, Recognized = Ended }

		public event EventHandler<TouchScript.Events.GestureStateChangeEventArgs> StateChanged;

		public GestureState State { get; private set; }

		public void ChangeState(GestureState state)
		{
			GestureState previous = State;
			State = state;
			if (StateChanged != null)
			{
				StateChanged(this, new TouchScript.Events.GestureStateChangeEventArgs(state, previous));
			}
		}
	}

	public class TapGesture : Gesture
	{
	}

	public class PressGesture : Gesture
	{
	}

	public class ReleaseGesture : Gesture
	{
	}

	public class LongPressGesture : Gesture
	{
	}

	public class PanGesture : Gesture
	{
		public Vector3 LocalDeltaPosition { get; set; }
	}
}

// The game names these namespaces without using a type of theirs.
namespace TouchScript.Hit
{
	class Unused
	{
	}
}

namespace TouchScript.Pointers
{
	class Unused
	{
	}
}
