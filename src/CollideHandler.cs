using UnityEngine;

/// <summary>
/// Handles hits on objects whose names contain "bomb". Type 0 explodes and either uses up the
/// shield or ends the run after 3 seconds. Other types are collected as diamonds.
/// </summary>
public class CollideHandler : MonoBehaviour {
	public GameObject explosion;
	public ThrowHook th;
	public GameController gameController;

	void OnCollisionEnter2D(Collision2D collision) {
		// Hits within 0.2 s of the last one are ignored; timeInterval is shared with
		// GameController and refreshed after every hit that passes this check.
		if (Time.timeSinceLevelLoad - gameController.timeInterval < 0.2f)
			return;
		if(collision.collider.name.Contains("bomb")) {
			GameObject bp = collision.collider.gameObject;
			if (bp.GetComponent<OpponentObject>().type == 0)
			{
				SoundManager.PlaySound ("explosion");
				explosion.transform.position = collision.collider.gameObject.transform.position;
				explosion.SetActive(true);
				Destroy(collision.collider.gameObject);
				Debug.Log(th.IsShieldEnable());
				if (!th.IsShieldEnable())
				{
					th.GameOver(true);
					th.gameObject.SetActive(false);

					// Invoke calls GameOver on this component, which forwards to GameController.
					Invoke("GameOver", 3);
				}
				else
					th.CloseShield();
			}else {
				Debug.Log(Time.timeSinceLevelLoad + " " + gameController.timeInterval);
				SoundManager.PlaySound ("gem_collect");
				Destroy(collision.collider.gameObject);

				// The diamond count is saved immediately so it survives the scene change.
				int count = PlayerPrefs.GetInt (Define.DIAMOND, 0);
				PlayerPrefs.SetInt (Define.DIAMOND, count + 1);
				PlayerPrefs.Save ();
			}

		}
		gameController.timeInterval = Time.timeSinceLevelLoad;
	}

	void GameOver(){
		gameController.GameOver ();
	}
}
