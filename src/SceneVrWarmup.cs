/*
 * Preloads the level recorded in GlobalGameController with activation held and shows its load
 * progress. When the count reaches 100 it enables the start button, and pressing that button
 * activates the level.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneVrWarmup : MonoBehaviour
{
	public Text textLoading;
	public Button buttonStart;

	private AsyncOperation async;

	private void Awake ()
	{
		Screen.orientation = ScreenOrientation.LandscapeLeft;
	}

	private void Start ()
	{
		// OnButtonStart uses async, so the button stays locked until the load has been requested
		// and counted to 100%.
		buttonStart.interactable = false;

		Cardboard.SDK.Recenter ();

		StartCoroutine(PreloadLoadScene());
	}

	public void OnButtonStart ()
	{
		async.allowSceneActivation = true;
	}

	private IEnumerator PreloadLoadScene ()
	{
		yield return new WaitForSeconds(0.1f);

		yield return null;

		async = SceneManager.LoadSceneAsync(GlobalGameController.Instance.LevelGetCurrentScene(), LoadSceneMode.Single);
		async.allowSceneActivation = false;

		int fakeCount = 90; // Loading stops at 90% until activation, so the last steps up to 100% are counted with a small random delay

		while (fakeCount < 100) 
		{
			if (async.progress < 0.9f) 
			{
				textLoading.text = "LOADING LEVEL: " + (int)(async.progress * 100) + "%";
			} 
			else 
			{
				if (fakeCount < 100) 
				{
					fakeCount++;
				}

				textLoading.text = "LOADING LEVEL: " + fakeCount + "%";
				// Ten steps of 0.01 to 0.1 s each make the count from 90 to 100 take roughly 0.1
				// to 1 s, plus one frame per step.
				yield return new WaitForSeconds(Random.Range(0.01f, 0.1f));
			}

			yield return null;
		}

		buttonStart.interactable = true;
	}
}
