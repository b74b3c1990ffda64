/*
 * Picks and shows interstitial and rewarded video ads from Unity Ads and Chartboost, falling back
 * to the other network when the chosen one has nothing ready. One instance survives scene loads.
 * Each network's initialize or cache request is throttled by its own timestamp, and every failed
 * show attempt makes a throttled request again. Rewarded results reach the caller through the
 * component stored in currentCallbackScript, which must be a SceneMenu or IngameAdController.
 * Unity Ads reports through a ShowOptions callback, and Chartboost through event handlers that are
 * subscribed once.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using ChartboostSDK;

public class AdvertisementController : MonoBehaviour {

	/// <summary>
	/// Set by the first Awake; stays null until then, so callers must not use Instance earlier.
	/// </summary>
	private static AdvertisementController instance = null;
	public static AdvertisementController Instance {
		get { return instance; }
	}

	private string AndroidGameId_UnityAds = "UNITY_ADS_GAME_ID";

	private bool testMode = false;

	/// <summary>
	/// Earliest Time.time at which each matching Initialize method may act again; starting at 0
	/// lets the first call run at once.
	/// </summary>
	private float initTimer_UnityAds = 0.0f;
	private float initTimer_Chartboost_Normal = 0.0f;
	private float initTimer_Chartboost_Rewarded = 0.0f;

	private float initTimerInterval_UnityAds = 7.5f;
	private float initTimerInterval_Chartboost_Normal = 10.0f;
	private float initTimerInterval_Chartboost_Rewarded = 7.5f;

	/// <summary>
	/// Guards the Chartboost event subscription so it happens once; subscribing again would add
	/// duplicate handlers and send each callback several times.
	/// </summary>
	private bool chartboostDelegatesRunning = false;
	/// <summary>
	/// True only between a Chartboost rewarded show started here and its completion or load-failure
	/// event, so events not tied to such a show are ignored.
	/// </summary>
	private bool chartboostRewVideoRunning = false;
	/// <summary>
	/// Overwritten by every rewarded show attempt, so the most recent caller receives the result.
	/// </summary>
	private Component currentCallbackScript;

	void Awake(){
		// Any later copy, for example from reloading a scene that contains one, destroys its own
		// GameObject.
		if (instance == null){
			instance = this;
			DontDestroyOnLoad (gameObject);
		}else{
			Destroy (gameObject);
		}
	}

	// Use this for initialization
	void Start () {
	}

	//------------------------------------------------------ NORMALE WERBUNG ------------------------------------------------------

	public void InitializeNormalAdvertisements(){
		//Unity Ads
		InitializeAd_UnityAds();
		//Chartboost
		InitializeAd_Chartboost_Normal();
	}

	public void InitializeRewardedAdvertisements(){
		//Unity Ads
		InitializeAd_UnityAds();
		//Chartboost
		InitializeAd_Chartboost_Rewarded();
	}

	public void InitializeAd_UnityAds(){
		// Example: a call at t = 3 sets the next allowed time to 10.5, and calls before then do
		// nothing.
		if(Time.time >= initTimer_UnityAds){
			initTimer_UnityAds = Time.time + initTimerInterval_UnityAds;
			if(Advertisement.isSupported && !Advertisement.isInitialized){
				Advertisement.Initialize(AndroidGameId_UnityAds, testMode);
			}
		}
	}

	public void InitializeAd_Chartboost_Normal(){
		if(Time.time >= initTimer_Chartboost_Normal){
			initTimer_Chartboost_Normal = Time.time + initTimerInterval_Chartboost_Normal;
			// Only requests a cache when none is held, so repeated calls don't stack requests.
			if(!Chartboost.hasInterstitial(CBLocation.Default)){
				Chartboost.cacheInterstitial(CBLocation.Default);
			}
		}
	}

	public void InitializeAd_Chartboost_Rewarded(){
		if(Time.time >= initTimer_Chartboost_Rewarded){
			initTimer_Chartboost_Rewarded = Time.time + initTimerInterval_Chartboost_Rewarded;
			if(!Chartboost.hasRewardedVideo(CBLocation.MainMenu)){
				Chartboost.cacheRewardedVideo(CBLocation.MainMenu);
			}
		}
	}

	//------------------------------------------------------ NORMALE WERBUNG ------------------------------------------------------

	public void ShowRandomNormalAdvertisement(){
		// The integer overload excludes the upper bound, giving 0..99. With a chance of 30, the
		// values 0..30 (31 of 100) try Unity Ads first and the rest try Chartboost first.
		int randomCounter = Random.Range (0, 100);

		//Zeige Unity Ads
		if (randomCounter <= GlobalVariables.rndAdChance_Network_UnityAds) {
			//Falls Ad nicht geklappt hat, zeige nächste Ad (hier Chartboost)
			if(!ShowNormalAdvertisement_UnityAds()) { ShowNormalAdvertisement_Chartboost(); Debug.Log("---AdvertisementController: UnityAds Ad failed, zeige nun Chartboost Ad an---");}
		}else if (randomCounter <= 100) {
			//Falls Ad nicht geklappt hat, zeige nächste Ad (hier UnityAds)
			if(!ShowNormalAdvertisement_Chartboost()) { ShowNormalAdvertisement_UnityAds(); Debug.Log("---AdvertisementController: Chartboost Ad failed, zeige nun UnityAds Ad an---");}
		}else{
			Debug.LogWarning ("---AdvertisementController: KEIN WERBENETZWERK GEFUNDEN---");
		}
	}

	//Unity Ads
	public bool ShowNormalAdvertisement_UnityAds(){
		// When nothing is ready, this triggers the throttled initialize and returns false so the
		// caller can fall back.
		if (Advertisement.IsReady ("video")) {
			Advertisement.Show("video");
			return true;
		}else{ InitializeAd_UnityAds(); return false;}
	}

	//Chartboost
	public bool ShowNormalAdvertisement_Chartboost(){
		if (Chartboost.hasInterstitial (CBLocation.Default)) {
			Chartboost.showInterstitial (CBLocation.Default);
			return true;
		}else{ InitializeAd_Chartboost_Normal(); return false;}
	}

	//------------------------------------------------------ BELOHNUNGSWERBUNG ------------------------------------------------------

	//Callbacks
	private void SendCallbackRewardedAdSuccessful(){
		// Dispatches on the stored component's type; a null or any other component only logs a
		// warning.
		if(currentCallbackScript is SceneMenu)
			currentCallbackScript.gameObject.GetComponent<SceneMenu>().AdvertisementController_OnRewardedAdSuccessful();
		else if(currentCallbackScript is IngameAdController)
			currentCallbackScript.gameObject.GetComponent<IngameAdController>().AdvertisementController_OnRewardedAdSuccessful();
		else
			Debug.LogWarning ("---AdvertisementController: KEINE CALLBACK REFERENZ GEFUNDEN---");		
	}

	private void SendCallbackRewardedAdFailed(){
		if(currentCallbackScript is SceneMenu)
			currentCallbackScript.gameObject.GetComponent<SceneMenu>().AdvertisementController_OnRewardedAdFailed();
		else if(currentCallbackScript is IngameAdController)
			currentCallbackScript.gameObject.GetComponent<IngameAdController>().AdvertisementController_OnRewardedAdFailed();
		else
			Debug.LogWarning ("---AdvertisementController: KEINE CALLBACK REFERENZ GEFUNDEN---");		
	}

	public void ShowRandomRewardedAdvertisement(Component callbackScript){
		// Cleared first so a stale Chartboost event can't report a result for this new request.
		chartboostRewVideoRunning = false;
		int randomCounter = Random.Range (0, 100);

		//Zeige Unity Ads
		if (randomCounter <= GlobalVariables.rewAdChance_Network_UnityAds) {
			//Falls Ad nicht geklappt hat, zeige nächste Ad (hier Chartboost)
			if(!ShowRewardedAdvertisement_UnityAds(callbackScript)) { 
				Debug.Log("---AdvertisementController: UnityAds Ad failed, zeige nun Chartboost Ad an---");
				// With both networks unavailable, the failure callback is sent at once, inside
				// this call.
				if(!ShowRewardedAdvertisement_Chartboost(callbackScript)) { Debug.Log("---AdvertisementController: Beide Ad Networks failed---"); SendCallbackRewardedAdFailed();}
			}
		}else if (randomCounter <= 100) {
			//Falls Ad nicht geklappt hat, zeige nächste Ad (hier UnityAds)
			if(!ShowRewardedAdvertisement_Chartboost(callbackScript)) { 
				Debug.Log("---AdvertisementController: Chartboost Ad failed, zeige nun UnityAds Ad an---");
				if(!ShowRewardedAdvertisement_UnityAds(callbackScript)) { Debug.Log("---AdvertisementController: Beide Ad Networks failed---"); SendCallbackRewardedAdFailed();}
			}
		}else{
			SendCallbackRewardedAdFailed();
			Debug.LogWarning ("---AdvertisementController: KEIN WERBENETZWERK GEFUNDEN---");
		}
	}

	/// <summary>
	/// Same fallback logic without the random draw: Unity Ads is always tried first.
	/// </summary>
	public void ShowRewardedAdvertisement_UnityAdsThenChartboost(Component callbackScript){
		chartboostRewVideoRunning = false;
		//Falls Ad nicht geklappt hat, zeige nächste Ad (hier Chartboost)
		if(!ShowRewardedAdvertisement_UnityAds(callbackScript)) { 
			Debug.Log("---AdvertisementController: UnityAds Ad failed, zeige nun Chartboost Ad an---");
			if(!ShowRewardedAdvertisement_Chartboost(callbackScript)) { Debug.Log("---AdvertisementController: Beide Ad Networks failed---"); SendCallbackRewardedAdFailed();}
		}
	}

	//Unity Ads
	public bool ShowRewardedAdvertisement_UnityAds(Component callbackScript){
		chartboostRewVideoRunning = false;
		// Stored before the readiness check so the later asynchronous result reaches this caller.
		currentCallbackScript = callbackScript;
		if (Advertisement.IsReady ("rewardedVideo")) {
			// The result arrives later through HandleShowResultUnityAds, not as this method's
			// return value.
			var options = new ShowOptions { resultCallback = HandleShowResultUnityAds };
			Advertisement.Show ("rewardedVideo", options);
			return true;
		}else{ InitializeAd_UnityAds(); return false;}
	}

	private void HandleShowResultUnityAds (ShowResult result)
	{
		// Only Finished counts as success; Skipped and Failed both report failure.
		switch (result)
		{
		case ShowResult.Finished:
			SendCallbackRewardedAdSuccessful();
			break;
		case ShowResult.Skipped:
			SendCallbackRewardedAdFailed();
			break;
		case ShowResult.Failed:
			SendCallbackRewardedAdFailed();
			break;
		}
	}

	//Chartboost
	public bool ShowRewardedAdvertisement_Chartboost(Component callbackScript){
		if (!chartboostDelegatesRunning) {
			Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
			Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
			chartboostDelegatesRunning = true;
		}
		chartboostRewVideoRunning = false;
		currentCallbackScript = callbackScript;
		if (Chartboost.hasRewardedVideo (CBLocation.MainMenu)) {
			// Set before showing so the completion event is accepted.
			chartboostRewVideoRunning = true;
			Chartboost.showRewardedVideo (CBLocation.MainMenu);
			return true;
		}else{ InitializeAd_Chartboost_Rewarded(); return false;}
	}

	void didCompleteRewardedVideo(CBLocation location, int reward) {
		if(chartboostRewVideoRunning)
			SendCallbackRewardedAdSuccessful();
		// Cleared after handling so a second event for the same show sends no second callback.
		chartboostRewVideoRunning = false;
	}

	void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error) {
		if(chartboostRewVideoRunning)
			SendCallbackRewardedAdFailed();
		chartboostRewVideoRunning = false;
	}
}
