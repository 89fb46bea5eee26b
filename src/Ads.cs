/*
 * Opens an ad session with per-platform app IDs on Awake. Start then shows one fullscreen ad, but
 * only if the session exists and the stored flag is on, and it clears the flag first.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.BrickIt;

public class Ads : MonoBehaviour {

	private static readonly Dictionary<string,string> REVMOB_APP_IDS = new Dictionary<string, string>() {
		{ "Android", "YOUR_REVMOB_ANDROID_APP_ID" },
		{ "IOS", "YOUR_REVMOB_IOS_APP_ID" }
	};

	
	RevMob revmob;
	void Awake() {
		// Start RevMob Session
		revmob = RevMob.Start(REVMOB_APP_IDS, "Main");
	}

	void Start () {
		if ( revmob != null && AdsController.ShouldShowAds() ) {
			AdsController.DisableAds();
			
			revmob.ShowFullscreen(); 
		}
	}
	
	void Update () {
		
	}
}
