/*
 * Waits each frame until the manager reports 100 percent, pauses one second, then loads build
 * scene 1 asynchronously in place of the current scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneController_startUp : MonoBehaviour {

	public GameComponentManager manager;

	IEnumerator Start () {

		while (manager.PercentComplete < 100) {
			yield return null;
		}

		yield return new WaitForSeconds (1f);
		SceneManager.LoadSceneAsync (1, LoadSceneMode.Single);
	}

	void Update () {
		
	}
}
