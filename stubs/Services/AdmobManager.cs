// Stand-in for the ad service (AdMob in the game): no ad is shown, the banner has no height, and every
// call is recorded in `calls` so a player or a test can see what the game asked for.
using System.Collections.Generic;
using UnityEngine;

public class AdmobManager : Singleton<AdmobManager> {
	public List<string> calls = new List<string>();

	public float GetBannerHeight() {
		return 0f;
	}

	public void LoadBanner() {
		calls.Add("LoadBanner");
	}

	public void ShowBanner() {
		calls.Add("ShowBanner");
	}

	public void DestroyBanner() {
		calls.Add("DestroyBanner");
	}

	public void ShowInterstitial() {
		calls.Add("ShowInterstitial");
		Debug.Log("ad stand-in: interstitial (none shown)");
	}

	public void DestroyInterstitial() {
		calls.Add("DestroyInterstitial");
	}
}
