using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class SplashScreen : MonoBehaviour {

	public GameObject canvasJumpscare;
	public GameObject canvasMain;

	public GameObject txtpermission;

	public Text loadingText;

	public GameObject[] disableOnLoading;

	public GameObject errorText;
	public GameObject btnForceLoading;

	public Text[] allTextElements;
	public Image[] allImageElements;

	private bool allowLoadScene = false;
	private AsyncOperation async;

	void Start () {
		StartCoroutine (MainThread());
	}

	private void CrossFadeAll (float alpha, float duration) {
		foreach (Text txtElem in allTextElements) {
			txtElem.CrossFadeAlpha(alpha, duration, false);
		}

		foreach (Image imgElem in allImageElements) {
			imgElem.CrossFadeAlpha(alpha, duration, false);
		}
	}

	IEnumerator LoadingTextAnimation () {
		while (true) {
			loadingText.text = "Loading";
			yield return new WaitForSeconds(0.5f);
			loadingText.text = "Loading.";
			yield return new WaitForSeconds(0.5f);
			loadingText.text = "Loading..";
			yield return new WaitForSeconds(0.5f);
			loadingText.text = "Loading...";
			yield return new WaitForSeconds(0.5f);
		}
	}

	public void OnButtonForceLoading () {
		foreach (GameObject element in disableOnLoading) {
			element.SetActive(false);
		}

		loadingText.gameObject.SetActive(true);

		SceneManager.LoadScene("Menu");
	}

	IEnumerator MainThread () {
		
		CrossFadeAll(0f, 0f);
		loadingText.CrossFadeAlpha(0f, 0f, false);

		canvasJumpscare.SetActive(true);
		canvasMain.SetActive(false);

		yield return new WaitForEndOfFrame();


		loadingText.gameObject.SetActive(true);
		loadingText.CrossFadeAlpha(1f, 3f, false);
		StartCoroutine(LoadingTextAnimation());

		CrossFadeAll(1f, 2.5f);

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		bool obbAvailable = true;

		#if UNITY_ANDROID 
		if (Application.platform == RuntimePlatform.Android) {
			if (GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath()) == null) {
				obbAvailable = false;
			}
		}
		#endif

		if (obbAvailable) {
			async = SceneManager.LoadSceneAsync("Menu");
			async.allowSceneActivation = false;
		}

		yield return new WaitForSeconds(2.6f); //wait for crossfade to end
		yield return new WaitForSeconds(2f);

		CrossFadeAll(0f, 2.5f);

		yield return new WaitForSeconds(2.6f);

		canvasJumpscare.SetActive(false);
		canvasMain.SetActive(true);

		CrossFadeAll(1f, 2.5f);

		yield return new WaitForSeconds(2.5f);
		yield return new WaitForSeconds(3f);

		CrossFadeAll(0f, 2.5f);

		yield return new WaitForSeconds(2.6f);

		foreach (GameObject element in disableOnLoading) {
			element.SetActive(false);
		}

		PlayerPrefs.SetInt("ShowEarlyAccessWarnung", 1);
		
		if (obbAvailable) {
			txtpermission.gameObject.SetActive(true);
			loadingText.gameObject.SetActive(true);
			yield return new WaitForEndOfFrame();
			async.allowSceneActivation = true;
		} else {
			CancelInvoke("ShowWarningEnablePermissions");
			loadingText.gameObject.SetActive(false);
			errorText.SetActive(true);
			yield return new WaitForSeconds(2f);
			btnForceLoading.SetActive(true);
		}
	}

}
