// Stand-in for the Unity engine's player loop and renderer (not an engine API): runs frames,
// feeds typed input, loads the scenes the host registers and draws the screen as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine {

	public static class Player {

		// The builders that stand in for the engine's scene files, by build index.
		public static Dictionary<int, Action> scenes = new Dictionary<int, Action> ();

		internal static int? pendingScene;
		internal static List<(Object obj, float time)> destroys = new List<(Object, float)> ();
		static List<Routine> routines = new List<Routine> ();
		static bool loading;

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public float until;
		}

		// One frame of 0.02 s.
		public static void Frame () {
			Time.frameCount++;
			foreach (MonoBehaviour b in Running ()) {
				if (!b.started) {
					b.started = true;
					b.Send ("Start");
				}
			}
			Send ("Update");
			Resume (false);
			Send ("LateUpdate");
			Resume (true);
			foreach ((Object obj, float time) d in destroys.Where (d => d.time <= Time.time + 1e-4f).ToList ()) {
				destroys.Remove (d);
				Remove (d.obj);
			}
			if (pendingScene != null) {
				Load (pendingScene.Value);
			}
			Input.keysDown.Clear ();
			Input.mouseDown = Input.mouseUp = false;
		}

		public static void Wait (float seconds) {
			for (int i = (int)Math.Round (seconds / Time.deltaTime); i > 0; i--) {
				Frame ();
			}
		}

		// Mouse button 0 goes down at the first point for one frame and up at the second in the next.
		public static void Drag (float x1, float y1, float x2, float y2) {
			Input.mousePosition = new Vector3 (x1, y1, 0);
			Input.mouseDown = true;
			Frame ();
			Input.mousePosition = new Vector3 (x2, y2, 0);
			Input.mouseUp = true;
			Frame ();
		}

		public static void Key (KeyCode key) {
			Input.keysDown.Add (key);
			Frame ();
		}

		public static void Click (string name) {
			GameObject go = GameObject.all.FirstOrDefault (g => g.name == name && g.activeInHierarchy);
			if (go == null) {
				Console.WriteLine ("nothing to click named " + name);
				return;
			}
			go.GetComponent<Button> ()?.onClick.Invoke ();
			Toggle toggle = go.GetComponent<Toggle> ();
			if (toggle != null) {
				toggle.isOn = !toggle.isOn;
			}
			Frame ();
		}

		// Reads commands until quit or the end of input, printing the picture after each.
		public static void Run (TextReader input) {
			Console.Write (Picture ());
			string line;
			while ((line = input.ReadLine ()) != null) {
				string[] w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
				if (w.Length == 0) {
					continue;
				}
				try {
					switch (w [0]) {
					case "quit":
						return;
					case "wait":
						Wait (Number (w [1]));
						break;
					case "drag":
						Drag (Number (w [1]), Number (w [2]), Number (w [3]), Number (w [4]));
						break;
					case "key":
						Key (Enum.Parse<KeyCode> (w [1], true));
						break;
					case "click":
						Click (w [1]);
						break;
					default:
						throw new FormatException ();
					}
				} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
					Console.WriteLine ("commands: wait S, drag X1 Y1 X2 Y2, key NAME, click NAME, quit");
					continue;
				}
				Console.Write (Picture ());
			}
		}

		static float Number (string s) {
			return float.Parse (s, CultureInfo.InvariantCulture);
		}

		// The screen as text, top row first: each pixel is the letter of the basic colour nearest to
		// the sprite that covers its centre, lower case where its Animator was triggered since the
		// last picture; then a line for each enabled Text, Image and Slider.
		public static string Picture () {
			StringBuilder s = new StringBuilder ();
			SpriteRenderer[] sprites = Object.FindObjectsOfType<SpriteRenderer> ().Where (r => r.enabled).ToArray ();
			Bounds[] bounds = sprites.Select (r => r.bounds).ToArray ();
			for (int y = Screen.height - 1; y >= 0; y--) {
				for (int x = 0; x < Screen.width; x++) {
					int top = -1;
					for (int i = 0; i < sprites.Length; i++) {
						Bounds b = bounds [i];
						if (b.Contains (new Vector3 (x + 0.5f, y + 0.5f, b.center.z)) && (top < 0 || b.center.z <= bounds [top].center.z)) {
							top = i;
						}
					}
					Animator animator = top < 0 ? null : sprites [top].GetComponent<Animator> ();
					char c = top < 0 ? '.' : Letter (sprites [top].color);
					s.Append (animator != null && animator.triggers.Count > animator.shown ? char.ToLower (c) : c);
				}
				s.AppendLine ();
			}
			foreach (Animator a in Object.FindObjectsOfType<Animator> ()) {
				a.shown = a.triggers.Count;
			}
			foreach (Behaviour b in Object.FindObjectsOfType<Behaviour> ().Where (b => b.enabled)) {
				string name = b.gameObject.name;
				if (b is Text text) {
					s.AppendLine (name + ": " + text.text + " [" + Letter (text.color) + "]");
				} else if (b is Image image) {
					s.AppendLine (name + " [" + Letter (image.color) + "]");
				} else if (b is Slider slider) {
					s.AppendLine (string.Format (CultureInfo.InvariantCulture, "{0}: {1:0.##}/{2:0.##}", name, slider.value, slider.maxValue));
				}
			}
			return s.ToString ();
		}

		static char Letter (Color c) {
			Color[] basic = { Color.red, Color.green, Color.blue, Color.yellow, Color.magenta, Color.cyan, Color.white, Color.black };
			return "RGBYMCWK" [Enumerable.Range (0, basic.Length).OrderBy (i => {
				Color d = basic [i];
				return (d.r - c.r) * (d.r - c.r) + (d.g - c.g) * (d.g - c.g) + (d.b - c.b) * (d.b - c.b);
			}).First ()];
		}

		// Awake and OnEnable for the behaviours of an active object that have not woken yet; during a
		// scene load they wait until the whole scene is built.
		internal static void Wake (GameObject go) {
			if (loading || !go.activeInHierarchy) {
				return;
			}
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour> ().ToList ()) {
				if (!b.awoken) {
					b.awoken = true;
					b.Send ("Awake");
					if (b.enabled) {
						b.Send ("OnEnable");
					}
				}
			}
			foreach (Transform child in go.transform.children.ToList ()) {
				Wake (child.gameObject);
			}
		}

		// Every object not kept by DontDestroyOnLoad goes, then the registered builder makes the scene.
		static void Load (int index) {
			pendingScene = null;
			foreach (GameObject go in GameObject.all.Where (g => g.transform.parent == null && !g.keep).ToList ()) {
				Remove (go);
			}
			loading = true;
			scenes [index] ();
			loading = false;
			foreach (GameObject go in GameObject.all.Where (g => g.transform.parent == null).ToList ()) {
				Wake (go);
			}
		}

		static void Remove (Object obj) {
			if (obj.destroyed) {
				return;
			}
			if (obj is GameObject go) {
				foreach (Transform child in go.transform.children.ToList ()) {
					Remove (child.gameObject);
				}
				foreach (Component c in go.components) {
					if (c is MonoBehaviour b && b.awoken) {
						b.Send ("OnDestroy");
					}
					c.destroyed = true;
				}
				go.transform.SetParent (null, true);
				GameObject.all.Remove (go);
			} else if (obj is Component component) {
				component.gameObject.components.Remove (component);
			}
			obj.destroyed = true;
		}

		static List<MonoBehaviour> Running () {
			return Object.FindObjectsOfType<MonoBehaviour> ().Where (b => b.awoken && b.enabled).ToList ();
		}

		// Update and LateUpdate run only while the behaviour is enabled and its object active.
		static void Send (string message) {
			foreach (MonoBehaviour b in Running ()) {
				if (b.started && b.enabled && b.gameObject.activeInHierarchy && !b.destroyed) {
					b.Send (message);
				}
			}
		}

		internal static void StartCoroutine (MonoBehaviour owner, IEnumerator body) {
			Routine r = new Routine { owner = owner, body = body };
			if (Step (r)) {
				routines.Add (r);
			}
		}

		static bool Step (Routine r) {
			if (!r.body.MoveNext ()) {
				return false;
			}
			r.frame = Time.frameCount;
			if (r.body.Current is WaitForSeconds wait) {
				r.until = Time.time + wait.seconds;
			}
			return true;
		}

		// Resumes the coroutines that are due; a destroyed or inactive owner ends its coroutines, a
		// disabled one does not.
		static void Resume (bool endOfFrame) {
			foreach (Routine r in routines.ToList ()) {
				if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) {
					routines.Remove (r);
					continue;
				}
				object w = r.body.Current;
				bool due = endOfFrame ? w is WaitForEndOfFrame : !(w is WaitForEndOfFrame) && r.frame < Time.frameCount && (!(w is WaitForSeconds) || Time.time >= r.until - 1e-4f);
				if (due && !Step (r)) {
					routines.Remove (r);
				}
			}
		}
	}
}
