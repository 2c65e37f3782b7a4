/*
 * Animates a loading slider toward the manager's PercentComplete, rising at most 0.05 per frame so
 * that large jumps fill smoothly.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingBarMaterial : MonoBehaviour {

	public GameComponentManager manager;
	public Slider loading_barslider;

	float _target;
	float _current;

	void Start () {

		_current = 0;
		_target = _current;

		loading_barslider.value = _current;
	}

	void Update () {

		_target = manager.PercentComplete / 100f;
		// Min caps the step: from 0.30 with a target of 0.80, the next frame shows 0.35.
		_current = Mathf.Min (_current + 0.05f, _target);

		loading_barslider.value = _current;
	}
}
