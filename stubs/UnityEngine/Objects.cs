// Stand-in for the Unity engine (UnityEngine): objects, GameObjects, components and transforms,
// written plainly so that a game's scripts run without Unity. Not the engine itself.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object compares equal to null and is false as a bool, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		/// <summary>
		/// Equals here compares references only, so a destroyed object is not Equal to null, unlike
		/// Unity, where Equals treats it as null just as == does.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject go = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = Engine.Clone(go);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			// Returns the copied GameObject even when a component was passed in, unlike Unity,
			// which returns the matching component of the copy.
			return copy;
		}

		public static void Destroy(Object obj) { if (obj != null) Engine.destroyQueue.Add(obj); }

		public static void DestroyImmediate(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				go.transform.SetParentRaw(null);
				Engine.DestroyTree(go);
			}
			else if (obj is Component c)
			{
				c.gameObject.components.Remove(c);
				if (c is MonoBehaviour mb) Engine.behaviours.Remove(mb);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			go.transform.root.gameObject.keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy && !go.isAsset)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c)) return c;
			return null;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keep, asset;
		bool active = true;
		Transform cachedTransform;

		/// <summary>
		/// Any string can be stored as the tag here, unlike Unity, which throws when the tag has
		/// not been defined.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			cachedTransform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Transform transform { get { return cachedTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal bool isAsset { get { return transform.root.gameObject.asset; } }

		/// <summary>
		/// Only the flag changes, while Unity would also call OnEnable or OnDisable on the affected
		/// behaviours.
		/// </summary>
		public void SetActive(bool value) { active = value; }

		public static GameObject Find(string name)
		{
			// Only a whole-name match counts, while Unity also reads a name containing '/' as a
			// path down the hierarchy.
			foreach (GameObject go in Engine.objects)
				if (go.name == name && go.activeInHierarchy && !go.isAsset) return go;
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			c.owner = this;
			components.Add(c);
			if (c is MonoBehaviour mb)
			{
				Engine.SerializerDefaults(mb);
				if (!isAsset)
				{
					Engine.behaviours.Add(mb);
					Engine.Awake(mb);
				}
			}
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components) if (c is T t) return t;
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			Engine.Walk(transform, tr => { foreach (Component c in tr.gameObject.components) if (c is T t) found.Add(t); });
			return found.ToArray();
		}

		public void SendMessage(string methodName) { Engine.Send(this, methodName); }

		public void BroadcastMessage(string methodName)
		{
			Engine.Walk(transform, tr => tr.gameObject.SendMessage(methodName));
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void BroadcastMessage(string methodName) { owner.BroadcastMessage(methodName); }

		public Renderer renderer { get { return owner.renderer; } }
		public Collider collider { get { return owner.collider; } }
		public Animation animation { get { return owner.animation; } }
		public ParticleSystem particleSystem { get { return owner.particleSystem; } }
		public ParticleEmitter particleEmitter { get { return owner.particleEmitter; } }

		// Called once a frame by the engine loop for components that change over time.
		internal virtual void Tick(float deltaTime) { }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
	}

	public class ContextMenu : Attribute
	{
		public ContextMenu(string name) { }
	}

	public class Transform : Component
	{
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				// Setting the parent keeps the world pose.
				Vector3 position = this.position, scale = lossyScale;
				Quaternion rotation = this.rotation;
				SetParentRaw(value);
				this.position = position;
				this.rotation = rotation;
				localScale = value == null ? scale : Vector3.Scale(scale, Inverse(value.lossyScale));
			}
		}

		internal void SetParentRaw(Transform value)
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null) value.children.Add(this);
		}

		internal List<Transform> Children { get { return children; } }

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Transform FindChild(string name)
		{
			// Only direct children with that exact name are found, unlike Unity, which also
			// accepts a '/'-separated path.
			foreach (Transform child in children) if (child.name == name) return child;
			return null;
		}

		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set
			{
				// Unity normalizes what it is given; a zero quaternion counts as no rotation.
				float n = (float)Math.Sqrt(value.x * value.x + value.y * value.y + value.z * value.z + value.w * value.w);
				value = n < 1e-6f ? Quaternion.identity : new Quaternion(value.x / n, value.y / n, value.z / n, value.w / n);
				localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
			}
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			return Vector3.Scale(Inverse(lossyScale), Quaternion.Inverse(rotation) * (point - position));
		}

		static Vector3 Inverse(Vector3 s)
		{
			return new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z);
		}

		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
		public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }
	}
}
