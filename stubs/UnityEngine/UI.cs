// Stand-in for the Unity engine: UnityEngine.UI, UnityEngine.Events and UnityEngine.SceneManagement.
using System.Collections.Generic;

namespace UnityEngine.Events {

	public delegate void UnityAction ();
	public delegate void UnityAction<T0> (T0 arg0);

	public class UnityEvent {

		List<UnityAction> listeners = new List<UnityAction> ();

		public void AddListener (UnityAction call) { listeners.Add (call); }

		public void Invoke () {
			foreach (UnityAction call in listeners.ToArray ()) {
				call ();
			}
		}
	}

	public class UnityEvent<T0> {

		List<UnityAction<T0>> listeners = new List<UnityAction<T0>> ();

		public void AddListener (UnityAction<T0> call) { listeners.Add (call); }

		public void Invoke (T0 arg0) {
			foreach (UnityAction<T0> call in listeners.ToArray ()) {
				call (arg0);
			}
		}
	}
}

namespace UnityEngine.UI {

	using UnityEngine.Events;

	public class Graphic : Behaviour {
		public Color color = Color.white;
	}

	public class Text : Graphic {
		public string text = "";
	}

	public class Image : Graphic {
	}

	public class Slider : Behaviour {

		float _value;

		public float maxValue = 1;

		// Kept within 0 and maxValue.
		public float value {
			get { return _value; }
			set { _value = System.Math.Clamp (value, 0, maxValue); }
		}
	}

	public class Button : Behaviour {
		public UnityEvent onClick = new UnityEvent ();
	}

	public class Toggle : Behaviour {

		bool _isOn;

		public UnityEvent<bool> onValueChanged = new UnityEvent<bool> ();

		// A change invokes onValueChanged.
		public bool isOn {
			get { return _isOn; }
			set {
				if (_isOn != value) {
					_isOn = value;
					onValueChanged.Invoke (value);
				}
			}
		}
	}
}

namespace UnityEngine.SceneManagement {

	public enum LoadSceneMode { Single, Additive }

	// The load happens at the end of the frame, by the builder the host registered for that index.
	public static class SceneManager {

		public static void LoadScene (int sceneBuildIndex) {
			Player.pendingScene = sceneBuildIndex;
		}

		/// <summary>
		/// The mode is ignored here, so Additive also clears the current scene, unlike Unity, which
		/// keeps it loaded; this stub also returns nothing, where Unity returns an AsyncOperation.
		/// </summary>
		public static void LoadSceneAsync (int sceneBuildIndex, LoadSceneMode mode) {
			Player.pendingScene = sceneBuildIndex;
		}
	}
}
