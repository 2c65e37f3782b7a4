using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

	public static GameController instance;

	public Text text_highscore;

	void Awake () {
		instance = this;
	}

	void Start () {
		text_highscore.text = SaveDataGameComponent.GetValue ("high score", "0");
	}

	// Keeps the score as the high score when it beats it, then returns to the main menu.
	public void GameOver () {

		string score = SaveDataGameComponent.GetValue ("current score", "0");
		if (int.Parse (score) > int.Parse (SaveDataGameComponent.GetValue ("high score", "0"))) {
			SaveDataGameComponent.SetValue ("high score", score);
		}

		SceneManager.LoadScene (1);
	}
}
