/*
 * Drives the level-complete screen. Awake picks the VR or flat interface from a saved preference.
 * Start types out the survived text letter by letter and keeps the dynamic buttons hidden until
 * the typing ends. The button handlers hide the screen, may show an ad, and then hand loading of
 * the next level or the menu to an added LoadSceneWithProgress component. VR_MODE, set in Awake,
 * steers every later branch, and showAd, cleared by the rate button, suppresses later ads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SceneWinScreen : MonoBehaviour {

	private bool VR_MODE;

	public GameObject interfaceVR;
	public GameObject interfaceNonVR;

	public Button buttonNextLevel;
	public Button buttonNextLevel_VR;

	public Text textLevelSurvived;
	public Text textLevelSurvived_VR;

	public GameObject buttonRateApp;
	public GameObject buttonRateApp_VR;

	public GameObject textHint;

	public Text textLoading;
	public Text textLoading_VR;

	public GameObject[] dynamicUiElements;

	private string AutoTypeTextToType;
	/// <summary>
	/// Total time in seconds for typing the whole text, split evenly across its characters.
	/// </summary>
	[Space(10)]public float AutoTypeTtime = 0.1f;

	private bool showAd = true;

	void Awake () {
		// A stored 1 means VR; a missing key or any other value gives the flat interface.
		VR_MODE = PlayerPrefs.GetInt("VR", 0) == 1;
		interfaceNonVR.SetActive(!VR_MODE);
		interfaceVR.SetActive(VR_MODE);
	}

	void Start() {
		AdvertisementController.Instance.InitializeNormalAdvertisements();

		// These stay hidden until SetText finishes typing and then waits one more second.
		SetDynamicUiElementsActive(false);

		if (VR_MODE) {
			AutoTypeTextToType = textLevelSurvived_VR.text;
			textLevelSurvived_VR.text = string.Empty;
			TypeText(textLevelSurvived_VR, AutoTypeTextToType, AutoTypeTtime);
		} else {
			AutoTypeTextToType = textLevelSurvived.text;
			textLevelSurvived.text = string.Empty;
			TypeText(textLevelSurvived, AutoTypeTextToType, AutoTypeTtime);
		}

		if (VR_MODE) {
			Cardboard.SDK.Recenter();
		}

		// Called by name, so renaming UnlockAchievements silently breaks the call.
		Invoke("UnlockAchievements", 1f);

		// Both buttons start disabled, and only the active mode's button can be enabled below.
		// Example with five scene names: index 3 < 4 enables it, while index 4, the last level,
		// leaves it disabled. In VR the following level must also be marked VR-supported.
		buttonNextLevel.interactable = false;
		buttonNextLevel_VR.interactable = false;
		if (GlobalGameController.Instance.LevelGetCurrentIndex() < GlobalVariables.levels_SceneNames.Length - 1) {
			if (VR_MODE) {
				if (GlobalVariables.levels_VrSupported[GlobalGameController.Instance.LevelGetCurrentIndex() + 1]) {
					buttonNextLevel_VR.interactable = true;
				}
			} else {
				buttonNextLevel.interactable = true;
			}
		}
	}

	void UnlockAchievements() {
		GooglePlayGamesController.Instance.AchievementUnlockLevel();
		GooglePlayGamesController.Instance.AchievementIncrement("ACHIEVEMENT_ID_PLACEHOLDER", 1);
	}

	public void OnButtonNextLevel () {
		StopCoroutine("DoOnButtonNextLevel");
		StartCoroutine(DoOnButtonNextLevel());
	}

	IEnumerator DoOnButtonNextLevel () {
		SetDynamicUiElementsActive(false);
		textLevelSurvived.gameObject.SetActive(false);
		textLevelSurvived_VR.gameObject.SetActive(false);
		
		textLoading.gameObject.SetActive(true);
		textLoading_VR.gameObject.SetActive(true);
		
		int nextLevelIndex = GlobalGameController.Instance.LevelGetCurrentIndex() + 1;
		string nextLevelScene = GlobalVariables.levels_SceneNames[nextLevelIndex];
		// The index and scene are stored before loading starts, so the loaded level already sees
		// itself as current.
		GlobalGameController.Instance.LevelSetCurrentIndex(nextLevelIndex);
		GlobalGameController.Instance.LevelSetCurrentScene(nextLevelScene);

		if (VR_MODE) {
			LoadSceneWithProgress loadSceneWithProgress = gameObject.AddComponent(typeof(LoadSceneWithProgress)) as LoadSceneWithProgress;
			loadSceneWithProgress.Do(nextLevelScene, textLoading_VR);
		} else {
			textHint.SetActive(true);
			// Random.Range with ints excludes 101, giving 1 to 100, so the chance works as a
			// percentage: with 30, rolls 1 to 30 show an ad. The two-second wait delays loading
			// behind the ad.
			if (Random.Range(1, 101) <= GlobalVariables.rndAdChance_WinScreen_NextLevel && showAd) {
				AdvertisementController.Instance.ShowRandomNormalAdvertisement();
				yield return new WaitForSeconds(2f);
			}
			LoadSceneWithProgress loadSceneWithProgress = gameObject.AddComponent(typeof(LoadSceneWithProgress)) as LoadSceneWithProgress;
			loadSceneWithProgress.Do(nextLevelScene, textLoading);
		}

		yield break;
	}

	public void OnButtonMenu () {
		StopCoroutine ("DoOnButtonMenu");
		StartCoroutine (DoOnButtonMenu ());
	}

	IEnumerator DoOnButtonMenu () {
		SetDynamicUiElementsActive(false);
		textLevelSurvived.gameObject.SetActive(false);
		textLevelSurvived_VR.gameObject.SetActive(false);

		textLoading.gameObject.SetActive(true);
		textLoading_VR.gameObject.SetActive(true);

		if (VR_MODE) {
			if (Random.Range(1, 101) <= GlobalVariables.rndAdChance_WinScreen_ReturnToMenu_VR && showAd) {
				AdvertisementController.Instance.ShowRandomNormalAdvertisement();
				yield return new WaitForSeconds(2f);
			}
			LoadSceneWithProgress loadSceneWithProgress = gameObject.AddComponent(typeof(LoadSceneWithProgress)) as LoadSceneWithProgress;
			loadSceneWithProgress.Do("Menu", textLoading_VR);
		} else {
			textHint.SetActive(true);
			if (Random.Range(1, 101) <= GlobalVariables.rndAdChance_WinScreen_ReturnToMenu && showAd) {
				AdvertisementController.Instance.ShowRandomNormalAdvertisement();
				yield return new WaitForSeconds(2f);
			}
			LoadSceneWithProgress loadSceneWithProgress = gameObject.AddComponent(typeof(LoadSceneWithProgress)) as LoadSceneWithProgress;
			loadSceneWithProgress.Do("Menu", textLoading);
		}
		yield break;
	}

	public void OnButtonRateApp () {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.strange_autumn");
		// Any later button press on this screen then skips the ad roll.
		showAd = false;
	}
	
	private void SetDynamicUiElementsActive (bool stat) {
		foreach (GameObject uiElement in dynamicUiElements) {
			uiElement.SetActive(stat);
		}

		// The rate buttons stay hidden whenever the current scene is the first or second level,
		// even when stat is true.
		if (GlobalGameController.Instance.LevelGetCurrentScene() == GlobalVariables.levels_SceneNames[0] ||
			GlobalGameController.Instance.LevelGetCurrentScene() == GlobalVariables.levels_SceneNames[1]) {
			buttonRateApp.SetActive(false);
			buttonRateApp_VR.SetActive(false);
		}
	}

	public void TypeText(Text textElement, string text, float time) {
		// Example: 0.1 seconds over 20 characters gives 0.005 seconds per character, though each
		// wait still lasts at least one frame. Empty text runs no iterations.
		float characterDelay = time / text.Length;
		// The coroutine runs on the Text component, so deactivating its GameObject, as the button
		// handlers do, stops the typing and the later re-enabling of the dynamic elements.
		textElement.StartCoroutine(SetText(textElement, text, characterDelay));
	}

	IEnumerator SetText(Text textElement, string text, float characterDelay) {
		for (int i = 0; i < text.Length; i++) {
			textElement.text += text[i];
			yield return new WaitForSeconds(characterDelay);
		}

		yield return new WaitForSeconds(1f);
		SetDynamicUiElementsActive(true);
	}
}
