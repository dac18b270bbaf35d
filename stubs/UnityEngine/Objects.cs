// Stand-in for the Unity engine (UnityEngine.dll): objects, game objects and their components.
// Written for building and running the game here without Unity; called members only.
// A destroyed object equals null, as in Unity; the player loop lives in Player.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;
		internal bool destroyed;
		internal readonly int id = nextId++;
		string _name = "";
		public virtual string name { get { return _name; } set { _name = value; } }
		public int GetInstanceID() { return id; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object o) { Player.DestroyLater(o, 0f); }
		public static void Destroy(Object o, float t) { Player.DestroyLater(o, t); }
		public static void DestroyImmediate(Object o) { Player.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o is Component ? ((Component)o).go : null);
			if (go != null) go.transform.root.go.keepOnLoad = true;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Player.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Player.Clone(original, null, null); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true, keepOnLoad, isTemplate;
		public string tag = "Untagged";
		public int layer;
		Transform _transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			_transform = new Transform();
			_transform.go = this;
			components.Add(_transform);
			Player.Register(this);
		}

		public Transform transform { get { return _transform; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy { get { return activeSelfFlag && (_transform.parent == null || _transform.parent.go.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value) { Player.SetActive(this, value); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t) { return Player.AddComponent(this, t); }
		public T GetComponent<T>() { foreach (Component c in components) if (c is T && !c.destroyed) return (T)(object)c; return default(T); }
		public Component GetComponent(string type) { foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c; return null; }
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> r = new List<T>();
			foreach (Transform t in transform.Descendants())
				if (includeInactive || t.go.activeInHierarchy) r.AddRange(t.go.GetComponents<T>());
			return r.ToArray();
		}
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split('/');
				foreach (GameObject go in Player.Objects())
					if (go.name == parts[0] && go.transform.parent == null && go.activeInHierarchy)
					{
						Transform t = go.transform.Find(string.Join("/", parts.Skip(1)));
						if (t != null && t.go.activeInHierarchy) return t.go;
					}
				return null;
			}
			foreach (GameObject go in Player.Objects()) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// A tag that is not defined gives an empty array here, and null from FindWithTag, unlike
		/// Unity, which throws for an undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Player.Objects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
	}

	public class MissingReferenceException : Exception { public MissingReferenceException(string m) : base(m) { } }

	public class Component : Object
	{
		internal GameObject go;
		/// <summary>As in Unity, a destroyed component's object and transform can no longer be reached.</summary>
		GameObject Alive { get { if (destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it."); return go; } }
		public GameObject gameObject { get { return Alive; } }
		public Transform transform { get { return Alive != null ? go.transform : null; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(string t) { return go.GetComponent(t); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public Renderer renderer { get { return go.renderer; } }
		public AudioSource audio { get { return go.audio; } }
		/// <summary>Copies the engine state of a component into its clone.</summary>
		internal virtual void CopyFrom(Component src, Func<object, object> remap) { }
	}

	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 p = position; Quaternion r = rotation;
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
				// Keeps world position and rotation but leaves localScale as it was, so the lossy
				// scale changes under a scaled parent; Unity also keeps the world scale as closely
				// as it can.
				position = p; rotation = r;
			}
		}
		internal void SetParentLocal(Transform p)
		{
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
		}
		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		internal IEnumerable<Transform> Descendants()
		{
			yield return this;
			foreach (Transform c in children.ToList()) foreach (Transform d in c.Descendants()) yield return d;
		}
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, q = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x != 0 ? q.x / s.x : 0, s.y != 0 ? q.y / s.y : 0, s.z != 0 ? q.z / s.z : 0);
		}
		internal override void CopyFrom(Component src, Func<object, object> remap)
		{
			Transform s = (Transform)src;
			localPosition = s.localPosition; localRotation = s.localRotation; localScale = s.localScale;
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
	}

	/// <summary>A script; the player loop calls its messages by name, as Unity does.</summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal readonly int order = Player.NextOrder();

		public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Player.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			IEnumerator e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			return Player.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { Player.StopCoroutines(this, methodName); }
		/// <summary>Nothing to cancel: the game calls no Invoke.</summary>
		public void CancelInvoke() { }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float waitUntil;
		internal int waitFrame;
		internal Coroutine waitFor;
		internal bool done;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Shader : Object { }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ImageSize.Read(data, out w, out h)) return false;
			// Reads only the width and height from a PNG or JPEG header and keeps no pixels; other
			// formats give false and leave the size unchanged, while Unity decodes the image.
			width = w; height = h; return true;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = new Vector2(1, 1);
		public Material(Material source)
		{
			name = source.name; color = source.color; mainTexture = source.mainTexture; shader = source.shader;
			mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
		}
		public Material(string name) { this.name = name; }
		/// <summary>
		/// Only "_Color" is stored; any other property name is dropped, while Unity keeps every
		/// named property on the material. SetTextureOffset below does the same with "_MainTex".
		/// </summary>
		public void SetColor(string property, Color c) { if (property == "_Color") color = c; }
		public void SetTextureOffset(string property, Vector2 o) { if (property == "_MainTex") mainTextureOffset = o; }
	}

	/// <summary>Draws nothing; keeps its materials, the first handed back as its own instance.</summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		bool instanced;
		/// <summary>The size of the mesh at scale 1 (a cube is 1x1x1).</summary>
		public Vector3 meshSize = Vector3.one;
		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; instanced = false; }
		}
		public Material material
		{
			get
			{
				if (sharedMaterial == null) return null;
				if (!instanced)
				{
					sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m) { name = m.name.EndsWith(" (Instance)") ? m.name : m.name + " (Instance)" }).ToArray();
					instanced = true;
				}
				return sharedMaterials[0];
			}
			set { sharedMaterial = value; }
		}
		public Material[] materials { get { Material m = material; return sharedMaterials; } set { sharedMaterials = value; instanced = true; } }
		/// <summary>
		/// Scales meshSize by the lossy scale and ignores rotation, unlike Unity, whose bounds is
		/// the axis-aligned box around the rotated mesh.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(transform.lossyScale, meshSize)); } }
		internal override void CopyFrom(Component src, Func<object, object> remap)
		{
			Renderer s = (Renderer)src;
			enabled = s.enabled; meshSize = s.meshSize; sharedMaterials = (Material[])s.sharedMaterials.Clone();
		}
	}
	public class MeshRenderer : Renderer { }

	/// <summary>A box of the object's scale around its position; Physics.Raycast hits it.</summary>
	public class Collider : Component
	{
		public bool enabled = true;
		/// <summary>
		/// A box of the lossy scale that ignores rotation and any collider size or center, unlike
		/// Unity, where a BoxCollider's bounds follow its size, center and rotation.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		internal override void CopyFrom(Component src, Func<object, object> remap) { enabled = ((Collider)src).enabled; }
	}
	public class BoxCollider : Collider { }

	/// <summary>Looks along +z from its position; screen and world points are exact inverses.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f, farClipPlane = 1000f;
		public float far { get { return farClipPlane; } set { farClipPlane = value; } }
		public float depth;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Player.Objects())
					if (go.tag == "MainCamera" && go.activeInHierarchy) { Camera c = go.GetComponent<Camera>(); if (c && c.enabled) return c; }
				return null;
			}
		}
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		/// <summary>
		/// Neither draws nor clears anything, unlike Unity, where Render draws the camera's view at
		/// once.
		/// </summary>
		public void Render() { }
		public void DoClear() { }

		float HalfHeight(float d) { return orthographic ? orthographicSize : d * (float)Math.Tan(fieldOfView * Math.PI / 360.0); }
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float hh = HalfHeight(s.z), hw = hh * aspect;
			// Only the position is used; the camera's rotation is never applied, unlike Unity,
			// where these conversions follow the camera's full transform. WorldToScreenPoint below
			// does the same.
			Vector3 p = transform.position;
			return new Vector3(p.x + (s.x / Screen.width * 2 - 1) * hw, p.y + (s.y / Screen.height * 2 - 1) * hh, p.z + s.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 p = transform.position;
			float d = w.z - p.z, hh = HalfHeight(d), hw = hh * aspect;
			return new Vector3(((w.x - p.x) / hw + 1) * Screen.width / 2, ((w.y - p.y) / hh + 1) * Screen.height / 2, d);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z)); }
		public Ray ScreenPointToRay(Vector3 s)
		{
			if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), Vector3.forward);
			return new Ray(transform.position, ScreenToWorldPoint(new Vector3(s.x, s.y, 1f)) - transform.position);
		}
		internal override void CopyFrom(Component src, Func<object, object> remap)
		{
			Camera s = (Camera)src;
			fieldOfView = s.fieldOfView; orthographic = s.orthographic; orthographicSize = s.orthographicSize; depth = s.depth; enabled = s.enabled;
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	/// <summary>Plays nothing; keeps the name of the last clip played.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		public float volume = 1f;
		public static readonly List<string> Played = new List<string>();
		public void Stop() { }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null && !mute) Played.Add(c.name); }
		internal override void CopyFrom(Component src, Func<object, object> remap)
		{
			AudioSource s = (AudioSource)src;
			clip = s.clip; loop = s.loop; mute = s.mute; volume = s.volume;
		}
	}

	public class Font : Object { }

	/// <summary>Text shown on screen; the host lists the active ones with what the GUI drew.</summary>
	public class GUIText : Behaviour
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public Color color = Color.white;
		public TextAnchor anchor;
		public Vector2 pixelOffset;
		public Material material = new Material("Font Material");
		internal override void CopyFrom(Component src, Func<object, object> remap)
		{
			GUIText s = (GUIText)src;
			text = s.text; font = s.font; fontSize = s.fontSize; color = s.color; anchor = s.anchor; pixelOffset = s.pixelOffset;
		}
	}

	public class TextAsset : Object
	{
		internal byte[] data;
		public TextAsset() { data = new byte[0]; }
		public string text { get { return new System.Text.UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
