using UnityEngine;

public class MusicBox : MonoBehaviour {

	static MusicBox _instance;

	void Start () {

		// Make sure there is only ever one instance of this object
		if (_instance == null) {

			// The first copy survives scene loads and plays; later copies destroy themselves so
			// music never doubles.
			_instance = this;
			DontDestroyOnLoad (gameObject);
			gameObject.GetComponent<AudioSource> ().Play ();

		} else {
			
			Destroy (gameObject);
		}
	}
}
