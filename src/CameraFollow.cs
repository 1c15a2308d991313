using UnityEngine;

/// <summary>
/// Moves the camera with the player in LateUpdate, after the frame's movement. It is clamped so the
/// view never goes left of x = 0 or below the ground line.
/// </summary>
public class CameraFollow : MonoBehaviour {

	public GameObject player;
	public GameObject[] background;
	public GameObject floor;
	Vector3 offset;
	Vector3 previousPos;
	float offsetX;
	float floorH;

	float worldScreenHeight;
	float worldScreenWidth;
	// Use this for initialization
	void Start () {
		worldScreenHeight = Camera.main.orthographicSize * 2.0f;
		worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

		// Puts the first background's center half a view height below zero.
		background [0].transform.position = new Vector3 (background[0].transform.position.x, -worldScreenHeight/2, background[0].transform.position.z);
		floorH = floor.GetComponent<SpriteRenderer>().bounds.size.y;
		offset = transform.position - player.transform.position;
		// Zeroing x and y keeps only the depth offset, so the camera centers on the player.
		offset.x = 0;
		offset.y = 0;
		previousPos = transform.position;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		Vector3 targetPos = player.transform.position + offset;
		// Keeping y at least half the view height stops the view's bottom edge from dropping below
		// world y = 0.
		if (targetPos.y < worldScreenHeight/2)
			targetPos.y = worldScreenHeight/2;
		if (targetPos.x < 0)
			targetPos.x = 0;
		transform.position = targetPos;

		// dif is this frame's camera move, measured from the previous clamped position.
		Vector3 dif = transform.position - previousPos;
		TranslateBackground (dif);
		previousPos = transform.position;
	}

	void TranslateBackground(Vector3 dif){
	}
}
