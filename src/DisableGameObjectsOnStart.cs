using UnityEngine;

public class DisableGameObjectsOnStart : MonoBehaviour {

	public GameObject[] objectsToDisable;

	// Use this for initialization
	void Start () {
		foreach (var o in objectsToDisable) {
			o.SetActive(false);
		}

		// DESTROY THE OBJECT THIS SCRIPT IS ATTACHED TO
		Destroy (gameObject);
	}
}
