using UnityEngine;

/// <summary>
/// When a player part with one of the listed names touches this object, the player loses a life or
/// the run ends.
/// </summary>
public class GameOverController : MonoBehaviour {
	public ThrowHook th;

	void OnCollisionEnter2D(Collision2D collision) {
		if (	collision.collider.name.Equals("Body") || 
				collision.collider.name.Equals("Head") ||
				collision.collider.name.Equals("RightHand") ||
				collision.collider.name.Equals("RightArm") ||
				collision.collider.name.Equals("Player") ||
				collision.collider.name.Equals("LeftHand")){
				th.GameOver (false);

		}
	}

}
