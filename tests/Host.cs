using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

static class Host {

	static StringWriter output;

	// Starts the game afresh from a scene, as the example does, with an empty save folder and
	// the printed lines captured.
	public static void Open (int scene) {
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform> ()) {
			UnityEngine.Object.Destroy (t.gameObject);
		}
		Console.SetOut (output = new StringWriter ());
		Application.persistentDataPath = Path.Combine (Path.GetTempPath (), Path.GetRandomFileName ());
		SaveDataGameComponent.Load ();
		GameThemeController.isBlack = true;
		UnityEngine.Random.InitState (1);
		Scenes.Register ();
		SceneManager.LoadScene (scene);
		Player.Frame ();
	}

	// Opens the game and, while the new pieces are still falling, colours them in a pattern with
	// no line and no possible move, but for these cells; the caller lets them land.
	public static GameBoardController Board (params (int x, int y, char colour)[] cells) {
		Open (2);
		Player.Frame ();
		foreach (GameBoardPiece p in GameBoardPiece.allPieces) {
			char c = cells.Where (cell => cell.x == p.x && cell.y == p.y).Select (cell => cell.colour).DefaultIfEmpty ("RGBYM" [(p.x + 2 * p.y) % 5]).First ();
			p.pieceColor = p.spr_renderer.color = new Color[] { Color.red, Color.green, Color.blue, Color.yellow, Color.magenta } ["RGBYM".IndexOf (c)];
		}
		return GameBoardController.gameboardController;
	}

	public static GameBoardPiece At (int x, int y) {
		return GameBoardController.theGrid [x, y];
	}

	public static void Drag (int x1, int y1, int x2, int y2) {
		Vector3 from = At (x1, y1).transform.position, to = At (x2, y2).transform.position;
		Player.Drag (from.x, from.y, to.x, to.y);
	}

	// How often the game has printed this line.
	public static int Count (string line) {
		return output.ToString ().Split (Environment.NewLine).Count (l => l == line);
	}
}
