/*
 * Loads the Menu scene whenever the Cardboard component raises its back-button event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class VrBackButton : MonoBehaviour
{
	void Start ()
	{
		GetComponent<Cardboard> ().OnBackButton += () => SceneManager.LoadScene ("Menu");
	}
}
