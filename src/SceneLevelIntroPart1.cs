/*
 * Plays a timed three-line text intro over ambient audio while the next intro scene loads in the
 * background, and switches to that scene when the text ends. Awake picks the VR or standard
 * camera, and Start recenters in VR and starts the sequence. The sequence runs about 14.3 s (0.3 +
 * 5 + 5 + 2.5 + 1.5).
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneLevelIntroPart1 : MonoBehaviour
{
	public GameObject mainCamera;
	public GameObject mainCamera_VR;

	private AsyncOperation async;

	public Text textIntro;

	public AudioSource audioSourceAmbient;

	private void Awake ()
	{
		textIntro.text = string.Empty;	
	
		if (PlayerPrefs.GetInt("VR", 0) == 1) 
		{
			mainCamera.SetActive (false);
			mainCamera_VR.SetActive (true);
		} 
		else 
		{
			mainCamera.SetActive (true);
			mainCamera_VR.SetActive (false);
		}
	}		

	private void Start ()
	{
		if (PlayerPrefs.GetInt("VR", 0) == 1) 
		{
			Cardboard.SDK.Recenter ();
		}

		StartCoroutine(MainThread());
	}

	private IEnumerator MainThread ()
	{
		async = SceneManager.LoadSceneAsync ("LevelIntro_Part2", LoadSceneMode.Single);
		// Holding activation lets the next scene load during the text without replacing this one;
		// the last line of the coroutine releases it.
		async.allowSceneActivation = false;

		yield return new WaitForSeconds(0.3f);

		// Alpha is zeroed instantly before any text is set, so each line fades in from invisible
		// instead of appearing at full opacity.
		textIntro.CrossFadeAlpha (0, 0, false);

		audioSourceAmbient.Play ();

		textIntro.text = "You are playing Jason ...";
		textIntro.CrossFadeAlpha (1, 2.50f, false);
		yield return new WaitForSeconds(2.5f);
		textIntro.CrossFadeAlpha (0, 2.50f, false);
		yield return new WaitForSeconds(2.5f);

		textIntro.text = "... a distraught person who doesn't know where he is ...";
		textIntro.CrossFadeAlpha (1, 2.50f, false);
		yield return new WaitForSeconds(2.5f);
		textIntro.CrossFadeAlpha (0, 2.50f, false);
		yield return new WaitForSeconds(2.5f);

		textIntro.text = "... and who is talking to him.";
		textIntro.CrossFadeAlpha (1, 2.50f, false);
		yield return new WaitForSeconds(2.5f);

		textIntro.CrossFadeAlpha (0, 1.50f, false);
		yield return new WaitForSeconds(1.5f);

		audioSourceAmbient.Stop ();

		async.allowSceneActivation = true;
	}
}
