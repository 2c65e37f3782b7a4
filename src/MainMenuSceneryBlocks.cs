/*
 * Fills a UI area with a grid of colored sprite blocks and sends a repeating ripple through them.
 * Start measures one cell from the template sprite. A coroutine then waits for layout, builds an
 * 8-column grid scaled to the area's width, centers it, tints the blocks and removes those inside
 * dead zones or picked at random. Update grows a wave radius from wave_point and fires the Pop
 * trigger on blocks the front crosses.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MainMenuSceneryBlocks : MonoBehaviour {

	public GameObject startingBlock;
	public RectTransform spawnArea;
	[HideInInspector]
	public float pieceSize = 5;
	public float pieceSpacing = 1.5f;

	public RectTransform[] deadZones;

	public Color[] colors;

	public float wave_radius = 0;
	public float wave_maxRadius = 100;
	public float animate_pingSpeed = 10;
	public Vector3 wave_point;

	Bounds[] deadBounds;

	void Start () {

		// Cell pitch is the sprite's world width times the spacing factor, so a width of 1 with
		// spacing 1.5 gives 1.5.
		pieceSize = startingBlock.GetComponent<SpriteRenderer>().bounds.size.x * pieceSpacing;

		StartCoroutine (AdjustSizeAndPosition ());
	}

	IEnumerator AdjustSizeAndPosition() {

		transform.localScale = Vector3.zero;


		// Waiting until the end of the frame lets UI layout settle before the corners are read.
		yield return new WaitForEndOfFrame ();

		Vector3[] fourCorners = new Vector3[4];

		spawnArea.GetWorldCorners(fourCorners);

		float worldScreenWidth = fourCorners[2].x - fourCorners[0].x;
		float worldScreenHeight = fourCorners[2].y - fourCorners[0].y;

		int width = 8;
		float neededXscale = worldScreenWidth / (pieceSize * width);
		// Rows are as many whole cells as fit the area's height at the same scale.
		int height = Mathf.FloorToInt (worldScreenHeight / (pieceSize * neededXscale));

		for (int a = 0; a < width; a++) {
			for (int c = 0; c < height; c++) {

				GameObject go = Instantiate (startingBlock);
				go.transform.parent = transform;

				go.transform.localPosition = new Vector3 (a * pieceSize, c * pieceSize, 0);
				go.transform.localScale = Vector3.one;
			}
		}

		transform.localScale = new Vector3 (neededXscale, neededXscale, neededXscale);

		transform.position = new Vector3 (spawnArea.position.x + (pieceSize * width * neededXscale) * -0.5f, spawnArea.position.y + (pieceSize * height * neededXscale) * -0.5f, 0);

		float offset = transform.localScale.x * pieceSize;
		transform.position += new Vector3 (offset * 0.5f, offset * 0.5f, 0);

		deadBounds = new Bounds[deadZones.Length];
		for (int a = 0; a < deadBounds.Length; a++) {

			deadZones [a].GetWorldCorners (fourCorners);
			deadBounds [a].center = new Vector3 ((fourCorners[2].x + fourCorners[0].x) * 0.5f, (fourCorners[2].y + fourCorners[0].y) * 0.5f, 0);
			deadBounds [a].size = new Vector3 (fourCorners [2].x - fourCorners [0].x, fourCorners [2].y - fourCorners [0].y, 10);
		}

		int scramble = 0;

		for (int a = 0; a < transform.childCount; a++) {

			// The offset rises at every multiple of the palette size, so each run starts one color
			// later. With 3 colors, blocks 0-2 get 1,2,0 and blocks 3-5 get 2,0,1.
			if (a % colors.Length == 0)
				scramble++;

			Transform t = transform.GetChild (a);
			t.GetComponent<SpriteRenderer>().enabled = true;
			t.GetComponent<SpriteRenderer>().color = colors [(a+scramble) % colors.Length];

			bool dead = false;
			foreach (Bounds b in deadBounds) {
				dead |= b.Contains(t.position);
			}
			if (dead || Random.Range(0,100) <= 10) {
				Destroy (t.gameObject);
			}
		}
	}

	void Update(){

		float ping = Time.deltaTime * animate_pingSpeed;

		float dis = 0;
		for (int a = 0; a < transform.childCount; a++) {
			Transform t = transform.GetChild (a);

			dis = Vector3.Distance (t.position, wave_point);

			// A block pops when it lies in the band the front sweeps this frame, from wave_radius
			// out to wave_radius plus ping.
			if (dis >= wave_radius && dis - wave_radius <= ping) {
				t.GetComponent<Animator> ().SetTrigger ("Pop");
			}
		}

		wave_radius += ping;
		if (wave_radius >= wave_maxRadius) {
			wave_radius = 0;
		}
	}
}
