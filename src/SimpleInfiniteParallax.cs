/*
 * Each frame, two copies of a sprite are placed side by side, following the parent at a
 * depth-scaled fraction of its motion and jumping by whole sprite widths so they stay near it.
 */
using UnityEngine;

public class SimpleInfiniteParallax : MonoBehaviour {

	public const float maxH = 20;
	public Transform parent;
	public float depth;
	public float moveScale;
	public GameObject layerSprite;

	private Vector2 size;
	private Vector2 center;
	private GameObject obj1;
	private GameObject obj2;
	private Vector2 obj1p = new Vector2();
	private Vector2 obj2p = new Vector2();


	private float worldScreenHeight;
	private float worldScreenWidth;


	void Awake() {
		worldScreenHeight = Camera.main.orthographicSize * 2.0f;
		worldScreenWidth = (worldScreenHeight / Screen.height) * Screen.width;

		size = layerSprite.GetComponent<Renderer>().bounds.size;
		center = new Vector2(parent.transform.position.x, parent.transform.position.y);

		// The original sprite is reused as the first copy and only one clone is made.
		obj1 = layerSprite;
		obj2 = Instantiate(layerSprite);
	}

	void LateUpdate() {

		// With p=30, d=0.5 and w=20 this gives 15 + Round(0.75)*20 = 35.
		center.x = LayerCenter(parent.transform.position.x, depth, size.x);
		center.y = LayerCenter(parent.transform.position.y, depth, size.y);

		// The copies sit half a width either side of the center, so together they span from center
		// minus one width to center plus one width.
		obj1p.x = center.x + size.x/2.0f;
		obj1p.y = center.y;
		obj1.transform.position = obj1p;

		obj2p.x = center.x - size.x/2.0f;
		obj2p.y = center.y;
		obj2.transform.position = obj2p;
	}

	float LayerCenter(float p, float d, float w) {
		// The first term scrolls the layer at fraction d of the parent's motion; the rounded term
		// moves it back by whole widths as the parent pulls ahead.
		return d * p + Mathf.Round(p * (1-d)/w) * w;
	}
}
