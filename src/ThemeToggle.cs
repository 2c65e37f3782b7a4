/*
 * Labels the theme toggle LIGHT while the black theme is on and DARK otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeToggle : MonoBehaviour {

	public Text text;

	void Start () {
		Switch (GameThemeController.isBlack);
		
	}

	public void Switch (bool isOn) {

		if (isOn) {
			text.text = "LIGHT";
		} else {
			text.text = "DARK";
		}

	}
}
