// The host's part: builds the three scenes that the engine's scene files would hold (0 start-up,
// 1 main menu, 2 game) and their prefabs. Missing art is a blank one-unit sprite.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder only creates and wires objects: Player.Load runs it with wake-ups held back, so
/// every field set after AddComponent is in place before any Awake or Start reads it.
/// </summary>
public static class Scenes {

	/// <summary>
	/// Returns a new array on each call, so the spawner and the scenery each get their own copy.
	/// </summary>
	static Color[] Palette () {
		return new Color[] { Color.red, Color.green, Color.blue, Color.yellow, Color.magenta };
	}

	/// <summary>
	/// Must run before the first scene load is carried out, because Player.Load looks the build
	/// index up in Player.scenes; the 40 by 40 screen is also the size of the text picture, one
	/// character per world unit.
	/// </summary>
	public static void Register () {
		Screen.width = 40;
		Screen.height = 40;
		Player.scenes [0] = StartUp;
		Player.scenes [1] = MainMenu;
		Player.scenes [2] = Game;
	}

	/// <summary>
	/// The loading bar and the start-up controller both get the same manager and read its
	/// PercentComplete; the manager loads the save data in its own Start.
	/// </summary>
	static void StartUp () {
		GameComponentManager manager = new GameObject ("GameComponents").AddComponent<GameComponentManager> ();
		Slider bar = UI<Slider> ("Loading", 20, 20, 30, 2);
		LoadingBarMaterial loading = bar.gameObject.AddComponent<LoadingBarMaterial> ();
		loading.manager = manager;
		loading.loading_barslider = bar;
		new GameObject ("SceneController").AddComponent<SceneController_startUp> ().manager = manager;
	}

	/// <summary>
	/// The theme controller is made first, but its ApplyAll still reaches every receiver built
	/// below, since Start only runs in the first frame after the whole scene exists.
	/// </summary>
	static void MainMenu () {
		GameThemeController theme = new GameObject ("Theme Controller").AddComponent<GameThemeController> ();
		Themed (UI<Image> ("Background", 20, 20, 40, 40));

		MainMenuController menu = new GameObject ("MainMenu").AddComponent<MainMenuController> ();
		menu.Score_highscore = Themed (UI<Text> ("HighScore", 20, 23, 16, 2));
		Text play = Themed (UI<Text> ("Play", 20, 20, 10, 2));
		play.text = "PLAY";
		// Clicking Play asks the menu to load build index 2, the game scene.
		play.gameObject.AddComponent<Button> ().onClick.AddListener (() => menu.LoadLevel (2));

		Toggle toggle = UI<Toggle> ("Theme", 20, 17, 10, 2);
		ThemeToggle themeToggle = toggle.gameObject.AddComponent<ThemeToggle> ();
		themeToggle.text = Themed (UI<Text> ("ThemeLabel", 20, 17, 10, 2));
		// Set before the listeners are added, so matching the toggle to the saved theme invokes
		// onValueChanged with no listeners and does not flip the theme back; afterwards each
		// change flips isBlack once, keeping the two in step.
		toggle.isOn = GameThemeController.isBlack;
		toggle.onValueChanged.AddListener (themeToggle.Switch);
		toggle.onValueChanged.AddListener (isOn => theme.SwitchTheme ());

		GameObject music = new GameObject ("MusicBox");
		music.AddComponent<AudioSource> ().clip = Clip ("music");
		music.AddComponent<MusicBox> ();

		GameObject block = Prefab ("Block");
		block.AddComponent<SpriteRenderer> ().enabled = false;
		block.AddComponent<Animator> ();
		MainMenuSceneryBlocks scenery = new GameObject ("Scenery").AddComponent<MainMenuSceneryBlocks> ();
		scenery.startingBlock = block;
		// Centred at 20,20 and 36 wide, the spawn area runs from 2 to 38 on each axis, two units
		// inside the screen.
		scenery.spawnArea = Rect ("SpawnArea", 20, 20, 36, 36);
		// Where the high score, Play and Theme sit.
		scenery.deadZones = new RectTransform[] { Rect ("DeadZone", 20, 20, 16, 10) };
		scenery.colors = Palette ();
		// The wave starts at the screen centre; the corners lie about 28.3 units from it, within
		// the radius of 30.
		scenery.wave_point = new Vector3 (20, 20, 0);
		scenery.wave_maxRadius = 30;
	}

