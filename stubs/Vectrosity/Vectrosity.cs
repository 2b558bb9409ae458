// Stand-in for Vectrosity, the game's line-drawing library: a VectorLine keeps its points, material and width and
// draws nothing; MakeCurve fills the points with a cubic Bezier curve and GetPoint3D01 measures along them with the
// path maths shared with the iTween and MotionPath stand-ins.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
	public class VectorLine
	{
		static Camera camera;

		public string name;
		public Vector3[] points3;
		public Material material;
		public float lineWidth;
		public bool drawn;

		public VectorLine(string name, Vector3[] points, Material material, float width)
		{
			this.name = name;
			points3 = points;
			this.material = material;
			lineWidth = width;
		}

		public static void SetCamera(Camera c)
		{
			camera = c;
		}

		// The points are anchor, control, anchor, control: the curve runs from the first anchor to the second.
		public void MakeCurve(Vector3[] curvePoints)
		{
			Vector3 a1 = curvePoints[0];
			Vector3 c1 = curvePoints[1];
			Vector3 a2 = curvePoints[2];
			Vector3 c2 = curvePoints[3];
			for (int i = 0; i < points3.Length; i++)
			{
				float t = points3.Length > 1 ? i / (float)(points3.Length - 1) : 0;
				float u = 1 - t;
				points3[i] = u * u * u * a1 + 3 * u * u * t * c1 + 3 * u * t * t * c2 + t * t * t * a2;
			}
		}

		public void Draw()
		{
			drawn = true;
		}

		public Vector3 GetPoint3D01(float distance)
		{
			return PathMath.PointAt(points3, distance);
		}

		public static void Destroy(List<VectorLine> lines)
		{
			if (lines != null)
			{
				lines.Clear();
			}
		}
	}
}
