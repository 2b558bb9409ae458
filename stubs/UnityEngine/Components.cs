// Stand-in for the Unity engine's built-in components and assets (cameras, renderers, materials, meshes, colliders,
// lines, text meshes, textures, fonts, audio, IMGUI): they hold their values and draw or play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float fieldOfView = 60f;
		/// <summary>
		/// A fixed value here; Unity works the aspect out from the screen and the viewport rect.
		/// </summary>
		public float aspect = 16f / 9f;
		public float[] layerCullDistances = new float[32];
		public bool layerCullSpherical;

		// The camera tagged MainCamera, as Unity finds it.
		public static Camera main
		{
			// The camera's own enabled flag is not checked, while Unity's main returns the first
			// enabled camera with the tag.
			get
			{
				foreach (GameObject go in Engine.sceneObjects)
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && go.tag == "MainCamera" && go.activeInHierarchy)
					{
						return c;
					}
				}
				return null;
			}
		}

		// Nothing is drawn, so the screen is the camera's own frame: a point relative to the camera.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			return Quaternion.Inverse(transform.rotation) * (p - transform.position);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return transform.position + transform.rotation * p;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public int renderQueue;
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		/// <summary>
		/// Reading gives the stored material itself; Unity's renderer makes a copy of the material
		/// for itself on first access.
		/// </summary>
		public Material material;
		public bool enabled = true;
		public bool castShadows = true;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];
		public float startWidth;
		public float endWidth;

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		public void SetVertexCount(int count)
		{
			System.Array.Resize(ref positions, count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
			uv = new Vector2[0];
			colors = new Color[0];
		}

		/// <summary>
		/// Does nothing here, and so does RecalculateBounds; Unity computes them from the vertices
		/// and triangles.
		/// </summary>
		public void RecalculateNormals()
		{
		}

		public void RecalculateBounds()
		{
		}

		public void Optimize()
		{
		}
	}

	public class MeshFilter : Component
	{
		Mesh filterMesh;

		public Mesh mesh
		{
			get { return filterMesh ?? (filterMesh = new Mesh()); }
			set { filterMesh = value; }
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		/// <summary>
		/// Defaults to true here, while a new Unity collider is not a trigger.
		/// </summary>
		public bool isTrigger = true;

		// The world axis-aligned box.
		public virtual Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center = Vector3.zero;

		public override Bounds bounds
		{
			get
			{
				// Rotation is ignored: the box is the scaled size around the centre, while Unity's
				// bounds enclose the rotated box.
				Vector3 s = Vector3.Scale(transform.lossyScale, size);
				return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}

	public class MeshCollider : Collider
	{
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class Font : Object
	{
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Color[] pixels = new Color[0];
		public byte[] data;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public void SetPixels(Color[] colors)
		{
			// Keeps the caller's array itself, while Unity copies the pixel values into the
			// texture.
			pixels = colors;
		}

		public void Apply()
		{
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }

		// Placeholder clips have no length: a clip that does not loop has ended as soon as it starts.
		public void Play()
		{
			isPlaying = clip != null && loop;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Pause()
		{
			isPlaying = false;
		}
	}

	public class GUIStyle
	{
	}

	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style)
		{
		}
	}
}
