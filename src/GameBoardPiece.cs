using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameBoardPiece : MonoBehaviour {

	// Every live piece, and those still on their way to their slot.
	public static List<GameBoardPiece> allPieces = new List<GameBoardPiece> ();
	public static List<GameBoardPiece> allMovingPieces = new List<GameBoardPiece> ();

	// The slot on the board.
	public int x;
	public int y;
	public Color pieceColor;
	public SpriteRenderer spr_renderer;

	// Slots per second.
	public float speed = 10;

	void Awake () {
		allPieces.Add (this);
	}

	Vector3 Slot () {
		return new Vector3 (x, y, 0) * transform.parent.GetComponent<GameBoardPiece_spawner> ().pieceSize;
	}

	void Update () {

		// A piece away from its slot moves there at a steady speed.
		Vector3 slot = Slot ();
		if (transform.localPosition != slot) {
			if (!allMovingPieces.Contains (this))
				allMovingPieces.Add (this);
			transform.localPosition = Vector3.MoveTowards (transform.localPosition, slot, speed * Time.deltaTime);
		}
	}

	void LateUpdate () {

		// The last piece to arrive tells the board that everything has settled.
		if (allMovingPieces.Contains (this) && transform.localPosition == Slot ()) {
			allMovingPieces.Remove (this);
			if (allMovingPieces.Count == 0)
				GameBoardController.gameboardController.AllPiecesAreDoneMoving ();
		}
	}

	void OnDestroy () {
		allPieces.Remove (this);
		allMovingPieces.Remove (this);
	}

	public void Pop () {
		GetComponent<Animator> ().SetTrigger ("Pop");
	}

	// Waits timeToDie, pops, waits delay, then hides the sprite.
	public IEnumerator Decay (float timeToDie, float delay) {
		yield return new WaitForSeconds (timeToDie);
		Pop ();
		yield return new WaitForSeconds (delay);
		spr_renderer.enabled = false;
	}

	public void Die (float delay) {
		StartCoroutine (Decay (delay, 0));
	}
}
