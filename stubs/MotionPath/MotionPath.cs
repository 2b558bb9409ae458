// Stand-in for the MotionPath asset the game flies its trips on, and the path maths that the iTween, Vectrosity and
// MotionPath stand-ins share: a Catmull-Rom curve through the control points, sampled and measured by arc length.
using System.Collections.Generic;
using UnityEngine;

public class MotionPath
{
	readonly Vector3[] samples;

	public MotionPath(Vector3[] controlPoints)
	{
		samples = PathMath.Curve(controlPoints);
		length = PathMath.Length(samples);
	}

	public float length { get; private set; }

	public Vector3 PointOnNormalizedPath(float t)
	{
		return PathMath.PointAt(samples, t);
	}

	// The path's direction at t, which the game takes as the path's normal.
	public Vector3 NormalOnNormalizedPath(float t)
	{
		return PathMath.DirectionAt(samples, t);
	}
}

static class PathMath
{
	const int SamplesPerSegment = 32;

	// Catmull-Rom through every point, with the end points doubled so the curve starts and ends on them.
	internal static Vector3[] Curve(Vector3[] points)
	{
		if (points.Length < 2)
		{
			return (Vector3[])points.Clone();
		}
		List<Vector3> result = new List<Vector3>();
		for (int i = 0; i < points.Length - 1; i++)
		{
			Vector3 p0 = points[i == 0 ? 0 : i - 1];
			Vector3 p1 = points[i];
			Vector3 p2 = points[i + 1];
			Vector3 p3 = points[i + 2 < points.Length ? i + 2 : i + 1];
			for (int s = 0; s < SamplesPerSegment; s++)
			{
				float t = s / (float)SamplesPerSegment;
				result.Add(0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t * t + (3f * p1 - p0 - 3f * p2 + p3) * t * t * t));
			}
		}
		result.Add(points[points.Length - 1]);
		return result.ToArray();
	}

	internal static float Length(Vector3[] samples)
	{
		float length = 0;
		for (int i = 1; i < samples.Length; i++)
		{
			length += Vector3.Distance(samples[i - 1], samples[i]);
		}
		return length;
	}

	// The point at fraction t of the length, t clamped to [0, 1].
	internal static Vector3 PointAt(Vector3[] samples, float t)
	{
		int i;
		float f;
		Locate(samples, t, out i, out f);
		return i + 1 < samples.Length ? Vector3.Lerp(samples[i], samples[i + 1], f) : samples[i];
	}

	internal static Vector3 DirectionAt(Vector3[] samples, float t)
	{
		int i;
		float f;
		Locate(samples, t, out i, out f);
		i = Mathf.Min(i, samples.Length - 2);
		return i < 0 ? Vector3.forward : (samples[i + 1] - samples[i]).normalized;
	}

	static void Locate(Vector3[] samples, float t, out int index, out float fraction)
	{
		float target = Mathf.Clamp01(t) * Length(samples);
		for (int i = 0; i + 1 < samples.Length; i++)
		{
			float segment = Vector3.Distance(samples[i], samples[i + 1]);
			if (target <= segment && segment > 0)
			{
				index = i;
				fraction = target / segment;
				return;
			}
			target -= segment;
		}
		index = samples.Length - 1;
		fraction = 0;
	}
}
