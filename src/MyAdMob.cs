/*
 * Keeps an AdMob interstitial loaded across scene loads and shows it when the static showInt flag
 * is set, unless the ads preference is 1. Start creates and loads the ad, and IntAdRequest
 * replaces it with a fresh one. Update checks the flag every frame.
 */
using UnityEngine;
using GoogleMobileAds.Api;

	public class MyAdMob : MonoBehaviour {
	public static bool showInt = false;

	public InterstitialAd interstitial;
	public AdRequest requestInt;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		// GetInt returns 0 for a missing key, so interstitials show until ads is stored as 1.
		if(PlayerPrefs.GetInt("ads")== 1)
			return;
		
		if(showInt)
		{
			ShowIntAd();
		}
	}
	
	
	
	void Start () {
		interstitial = new InterstitialAd("ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY");
		interstitial.AdFailedToLoad += HandleAdFailedToLoad;
		requestInt = new AdRequest.Builder().Build();
		interstitial.LoadAd(requestInt);

	}

	/// <summary>
	/// Needs the ad that Start created, because this method destroys it before loading a new one.
	/// </summary>
	public void IntAdRequest()
	{
		interstitial.Destroy();
		interstitial = new InterstitialAd("ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY");
		requestInt = new AdRequest.Builder().Build();
		interstitial.LoadAd(requestInt);
		
	}
	
	public void ShowIntAd(){
		// While no ad is loaded, showInt stays true, so Update tries again every frame.
		if(interstitial.IsLoaded())
		{
			Debug.Log("Show Admob Ad");
			interstitial.Show();
			showInt = false;
		}
	}


	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("Interstitial Failed to load: " + args.Message);
	}
}
