/*
 * Drives the game end to end through its scenes: start-up, menu, theme, board, swaps, combos,
 * shuffles, hints and game over. Each test begins with Host.Open or Host.Board, which destroys
 * every object, gives the save data a new temporary folder, resets the theme to black, seeds the
 * random generator with 1 and loads a scene, so no test depends on another. Time moves only
 * through Player.Wait and Player.Frame. Sounds are checked by counting the lines the game prints,
 * and the static piece lists are shared, which is why parallel runs are turned off.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests {

	[Fact]
	public void StartUpFillsTheLoadingBarThenOpensTheMainMenu () {
		// Scene 0 is start-up: the bar is full by 0.5 s, but the menu appears only between 0.5 s
		// and 1.5 s.
		Host.Open (0);
		Slider bar = Object.FindObjectOfType<Slider> ();
		Player.Wait (0.5f);
		Assert.Equal (1, bar.value);
		Assert.Null (Object.FindObjectOfType<MainMenuController> ());
		Player.Wait (1);
		Assert.NotNull (Object.FindObjectOfType<MainMenuController> ());
	}

	[Fact]
	public void MenuShowsTheSavedHighScoreAndPlayOpensTheGame () {
		Host.Open (1);
		Player.Frame ();
		// A new save folder gives a high score of 0, and [W] and [K] in the picture mark white and
		// black drawing.
		Assert.Contains ("HighScore: 0 [W]", Player.Picture ());
		SaveDataGameComponent.SetValue ("high score", "1200");
		// The menu scene is reloaded so that its text reads the saved value again.
		SceneManager.LoadScene (1);
		Player.Wait (0.04f);
		Assert.Contains ("HighScore: 1200 [W]", Player.Picture ());
		Player.Click ("Play");
		Assert.NotNull (Object.FindObjectOfType<GameBoardController> ());
	}

	[Fact]
	public void SceneryBlocksFillTheSpawnAreaOutsideTheDeadZoneAndRipple () {
		Host.Open (1);
		Player.Wait (0.1f);
		MainMenuSceneryBlocks scenery = Object.FindObjectOfType<MainMenuSceneryBlocks> ();
		Vector3[] area = new Vector3[4], dead = new Vector3[4];
		scenery.spawnArea.GetWorldCorners (area);
		scenery.deadZones [0].GetWorldCorners (dead);
		// GetWorldCorners puts the bottom-left corner at index 0 and the top-right at index 2, so
		// the difference between them is the dead zone's size.
		Bounds deadZone = new Bounds { center = scenery.deadZones [0].position, size = dead [2] - dead [0] };
		List<Transform> blocks = Enumerable.Range (0, scenery.transform.childCount).Select (scenery.transform.GetChild).ToList ();

		// Eight distinct x positions mean the blocks stand in eight columns.
		Assert.Equal (8, blocks.Select (b => b.position.x).Distinct ().Count ());
		foreach (Transform b in blocks) {
			SpriteRenderer sprite = b.GetComponent<SpriteRenderer> ();
			// A block's centre stays half a sprite from each edge, so the whole sprite lies inside
			// the spawn area.
			Assert.InRange (b.position.x, area [0].x + sprite.bounds.size.x / 2, area [2].x - sprite.bounds.size.x / 2);
			Assert.InRange (b.position.y, area [0].y + sprite.bounds.size.y / 2, area [2].y - sprite.bounds.size.y / 2);
			Assert.False (deadZone.Contains (b.position));
			Assert.Contains (sprite.color, scenery.colors);
		}
		Assert.DoesNotContain (blocks, b => b.GetComponent<Animator> ().triggers.Count > 0);
		Player.Wait (2);
		// No block has popped at first, but within two seconds at least one has.
		Assert.Contains (blocks, b => b.GetComponent<Animator> ().triggers.Contains ("Pop"));
	}

	[Fact]
	public void MusicStartsOnceAndOneMusicBoxOutlivesTheScenes () {
		Host.Open (1);
		Player.Frame ();
		Player.Click ("Play");
		SceneManager.LoadScene (1);
		Player.Wait (0.04f);
		// After Play and a return to the menu, only one music box exists and the music line has
		// been printed once, so returning does not start the music again.
		Assert.Single (Object.FindObjectsOfType<MusicBox> ());
		Assert.Equal (1, Host.Count ("sound: music"));
	}

	[Fact]
	public void ThemeSwitchFlipsTheColoursAndTheLabel () {
		Host.Open (1);
		Player.Frame ();
		// Inverted text takes the background's colour, while the label names the theme that the
		// next click gives and is drawn in the opposite colour.
		Object.FindObjectsOfType<GameThemeReceiver> ().First (r => r.gameObject.name == "HighScore").isTextInverted = true;
		Player.Click ("Theme");
		Assert.False (GameThemeController.isBlack);
		string picture = Player.Picture ();
		Assert.Contains ("Background [W]", picture);
		Assert.Contains ("ThemeLabel: DARK [K]", picture);
		Assert.Contains ("HighScore: 0 [W]", picture);
		Player.Click ("Theme");
		Assert.True (GameThemeController.isBlack);
		picture = Player.Picture ();
		Assert.Contains ("Background [K]", picture);
		Assert.Contains ("ThemeLabel: LIGHT [W]", picture);
		Assert.Contains ("HighScore: 0 [K]", picture);
	}

	[Fact]
	public void BoardFallsInAndSettlesWithEverySlotHoldingItsPiece () {
		Host.Open (2);
		Player.Wait (0.1f);
		// At 0.1 s every piece is still above its slot, falling in.
		Assert.All (GameBoardPiece.allPieces, p => Assert.True (p.transform.localPosition.y > p.y));
		Player.Wait (10);
		Assert.Empty (GameBoardPiece.allMovingPieces);
		Assert.Equal (40, GameBoardPiece.allPieces.Count);
		Assert.Equal ((5, 8), (GameBoardController.theGrid.GetLength (0), GameBoardController.theGrid.GetLength (1)));
		for (int x = 0; x < 5; x++) {
			for (int y = 0; y < 8; y++) {
				GameBoardPiece p = Host.At (x, y);
				Assert.Equal ((x, y), (p.x, p.y));
				// Grid index and local position agree, one unit per cell, on a grid 5 wide and 8
				// high.
				Assert.True (p.transform.localPosition == new Vector3 (x, y, 0));
			}
		}
	}

	[Fact]
	public void SwapThatLinesUpThreeClearsAndRefillsElseSwapsBack () {
		// In the pattern, (2,1) is magenta because (2+2·1) mod 5 = 4, so dragging it to (2,0)
		// lines up three magentas in row 0.
		GameBoardController board = Host.Board ((0, 0, 'M'), (1, 0, 'M'));
		Player.Wait (2);
		GameBoardPiece left = Host.At (0, 0), above = Host.At (0, 1), corner = Host.At (4, 0);
		List<GameBoardPiece> before = GameBoardPiece.allPieces.ToList ();

		// (4,0) magenta and (3,0) yellow make no line when swapped, so they swap back with one
		// wrong sound.
		Host.Drag (4, 0, 3, 0);
		// A press and release while the pieces still move swaps nothing more.
		Vector3 moving = corner.transform.position;
		Player.Drag (moving.x, moving.y, moving.x, moving.y + 4);
		Player.Wait (0.5f);
		Assert.Equal (1, Host.Count ("sound: wrong"));
		Assert.Equal ((4, 0), (corner.x, corner.y));
		Assert.Equal (0, board.score_total);

		Host.Drag (2, 1, 2, 0);
		Player.Wait (0.2f);
		// Three cleared pieces give 150 points.
		Assert.Equal (150, board.score_total);
		Assert.Equal (1, Host.Count ("sound: right"));
		Player.Wait (1);
		Assert.True (left == null);
		Assert.Equal (0, above.y);
		Assert.Same (above, Host.At (0, 0));
		// The piece above falls into the emptied cell, and the top cell is filled with a piece
		// that is new.
		Assert.DoesNotContain (Host.At (0, 7), before);
	}

	[Fact]
	public void SpecialCombosClearTheirLineColourOrCrossAndTheMultiplierRisesAlongAChain () {
		// Four in a row clears the whole row.
		GameBoardController board = Host.Board ((0, 0, 'M'), (1, 0, 'M'), (3, 0, 'M'), (4, 0, 'R'));
		Player.Wait (2);
		// The swap moves the piece at (2,1) into row 0, so it replaces (2,0) in the list.
		List<GameBoardPiece> cleared = GameBoardPiece.allPieces.Where (p => p.y == 0 && p.x != 2).Append (Host.At (2, 1)).ToList ();
		Host.Drag (2, 1, 2, 0);
		Player.Wait (0.2f);
		Assert.Equal (450, board.score_total);
		Assert.Equal (1, Host.Count ("sound: powerup"));
		Player.Wait (1);
		Assert.All (cleared, p => Assert.True (p == null));

		// Five in a row clears every piece of that colour.
		board = Host.Board ((0, 0, 'M'), (1, 0, 'M'), (3, 0, 'M'));
		Player.Wait (2);
		cleared = GameBoardPiece.allPieces.Where (p => p.pieceColor == Color.magenta).ToList ();
		Host.Drag (2, 1, 2, 0);
		Player.Wait (0.2f);
		Assert.Equal (1500, board.score_total);
		Player.Wait (1);
		Assert.All (cleared, p => Assert.True (p == null));
		Assert.Equal (40, GameBoardPiece.allPieces.Count);

		// A cross clears its row and its column.
		board = Host.Board ((0, 1, 'Y'), (2, 2, 'Y'), (3, 1, 'Y'));
		Player.Wait (2);
		cleared = GameBoardPiece.allPieces.Where (p => p.y == 1 || p.x == 2).ToList ();
		List<GameBoardPiece> kept = GameBoardPiece.allPieces.Except (cleared).ToList ();
		Host.Drag (3, 1, 2, 1);
		Player.Wait (0.2f);
		Assert.Equal (900, board.score_total);
		Player.Wait (1.5f);
		Assert.All (cleared, p => Assert.True (p == null));
		Assert.All (kept, p => Assert.True (p != null));

		// The pieces that fall after the first line make a second, which scores double.
		Host.Board ((0, 0, 'M'), (1, 0, 'M'), (4, 1, 'R'), (2, 2, 'R'), (1, 2, 'G'));
		Player.Wait (2);
		Host.Drag (2, 1, 2, 0);
		Player.Wait (1);
		string picture = Player.Picture ();
		Assert.Contains ("PointsLabel: 150 [W]", picture);
		Assert.Contains ("PointsLabel: 300 [W]", picture);
	}

	[Fact]
	public void ShufflesAreRefusedWhenNoneAreLeftEarnedAtTheGoalAndSpentOnANewBoard () {
		GameBoardController board = Host.Board ((0, 0, 'M'), (1, 0, 'M'));
		Player.Wait (2);
		List<GameBoardPiece> before = GameBoardPiece.allPieces.ToList ();
		// With no shuffles left, a click leaves every piece in place.
		board.Shuffle_count = 0;
		Player.Click ("Shuffle");
		Player.Wait (6);
		Assert.All (before, p => Assert.True (p != null));

		// Reaching 1000 points earns one shuffle, and spending it replaces all 40 pieces.
		board.AddPoints (1000, Vector3.zero);
		Assert.Contains ("Shuffles: 1 [W]", Player.Picture ());
		Player.Click ("Shuffle");
		Assert.Contains ("Shuffles: 0 [W]", Player.Picture ());
		Player.Wait (6);
		Assert.All (before, p => Assert.True (p == null));
		Assert.Equal (40, GameBoardPiece.allPieces.Count);
	}

	[Fact]
	public void HintPopsThePiecesOfAPossibleMoveAfterTheCountdown () {
		Host.Board ((0, 0, 'M'), (1, 0, 'M'));
		Player.Wait (9);
		Assert.DoesNotContain (GameBoardPiece.allPieces, p => p.GetComponent<Animator> ().triggers.Count > 0);
		Player.Wait (2);
		IEnumerable<(int, int)> popped = GameBoardPiece.allPieces.Where (p => p.GetComponent<Animator> ().triggers.Contains ("Pop")).Select (p => (p.x, p.y));
		// The hinted move is the magenta at (2,1) joining (0,0) and (1,0); the tuples sort by x,
		// then by y.
		Assert.Equal (new[] { (0, 0), (1, 0), (2, 1) }, popped.OrderBy (c => c));
	}

	[Fact]
	public void EscapeEndsTheGameAndTheScoreBecomesTheSavedHighScore () {
		GameBoardController board = Host.Board ((0, 0, 'M'), (1, 0, 'M'));
		Player.Wait (2);
		board.AddPoints (700, Vector3.zero);
		Player.Key (KeyCode.Escape);
		Assert.Contains ("GameOver: GAME OVER [W]", Player.Picture ());
		Player.Wait (8);
		// By eight seconds after game over, the 700 points show as the high score.
		Assert.Contains ("HighScore: 700 [W]", Player.Picture ());
		// The start-up scene loads the save data again from its file.
		SceneManager.LoadScene (0);
		Player.Wait (2);
		Assert.Contains ("HighScore: 700 [W]", Player.Picture ());
	}
}
