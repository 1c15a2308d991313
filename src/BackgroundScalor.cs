/*
 * Stretches the attached sprite to fill the main orthographic camera's view, then scales the
 * result by multi.
 */
using UnityEngine;

public class BackgroundScalor : MonoBehaviour {

	public float multi;

	void Start () {
		Resize ();
	}

	void Resize() {
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		if(sr==null) return;

		// Resetting first means the sprite bounds are read at scale one.
		transform.localScale = Vector3.one;
		float width = sr.sprite.bounds.size.x;
		float height = sr.sprite.bounds.size.y;		

		float worldScreenHeight = Camera.main.orthographicSize * 2.0f;
		// Width follows from height and aspect ratio: size 5 gives height 10, and 1920x1080 gives
		// about 17.8.
		float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

		Vector3 cursize = transform.localScale;
		cursize.x = worldScreenWidth / width;
		transform.localScale = cursize;

		cursize = transform.localScale;
		cursize.y = worldScreenHeight / height;
		transform.localScale = multi*cursize;
	}
	void ParallaxBackground(){



	}
}
