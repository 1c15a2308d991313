/*
 * Static helpers that keep settings in PlayerPrefs as integers, where any value above zero means
 * on. The music and sound setters also mute or unmute SoundManager at once.
 */
using UnityEngine;

public class AppUtils : MonoBehaviour {

	public static bool IsRemoveAds () {
		if (PlayerPrefs.GetInt (Define.REMOVE_ADS, 0) > 0) {
			return true;
		} else {
			return false;
		}
	}

	public static void RemoveAds ()
	{
		PlayerPrefs.SetInt (Define.REMOVE_ADS, 1);
	}

	public static bool IsMusicOn ()
	{
		// Music and sound default to on (1) when never stored, while the ad flag defaults to 0.
		if (PlayerPrefs.GetInt (Define.MUSIC_SETTING, 1) > 0) {
			return true;
		} else {
			return false;
		}
	}

	public static bool IsSoundOn ()
	{
		if (PlayerPrefs.GetInt (Define.SOUND_SETTING, 1) > 0) {
			return true;
		} else {
			return false;
		}
	}

	public static void SetMusic (bool on)
	{
		PlayerPrefs.SetInt (Define.MUSIC_SETTING, (on == true ? 1 : 0));
		SoundManager.SetMusicMuted (!on);
	}

	public static void SetSound (bool on)
	{
		PlayerPrefs.SetInt (Define.SOUND_SETTING, (on == true ? 1 : 0));
		SoundManager.SetSoundMuted (!on);
	}

	public static void SetCharacter (int character)
	{
		PlayerPrefs.SetInt (Define.CHARACTER_SETTING, character);
	}

	static string[] characters = {
		"SpiderMan"
	};

	public static string GetCharacter ()
	{
		// The stored index must be 0, the only entry in characters.
		return characters [PlayerPrefs.GetInt (Define.CHARACTER_SETTING, 0)];
	}
}
