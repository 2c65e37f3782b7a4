using System.Collections.Generic;
using UnityEngine;

public class GameBoardPiece_spawner : MonoBehaviour {

	public float pieceSize = 1;
	public Color[] colors;
	// The board's place in the UI; the board is scaled and centred to fit inside it.
	public RectTransform gameBoard_uiRep;
	public GameObject piece_pfb;

	GameBoardController board;

	void Start () {

		board = GetComponent<GameBoardController> ();
		GameBoardController.theGrid = new GameBoardPiece[board.width, board.height];

		Vector3[] fourCorners = new Vector3[4];
		gameBoard_uiRep.GetWorldCorners (fourCorners);

		float scale = Mathf.Min ((fourCorners [2].x - fourCorners [0].x) / (pieceSize * board.width), (fourCorners [2].y - fourCorners [0].y) / (pieceSize * board.height));
		transform.localScale = new Vector3 (scale, scale, scale);
		// Slot 0,0 sits half a piece inside the corner of the centred board.
		transform.position = gameBoard_uiRep.position - new Vector3 (board.width - 1, board.height - 1, 0) * (pieceSize * scale * 0.5f);

		// A full board drops in from above.
		for (int x = 0; x < board.width; x++) {
			for (int y = 0; y < board.height; y++) {
				Spawn (x, y, board.height + y);
			}
		}
	}

	/// <summary>
	/// Destroys these pieces. In each column the pieces left fall to fill the gaps, and new pieces
	/// come in from above into its top slots.
	/// </summary>
	public void ReplaceThesePieces (List<GameBoardPiece> pieces) {

		for (int x = 0; x < board.width; x++) {
			int removed = 0;
			for (int y = 0; y < board.height; y++) {
				GameBoardPiece piece = GameBoardController.theGrid [x, y];
				if (pieces.Contains (piece)) {
					Destroy (piece.gameObject);
					removed++;
				} else {
					piece.y -= removed;
				}
			}
			for (int i = 0; i < removed; i++) {
				Spawn (x, board.height - removed + i, board.height + i);
			}
		}
	}

	void Spawn (int x, int y, int startY) {

		GameBoardPiece piece = Instantiate (piece_pfb).GetComponent<GameBoardPiece> ();
		piece.transform.SetParent (transform, false);
		piece.transform.localPosition = new Vector3 (x, startY, 0) * pieceSize;
		piece.x = x;
		piece.y = y;
		piece.pieceColor = colors [Random.Range (0, colors.Length)];
		piece.spr_renderer.color = piece.pieceColor;
	}
}
