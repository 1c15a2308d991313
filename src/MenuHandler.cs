/*
 * Drives the main menu: every frame it copies the saved best score, diamonds and shields from
 * PlayerPrefs into labels, and it switches music and sound and opens pop-up panels. Each panel
 * opens the same way: it returns if already active, zeroes its scale, activates it, then tweens to
 * full size over 0.2 seconds. Diamond and shield totals live in PlayerPrefs, and each change made
 * here saves and reports the new total to GameServiceManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using EasyMobile;

public class MenuHandler : MonoBehaviour {
    /// <summary>
    /// Two sprites per toggle: index 0 is shown when the setting is on and index 1 when it is off,
    /// and the toggle methods read the state back from whichever sprite is showing.
    /// </summary>
    public Sprite[] music;
    public Sprite[] sound;
    public Text bestScore;
    public Text diamond;
    public Text shield;
    public Button musicButton;
    public Button soundButton;
    public Button playButton;
    public GameObject scene;
    public GameObject characterSelection;
    public GameObject dialog;
    public GameObject storeHolder;
    public GameObject store;
    public GameObject shieldStore;
    public Text storeShield;
    public Text storeDiamond;

    void Awake()
    {
        // Resets the clock on entering the menu, because the pause panel can leave Time.timeScale
        // at 0.
        Time.timeScale = 1f;
    }

	// Use this for initialization
	void Start () {
        AdmobHandler.Instance.HideBanner();
        SoundManager.PlayMusic("music");
        // Each setting is passed back into its own setter, so AppUtils applies the stored value at
        // startup and the button sprite matches it.
        musicButton.image.sprite = AppUtils.IsMusicOn() ? music[0] : music[1];
        AppUtils.SetMusic(AppUtils.IsMusicOn());
        soundButton.image.sprite = AppUtils.IsSoundOn() ? sound[0] : sound[1];
        AppUtils.SetSound(AppUtils.IsSoundOn());
    }

    // Update is called once per frame
    void Update()
    {
        // Labels are refreshed every frame, so any PlayerPrefs change, such as a purchase, appears
        // without an explicit refresh.
        bestScore.text = "Best Score: " + PlayerPrefs.GetInt("HighScore", 0).ToString();
        diamond.text = "" + PlayerPrefs.GetInt("Diamond", 0);
        shield.text = "" + PlayerPrefs.GetInt("Shield", 0);
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    void OnEnable()
    {
        // Scale is reset first so a re-enabled menu starts the ping-pong pulse from 1 rather than
        // from wherever the cancelled tween stopped.
        playButton.gameObject.transform.localScale = Vector3.one;
        LeanTween.scale(playButton.gameObject, new Vector3(1.1f, 1.1f, 1.1f), 1).setLoopPingPong().setEaseShake();
    }

    void OnDisable()
    {
        LeanTween.cancel(playButton.gameObject);
    }

    void ShowScene()
    {
        scene.SetActive(true);
    }

    public void Play()
    {
        SceneManager.LoadSceneAsync("main");
    }

    public void RemoveAds()
    {
        Purchaser.Instance.BuyRemoveAds();
    }

    public void ToggleMusic(Button b)
    {
        // Current state is inferred from the sprite's name: a match with music[0] means on, so the
        // tap switches the setting off and shows music[1].
        var sprName = b.image.sprite.name;
        if (sprName.Equals(music[0].name))
        {
            AppUtils.SetMusic(false);
            b.image.sprite = music[1];
        }
        else
        {
            AppUtils.SetMusic(true);
            b.image.sprite = music[0];
        }
    }

    public void ToggleSound(Button b)
    {
        var sprName = b.image.sprite.name;
        if (sprName.Equals(sound[0].name))
        {
            AppUtils.SetSound(false);
            b.image.sprite = sound[1];
        }
        else
        {
            AppUtils.SetSound(true);
            b.image.sprite = sound[0];
        }
    }

    public void ShowVideoReward()
    {
        // A false return opens the dialog instead; when the reward callback runs, it adds one
        // diamond, saves, and reports the new total.
        if (!AdmobHandler.Instance.ChooseRewardAdsToShow((string data, double coin) => 
        {
            var d = PlayerPrefs.GetInt("Diamond", 0);
            PlayerPrefs.SetInt("Diamond", (d + 1));
            PlayerPrefs.Save();
            GameServiceManager.ReportScore(d + 1, "Diamond");
            // The label update goes through Loom's main-thread queue, since Unity UI objects are
            // meant to be changed only from the main thread.
            Loom.QueueOnMainThread(() => {
                diamond.text = "" + PlayerPrefs.GetInt("Diamond", 0);
            });
        }))
        {
            ShowDialog();
        }
    }

    void ShowDialog()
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

    public void OpenCharacterSelection()
    {
        if (characterSelection.activeSelf)
            return;
        characterSelection.transform.localScale = Vector3.zero;
        characterSelection.SetActive(true);
        LeanTween.scale(characterSelection, Vector3.one, 0.2f);
    }

    public void CloseCharacterSelection()
    {
        characterSelection.SetActive(false);
    }

    public void SelectCharacter(int character)
    {
        AppUtils.SetCharacter(character);
        CloseCharacterSelection();
    }

    public void RateApp()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    public void ShareApp()
    {
        // These Java interop calls only work in an Android player, and the intent is started from
        // Unity's current activity.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "SUBJECT");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), Application.productName + " https://play.google.com/store/apps/details?id=" + Application.identifier);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }

    public void Restore()
    {
        Purchaser.Instance.RestorePurchases();
    }

    public void ShowStore()
    {
        if (storeHolder.activeSelf)
            return;
        store.SetActive(true);
        shieldStore.SetActive(false);
        storeHolder.transform.localScale = Vector3.zero;
        storeHolder.SetActive(true);
        LeanTween.scale(storeHolder, Vector3.one, 0.2f);
    }

    public void HideStore()
    {
        storeHolder.SetActive(false);
    }

    public void BuyDiamond(int type)
    {
        Purchaser.Instance.BuyDiamond(type);
    }

    public void ShowShieldStore()
    {
        if (storeHolder.activeSelf)
            return;
        // Needs at least one diamond, since shields cost one diamond each and the counter starts
        // at 1.
        if (PlayerPrefs.GetInt("Diamond", 0) <= 0)
            return;
        storeShield.text = 1 + "";
        storeDiamond.text = 1 + "";
        store.SetActive(false);
        shieldStore.SetActive(true);
        storeHolder.transform.localScale = Vector3.zero;
        storeHolder.SetActive(true);
        LeanTween.scale(storeHolder, Vector3.one, 0.2f);
    }

    public void AddShield(int plus)
    {
        // The label itself holds the counter; the result is clamped between 0 and the diamond
        // count, and the price label mirrors it one-to-one. Example: with 3 shown and 3 diamonds,
        // plus 1 gives 4, which is clamped back to 3.
        var shieldValue = int.Parse(storeShield.text);
        shieldValue += plus;
        if (shieldValue < 0)
            shieldValue = 0;
        var diamondValue = PlayerPrefs.GetInt("Diamond", 0);
        if (shieldValue > diamondValue)
            shieldValue = diamondValue;
        storeShield.text = "" + shieldValue;
        storeDiamond.text = "" + shieldValue;
    }

    public void ConfirmBuyShield()
    {
        // A zero count just closes the store; otherwise the count is subtracted from diamonds and
        // added to owned shields. Example: with 5 diamonds and 2 shields, buying 3 leaves 2
        // diamonds and 5 shields, and both totals are reported.
        var shieldValue = int.Parse(storeShield.text);
        if(shieldValue <= 0)
        {
            HideStore();
            return;
        }
        var diamondValue = PlayerPrefs.GetInt("Diamond", 0) - shieldValue;
        shieldValue += PlayerPrefs.GetInt("Shield", 0);
        PlayerPrefs.SetInt("Shield", shieldValue);
        PlayerPrefs.SetInt("Diamond", diamondValue);
        PlayerPrefs.Save();
        GameServiceManager.ReportScore(shieldValue, "Shield");
        GameServiceManager.ReportScore(diamondValue, "Diamond");
        HideStore();
    }

    public void ShowLeaderBoard()
    {
        if (GameServiceManager.IsInitialized())
            GameServiceManager.ShowLeaderboardUI();
        else
            GameServiceManager.Init();
    }
}
