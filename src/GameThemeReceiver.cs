/*
 * Recolors an assigned Image and Text for the game theme. The shared controller applies colors
 * when this component is enabled, and the scene's controller re-applies its theme whenever
 * inspector values change.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameThemeReceiver : MonoBehaviour {

	public Image image;
	public Text text;
	public bool isTextInverted = false;
	public bool isImageInverted = false;

	void OnEnable () {

		if (GameThemeController.comp != null) {
			GameThemeController.comp.ApplyColors (this);
		}
	}

	void OnValidate () {

		GameThemeController c = FindObjectOfType<GameThemeController> ();
		
		if (c != null) {
			c.SwitchTheme ();
		}

	}

	/// <summary>
	/// Null Image or Text references are skipped, so either may be left unset.
	/// </summary>
	public void Change (Color textColor, Color graphicColor) {

		if (image != null) {
			image.color = graphicColor;
		}

		if (text != null) {
			text.color = textColor;
		}

	}
}
