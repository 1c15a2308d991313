using UnityEngine;

/// <summary>
/// The hook flies from where it was made toward destiny. Once there, it holds the player on a rope
/// of the length it had then, so gravity swings the player; destroying the hook frees the player.
/// </summary>
public class RopeScript : MonoBehaviour {

	public Vector2 destiny;
	public float speed = 150;

	Transform player;
	Rigidbody2D body;
	float length;
	bool arrived = false;

	void Start () {
		GameObject go = GameObject.FindGameObjectWithTag ("Player");
		player = go.transform;
		body = go.GetComponent<Rigidbody2D> ();
	}

	void FixedUpdate () {
		if (!arrived) {
			Vector2 pos = transform.position;
			Vector2 way = destiny - pos;
			float step = speed * Time.fixedDeltaTime;
			if (way.magnitude > step) {
				transform.position = pos + way.normalized * step;
				return;
			}
			transform.position = destiny;
			arrived = true;
			length = ((Vector2)player.position - destiny).magnitude;
		}

		// Past the rope's length the player is put back on its circle, and the outward part of its
		// velocity is removed.
		Vector2 offset = (Vector2)player.position - destiny;
		if (offset.magnitude > length) {
			Vector2 dir = offset.normalized;
			player.position = destiny + dir * length;
			float outward = Vector2.Dot (body.velocity, dir);
			if (outward > 0)
				body.velocity -= dir * outward;
		}
	}
}
