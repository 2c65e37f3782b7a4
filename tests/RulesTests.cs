/*
 * Checks input and end-of-board rules on boards set up by Host.Board. A drag released on its own
 * piece or off the board swaps nothing. A settled board with a move left keeps its pieces, and one
 * with no move spends a shuffle, or ends the game when none remain.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests {

	[Fact]
	public void DragReleasedOnTheSamePieceOrOffTheBoardSwapsNothing () {
		Host.Board ((0, 0, 'M'), (1, 0, 'M'));
		Player.Wait (2);
		GameBoardPiece piece = Host.At (0, 0);
		Vector3 p = piece.transform.position;
		Player.Drag (p.x, p.y, p.x, p.y);
		Player.Drag (p.x, p.y, p.x - 4, p.y);
		// A later press and release away from the board selects nothing either.
		Player.Drag (p.x - 6, p.y, p.x - 2, p.y + 4);
		Player.Wait (0.5f);
		Assert.Equal ((0, 0), (piece.x, piece.y));
		Assert.Equal (0, Host.Count ("sound: wrong"));
	}

	[Fact]
	public void SettledBoardKeepsItsPiecesWhileAMoveIsLeftElseShufflesOrEndsTheGame () {
		Host.Board ((0, 0, 'M'), (1, 0, 'M'));
		Player.Wait (2);
		List<GameBoardPiece> before = GameBoardPiece.allPieces.ToList ();
		Player.Wait (6);
		Assert.Equal (1, Host.Count ("sound: landing"));
		Assert.All (before, p => Assert.True (p != null));
		Assert.Contains ("Shuffles: 1 [W]", Player.Picture ());

		// With no cells given, the pattern has no move, so the single shuffle is used up at once.
		Host.Board ();
		Player.Wait (2);
		Assert.Equal (0, Host.Count ("sound: landing"));
		Assert.Contains ("Shuffles: 0 [W]", Player.Picture ());
		Assert.DoesNotContain ("GameOver", Player.Picture ());

		Host.Board ().Shuffle_count = 0;
		Player.Wait (2);
		Assert.Contains ("GameOver: GAME OVER [W]", Player.Picture ());
	}
}
