/*
 * Keeps the light or dark theme in a static flag, so the choice outlives scene loads, and pushes
 * the matching colours to every GameThemeReceiver in the scene at Start and again on each switch.
 */
using UnityEngine;

public class GameThemeController : MonoBehaviour {

	public static GameThemeController comp;
	// The dark theme: white text on black graphics.
	public static bool isBlack = true;

	public Color shared_Black = Color.black;
	public Color shared_White = Color.white;

	void Awake () {
		comp = this;
	}

	void Start () {
		ApplyAll ();
	}

	public void SwitchTheme () {
		isBlack = !isBlack;
		ApplyAll ();
	}

	void ApplyAll () {
		foreach (GameThemeReceiver receiver in FindObjectsOfType<GameThemeReceiver> ()) {
			ApplyColors (receiver);
		}
	}

	public void ApplyColors (GameThemeReceiver receiver) {

		// With isBlack true, a plain receiver gets white text and a black graphic, while an
		// image-inverted one gets a white graphic.
		Color textColor = isBlack ? shared_White : shared_Black;
		Color graphicColor = isBlack ? shared_Black : shared_White;

		// An inverted part takes the other part's colour.
		receiver.Change (receiver.isTextInverted ? graphicColor : textColor, receiver.isImageInverted ? textColor : graphicColor);
	}
}
