// Stand-in for the Unity engine: value types and static services (maths, random, time, input,
// screen, application).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

	public struct Vector3 {

		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
		public static Vector3 down { get { return new Vector3 (0, -1, 0); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }

		public float magnitude {
			get { return (float)Math.Sqrt (x * x + y * y + z * z); }
		}

		public Vector3 normalized {
			get { float m = magnitude; return m > 1e-5f ? this / m : zero; }
		}

		public void Normalize () {
			this = normalized;
		}

		public static float Distance (Vector3 a, Vector3 b) {
			return (a - b).magnitude;
		}

		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta) {
			Vector3 d = target - current;
			float m = d.magnitude;
			return m <= maxDistanceDelta || m == 0 ? target : current + d / m * maxDistanceDelta;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a) { return a * d; }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }

		// Equal when closer than the engine's tolerance.
		public static bool operator == (Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals (object other) { return other is Vector3 v && this == v; }
		public override int GetHashCode () { return HashCode.Combine (x, y, z); }
		public override string ToString () { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Vector2 {

		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Quaternion {
		/// <summary>
		/// This stub Quaternion has no components, so identity is only a default value, unlike
		/// Unity, whose identity is (0, 0, 0, 1).
		/// </summary>
		public static Quaternion identity { get { return new Quaternion (); } }
	}

	public struct Color {

		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color black { get { return new Color (0, 0, 0); } }
		public static Color white { get { return new Color (1, 1, 1); } }
		public static Color red { get { return new Color (1, 0, 0); } }
		public static Color green { get { return new Color (0, 1, 0); } }
		public static Color blue { get { return new Color (0, 0, 1); } }
		public static Color yellow { get { return new Color (1, 0.92f, 0.016f); } }
		public static Color magenta { get { return new Color (1, 0, 1); } }
		public static Color cyan { get { return new Color (0, 1, 1); } }

		/// <summary>
		/// Compares exactly here, while Unity's Color equality allows a small tolerance, so nearly
		/// equal colours that Unity calls equal differ in this stub.
		/// </summary>
		public static bool operator == (Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator != (Color x, Color y) { return !(x == y); }
		public override bool Equals (object other) { return other is Color c && this == c; }
		public override int GetHashCode () { return HashCode.Combine (r, g, b, a); }
	}

	public struct Bounds {

		public Vector3 center;
		public Vector3 size;

		// The edges count as inside.
		public bool Contains (Vector3 point) {
			Vector3 d = point - center;
			return Math.Abs (d.x) <= size.x * 0.5f && Math.Abs (d.y) <= size.y * 0.5f && Math.Abs (d.z) <= size.z * 0.5f;
		}
	}

	public static class Mathf {
		public static float Min (float a, float b) { return Math.Min (a, b); }
		public static float Sqrt (float f) { return (float)Math.Sqrt (f); }
		public static int FloorToInt (float f) { return (int)Math.Floor (f); }
	}

	public static class Random {

		static System.Random random = new System.Random ();

		public static void InitState (int seed) {
			random = new System.Random (seed);
		}

		// The top is excluded.
		public static int Range (int minInclusive, int maxExclusive) {
			return random.Next (minInclusive, maxExclusive);
		}
	}

	public static class Time {

		internal static int frameCount;

		// Every frame of the player lasts 0.02 s of game time.
		public static float deltaTime { get { return 0.02f; } }

		internal static float time { get { return frameCount * deltaTime; } }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input {

		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode> ();
		internal static bool mouseDown, mouseUp;

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKeyDown (KeyCode key) { return keysDown.Contains (key); }
		/// <summary>
		/// Only button 0 ever reports a press or release in this stub; Unity also reports the other
		/// mouse buttons.
		/// </summary>
		public static bool GetMouseButtonDown (int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp (int button) { return button == 0 && mouseUp; }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class HideInInspector : Attribute {
	}

	// Set by the host.
	public static class Screen {
		public static int width;
		public static int height;
	}

	public static class Application {
		// Tests may point it elsewhere.
		public static string persistentDataPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "Game");
	}
}
