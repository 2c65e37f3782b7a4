using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

static class Host {

	// Starts the game afresh from a scene, as the example does, with an empty save folder.
	public static void Open (int scene) {
		foreach (Transform t in Object.FindObjectsOfType<Transform> ()) {
			Object.Destroy (t.gameObject);
		}
		Application.persistentDataPath = Path.Combine (Path.GetTempPath (), Path.GetRandomFileName ());
		SaveDataGameComponent.Load ();
		GameThemeController.isBlack = true;
		Scenes.Register ();
		SceneManager.LoadScene (scene);
		Player.Frame ();
	}
}
