// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour):
// the hierarchy, components found by type, activation, Instantiate as a deep copy and Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Objects live in Engine's shared collections: a scene GameObject adds itself to sceneObjects
	/// when built, components join through Attach, Destroy only queues, and Messages and Cloner
	/// carry SendMessage, named coroutines, Invoke targets and Instantiate by reflection.
	/// </summary>
	public class Object
	{
		[SerializeField] string objectName = string.Empty;
		internal bool destroyed;

		// A component's name is its game object's.
		public string name
		{
			get
			{
				Component c = this as Component;
				return c != null && c.owner != null ? c.owner.name : objectName;
			}
			set
			{
				Component c = this as Component;
				if (c != null && c.owner != null)
				{
					c.owner.name = value;
				}
				else
				{
					objectName = value;
				}
			}
		}

		static bool Missing(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static implicit operator bool(Object o) { return !Missing(o); }

		public static bool operator ==(Object a, Object b)
		{
			if (Missing(a) || Missing(b))
			{
				return Missing(a) && Missing(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object o)
		{
			if (!Missing(o))
			{
				Engine.destroyQueue.Add(o);
			}
		}

		/// <summary>
		/// The empty body does nothing, unlike Unity, which keeps the object alive across scene
		/// loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object o)
		{
		}

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject;
			if (go == null)
			{
				// A component or other non-GameObject comes back as the same object, unlike Unity,
				// which clones the component's whole game object and returns the copied component.
				return original;
			}
			return Cloner.Clone(go);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			GameObject go = copy as GameObject;
			if (go != null)
			{
				go.transform.position = position;
				go.transform.rotation = rotation;
			}
			return copy;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.sceneObjects.ToArray())
			{
				if (go.activeInHierarchy)
				{
					Component c = go.GetComponent(type);
					if (c != null)
					{
						return c;
					}
				}
			}
			return null;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool asset;
		[SerializeField] bool active = true;
		[SerializeField] string objectTag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Engine.sceneObjects.Add(this);
			AddComponent<Transform>();
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			if (!asset)
			{
				Engine.sceneObjects.Add(this);
			}
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }

		public string tag
		{
			get { return objectTag; }
			// Any string is accepted here, unlike Unity, which throws for a tag that is not
			// defined.
			set { objectTag = value; }
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				Transform p = transform.parent;
				return active && !destroyed && (p == null || p.gameObject.activeInHierarchy);
			}
		}

		internal void SetActiveSilently(bool value)
		{
			active = value;
		}

		public void SetActive(bool value)
		{
			if (active == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy)
			{
				Engine.Activated(this);
			}
			else if (was && !activeInHierarchy)
			{
				Engine.Deactivated(this);
			}
		}

		public T GetComponent<T>() where T : class
		{
			return GetComponent(typeof(T)) as T;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : class
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
		{
			List<T> result = new List<T>();
			Collect(transform, result, includeInactive);
			return result.ToArray();
		}

		static void Collect<T>(Transform t, List<T> result, bool includeInactive) where T : class
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in t.gameObject.components)
			{
				if (c is T && !c.destroyed)
				{
					result.Add(c as T);
				}
			}
			foreach (Transform child in t.children)
			{
				Collect(child, result, includeInactive);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			return c;
		}

		public Component AddComponent(string typeName)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null);
			return type == null ? null : AddComponent(type);
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			Engine.Added(c);
		}

		/// <summary>
		/// A name that no component defines is silently ignored here, unlike Unity, whose default
		/// options log an error when nothing receives the message.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour)
				{
					Messages.Call(c, methodName, value);
				}
			}
		}

		// Unity 4 shortcuts.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public static GameObject Find(string path)
		{
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject go in Engine.sceneObjects)
			{
				if (go.name == parts[parts.Length - 1] && go.activeInHierarchy && Engine.MatchesPath(go.transform, parts))
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			go.AddComponent<BoxCollider>();
			return go;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : class { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class { return owner.GetComponentsInChildren<T>(includeInactive); }

		public Renderer renderer { get { return owner.renderer; } }
		public Collider collider { get { return owner.collider; } }
		public Camera camera { get { return owner.camera; } }
		public AudioSource audio { get { return owner.audio; } }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
				{
					return;
				}
				isEnabled = value;
				// Only enabling calls into the engine; turning a behaviour off runs nothing here,
				// unlike Unity, which sends OnDisable.
				if (value && owner != null && owner.activeInHierarchy)
				{
					Engine.Enabled(this);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			IEnumerator routine = (IEnumerator)Messages.Call(this, methodName, null);
			return Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, methodName);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, at = Time.time + time });
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
		}

		public void CancelInvoke()
		{
			Engine.invokes.RemoveAll(i => i.target == this);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	// Finds and calls a behaviour's message methods by name, public or private, as the engine does.
	static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			MethodInfo found;
			if (!cache.TryGetValue((type, name), out found))
			{
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				}
				cache[(type, name)] = found;
			}
			return found;
		}

		internal static object Call(Component target, string name, object argument)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null)
			{
				return null;
			}
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { argument });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(target.GetType().Name + "." + name + ": " + e.InnerException);
				return null;
			}
		}
	}

	// Instantiate: copies a hierarchy with its components and serialized fields, re-pointing the references
	// that lead inside the copied hierarchy.
	static class Cloner
	{
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyObjects(original, null, map);
			copy.name = original.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
			{
				if (pair.Key is Component)
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			Engine.Register(copy);
			return copy;
		}

		static GameObject CopyObjects(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(original.name, true);
			copy.tag = original.tag;
			copy.layer = original.layer;
			copy.SetActiveSilently(original.activeSelf);
			map[original] = copy;
			foreach (Component c in original.components)
			{
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.owner = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			Transform t = copy.transform;
			t.Init(original.transform);
			t.SetParentSilently(parent);
			foreach (Transform child in original.transform.children)
			{
				CopyObjects(child.gameObject, t, map);
			}
			return copy;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType) || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))
					{
						continue;
					}
					f.SetValue(to, Repoint(f.GetValue(from), map));
				}
			}
		}

		static object Repoint(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(Repoint(array.GetValue(i), map), i);
				}
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(Repoint(item, map));
				}
				return copy;
			}
			return value;
		}
	}
}
