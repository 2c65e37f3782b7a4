// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {

		public string name;
		internal bool destroyed;

		// As in the engine, a destroyed Object compares equal to null.
		public static bool operator == (Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals (object other) {
			return base.Equals (other);
		}

		public override int GetHashCode () {
			return base.GetHashCode ();
		}

		// Copies the GameObject with its components, their field values and its children; references
		// inside the copied hierarchy point to the copies. The copy is always active.
		public static T Instantiate<T> (T original) where T : Object {
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			GameObject copy = source.Copy (map);
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component) {
					CopyFields (pair.Key, pair.Value, map);
				}
			}
			copy.name = source.name + "(Clone)";
			// Unity instead gives the clone the original's own active state, so an inactive
			// original gives an inactive clone.
			copy.SetActive (true);
			return (T)map [original];
		}

		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation) {
			GameObject copy = Instantiate (original);
			// The rotation argument is ignored here, unlike Unity, which also sets the clone's
			// rotation.
			copy.transform.position = position;
			return copy;
		}

		static void CopyFields (Object from, Object to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType (); t != typeof (Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Private fields without SerializeField are copied here too, unlike Unity,
					// which copies only serialized fields. Readonly and NonSerialized fields are
					// skipped, as in Unity.
					if (f.IsInitOnly || f.IsDefined (typeof (NonSerializedAttribute), false)) {
						continue;
					}
					object value = f.GetValue (from);
					if (value is Object o && map.TryGetValue (o, out Object mapped)) {
						value = mapped;
					}
					f.SetValue (to, value);
				}
			}
		}

		// Carried out at the end of the frame, or after t seconds of game time.
		public static void Destroy (Object obj, float t = 0) {
			Player.destroys.Add ((obj, Time.time + t));
		}

		public static void DontDestroyOnLoad (Object target) {
			(target as GameObject ?? ((Component)target).gameObject).keep = true;
		}

		public static T FindObjectOfType<T> () where T : Object {
			return FindObjectsOfType<T> ().FirstOrDefault ();
		}

		public static T[] FindObjectsOfType<T> () where T : Object {
			return GameObject.all.Where (g => g.activeInHierarchy).SelectMany (g => g.components).OfType<T> ().ToArray ();
		}
	}

	public sealed class GameObject : Object {

		internal static List<GameObject> all = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();
		internal bool keep;

		public bool activeSelf { get; private set; } = true;

		public GameObject (string name) {
			this.name = name;
			all.Add (this);
			Attach (new Transform ());
		}

		public Transform transform {
			get { return (Transform)components [0]; }
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value) {
			activeSelf = value;
			Player.Wake (this);
		}

		// Adding a RectTransform replaces the Transform, as in the engine.
		public T AddComponent<T> () where T : Component {
			T c = Activator.CreateInstance<T> ();
			if (c is Transform) {
				components.RemoveAt (0);
				components.Insert (0, c);
				c.go = this;
			} else {
				Attach (c);
			}
			Player.Wake (this);
			return c;
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		void Attach (Component c) {
			c.go = this;
			components.Add (c);
		}

		internal GameObject Copy (Dictionary<Object, Object> map) {
			GameObject copy = new GameObject (name);
			copy.activeSelf = activeSelf;
			map [this] = copy;
			copy.components.Clear ();
			foreach (Component c in components) {
				Component n = (Component)Activator.CreateInstance (c.GetType ());
				copy.Attach (n);
				map [c] = n;
			}
			foreach (Transform child in transform.children) {
				child.gameObject.Copy (map).transform.SetParent (copy.transform, false);
			}
			return copy;
		}
	}

	public class Component : Object {

		internal GameObject go;

		public GameObject gameObject {
			get { return go; }
		}

		public Transform transform {
			get { return go.transform; }
		}

		public T GetComponent<T> () {
			return go.GetComponent<T> ();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {

		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;

		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo> ();

		// Runs the body at once up to its first yield, then on as the player loop finds it due.
		public void StartCoroutine (IEnumerator routine) {
			Player.StartCoroutine (this, routine);
		}

		// Calls the message by that name whatever its access; an IEnumerator one runs as a coroutine.
		internal void Send (string message) {
			if (!messages.TryGetValue ((GetType (), message), out MethodInfo m)) {
				for (Type t = GetType (); m == null && t != typeof (MonoBehaviour); t = t.BaseType) {
					m = t.GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
				}
				messages [(GetType (), message)] = m;
			}
			object result = m?.Invoke (this, BindingFlags.DoNotWrapExceptions, null, null, null);
			if (result is IEnumerator routine) {
				StartCoroutine (routine);
			}
		}
	}
}
