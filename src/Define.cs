using UnityEngine;

/// <summary>
/// Key names used with PlayerPrefs for settings, the best score, and the diamond and shield counts.
/// </summary>
public class Define : MonoBehaviour {

	// Data
	public const string REMOVE_ADS = "RemoveAds";
	public const string MUSIC_SETTING = "Music";
	public const string SOUND_SETTING = "Sound";
	public const string CHARACTER_SETTING = "Character";
	public const string HIGH_SCORE = "HighScore";
	public const string DIAMOND = "Diamond";
	public const string SHIELD = "Shield";
}
