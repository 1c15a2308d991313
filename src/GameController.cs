using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs a level. It starts frozen behind a start button, creates blocks of buildings as the camera
/// nears either end of the row, and tracks the farthest distance as the score. On game over it
/// saves the best score and may show an ad. Blocks are children whose names hold their integer
/// index, and InstatiateIfNeed reads the first and last children as the leftmost and rightmost
/// blocks.
/// </summary>
public class GameController : MonoBehaviour {

	public GameObject buildingPrefab;
	public ThrowHook th;
	public GameObject startButton;
	public Text score;

	public Text diamond;
	public Text shield;
	[HideInInspector]
	public int distance;
	public float timeInterval;
	Camera cam;
	public PauseHandler pause;
	float adsInterval = 0;
	void Awake(){
		if (!AppUtils.IsRemoveAds ()) {

			AdmobHandler.Instance.ShowBanner ();

		}
		// A timeScale of 0 freezes physics until StartGame sets it back to 1.
		Time.timeScale = 0;
	
	}

	// Use this for initialization
	void Start () {
		cam = Camera.main;
		GameObject block = Instantiate (buildingPrefab, transform, false);
		block.transform.SetAsLastSibling ();
		block.name = "0";
		block.GetComponent<BuildingHandler> ().GenerateBuilding(0);
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			SceneManager.LoadScene("menu");
		}


		// The score is the camera's largest whole x so far, so moving back never lowers it.
		if (cam.transform.position.x > 0) {
			int realDis = (int)cam.transform.position.x;
			if (realDis > distance)
				distance = realDis;
		}
		score.text = distance+ string.Empty;
		// Counters are reread from PlayerPrefs each frame, so changes made by other scripts show
		// at once.
		diamond.text = PlayerPrefs.GetInt (Define.DIAMOND, 0) + string.Empty;
		shield.text = PlayerPrefs.GetInt (Define.SHIELD, 0) + string.Empty;
	}

	void LateUpdate(){
		InstatiateIfNeed ();
	}

	void InstatiateIfNeed(){
		// The last child is the newest block on the right; its name gives its index.
		Transform cur = transform.GetChild (transform.childCount - 1);
		int i = int.Parse (cur.name);
		Transform lastBuilding = cur.GetChild(cur.childCount - 1);
		// A new block is made once the camera comes within 20 units of the last building.
		if (cam.gameObject.transform.position.x > lastBuilding.position.x - 20) {

			GameObject block = Instantiate (buildingPrefab, transform, false);
			// The gap grows with i: i = 1 places the block 30 units right of the last building,
			// and its y is then reset to 0.
			block.transform.localPosition = lastBuilding.transform.position + new Vector3(20 + i*10, -1);
			block.transform.localPosition = new Vector3(block.transform.localPosition.x, 0, block.transform.localPosition.z);
			Debug.Log (block.transform.position);
			block.transform.SetAsLastSibling ();
			block.name = (i + 1) + string.Empty;
			block.GetComponent<BuildingHandler>().GenerateBuilding(i);
			// Dropping the leftmost block once three or more exist keeps only a few blocks alive.
			if (transform.childCount >= 3)
				Destroy (transform.GetChild (0).gameObject);
		}

		Transform first = transform.GetChild (0);
		int j = int.Parse (first.name);
		// Block 0 is the start, so nothing is created to its left.
		if (j == 0)
			return;
		Transform firstBuilding = first.GetChild (0);
		if (cam.gameObject.transform.position.x < firstBuilding.position.x + 20) {

			GameObject block = Instantiate (buildingPrefab, transform, false);
			// The offset is 20 spacings of 15 + j*10 to the left, so j = 1 gives -500.
			block.transform.localPosition = firstBuilding.transform.position + new Vector3(-20 * (15 +j*10), -1);
			Debug.Log (block.transform.position);
			block.transform.SetAsFirstSibling ();
			block.name = (j - 1) + string.Empty;
			block.GetComponent<BuildingHandler>().GenerateBuilding(j);
			if (transform.childCount >= 3)
				Destroy (transform.GetChild (transform.childCount - 1).gameObject);

		}
	}
	public void StartGame(){
		// This works only while the start button shows, so repeated presses do nothing.
		if (!startButton.activeSelf)
			return;
		distance = 0;

		startButton.SetActive (false);
		Time.timeScale = 1;
		th.CanThrow = true;
	}

	public void BackToMenu(){
		SceneManager.LoadSceneAsync("menu");
	}

	public void Pause(){
		pause.ShowPause ();
	}

	public void GameOver(){
		th.CloseShield ();
		pause.ShowGameOver ();

		//Save High Score
		int high_score = PlayerPrefs.GetInt (Define.HIGH_SCORE, 0);
		// A new best is reported to the game service under "Best Score" and saved.
		if (high_score < distance) {
			
			EasyMobile.GameServiceManager.ReportScore (distance, "Best Score");

			PlayerPrefs.SetInt (Define.HIGH_SCORE, distance);
			PlayerPrefs.Save ();
		}

		// An interstitial needs ads enabled, a handler instance, and more than 1 second since the
		// last one in this level.
		if (!AppUtils.IsRemoveAds() && AdmobHandler.Instance != null && Time.timeSinceLevelLoad-adsInterval> 1) {
			AdmobHandler.Instance.ChooseInterstitialToShow ();
			adsInterval = Time.timeSinceLevelLoad;
		}

	}

	public void Reload(){


		SceneManager.LoadSceneAsync("main");
	}

}