	static void Game () {
		Camera cam = new GameObject ("Camera").AddComponent<Camera> ();
		// The stub camera maps a screen pixel to the world point with the same x and y, keeping
		// its own z of -10.
		cam.transform.position = new Vector3 (20, 20, -10);
		new GameObject ("Theme Controller").AddComponent<GameThemeController> ();
		Themed (UI<Image> ("Background", 20, 20, 40, 40));

		GameObject boardObject = new GameObject ("Board");
		GameBoardController board = boardObject.AddComponent<GameBoardController> ();
		GameBoardPiece_spawner spawner = boardObject.AddComponent<GameBoardPiece_spawner> ();
		GameBoardSounds sounds = boardObject.AddComponent<GameBoardSounds> ();
		boardObject.AddComponent<AudioSource> ();
		sounds.clip_right = Clip ("right");
		sounds.clip_wrong = Clip ("wrong");
		sounds.clip_powerup = Clip ("powerup");
		sounds.clip_landing = Clip ("landing");

		spawner.colors = Palette ();
		// Centred at 20,22 and 20 by 32, this area spans x 10 to 30 and y 6 to 38; the spawner
		// scales and centres the whole board inside it.
		spawner.gameBoard_uiRep = Rect ("BoardArea", 20, 22, 20, 32);
		GameObject piece = Prefab ("Piece");
		// The piece's renderer is the SpriteRenderer on the same object; the template stays
		// inactive, so Player.Wake never runs its Awake and only spawned copies join
		// GameBoardPiece.allPieces.
		piece.AddComponent<GameBoardPiece> ().spr_renderer = piece.AddComponent<SpriteRenderer> ();
		piece.AddComponent<Animator> ();
		spawner.piece_pfb = piece;

		board.theCam = cam;
		board.theCanvas = new GameObject ("Canvas").AddComponent<Canvas> ();
		board.theSounds = sounds;
		board.score_text = Themed (UI<Text> ("Score", 10, 3, 10, 2));
		board.Shuffle_Text = Themed (UI<Text> ("Shuffles", 30, 3, 10, 2));
		board.Shuffle_slider = UI<Slider> ("ShuffleProgress", 30, 1, 10, 1);
		board.theGameOver = Themed (UI<Text> ("GameOver", 20, 22, 20, 4));
		board.theGameOver.text = "GAME OVER";
		// Disabled, the text is left out of the picture, which lists only enabled Texts, until
		// something enables it.
		board.theGameOver.enabled = false;
		new GameObject ("GameController").AddComponent<GameController> ().text_highscore = Themed (UI<Text> ("HighScore", 20, 39, 10, 2));

		Text shuffle = Themed (UI<Text> ("Shuffle", 20, 3, 8, 2));
		shuffle.text = "SHUFFLE";
		shuffle.gameObject.AddComponent<Button> ().onClick.AddListener (() => board.ClearBoard (false));

		GameObject points = Prefab ("Points");
		// With worldPositionStays false the label keeps its local position of 0,0, so it sits on
		// whatever copy of Points it belongs to.
		UI<Text> ("PointsLabel", 0, 0, 6, 2).transform.SetParent (points.transform, false);
		board.score_pointsText_pfb = points;
		board.FX_LineDelete = Prefab ("LineDelete").AddComponent<ParticleSystem> ();
		board.FX_pieceDelete = Prefab ("PieceDelete").AddComponent<ParticleSystem> ();
	}

	// An inactive object: nothing of it runs, and Instantiate makes active copies.
	static GameObject Prefab (string name) {
		GameObject go = new GameObject (name);
		go.SetActive (false);
		return go;
	}

	/// <summary>
	/// Makes a root RectTransform whose position is its centre and whose sizeDelta is its full
	/// size, so GetWorldCorners gives x minus and plus half the width; for BoardArea that is 10 and
	/// 30.
	/// </summary>
	static RectTransform Rect (string name, float x, float y, float width, float height) {
		RectTransform rect = new GameObject (name).AddComponent<RectTransform> ();
		rect.position = new Vector3 (x, y, 0);
		rect.sizeDelta = new Vector2 (width, height);
		return rect;
	}

	/// <summary>
	/// Every UI element is its own root object; none is placed under a Canvas.
	/// </summary>
	static T UI<T> (string name, float x, float y, float width, float height) where T : Component {
		return Rect (name, x, y, width, height).gameObject.AddComponent<T> ();
	}

	/// <summary>
	/// For an Image only receiver.image is set and for a Text only receiver.text; any other Graphic
	/// leaves both null. Returning the argument lets the call wrap a creation inline.
	/// </summary>
	static T Themed<T> (T graphic) where T : Graphic {
		GameThemeReceiver receiver = graphic.gameObject.AddComponent<GameThemeReceiver> ();
		receiver.image = graphic as Image;
		receiver.text = graphic as Text;
		return graphic;
	}

	/// <summary>
	/// A clip with only a name; the stub AudioSource prints that name in place of playing a sound.
	/// </summary>
	static AudioClip Clip (string name) {
		return new AudioClip { name = name };
	}
}
