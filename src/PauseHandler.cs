/*
 * Runs one panel that serves both pause and game over. Each show disables throwing, rewires the
 * play button, scales the panel in, and freezes time once the tween ends. The revive price doubles
 * with each diamond revive, and a video revive is offered only once; both counters last for the
 * component's lifetime.
 */
using UnityEngine;
using UnityEngine.UI;
using EasyMobile;

public class PauseHandler : MonoBehaviour {
    public GameController gameController;
    public Sprite pauseSp;
    public Sprite gameOverSp;
    public Sprite continueSp;
    public Sprite viewVideoSp;
    public Button play;
    public Button revive;
    public Image background;
    public ThrowHook th;
    public GameObject dialog;
    public Text score;
    public Text bestScore;
    public Text gem;

    private int gemRevive = 0;
    private int videoView = 0;

	void Update () {
        score.text = "Your Score: " + gameController.score.text;
    }

    public void ShowPause()
    {
        if (gameObject.activeSelf || Time.timeScale == 0)
            return;
        background.sprite = pauseSp;
        revive.gameObject.SetActive(false);
        th.CanThrow = false;
        play.interactable = true;
        play.image.sprite = continueSp;
        // Listeners are cleared because this one button resumes play on pause but plays a rewarded
        // video on game over.
        play.onClick.RemoveAllListeners();
        play.onClick.AddListener(()=> { Time.timeScale = 1; th.CanThrow = true; Hide(); });
        gameObject.transform.localScale = Vector3.zero;
        gameObject.SetActive(true);
        // Time is frozen in the completion callback, so the scale-in runs to its end before the
        // game stops.
        LeanTween.scale(gameObject, Vector3.one, 0.2f).setOnComplete(() => { Time.timeScale = 0; bestScore.text = "Best Score: " + PlayerPrefs.GetInt("HighScore", 0).ToString(); }) ;
    }

    public void ShowGameOver()
    {
        if (gameObject.activeSelf)
            return;
        background.sprite = gameOverSp;
        revive.gameObject.SetActive(true);
        // The price is 2 raised to the number of diamond revives (1, then 2, 4, 8), and the revive
        // button is dimmed and disabled when diamonds fall short.
        var price = (int)Mathf.Pow(2, gemRevive);
        var availableDia = PlayerPrefs.GetInt("Diamond", 0);
        Debug.Log(price+" "+ availableDia);
        if (availableDia < price)
        {
            revive.image.color = new Color(1, 1, 1, 0.6f);
            revive.interactable = false;
        }
        else
        {
            revive.image.color = Color.white;
            revive.interactable = true;
        }
        gem.text = "" + price;
        th.CanThrow = false;
        // A video revive is available only while none has been used.
        if (videoView >= 1)
        {
            play.image.color = new Color(1, 1, 1, 0.6f);
            play.interactable = false;
        }
        else
        {
            play.image.color = Color.white;
            play.interactable = true;
        }
        play.image.sprite = viewVideoSp;
        play.onClick.RemoveAllListeners();
        play.onClick.AddListener(() => {
            // A false return opens the dialog; the reward callback counts the view, resumes
            // through th.Continue and hides the panel.
            if (!AdmobHandler.Instance.ChooseRewardAdsToShow((string data, double coin) => {
                videoView++;
                th.Continue();
                Hide();

            }))
            {
                ShowDialog();
            }
        });
        gameObject.transform.localScale = Vector3.zero;
        gameObject.SetActive(true);
        LeanTween.scale(gameObject, Vector3.one, 0.2f).setOnComplete(() => { Time.timeScale = 0; bestScore.text = "Best Score: " + PlayerPrefs.GetInt("HighScore", 0).ToString(); }) ;
    }

    public void Hide()
    {
        // A scale-in still running would freeze time after the panel is gone.
        LeanTween.cancel(gameObject);
        gameObject.SetActive(false);
    }

    private void ShowDialog()
    {
        if (dialog.activeSelf)
            return;
        dialog.transform.localScale = Vector3.zero;
        dialog.SetActive(true);
        LeanTween.scale(dialog, Vector3.one, 0.2f);
    }
    public void HideDialog()
    {
        dialog.SetActive(false);
    }

    public void Revive()
    {
        // Charges the current price before incrementing the count. Example: with gemRevive at 1
        // and 5 diamonds, it pays 2, leaves 3, and the next price is 4.
        var d = PlayerPrefs.GetInt("Diamond", 0) - (int)Mathf.Pow(2, gemRevive);
        PlayerPrefs.SetInt("Diamond", d);
        PlayerPrefs.Save();
        GameServiceManager.ReportScore(d, "Diamond");
        th.Continue();
        Hide();
        gemRevive++;
    }
}
