/*
 * Plays one of four clips as a one-shot through the AudioSource on the same object, so sounds can
 * overlap; the scene builder assigns the clips and adds that AudioSource.
 */
using UnityEngine;

public class GameBoardSounds : MonoBehaviour {

	public AudioClip clip_right;
	public AudioClip clip_wrong;
	public AudioClip clip_powerup;
	public AudioClip clip_landing;

	public void Play_right () {
		GetComponent<AudioSource> ().PlayOneShot (clip_right);
	}

	public void Play_wrong () {
		GetComponent<AudioSource> ().PlayOneShot (clip_wrong);
	}

	public void Play_powerup () {
		GetComponent<AudioSource> ().PlayOneShot (clip_powerup);
	}

	public void Play_Landing () {
		GetComponent<AudioSource> ().PlayOneShot (clip_landing);
	}
}
