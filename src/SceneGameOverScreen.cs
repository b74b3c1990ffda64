/*
 * Shows a game-over screen in either a VR or a standard layout, chosen from the "VR" PlayerPrefs
 * flag, then offers to retry the last level or return to the menu. Awake hides the buttons and
 * picks the layout. Start records the current scene from GlobalGameController, reveals the buttons
 * after 2.5 s and checks achievements after 1 s. Both button paths hide the dynamic UI, show the
 * loading text and may show an ad followed by a 2 s wait. They then hand a scene name and the
 * layout's loading text to a newly added LoadSceneWithProgress.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class SceneGameOverScreen : MonoBehaviour
{
	private bool VR_MODE;
	public GameObject interfaceVR;
	public GameObject interfaceNonVR;
	public GameObject textGameOver;
	public GameObject textGameOver_VR;
	public Text textHint;
	public Text textLoading;
	public Text textLoading_VR;
	public GameObject[] dynamicUiElements;
	private string lastLevel;

	private void Awake()
	{
		SetDynamicUiElementsActive(false);

		if (PlayerPrefs.GetInt("VR", 0) == 1)
		{
			VR_MODE = true;
		}
		else
		{
			VR_MODE = false;
		}

		interfaceNonVR.SetActive(!VR_MODE);
		interfaceVR.SetActive(VR_MODE);

		Hints hints = new Hints();
		textHint.text = "Random hint: " + hints.GetRandomHint();

		if (VR_MODE) 
		{
			Cardboard.SDK.Recenter ();
		}

		SetDynamicUiElementsActive(false);
		textGameOver.SetActive(true);
		textGameOver_VR.SetActive(true);
	}

	private void Start ()
	{
		AdvertisementController.Instance.InitializeNormalAdvertisements();

		Invoke("ShowButtons", 2.5f);

		// Retry reloads this scene name, so it must be stored before any button can be pressed;
		// the buttons only appear 2.5 s later.
		lastLevel = GlobalGameController.Instance.LevelGetCurrentScene();

		Invoke ("UnlockAchievements", 1.0f);
	}

	private void UnlockAchievements ()
	{
		if (lastLevel == "LevelIntro_Part1") 
		{
			GooglePlayGamesController.Instance.AchievementUnlock("ACHIEVEMENT_ID_PLACEHOLDER");
		}
	}

	public void ShowAd ()
	{
		// Random.Range with ints excludes the upper bound, so i is 1 to 100, and the video ad has
		// an 85 in 100 chance when it is ready.
		int i = Random.Range (1, 101);
		if (i <= 85 && Advertisement.IsReady ("video")) 
		{
			Advertisement.Show ("video");	
		}	
	}

	public void OnButtonRetry ()
	{
		StopCoroutine("DoOnButtonRetry");
		StartCoroutine(DoOnButtonRetry());
	}

	private IEnumerator DoOnButtonRetry ()
	{
        PlayerPrefs.SetInt("GlobalGameController_RefreshFogList", 1);

		SetDynamicUiElementsActive(false);

		textLoading.gameObject.SetActive(true);
		textLoading_VR.gameObject.SetActive(true);

		// Same 1 to 100 roll: a chance value of 30 shows an ad on rolls 1 to 30. Only non-VR
		// players can get the retry ad.
		if (VR_MODE == false && Random.Range(1, 101) <= GlobalVariables.rndAdChance_GameOverScreen_TryAgain) 
		{
			AdvertisementController.Instance.ShowRandomNormalAdvertisement ();
			yield return new WaitForSeconds (2f);
		}	

		LoadSceneWithProgress load = gameObject.AddComponent(typeof(LoadSceneWithProgress)) as LoadSceneWithProgress;

		if (VR_MODE) 
		{
			load.Do (lastLevel, textLoading_VR);

		}
		else 
		{
			load.Do (lastLevel, textLoading);
		}
	}

	public void OnButtonMenu ()
	{
		StopCoroutine("DoOnButtonMenu");
		StartCoroutine(DoOnButtonMenu());
	}

	private IEnumerator DoOnButtonMenu ()
	{
		SetDynamicUiElementsActive(false);

		textLoading.gameObject.SetActive(true);
		textLoading_VR.gameObject.SetActive(true);

		if (VR_MODE) 
		{
			if (Random.Range(1, 101) <= GlobalVariables.rndAdChance_GameOverScreen_ReturnToMenu_VR)
			{
				AdvertisementController.Instance.ShowRandomNormalAdvertisement ();
				yield return new WaitForSeconds (2f);
			}	
		}
		else 
		{
			if (Random.Range(1, 101) <= GlobalVariables.rndAdChance_GameOverScreen_ReturnToMenu) 
			{
				AdvertisementController.Instance.ShowRandomNormalAdvertisement ();
				yield return new WaitForSeconds (2f);
			}	
		}
			
		LoadSceneWithProgress load = gameObject.AddComponent(typeof(LoadSceneWithProgress)) as LoadSceneWithProgress;

		if (VR_MODE) 
		{
			load.Do ("Menu", textLoading_VR);
		}
		else 
		{
			load.Do ("Menu", textLoading);
		}
	}

	public void ShowButtons ()
	{
		SetDynamicUiElementsActive(true);
	}

	private void SetDynamicUiElementsActive (bool stat)
	{
		foreach (GameObject go in dynamicUiElements) 
		{
			go.SetActive(stat);
		}
	}
}
