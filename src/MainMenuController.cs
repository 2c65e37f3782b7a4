/*
 * Menu controller reachable through a static instance set in Awake. It shows the saved high score
 * on start and loads scenes by build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour {

	public static MainMenuController instance;

	public Text Score_highscore;

	void Awake(){
		instance = this;
	}

	void Start () {
		UpdateDisplayScores ();
	}

	public void UpdateDisplayScores () {
		Score_highscore.text = SaveDataGameComponent.GetValue ("high score", "0");
	}

	public void LoadLevel(int index){
		SceneManager.LoadScene(index);
	}
}
