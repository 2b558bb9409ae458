// Stand-in for CrossPlatformInput (Unity's standard-asset input layer for tilt and touch sticks): the host sets an
// axis, the game reads it.
using System.Collections.Generic;

public static class CrossPlatformInput
{
	static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

	public static void SetAxis(string name, float value)
	{
		axes[name] = value;
	}

	public static float GetAxis(string name)
	{
		float value;
		return axes.TryGetValue(name, out value) ? value : 0f;
	}
}
