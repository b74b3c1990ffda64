/*
 * After the player enters, waits setActiveDelay and then enables or disables every listed
 * LightFlicker component, optionally scheduling its own destruction.
 */
using System.Collections;
using UnityEngine;

public class TriggerSetActiveLightFlickerScript : MonoBehaviour {

	public LightFlicker[] targetScripts;
    public bool setActiveParameter = true;

    public float setActiveDelay;

    public bool destroyAfterFinish;
    public float destroyDelay;

    [SerializeField]
    public string playerTag = "Player";
    /// <summary>
    /// Never cleared, so the trigger fires at most once per instance.
    /// </summary>
    private bool playerCollided = false;

	void OnTriggerEnter (Collider other) {
	    if (other.gameObject.CompareTag (playerTag) && !playerCollided) {
            playerCollided = true;

			StartCoroutine(MainPart());
			
        
        }
	}


	IEnumerator MainPart () {

		yield return new WaitForSeconds(setActiveDelay);

		foreach (LightFlicker script in targetScripts) {
			script.enabled = setActiveParameter;
		}

		if (destroyAfterFinish == true) {
			// The destruction delay counts from the moment the scripts were switched, not from the
			// entry.
			Destroy (this.gameObject, destroyDelay);
		}
		yield break;

	}
}
