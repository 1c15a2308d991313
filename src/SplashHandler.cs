/*
 * A one-second splash delay leads into a game-service check: if the service is ready the menu
 * loads at once, otherwise Init is called and the login events decide what happens next. A
 * successful login copies three stored leaderboard values into PlayerPrefs and then loads the
 * menu; a failed login loads the menu directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

public class SplashHandler : MonoBehaviour
{
    void Start()
    {
        // Invoke finds the method by its name string, so renaming GoToMenu stops this call with no
        // compile error.
        Invoke("GoToMenu", 1f);
    }
    void GoToMenu()
    {
        Debug.Log("Gotomenu");

        if (!EasyMobile.GameServiceManager.IsInitialized())
        {
            Debug.Log("Not Initialized");
            // No scene is loaded on this path; the login handlers registered in OnEnable load the
            // menu.
            EasyMobile.GameServiceManager.Init();
        }
        else
        {
            Debug.Log("Initialized");
            SceneManager.LoadSceneAsync("menu");
        }

    }
    void OnEnable()
    {
        EasyMobile.GameServiceManager.UserLoginSucceeded += OnUserLoginSucceeded;
        EasyMobile.GameServiceManager.UserLoginFailed += OnUserLoginFailed;
    }

    void OnDisable()
    {
        // Removing the handlers here stops the static events from calling this component after it
        // is disabled or destroyed.
        EasyMobile.GameServiceManager.UserLoginSucceeded -= OnUserLoginSucceeded;
        EasyMobile.GameServiceManager.UserLoginFailed -= OnUserLoginFailed;
    }

    void OnUserLoginSucceeded()
    {
        Debug.Log("User logged in successfully.");
        GetUserData();
    }

    void OnUserLoginFailed()
    {
        Debug.Log("User login failed.");
        SceneManager.LoadScene("menu");
    }
    /// <summary>
    /// Each score arrives through its own callback, and the menu load at the end starts without
    /// waiting for any of them.
    /// </summary>
    void GetUserData()
    {
        //High Score
        EasyMobile.GameServiceManager.LoadLocalUserScore("Best Score", (string leaderboardName, IScore score) =>
        {
            if (score != null)
            {
                // IScore.value is a long, so this cast truncates larger values.
                PlayerPrefs.SetInt("HighScore", (int)score.value);
                PlayerPrefs.Save();
            }
        });

        //Diamond
        EasyMobile.GameServiceManager.LoadLocalUserScore("Diamond", (string leaderboardName, IScore score) =>
        {
            if (score != null)
            {
                PlayerPrefs.SetInt("Diamond", (int)score.value);
                PlayerPrefs.Save();
            }
        });

        //Shield
        EasyMobile.GameServiceManager.LoadLocalUserScore("Shield", (string leaderboardName, IScore score) =>
        {
            if (score != null)
            {
                PlayerPrefs.SetInt("Shield", (int)score.value);
                PlayerPrefs.Save();
            }
        });
        SceneManager.LoadSceneAsync("menu");
    }
}
