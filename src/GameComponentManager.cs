using UnityEngine;

public class GameComponentManager : MonoBehaviour {

	// 0 to 100, read by the loading bar and the start-up scene.
	public float PercentComplete = 0;

	void Start () {
		SaveDataGameComponent.Load ();
		PercentComplete = 100;
	}
}
