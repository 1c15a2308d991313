/*
 * Targets 60 frames per second, keeps this object across scene loads, stops the screen from
 * sleeping, then initializes OneSignal.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AnalyticsHandler : MonoBehaviour {

	private void Awake(){

		Application.targetFrameRate = 60;

		DontDestroyOnLoad (this.gameObject);

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

	}

	void Start () {
		// Initialize the OneSignal library
		OneSignal.StartInit ("YOUR_ONESIGNAL_APP_ID")
			.EndInit ();

			
	}

}
