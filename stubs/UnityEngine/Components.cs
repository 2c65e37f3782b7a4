// Stand-in for the Unity engine: the built-in components the game uses, and the coroutine yields.
// Sprites are drawn by Player.Picture; sounds are printed in place of an audio device.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	// One screen pixel is one world unit at the same origin.
	public class Camera : Behaviour {
		public Vector3 ScreenToWorldPoint (Vector3 position) {
			return new Vector3 (position.x, position.y, transform.position.z);
		}
	}

	public class Canvas : Behaviour {
	}

	// Every sprite is a one-unit square.
	public class SpriteRenderer : Behaviour {

		public Color color = Color.white;

		public Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				return new Bounds { center = transform.position, size = new Vector3 (Math.Abs (s.x), Math.Abs (s.y), 0) };
			}
		}
	}

	public class Animator : Behaviour {

		// Every trigger set, in order; the picture shows those it has not shown yet.
		[NonSerialized] public List<string> triggers = new List<string> ();
		[NonSerialized] internal int shown;

		public void SetTrigger (string name) {
			triggers.Add (name);
		}
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {

		public AudioClip clip;

		public void Play () {
			PlayOneShot (clip);
		}

		public void PlayOneShot (AudioClip clip) {
			Console.WriteLine ("sound: " + clip.name);
		}
	}

	public class ParticleSystem : Component {

		[NonSerialized] Color startColor = Color.white;

		public MainModule main {
			get { return new MainModule { system = this }; }
		}

		public struct MainModule {

			internal ParticleSystem system;

			public Color startColor {
				get { return system.startColor; }
				set { system.startColor = value; }
			}
		}
	}

	public sealed class WaitForSeconds {

		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame {
	}
}
