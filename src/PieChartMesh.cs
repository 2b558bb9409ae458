/*
 * Draw sums the values, turns each into its share of 360 degrees and advances a running angle from
 * startAngle, so each slice begins where the one before it ended. getSlice creates child
 * MeshFilter objects on demand and keeps them in slices, so later draws reuse them with new
 * meshes; reset empties those meshes but keeps the objects. Without data from Init or
 * Draw(pieData), the parameterless Draw draws nothing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the pie chart's mesh: one child object per slice, a fan of triangles from the centre over the slice's
/// share of the circle, counter-clockwise from startAngle. The drag handles, where set, sit on the slice borders.
/// </summary>
public class PieChartMesh : MonoBehaviour
{
	public UISprite handle1;
	public UISprite handle2;
	public UISprite handle3;
	public float startAngle;
	public float pieRadius;

	const float DEGREES_PER_STEP = 5f;

	private List<PieChartData> data = new List<PieChartData>();
	private List<MeshFilter> slices = new List<MeshFilter>();

	public void Init(List<PieChartData> pieData, float radius)
	{
		data = pieData;
		pieRadius = radius;
	}

	public void Draw()
	{
		Draw(data);
	}

	public void Draw(List<PieChartData> pieData)
	{
		data = pieData;
		float total = 0;
		foreach (PieChartData d in data)
			total += d.Value;

		UISprite[] handles = { handle1, handle2, handle3 };
		float angle = startAngle;
		for (int i = 0; i < data.Count; i++)
		{
			// Example: values 1, 1 and 2 give a total of 4 and sweeps of 90, 90 and 180 degrees; a
			// zero total gives every slice a zero sweep rather than dividing by zero.
			float sweep = total > 0 ? data[i].Value / total * 360f : 0;
			MeshFilter slice = getSlice(i);
			slice.mesh = buildSlice(angle, sweep);
			slice.renderer.material = data[i].Mat;
			// Only the first three slices get a handle, placed on the rim at the slice's start
			// angle.
			if (i < handles.Length && handles[i] != null)
				handles[i].transform.localPosition = Utils.PointOnCircle(pieRadius, angle, Vector2.zero);
			angle += sweep;
		}
	}

	public void reset()
	{
		foreach (MeshFilter slice in slices)
			slice.mesh.Clear();
	}

	/// <summary>
	/// The handle's position relative to the chart's centre.
	/// </summary>
	public Vector2 getOffset(UISprite handle)
	{
		Vector3 p = handle.transform.localPosition;
		return new Vector2(p.x, p.y);
	}

	private MeshFilter getSlice(int index)
	{
		while (slices.Count <= index)
		{
			GameObject slice = new GameObject("Slice" + (slices.Count + 1));
			slice.transform.parent = transform;
			slice.transform.localPosition = Vector3.zero;
			slice.AddComponent<MeshRenderer>();
			slices.Add(slice.AddComponent<MeshFilter>());
		}
		return slices[index];
	}

	private Mesh buildSlice(float fromAngle, float sweep)
	{
		// Example: 90 degrees gives 18 steps, and 12 degrees gives ceil(2.4) = 3; a zero sweep
		// still gets one step, whose triangle has no area.
		int steps = Mathf.Max(1, Mathf.CeilToInt(sweep / DEGREES_PER_STEP));
		Vector3[] vertices = new Vector3[steps + 2];
		int[] triangles = new int[steps * 3];
		vertices[0] = Vector3.zero;
		for (int s = 0; s <= steps; s++)
		{
			vertices[s + 1] = Utils.PointOnCircle(pieRadius, fromAngle + sweep * s / steps, Vector2.zero);
		}
		for (int s = 0; s < steps; s++)
		{
			triangles[s * 3] = 0;
			// The later rim point comes first; swapping the two flips which side faces outward.
			triangles[s * 3 + 1] = s + 2;
			triangles[s * 3 + 2] = s + 1;
		}
		Mesh mesh = new Mesh();
		mesh.name = "PieSlice";
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		return mesh;
	}
}
