using EasyMobile;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls the player's rope. A tap on a Building-layer collider spawns a hook aimed there, and a
/// tap on empty space, or a tap on a building while a rope is out, releases the rope and gives a
/// boost on the next physics step. It also counts lives, blinks the player after a lost life, and
/// runs a 10-second shield whose count is kept in PlayerPrefs. canThrow gates taps, damage and the
/// shield, and it is switched on from outside through CanThrow.
/// </summary>
public class ThrowHook : MonoBehaviour {

	public GameObject hook, shield;
	/// <summary>
	/// player[0] and player[1] receive the release boost, player[1] sets the shield angle, and
	/// player[2] is moved by Continue.
	/// </summary>
	public Rigidbody2D[] player;
	public SpriteRenderer[] spiderMan;
	public int life; 
	public int silk = 0; 
	public Text lifeText, silkText;
	public Button buttonShield;
	public GameController gameController;


	[HideInInspector]
	public bool ropeActive;
	GameObject curHook;

	/// <summary>
	/// canForce carries a release from Update into the next FixedUpdate, so the force is applied
	/// during the physics step.
	/// </summary>
	bool canForce = false;
	bool canThrow = false;

	void Start(){
		DecideEnableShield ();
	}

	void Update() {


		lifeText.text = "Life: " + life;
		silkText.text = "Silk: " + silk;

		// The mouse button also maps to the first touch, so one tap throws. Taps over UI, asked of
		// the first touch or else of the mouse (-1), are ignored so that pressing a button never
		// fires a rope.
		if (Input.GetMouseButtonDown (0) && canThrow && !EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1)) {

			
			Vector3 pos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			Vector2 pos2d = new Vector2 (pos.x, pos.y);
			// A zero-direction raycast only tests which collider lies under the tapped point.
			RaycastHit2D hit = Physics2D.Raycast (pos2d, Vector2.zero);

			if (hit.collider != null) {
				if (hit.collider.gameObject.layer == LayerMask.NameToLayer ("Building")) {
					Throw (pos);
				} 
			} else
				DestroyNode ();


		}

	}

	void FixedUpdate(){

		// The shield is turned by the body's tilt in degrees, the other way.
		shield.transform.rotation = Quaternion.Euler (0,0,-player [1].gameObject.transform.rotation.eulerAngles.z);

		if (canForce) {

			// A rising release gets 100 times the vertical speed upward plus 10 times the
			// horizontal speed forward; velocity (5, 2) gives force (50, 200). A falling release
			// gets only the forward push.
			if (player [0].velocity.y > 0) {
				player [0].AddForce (new Vector2 (10 * player [0].velocity.x, 100 * player [0].velocity.y));
				player [1].AddForce (new Vector2 (10 * player [0].velocity.x, 100 * player [0].velocity.y));
			}
			else {
				player [0].AddForce (new Vector2 (10 * player [0].velocity.x, 0));
				player [1].AddForce (new Vector2 (10 * player [0].velocity.x, 0));
			}

			canForce = false;
		}
	}

	public void Throw(Vector3 pos){
		if (Time.timeScale == 0)
			return;

		if (!ropeActive) {

			// Throwing also kicks player[1] downward.
			player [1].AddForce (1000 * Vector2.down);
			Vector2 pos2 = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		
			curHook = Instantiate (hook, transform.position, Quaternion.identity);
			curHook.GetComponent<RopeScript> ().destiny = pos2;
			ropeActive = true;
			// silk stops at 0, and throwing still works at 0.
			if (silk > 0)
				silk--;
		} else {
			canForce = true;
			Destroy (curHook);
			ropeActive = false;
		}

	}

	public void DestroyNode(){
		if (ropeActive) {
			canForce = true;
			Destroy (curHook);
			ropeActive = false;
		}
	}

	public bool CanThrow{
		set{ canThrow = value;
		}
	}

	public void GameOver(bool isBomb){
		if (!canThrow)
			return;
		
		if (!isBomb)
			SoundManager.PlaySound ("sound_die");
		// With no lives left, a fall schedules the game over after 2 seconds, while a bomb leaves
		// that to CollideHandler. Otherwise the player blinks and taps stay off.
		if (life <= 0) {
			canThrow = false;
			DestroyNode ();
			if (!isBomb) {
				CancelInvoke ("CallGameOver");
				Invoke ("CallGameOver", 2);
			}
		} else {
			DestroyNode ();
			canThrow = false;
			StartCoroutine (BlinkingSpiderMan ());
		}
		// life drops only after the check, so at life 1 this hit is survived and leaves 0.
		if (life > 0)
			life -= 1;
	}

	IEnumerator BlinkingSpiderMan() {
		bool isBlinking = true;
		int count = 0;
		// Runs eleven off-and-on cycles of 0.1 s each, about 1.1 s of scaled time.
		while(isBlinking)
		{
			foreach (SpriteRenderer sr in spiderMan)
				sr.enabled = false;
			yield return new WaitForSeconds(0.05f);
			foreach (SpriteRenderer sr in spiderMan)
				sr.enabled = true;
			count++;
			if (count > 10)
				isBlinking = false;
			yield return new WaitForSeconds(0.05f);
		}
	}

	public void Continue(){
		gameObject.SetActive (true);
		Time.timeScale = 1;
		// Places player[2] at height 35 above player[1]'s x and clears all velocities before taps
		// resume.
		player [2].gameObject.transform.position = new Vector2 (player [1].gameObject.transform.position.x, 35);
		player [1].transform.rotation = Quaternion.identity;
		foreach (Rigidbody2D rb in player)
			rb.velocity = Vector2.zero;
		canThrow = true;
	}

	void CallGameOver(){
		gameController.GameOver ();
	}

	public bool IsShieldEnable(){
		return shield.activeSelf;
	}

	public void OpenShield(){
		// Refused while a shield is up or taps are off, so each opening spends one stored shield.
		if (IsShieldEnable() || !canThrow)
			return;

		shield.SetActive (true);

		int count = PlayerPrefs.GetInt (Define.SHIELD, 0);
		PlayerPrefs.SetInt (Define.SHIELD, count - 1);
		PlayerPrefs.Save ();

		// Reports the remaining shield count to the game service under the Shield key.
		GameServiceManager.ReportScore (count - 1, Define.SHIELD);

		DecideEnableShield ();

		CancelInvoke ("CloseShield");
		// Cancelling first makes the shield last 10 seconds from this opening.
		Invoke ("CloseShield", 10);

	}

	public void CloseShield(){
		shield.SetActive (false);
		// Cancelling here stops a pending timer from closing a later shield early.
		CancelInvoke ("CloseShield");
	}


	void DecideEnableShield(){
		
		int count = PlayerPrefs.GetInt (Define.SHIELD, 0);
		// Only a count of exactly 0 disables the button and dims it to 60% alpha.
		if (count == 0) {
			buttonShield.image.color = new Color (1, 1, 1, 0.6f);
			buttonShield.interactable = false;
		} else {
			buttonShield.image.color = Color.white;
			buttonShield.interactable = true;
		}

	}
}
